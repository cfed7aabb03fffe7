/*
 * Builds the shop-day scene in code, as a scene file would hold it. The camera and floor come
 * first, then the desks, shelves and tagged points, then a GameManager holding one prefab per
 * customer kind, then Tida and the HUD. Each script's fields are set explicitly first and
 * Build.Fill runs last, because Fill only touches fields still unset. Positions are world units on
 * the floor plane y = 0, with +z at the top of the screen.
 */
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>A day in the shop, seen from above: door at the bottom, two rows of shelves at the top, the info
/// desk on the left, the counter and the delivery point on the right.</summary>
public static partial class Scenes
{
    static void Day()
    {
        // At height 20 and orthographic size 12 the camera sees z from -12 to 12, so the spawn
        // points at z = -14 start two units out of view.
        TopCamera("Main Camera", 12);
        GameObject floor = Obj("Floor", tag: "Floor");
        BoxCollider box = Box(floor, 40, 40);
        // Box centres at y 0.5; moving it to -0.5 makes the floor span y -1 to 0, its top flush
        // with the floor plane.
        box.center = new Vector3(0, -0.5f, 0);

        // Both desks sit at z = -4, six units either side of the door's x = 0.
        Desk("AskInfo", "AskInfo", -6);
        Desk("Counter", "Counter", 6);
        // Column x = -10 + 4 * (i % 6), so -10 to 10 in steps of 4; i < 6 gives row z = 8, the
        // rest z = 4. For example i = 7 is Shelf8 at (-6, 4), its StandPoint 1.5 below at (-6,
        // 2.5). Each StandPoint's collider starts disabled.
        for (int i = 0; i < 12; i++) Box(Obj("StandPoint", Obj("Shelf" + (i + 1), null, -10 + 4 * (i % 6), 0, i < 6 ? 8 : 4, "Shelf").transform, 0, 0, -1.5f, "StandPoint"), enabled: false).gameObject.AddComponent<NpcStandPoint>();
        // Play points at x -3, 0 and 3 on z = 0, except the middle one at z = 1; their colliders
        // also start disabled.
        for (int i = 0; i < 3; i++) Box(Obj("PlayingPoint" + (i + 1), null, -3 + 3 * i, 0, i == 1 ? 1 : 0, "PlayingPoint"), enabled: false).gameObject.AddComponent<NpcStandPoint>();
        // Xmas points are tagged objects only, with no collider or component.
        for (int i = 0; i < 3; i++) Obj("XmasPoint" + (i + 1), null, -4 + 4 * i, 0, -2, "XmasPoint");
        GameObject delivery = Obj("DeliveryPoint", null, 10, 0, -6, "DeliveryPoint");
        Box(delivery, enabled: false);
        // Tida's spot is 1.5 left of the delivery point, at world (8.5, -6).
        delivery.AddComponent<StandPointControl>().standPlayerPoint = Obj("PlayerPoint", delivery.transform, -1.5f);
        // Shares the position (14, -14) with SpawnDelivery below, outside the camera's view.
        Obj("LeaveDeliveryPoint", null, 14, 0, -14);
        Obj("ShopDoor", null, 0, 0, -7, "ShopDoor");
        // ShopDoorOut and ShopEnd lie one unit right of the door's x, at z -7 and -14.
        Obj("ShopDoorOut", null, 1, 0, -7, "ShopDoorOut");
        Obj("ShopEnd", null, 1, 0, -14);
        DoorSensor sensor = Obj("Sensor", null, 0, 0, -8).AddComponent<DoorSensor>();
        // The two door leaves are children of the sensor, at world x -1 and 1 on z = -8, one unit
        // outside the door.
        sensor.door = new[] { Animated("Door1", sensor.transform, -1), Animated("Door2", sensor.transform, 1) };
        Animated("Cashier", null, 7, 0, -3);

        GameManager gm = Obj("GameManager").AddComponent<GameManager>();
        // Normal customers appear at x -1 and disturbing ones at x -2, both at z = -14.
        gm.spawnNpcNormalPoint = Obj("SpawnNormal", null, -1, 0, -14).transform;
        gm.spawnNpcDisturbPoint = Obj("SpawnDisturb", null, -2, 0, -14).transform;
        gm.spawnNpcDeliverPoint = Obj("SpawnDelivery", null, 14, 0, -14).transform;
        gm.npcBoy = Npc("Boy");
        gm.npcGirl = Npc("Girl");
        gm.npcSdtGirl = Npc("StudentGirl");
        gm.npcSdtBoy = Npc("StudentBoy");
        gm.npcBizMan = Npc("BusinessMan");
        gm.npcHouseWife = Npc("HouseWife");
        gm.npcGrandMa = Npc("GrandMa");
        gm.npcUniBoy = Npc("UniBoy");
        gm.npcUniGirl = Npc("UniGirl");
        // Santa takes the disturbing type too, and the delivery man is the only Delivery one.
        gm.npcYngMom = Npc("Crying", NPCControl.NPCType.Distrurb);
        gm.npcYoung = Npc("Talking", NPCControl.NPCType.Distrurb);
        gm.npcSitting = Npc("Sitting", NPCControl.NPCType.Distrurb);
        gm.npcKid = Npc("Kid", NPCControl.NPCType.Distrurb);
        gm.npcDelivery = Npc("DeliverMan", NPCControl.NPCType.Delivery);
        gm.npcSanta = Npc("Santa", NPCControl.NPCType.Distrurb);
        // Type.GetField returns null for a name that is not a public field of GameManager, and
        // SetValue would then throw, so each string must match a field exactly. Each object starts
        // inactive and is set before Fill, which leaves it alone.
        foreach (string item in new[] { "cameraObj", "scannerObj", "computerObj", "airConObj", "audioObj", "buyPoint", "askPoint" })
            typeof(GameManager).GetField(item).SetValue(gm, Hidden(Obj(item)));
        gm.wallpaperTex = new[] { new Texture { name = "Wallpaper" }, new Texture { name = "NewWallpaper" } };
        gm.carpetTex = new[] { new Texture { name = "Carpet" }, new Texture { name = "NewCarpet" } };
        // Gives only the still-unset fields blanks, arrays of length 1, and leaves references to
        // other scripts null.
        Fill(gm);

        Tida();
        Hud();
    }

