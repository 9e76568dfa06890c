using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using RSG;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopHostTests
{
    // The player's lives and chips on the server; first loses the given number of levels.
    static (int lives, int chips) Server(string user, int lose = 0)
    {
        for (int i = 0; i < lose; i++)
        {
            GameServer.Api(user, "/level/1/end", "{\"result\":\"fail\"}");
        }
        JToken gs = GameServer.Api(user, "")["gameState"];
        return ((int)gs["currentLives"], (int)gs["chips"]);
    }

    [Fact]
    public void NoLivesRefillsWithChipsThenOutOfChipsOpensTheShopWhoseRefusedBuyAddsNothingAndRefillOpensItAgainThenAVideoGivesALife()
    {
        GameServer.Start();
        string dir = Directory.CreateTempSubdirectory("shop-").FullName;
        string login = HostRun.Run(new[] { "wait 2", "click guest", "wait 5", "quit" }, null, dir);
        string user = HostRun.User(login);
        // A new guest starts with 6 lives and 100 chips, so six losses leave (0, 100).
        Assert.Equal((0, 100), Server(user, 6));
        string refill = HostRun.Run(new[] { "wait 6", "show", "click refill", "wait 2", "show", "quit" }, null, dir);
        // The no-lives popup shows a 19:xx countdown to the next life.
        Assert.Matches(@"NoMoreLivesPopup\(Clone\)/timeToNextLife = 19:\d\d", refill);
        // The refill restores all 6 lives for 60 chips, taking chips from 100 to 40.
        Assert.Equal((6, 40), Server(user));
        Assert.Equal((0, 40), Server(user, 6));
        // With 40 chips the refill opens the shop, where the purchase is not paid; Level1 then
        // hits no lives again, refill reopens the shop, and the video adds a life.
        string shop = HostRun.Run(new[] { "wait 6", "click refill", "wait 2", "show", "click ShopItem(Clone)/button", "wait 2", "show",
            "click Level1", "click refill", "wait 2", "show", "click close", "wait 2", "click watchVideo", "wait 2", "quit" }, null, dir);
        Directory.Delete(dir, true);
        Assert.Contains("popup: ShopPopup(Clone)", shop);
        Assert.Contains("[STORE] purchase chips_1500 not paid", shop);
        Assert.Contains("popup: NoMoreLivesPopup(Clone)", shop.Substring(shop.IndexOf("not paid")));
        Assert.Contains("popup: ShopPopup(Clone)", shop.Substring(shop.IndexOf("not paid")));
        Assert.Contains("[ADS] show buyEnergyVideo", shop);
        // The result is (1, 40): the video gave one life and the unpaid purchase gave no chips.
        Assert.Equal((1, 40), Server(user));
        Assert.DoesNotContain("Exception", login + refill + shop);
    }

    [Fact]
    public void TheBuyChipsButtonListsThePacksWithTheirSaleAndBonusAgainstTheSmallest()
    {
        GameServer.Start();
        string output = HostRun.Run(new[] { "wait 2", "click guest", "wait 5", "click BuyChipsController/button", "wait 2", "show", "quit" });
        Assert.Contains("popup: ShopPopup(Clone)", output);
        // Joins each ShopItem field line in printed order into one string covering the four packs.
        string items = string.Join(" ", Regex.Matches(output, @"ShopItem\(Clone\)/(\w+ = [^\r\n]+)").Select(m => m.Groups[1].Value));
        Assert.Equal("name = Handful of chips quantity = 100 salePct = 0 bonusPct = 0 price = $0.01 "
            + "name = Bag of chips quantity = 300 salePct = 16 bonusPct = 19 price = $0.01 "
            + "name = Box of chips quantity = 700 salePct = 27 bonusPct = 38 price = $0.01 "
            + "name = Chest of chips quantity = 1500 salePct = 32 bonusPct = 48 price = $0.01", items);
    }
}

