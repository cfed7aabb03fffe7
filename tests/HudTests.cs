/*
 * Checks the in-day HUD and controls drawn by GuiGameControl: the clock hand, the money and heart
 * bars, bonus pop-ups, the disturbance thermometer and the closing signs. It also covers pause,
 * restart and quit, and the bought power-ups. Tests set GameManager totals directly and advance
 * time with Play.Run so the HUD has a frame to follow them. Ad calls are read back from
 * AdManager.Calls to check the order of pause and gameplay events.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests
{
    [Fact]
    public void TheHudFollowsTheClockMetersDisturbanceAndClosingTime()
    {
        GameManager gm = Play.StartDay(2);
        Play.Do("next");
        GuiGameControl gui = Play.Script<GuiGameControl>("UI_Game_Root");
        Play.Run(10);
        // The clock hand turns backwards one full circle per day: a game time of 0.25 gives -90,
        // which Repeat brings to 270.
        Assert.Equal(Mathf.Repeat(-360 * gm.GetGameTime(), 360), gui.stageTime.eulerAngles.z, 0);

        gm.totalMoney = gm.moneyTarget / 2;
        gm.totalHappy = (int)(gm.happyTarget * 0.75f) + 1;
        gm.disturbNPCInScene = 2;
        Play.Run(0.1f);
        // Half the money target gives a bar of 130, half the full width of 260. The heart bar
        // scales the same way, here at 75% of its target plus one heart.
        Assert.Equal(130f, gui.moneySprite.localScale.x, 0);
        Assert.Equal(260f * gm.totalHappy / gm.happyTarget, gui.happySprite.localScale.x, 1);
        // At these totals the first two bonus pop-ups show and the third does not, and two
        // disturbers set the thermometer clip to 10. After 3.1 seconds the two pop-ups must be
        // destroyed.
        Assert.True(gui.uiBonusMoney[0].active && gui.uiBonusMoney[1].active && !gui.uiBonusMoney[2].active);
        Assert.Equal(10f, gui.thermometer.clipRange.y);
        Play.Run(3.1f);
        Assert.True(gui.uiBonusMoney[0] == null && gui.uiBonusMoney[1] == null);

        // Reaching the full money target earns the special bonus and shows the fourth pop-up. The
        // closing signs wait until 10 seconds or less are left.
        gm.totalMoney = gm.moneyTarget;
        Play.Run(0.1f);
        Assert.True(gm.getSpecialBonus && gui.uiBonusMoney[3].active);
        Assert.False(gui.closeSign[0].active);
        Play.Until(() => gm.GetTime() <= 10, 60);
        Play.Run(0.1f);
        Assert.True(gui.closeSign[0].active && gui.closeSign[1].active);
    }

    [Fact]
    public void PauseResumeRestartAndQuit()
    {
        GameManager gm = Play.StartDay(2);
        Play.Do("next");
        // back pauses the game: timeScale 0, a pause panel, and a clock that stays still across 2
        // seconds.
        Play.Do("back");
        Assert.True(gm.isPause && GameObject.Find("PausePanel") != null);
        Assert.Equal(0f, Time.timeScale);
        float left = gm.GetTime();
        Play.Run(2);
        Assert.Equal(left, gm.GetTime());
        Play.Do("press ButtonResume");
        Play.Run(0.5f);
        Assert.False(gm.isPause);
        Assert.Equal(1f, Time.timeScale);

        Play.Do("press ButtonPause");
        // Restart asks first: No removes the confirm panel, and Yes reloads Level1 with a new
        // GameManager.
        Play.Do("press ButtonRestart");
        Play.Do("press ButtonNo");
        Assert.Null(GameObject.Find("ConfirmPanel"));
        Play.Do("press ButtonRestart");
        Play.Do("press ButtonYes");
        Play.Until(() => Play.Script<GameManager>("GameManager") != gm, 5);
        Assert.Equal("Level1", Application.loadedLevelName);

        Play.Run(2);
        Play.Do("next");
        Play.Do("press ButtonPause");
        Play.Do("press ButtonQuit");
        Play.Do("press ButtonYes");
        Play.Until(() => Application.loadedLevelName == "NewMenu", 5);
        // The ad manager must see each pause, unpause, restart and exit in exactly this order.
        Assert.Equal(new[] { "OnPause", "OnUnpause", "OnPause", "OnRestartGameplay", "OnPause", "OnExitGameplay" }, AdManager.Calls.Where(c => c.Contains("ause") || c.Contains("Gameplay")));
    }

    [Fact]
    public void PowerUpsFromSpecialItemsAreUsedOnce()
    {
        GameManager gm = Play.StartDay(2, data => { data.shopProfile.specialItem[0].HasItem = 1; data.shopProfile.specialItem[1].HasItem = 1; });
        Play.Do("next");
        GuiGameControl gui = Play.Script<GuiGameControl>("UI_Game_Root");
        // Only the first two special items are owned, so there is no third skill button, while the
        // third slot's first child shows sprite 3C.
        Assert.Contains("no button", Play.Do("press ButtonSkill3"));
        Assert.Equal("3C", ((UISprite)gui.skill[2].transform.GetChild(0).GetComponent(typeof(UISprite))).spriteName);

        // Skill 1 is used once: it spawns a coin and a flash, sets HasItem to 0 and saves that to
        // the ShopProfile pref, then its button disappears. The pref is read by cutting out the
        // text after Special1 up to the first >.
        Play.Do("press ButtonSkill1");
        Assert.True(gm.activeSkill[0]);
        Assert.NotNull(GameObject.Find("Coin(Clone)"));
        Assert.NotNull(GameObject.Find("SkillFlash1(Clone)"));
        Assert.Equal(0, Play.Data.shopProfile.specialItem[0].HasItem);
        Assert.Contains("HasItem=\"0\"", PlayerPrefs.GetString("ShopProfile").Split("Special1")[1].Split('>')[0]);
        Assert.Contains("no button", Play.Do("press ButtonSkill1"));
        // The flash must be gone after 1.5 seconds, the coin after 2.1, and the skill switched off
        // after about 30 seconds.
        Play.Run(1.5f);
        Assert.Null(GameObject.Find("SkillFlash1(Clone)"));
        Play.Run(0.6f);
        Assert.Null(GameObject.Find("Coin(Clone)"));
        Play.Run(28);
        Assert.False(gm.activeSkill[0]);

        NPCControl boy = Play.Spawn(gm, "boy");
        // Skill 2 must bring a customer whose mood fell below 80 back to 100 and show emotion
        // texture 5.
        Play.Until(() => boy.GetCharacterMood() < 80, 40);
        Play.Do("press ButtonSkill2");
        Play.Run(0.5f);
        Assert.Equal(100, boy.GetCharacterMood());
        Assert.Same(boy.emo.tex[5], boy.emo.guiTexture.texture);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheStopTimePowerUpHoldsTheClockAndItsPulsePlaysOut()
    {
        GameManager gm = Play.StartDay(2, data => data.shopProfile.specialItem[2].HasItem = 1);
        Play.Do("next");
        // Stop time holds the clock for 10 seconds while its pulse grows to a scale between 72 and
        // 90. After another 21 seconds the pulse is destroyed and the clock is running again.
        Play.Do("press ButtonSkill3");
        float left = gm.GetTime();
        GameObject pulse = GameObject.Find("StopTimeEffect");
        Play.Run(10);
        Assert.Equal(left, gm.GetTime());
        Assert.InRange(pulse.transform.localScale.x, 72f, 90f);
        Play.Run(21);
        Assert.True(pulse == null);
        Assert.True(gm.GetTime() < left);
    }
}