    /// <summary>The info desk or the counter: Tida stands behind it, five customers queue before it.</summary>
    static void Desk(string name, string tag, float x)
    {
        GameObject desk = Obj(name, null, x, 0, -4, tag);
        Box(desk, 2, 1);
        // Tida's spot is 1.5 above the desk, towards the shelves, at z = -2.5 for both desks.
        desk.AddComponent<StandPointControl>().standPlayerPoint = Obj("PlayerPoint", desk.transform, 0, 0, 1.5f);
        Transform checker = Obj("CounterChecker", desk.transform).transform;
        // Queue spots step down from the desk: i = 1 at local z -1.5 (world -5.5), i = 5 at -5.5
        // (world -9.5), beyond the door's z = -7.
        for (int i = 1; i <= 5; i++) Obj("NPCStandPoint" + i, checker, 0, 0, -0.5f - i);
    }

    /// <summary>A customer prefab; its name selects its behaviour in the customer config.</summary>
    static GameObject Npc(string npcName, NPCControl.NPCType type = NPCControl.NPCType.Normal)
    {
        GameObject p = GameObject.CreatePrefab(npcName);
        p.AddComponent<Animation>();
        p.AddComponent<AudioSource>();
        CharacterBehaviour mover = p.AddComponent<CharacterBehaviour>();
        // Customers move at Speed 4, the same as Tida.
        mover.charSetting = new CharacterSetting { Speed = 4 };
        mover.charStatus = new CharacterStatus();
        NPCControl c = p.AddComponent<NPCControl>();
        c.npcName = npcName;
        c.npcType = type;
        NPCCharacter ch = p.AddComponent<NPCCharacter>();
        // NPCCharacter and NPCControl each hold the other, and both links are set here.
        ch.npc = c;
        c.npcChar = ch;
        // One unit behind the customer's origin.
        c.backPoint = Obj("BackPoint", p.transform, 0, 0, -1);
        c.character = Obj("Character", p.transform).transform;
        c.neck = Obj("Neck", c.character).transform;
        c.book = Hidden(Obj("Book", c.character));
        c.moodGate = Obj("MoodGate", p.transform).AddComponent<TextMesh>();
        GameObject heart = Obj("Heart", p.transform);
        heart.AddComponent<GUITexture>();
        c.heart = Fill(heart.AddComponent<NPCHeart>());
        c.heart.npc = p.transform;
        GameObject emo = Obj("Emotion", p.transform);
        emo.AddComponent<GUITexture>();
        c.emo = emo.AddComponent<NPCEmotion>();
        c.emo.npc = p.transform;
        c.emo.balloon = Obj("Balloon", p.transform).AddComponent<GUITexture>();
        c.emo.tex = new Texture[6]; // the scene's array: six emotions
        // The six-slot array has a non-zero length, so Fill keeps it and fills each empty slot
        // with a blank texture.
        Fill(c.emo);
        // MoneyText and HeartEffect are prefabs of their own, not children of the customer, each
        // with a DestroyObject.
        c.moneyText = GameObject.CreatePrefab("MoneyText");
        c.moneyText.AddComponent<TextMesh>();
        c.moneyText.AddComponent<DestroyObject>();
        c.heartEffect = GameObject.CreatePrefab("HeartEffect");
        c.heartEffect.AddComponent<DestroyObject>();
        c.pointer = Obj("Pointer", p.transform);
        ch.phone = Hidden(Obj("Phone", c.character));
        // Only the Crying customer gets a baby.
        if (npcName == "Crying") ch.baby = Animated("Baby", p.transform);
        ch.boxInHand = Obj("BoxInHand", c.character);
        ch.boxAnimation = Obj("BoxAnimation", c.character);
        // readingPoint is skipped, so Fill does not give it a blank child.
        Fill(c, 1, "readingPoint");
        return p;
    }

