/*
 * Runs the game without a player, driven by a text script. Start clears the engine and the static
 * state the game's scripts share, loads PlayerPrefs from the file, registers the scene builders
 * and loads the first scene. Run then reads the script one line at a time and passes each command
 * to Do. Do turns a command into mouse presses through the main camera, button presses, key
 * releases or host settings, and then runs frames through Engine; any word it does not know goes
 * to HostSocial.Do. Start sets the output writer and the prefs path, which are static, so it must
 * be called before Run or Do.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the engine's part: starts a run, turns typed commands into taps, button presses and keys,
/// runs frames, and prints what a player would see.
/// </summary>
public static class GameHost
{
    /// <summary>
    /// When this is null, PlayerPrefs are never loaded from a file or saved to one.
    /// </summary>
    static string prefsPath;
    /// <summary>
    /// Stays on the console until Start sets another writer.
    /// </summary>
    static TextWriter output = Console.Out;

    /// <summary>Starts a fresh run from the first scene; PlayerPrefs come from the file when it exists.</summary>
    public static void Start(string prefsFile, TextWriter writer = null)
    {
        output = writer ?? Console.Out;
        prefsPath = prefsFile;
        Engine.Reset();
        // Clears prefs left from an earlier Start in the same process, so a run with no file, or
        // an empty one, begins with no prefs.
        PlayerPrefs.DeleteAll();
        if (prefsFile != null) PlayerPrefs.LoadFile(prefsFile);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Static fields keep their values between runs in one process, so each one the game reads
        // is set back to its starting value here.
        GameManager.gameTimeScale = 1f;
        SoundManager.soundOn = true;
        TutorialManager.isShowTutorial = false;
        Application.OpenedUrls.Clear();
        AdManager.Calls.Clear();
        FacebookAndroid.SetUp(null, null);
        FacebookManager.sessionOpenedEvent = FacebookManager.reauthorizationSucceededEvent = null;
        FacebookManager.loginFailedEvent = FacebookManager.reauthorizationFailedEvent = FacebookManager.dialogFailedEvent = null;
        FacebookManager.dialogCompletedWithUrlEvent = null;
        Prime31.Facebook.instance.Posts.Clear();
        // FirstScene is one of the names Scenes.Register adds, so Register has to run before
        // LoadScene.
        GameServer.Start();
        Scenes.Register();
        Engine.LoadScene("FirstScene");
    }

    public static void Run(TextReader input)
    {
        for (string line; (line = input.ReadLine()) != null;)
        {
            // Blank lines and lines starting with # are skipped and not echoed.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            output.WriteLine("> " + line.Trim());
            // Do has already saved when it returns false for quit, so Run returns without a second
            // save.
            if (!Do(line)) return;
        }
        // When the script ends without quit, prefs are saved just as a typed save command would
        // save them.
        Do("save");
    }

    /// <summary>Carries out one command; false on quit.</summary>
    public static bool Do(string line)
    {
        // Splits into the command word and everything after it: "tap 1.5 -2" gives "tap" and the
        // argument "1.5 -2". A line with only a word gets an empty argument.
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait": Engine.Run(Number(arg)); break;
            case "tap": Tap(arg); break;
            case "press": Press(arg); break;
            case "next": Next(); break;
            case "hold": Hold(arg); break;
            // Any argument other than "on", including none, turns sound off.
            case "sound": SoundManager.soundOn = arg == "on"; SoundManager.SetSound(); break;
            case "leave": Engine.SendToAll("OnApplicationPause", true); break;
            // Runs one frame after the resume message, so the game handles it before the next
            // command.
            case "return": Engine.SendToAll("OnApplicationPause", false); Engine.Frame(); break;
            case "gui": GUI.Press(arg); Engine.Frame(); break;
            case "back": Input.ReleaseKey(KeyCode.Escape); Engine.Frame(); break;
            case "show": Show(); break;
            // The seed is cut down to a whole number: "seed 7.9" sets 7.
            case "seed": UnityEngine.Random.seed = (int)Number(arg); break;
            case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
            case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
            case "save": if (prefsPath != null) PlayerPrefs.SaveFile(prefsPath); break;
            case "quit": Do("save"); return false;
            // Only when HostSocial also turns down the word is it reported as unknown.
            default: if (!HostSocial.Do(words[0], arg, output)) output.WriteLine("unknown command: " + words[0]); break;
        }
        return true;
    }

    /// <summary>
    /// Parses with the invariant culture, so "2.5" reads the same under any locale; text that is
    /// not a number throws.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Taps a point through the main camera: an object by name, a customer by number (#2), or the floor at "x z".</summary>
    static void Tap(string target)
    {
        Vector3 world;
        string[] xz = target.Split(' ');
        // Exactly two words are taken as x and z on the ground plane: "tap 1.5 -2" taps the screen
        // point of (1.5, 0, -2).
        if (xz.Length == 2) world = new Vector3(Number(xz[0]), 0, Number(xz[1]));
        else
        {
            // "#2" takes the second NPCControl in the order Customers returns, which is also the
            // order Show numbers them in. An out-of-range number gives null here rather than an
            // exception.
            GameObject g = target.StartsWith("#") ? Customers().ElementAtOrDefault(int.Parse(target.Substring(1)) - 1)?.gameObject : GameObject.Find(target);
            if (g == null) { output.WriteLine("nothing called " + target + " here"); return; }
            world = g.transform.position;
        }
        // The press and the release come in separate frames, so the game sees the button go down
        // and then come up.
        Input.PressMouse(Camera.main.WorldToScreenPoint(world));
        Engine.Frame();
        Input.ReleaseMouse();
        Engine.Frame();
    }

    /// <summary>Holds a press on an object for some seconds, moving sideways by dx each frame: "hold NAME SECONDS [DX]".</summary>
    static void Hold(string arg)
    {
        // The words are the object name, the seconds, and an optional sideways step.
        string[] a = arg.Split(' ');
        GameObject g = GameObject.Find(a[0]);
        if (g == null) { output.WriteLine("nothing called " + a[0] + " here"); return; }
        Vector3 p = Camera.main.WorldToScreenPoint(g.transform.position);
        Input.PressMouse(p);
        if (a.Length > 2) Input.DragMouse(p, Number(a[2]));
        // The frame count is seconds divided by the frame step, rounded. At a 0.1 s step, 0.25 s
        // is 2.5 frames and becomes 2, because Math.Round rounds halves to even. Zero seconds
        // means no frames between the press and the release.
        for (int n = (int)Math.Round(Number(a[1]) / Engine.FrameStep); n > 0; n--)
        {
            Engine.Frame();
            if (a.Length > 2) Input.DragMouse(p, Number(a[2]));
        }
        Input.ReleaseMouse();
        Engine.Frame();
    }

    static void Press(string name)
    {
        // Searches every live HostButton and takes the first one whose name matches.
        HostButton button = UnityEngine.Object.FindObjectsOfType(typeof(HostButton)).Cast<HostButton>().FirstOrDefault(b => b.name == name);
        Vector3 p = button == null ? Vector3.zero : button.transform.position;
        // A button counts as absent when its collider is disabled or when it sits more than 800
        // from the origin in x or y. That covers buttons under panels the scenes place at 1000 or
        // 10000.
        if (button == null || (button.collider != null && !button.collider.enabled) || Math.Abs(p.x) > 800 || Math.Abs(p.y) > 800) { output.WriteLine("no button " + name + " to press"); return; }
        button.Press();
        Engine.Frame();
    }

    /// <summary>Presses the dialog's next button until that dialog closes or another one opens.</summary>
    static void Next()
    {
        GuiGameControl gui = (GuiGameControl)GameObject.Find("UI_Game_Root")?.GetComponent(typeof(GuiGameControl));
        string id = gui?.dialogID;
        // Remembers the dialog ID from before the first press and stops once the panel closes or
        // the ID changes. The 20-press cap ends the loop when pressing changes nothing, for
        // example when the button cannot be pressed.
        for (int i = 0; i < 20 && gui != null && gui.dialogPanel.active && gui.dialogID == id; i++) Press("ButtonNextDialog");
    }

    /// <summary>
    /// Both Tap's "#n" and Show's numbering come from this order, so in the same game state a shown
    /// number taps the same customer.
    /// </summary>
    static NPCControl[] Customers() =>
        UnityEngine.Object.FindObjectsOfType(typeof(NPCControl)).Cast<NPCControl>().ToArray();

    static void Show()
    {
        output.WriteLine("scene " + Application.loadedLevelName);
        GameObject managerObject = GameObject.Find("GameManager");
        if (managerObject != null)
        {
            GameManager gm = (GameManager)managerObject.GetComponent(typeof(GameManager));
            // Time left is clamped at zero and printed with no decimals; "(stopped)" marks a time
            // scale of zero.
            output.WriteLine($"time left {Math.Max(0, gm.GetTime()):0}s  money {gm.totalMoney}/{gm.moneyTarget}  hearts {gm.totalHappy}/{gm.happyTarget}" + (Time.timeScale == 0 ? "  (stopped)" : ""));
            int n = 0;
            foreach (NPCControl c in Customers())
                output.WriteLine($"  #{++n} {c.name}: {c.npcState}, mood {c.GetCharacterMood()}");
            output.WriteLine("  info queue: " + string.Join(", ", gm.queueAsking.Select(g => g.name)) + "; counter queue: " + string.Join(", ", gm.queueBuying.Select(g => g.name)) + "; delivery: " + string.Join(", ", gm.queueDeliver.Select(g => g.name)));
            GameObject tida = GameObject.Find("Tida");
            if (tida != null) output.WriteLine($"  Tida at {tida.transform.position.x:0.0} {tida.transform.position.z:0.0}, {tida.animation.current}");
        }
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>())
        {
            Vector3 p = label.transform.position;
            // Uses the same 800 bound as Press, so labels on panels moved out of view are not
            // printed. Line breaks in label text are printed as " / ".
            if (label.text.Length > 0 && Math.Abs(p.x) < 800 && Math.Abs(p.y) < 800) output.WriteLine($"  {label.name}: {label.text.Replace("\n", " / ")}");
        }
        foreach (string shown in GUI.Shown) output.WriteLine("  gui " + shown);
    }
}
