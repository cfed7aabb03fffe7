/*
 * Builds the shop scene. It places a top camera; Tida with two bones for clothing; the rotate
 * objects and a sweep area as boxes in the world; and the UI tree that ShopManager's public fields
 * point at. The tab buttons and stat labels are stored through reflection, using field names made
 * from "tab" or "label" plus a word, so those public fields must exist on ShopManager. Item pages
 * come from Items. Prompts come from PopUp, and the screen's tutorial comes from Tutorial; the
 * menu scene builds its prompts and tutorial with the same two methods. HostPopUp closes prompts.
 */
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>The shop: Tida turning on a stand in the middle, the item pages and panels around her.</summary>
public static partial class Scenes
{
    static void Shop()
    {
        TopCamera("Camera", 5);
        Transform ui = UiRoot("UI Root").transform;
        ShopManager s = Obj("ShopManager", ui).AddComponent<ShopManager>();
        s.tida = Animated("Tida", null, 0, 0, 0);
        // Tida's renderer gets two bones, Hips and Head, created as her children.
        s.tida.AddComponent<SkinnedMeshRenderer>().bones = new[] { Obj("Hips", s.tida.transform).transform, Obj("Head", s.tida.transform).transform };
        s.sweepArea = Box(Obj("SweepArea", null, 0, -1, 0), 3, 3);
        // The rotate objects are built with Obj and Box rather than Button, and sit in the world
        // at x −3 and 3 on either side of Tida.
        s.buttonRotateLeft = Obj("ButtonRotateLeft", null, -3, 0, 0);
        Box(s.buttonRotateLeft);
        s.buttonRotateRight = Obj("ButtonRotateRight", null, 3, 0, 0);
        Box(s.buttonRotateRight);
        s.heads = Clothes("Hat");
        s.bodies = Clothes("Body");
        s.shoes = Clothes("Shoes");
        s.accs = Clothes("Acc");
        s.tidaTex = new[] { new Texture { name = "TidaDressed" }, new Texture { name = "Tida" } };

        s.moneyLabel = Label<UILabel>("Money", ui);
        s.heartLabel = Label<UILabel>("Hearts", ui);
        s.jewelLabel = Label<UILabel>("Jewels", ui);
        s.buttonBack = Button("ButtonBack", ui, s, "ClickButton");
        foreach (string tab in new[] { "Cloth", "InStore", "Special" })
            typeof(ShopManager).GetField("tab" + tab).SetValue(s, Button("Button" + tab, ui, s, "ClickButton").AddComponent<UISprite>());
        foreach (string name in new[] { "ButtonInAppPurchase", "ButtonLevel" }) Button(name, ui, s, "ClickButton");
        s.buttonItemLeft = Button("ButtonItemLeft", ui, s, "ClickButton");
        s.buttonItemRight = Button("ButtonItemRight", ui, s, "ClickButton");
        s.itemTitle = Label<UILabel>("ItemTitle", ui);
        s.itemPanelDraggable = Obj("ItemList", ui).AddComponent<UIDraggablePanel>();
        // All four pages sit at x 1000 under the draggable list. Page 0, named Head, holds the Hat
        // items.
        s.panelItem = new[] { "Head", "Body", "Shoes", "Accessories" }.Select(n => Obj("Page" + n, s.itemPanelDraggable.transform, 1000)).ToArray();
        s.itemHead = Items(s, s.panelItem[0].transform, "Hat", 6);
        s.itemBody = Items(s, s.panelItem[1].transform, "Body", 6);
        s.itemShoes = Items(s, s.panelItem[2].transform, "Shoes", 6);
        s.itemAcc = Items(s, s.panelItem[3].transform, "Acc", 6);
        // The equipment panel is the draggable list itself, not a separate object.
        s.panelEquipmentShop = s.itemPanelDraggable.transform;
        s.panelInStoreShop = Obj("PanelInStore", ui, 0, 10000).transform;
        // The seven in-store items match the seven textures below by index: item InStore(i+1) goes
        // with texture index i. The three special items match their textures the same way.
        s.itemInStore = Items(s, s.panelInStoreShop, "InStore", 7);
        s.instoreDetailImage = Label<UITexture>("InStoreImage", s.panelInStoreShop);
        s.instoreImage = Enumerable.Range(1, 7).Select(i => new Texture { name = "InStore" + i }).ToArray();
        s.panelSpecialItem = Obj("PanelSpecial", ui, 0, 10000).transform;
        s.itemSpecial = Items(s, s.panelSpecialItem, "Special", 3);
        s.specialDetailImage = Label<UITexture>("SpecialImage", s.panelSpecialItem);
        s.specialImage = Enumerable.Range(1, 3).Select(i => new Texture { name = "Special" + i }).ToArray();
        s.itemDetail = Label<UILabel>("ItemDetail", ui);

        // The buy, confirm and equip panels start at y 10000, out of press's reach.
        s.panelSelectedBuy = Obj("PanelBuy", ui, 0, 10000).transform;
        s.buttonBuybyMoney = Button("ButtonBuyByMoney", s.panelSelectedBuy, s, "ClickButton");
        s.buttonBuybyJewel = Button("ButtonBuyByJewel", s.panelSelectedBuy, s, "ClickButton");
        s.selectMoney = Label<UILabel>("PriceMoney", s.panelSelectedBuy);
        s.selectJewel = Label<UILabel>("PriceJewel", s.panelSelectedBuy);
        s.panelConfirmBuy = Obj("PanelConfirmBuy", ui, 0, 10000).transform;
        Button("ButtonConfirmBuy", s.panelConfirmBuy, s, "ClickButton");
        Button("ButtonCancelBuy", s.panelConfirmBuy, s, "ClickButton");
        s.panelEquipItem = Obj("PanelEquip", ui, 0, 10000).transform;
        Button("Sprite (Equip)", s.panelEquipItem, s, "ClickButton").AddComponent<UISprite>();

        s.panelInAppPurchase = Obj("PanelInAppPurchase", ui, 0, 10000).transform;
        s.productAndroid = Obj("ProductAndroid", s.panelInAppPurchase);
        s.productIphone = Obj("ProductIphone", s.panelInAppPurchase);
        foreach (string name in new[] { "Product01", "Product02", "Product03", "Product04", "Product05", "Product06", "FreeCredit" })
            Button(name, s.productAndroid.transform, s, "BuyInApp");
        Button("ButtonCloseInApp", s.panelInAppPurchase, s, "ClickButton");
        s.creditText = Label<UILabel>("Credits", s.panelInAppPurchase);

        s.panelLevel = Obj("PanelLevel", ui, 0, 10000).transform;
        Button("ButtonCloseLevel", s.panelLevel, s, "ClickButton");
        s.tidaLevel = Label<UILabel>("TidaLevel", s.panelLevel);
        s.levelLabel = Label<UILabel>("NextLevel", s.panelLevel);
        s.expLabel = Label<UILabel>("Exp", s.panelLevel);
        s.levelMaxLabel = Hidden(Obj("LevelMax", s.panelLevel));
        s.expPanel = Obj("ExpBar", s.panelLevel);
        s.expPanel.AddComponent<UIPanel>().clipRange = new Vector4(0, 0, 400, 20);
        s.abilitySprite = Label<UISprite>("Ability", s.panelLevel).gameObject;
        s.additionLabel = Label<UILabel>("Addition", s.panelLevel).gameObject;
        s.nextLevel = Obj("NextLevelPanel", s.panelLevel);
        s.expUI = new[] { Obj("ExpFrame", s.panelLevel) };

        s.dialogPanel = Hidden(Obj("DialogPanel", ui));
        s.dialogText = Label<UILabel>("DialogText", s.dialogPanel.transform);
        s.dialogButton = Button("ButtonDialogOK", s.dialogPanel.transform, s, "ClickButton");
        // The order fixes each prompt's index in cheerPopUpMenu; the shop's third prompt is
        // JewelPopUp.
        s.cheerPopUpMenu = new[] { "CheerPopUp", "LoginPopUp", "JewelPopUp" }.Select(n => PopUp(n, ui)).ToArray();
        s.askLabel = Tutorial(ui, TutorialMode.Shop);
        s.blackscreen = Hidden(Obj("BlackScreen", ui));
        foreach (string stat in new[] { "Speed", "Solve", "Serve", "Money" })
            typeof(ShopManager).GetField("label" + stat).SetValue(s, Label<UILabel>("Stat" + stat, ui));
        Curtains(ui, out s.leftCurtain, out s.rightCurtain, out s.screenFilter, out s.loadingImg);
        s.sfx = ui.gameObject.AddComponent<AudioSource>();
        // Fill runs last, after every field set above.
        Fill(s);
    }

