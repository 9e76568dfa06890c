/// <summary>
/// Level JSON gives these as 0 and 1.
/// </summary>
public enum PatrolType
{
	loop,
	pingpong
}