[Collection("in-process game")]
public class ShopRulesTests
{
    [Fact]
    public void APaidBuySetByTheTestPostsTheReceiptAndTheServerAddsThePacksChips()
    {
        GameServer.Start();
        // Emptying the stored user makes the login below start a new guest with 100 chips.
        PlayerPrefs.SetString("user", "");
        Promise<UserModel> login = UserConnect.LoginApi(new LoginModel().SetPlatform("guest"));
        InProcess.Until(() => login.CurState != PromiseState.Pending);
        State.i.purchaser.Initialize();
        var host = new GameObject("host", typeof(PopupsHost));
        Nav.UnlockPopups();
        Nav.ShowPopup(Popups.SHOP);
        ShopItemController pack = null;
        // pack is assigned inside the predicate, so the wait ends holding the chips_100 item once
        // the shop has filled.
        InProcess.Until(() => (pack = Object.FindObjectsOfType<ShopItemController>().FirstOrDefault(c => c.item?.productId == "chips_100")) != null);
        // The purchase is paid only for this click; resetting afterwards makes later purchases
        // unpaid again.
        StandInStore.AnswerPaid(true);
        pack.button.onClick.Invoke();
        StandInStore.AnswerPaid(false);
        InProcess.Until(() => UserModel.i.purchaseResult == "success");
        // The new guest's 100 chips plus the pack's 100 make 200.
        Assert.Equal(200, UserModel.i.gameState.chips);
        Assert.Equal("true", com.cooladata.tracking.sdk.unity.CoolaDataTracker.Tracked.Last()["purchase_result"].ToLower());
        Object.DestroyImmediate(host);
    }

    [Fact]
    public void ARefillTheServerRefusesForChipsOpensTheShop()
    {
        var host = new GameObject("host", typeof(PopupsHost));
        (UserModel before, string api) = (UserModel.i, GlobalConfig.gamesApiUrl);
        using (var server = Loopback.OutOfChips())
        {
            GlobalConfig.gamesApiUrl = server.Url + "u1";
            // Chips equal the refill cost, so the game does not refuse the refill itself, and only
            // the server's OUT_OF_CHIPS answer can open the shop.
            UserModel.i.gameState.chips = UserModel.i.gameState.refillLivesCost = 60;
            Nav.UnlockPopups();
            // DoBuy is private and static, so it is invoked by reflection the way the refill
            // button would call it.
            typeof(NoLivesPopupController).GetMethod("DoBuy", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            InProcess.Until(() => GameObject.Find("ShopPopup(Clone)") != null && server.Count == 2);
            // The refill is requested first, and the shop's items are fetched after it is refused.
            Assert.Equal(new[] { "/u1/lives/refill", "/u1/shop/items" }, server.Asked);
        }
        (UserModel.i, GlobalConfig.gamesApiUrl) = (before, api);
        Object.DestroyImmediate(host);
    }

    [Fact]
    public void PacksAreSortedAndPricedAgainstTheSmallest()
    {
        var items = new List<ShopItemModel>
        {
            new ShopItemModel { productId = "b", quantity = 256, priceUsd = 2f },
            new ShopItemModel { productId = "a", quantity = 64, priceUsd = 1f },
        };
        // EnhanceShopItems is private and works on the list in place, which is why items is
        // checked afterwards.
        typeof(GameConnect).GetMethod("EnhanceShopItems", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GameConnect.i, new object[] { items });
        Assert.Equal(new[] { "a", "b" }, items.Select(i => i.productId));
        Assert.Equal((0, 0), (items[0].salePct, items[0].bonusPct));
        // Pack a gives 64 chips for $1. At that rate pack b's 256 chips would cost $4, so its $2
        // price is a 50% sale. The same $2 buys 128 chips at pack a's rate, so 256 chips is a 100%
        // bonus.
        Assert.Equal((50, 100), (items[1].salePct, items[1].bonusPct));
    }
}
