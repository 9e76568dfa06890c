/*
 * Runs the shop popup: OnShow refreshes the catalog from the server while the drop-in tween plays,
 * and its promise resolves on the tween, not on the data. The refresh keeps items with
 * non-negative quantity, gives each the popup's oneTimeOnPerformed as its onBuy, marks the best
 * value, sets itemsPending and binds the list. Each item then calls ItemReady to count
 * itemsPending down. Close runs oneTimeOnCancelled before hiding.
 */
using System.Collections.Generic;
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class ShopPopupController : Popup
{
    public static bool isOpen = false;
    public Button close;
    public GameObject content;
    public GameObject items;
    public GameObject loading;
    public GameObject overlay;
    public float animSpeed = 1;
    public static VirtualItem currentlyBuying;
    public static int minChipsPack = 0;
    public static int itemsPending;
    public static ShopPopupController i;

    public static void ResetTitle()
    {
        ShopCtxHolder.Ctx.TitleKey = "shop";
    }

    public static void OutOfChipsTitle()
    {
        ShopCtxHolder.Ctx.TitleKey = "outOfChips";
    }

    Promise RefreshData()
    {
        var p = new Promise();
        loading.SetActive(true);
        GameConnect.GetShopItems()
            .Done((List<ShopItemModel> shopItems) =>
            {
                loading.SetActive(false);
                try {
                    var catalog = shopItems
                        .FindAll(it => it.quantity >= 0);
                    foreach (var it in catalog)
                    {
                        // ShopItemController calls onBuy after a successful purchase, so any
                        // item's purchase fires this popup's oneTimeOnPerformed.
                        it.onBuy = oneTimeOnPerformed;
                    }
                    CalcBestValue(catalog);

                    itemsPending = catalog.Count;
                    ShopCtxHolder.Bind(catalog);

                    minChipsPack = 0;
                    p.Resolve();
                } catch (System.Exception e) { Debug.LogError(e); }
            });
        return p;
    }

    /// <summary>
    /// Needs a non-empty list, since it starts from items[0]. A later item replaces the best only
    /// with a strictly higher quantity per price, so ties keep the earlier one; for example, 100 at
    /// 1 gives 100 and 500 at 4 gives 125, so the second wins.
    /// </summary>
    void CalcBestValue(List<ShopItemModel> items)
    {
        var best = items[0];
        best.isBestValue = true;
        foreach (var cat in items)
        {
            var bestRatio = best.quantity / best.priceUsd;
            var catRatio = cat.quantity / cat.priceUsd;
            if (catRatio > bestRatio)
            {
                best.isBestValue = false;
                best = cat;
                best.isBestValue = true;
            }
        }
    }

    void Start()
    {
        i = this;
        ResetTitle();
        close.onClick.AddListener(Close);
    }

    public static void ItemReady()
    {
        itemsPending--;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    public void Close()
    {
        if (oneTimeOnCancelled != null) oneTimeOnCancelled();
        Nav.HidePopup(Popups.SHOP);
    }

    public override Promise OnHide()
    {
        isOpen = false;
        Promise p = new Promise();
        // Resetting on hide stops an out-of-chips title from carrying over to the next open.
        ResetTitle();
        TweenExit(() => { p.Resolve(); });
        return p;
    }

    public override Promise OnShow()
    {
        isOpen = true;
        Promise p = new Promise();
        RefreshData();
        TweenEnter(() => { p.Resolve(); });
        return p;
    }

    private void TweenEnter(System.Action action)
    {
        DropIn()
            .setOnComplete(action);
    }

    LTDescr DropIn()
    {
        return PopupController.DropIn(content, overlay);
    }

    private void TweenExit(System.Action action)
    {
        BounceOut()
            .setOnComplete(action);
    }

    LTDescr BounceOut()
    {
        return PopupController.BounceOut(content, overlay);
    }
}
