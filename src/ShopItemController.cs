/*
 * Each shop entry hides its buy button until the purchaser is initialized, then fills in the
 * store's localized price, or "?" when the product is unknown, shows the button and reports
 * ItemReady to the shop popup. A tap disables the button, tracks the attempt and routes through
 * InApp, which stores the success and failure callbacks under a fresh GUID handed to the
 * purchaser. On success, chips are credited locally and the purchase is then confirmed with the
 * server through GameConnect.BuyItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopItemController : MonoBehaviour
{
    public ShopItemModel item;
    public Button button;
    public AudioClip purchaseSuccessSound;

    bool doInApp = true;

    /// <summary>
    /// Both maps use, as the key for each purchase attempt, the GUID passed to BuyProductID.
    /// </summary>
    public static Dictionary<string, Action<PurchaseReceiptModel>> successActions
        = new Dictionary<string, Action<PurchaseReceiptModel>>();
    public static Dictionary<string, Action> failureActions
        = new Dictionary<string, Action>();

    void Start()
    {
        var holder = GetComponent<Slash.Unity.DataBind.Core.Presentation.ContextHolder>();
        ShopItemCtx context = holder.Context as ShopItemCtx;
        button.gameObject.SetActive(false);

        Purchaser.initialized.Done(() => {
            var prod = Purchaser.GetProduct(context.Model.baseProductId);
            if (prod != null) {
                context.Model.displayPrice = prod.metadata.localizedPriceString;
                context.DisplayPrice = prod.metadata.localizedPriceString;
            } else {
                context.Model.displayPrice = "?";
                context.DisplayPrice = "?";
            }

            item = context.Model;
            button.gameObject.SetActive(true);

            ShopPopupController.ItemReady();
        });

        button.onClick.AddListener(BuyItem);
    }

    void BuyItem()
    {
        button.interactable = false;

        Coola.TrackEvent(new UserSentPurchaseEvent(item));

        var gs = UserModel.i.gameState;
        InApp((rec) =>
        {
            if (item.item == "chip")
            {
                // Chip packs are credited to the local game state before the server answers;
                // quantity is cast to int, so 500.0 becomes 500.
                gs.chips += (int)item.quantity;
            }

            GameConnect.BuyItem(item, rec).Done((user) => {
                try {
                    // A null purchaseResult counts as success; in either branch the shop popup is
                    // hidden afterwards.
                    if (user.purchaseResult == "success" || user.purchaseResult == null) {
                        Coola.TrackEvent(new PurchaseEvent(item));

                        AudioCenter.CheersSource.PlayOneShot(purchaseSuccessSound, 0.5f);
                        UserCtxHolder.Bind(user);
                        if (item.onBuy != null) item.onBuy();
                    } else {
                        Coola.TrackEvent(new PurchaseEvent(item, user.purchaseFailureError));
                    }

                    Nav.HidePopup(Popups.SHOP);
                }
                catch (Exception e) { Debug.LogError(e); }
            });
        },
        () =>
        {
            ShopPopupController.i.Close();
        });
    }

    void InApp(Action<PurchaseReceiptModel> success, Action error)
    {
        try
        {
            if (doInApp)
            {
                var guid = System.Guid.NewGuid().ToString();

                // Add throws on a repeated key; a new GUID per call keeps keys distinct, and any
                // exception here is only logged.
                successActions.Add(guid, success);
                failureActions.Add(guid, error);

                State.i.purchaser.BuyProductID(item.baseProductId, guid);
            }
            else
            {
                error();
            }
        }
        catch (Exception e) { Debug.LogError(e); }
    }
}
