/*
 * Checks the level-select menu that Play.NewGame opens. It covers the menu's labels and book art,
 * the week pages and their lock pop-up, the buttons that leave through a loading curtain, the
 * prompts shown once per visit, and the menu tutorial. Play.NewGame takes an optional action that
 * edits the new game's data before the menu appears. Buttons are pressed by name through Play.Do,
 * whose answer contains "no button" when none by that name exists.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TheMenuShowsTheProfileAndTheSelectedDayAndPlaysIt()
    {
        Play.NewGame(data => { data.shopProfile.myMoney = 750; data.shopProfile.myJewel = 4; });
        Assert.Equal("750", Play.Label("Money"));
        Assert.Equal("0", Play.Label("Hearts"));
        Assert.Equal("4", Play.Label("Jewels"));
        // Level 1-2 is not yet playable, so pressing it finds no button.
        Assert.Contains("no button", Play.Do("press Level 1-2"));

        Play.Do("press Level 1-1");
        Assert.Equal("1", Play.Label("Week"));
        Assert.Equal("1", Play.Label("Stage"));
        Assert.Equal("0", Play.Label("Score"));
        Assert.Equal("BookSilver", Play.Script<UISprite>("Book1").spriteName);
        Assert.Equal(TextManager.GetText("FirstMeetBoy"), Play.Label("FirstMeetText"));
        Assert.Equal("Boy", Play.Script<UISprite>("FirstMeet").spriteName);

        // Playing saves selected level 1 and page 0 in PlayerPrefs, runs at normal speed and tells
        // the ad manager the menu was left.
        Play.Do("press ButtonPlay");
        Play.Until(() => Application.loadedLevelName == "Level1", 5);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("Page"));
        Play.Run(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("OnExitMenu", AdManager.Calls);
    }

    /// <summary>
    /// Week 2 starts in Level2 and its fifth day in Level3, later weeks play in Level4, and week 6
    /// runs at double speed.
    /// </summary>
    [Theory]
    [InlineData("Level 2-1", "Level2", 1f)]
    [InlineData("Level 2-5", "Level3", 1f)]
    [InlineData("Level 3-2", "Level4", 1f)]
    [InlineData("Level 6-1", "Level4", 2f)]
    public void EachWeekPlaysInItsSceneAtItsSpeed(string button, string scene, float timeScale)
    {
        MenuManager menu = Play.NewGame();
        menu.SelectedLevel(GameObject.Find(button));
        menu.LoadScene();
        Play.Until(() => GameObject.Find("GameManager") != null, 2);
        Assert.Equal(scene, Application.loadedLevelName);
        Play.Run(0.2f);
        Assert.Equal(timeScale, Time.timeScale);
    }

    /// <summary>
    /// A panel counts as shown when its local y is 0.
    /// </summary>
    static bool Up(string name) => GameObject.Find(name).transform.localPosition.y == 0;

    [Fact]
    public void ArrowsMoveBetweenWeeksAndALockedWeekShowsTheStarsStillNeeded()
    {
        Play.NewGame(data =>
        {
            data.player.profile[0].TutorialMenu = 1;
            data.levelProfile.levelList[0].Star = 3;
            for (int i = 2; i <= 5; i++) data.levelProfile.levelList.Add(new Level(i, 0, i <= 3 ? 2 : 0, "true"));
        });
        // On the first week there is no left arrow; moving right to a locked week opens the unlock
        // pop-up saying 3 more stars are needed.
        Assert.Null(GameObject.Find("ButtonLeft"));
        Play.Do("press ButtonRight");
        Assert.True(Up("PanelPopUpUnlock"));
        Assert.Equal("Collect 3 more stars to open this week.", Play.Label("UnlockDetail"));
        Play.Run(1);
        // After a second the page has slid to x -1000 and the left arrow exists. Five more presses
        // reach the last week, where the right arrow is gone.
        Assert.Equal(-1000f, GameObject.Find("PanelLevel").transform.localPosition.x, 0);
        Assert.NotNull(GameObject.Find("ButtonLeft"));
        Play.Do("press ButtonClosePopUpUnlock");
        Assert.False(Up("PanelPopUpUnlock"));
        for (int i = 0; i < 5; i++) Play.Do("press ButtonRight");
        Assert.Null(GameObject.Find("ButtonRight"));
    }

    [Theory]
    [InlineData("press ButtonBack", "1_Title")]
    [InlineData("back", "1_Title")]
    [InlineData("press ButtonShop", "Shop")]
    [InlineData("press ButtonSocial", "Leaderboard")]
    public void TheMenuButtonsLoadTheirScenesBehindTheCurtain(string command, string scene)
    {
        Play.NewGame(data => data.player.profile[0].TutorialMenu = 1);
        Play.Do(command);
        // 1.7 seconds after the press the menu is still loaded, under the Loading curtain; the
        // target scene must follow within another second.
        Play.Run(1.7f);
        Assert.Equal("NewMenu", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("Loading"));
        Play.Until(() => Application.loadedLevelName == scene, 1);
    }

    /// <summary>
    /// Columns: rate visits, cheer flag, login visits, logged-in flag, menu tutorial done, and the
    /// one prompt expected, or null for none. The rate prompt comes first, then cheer, then login
    /// unless logged in, and nothing shows while the menu tutorial is not done.
    /// </summary>
    [Theory]
    [InlineData(4, 1, 2, false, 1, "RatePopUp")]
    [InlineData(0, 1, 2, false, 1, "CheerPopUp")]
    [InlineData(0, 0, 2, false, 1, "LoginPopUp")]
    [InlineData(0, 0, 2, true, 1, null)]
    [InlineData(4, 1, 2, false, 0, null)]
    public void TheMenuPromptsForOneThingAVisitOnceItsTutorialIsDoneAndThePromptCloses(int rateVisits, int cheer, int loginVisits, bool loggedIn, int tutorialDone, string prompt)
    {
        Play.NewGame(data =>
        {
            Profile p = data.player.profile[0];
            (p.ShowRateThis, p.ShowCheerPopUp, p.ShowCheerLogin, p.TutorialMenu) = (rateVisits, cheer, loginVisits, tutorialDone);
            if (loggedIn) PlayerPrefs.SetInt("LogInFB", 1);
        });
        // The pop-up's name is part of each compared pair, so a failure shows which pop-up was
        // wrong.
        foreach (string popUp in new[] { "RatePopUp", "CheerPopUp", "LoginPopUp" }) Assert.Equal((popUp, popUp == prompt), (popUp, GameObject.Find(popUp) != null));
        // Showing the cheer prompt resets ShowCheerPopUp to 0; otherwise it keeps the value that
        // was set.
        Assert.Equal(prompt == "CheerPopUp" ? 0 : cheer, Play.Data.player.profile[0].ShowCheerPopUp);
        if (prompt == null) return;
        // With the rate prompt open, back still leaves for the title. With another prompt the menu
        // stays until that prompt is closed, and a later back then leaves.
        Play.Do("back");
        Play.Run(2.5f);
        Assert.Equal(prompt == "RatePopUp" ? "1_Title" : "NewMenu", Application.loadedLevelName);
        if (prompt == "RatePopUp") return;
        Play.Do("press ButtonClose" + prompt);
        Assert.Null(GameObject.Find(prompt));
        Play.Do("back");
        Play.Run(2.5f);
        Assert.Equal("1_Title", Application.loadedLevelName);
    }

    [Fact]
    public void TheMenuTutorialWalksItsStepsWithATalkingTidaAndCanBeSkipped()
    {
        Play.NewGame();
        // A new game starts the menu tutorial with Tida talking, wearing her hat and body meshes
        // on her own bones. back does nothing while the tutorial shows.
        Assert.True(TutorialManager.isShowTutorial);
        Assert.Equal(TextManager.GetText("TutorialMenu1"), Play.Label("TutorialText"));
        Assert.Equal("talk", GameObject.Find("TutorialTida").animation.current);
        Transform body = GameObject.Find("TutorialTidaBody").transform;
        Assert.Same(body, GameObject.Find("Hat1(Clone)").transform.parent);
        Assert.Same(body.FindChild("Hips"), GameObject.Find("Body1(Clone)").GetComponent<SkinnedMeshRenderer>().bones[0]);
        Play.Do("back");
        Play.Run(3);
        Assert.Equal("NewMenu", Application.loadedLevelName);
        // Three presses of next end the tutorial and save TutorialMenu 1 in the PlayerProfile
        // pref.
        for (int i = 0; i < 3; i++) Play.Do("press ButtonNextTutorial");
        Assert.False(TutorialManager.isShowTutorial);
        Assert.Equal(1, Play.Data.player.profile[0].TutorialMenu);
        Assert.Contains("TutorialMenu=\"1\"", PlayerPrefs.GetString("PlayerProfile"));

        Play.NewGame();
        // Skipping asks first: No keeps the tutorial, and Yes ends it and marks it done.
        Play.Do("press ButtonSkipTutorial");
        Assert.Equal(TextManager.GetText("ExitTutorial"), Play.Label("AskLabel"));
        Play.Do("press ButtonNoSkip");
        Assert.True(TutorialManager.isShowTutorial);
        Play.Do("press ButtonSkipTutorial");
        Play.Do("press ButtonYesSkip");
        Assert.False(TutorialManager.isShowTutorial);
        Assert.Equal(1, Play.Data.player.profile[0].TutorialMenu);
    }
}
