/*
 * Holds the stars, points, XP and chips awarded for a level. Init derives the lit-star flags; the
 * third lights only at exactly 3 stars.
 */
using Newtonsoft.Json;

public class LevelOutcomeModel {
	public int stars;
	public int points;
	public int xpAwarded;
	public int chipsAwarded;
	[JsonIgnore]
	public bool star1Lit;
	[JsonIgnore]
	public bool star2Lit;
	[JsonIgnore]
	public bool star3Lit;
	public LevelOutcomeModel() {}
	public void Init()
	{
		star1Lit = stars >= 1;
		star2Lit = stars >= 2;
		star3Lit = stars == 3;
	}
}
