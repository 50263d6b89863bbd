/*
 * Drives MainUI's upgrade, skill, gear, shop and quest lists with the same clicks a player makes,
 * then checks the records, labels and popups that follow. xUnit builds a new instance for each
 * test, so the constructor gives every test a freshly started game with the stage stopped. With
 * the stage stopped, wealth changes only through Give and the lists' own prices and rewards.
 * ClickRow presses a row's button through Program.Click, the path a tap takes, rather than calling
 * the row's handler. Seconds and Frames advance the loop wherever a popup opens or closes or a row
 * has to refresh.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// MainUI's lists, a tab opened and a row's button clicked as a player does.
public class ListTests : GameTest
{
    public ListTests()
    {
        StartGame();
        StageManager.Instance.StopStage();                           // no hunt: the wealth moves only by the lists
    }

    /// <summary>
    /// Looks the row up again by title on every call, so it acts on whichever tab is open at that
    /// moment.
    /// </summary>
    void ClickRow(string title) { Program.Click(Row(title).haBtn.button); }

    static bool Enabled(HAObject row) { return row.haBtn.button.isEnabled; }

    /// <summary>
    /// FindObjectOfType returns only active objects, so this is null once the loading overlay has
    /// gone.
    /// </summary>
    static Loading Overlay() { return Object.FindObjectOfType<Loading>(); }

    [Fact]
    public void AStatUpgradeIsEnabledWhenAffordableAndSpendsRaisesAndRefreshes()
    {
        // A fresh record holds no meat, so the first Attack level cannot be bought yet. The zero
        // meat left after the click shows that 30 is exactly its price.
        Assert.False(Enabled(Row("Attack")));
        Give(30, 0, 0);
        Assert.True(Enabled(Row("Attack")));
        ClickRow("Attack");
        Assert.Equal(0, UserRecord.wealthRecord.meet);
        // Levels start at 1, so one purchase makes 2. Both the level label and the meat label
        // refresh straight after the click.
        Assert.Equal(2, UserRecord.hunterRecord.attackLv);
        Assert.Equal("2", Row("Attack").lvLabel.text);
        Assert.Equal("0", scene.mainUI.userInfoUI.meatLabel.text);

        Give(1000, 0, 0);
        ClickRow("Health");                                          // the hp gauge follows the new maximum
        Assert.Equal(2, UserRecord.hunterRecord.healthLv);
        Assert.True(scene.wallUI.hunter.gauge.fillAmount < 1f);

        // Each tab lists its own hunter. The same title under JeffTab raises jeffRecord and leaves
        // hunterRecord at level 2.
        Click("JeffTab");
        ClickRow("Attack");
        Assert.Equal(2, UserRecord.jeffRecord.attackLv);
        Assert.Equal(2, UserRecord.hunterRecord.attackLv);
    }

    [Fact]
    public void AnUpgradeAtItsBuyLimitIsLockedAndRefused()
    {
        // This is set on the record directly, skipping the list. The tab click then makes the row
        // redraw at its limit.
        UserRecord.hunterRecord.attackLv = 100;
        Give(100000, 0, 0);
        Click("HunterTab");
        HAObject row = Row("Attack");
        Assert.False(Enabled(row));
        Assert.Equal(LangPack.Get("lock_max"), row.haBtn.lockLabel.text);
        // Calls the handler directly, going past the disabled button, to show that the handler
        // also refuses: neither the level nor the meat moves.
        row.OnClickUpgrade();
        Assert.Equal(100, UserRecord.hunterRecord.attackLv);
        Assert.Equal(100000, UserRecord.wealthRecord.meet);
    }

    [Fact]
    public void SkillsRaiseTheirLevelsUntilALevelWaitsForItsStage()
    {
        Give(10000, 10000, 0);
        Click("SkillTab");
        ClickRow("Weapon Skill");
        Assert.Equal(2, UserRecord.inventoryRecord.weaponSkillLv);
        // Weapon skill level 2 unlocks weapon 2. The gear test needs this before it can buy Bone
        // Bow.
        Assert.True(UserRecord.isLockOffWeapon(2));
        ClickRow("Weapon Skill");
        ClickRow("Weapon Skill");                                    // levels from 3 wait for stage 11
        // The click on the level just above is refused, so the level stays at 3.
        Assert.Equal(3, UserRecord.inventoryRecord.weaponSkillLv);
        Assert.False(Enabled(Row("Weapon Skill")));
        Assert.Equal(string.Format(LangPack.Get("lock_stage"), 11), Row("Weapon Skill").haBtn.lockLabel.text);

        UserRecord.huntingRecord.maxStageLv = 11;
        Frames(2);                                                   // the row re-checks its lock
        Assert.True(Enabled(Row("Weapon Skill")));
        ClickRow("Weapon Skill");
        Assert.Equal(4, UserRecord.inventoryRecord.weaponSkillLv);

        ClickRow("Wall Skill");
        // One Wall Skill level raises the wall's full HP from 1000 to 1100. The current HP stays
        // at 1000, as the label shows.
        Assert.Equal(1100, scene.wallUI.wall.GetFullHP());
        Assert.Equal("1000 / 1100", scene.wallUI.wall.hpLabel.text);
        UserRecord.inventoryRecord.wallSkillLv = 85;                 // levels 81-90 raise the tenth wall
        // Setting the level on the record does not redraw the wall, so UpdateInfo is called by
        // hand.
        scene.wallUI.wall.UpdateInfo();
        Assert.Equal("wall_10", scene.wallUI.wall.wallTexture.mainTexture.name);
    }

    [Fact]
    public void GearIsBoughtInTurnThenEquippedOnTheHunterWhoseTabIsOpen()
    {
        Give(100000, 100000, 100);
        Assert.True(Row("Hunting Rifle").lockPanel.activeSelf);      // neither it nor the one before is owned
        ClickRow("Bone Bow");                                        // locked by the weapon skill: refused
        // Weapon 1, the default, stays equipped.
        Assert.Equal(1, UserRecord.hunterRecord.GetEquipWeapon().weaponID);

        Click("SkillTab");
        ClickRow("Weapon Skill");
        Click("HunterTab");
        ClickRow("Bone Bow");
        // Both costs came out of meat: 100 for the weapon skill level, then 300 for Bone Bow.
        Assert.Equal(100000 - 100 - 300, UserRecord.wealthRecord.meet);
        Assert.Equal(2, UserRecord.hunterRecord.GetEquipWeapon().weaponID);
        // Owning Bone Bow lifts the lock from the next weapon in line.
        Assert.False(Row("Hunting Rifle").lockPanel.activeSelf);
        // The hunter's Spine skeleton shows the equipped weapon as the attachment in its weapon
        // slot.
        SkeletonAnimation bow = scene.wallUI.hunter.GetComponentsInChildren<SkeletonAnimation>().First(s => s.name.StartsWith("hunter_bow"));
        Assert.Equal("bow_2", bow.skeleton.FindSlot("weapon").Attachment.Name);

        ClickRow("Wooden Bow");                                      // owned: equipped again for free
        Assert.Equal(1, UserRecord.hunterRecord.GetEquipWeapon().weaponID);
        Assert.Equal(100000 - 100 - 300, UserRecord.wealthRecord.meet);
        // Clicks made under the hunter tab leave Jeff's equipment untouched.
        Assert.Equal(1, UserRecord.jeffRecord.GetEquipWeapon().weaponID);

        Click("JeffTab");
        // This equips on jeffRecord because JeffTab is open. The hunter keeps weapon 1.
        ClickRow("Bone Bow");
        Assert.Equal(2, UserRecord.jeffRecord.GetEquipWeapon().weaponID);
        Assert.Equal(1, UserRecord.hunterRecord.GetEquipWeapon().weaponID);
    }

    /// <summary>
    /// The 0.4 s wait lets the popup finish opening before any of its buttons are clicked.
    /// </summary>
    void OpenTimeMachine()
    {
        ClickRow("Time Machine");
        Seconds(0.4f);
    }

    /// <summary>
    /// Single throws unless exactly one popup is open, so this also checks that nothing else is
    /// stacked on top.
    /// </summary>
    static string TimeMachineStage() { return ((TimeMachinePopup)PopupUI.popupStack.Single()).stageLabel.text; }

    [Fact]
    public void TheTimeMachineMovesToTheChosenStageAndCancelKeepsTheStage()
    {
        UserRecord.huntingRecord.stageLv = 12;
        UserRecord.huntingRecord.huntingPoint = 3;
        Click("SkillTab");
        OpenTimeMachine();
        Click("StageDownButton");
        // Cancel drops the chosen stage: stageLv and huntingPoint stay at 12 and 3.
        Click("CancelButton");
        Seconds(0.4f);
        Assert.Empty(PopupUI.popupStack);
        Assert.Equal(12, UserRecord.huntingRecord.stageLv);
        Assert.Equal(3, UserRecord.huntingRecord.huntingPoint);

        OpenTimeMachine();
        // The popup opens at the current stage.
        Assert.Equal("12", TimeMachineStage());
        Click("StageDownButton");
        Click("StageDownButton");
        // Stage 12 stepped down twice is 10. Moving there resets huntingPoint to 0 and shows the
        // stage banner.
        Click("OKButton");
        Assert.NotEmpty(Playing("timemachine"));
        Assert.Equal(10, UserRecord.huntingRecord.stageLv);
        Assert.Equal(0, UserRecord.huntingRecord.huntingPoint);
        Assert.Equal("STAGE 10", scene.mainUI.screenEffect.stageLabel.text);
        // The 5.3 s wait covers the timemachine effect, after which the popup is closed and the
        // stage is running.
        Seconds(5.3f);
        Assert.Empty(PopupUI.popupStack);
        Assert.True(StageManager.Instance.boss.isActive);            // stage 10's monster: its boss
        // Restart shows that the move to stage 10 was saved.
        Restart();
        Assert.Equal(10, UserRecord.huntingRecord.stageLv);
    }

    [Fact]
    public void TheTimeMachineStepsOnlyBetweenStageOneAndTheHighestStageReached()
    {
        UserRecord.huntingRecord.stageLv = 3;                        // the setter raises maxStageLv to 3
        UserRecord.huntingRecord.stageLv = 2;
        Click("SkillTab");
        OpenTimeMachine();
        // Starting from 2, three ups stop at 3, the highest stage reached. The refused step plays
        // btn_fail.
        for (int i = 0; i < 3; i++) Click("StageUpButton");
        Assert.Equal("3", TimeMachineStage());
        Assert.NotEmpty(Playing("btn_fail"));
        // Four downs from 3 stop at 1.
        for (int i = 0; i < 4; i++) Click("StageDownButton");
        Assert.Equal("1", TimeMachineStage());
    }

    [Fact]
    public void AStorePurchaseAnswersUnpaidAndGivesNothingUnlessTheStoreSaysPaid()
    {
        Click("ShopTab");
        // Without a paid answer from the store, the purchase gives nothing and the row stays
        // usable.
        ClickRow("Sack of Gold");
        Assert.NotNull(Overlay());                                   // the loading overlay shows and goes
        Seconds(0.5f);
        Assert.Null(Overlay());
        Assert.Equal(0, UserRecord.wealthRecord.gold);
        Assert.True(Enabled(Row("Sack of Gold")));

        ClickRow("Booster");
        Assert.False(UM_InAppPurchaseManager.instance.IsProductPurchased("inapp_buster"));

        // On Android, the next purchase is answered as paid by the test hook.
        Application.platform = RuntimePlatform.Android;
        UM_InAppPurchaseManager.TestAnswerNextPurchasePaid();
        ClickRow("Plate of Meat");
        // A paid Plate of Meat gives 5000 meat.
        Assert.Equal(5000, UserRecord.wealthRecord.meet);
    }

    [Fact]
    public void BillingAcceptsOnlyAPaidAnswerWithItsOwnPayloadAndOrder()
    {
        bool paid = true;
        // paid starts as true, so False here proves the callback really reported unpaid.
        BillingManager.BuyItem("inapp_gold_10000", (ok, receipt) => paid = ok);
        Assert.False(paid);

        Application.platform = RuntimePlatform.Android;
        UM_InAppPurchaseManager.TestAnswerNextPurchasePaid("not-a-google-order");
        BillingManager.BuyItem("inapp_gold_10000", (ok, receipt) => paid = ok);
        Assert.False(paid);                                          // an order id the store never issues

        // The default paid answer carries an order id that BillingManager accepts. Its receipt is
        // handed to the callback.
        UM_InAppPurchaseManager.TestAnswerNextPurchasePaid();
        string order = null;
        BillingManager.BuyItem("inapp_gold_10000", (ok, receipt) => { paid = ok; order = receipt; });
        Assert.True(paid);
        Assert.Contains("GPA", order);
    }

    [Fact]
    public void TheFreeVideoGivesAGodStoneOnlyWhenAnAdIsReadyAndWatched()
    {
        Click("ShopTab");
        // When no ad is ready, nothing is given and the hunter popup says so.
        ClickRow("Free God Stone");
        Assert.Equal(0, UserRecord.wealthRecord.godStone);
        Assert.Equal(LangPack.Get("ads_not_ready"), scene.wallUI.messageUI.hunterPopup.textLabel.text);

        Advertisement.TestSetReady(true);
        // A skipped ad pays nothing. Only a Finished ad gives one god stone and counts one ad
        // shown.
        Advertisement.TestSetResult(ShowResult.Skipped);
        ClickRow("Free God Stone");
        Assert.Equal(0, UserRecord.wealthRecord.godStone);
        Advertisement.TestSetResult(ShowResult.Finished);
        ClickRow("Free God Stone");
        Assert.Equal(1, UserRecord.wealthRecord.godStone);
        Assert.Equal(1, UserRecord.huntingRecord.adShowCount);
    }

    [Fact]
    public void GoldIsExchangedForGodStonesOnlyWhenThereIsEnough()
    {
        Click("ShopTab");
        Give(0, 999, 0);
        // 999 gold is one short, so the trade is refused and the gold kept. With 1000, the trade
        // spends all of it for exactly one stone.
        ClickRow("God Stone Trade");
        Assert.Equal(999, UserRecord.wealthRecord.gold);
        Assert.Equal(0, UserRecord.wealthRecord.godStone);
        Give(0, 1, 0);
        ClickRow("God Stone Trade");
        Assert.Equal(0, UserRecord.wealthRecord.gold);
        Assert.Equal(1, UserRecord.wealthRecord.godStone);
    }

    [Fact]
    public void AQuestRowTracksItsGoalAndIsClaimedTierByTierToComplete()
    {
        Click("QuestTab");
        HAObject row = Row("Boar Hunter");
        Assert.Equal("0 / 10", row.sliderLabel.text);
        Assert.False(Enabled(row));
        for (int i = 0; i < 10; i++) UserRecord.huntingRecord.IncreaseHuntingCount(1);
        Frames(1);                                                   // the row follows the count
        Assert.Equal("10 / 10", row.sliderLabel.text);
        Assert.True(Enabled(row));

        // Claiming the first tier pays 50 meat and moves the row to level 2 with a goal of 50. The
        // count of 10 carries over.
        ClickRow("Boar Hunter");
        Assert.Equal(50, UserRecord.wealthRecord.meet);
        Assert.Equal("2", row.lvLabel.text);
        Assert.Equal("10 / 50", row.sliderLabel.text);
        Assert.Equal(1, UserRecord.huntingRecord.questClearCount);

        // 190 more makes a count of 200. Each click claims only one tier, paying 200 and then 500
        // meat, after which the row reads Complete.
        for (int i = 0; i < 190; i++) UserRecord.huntingRecord.IncreaseHuntingCount(1);
        Frames(1);
        ClickRow("Boar Hunter");
        ClickRow("Boar Hunter");
        Assert.Equal("Complete", row.sliderLabel.text);
        Assert.False(Enabled(row));
        Assert.Equal(50 + 200 + 500, UserRecord.wealthRecord.meet);
    }

    [Fact]
    public void EachQuestTypeCountsItsOwnProgress()
    {
        // Each row takes its numerator from its own source. Progress past the goal is shown as it
        // is, for example 150 / 100.
        Give(150, 250, 0);
        UserRecord.hunterRecord.attackLv = 3;
        UserRecord.huntingRecord.IncreaseHuntingCount(101);
        UserRecord.huntingRecord.maxStageLv = 7;
        UserRecord.huntingRecord.adShowCount = 1;
        for (int i = 0; i < 4; i++) UserRecord.huntingRecord.IncreaseHuntingCount(1);
        Click("QuestTab");
        // Hunting counts are kept per kind. The kind-101 hunt counts for Boss Hunter, not Boar
        // Hunter, so Boar Hunter shows only the four kind-1 hunts.
        Assert.Equal("4 / 10", Row("Boar Hunter").sliderLabel.text);
        Assert.Equal("150 / 100", Row("Meat Collector").sliderLabel.text);
        Assert.Equal("250 / 100", Row("Gold Collector").sliderLabel.text);
        Assert.Equal(UserRecord.hunterRecord.totalLv + " / 5", Row("Growing Up").sliderLabel.text);
        Assert.Equal("1 / 1", Row("Boss Hunter").sliderLabel.text);
        Assert.Equal("7 / 10", Row("Stage Breaker").sliderLabel.text);
        Assert.Equal("0 / 3", Row("Quest Master").sliderLabel.text);
        Assert.Equal("1 / 1", Row("Ad Watcher").sliderLabel.text);
    }
}
