/// <summary>
/// Play event for a player shooting the ball, with the player and time, tagged playerShot.
/// </summary>
public class PlayerShotBallPlayEvent : PlayEventModel
{
	public PlayerModel player;

	public PlayerShotBallPlayEvent(float time, PlayerModel player )
	{
		this.time = time;
		type = PlayEventType.playerShot;
		this.player = player;
	}
}
