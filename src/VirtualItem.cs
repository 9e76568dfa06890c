public enum VirtualItem
{
	moves,
	time,
	upgrade
}
