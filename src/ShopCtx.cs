/*
 * Holds shop items as a bindable collection, a productId lookup map and a bindable title key.
 */
using System;
using System.Collections.Generic;
using Slash.Unity.DataBind.Core.Data;

public class ShopCtx : Context
{
	private readonly Collection<ShopItemCtx> items = new Collection<ShopItemCtx>();

	public Dictionary<string, ShopItemModel> map = new Dictionary<string, ShopItemModel>();

	private readonly Property<string> titleKeyProperty = new Property<string>();

	public Collection<ShopItemCtx> Items
	{
		get
		{
			return items;
		}
	}

	public string TitleKey
	{
		get
		{
			return titleKeyProperty.Value;
		}
		set
		{
			titleKeyProperty.Value = value;
		}
	}

	/// <summary>
	/// Rebuilds the map from the items added in Bind. A duplicate productId makes Dictionary.Add
	/// throw, and that exception is not caught here.
	/// </summary>
	private void Remap()
	{
		map.Clear();
		foreach (ShopItemCtx item in items)
		{
			map.Add(item.Model.productId, item.Model);
		}
	}

	public void Bind(List<ShopItemModel> shopItems)
	{
		items.Clear();
		foreach (ShopItemModel shopItem in shopItems)
		{
			ShopItemCtx item = new ShopItemCtx(shopItem);
			// An item whose add throws is skipped and is also left out of the map.
			try
			{
				items.Add(item);
			}
			catch (Exception)
			{
			}
		}
		Remap();
	}
}
