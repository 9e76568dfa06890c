public enum VirtualItem
{
	moves,
	time,
	upgrade,
	lives
}
