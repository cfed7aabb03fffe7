/*
 * Walks the shop as a player would: buying with money or jewels, wearing one item per slot,
 * turning Tida, in-app credits, the level panel and the shop tutorial. Results are checked through
 * labels, profile values and the XML saved in PlayerPrefs. OpenShop starts a game with both
 * tutorials marked done, lets a test change the profile, and opens the shop.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    static ShopManager OpenShop(System.Action<DataManager> profile = null)
    {
        Play.NewGame(data =>
        {
            // Set before the caller's edits, so the tutorial test can put TutorialShop back to 0.
            data.player.profile[0].TutorialMenu = 1;
            data.player.profile[0].TutorialShop = 1;
            profile?.Invoke(data);
        });
        Play.Do("press ButtonShop");
        Play.Until(() => Application.loadedLevelName == "Shop", 5);
        Play.Run(2);
        return Play.Script<ShopManager>("ShopManager");
    }

    /// <summary>
    /// A panel counts as shown when its local y is 0.
    /// </summary>
    static bool Shown(string panel) => GameObject.Find(panel).transform.localPosition.y == 0;

    [Fact]
    public void BuyingWearingAndTakingOffAHat()
    {
        OpenShop();
        Play.Do("press Hat1");
        Assert.Equal(TextManager.GetText("Hat1"), Play.Label("ItemDetail"));
        // Hat1 costs 100 money or 1 jewel and adds 1 speed, and its preview hangs from Tida's
        // head.
        Assert.Equal(("100", "1"), (Play.Label("PriceMoney"), Play.Label("PriceJewel")));
        Assert.Equal("1(+1)", Play.Label("StatSpeed"));
        Assert.Same(GameObject.Find("Head").transform, GameObject.Find("Hat1(Clone)").transform.parent);
        // Paying 100 of 500 leaves 400 and tags the hat. Wearing it raises speed to 2 and saves
        // Status 1, read from the XML after Hat1's id, and taking it off restores Status 0 and
        // speed 1.
        Play.Do("press ButtonBuyByMoney");
        Assert.True(Shown("PanelConfirmBuy"));
        Play.Do("press ButtonConfirmBuy");
        Assert.Equal(400, Play.Data.shopProfile.myMoney);
        Assert.True(GameObject.Find("Hat1").transform.FindChild("BuyTag").gameObject.active);
        Assert.True(Shown("PanelEquip"));
        Play.Do("press Sprite (Equip)");
        Assert.Equal("Equipped", Play.Script<UISprite>("Sprite (Equip)").spriteName);
        Assert.Equal(2, Play.Data.player.profile[0].Speed);
        Assert.Contains("Status=\"1\"", PlayerPrefs.GetString("ShopProfile").Split("\"Hat1\"")[1].Split('>')[0]);
        Play.Do("press Sprite (Equip)");
        Assert.Equal((0, 1), (Play.Data.shopProfile.equipments.Single(e => e.id == "Hat1").Status, Play.Data.player.profile[0].Speed));

        // Buying Hat6 opens the in-app purchase panel instead of the confirmation, and money stays
        // at 400.
        Play.Do("press Hat6");
        Play.Do("press ButtonBuyByMoney");
        Assert.True(Shown("PanelInAppPurchase"));
        Assert.False(Shown("PanelConfirmBuy"));
        Assert.Equal(400, Play.Data.shopProfile.myMoney);
    }

    [Fact]
    public void OneItemIsWornPerSlotAndStatsAreRecomputed()
    {
        // Equipping Shoes5 after Shoes3 leaves only Shoes5 worn, giving speed 4 and solve 2; the
        // right arrow reaches shoes in two steps and is gone after one more.
        OpenShop(data => { foreach (Equipment e in data.shopProfile.equipments.Where(e => e.id == "Shoes3" || e.id == "Shoes5")) e.HasItem = 1; });
        Play.Do("press ButtonItemRight");
        Play.Do("press ButtonItemRight");
        Assert.Equal("Shoes", Play.Label("ItemTitle"));
        Play.Do("press Shoes3");
        Play.Do("press Sprite (Equip)");
        Play.Do("press Shoes5");
        Play.Do("press Sprite (Equip)");
        Assert.Equal(new[] { "Shoes5" }, Play.Data.shopProfile.equipments.Where(e => e.Status == 1).Select(e => e.id));
        Assert.Equal((4, 2), (Play.Data.player.profile[0].Speed, Play.Data.player.profile[0].Solve));
        Play.Do("press ButtonItemRight");
        Assert.False(GameObject.Find("ButtonItemRight") != null);
    }

    [Fact]
    public void TidaTurnsWithTheRotateButtonsAndByDragging()
    {
        OpenShop();
        Transform tida = GameObject.Find("Tida").transform;
        // A 1 s hold turns Tida to 54 degrees, and the drag brings it back within half a degree of
        // 0; only a tap, not the drag, opens the level panel.
        Play.Do("hold ButtonRotateLeft 1");
        Assert.Equal(54f, tida.localEulerAngles.y, 0);
        Play.Do("hold SweepArea 0.5 2");
        Assert.True(tida.localEulerAngles.y < 0.5f || tida.localEulerAngles.y > 359.5f);
        Assert.False(Shown("PanelLevel"));
        Play.Do("tap SweepArea");
        Assert.True(Shown("PanelLevel"));
    }

    [Fact]
    public void AnInStoreItemBoughtInTheShopComesToTheNextDayAndASpecialItemBecomesAPowerUp()
    {
        // InStore1 takes 500 of 2000 and unlocks firstitem with no errors logged, and Special2
        // takes 4 of the 10 jewels.
        OpenShop(data => { data.shopProfile.myMoney = 2000; data.shopProfile.myJewel = 10; });
        Play.Do("press ButtonInStore");
        Play.Do("press InStore1");
        Assert.Equal(("500", "5"), (Play.Label("PriceMoney"), Play.Label("PriceJewel")));
        Play.Do("press ButtonBuyByMoney");
        Play.Do("press ButtonConfirmBuy");
        Assert.Equal(1500, Play.Data.shopProfile.myMoney);
        Assert.True(GameObject.Find("InStore1").transform.FindChild("BuyTag").gameObject.active);
        Assert.Empty(Engine.Errors);
        Assert.True(AchievementUnlocked("firstitem"));
        Play.Do("press ButtonSpecial");
        Play.Do("press Special2");
        Play.Do("press ButtonBuyByJewel");
        Play.Do("press ButtonConfirmBuy");
        Assert.Equal(6, Play.Data.shopProfile.myJewel);
        Play.Do("back");
        Play.Until(() => Application.loadedLevelName == "NewMenu", 5);
        Play.Run(2);
        Play.Do("press Level 1-1");
        Play.Do("press ButtonPlay");
        Play.Until(() => GameObject.Find("GameManager") != null, 5);
        Play.Run(1.5f);
        // The next day opens on the camera dialog, and afterwards only the bought Special2's skill
        // button is enabled.
        Assert.Equal("camera", Play.Script<GuiGameControl>("UI_Game_Root").dialogID);
        Assert.True(Play.Script<GameManager>("GameManager").cameraObj.active);
        Play.Do("next");
        Assert.True(GameObject.Find("ButtonSkill2").collider.enabled);
        Assert.False(GameObject.Find("ButtonSkill1").collider.enabled);
    }

    /// <summary>
    /// Each achievement is a PlayerPrefs int set to 1 under its prefixed id.
    /// </summary>
    static bool AchievementUnlocked(string id) => PlayerPrefs.GetInt("Achievement_th.co.dralano.bookstoredash." + id) == 1;

    [Fact]
    public void JewelsForCreditsStayUnpaidUntilCreditsArrive()
    {
        OpenShop();
        Play.Do("press ButtonInAppPurchase");
        Play.Run(0.1f);
        // With no credits, Product01 only shows the offer. The 5 credits given while away appear
        // after leave and return, Product02 spends 2 of them on 3 jewels that are saved and
        // confirmed, and with 3 left Product04 shows the offer again.
        Assert.Equal("0", Play.Label("Credits"));
        Play.Do("press Product01");
        Assert.Equal("ShowOffer", PurchaseManager.Calls.Last());
        Assert.Equal(0, Play.Data.shopProfile.myJewel);

        PurchaseManager.GiveCredits(5);
        Play.Do("leave");
        Play.Do("return");
        Play.Run(0.1f);
        Assert.Equal("5", Play.Label("Credits"));
        Play.Do("press Product02");
        Play.Run(0.1f);
        Assert.Equal(3, Play.Data.shopProfile.myJewel);
        Assert.Contains("<myJewel>3</myJewel>", PlayerPrefs.GetString("ShopProfile"));
        Assert.Equal("3", Play.Label("Credits"));
        Assert.Equal(TextManager.GetText("PurchaseSuccess"), Play.Label("DialogText"));
        Play.Do("press ButtonInAppPurchase");
        Play.Do("press Product04");
        Assert.Equal("ShowOffer", PurchaseManager.Calls.Last());
        PurchaseManager.SpendPoint(3);
    }

    [Theory]
    [InlineData(130, "Level 3", "Lv.3", "130 / 220", "lv_solve_icon")]
    [InlineData(2000, "Level 10", "", "", null)]
    public void TheLevelPanelShowsTheNextLevelOrTheMaximum(int hearts, string level, string next, string exp, string ability)
    {
        OpenShop(data => data.shopProfile.myHappy = hearts);
        Play.Do("press ButtonLevel");
        Assert.Equal((level, next, exp), (Play.Label("TidaLevel"), Play.Label("NextLevel"), Play.Label("Exp")));
        // At 2000 hearts the LevelMax marker appears and the next level and exp labels are empty.
        Assert.Equal(ability == null, GameObject.Find("LevelMax") != null);
        if (ability != null) Assert.Equal(ability, Play.Script<UISprite>("Ability").spriteName);
        // At 130 of 220 the bar is offset by (130 / 220 - 1) * 400, about -163.6.
        if (ability != null) Assert.Equal((130f / 220 - 1) * 400, Play.Script<UIPanel>("ExpBar").clipRange.x, 1);
    }

    [Fact]
    public void TheShopTutorialGrantsJewelsOnceAndWalksItsStepsOnTaps()
    {
        // TutorialShop 0 grants 3 jewels, and back is ignored while the tutorial runs. The steps
        // open the specials, highlight Special1, confirm it and spend the 3 jewels on it, then
        // save TutorialShop 1.
        OpenShop(data => data.player.profile[0].TutorialShop = 0);
        Assert.Equal(3, Play.Data.shopProfile.myJewel);
        Assert.Equal(TextManager.GetText("GetJewelFromTutorialShop"), Play.Label("DialogText"));
        Assert.True(TutorialManager.isShowTutorial);
        Play.Do("back");
        Play.Run(3);
        Assert.Equal("Shop", Application.loadedLevelName);
        Play.Do("press ButtonDialogOK");
        Play.Do("press ButtonNextTutorial");
        Assert.True(Shown("PanelSpecial"));
        Play.Do("press ButtonNextTutorial");
        Assert.Equal("BTNAc", ((UISprite)GameObject.Find("Special1").transform.FindChild("BG").GetComponent(typeof(UISprite))).spriteName);
        Play.Do("press ButtonNextTutorial");
        Assert.True(Shown("PanelConfirmBuy"));
        Assert.Equal(TextManager.GetText("TutorialShop4"), Play.Label("TutorialText"));
        Play.Do("press ButtonNextTutorial");
        Assert.Equal((0, 1), (Play.Data.shopProfile.myJewel, Play.Data.shopProfile.specialItem[0].HasItem));
        Assert.False(TutorialManager.isShowTutorial);
        Assert.Contains("TutorialShop=\"1\"", PlayerPrefs.GetString("PlayerProfile"));
        Play.Do("back");
        Play.Until(() => Application.loadedLevelName == "NewMenu", 3);
        Play.Run(2);
        Play.Do("press ButtonShop");
        Play.Until(() => Application.loadedLevelName == "Shop", 5);
        Play.Run(2);
        // Reopening the shop grants no more jewels.
        Assert.Equal(0, Play.Data.shopProfile.myJewel);
        Assert.NotNull(GameObject.Find("JewelPopUp"));
    }
}
