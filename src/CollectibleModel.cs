/// <summary>
/// Plain data pair of an object type string and a collectible id.
/// </summary>
public class CollectibleModel
{
	public string objectType;

	public int collectibleId;

	public CollectibleModel()
	{
	}

	public CollectibleModel(string objectType, int collectibleId)
	{
		this.objectType = objectType;
		this.collectibleId = collectibleId;
	}
}
