/// <summary>
/// Monetization settings: three incentive flags, two frequency values and a type string.
/// </summary>
public class MonetizationModel {
	public bool ext1Incent;
	public bool ext2Incent;
	public bool livesIncent;
	public int breakingEntryFreq;
	public int breakingExitFreq;
	public string type;
}