    /// <summary>An item page's buttons, each with its background and its owned tag.</summary>
    static GameObject[] Items(ShopManager s, Transform page, string kind, int count) => Enumerable.Range(1, count).Select(i =>
    {
        GameObject item = Button(kind + i, page, s, "ClickButton");
        Label<UISprite>("BG", item.transform, "BTN");
        // The owned tag starts hidden under every item.
        Hidden(Obj("BuyTag", item.transform));
        return item;
    }).ToArray();

    /// <summary>A prompt with its close button, as the scene's buttons closed it.</summary>
    static GameObject PopUp(string name, Transform ui)
    {
        // The prompt starts hidden. Its close button is named "ButtonClose" plus the prompt's
        // name, so "CheerPopUp" gets "ButtonCloseCheerPopUp". That button calls Close on the
        // prompt's own HostPopUp.
        GameObject popUp = Hidden(Obj(name, ui));
        Button("ButtonClose" + name, popUp.transform, popUp.AddComponent<HostPopUp>(), "Close");
        return popUp;
    }

    /// <summary>The screen's tutorial: its panel with a talking Tida, and the skip prompt whose label the screen sets.</summary>
    static UILabel Tutorial(Transform ui, TutorialMode screen)
    {
        // Each screen gets its own TutorialManager, set to that screen's mode.
        TutorialManager t = Obj("TutorialManager", ui).AddComponent<TutorialManager>();
        t.screen = screen;
        t.tutorialPanel = Hidden(Obj("TutorialPanel", ui));
        t.tutorialLabel = Label<UILabel>("TutorialText", t.tutorialPanel.transform);
        Button("ButtonNextTutorial", t.tutorialPanel.transform, t, "ClickButton");
        Button("ButtonSkipTutorial", t.tutorialPanel.transform, t, "ClickButton");
        TidaTutorial tida = Animated("TutorialTida", t.tutorialPanel.transform).AddComponent<TidaTutorial>();
        // The tutorial Tida's animation field points at her own animation component.
        tida.tida = tida.animation;
        tida.costumeTarget = Obj("TutorialTidaBody", tida.transform);
        tida.costumeTarget.AddComponent<SkinnedMeshRenderer>().bones = new[] { Obj("Hips", tida.costumeTarget.transform).transform, Obj("Head", tida.costumeTarget.transform).transform };
        tida.costume = new[] { Clothes("Hat")[0], Clothes("Body")[0] };
        // Marks both costume pieces as tutorial equipment.
        foreach (GameObject piece in tida.costume) ((PlayerEquipment)piece.GetComponent(typeof(PlayerEquipment))).isTutorial = true;
        t.askPanel = Hidden(Obj("AskPanel", ui));
        Button("ButtonYesSkip", t.askPanel.transform, t, "ClickButton");
        Button("ButtonNoSkip", t.askPanel.transform, t, "ClickButton");
        // The label returned here is the one inside the skip panel; the menu and shop store it as
        // askLabel.
        return Label<UILabel>("AskLabel", t.askPanel.transform);
    }
}

/// <summary>Closes a prompt, as the scene's close buttons did (their script is not in the sources).</summary>
public class HostPopUp : MonoBehaviour
{
    /// <summary>
    /// Deactivates the prompt along with all of its children.
    /// </summary>
    public void Close() => gameObject.SetActiveRecursively(false);
}
