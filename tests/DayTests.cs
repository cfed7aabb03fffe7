/*
 * Plays single days of the shop through the Play and Bot helpers and checks customers, staff and
 * timers. Most tests start a day with Play.StartDay, send next, and spawn customers by kind with
 * Play.Spawn. They then advance game time with Play.Run or Play.Until and assert on GameManager,
 * NPCControl and PlayerControl state. Play.SetField and Play.Field set and read fields by name,
 * such as characterMood or haveTheifEvent, to force a case that would otherwise need luck or long
 * waits. Checks such as boy == null rely on Unity's rule that a destroyed object compares equal to
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DayTests
{
    [Fact]
    public void CustomersComeAreServedPayAndLeave()
    {
        // The seed fixes the random draws, so the customer kinds and the clock asserted below come
        // out the same on every run.
        GameManager gm = Play.StartDay(2, seed: 3);
        Assert.InRange(gm.GetTime(), 58f, 63f);
        Assert.Equal(new[] { "Boy", "Girl", "StudentGirl" }, gm.listNPCNormal);
        // After Bot.Serve(40), money and hearts must both be above zero, with no engine error
        // logged.
        Bot.Serve(40);
        Assert.True(gm.totalMoney > 0);
        Assert.True(gm.totalHappy > 0);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWalkStoppedAndSentElsewhereArrivesThereAndEnds()
    {
        // Built by hand, without a scene: a walker with speed 4, and two targets 10 units apart on
        // the z axis, one on each side of the origin.
        Engine.Reset();
        GameObject walker = new GameObject("Walker");
        CharacterBehaviour mover = walker.AddComponent<CharacterBehaviour>();
        mover.charSetting = new CharacterSetting { Speed = 4 };
        mover.charStatus = new CharacterStatus();
        GameObject first = new GameObject("First"), second = new GameObject("Second");
        first.transform.position = new Vector3(0, 0, 5);
        second.transform.position = new Vector3(0, 0, -5);
        Play.Run(0.1f);
        // The walker heads for First for half a second, then is stopped and sent toward Second in
        // the same step. Four seconds later it must stand exactly on Second and no longer be
        // walking, so neither walk may leave it short of Second or still walking.
        mover.StartCoroutine(mover.CharacterMoveTo(first, walker, Vector3.zero, true));
        Play.Run(0.5f);
        mover.StartCoroutine(mover.StopCharacterMoveTo());
        mover.StartCoroutine(mover.CharacterMoveTo(second, walker, Vector3.zero, true));
        Play.Run(4);
        Assert.Equal(second.transform.position, walker.transform.position);
        Assert.False(mover.charStatus.nowWalk);
    }

    [Fact]
    public void AnUnservedCustomerLosesMoodAndLeavesUnhappy()
    {
        GameManager gm = Play.StartDay(2);
        Play.Do("next");
        NPCControl boy = Play.Spawn(gm, "boy");
        // Left alone, the boy's mood falls; once it is 78 or less his heart must show texture 4.
        // Waiting for boy == null lets him walk out, after which the day must have gained no
        // hearts and no money and lost its perfect status.
        Play.Until(() => boy.GetCharacterMood() <= 78, 30);
        Assert.Same(boy.heart.tex[4], boy.heart.guiTexture.texture);
        Play.Until(() => boy == null, 90);
        Assert.Equal(0, gm.totalHappy);
        Assert.False(gm.isPerfectly);
        Assert.Equal(0, gm.totalMoney);
    }

    [Fact]
    public void ACustomerWhoGivesUpAskingAtAShelfGivesItsSpotBackOnce()
    {
        GameManager gm = Play.StartDay(2);
        Play.Do("next");
        NPCControl boy = Play.Spawn(gm, "boy");
        Play.Run(0.1f);
        // Sending him to the shelves and waiting until his reading spot's collider is enabled
        // gives a known spot to check later.
        boy.npcState = NPCControl.StateBehaviour.BookShelf;
        Play.Until(() => boy.readingPoint != null && boy.readingPoint.collider.enabled, 20);
        GameObject spot = boy.readingPoint;
        boy.StartCoroutine(boy.CallPlayer());
        Play.Until(() => boy.npcState == NPCControl.StateBehaviour.AskBook, 5);
        // Mood 0 while he is asking makes him give up. Half a second later he must be walking out,
        // and his spot must be back in shelfStandPoint exactly once, not added twice.
        Play.SetField(boy, "characterMood", 0f);
        Play.Run(0.5f);
        Assert.Equal(NPCControl.StateBehaviour.WalkOut, boy.npcState);
        Assert.Single(gm.shelfStandPoint, spot);
    }

    [Fact]
    public void TheFifthCustomerInTheInfoQueueWaitsInTheFifthSlot()
    {
        GameManager gm = Play.StartDay(2);
        Play.Do("next");
        // Spawns up to six customers and stops as soon as five are queued. Each is sent to the
        // info desk and awaited in the queue before the next spawns, so queue order follows spawn
        // order.
        for (int i = 0; i < 6 && gm.queueAsking.Count < 5; i++)
        {
            NPCControl c = Play.Spawn(gm, "boy");
            Play.Run(0.1f);
            c.npcState = NPCControl.StateBehaviour.AskInfo;
            Play.Until(() => gm.queueAsking.Contains(c.gameObject), 20);
        }
        Play.Run(3);
        Assert.Equal(5, gm.queueAsking.Count);
        NPCControl fifth = (NPCControl)gm.queueAsking[4].GetComponent(typeof(NPCControl));
        Assert.Equal(NPCControl.StateBehaviour.AskInfo, fifth.npcState);
        // The fifth queued customer, queueAsking[4], must still be asking and stand within 0.01 of
        // the fifth slot, infoStandPoint[4].
        Assert.True((gm.infoStandPoint[4].transform.position - fifth.transform.position).magnitude < 0.01f);
    }

    [Fact]
    public void ACustomerIsProtectedForEachServingNotOnlyTheFirst()
    {
        GameManager gm = Play.StartDay(2);
        Play.Do("next");
        NPCControl boy = Play.Spawn(gm, "boy");
        for (int serving = 0; serving < 2; serving++)
        {
            // Each pass marks the boy as being served. He must still be protected after 1 second
            // and released by 2.5 seconds; the second pass shows the timer starts again for a
            // later serving.
            boy.isClearing = true;
            Play.Run(1);
            Assert.True(boy.isClearing);
            Play.Run(1.5f);
            Assert.False(boy.isClearing);
        }
    }

    [Fact]
    public void AThiefTakesAFifthOfTheMoneyTargetAfterAMinute()
    {
        GameManager gm = Play.StartDay(2);
        Play.Do("next");
        // Forces the thief event on and sets money to 500. The theft is awaited as the dialog that
        // opens, and 63 minus the time left, read as time played, must then be between 60 and 61.
        Play.SetField(gm, "haveTheifEvent", true);
        gm.totalMoney = 500;
        Play.Until(() => Play.DialogOpen, 70);
        Assert.InRange(63 - gm.GetTime(), 60f, 61f);
        // 152 coins are taken from 500, leaving 348, and 0.1 seconds later the dialog text names
        // the same amount.
        Assert.Equal(500 - 152, gm.totalMoney);
        Play.Run(0.1f);
        Assert.Contains("took 152 coins", Play.Label("DialogText"));
    }

    [Fact]
    public void OwnedStoreItemsAreInTheDayWithTheirIntroOnceThenTheDailyDialog()
    {
        GameManager gm = Play.StartDay(2, data =>
        {
            foreach (StoreAccessories item in data.shopProfile.storeAccessories.Where(a => a.id == "camera" || a.id == "musicbox"))
                item.HasItem = 1;
        });
        // Owning the camera and music box before the day must enable cameraObj and audioObj and
        // count one happy item.
        Assert.True(gm.haveCamera && gm.cameraObj.active && gm.audioObj.active);
        Assert.Equal(1, gm.countItemHappy);
        var seen = new List<string>();
        // Twenty rounds of next collect each dialog as it shows: the camera intro, then the music
        // box intro, then the day's own dialog day2-, each once.
        for (int i = 0; i < 20; i++)
        {
            if (Play.DialogOpen) seen.Add(Play.Script<GuiGameControl>("UI_Game_Root").dialogID);
            Play.Do("next");
            Play.Run(0.5f);
        }
        Assert.Equal(new[] { "camera", "musicbox", "day2-" }, seen);
        // Every owned store item must end up marked as having had its intro.
        Assert.True(Play.Data.shopProfile.storeAccessories.Where(a => a.HasItem == 1).All(a => a.HasTutorial == 1));
    }

    [Fact]
    public void TheTutorialDayOpensItsDialogsInOrderAndStopsTimeWhileTheyShow()
    {
        GameManager gm = Play.StartDay(1);
        GuiGameControl gui = Play.Script<GuiGameControl>("UI_Game_Root");
        var seen = new List<string>();
        // Loops at most 120 times while the tutorial runs or a dialog is open. With a dialog up it
        // checks that time is stopped; otherwise Bot.Serve plays half a second.
        for (int i = 0; i < 120 && (gm.haveTutorial || Play.DialogOpen); i++)
        {
            if (Play.DialogOpen)
            {
                Play.Run(0.1f);
                if (!seen.Contains(gui.dialogID)) seen.Add(gui.dialogID);
                // With timeScale at 0, across a further second the first customer must not move
                // and the portrait must keep the same material.
                Assert.Equal(0f, Time.timeScale);
                Vector3 boy = Play.Customers[0].transform.position;
                Material portrait = gui.characterImg.material;
                Play.Run(1);
                Assert.Equal(boy, Play.Customers[0].transform.position);
                Assert.Same(portrait, gui.characterImg.material);
                // The portrait must belong to the entry being shown, id dialogID plus
                // (countingDialog + 1). With dialogID tutorial1-1- and countingDialog 0, that is
                // tutorial1-1-1, whose NPC must equal the texture's name.
                Assert.Equal(Play.Data.dialogConfig.dialog.Single(d => d.id == gui.dialogID + (gui.countingDialog + 1)).NPC, portrait.mainTexture.name);
                string line = Play.Label("DialogText");
                Play.Do("press ButtonNextDialog");
                // Pressing next must either close the dialog or change its text.
                Assert.True(!Play.DialogOpen || line != Play.Label("DialogText"));
            }
            else Bot.Serve(0.5f);
        }
        // Exactly seven dialogs must have shown, tutorial1-1- through tutorial1-7-, in that order.
        Assert.Equal(Enumerable.Range(1, 7).Select(n => "tutorial1-" + n + "-"), seen);
        Assert.InRange(gm.GetTime(), 59.5f, 60f);
    }

    [Fact]
    public void TappingTheFloorWalksTidaThereAndMarksTheSpot()
    {
        Play.StartDay(2);
        Play.Do("next");
        // Tapping floor point x 3, z -5 puts TouchMarker there, scaled above 1. Three seconds
        // later Tida stands on the spot and the marker's colour has faded to alpha 0 or below.
        Play.Do("tap 3 -5");
        Transform marker = GameObject.Find("TouchMarker").transform;
        Assert.True((new Vector3(3, 0, -5) - marker.position).magnitude < 0.01f);
        Assert.True(marker.localScale.x > 1);
        Play.Run(3);
        Assert.True((new Vector3(3, 0, -5) - GameObject.Find("Tida").transform.position).magnitude < 0.01f);
        Assert.True(Play.Script<ActiveTouchScreen>("TouchMarker").mat.color.a <= 0f);
    }

    [Fact]
    public void ServingTimesAndPayFollowStatsLevelsEquipmentAndStoreItems()
    {
        // Sets stats Serve 3, Solve 2, Money 5 and Speed 2, gives 130 hearts, equips Body2 and
        // owns the scanner, toy and computer. The service times, speed 6, cashier animation speed
        // 2 and money bonus 0.2 asserted below are what these must produce.
        GameManager gm = Play.StartDay(2, data =>
        {
            Profile p = data.player.profile[0];
            p.Serve = 3; p.Solve = 2; p.Money = 5; p.Speed = 2;
            data.shopProfile.myHappy = 130;
            data.shopProfile.equipments.Single(e => e.id == "Body2").Status = 1;
            foreach (StoreAccessories item in data.shopProfile.storeAccessories.Where(a => a.id == "scanner" || a.id == "toy" || a.id == "computer"))
                item.HasItem = 1;
        });
        PlayerControl tida = Play.Script<PlayerControl>("Tida");
        Assert.Equal(0.55f, tida.timeClearCounter, 3);
        Assert.Equal(0.55f, tida.timeClearAskInfo, 3);
        Assert.Equal(1.1f, tida.timeClearShelf, 3);
        Assert.Equal(1.35f, tida.timeClearCrying, 3);
        Assert.Equal(2.7f, tida.timeClearSitting, 3);
        Assert.Equal(6f, tida.charSetting.Speed);
        Assert.Equal(2f, GameObject.Find("Cashier").animation["Cashier"].speed);
        Assert.Equal(0.2f, gm.bonusMoneyEffect, 3);
        Play.Run(0.1f);
        // After 0.1 seconds the worn Body2 mesh must be bound to Tida's own Hips bone, and Tida's
        // material must carry her first texture.
        SkinnedMeshRenderer body = GameObject.Find("Body2(Clone)").GetComponent<SkinnedMeshRenderer>();
        Assert.Same(GameObject.Find("Tida").transform.FindChild("Hips"), body.bones[0]);
        Assert.Same(tida.tidaTex[0], tida.tidaMat.mainTexture);

        // Ten rounds of next with half a second each are played before a customer is spawned.
        for (int i = 0; i < 10; i++) { Play.Do("next"); Play.Run(0.5f); }
        NPCControl boy = Play.Spawn(gm, "boy");
        Play.Run(0.1f);
        // Fixing both the minimum and the maximum pay at 100 removes randomness. With
        // bonusMoneyEffect 0.2 the pay becomes 100 + 20 = 120, shown as "+120" floating text that
        // must be gone after 2.1 seconds.
        Play.SetField(boy, "clearMinMoney", 100);
        Play.SetField(boy, "clearMaxMoney", 100);
        boy.AddPointAndMoney();
        Assert.Equal(120, gm.totalMoney);
        Assert.Equal("+120", GameObject.Find("MoneyText(Clone)").GetComponent<TextMesh>().text);
        Play.Run(2.1f);
        Assert.Null(GameObject.Find("MoneyText(Clone)"));
    }

    [Fact]
    public void DoorsOpenForACustomerAndCloseLaterAndHeartsHideWhilePaused()
    {
        GameManager gm = Play.StartDay(2);
        Play.Do("next");
        Animation door = GameObject.Find("Door1").animation;
        DoorSensor sensor = Play.Script<DoorSensor>("Sensor");
        // Waits for the door to be closed first, so the opening seen next comes from the spawned
        // boy.
        Play.Until(() => !Play.Field<bool>(sensor, "doorOpen"), 10);
        NPCControl boy = Play.Spawn(gm, "boy");
        Play.Until(() => Play.Field<bool>(sensor, "doorOpen"), 10);
        Assert.Equal("Door1Open", door.current);
        Play.Until(() => boy.tag == "NPC", 10);
        Play.Run(0.5f);
        Assert.True(boy.heart.guiTexture.enabled);
        // Once the boy is tagged NPC and half a second has passed, the heart's pixelInset x and y
        // must match the screen point 0.5 units above him.
        Vector3 above = Camera.main.WorldToScreenPoint(boy.transform.position + new Vector3(0, 0.5f, 0));
        Assert.Equal((above.x, above.y), (boy.heart.guiTexture.pixelInset.x, boy.heart.guiTexture.pixelInset.y));
        // Pausing hides the heart at once; after resuming it shows again within 0.1 seconds. Once
        // the sensor reports closed, the door plays Door1Close.
        Play.Do("press ButtonPause");
        Assert.False(boy.heart.guiTexture.enabled);
        Play.Do("press ButtonResume");
        Play.Run(0.1f);
        Assert.True(boy.heart.guiTexture.enabled);
        Play.Until(() => !Play.Field<bool>(sensor, "doorOpen"), 5);
        Assert.Equal("Door1Close", door.current);
    }
}
