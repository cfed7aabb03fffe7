/*
 * Builds each named scene's objects in code. Register maps every scene name to a builder, and
 * LoadScene runs the builder for that name. Builders create objects with the Build helpers, attach
 * the game's scripts and set the public fields those scripts read. Other code finds these objects
 * by the names given here. Panels that start out of view are either hidden or placed far from the
 * origin. HostTimer supplies the splash's delayed message, and HostTitle supplies the title's play
 * action.
 */
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>
/// Builds each scene's objects, as the scene files did: names, tags, positions, children, prefabs
/// and the public fields the scripts read. Art and sound are blank placeholders.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// All four level names are built by the same Day builder.
    /// </summary>
    public static readonly string[] Levels = { "Level1", "Level2", "Level3", "Level4" };

    public static void Register()
    {
        Engine.RegisterScene("FirstScene", First);
        Engine.RegisterScene("1_Title", Title);
        Engine.RegisterScene("NewMenu", Menu);
        Engine.RegisterScene("Shop", Shop);
        Engine.RegisterScene("Leaderboard", Leaderboard);
        Engine.RegisterScene("Inbox", InboxScene);
        Engine.RegisterScene("InviteFriends", Invite);
        foreach (string level in Levels) Engine.RegisterScene(level, Day);
    }

    /// <summary>The start: a splash, and the listeners that live across scenes.</summary>
    static void First()
    {
        Camera cam = Obj("Main Camera", tag: "MainCamera").AddComponent<Camera>();
        cam.gameObject.AddComponent<FirstScene>().cam = cam;
        // After one second the timer sends "GoToMenu" to the camera object's components,
        // FirstScene among them.
        HostTimer splash = cam.gameObject.AddComponent<HostTimer>();
        splash.seconds = 1f;
        splash.message = "GoToMenu";
        // HostSocial.Do looks up the Facebook and leaderboard listeners by these names, so
        // renaming them breaks the social commands.
        Obj("DatabaseListener").AddComponent<DataManager>();
        Obj("FacebookListener").AddComponent<FacebookUtil>();
        Obj("LeaderboardListener").AddComponent<Leaderboard>();
        Obj("AchievementListener").AddComponent<AchievementManager>();
        Obj("InviteListener").AddComponent<InviteFriends>();
        GameObject bgm = Obj("BGM");
        bgm.AddComponent<AudioSource>();
        Fill(bgm.AddComponent<BGM>());
        bgm.AddComponent<SoundManager>();
        AdMobControl ad = Obj("AdMob").AddComponent<AdMobControl>();
        ad.publisherId_android = "android-publisher";
    }

    /// <summary>The title: its own script is not in the sources; its play button goes on to the menu.</summary>
    static void Title()
    {
        GameObject root = UiRoot("UI Root");
        HostTitle title = root.AddComponent<HostTitle>();
        // Wires the start button to HostTitle.Play, which loads NewMenu.
        Button("ButtonStart", root.transform, title, "Play");
        RateThis rate = root.AddComponent<RateThis>();
        rate.blocker = Hidden(Obj("Blocker", root.transform));
        rate.DemoShow = false;
    }

    static void Menu()
    {
        Transform ui = UiRoot("UI Root").transform;
        MenuManager m = Obj("MenuManager", ui).AddComponent<MenuManager>();
        m.moneyLabel = Label<UILabel>("Money", ui);
        m.heartLabel = Label<UILabel>("Hearts", ui);
        m.jewelLabel = Label<UILabel>("Jewels", ui);
        m.panelLevel = Obj("PanelLevel", ui);
        m.lockImg = new GameObject[35];
        m.levelSelection = new Collider[35];
        // Builds 35 level buttons, five to a week. For index i, the week is i/5+1 and the stage is
        // i%5+1: i = 12 gives "Level 3-3" in Week3. The first button of each five creates its
        // week; the other four find it with FindChild.
        for (int i = 0; i < 35; i++)
        {
            // Week n sits at x 1000·(n−1). While PanelLevel stays at the origin, only Week1's
            // buttons fall inside the 800 bound that GameHost's press uses.
            GameObject week = m.panelLevel.transform.FindChild("Week" + (i / 5 + 1))?.gameObject ?? Obj("Week" + (i / 5 + 1), m.panelLevel.transform, 1000 * (i / 5));
            GameObject button = Button("Level " + (i / 5 + 1) + "-" + (i % 5 + 1), week.transform, m, "SelectedLevel");
            m.levelSelection[i] = button.collider;
            // Every level button starts with its collider disabled, which press also treats as not
            // pressable.
            m.levelSelection[i].enabled = false;
            m.lockImg[i] = Obj("Lock", button.transform);
        }
        // Index i holds the texture named Stage(i+1), matching the level button at the same index.
        m.stageImageTex = Enumerable.Range(1, 35).Select(i => new Texture { name = "Stage" + i }).ToArray();
        m.buttonLeft = Button("ButtonLeft", ui, m, "ChangePage");
        m.buttonRight = Button("ButtonRight", ui, m, "ChangePage");
        // The detail and unlock panels are placed at y 10000, which keeps their buttons and labels
        // out of press and show until the panels are moved.
        Transform detail = (m.panelLevelDetail = Obj("PanelLevelDetail", ui, 0, 10000)).transform;
        m.levelDetailName = new[] { Label<UILabel>("Week", detail), Label<UILabel>("Stage", detail) };
        m.scoreDetail = Label<UILabel>("Score", detail);
        m.bookDetail = new[] { Label<UISprite>("Book1", detail), Label<UISprite>("Book2", detail), Label<UISprite>("Book3", detail) };
        m.lockStage = Obj("LockStage", detail);
        m.firstMeetLabel = Label<UILabel>("FirstMeetText", detail);
        m.firstMeetUI = Label<UISprite>("FirstMeet", detail).gameObject;
        m.stageImage = Label<UITexture>("StageImage", detail);
        m.buttonPlay = Button("ButtonPlay", detail, m, "PlayGame");
        Button("ButtonClose", detail, m, "ClickButton");
        Transform popUp = (m.panelPopUpUnlock = Obj("PanelPopUpUnlock", ui, 0, 10000)).transform;
        m.unlockDetail = Label<UILabel>("UnlockDetail", popUp);
        Button("ButtonClosePopUpUnlock", popUp, m, "ClickButton");
        foreach (string name in new[] { "ButtonBack", "ButtonShop", "ButtonSocial" }) Button(name, ui, m, "ClickButton");
        m.dialogPanel = Hidden(Obj("DialogPanel", ui));
        m.dialogText = Label<UILabel>("DialogText", m.dialogPanel.transform);
        m.dialogButton = Button("ButtonDialogOK", m.dialogPanel.transform, m, "ClickButton");
        // The popups are stored in this order, which is the index order MenuManager sees in
        // cheerPopUpMenu.
        m.cheerPopUpMenu = new[] { "CheerPopUp", "LoginPopUp", "ShopPopUp", "RatePopUp" }.Select(n => PopUp(n, ui)).ToArray();
        m.moreWeek = Label<UILabel>("MoreWeek", ui);
        m.askLabel = Tutorial(ui, TutorialMode.Menu);
        Curtains(ui, out m.leftCurtain, out m.rightCurtain, out m.screenFilter, out m.loadingImg);
        m.sfx = ui.gameObject.AddComponent<AudioSource>();
        Fill(m);
    }

    static void Curtains(Transform ui, out GameObject left, out GameObject right, out GameObject filter, out GameObject loading)
    {
        left = Obj("LeftCurtain", ui, 1.3f);
        right = Obj("RightCurtain", ui, -1.3f);
        filter = Obj("ScreenFilter", ui);
        loading = Hidden(Obj("Loading", ui));
    }
}

/// <summary>Sends a message to its own object once the seconds have passed, as the splash's end did.</summary>
public class HostTimer : MonoBehaviour
{
    public float seconds;
    public string message;

    /// <summary>
    /// Start runs as a coroutine, so the message is sent only after the wait ends.
    /// </summary>
    public System.Collections.IEnumerator Start()
    {
        yield return new WaitForSeconds(seconds);
        gameObject.SendMessage(message);
    }
}

/// <summary>The title screen's play button, whose script is not in the sources.</summary>
public class HostTitle : MonoBehaviour
{
    public void Play() => Application.LoadLevel("NewMenu");
}
