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
        Assert.Contains("no button", Play.Do("press Level 1-2"));

        Play.Do("press Level 1-1");
        Assert.Equal("1", Play.Label("Week"));
        Assert.Equal("1", Play.Label("Stage"));
        Assert.Equal("0", Play.Label("Score"));
        Assert.Equal("BookSilver", Play.Script<UISprite>("Book1").spriteName);
        Assert.Equal(TextManager.GetText("FirstMeetBoy"), Play.Label("FirstMeetText"));
        Assert.Equal("Boy", Play.Script<UISprite>("FirstMeet").spriteName);

        Play.Do("press ButtonPlay");
        Play.Until(() => Application.loadedLevelName == "Level1", 5);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("Page"));
        Play.Run(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("OnExitMenu", AdManager.Calls);
    }

    [Theory]
    [InlineData("Level 2-5", "Level2", 1f)]
    [InlineData("Level 3-1", "Level3", 1f)]
    [InlineData("Level 4-1", "Level4", 1f)]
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
}
