/*
 * Checks customers with special behaviour: disturbers that lower other customers' mood until Tida
 * deals with them, the delivery man, and the two kinds of Santa with their bonuses. Each test
 * starts day 2, spawns the needed kinds with Play.Spawn and waits on their npcState with
 * Play.Until. Long waits are cut short by setting fields by name. Null checks on spawned customers
 * follow Unity's rule that a destroyed object compares equal to null.
 */
using UnityEngine;
using Xunit;

public class DisturbTests
{
    /// <summary>
    /// Each row pairs a disturber kind with the state it must reach while disturbing.
    /// </summary>
    [Theory]
    [InlineData("youngmother", NPCControl.StateBehaviour.Crying)]
    [InlineData("young", NPCControl.StateBehaviour.Talking)]
    [InlineData("sitting", NPCControl.StateBehaviour.Sitting)]
    [InlineData("kid", NPCControl.StateBehaviour.Playing)]
    public void ADisturberUpsetsCustomersUntilTidaClearsIt(string kind, NPCControl.StateBehaviour disturbing)
    {
        GameManager gm = Play.StartDay(2);
        Play.Do("next");
        NPCControl boy = Play.Spawn(gm, "boy");
        Play.Until(() => boy.tag == "NPC", 10);
        // The boy is held at the shelves with a reading time of 1000, so he stays in the shop as
        // the disturbed customer.
        boy.npcState = NPCControl.StateBehaviour.BookShelf;
        Play.SetField(boy, "readingTime", 1000f);
        NPCControl d = Play.Spawn(gm, kind);
        Play.Until(() => d.npcState == disturbing && d.isStartDisturbing, 30);
        Assert.Equal(1, gm.disturbNPCInScene);
        Assert.Same(d.emo.disturbEmo, d.emo.guiTexture.texture);
        // Over 4.5 seconds of disturbance the boy's mood must drop by at least 2.
        int mood = boy.GetCharacterMood();
        Play.Run(4.5f);
        Assert.True(boy.GetCharacterMood() <= mood - 2);

        // Up to 40 half-second rounds of Bot.Serve, shelves included, must end the disturbance.
        // The disturber count then returns to 0, and the disturber must have recorded its score.
        for (int i = 0; i < 40 && d != null && d.isStartDisturbing; i++) Bot.Serve(0.5f, shelves: true);
        Assert.False(d != null && d.isStartDisturbing);
        Assert.Equal(0, gm.disturbNPCInScene);
        Assert.True(Play.Field<bool>(d, "haveAddedScoreDisturb"));
    }

    [Fact]
    public void TheDeliveryManWaitsAtTheDeliveryPointUntilTidaOpensHisBox()
    {
        GameManager gm = Play.StartDay(2);
        Play.Do("next");
        NPCControl man = Play.Spawn(gm, "deliverman");
        // Once he is queued, the delivery point's collider is enabled so it can be tapped. Tapping
        // it sends him out, empties the queue and adds 10 hearts; when he is gone, the in-shop
        // count drops by one.
        Play.Until(() => gm.queueDeliver.Count == 1, 20);
        Assert.True(GameObject.Find("DeliveryPoint").collider.enabled);
        Play.Do("tap DeliveryPoint");
        Play.Until(() => man.npcState == NPCControl.StateBehaviour.WalkOut, 20);
        Assert.Empty(gm.queueDeliver);
        Assert.Equal(10, gm.totalHappy);
        int inShop = gm.countNPCInScene;
        Play.Until(() => man == null, 20);
        Assert.Equal(inShop - 1, gm.countNPCInScene);
    }

    /// <summary>
    /// santamoney must set only the money bonus and drop a coin; santaheart must set only the happy
    /// bonus and lift the waiting boy's mood to 100. Both flags clear once he walks out.
    /// </summary>
    [Theory]
    [InlineData("santamoney")]
    [InlineData("santaheart")]
    public void SantaBringsHisBonusWhileHeStays(string kind)
    {
        GameManager gm = Play.StartDay(2);
        Play.Do("next");
        NPCControl boy = Play.Spawn(gm, "boy");
        Play.Until(() => boy.tag == "NPC", 10);
        NPCControl santa = Play.Spawn(gm, kind);
        Play.Until(() => santa.npcState == NPCControl.StateBehaviour.XmasTime, 30);
        Play.Run(0.5f);
        bool money = kind == "santamoney";
        Assert.Equal(money, gm.xmasMoneyBonus);
        Assert.Equal(!money, gm.xmasHappyBonus);
        if (money) Assert.NotNull(GameObject.Find("Coin(Clone)"));
        else Assert.Equal(100, boy.GetCharacterMood());
        Play.Until(() => santa.npcState == NPCControl.StateBehaviour.WalkOut, 30);
        Assert.False(gm.xmasMoneyBonus || gm.xmasHappyBonus);
    }

    [Fact]
    public void OnlyTheTutorialSantaShowsHisPointerAtHisSpotUntilHeMovesOn()
    {
        GameManager gm = Play.StartDay(2);
        Play.Do("next");
        // santaheart1 is the tutorial Santa, whose dialog is closed with next. His pointer shows
        // at his spot until he starts walking, while the plain santamoney never shows one.
        NPCControl tutorial = Play.Spawn(gm, "santaheart1");
        NPCControl other = Play.Spawn(gm, "santamoney");
        Play.Until(() => Play.DialogOpen, 20);
        Play.Do("next");
        Play.Until(() => tutorial.npcState == NPCControl.StateBehaviour.XmasTime, 30);
        Assert.True(tutorial.pointer.active);
        Play.Until(() => other.npcState == NPCControl.StateBehaviour.XmasTime, 30);
        Assert.False(other.pointer.active);
        Play.Until(() => Play.Field<bool>(tutorial, "isWalking"), 30);
        Assert.False(tutorial.pointer.active);
    }
}
