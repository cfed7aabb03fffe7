/*
 * Checks the online features through Play's text commands. The "facebook" and "server" commands
 * set up a fake account, friends and server data, and the game then logs in. Each test reads
 * leaderboards, gifts, invites, posts or the ad banner from command output, labels, scene names
 * and the stubs' recorded calls, while "offline" and "online" simulate losing the network.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    /// <summary>
    /// Names show with underscores as spaces, and 201 is the only friend LoggedIn gives a server
    /// score.
    /// </summary>
    const string Friends = "201=Ann_Lee 202=Bob_Smith 203=Cat_Wong 204=Dan 205=Eve 206=Fay 207=Gus 208=Christopher_Alexanderson";

    /// <summary>A new game on the menu, logged in to Facebook with its friends known.</summary>
    static MenuManager LoggedIn(string friends = Friends)
    {
        // Friends are fetched only after login has had 0.2 simulated seconds, so the list and Ann
        // Lee's 900 are ready before a test begins.
        MenuManager menu = Play.NewGame(data => data.player.profile[0].TutorialMenu = 1);
        Play.Do("facebook 100 Tida_Fan " + friends);
        Play.Do("server score 201 Ann_Lee 900");
        Play.Do("login");
        Play.Run(0.2f);
        Play.Do("friends");
        Play.Run(0.2f);
        return menu;
    }

    static GameManager PlayDayOne()
    {
        Play.Do("press Level 1-1");
        Play.Do("press ButtonPlay");
        Play.Until(() => GameObject.Find("GameManager") != null, 5);
        Play.Run(0.1f);
        return Play.Script<GameManager>("GameManager");
    }

    /// <summary>
    /// Waits up to 5 s for the scene, then runs 2 more so it has settled before the caller reads
    /// it.
    /// </summary>
    static void ToScene(string button, string scene)
    {
        Play.Do("press " + button);
        Play.Until(() => Application.loadedLevelName == scene, 5);
        Play.Run(2);
    }

    [Fact]
    public void TheEndOfADaySubmitsTheTotalScoreAndTheLeaderboardShowsIt()
    {
        LoggedIn();
        // The stored 100 is below the 150 saved next, so a leaderboard entry of 150 shows the
        // day's total score was sent.
        Play.Data.levelProfile.levelList[0].Score = 100;
        GameManager gm = PlayDayOne();
        (gm.totalHappy, gm.totalMoney, gm.totalScore) = (30, 500, 150);
        gm.SaveLevelProfile();
        Play.Run(0.2f);
        Assert.Contains("leaderboard: Ann Lee 900; Tida Fan 150", Play.Do("scores 10"));
        Assert.Contains("leaderboard: Ann Lee 900; Tida Fan 150", Play.Do("friendscores 10"));
        Assert.Contains("leaderboard: Ann Lee 900\n", Play.Do("scores 1").Replace("\r", ""));

        // A 400 saved offline never reaches the board: back online it still shows 150, and offline
        // the listing is empty.
        Play.Do("offline");
        (gm.totalScore) = 400;
        gm.SaveLevelProfile();
        Play.Do("online");
        Assert.Contains("Tida Fan 150", Play.Do("scores 10"));
        Play.Do("offline");
        string answer = Play.Do("scores 10");
        Assert.Contains("leaderboard: \n", answer.Replace("\r", ""));
    }

    [Fact]
    public void GiftsAreListedAndAcceptedOnceAndAServerErrorFails()
    {
        LoggedIn();
        // Only the gift with the logged-in id 100 is listed, as index 0, and a second accept of it
        // fails.
        Play.Do("server gift 100 201 Ann_Lee");
        Play.Do("server gift 999 202 Bob_Smith");
        ToScene("ButtonSocial", "Leaderboard");
        ToScene("ButtonInbox", "Inbox");
        Assert.Contains("gifts: 0 Ann Lee (g1 from 201)\n", Play.Do("gifts").Replace("\r", ""));
        Assert.Contains("accept gift 0: done", Play.Do("accept 0"));
        Assert.Contains("accept gift 0: failed", Play.Do("accept 0"));
    }

    [Fact]
    public void FriendsNotPlayingAreListedSixAPageAndInvitingOneGivesMoney()
    {
        LoggedIn();
        ToScene("ButtonSocial", "Leaderboard");
        ToScene("ButtonInvite", "InviteFriends");
        InviteFriends invite = Play.Script<InviteFriends>("InviteListener");
        // Ann Lee has a score and is left out, leaving seven friends; at six a page the second
        // page holds only Christopher Alexanderson, so Board1 is absent there.
        Assert.Equal(new[] { "202", "203", "204", "205", "206", "207", "208" }, invite.ids);
        Assert.Equal("Bob\nSmith", Play.Label("Name0"));
        Assert.Null(GameObject.Find("ButtonPrevious"));
        Play.Do("press ButtonNext");
        Play.Run(0.1f);
        // Names break at the underscore onto two lines, and long parts are cut to seven letters
        // plus "..".
        Assert.Equal("Christo..\nAlexand..", Play.Label("Name0"));
        Assert.Null(GameObject.Find("Board1"));
        Play.Do("press ButtonPrevious");
        Play.Run(0.1f);

        // ButtonInvite1 is the second board, friend 203; inviting opens a dialog to 203, raises
        // money to 550 and saves it, records the invite on the server and removes 203 from the
        // list.
        Play.Do("press ButtonInvite1");
        Play.Run(0.2f);
        Assert.Contains("to=203", FacebookAndroid.Dialogs.Last());
        Assert.Equal(TextManager.GetText("DialogInvite"), Play.Label("DialogText"));
        Assert.Equal(550, Play.Data.shopProfile.myMoney);
        Assert.Contains("<myMoney>550</myMoney>", PlayerPrefs.GetString("ShopProfile"));
        Assert.True(GameServer.Invited("100", "203"));
        Assert.DoesNotContain("203", invite.ids);
        Play.Do("press ButtonDialogOK");
        Play.Do("back");
        Play.Until(() => Application.loadedLevelName == "Leaderboard", 5);
    }

    [Fact]
    public void NoFriendsToInviteSaysSoAndNoAnswerTimesOut()
    {
        LoggedIn("201=Ann_Lee");
        ToScene("ButtonSocial", "Leaderboard");
        ToScene("ButtonInvite", "InviteFriends");
        Assert.Equal(TextManager.GetText("NoInviteFriend"), Play.Label("NoFriends"));
        Play.Do("offline");
        Play.Do("back");
        Play.Until(() => Application.loadedLevelName == "Leaderboard", 5);
        ToScene("ButtonInvite", "InviteFriends");
        // Offline, the scene waits on a loading panel; counting ToScene's 2 s, the timeout panel
        // replaces it between 29 and 31 s in.
        Assert.NotNull(GameObject.Find("PanelLoading"));
        Play.Run(27);
        Assert.Null(GameObject.Find("PanelTimeout"));
        Play.Run(2);
        Assert.NotNull(GameObject.Find("PanelTimeout"));
        Assert.Null(GameObject.Find("PanelLoading"));
        Play.Do("press ButtonOkTimeout");
        Assert.Null(GameObject.Find("PanelTimeout"));
    }

    [Fact]
    public void FacebookLogsInAsksForPublishRightsPostsOnceAndLogsOut()
    {
        Play.NewGame();
        FacebookUtil facebook = Play.Script<FacebookUtil>("FacebookListener");
        // Without an account login fails, and offline it answers no network at once.
        Assert.Contains("Facebook login failed", Play.Do("login") + Play.Do("wait 0.1"));
        Play.Do("facebook 100 Tida_Fan 201=Ann_Lee");
        Play.Do("offline");
        Assert.Contains("no network", Play.Do("login"));
        Play.Do("online");
        Assert.Contains("logged in to Facebook", Play.Do("login") + Play.Do("wait 0.1"));
        Assert.Equal(1, PlayerPrefs.GetInt("LogInFB"));
        Assert.Null(FacebookManager.reauthorizationSucceededEvent);
        // A second login reports the existing session.
        Assert.Contains("logged in to Facebook", Play.Do("login"));

        // Two friend requests in a row yield the me and friends line only once, and two start
        // posts make one post.
        string me = Play.Do("friends") + Play.Do("friends") + Play.Do("wait 0.2");
        Assert.Single(me.Split("me 100 Tida Fan; friends: Ann Lee").Skip(1));
        Play.Do("poststart");
        Play.Do("poststart");
        Play.Run(0.1f);
        Assert.Single(Prime31.Facebook.instance.Posts);
        Assert.True(facebook.PostAchievement("th.co.dralano.bookstoredash.master"));
        Assert.Equal("With 5000 hearts, I have been a Dash Master. Come and see could you achieve this as well! | http://www.bookstoredash.example/download/icon-master.jpg", Prime31.Facebook.instance.Posts.Last());
        Play.Do("logout");
        Assert.False(FacebookAndroid.isSessionValid());
    }

    [Fact]
    public void AchievementsAreReportedOnceAndANewOneIsPosted()
    {
        LoggedIn();
        GameManager gm = PlayDayOne();
        (gm.totalHappy, gm.totalMoney, gm.totalScore) = (30, 500, 300);
        gm.SaveLevelProfile();
        gm.SaveLevelProfile();
        Play.Run(0.2f);
        // Saving twice still gives just these two posts; only the text before the first full stop
        // is compared.
        Assert.Equal(new[] { "I have started my first day in Bookstore Dash", "I have made a perfect day with no customer stomp out in Bookstore Dash" },
            Prime31.Facebook.instance.Posts.Select(p => p.Split('.')[0]));
        Assert.True(Play.Script<AchievementManager>("AchievementListener").isAchievementUnlock("th.co.dralano.bookstoredash.perfectday"));
    }

    [Fact]
    public void TheBannerShowsThirtySecondsAndHidesNinetyWhileOnline()
    {
        Play.NewGame();
        // Going offline does not hide the banner. Two seconds after coming online it is hidden,
        // and after 89 more plus one it is destroyed, initialised and created again, the only
        // calls since the clear.
        Assert.Equal("createBanner smartBanner BottomCenter", AdMobAndroid.Calls.Last());
        Assert.Contains("OnEnterMenu", AdManager.Calls);
        AdMobAndroid.Calls.Clear();
        Play.Run(25);
        Assert.True(AdMobAndroid.bannerShown);
        Play.Do("offline");
        Play.Run(30);
        Assert.True(AdMobAndroid.bannerShown);
        Play.Do("online");
        Play.Run(2);
        Assert.False(AdMobAndroid.bannerShown);
        Play.Run(89);
        Assert.False(AdMobAndroid.bannerShown);
        Play.Run(1);
        Assert.Equal(new[] { "destroyBanner", "init android-publisher", "createBanner smartBanner BottomCenter" }, AdMobAndroid.Calls);
    }
}
