/// <summary>
/// Base for timed play events: a timestamp and a PlayEventType tag that each subclass sets.
/// </summary>
public class PlayEventModel
{
	public float time;
	public PlayEventType type;

	public PlayEventModel()
	{
	}


}
