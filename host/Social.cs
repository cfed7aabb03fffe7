/*
 * Builds the leaderboard, inbox and invite scenes, and supplies HostSocial. HostSocial is the
 * target of the leaderboard and inbox buttons that move between screens, and it also carries out
 * the host's social commands. Do looks up the listeners from the first scene, and the Inbox
 * object, by name on every call, then switches on the command. It wraps printing lambdas in
 * Callable so the game's callbacks can report results, can add scores and gifts to GameServer, and
 * runs one frame after any command it accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>The social screens: the leaderboard, the inbox of gifts and the friend invitations. The
/// leaderboard's and inbox's own scripts are not in the sources: their buttons and calls are offered here.</summary>
public static partial class Scenes
{
    static void Leaderboard()
    {
        Transform ui = UiRoot("UI Root").transform;
        HostSocial social = ui.gameObject.AddComponent<HostSocial>();
        Button("ButtonBack", ui, social, "Back");
        Button("ButtonInvite", ui, social, "Invite");
        Button("ButtonInbox", ui, social, "OpenInbox");
    }

    static void InboxScene()
    {
        Transform ui = UiRoot("UI Root").transform;
        // Stays outside the UI root under the name "Inbox", which HostSocial uses to find it.
        Obj("Inbox").AddComponent<Inbox>();
        Button("ButtonBack", ui, ui.gameObject.AddComponent<HostSocial>(), "Back");
    }

    static void Invite()
    {
        Transform ui = UiRoot("UI Root").transform;
        InviteManager m = Obj("InviteManager", ui).AddComponent<InviteManager>();
        m.panelInvite = new[] { Obj("PanelInvite", ui), Obj("PanelInviteButtons", ui) };
        m.panelLoading = new[] { Obj("PanelLoading", ui), Obj("LoadingText", ui), Obj("LoadingIcon", ui) };
        Button("ButtonCancelLoad", m.panelLoading[0].transform, m, "ClickButton");
        m.panelDialog = Hidden(Obj("DialogPanel", ui));
        m.textDialog = Label<UILabel>("DialogText", m.panelDialog.transform);
        Button("ButtonDialogOK", m.panelDialog.transform, m, "HideDialog");
        m.draggablePanel = Obj("FriendList", m.panelInvite[0].transform).AddComponent<UIDraggablePanel>();
        m.grid = Obj("Grid", m.draggablePanel.transform).AddComponent<UIGrid>();
        m.gridTrans = m.grid.transform;
        // Six friend slots, each with a name label, a picture and its own invite button. Slot i
        // calls the InviteManager method "Invited" followed by i, from Invited0 to Invited5.
        m.board = new GameObject[6];
        m.txtName = new UILabel[6];
        m.profilePic = new UITexture[6];
        for (int i = 0; i < 6; i++)
        {
            m.board[i] = Obj("Board" + i, m.gridTrans);
            m.txtName[i] = Label<UILabel>("Name" + i, m.board[i].transform);
            m.profilePic[i] = Label<UITexture>("Picture" + i, m.board[i].transform);
            Button("ButtonInvite" + i, m.board[i].transform, m, "Invited" + i);
        }
        m.nextButton = Button("ButtonNext", m.panelInvite[1].transform, m, "NextPage");
        m.prevButton = Button("ButtonPrevious", m.panelInvite[1].transform, m, "PreviousPage");
        m.noFriends = Label<UILabel>("NoFriends", ui).gameObject;
        m.emptyUI = Obj("EmptyIcon", ui);
        m.panelTimeout = Hidden(Obj("PanelTimeout", ui));
        m.timeoutLabel = Label<UILabel>("TimeoutText", m.panelTimeout.transform);
        Button("ButtonOkTimeout", m.panelTimeout.transform, m, "ClickButton");
        m.defaultImg = new Texture { name = "NoPicture" };
        m.curtainMoveSpeed = 1f;
        Curtains(ui, out m.leftCurtain, out m.rightCurtain, out m.screenFilter, out m.loadingImg);
        m.sfx = ui.gameObject.AddComponent<AudioSource>();
        Fill(m, 6);
    }
}

/// <summary>The leaderboard screen's buttons and the social calls its screens made (their scripts are not in the sources).</summary>
public class HostSocial : MonoBehaviour
{
    /// <summary>
    /// From the leaderboard, back goes to the menu; from the inbox, it goes to the leaderboard.
    /// </summary>
    public void Back() => Application.LoadLevel(Application.loadedLevelName == "Leaderboard" ? "NewMenu" : "Leaderboard");
    public void Invite() => Application.LoadLevel("InviteFriends");
    public void OpenInbox() => Application.LoadLevel("Inbox");

    /// <summary>
    /// Adapts a C# action to the ICallable the game's callbacks take; Call always returns null.
    /// </summary>
    sealed class Callable : Boo.Lang.ICallable
    {
        readonly Action<object[]> action;
        public Callable(Action<object[]> action) { this.action = action; }
        public object Call(object[] args) { action(args); return null; }
    }

    /// <summary>
    /// Gives null when no object has that name; otherwise it returns GetComponent's result, which
    /// is also null when the component is absent.
    /// </summary>
    static T Find<T>(string name) where T : Component => (T)GameObject.Find(name)?.GetComponent(typeof(T));

    /// <summary>Carries out a social command; false when it is not one.</summary>
    public static bool Do(string command, string arg, System.IO.TextWriter output)
    {
        // Empty entries are dropped, so repeated spaces never produce empty words. The cases below
        // read words by position.
        string[] a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        FacebookUtil facebook = Find<FacebookUtil>("FacebookListener");
        Leaderboard board = Find<Leaderboard>("LeaderboardListener");
        // Looked up on each call, so gifts and accept only work while an Inbox object exists.
        // Anywhere else they fall through to default and GameHost reports them as unknown.
        Inbox inbox = Find<Inbox>("Inbox");
        switch (command)
        {
            case "facebook":
                // Underscores in the name and in the values of key=value words become spaces:
                // "facebook 7 Test_User" sets the name "Test User".
                FacebookAndroid.SetUp(a[0], a[1].Replace('_', ' '), a.Skip(2).Select(f => f.Split('=')).Select(f => new KeyValuePair<string, string>(f[0], f[1].Replace('_', ' '))).ToArray());
                break;
            case "login":
                bool started = facebook.Connect(new Callable(_ => output.WriteLine("logged in to Facebook")), new Callable(e => output.WriteLine("Facebook login failed: " + e[0])));
                // Connect returning false means no login was started, and this is reported as
                // having no network.
                if (!started) output.WriteLine("no network: no login");
                break;
            case "logout": facebook.Logout(); break;
            case "friends":
                facebook.GetMeAndFriends(new Callable(_ => output.WriteLine("me " + facebook.meId + " " + facebook.meName + "; friends: " + string.Join(", ", facebook.friendNames.Cast<object>()))));
                break;
            case "poststart": facebook.PostStartGame(); break;
            case "scores":
            case "friendscores":
                // Friendscores limits the scores to the friend IDs; scores passes null instead.
                List<string> friends = command == "friendscores" ? facebook.friendIds.Cast<string>().ToList() : null;
                board.StartCoroutine(board.GetScores(int.Parse(a[0]), friends, () =>
                    output.WriteLine("leaderboard: " + string.Join("; ", board.names.Select((n, i) => n + " " + board.scores[i])))));
                break;
            case "gifts" when inbox != null:
                inbox.names.Clear(); inbox.giftIds.Clear(); inbox.ids.Clear(); // a new inbox screen starts empty
                // Each gift is printed with its index, and that index is the number accept takes.
                inbox.StartCoroutine(inbox.ShowInbox(facebook.meId, new Callable(_ =>
                    output.WriteLine("gifts: " + string.Join("; ", inbox.names.Select((n, i) => i + " " + n + " (" + inbox.giftIds[i] + " from " + inbox.ids[i] + ")"))))));
                break;
            case "accept" when inbox != null:
                // A missing or non-numeric word fails TryParse. "accept 5" with three gifts is out
                // of range and prints "no gift 5 here".
                if (!int.TryParse(a.FirstOrDefault(), out int index) || index < 0 || index >= inbox.giftIds.Count) { output.WriteLine("no gift " + arg + " here"); break; }
                // The callback's first value tells success and its second value is printed.
                inbox.StartCoroutine(inbox.AcceptGift(index, inbox.giftIds[index], new Callable(r => output.WriteLine("accept gift " + r[1] + ": " + ((bool)r[0] ? "done" : "failed")))));
                break;
            // "server score" takes an ID, a name with underscores for spaces and a whole-number
            // score. Any other server subcommand returns false and is reported as unknown.
            case "server" when a[0] == "score": GameServer.AddScore(a[1], a[2].Replace('_', ' '), int.Parse(a[3])); break;
            case "server" when a[0] == "gift": GameServer.AddGift(a[1], a[2], a[3].Replace('_', ' ')); break;
            default: return false;
        }
        // Runs one frame after each accepted command.
        Engine.Frame();
        return true;
    }
}
