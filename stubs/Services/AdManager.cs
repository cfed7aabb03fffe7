// Stand-in for the ad service's hooks (not rebuilt): it records and prints each hook the scripts call.
using System;
using System.Collections.Generic;

public static class AdManager
{
    public static readonly List<string> Calls = new List<string>();
    public static void OnEnterMenu() => Record("OnEnterMenu");
    public static void OnExitMenu() => Record("OnExitMenu");
    public static void OnEnterResult() => Record("OnEnterResult");
    public static void OnExitGameplay() => Record("OnExitGameplay");
    public static void OnRestartGameplay() => Record("OnRestartGameplay");
    public static void OnPause() => Record("OnPause");
    public static void OnUnpause() => Record("OnUnpause");

    static void Record(string hook)
    {
        Calls.Add(hook);
        Console.WriteLine("[ad] " + hook);
    }
}
