public enum PlayEventType
{
	goal,
	playerShot,
	playerHitBall
}
