/*
 * Publishes one player to data binding. Bind clears the player first so binding the same player
 * again still refreshes.
 */
using Slash.Unity.DataBind.Core.Data;

public class UnlockedPlayerCtx : Context
{
	private readonly Property<PlayerModel> playerProperty = new Property<PlayerModel>();

	public PlayerModel Player
	{
		get
		{
			return playerProperty.Value;
		}
		set
		{
			playerProperty.Value = value;
		}
	}

	public void Bind(PlayerModel player)
	{
		Player = null;
		Player = player;
	}
}
