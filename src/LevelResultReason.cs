public enum LevelResultReason
{
	OUT_OF_MOVES,
	OUT_OF_TIME,
	OWN_GOAL,
	RED_CARD,
	QUIT,
	RETRY
}
