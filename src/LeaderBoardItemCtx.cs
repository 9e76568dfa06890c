/*
 * Wraps one leaderboard entry in a bindable property, so each list row can show its own model.
 */
using Slash.Unity.DataBind.Core.Data;

public class LeaderBoardItemCtx : Context
{
	private readonly Property<LeaderBoardItemModel> modelProperty = new Property<LeaderBoardItemModel>();

	public LeaderBoardItemModel Model
	{
		get
		{
			return modelProperty.Value;
		}
		set
		{
			modelProperty.Value = value;
		}
	}

	public LeaderBoardItemCtx(LeaderBoardItemModel item)
	{
		Bind(item);
	}

	public void Bind(LeaderBoardItemModel Leader)
	{
		Model = Leader;
	}
}
