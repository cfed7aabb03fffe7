// Stand-in for the ad service's hooks (not rebuilt): it records each hook the scripts call.
using System.Collections.Generic;

public static class AdManager
{
    public static readonly List<string> Calls = new List<string>();
    public static void OnEnterMenu() => Calls.Add("OnEnterMenu");
    public static void OnExitMenu() => Calls.Add("OnExitMenu");
    public static void OnEnterResult() => Calls.Add("OnEnterResult");
    public static void OnExitGameplay() => Calls.Add("OnExitGameplay");
    public static void OnRestartGameplay() => Calls.Add("OnRestartGameplay");
    public static void OnPause() => Calls.Add("OnPause");
    public static void OnUnpause() => Calls.Add("OnUnpause");
}
