/*
 * Runs whole games through GameHost from text scripts, with output captured in a StringWriter. It
 * checks the printed screens, the opened links, the stored prefs and the in-process GameServer.
 * GameHost.Start takes a prefs file path, or null, and the writer; GameHost.Run then reads
 * commands from a reader. Scripts are read from the scripts folder beside the test binaries.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void TheReadmeScriptPlaysTheTutorialDayAndASecondRunContinuesTheGame()
    {
        // GetTempFileName creates the file, so it is deleted at once to let the first run start
        // with no saved prefs; the second run reuses the same path.
        string prefs = Path.GetTempFileName();
        File.Delete(prefs);
        StringWriter output = new StringWriter();
        GameHost.Start(prefs, output);
        GameHost.Run(new StringReader(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "scripts", "day1.txt"))));
        string text = output.ToString();
        // Day 1 ends with score 518, which must also appear in the opened share link, and the last
        // screen is the menu showing stage 2.
        Assert.Contains("ResultScore: 518", text);
        Assert.Contains(Application.OpenedUrls, url => url.StartsWith("https://twitter.com/share?text=Yes!%20I%20just%20scored%20518"));
        Assert.EndsWith("Stage: 2\n  Score: 0\n  FirstMeetText: A student looking for her textbooks.\n  MoreWeek: More weeks coming soon!\n", text.Replace("\r", ""));

        output = new StringWriter();
        GameHost.Start(prefs, output);
        // The second run continues from the saved prefs, with 648 money and 35 hearts, and
        // RunCount counts both runs.
        GameHost.Run(new StringReader("wait 2\npress ButtonStart\nwait 3\nshow\nquit\nshow\n"));
        Assert.Contains("Money: 648\n  Hearts: 35", output.ToString().Replace("\r", ""));
        Assert.DoesNotContain("> show\n> show", output.ToString());
        Assert.Equal(2, PlayerPrefs.GetInt("RunCount"));
        File.Delete(prefs);
    }

    static string RunScript(string name)
    {
        // Runs the named script with a null prefs path and returns its output with carriage
        // returns removed, so checks can match on \n alone.
        StringWriter output = new StringWriter();
        GameHost.Start(null, output);
        GameHost.Run(new StringReader(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "scripts", name))));
        return output.ToString().Replace("\r", "");
    }

    [Fact]
    public void TheShopScriptWalksTheTutorialBuysAndWearsAHatAndSeesTheToyInTheNextDay()
    {
        string text = RunScript("shop.txt");
        Assert.Contains("Money: 400\n  Hearts: 0\n  Jewels: 0\n  ItemTitle: Head\n  ItemDetail: Head item 1: improves your Speed.\n  StatSpeed: 2", text);
        Assert.EndsWith("DialogText: The toy calms crying babies twice as fast.\n", text);
        Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("Achievement_th.co.dralano.bookstoredash.firstitem"));
    }

    [Fact]
    public void TheOnlineScriptSeesTheScoreOnTheLeaderboardAcceptsAGiftAndInvitesAFriend()
    {
        string text = RunScript("online.txt");
        // The leaderboard lists names with scores, highest first, including this game's 518. The
        // invite pays 50 coins and must be recorded on the server between IDs 100 and 202.
        Assert.Contains("leaderboard: Ann Lee 900; Tida Fan 518; Zed 300", text);
        Assert.Contains("accept gift 0: done", text);
        Assert.Contains("DialogText: Thank you for inviting your friend! You get 50 coins.\n  Name0: Cat / Wong", text);
        Assert.Contains("scene NewMenu\n  Money: 698", text);
        Assert.True(GameServer.Invited("100", "202"));
    }
}