    static void Tida()
    {
        // Starts at (0, -2), midway between the desks at x -6 and 6.
        GameObject tida = Animated("Tida", null, 0, 0, -2);
        tida.AddComponent<AudioSource>();
        SkinnedMeshRenderer body = tida.AddComponent<SkinnedMeshRenderer>();
        // Bones Hips then Head; the copy-bone clothes carry bones of the same names, and hats
        // target the Head name.
        body.bones = new[] { Obj("Hips", tida.transform).transform, Obj("Head", tida.transform).transform };
        PlayerControl p = tida.AddComponent<PlayerControl>();
        p.charSetting = new CharacterSetting { Speed = 4 };
        p.charStatus = new CharacterStatus();
        // Chained assignments: the counter, shelf, info desk and delivery clear times become 2,
        // the four disturbance clear times 3.
        p.timeClearCounter = p.timeClearShelf = p.timeClearAskInfo = p.timeClearDelivery = 2f;
        p.timeClearCrying = p.timeClearSitting = p.timeClearRunning = p.timeClearTalking = 3f;
        p.tidaTex = new[] { new Texture { name = "TidaDressed" }, new Texture { name = "Tida" } };
        p.headItems = Clothes("Hat");
        p.bodyItems = Clothes("Body");
        p.shoesItems = Clothes("Shoes");
        p.accItems = Clothes("Acc");
        GameObject marker = Obj("TouchMarker", tida.transform);
        p.activeTouchScreen = marker.AddComponent<ActiveTouchScreen>();
        // White with alpha 0, so the touch marker starts fully transparent.
        p.activeTouchScreen.mat = new Material { color = new Color(1, 1, 1, 0) };
        Fill(p);
    }

    /// <summary>Six costume pieces of a kind: a hat sits on Tida's head bone, the others copy her bones by name.</summary>
    public static GameObject[] Clothes(string kind) => Enumerable.Range(1, 6).Select(i =>
    {
        // Range(1, 6) yields 1 to 6, so a kind's pieces are named such as Hat1 to Hat6.
        GameObject piece = GameObject.CreatePrefab(kind + i);
        PlayerEquipment equipment = piece.AddComponent<PlayerEquipment>();
        equipment.isCopyBones = kind != "Hat";
        equipment.targetName = equipment.isCopyBones ? "Tida" : "Head";
        // Copying pieces get their own Hips and Head bones, in the same order as Tida's body.
        if (equipment.isCopyBones) piece.AddComponent<SkinnedMeshRenderer>().bones = new[] { Obj("Hips", piece.transform).transform, Obj("Head", piece.transform).transform };
        return piece;
    }).ToArray();

    static void Hud()
    {
        // UiRoot puts this root at z = 5000, and every panel below is its child.
        Transform ui = UiRoot("UI_Game_Root").transform;
        GuiGameControl g = ui.gameObject.AddComponent<GuiGameControl>();
        Transform hud = Obj("HUD", ui).transform;
        // HUDTop is a sibling of HUD, not inside it.
        g.uiPanel = new[] { hud.gameObject, Obj("HUDTop", ui) };
        g.stageTime = Obj("ClockDial", hud).transform;
        g.stageLevel = new[] { Label<UILabel>("Week", hud), Label<UILabel>("Stage", hud) };
        g.happySprite = Label<UISprite>("HeartMeter", hud).transform;
        g.moneySprite = Label<UISprite>("MoneyMeter", hud).transform;
        g.thermometer = Obj("Thermometer", hud).AddComponent<UIPanel>();
        g.pauseButton = Button("ButtonPause", hud, g, "PauseGame");
        // Three skill buttons all send UseSkill; the handler receives the pressed button, named
        // ButtonSkill1 to ButtonSkill3.
        g.skill = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            g.skill[i] = Button("ButtonSkill" + (i + 1), hud, g, "UseSkill");
            g.skill[i].AddComponent<UIImageButton>();
            // Label sets text only on a UILabel, so the number passed for this UISprite has no
            // effect.
            Label<UISprite>("Icon", g.skill[i].transform, (i + 1) + "");
        }
        g.closeSign = new[] { Hidden(Obj("CloseSign", hud)), Hidden(Obj("CloseSignText", hud)) };
        g.uiBonusMoney = Enumerable.Range(1, 4).Select(i => Hidden(Obj("BonusMarker" + i, hud))).ToArray();

