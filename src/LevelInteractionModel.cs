/*
 * Carries the result of a level interaction: user, level, purchase result and rewards.
 * getUnlockedPlayer returns the id from the first player-unlocked reward, or -1 if there is none.
 */
using System.Collections.Generic;

public class LevelInteractionModel {
	public UserModel user;
	public LevelModel level;
	public string purchaseResult;
	public Dictionary<string,string>[] rewards;

	public LevelInteractionModel() {}

	public int getUnlockedPlayer()
	{
		if ( rewards != null ) {
			foreach( Dictionary<string,string> reward in rewards ) {
				// Indexing throws KeyNotFoundException if a reward lacks rewardType, or lacks
				// playerId once it matches.
				if ( reward["rewardType"] == "playerUnlocked" ) {
					string playerIdStr = reward["playerId"];
					int playerId = -1;
					// TryParse writes 0 on failure, so a non-numeric id returns 0, not -1.
					int.TryParse(playerIdStr, out playerId );
					return playerId;
				}				
			}
		}
		return -1;
	}
}
