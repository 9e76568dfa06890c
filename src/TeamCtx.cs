/*
 * Publishes a TeamModel to data binding.
 */
using Slash.Unity.DataBind.Core.Data;

public class TeamCtx : Context
{
	private readonly Property<TeamModel> modelProperty = new Property<TeamModel>();

	public TeamModel Model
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

	public void Bind(TeamModel team)
	{
		Model = team;
	}

	/// <summary>
	/// Reloads TeamModel.i, not the current Model, so a team that was passed to Bind is replaced.
	/// </summary>
	public void Rebind()
	{
		Model = null;
		Model = TeamModel.i;
	}
}
