/*
 * Gives the tests a player's view of the game. Play starts a host with its text output captured,
 * drives it by commands and simulated time, and reads scene objects and private fields by name,
 * and Bot uses these calls to play a day alone. NewGame runs first in each test, since it resets
 * Output and loads the title and menu; StartDay builds on it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Drives the host as a player would, and reads the scripts' state.</summary>
public static class Play
{
    /// <summary>
    /// Replaced by each NewGame; Do returns only what a single command wrote to it.
    /// </summary>
    public static StringWriter Output = new StringWriter();

    /// <summary>A new game, on the level menu.</summary>
    public static MenuManager NewGame(Action<DataManager> profile = null, int seed = 1)
    {
        Output = new StringWriter();
        GameHost.Start(null, Output);
        // A fixed seed makes random choices repeat between runs.
        UnityEngine.Random.seed = seed;
        Until(() => Application.loadedLevelName == "1_Title", 5);
        // Edits are made on the title screen and saved before Start is pressed, so the menu loads
        // with them.
        profile?.Invoke(Data);
        Data.SaveProfile();
        Do("press ButtonStart");
        Until(() => Application.loadedLevelName == "NewMenu", 5);
        Run(2);
        return Script<MenuManager>("MenuManager");
    }

    /// <summary>Starts the given day from the menu and waits for the curtain to open.</summary>
    public static GameManager StartDay(int level, Action<DataManager> profile = null, int seed = 1)
    {
        MenuManager menu = NewGame(data =>
        {
            // Opens days 2 to level; for example, level 7 gives page 6 / 5 = 1 and the button
            // "Level 2-2".
            for (int i = 2; i <= level; i++) data.levelProfile.levelList.Add(new Level(i, 0, 0, "true"));
            profile?.Invoke(data);
            PlayerPrefs.SetInt("Page", (level - 1) / 5);
        }, seed);
        Do("press Level " + ((level - 1) / 5 + 1) + "-" + ((level - 1) % 5 + 1));
        Do("press ButtonPlay");
        Until(() => GameObject.Find("GameManager") != null, 5);
        Run(2);
        return Script<GameManager>("GameManager");
    }

    public static string Do(string command)
    {
        int start = Output.GetStringBuilder().Length;
        GameHost.Do(command);
        return Output.ToString().Substring(start);
    }

    public static void Run(float seconds) => Engine.Run(seconds);

    public static void Until(Func<bool> condition, float seconds)
    {
        // t counts simulated time in frame steps, and reaching the limit before the condition
        // holds fails the test.
        for (float t = 0; !condition(); t += Engine.FrameStep)
        {
            Assert.True(t < seconds, "timed out waiting");
            Engine.Frame();
        }
    }

    public static DataManager Data => Script<DataManager>("DatabaseListener");

    /// <summary>
    /// GameObject.Find gives null for an unknown name, so a missing object ends in a null
    /// dereference rather than a null result.
    /// </summary>
    public static T Script<T>(string name) where T : Component => (T)GameObject.Find(name).GetComponent(typeof(T));

    public static NPCControl[] Customers => UnityEngine.Object.FindObjectsOfType(typeof(NPCControl)).Cast<NPCControl>().ToArray();

    public static string Label(string name) => Script<UILabel>(name).text;

    /// <summary>
    /// Reaches instance fields whether public or not; an unknown name leaves GetField null and
    /// fails on GetValue.
    /// </summary>
    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);

    public static void SetField(object target, string name, object value) =>
        target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);

    /// <summary>Spawns a customer as GameManager's timer does; the day's own customers are held back.</summary>
    public static NPCControl Spawn(GameManager gm, string kind)
    {
        SetField(gm, "maximumNPC", 0);
        gm.listNPCDisturb.Clear();
        gm.StartCoroutine(gm.CreateNPC(kind));
        // Takes the last NPCControl that FindObjectsOfType yields.
        return Customers.Last();
    }

    public static bool DialogOpen => GameObject.Find("DialogPanel") != null;
}

/// <summary>An attentive player: answers dialogs, then serves whoever waits, as the commands a person would type.</summary>
public static class Bot
{
    static void Do(string c) => Play.Do(c);
    static void Run(float s) => Play.Run(s);

    public static void Serve(float seconds, bool shelves = true)
    {
        // Every half simulated second it answers an open dialog first. Then, only while Tida is
        // idle, it takes the first matching rule, so customers needing Tida come before
        // deliveries, the info desk and the counter.
        for (float t = 0; t < seconds; t += 0.5f)
        {
            if (Play.DialogOpen) Do("next");
            GameObject tidaObject = GameObject.Find("Tida");
            if (tidaObject != null && Idle((PlayerControl)tidaObject.GetComponent(typeof(PlayerControl))))
            {
                GameManager gm = Play.Script<GameManager>("GameManager");
                NPCControl[] customers = Play.Customers;
                // A customer counts when it is asking at an enabled reading point with
                // clearAskBook false, crying, sitting, talking, or playing; taps are 1-based, so
                // index 0 becomes "#1".
                int asking = System.Array.FindIndex(customers, c => (c.npcState == NPCControl.StateBehaviour.AskBook && !c.clearAskBook && c.readingPoint != null && c.readingPoint.collider.enabled)
                    || Disturbing.Contains(c.npcState) || (c.npcState == NPCControl.StateBehaviour.Playing && c.isPlaying));
                if (shelves && asking >= 0) Do("tap #" + (asking + 1));
                else if (gm.queueDeliver.Count > 0) Do("tap DeliveryPoint");
                else if (gm.queueAsking.Count > 0 && !Play.Field<string>(tidaObject.GetComponent(typeof(PlayerControl)), "playerState").Contains("askinfo")) Do("tap AskInfo");
                else if (gm.queueBuying.Count > 0 && !Play.Field<string>(tidaObject.GetComponent(typeof(PlayerControl)), "playerState").Contains("counter")) Do("tap Counter");
            }
            Run(0.5f);
        }
    }

    static readonly NPCControl.StateBehaviour[] Disturbing = { NPCControl.StateBehaviour.Crying, NPCControl.StateBehaviour.Sitting, NPCControl.StateBehaviour.Talking };

    static bool Idle(PlayerControl tida) =>
        Play.Field<string>(tida, "clearState") == "none" && !tida.charStatus.nowWalk && Play.Field<bool>(tida, "playerCanControl");
}
