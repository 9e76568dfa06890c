/*
 * Wraps one player for a roster row.
 */
using Slash.Unity.DataBind.Core.Data;

public class RosterPlayerCtx : Context
{
	private readonly Property<PlayerModel> modelProperty = new Property<PlayerModel>();

	public PlayerModel Model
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

	public RosterPlayerCtx(PlayerModel player)
	{
		Bind(player);
	}

	/// <summary>
	/// Clearing first makes bindings refresh even when the same player is bound again.
	/// </summary>
	public void Bind(PlayerModel player)
	{
		Model = null;
		Model = player;
	}
}
