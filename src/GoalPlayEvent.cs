/// <summary>
/// Play event for a goal at the given time, tagged with the goal event type.
/// </summary>
public class GoalPlayEvent : PlayEventModel
{

	public GoalPlayEvent(float time)
	{
		this.time = time;
		type = PlayEventType.goal;
	}
}
