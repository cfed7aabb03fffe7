/*
 * Drives the game through a scripted host to test the title screen's rating dialog and how music
 * and effects behave across scenes and the sound toggle. ToTitle boots the game with a chosen
 * stored run count and waits for the title scene.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
    static void ToTitle(int runsBefore)
    {
        GameHost.Start(null, Play.Output);
        // The count is written after start but before the title scene is reached, so the title
        // reads this value.
        PlayerPrefs.SetInt("RunCount", runsBefore);
        Play.Until(() => Application.loadedLevelName == "1_Title", 5);
        Play.Run(0.1f);
    }

    [Theory]
    [InlineData("Yes rate it!", "Rated")]
    [InlineData("Don't ask again", "NeverRate")]
    [InlineData("Remind me later", null)]
    public void TheRatingDialogShowsFromTheFifthRunAndItsButtonsAnswerIt(string button, string key)
    {
        ToTitle(3);
        Assert.Empty(GUI.Shown);
        ToTitle(4);
        Assert.Contains("[" + button + "]", GUI.Shown);
        Assert.NotNull(GameObject.Find("Blocker"));
        Play.Do("gui " + button);
        Play.Run(0.1f);
        Assert.Empty(GUI.Shown);
        Assert.Null(GameObject.Find("Blocker"));
        // "Remind me later" sets no flag and resets the run count to 0 instead.
        if (key != null) Assert.Equal(1, PlayerPrefs.GetInt(key));
        else Assert.Equal(0, PlayerPrefs.GetInt("RunCount"));
        // Only the "Rated" answer opens the store page.
        Assert.Equal(key == "Rated", Application.OpenedUrls.Contains("https://play.google.com/store/apps/details?id=th.co.dralano.bookstoredash"));
    }

    [Fact]
    public void MusicFollowsTheScenesAndSoundOffSilencesMusicAndEffects()
    {
        Play.NewGame(data => data.player.profile[0].TutorialMenu = data.player.profile[0].TutorialShop = 1);
        BGM bgm = Play.Script<BGM>("BGM");
        AudioSource music = bgm.audio;
        Assert.Same(bgm.title, music.clip);
        // Recorded so the scene change can be shown not to restart the music.
        int plays = music.playCount;
        AudioSource effects = GameObject.Find("UI Root").audio;
        Play.Do("press ButtonShop");
        Play.Run(1.8f);
        Assert.Equal(1, effects.playCount);
        Play.Until(() => Application.loadedLevelName == "Shop", 5);
        Assert.Equal(plays, music.playCount);
        Play.Run(2);

        Play.Do("sound off");
        Assert.Equal(0f, music.volume);
        Play.Do("press ButtonCloseJewelPopUp");
        Play.Do("back");
        Play.Until(() => Application.loadedLevelName == "NewMenu", 5);
        Assert.Equal(0f, music.volume);
        Play.Run(2);
        // Looked up again because the menu scene holds a new UI Root.
        effects = GameObject.Find("UI Root").audio;
        Play.Do("press Level 1-1");
        Play.Do("press ButtonPlay");
        Play.Run(1.8f);
        // With sound off, the press plays no effect.
        Assert.Equal(0, effects.playCount);
        Play.Until(() => Application.loadedLevelName == "Level1", 5);
        Assert.Same(bgm.gameplay, music.clip);
        Assert.Equal(0f, music.volume);
        Play.Do("sound on");
        Assert.Equal(1f, music.volume);
    }
}