        // The panel is assigned, hidden and used as the parent of the dialog widgets in one
        // expression.
        Transform dialog = (g.dialogPanel = Hidden(Obj("DialogPanel", ui))).transform;
        g.dialogLabel = Label<UILabel>("DialogText", dialog);
        g.characterImg = Label<UITexture>("Portrait", dialog);
        g.arrowDialog = Obj("Arrow", dialog).transform;
        // Wired to g but not stored in any field.
        Button("ButtonNextDialog", dialog, g, "NextDialog");
        g.tidaPic = Enumerable.Range(0, 3).Select(i => new Texture { name = "Tida" + i }).ToArray();
        g.jillPic = Enumerable.Range(0, 2).Select(i => new Texture { name = "Jill" + i }).ToArray();

        Transform pause = (g.pausePanel = Hidden(Obj("PausePanel", ui))).transform;
        Button("ButtonResume", pause, g, "ResumeGame");
        Button("ButtonRestart", pause, g, "RestartGame");
        Button("ButtonQuit", pause, g, "QuitGame");
        Transform confirm = (g.confirmPanel = Hidden(Obj("ConfirmPanel", ui))).transform;
        g.askLabel = Label<UILabel>("AskLabel", confirm);
        // Yes and No send the same ClickConfirm; only the button passed with it tells them apart.
        Button("ButtonYes", confirm, g, "ClickConfirm");
        Button("ButtonNo", confirm, g, "ClickConfirm");

        // The result panel stays active but sits 5000 units left of the root, the share panel 5000
        // right and the mood panel 10000 up, while the dialog, pause and confirm panels are hidden
        // instead.
        Transform result = (g.resultPanel = Obj("ResultPanel", ui, -5000)).transform;
        g.happyLabel = Label<UILabel>("ResultHearts", result);
        g.moneyLabel = Label<UILabel>("ResultMoney", result);
        g.scoreLabel = Label<UILabel>("ResultScore", result);
        g.resultStar = Animated("ResultStar", result);
        g.resultTile = Obj("ResultTile", result).transform;
        g.starPanel = Obj("Stars", result).AddComponent<UIPanel>();
        g.star = Enumerable.Range(1, 3).Select(i => Hidden(Obj("Star" + i, result))).ToArray();
        g.tipTag = Obj("TipTag", result);
        g.labelTip = Label<UILabel>("BonusMoney", g.tipTag.transform);
        // The result and share buttons all send ClickButton and are also kept in fields of g.
        g.buttonNextToShare = Button("ButtonNextToShare", result, g, "ClickButton");
        Transform share = (g.sharePanel = Obj("SharePanel", ui, 5000)).transform;
        g.shareLabel = Label<UILabel>("ShareText", share);
        g.buttonNextToMood = Button("ButtonNextToMood", share, g, "ClickButton");
        g.buttonFacebook = Button("ButtonFacebook", share, g, "ClickButton");
        g.buttonFacebookShare = Button("ButtonFacebookShare", share, g, "ClickButton");
        g.buttonTwitter = Button("ButtonTwitter", share, g, "ClickButton");
        g.buttonTwitterShare = Button("ButtonTwitterShare", share, g, "ClickButton");
        g.moodPanel = Obj("MoodPanel", ui, 0, 10000);
        g.resultTida = Animated("MoodTida", g.moodPanel.transform);
        g.blackFadeScreen = Hidden(Obj("BlackFade", ui));

        // Three prefabs, SkillFlash1 to SkillFlash3, each with a GUITexture and a ScreenEffect
        // whose white screen is a child.
        g.fullscreenFX = Enumerable.Range(1, 3).Select(i =>
        {
            GameObject fx = GameObject.CreatePrefab("SkillFlash" + i);
            fx.AddComponent<GUITexture>();
            ScreenEffect effect = fx.AddComponent<ScreenEffect>();
            effect.whiteScreen = Obj("White", fx.transform).AddComponent<GUITexture>();
            return fx;
        }).ToArray();
        // An inactive child of the root, while the coin below is a prefab.
        g.fxStopTime = Hidden(Obj("StopTimeEffect", ui));
        g.fxStopTime.AddComponent<StopTimeEffect>();
        g.fxCoin = GameObject.CreatePrefab("Coin");
        g.fxCoin.AddComponent<MoneyRewardInGame>();
        g.fxPoint = Obj("CoinPoint", ui).transform;
        g.curtainMoveSpeed = 1f;
        // As out parameters, both curtains, the screen filter and the loading image must all be
        // assigned inside Curtains.
        Curtains(ui, out g.leftCurtain, out g.rightCurtain, out g.screenFilter, out g.loadingImg);
        g.sfx = ui.gameObject.AddComponent<AudioSource>();
        // Runs last, so only fields left unset above get blanks.
        Fill(g);
    }
}
