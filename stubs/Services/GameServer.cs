// Stand-in for the game's server (leaderboard, gifts, invitations), not rebuilt: an in-memory store
// registered with the engine stand-in's WWW for the hosts the scripts call. No sockets, no address.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static class GameServer
{
    class Gift { public string id, to, sender, name; public bool accepted; }

    static readonly Dictionary<string, (string name, int score)> scores = new Dictionary<string, (string, int)>();
    static readonly List<Gift> gifts = new List<Gift>();
    static readonly HashSet<(string from, string to)> invites = new HashSet<(string, string)>();

    /// <summary>Empties the store and registers it for the scripts' server hosts.</summary>
    public static void Start()
    {
        scores.Clear();
        gifts.Clear();
        invites.Clear();
        WWW.Hosts["www.game-server.example"] = Answer;
        WWW.Hosts["www.gamebackend.example"] = Answer;
    }

    public static void AddScore(string fbid, string name, int score) => scores[fbid] = (name, score);

    public static void AddGift(string to, string sender, string senderName) =>
        gifts.Add(new Gift { id = "g" + (gifts.Count + 1), to = to, sender = sender, name = senderName });

    public static bool Invited(string from, string to) => invites.Contains((from, to));

    static string Answer(string path, WWWForm form)
    {
        string One(string key) => form.fields.FirstOrDefault(f => f.Key == key).Value ?? throw new Exception("400 Bad Request: " + key);
        List<string> All(string key) => form.fields.Where(f => f.Key == key).Select(f => f.Value).ToList();
        switch (path)
        {
            case "/api/leaderboard/submitscore":
                scores[One("fbid")] = (One("name"), int.Parse(One("score")));
                return Rows(new object[0]);
            case "/api/leaderboard/getscore":
                List<string> friends = All("fbid[]");
                return Rows(scores.Where(s => friends.Count == 0 || friends.Contains(s.Key)).OrderByDescending(s => s.Value.score)
                    .Take(int.Parse(One("limit"))).Select(s => new { fbid = s.Key, name = s.Value.name, score = s.Value.score.ToString() }));
            case "/api/gift/show":
                return Rows(gifts.Where(g => g.to == One("me") && !g.accepted).Select(g => new { g.name, g.id, g.sender }));
            case "/api/gift/accept":
                Gift gift = gifts.FirstOrDefault(g => g.id == One("id") && !g.accepted) ?? throw new Exception("404 Not Found");
                gift.accepted = true;
                return Rows(new object[0]);
            case "/api/invite/getfriend":
                return Rows(All("fbid[]").Where(f => !scores.ContainsKey(f) && !invites.Contains((One("me"), f))).Select(f => new { fbid = f }));
            case "/api/invite/send":
                invites.Add((One("me"), One("fbid")));
                return Rows(new object[0]);
        }
        throw new Exception("404 Not Found");
    }

    static string Rows(IEnumerable<object> rows) => JsonSerializer.Serialize(new { data = rows });
}
