/*
 * Wraps one shop item with bindable model and display price properties.
 */
using Slash.Unity.DataBind.Core.Data;

public class ShopItemCtx : Context
{
	private readonly Property<ShopItemModel> modelProperty = new Property<ShopItemModel>();

	private readonly Property<string> displayPriceProperty = new Property<string>();

	public ShopItemModel Model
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

	public string DisplayPrice
	{
		get
		{
			return displayPriceProperty.Value;
		}
		set
		{
			displayPriceProperty.Value = value;
		}
	}

	public ShopItemCtx()
	{
	}

	public ShopItemCtx(ShopItemModel item)
	{
		Bind(item);
	}

	/// <summary>
	/// Initialises the item before publishing it. It clears the model first so bindings refresh
	/// even if the same item is bound again.
	/// </summary>
	public void Bind(ShopItemModel item)
	{
		item.Init();
		Model = null;
		Model = item;
	}
}
