/// <summary>
/// NONE is the default; EndLevel sends the lower-cased name.
/// </summary>
public enum LevelResult
{
	NONE,
	ONGOING,
	SUCCESS,
	FAILURE
}
