/*
 * Checks that a DataManager loads its starting data, saves and reloads it, and reads item and text
 * configuration. StartScene resets the engine, registers a one-object "Data" scene whose
 * DatabaseListener carries a DataManager, loads it and returns that component, so each test gets a
 * fresh manager. Tests that depend on stored profiles clear PlayerPrefs first. A second StartScene
 * in the same test stands for a new run of the game over the same stored prefs. The assembly
 * attribute runs tests one at a time, since they all drive the same static Engine and PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataTests
{
    static DataManager StartScene()
    {
        Engine.Reset();
        Engine.RegisterScene("Data", () => new GameObject("DatabaseListener").AddComponent<DataManager>());
        Engine.LoadScene("Data");
        return (DataManager)GameObject.Find("DatabaseListener").GetComponent(typeof(DataManager));
    }

    [Fact]
    public void NewGameStartsFromTheStartingProfile()
    {
        PlayerPrefs.DeleteAll();
        DataManager data = StartScene();
        Assert.Equal(500, data.shopProfile.myMoney);
        Assert.Equal(24, data.shopProfile.equipments.Count);
        // Single() fails unless the new game holds exactly one level, and that level must be
        // unlocked.
        Assert.Equal("true", data.levelProfile.levelList.Single().Unlock);
        Assert.Equal(1, data.player.profile[0].Level);
        Assert.Equal(35, data.npcStageConfig.stageLevel.Count);
        Assert.Equal(15, data.npcConfig.personConfigList.Count);
    }

    [Fact]
    public void SavedProfilesComeBackInANewRunIntoTheSameInstances()
    {
        PlayerPrefs.DeleteAll();
        DataManager data = StartScene();
        data.shopProfile.myMoney = 1234;
        data.levelProfile.levelList[0].Star = 2;
        // The level's name is the first constructor argument, as the check on Name "2" below
        // shows.
        data.levelProfile.levelList.Add(new Level(2, 0, 0, "true"));
        data.shopProfile.equipments[0].HasItem = 1;
        data.SaveProfile();

        // A fresh scene over the same PlayerPrefs stands for the next run. The manager's
        // ShopProfile is kept in held so the test can show that LoadData fills that same instance
        // rather than swapping in a new one.
        data = StartScene();
        ShopProfile held = data.shopProfile;
        data.LoadData();
        Assert.Same(held, data.shopProfile);
        Assert.Equal(1234, held.myMoney);
        Assert.Equal(2, data.levelProfile.levelList[0].Star);
        Assert.Equal("2", data.levelProfile.levelList[1].Name);
        Assert.Equal(1, held.equipments[0].HasItem);
    }

    [Fact]
    public void SaveDataLeavesTheLevelProfileForTheEndOfTheDay()
    {
        PlayerPrefs.DeleteAll();
        DataManager data = StartScene();
        data.levelProfile.levelList[0].Star = 3;
        data.shopProfile.myJewel = 7;
        // SaveData must store the shop profile but not the level stars: after LoadProfile the 3
        // stars fall back to 0, while the 7 jewels stay.
        data.SaveData();
        data.LoadProfile();
        Assert.Equal(0, data.levelProfile.levelList[0].Star);
        Assert.Equal(7, data.shopProfile.myJewel);
    }

    [Fact]
    public void ItemConfigLoadsItsItemsAndRefusesADoctype()
    {
        string xml = ((TextAsset)Resources.Load("ItemConfig")).text;
        ItemConfig config = new ItemConfig();
        config.Init(xml);
        Assert.Equal(31, config.Items.Count);
        Assert.Equal(1, config.Items.Single(i => i.id == "aircondition").Happy);
        Assert.Equal(3, config.Items.Single(i => i.id == "Hat5").Speed);
        // A document whose DOCTYPE declares an entity must make Init throw rather than be parsed.
        Assert.ThrowsAny<System.Exception>(() => config.Init("<!DOCTYPE x [<!ENTITY e \"1\">]><ItemConfig/>"));
    }

    [Fact]
    public void TextManagerAnswersADialogsLineCountAndLines()
    {
        // Key suffix -0 holds the dialog's line count, here 2, and its lines are numbered from 1,
        // so tutorial1-1-1 and tutorial1-1-2 hold the text.
        int count = int.Parse(TextManager.GetText("tutorial1-1-0"));
        Assert.Equal(2, count);
        Assert.Contains("Tida", TextManager.GetText("tutorial1-1-1"));
        // The last line, tutorial1-1-2, must come back as dialog text; the check is that the
        // result does not contain the key's own word "tutorial".
        Assert.DoesNotContain("tutorial", TextManager.GetText("tutorial1-1-" + count));
        // The unlock message keeps a 10-character [StarLeft] placeholder right after its first 8
        // characters ("Collect "). MenuTests expects the menu to show it filled in, as "Collect 3
        // more stars".
        Assert.Equal("[StarLeft]", TextManager.GetText("UnlockDetail").Substring(8, 10));
    }
}
