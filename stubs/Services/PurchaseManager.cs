// Stand-in for the offer-wall billing service (not rebuilt). It answers unpaid: the balance is 0
// credits, and only a test's own call to GiveCredits adds any.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PurchaseManager
{
    static int credits;
    public static readonly List<string> Calls = new List<string>();

    /// <summary>For tests only: credits that an offer wall would have paid.</summary>
    public static void GiveCredits(int amount) => credits += amount;

    /// <summary>The balance arrives on the next frame, as the service's answer would.</summary>
    public static void GetPoint(Action<int> callback) { Calls.Add("GetPoint"); Engine.Later(() => callback(credits)); }
    public static void SpendPoint(int points) { Calls.Add("SpendPoint " + points); credits = Math.Max(0, credits - points); }
    public static void ShowOffer() { Calls.Add("ShowOffer"); Console.WriteLine("[offer wall]"); }
}
