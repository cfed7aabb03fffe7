/*
 * Checks what ending a day saves and shows: the score from hearts and money, stars from heart
 * thresholds, the level list, money and hearts, and the result, share and mood screens. One test
 * plays a day with Bot, and the rest set the totals through EndDay.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultTests
{
    [Fact]
    public void TheEndOfTheDayScoresShowsTheResultSavesAndReturnsToTheMenu()
    {
        GameManager gm = Play.StartDay(2);
        // Runs at most 40 turns of 5 s, 200 simulated seconds in all, until time is up.
        for (int i = 0; i < 40 && !gm.isTimeUp; i++) Bot.Serve(5);
        Assert.True(gm.isTimeUp);
        Assert.Equal(gm.totalHappy * (gm.totalMoney / 10) / 5, gm.totalScore);
        int stars = gm.totalHappy >= 26 ? 3 : gm.totalHappy >= 18 ? 2 : gm.totalHappy >= 10 ? 1 : 0;
        Assert.True(stars > 0);
        Level day = Play.Data.levelProfile.levelList[1];
        Assert.Equal((gm.totalScore, stars), (day.Score, day.Star));
        Assert.Equal("3", Play.Data.levelProfile.levelList[2].Name);
        // With 2 stars and 400 money the bonus is (int)(400 * 0.05 * 2) = 40, so money ends at
        // 540.
        Assert.Equal(500 + (int)(gm.totalMoney * 0.05f * stars), Play.Data.shopProfile.myMoney);
        Assert.Equal(gm.totalHappy, Play.Data.shopProfile.myHappy);
        Assert.Contains("OnEnterResult", AdManager.Calls);

        Play.Run(8);
        Assert.Equal(gm.totalScore.ToString(), Play.Label("ResultScore"));
        Assert.All(Enumerable.Range(0, stars), s => Assert.True(GameObject.Find("Star" + (s + 1)) != null));
        Play.Do("press ButtonNextToShare");
        Play.Run(1.5f);
        Play.Do("press ButtonTwitterShare");
        Play.Do("press ButtonFacebookShare");
        // The first opened address carries the score and "level 1-2"; the second is the feed
        // dialog.
        Assert.Contains("scored%20" + gm.totalScore + "%20on%20level%201-2", Application.OpenedUrls[0]);
        Assert.StartsWith("https://www.facebook.com/dialog/feed?", Application.OpenedUrls[1]);
        Play.Do("press ButtonNextToMood");
        Play.Run(1);
        Assert.Equal(stars >= 2 ? "Happy" : "sad", GameObject.Find("MoodTida").animation.current);
        Play.Until(() => Application.loadedLevelName == "NewMenu", 10);
        Play.Run(2);
        Assert.Equal(Play.Data.shopProfile.myMoney.ToString(), Play.Label("Money"));
        Assert.Equal(gm.totalHappy.ToString(), Play.Label("Hearts"));
    }

    /// <summary>
    /// Skips play: for example, 30 hearts and 900 money give 30 * (900 / 10) / 5 = 540, which is
    /// then saved.
    /// </summary>
    static GameManager EndDay(int level, int hearts, int money, System.Action<DataManager> profile = null)
    {
        GameManager gm = Play.StartDay(level, profile);
        gm.totalHappy = hearts;
        gm.totalMoney = money;
        gm.totalScore = hearts * (money / 10) / 5;
        gm.SaveLevelProfile();
        return gm;
    }

    [Theory]
    [InlineData(9, 0)]
    [InlineData(10, 1)]
    [InlineData(18, 2)]
    [InlineData(26, 3)]
    public void StarsFollowTheDaysHeartLevelsAndOnlyAStarOpensTheNextDay(int hearts, int stars)
    {
        EndDay(2, hearts, 400);
        Assert.Equal(stars, Play.Data.levelProfile.levelList[1].Star);
        // Only a day with a star opens the next, growing the list from two to three; 9 hearts
        // leaves it at two.
        Assert.Equal(stars > 0 ? 3 : 2, Play.Data.levelProfile.levelList.Count);
        Assert.Equal(500 + (int)(400 * 0.05f * stars), Play.Data.shopProfile.myMoney);
    }

    [Fact]
    public void ABetterDayKeepsItsBestAndReplayingAnOlderDayOpensNothing()
    {
        // This day's 540 does not replace the stored 99999, but its three stars are kept.
        EndDay(1, 30, 900, data => data.levelProfile.levelList[0].Score = 99999);
        Assert.Equal(99999, Play.Data.levelProfile.levelList[0].Score);
        Assert.Equal(3, Play.Data.levelProfile.levelList[0].Star);
        Assert.Equal(2, Play.Data.levelProfile.levelList.Count);
    }

    [Theory]
    [InlineData(8, 6)]
    [InlineData(7, 5)]
    public void TheLastDayOfAWeekOpensTheNextWeekOnEnoughStars(int starsBefore, int days)
    {
        // Days 1 and 2 get three stars and day 3 gets starsBefore - 6; with 8 that is two and a
        // sixth day opens, while with 7 it is one and the list stays at five.
        EndDay(5, 30, 900, data =>
        {
            data.levelProfile.levelList[0].Star = data.levelProfile.levelList[1].Star = 3;
            data.levelProfile.levelList[2].Star = starsBefore - 6;
        });
        Assert.Equal(2, Play.Data.levelProfile.levelList[4].Star);
        Assert.Equal(days, Play.Data.levelProfile.levelList.Count);
    }

    [Fact]
    public void ThreeLowDaysSetTheCheerPrompt()
    {
        // Two low days already stored plus this 5-heart day set the prompt and reset the count.
        EndDay(2, 5, 400, data => data.player.profile[0].CountingLowScore = 2);
        Assert.Equal(1, Play.Data.player.profile[0].ShowCheerPopUp);
        Assert.Equal(0, Play.Data.player.profile[0].CountingLowScore);
    }

    [Fact]
    public void HeartsPastALevelsExpRaiseTheLevelAndTheNextDaysServing()
    {
        // 130 hearts make level 3 with 220 needed for the next, and the day starts with speed 5
        // and a counter time of 1.7.
        GameManager gm = Play.StartDay(2, data => data.shopProfile.myHappy = 130);
        Profile p = Play.Data.player.profile[0];
        Assert.Equal((3, 1, 1, 0, 0), (p.Level, p.LevelSpeed, p.LevelServe, p.LevelSolve, p.LevelMoney));
        Assert.Equal(220, PlayerPrefs.GetInt("LevelEXP"));
        PlayerControl tida = Play.Script<PlayerControl>("Tida");
        Assert.Equal(5f, tida.charSetting.Speed);
        Assert.Equal(1.7f, tida.timeClearCounter, 3);
    }
}
