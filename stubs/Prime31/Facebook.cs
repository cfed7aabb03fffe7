// Stand-in for the Prime31 Facebook plug-in (a sign-in service, not rebuilt). A run sets up the
// user and friends with SetUp; login, "me", friends, dialogs and posts answer from that on the
// next frame through the events and callbacks the scripts subscribe. No user set up: login fails.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Prime31;
using UnityEngine;

public static class FacebookAndroid
{
    internal static string userId, userName;
    internal static List<KeyValuePair<string, string>> friends = new List<KeyValuePair<string, string>>();
    internal static bool session;

    /// <summary>Sets up the account that logs in, with its friends as id and name pairs.</summary>
    public static void SetUp(string id, string name, params KeyValuePair<string, string>[] friendList)
    {
        userId = id;
        userName = name;
        friends = friendList.ToList();
        session = false;
    }

    /// <summary>
    /// Does nothing here; the plug-in's init sets up the Facebook SDK.
    /// </summary>
    public static void init(bool printDebug) { }
    public static bool isSessionValid() => session;
    public static void logout() => session = false;

    public static void loginWithReadPermissions(string[] permissions) => Engine.Later(() =>
    {
        // No login screen appears: the session opens whenever a user was set up and the network is
        // reachable.
        session = userId != null && Application.internetReachability != NetworkReachability.NotReachable;
        if (session) FacebookManager.sessionOpenedEvent?.Invoke();
        else FacebookManager.loginFailedEvent?.Invoke(new P31Error("login failed"));
    });

    public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience audience) => Engine.Later(() =>
    {
        // Publish permissions are granted to any open session without asking, where the plug-in
        // shows the user a prompt.
        if (session) FacebookManager.reauthorizationSucceededEvent?.Invoke();
        else FacebookManager.reauthorizationFailedEvent?.Invoke(new P31Error("not logged in"));
    });

    public static readonly List<string> Dialogs = new List<string>();

    /// <summary>The request dialog completes with a URL naming the request; without a session it fails.</summary>
    public static void showDialog(string dialogType, Dictionary<string, string> parameters)
    {
        Dialogs.Add(dialogType + " " + string.Join("&", parameters.Select(p => p.Key + "=" + p.Value)));
        Console.WriteLine("[facebook dialog] " + dialogType);
        Engine.Later(() =>
        {
            if (session) FacebookManager.dialogCompletedWithUrlEvent?.Invoke("fbconnect://success?request=" + Dialogs.Count + (parameters.TryGetValue("to", out string to) ? "&to=" + to : ""));
            else FacebookManager.dialogFailedEvent?.Invoke(new P31Error("not logged in"));
        });
    }
}

public static class FacebookManager
{
    public static Action sessionOpenedEvent;
    public static Action<P31Error> loginFailedEvent;
    public static Action reauthorizationSucceededEvent;
    public static Action<P31Error> reauthorizationFailedEvent;
    public static Action<string> dialogCompletedWithUrlEvent;
    public static Action<P31Error> dialogFailedEvent;
}

namespace Prime31
{
    public class P31Error
    {
        public string message;
        public P31Error(string message) { this.message = message; }
        public override string ToString() => message;
    }

    public enum HTTPVerb { GET, POST }
    public enum FacebookSessionDefaultAudience { None, OnlyMe, Friends, Everyone }

    public class Facebook
    {
        public static readonly Facebook instance = new Facebook();
        public readonly List<string> Posts = new List<string>();

        static void Answer(Action<string, object> completion, Func<object> result) => Engine.Later(() =>
        {
            if (FacebookAndroid.session) completion(null, result());
            else completion("no valid session", null);
        });

        /// <summary>
        /// Only me gives data; other paths answer null without error, and verb and parameters are
        /// ignored, where the plug-in sends the request to the Graph API.
        /// </summary>
        public void graphRequest(string graphPath, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completion) =>
            Answer(completion, () => graphPath == "me" ? new Dictionary<string, object> { ["id"] = FacebookAndroid.userId, ["name"] = FacebookAndroid.userName } : null);

        /// <summary>Answers with the friends as JSON text, as the plug-in does.</summary>
        public void getFriends(Action<string, object> completion) =>
            Answer(completion, () => JsonSerializer.Serialize(new { data = FacebookAndroid.friends.Select(f => new { id = f.Key, name = f.Value }) }));

        public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completion)
        {
            if (FacebookAndroid.session) Posts.Add(message + " | " + linkToImage);
            Answer(completion, () => new Dictionary<string, object> { ["id"] = FacebookAndroid.userId + "_" + Posts.Count });
        }
    }

    public static class Utils
    {
        public static void logObject(object obj) => Debug.Log(obj is System.Collections.IDictionary d ? string.Join(", ", d.Keys.Cast<object>().Select(k => k + "=" + d[k])) : obj);
    }
}
