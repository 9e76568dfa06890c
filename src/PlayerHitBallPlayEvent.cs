/// <summary>
/// Play event for a player hitting the ball, with the player and time, tagged playerHitBall.
/// </summary>
public class PlayerHitBallPlayEvent : PlayEventModel
{
	public PlayerModel player;

	public PlayerHitBallPlayEvent(float time, PlayerModel player )
	{
		this.time = time;
		type = PlayEventType.playerHitBall;
		this.player = player;
	}
}
