/*
 * Plays the hunt the way a player would: the booted scene is started, touches go through
 * Program.Touch, and time passes through Frames and Seconds, where Seconds runs 30 frames for each
 * second and rounds up. Helpers spawn monsters through the stage's respawn path, bring on a boss
 * by moving to stage 10, and wait for conditions in loops capped by a frame count. When a wait
 * runs out, a later assertion fails instead of the test hanging. To reach a situation quickly,
 * some tests write game state directly: hp, hunting points, stage level, and the private
 * respawnCount through reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The hunt, through the host's scene and the frame loop, as a player plays it.
public class HuntTests : GameTest
{
    /// <summary>
    /// Monster table ids that these tests spawn or look for; the flamingo row's id is -1.
    /// </summary>
    const int Boar = 1, Bear = 3, Squirrel = 0, Flamingo = -1;

    /// <summary>
    /// Read through the scene on every use, so they always follow the scene that is currently
    /// loaded.
    /// </summary>
    HunterObject hunter { get { return scene.wallUI.hunter; } }
    HunterObject jeff { get { return scene.wallUI.jeff; } }
    WallObject wall { get { return scene.wallUI.wall; } }

    // a monster that has walked into the field, under the crosshair's reach
    static MonsterObject InField(int monsterID, StageData.AppearGroup group)
    {
        MonsterObject m = Spawn(monsterID, group);
        // Waits at most 300 frames (10 s) for the monster to come down to y 2; if it never does,
        // it is returned wherever it has got to.
        for (int i = 0; i < 30 * 10 && m.transform.position.y > 2f; i++) Frames(1);
        return m;
    }

    // the stage moves to 10: after the white screen and the respawn timer the boss is on the field
    static MonsterObject Boss()
    {
        // 5.3 s is 159 frames, enough for the white screen and the respawn timer that the comment
        // above describes.
        GameSystem.Instance.MoveStage(10);
        Seconds(5.3f);
        return StageManager.Instance.boss;
    }

    static void UntilBossTime(MonsterObject boss)
    {
        // Waits at most 600 frames (20 s) for the boss's timed phase to begin.
        for (int i = 0; i < 30 * 20 && !boss.isStartBossTime; i++) Frames(1);
    }

    // a monster too tough to die while it walks
    static MonsterObject Walker(StageData.AppearGroup group)
    {
        MonsterObject m = Spawn(Boar, group);
        // maxHp is raised along with hp, so the walker also counts as unhurt.
        m.hp = m.maxHp = 1e9;
        return m;
    }

    [Fact]
    public void MonstersSpawnOnTheTimerAndWalkTheirLinesIdlingNowAndThenUntilTheyRunAway()
    {
        StartGame();
        Seconds(3.1f);
        Assert.NotEmpty(Monsters());

        // The groups are cast from i % 5, so the ten walkers cover group values 0 to 4 twice each.
        List<MonsterObject> walkers = Enumerable.Range(0, 10).Select(i => Walker((StageData.AppearGroup)(i % 5))).ToList();
        Vector3 start = walkers[0].transform.position;
        HashSet<FSM_STATE> seen = new HashSet<FSM_STATE>();
        HashSet<MonsterObject> gone = new HashSet<MonsterObject>();    // a pooled walker may come back as a new monster
        // Runs at most 2700 frames (90 s), or stops once every walker has left.
        for (int i = 0; i < 30 * 90 && gone.Count < walkers.Count; i++)
        {
            Frames(1);
            foreach (MonsterObject w in walkers.Where(w => !gone.Contains(w)))
                if (w.isActive) seen.Add(w.currentState); else gone.Add(w);
            // After 31 frames the first walker has moved down the screen from where it spawned.
            if (i == 30) Assert.True(walkers[0].transform.position.y < start.y);
        }
        Assert.Equal(walkers.Count, gone.Count);
        Assert.Contains(FSM_STATE.FSM_STATE_ID_IDLE, seen);
        Assert.Contains(FSM_STATE.FSM_STATE_ID_MOVE, seen);
    }

    [Fact]
    public void TheSquirrelAndTheFlamingoComeOnTheirRespawnCounts()
    {
        StartGame();
        // respawnCount is private, so the test reaches it through reflection.
        FieldInfo count = typeof(StageManager).GetField("respawnCount", BindingFlags.NonPublic | BindingFlags.Instance);
        bool Comes(int id)
        {
            // Frames(1) sits in the loop's increment, so each check runs before the next frame;
            // the limit is 1200 frames (40 s).
            for (int i = 0; i < 30 * 40; i++, Frames(1))
                if (Monsters().Any(m => m.monsterData.monsterID == id)) return true;
            return false;
        }
        count.SetValue(StageManager.Instance, 199);                 // the 200th respawn brings the squirrel (stage <= 400)
        Assert.True(Comes(Squirrel));
        count.SetValue(StageManager.Instance, 299);                 // the 300th brings flamingos (stage <= 200)
        Assert.True(Comes(Flamingo));
    }

    [Fact]
    public void ATouchAimsAndReleasingOverAMonsterFiresAtIt()
    {
        StartGame();
        jeff.SetFixed(true);                                         // jeff is busy: only the hunter shoots
        MonsterObject bear = InField(Bear, StageData.AppearGroup.Group_C);
        Vector3 p = scene.ingameCamera.WorldToScreenPoint(bear.transform.position);

        // Pressing only aims: the aim overlay under animController turns on and the hunter goes to
        // READY.
        Program.Touch(TouchPhase.Began, p.x, p.y);
        Frames(2);
        Assert.True(scene.animController.cachedAnimTransform.gameObject.activeSelf);
        Assert.Equal(FSM_STATE.FSM_STATE_ID_READY, hunter.currentState);

        Program.Touch(TouchPhase.Ended, p.x, p.y);
        Frames(2);
        Assert.False(scene.animController.cachedAnimTransform.gameObject.activeSelf);
        // A plain hit costs 15 and a critical 22.5, and both fall inside the 15 to 23 band.
        Assert.InRange(bear.hp, bear.maxHp - 23, bear.maxHp - 15);      // 10 + 5 of the bow, x1.5 on a critical
        // A precision of 0 compares the two values rounded to whole numbers.
        Assert.Equal(hunter.hunterRecord.GetTotalHealth() - 10, hunter.hp, 0);   // the bow's rebound
        Assert.Equal(FSM_STATE.FSM_STATE_ID_ATTACK, hunter.currentState);
        // 1.2 s (36 frames) after the shot the hunter is idle again.
        Seconds(1.2f);
        Assert.Equal(FSM_STATE.FSM_STATE_ID_IDLE, hunter.currentState);
    }

    [Fact]
    public void ReboundTiresTheHunterWhoCannotAimUntilHeHasRecovered()
    {
        StartGame();
        MonsterObject bear = InField(Bear, StageData.AppearGroup.Group_C);
        bear.hp = bear.maxHp = 1e9;
        // 5 hp is below the bow's 10 rebound, so a single shot tires him.
        hunter.hp = 5;
        TapOn(bear);
        Seconds(1.2f);
        Assert.True(hunter.isTired);
        Assert.True(hunter.tiredIcon.activeSelf);
        Assert.Equal(FSM_STATE.FSM_STATE_ID_TIRED, hunter.currentState);

        Vector3 p = scene.ingameCamera.WorldToScreenPoint(bear.transform.position);
        Program.Touch(TouchPhase.Began, p.x, p.y);
        // Checked right after the press: a tired hunter gets no aim overlay.
        Assert.False(scene.animController.cachedAnimTransform.gameObject.activeSelf);
        Program.Touch(TouchPhase.Ended, p.x, p.y);
        Frames(2);
        Assert.Equal(FSM_STATE.FSM_STATE_ID_TIRED, hunter.currentState);   // no shot

        // Waits a full refill at the recovery rate plus one second; with health 100 and recovery
        // 10, say, that is 11 s.
        Seconds(hunter.hunterRecord.GetTotalHealth() / (float)hunter.hunterRecord.GetTotalRecovery() + 1f);
        Assert.False(hunter.isTired);
        Assert.Equal(FSM_STATE.FSM_STATE_ID_IDLE, hunter.currentState);
    }

    [Fact]
    public void JeffShootsTheHurtMonsterFirstElseTheWeakestInSight()
    {
        StartGame();
        MonsterObject bear = Spawn(Bear, StageData.AppearGroup.Group_B);
        MonsterObject boar = Spawn(Boar, StageData.AppearGroup.Group_D);
        // A single point of damage is enough to make the bear the hurt monster.
        bear.OnDamage(1, false, bear.transform.position);
        Assert.Same(bear, ObjectManager.Instance.GetAttackTarget());     // the hurt one, though the boar is weaker

        double jeffHp = jeff.hp;
        // One attack delay plus 0.2 s gives Jeff time for a single shot, and his own hp falls with
        // it.
        Seconds(jeff.hunterRecord.GetAttackDelayTime() + 0.2f);
        Assert.True(bear.hp < bear.maxHp - 1);
        Assert.True(jeff.hp < jeffHp);

        // The first bear is killed and a fresh, unhurt bear is added, so no hurt monster is left
        // and the boar is picked as the weakest.
        bear.OnDamage(1000, false, bear.transform.position);
        Spawn(Bear, StageData.AppearGroup.Group_C);
        Assert.Same(boar, ObjectManager.Instance.GetAttackTarget());     // then the weakest in sight
    }

    [Fact]
    public void AKillDropsLootThatTheHudShowsAndTheBoosterDoublesOnlyWhenBought()
    {
        StartGame();
        StageManager.Instance.StopStage();                           // no new monster reuses the pooled one
        MonsterObject boar = null;
        // Spawns a boar, kills it, and returns the meat gained from that kill.
        long Kill()
        {
            long meat = UserRecord.wealthRecord.meet;
            boar = Spawn(Boar);
            boar.OnDamage(1000, false, boar.transform.position);
            return UserRecord.wealthRecord.meet - meat;
        }
        // The boar's meat drop at level 1, the base that the expected gains are multiples of.
        long drop = MonsterTable.GetMonsterData(Boar).GetDropMeet(1);
        Assert.Contains(Kill(), new[] { drop, 2 * drop });             // lucky doubles
        Assert.Equal(1, UserRecord.huntingRecord.huntingPoint);
        Assert.Equal(UserRecord.wealthRecord.meet.ToString(), scene.mainUI.userInfoUI.meatLabel.text);
        // One kill against stage 1's goal of 5 points.
        Assert.Equal("1 / 5", scene.mainUI.userInfoUI.huntingPointLabel.text);
        Assert.True(boar.isDie);
        // 3 s is 90 frames, long enough for the dead boar to fade out.
        Seconds(3f);
        Assert.False(boar.isActive);                                 // faded out and back to the pool

        UM_InAppPurchaseManager.TestMarkPurchased("inapp_buster");
        // With the booster bought, a kill gives double the drop, or triple when the lucky double
        // also comes up.
        Assert.Contains(Kill(), new[] { 2 * drop, 3 * drop });
    }

    [Fact]
    public void ReachingTheHuntingPointsClearsTheStageHealsSavesAndStartsTheNext()
    {
        StartGame();
        // The stage's goal is 5, so this one kill reaches it; hunter hp and wall hp are lowered
        // first so that the heal shows.
        UserRecord.huntingRecord.huntingPoint = 4;
        hunter.hp = 1;
        wall.hp = 10;
        MonsterObject boar = Spawn(Boar);
        boar.OnDamage(1000, false, boar.transform.position);

        Assert.Equal(2, UserRecord.huntingRecord.stageLv);
        Assert.Equal(0, UserRecord.huntingRecord.huntingPoint);
        Assert.Equal(hunter.hunterRecord.GetTotalHealth(), hunter.hp);
        Assert.Equal(wall.GetFullHP(), wall.hp);
        Assert.Equal("STAGE 2", scene.mainUI.screenEffect.stageLabel.text);
        Assert.True(StageManager.Instance.isStart);
        // The key is the Base64 of "HuntingRecord" after Aes.Type.None, which leaves the bytes
        // unchanged.
        Assert.True(PlayerPrefs.HasKey(System.Convert.ToBase64String(Aes.Encrypt(System.Text.Encoding.UTF8.GetBytes("HuntingRecord"), Aes.Type.None))));
    }

    [Fact]
    public void AfterATenthStageTheMapChangesAndStageFiftyPlaysItsStoryFirst()
    {
        StartGame();
        // Stage 50 is restarted and then cleared directly, without hunting.
        UserRecord.huntingRecord.stageLv = 50;
        Color sky = scene.ingameCamera.backgroundColor;
        StageManager.Instance.StopStage();
        StageManager.Instance.StartStage();
        GameSystem.Instance.StageClear();
        Assert.True(scene.mainUI.screenEffect.stageClearStory.gameObject.activeSelf);
        // While the story plays, the stage level still reads 50.
        Assert.Equal(50, UserRecord.huntingRecord.stageLv);
        Seconds(1.2f);                                               // the story ends, then the white screen
        Assert.False(scene.mainUI.screenEffect.stageClearStory.gameObject.activeSelf);
        Assert.Equal(51, UserRecord.huntingRecord.stageLv);
        // A further 2.1 s covers the white screen and the start of stage 51.
        Seconds(2.1f);
        Assert.True(StageManager.Instance.isStart);
        Assert.NotEqual(sky, scene.ingameCamera.backgroundColor);  // the 51.. row's map, stage_3, with its sky
        Assert.Equal("main_bgm_3", SoundManager.instance.bgmSource.clip.name);
    }

    [Fact]
    public void TheBossComesWithItsWarningHitsTheWallInItsTimeAndWalksOffWhenTimeRunsOut()
    {
        StartGame();
        MonsterObject boss = Boss();
        Assert.NotNull(boss);
        Assert.True(boss.isBoss);
        // Stage 10's boss arrives with the appear effect showing and the boss music playing.
        Assert.True(scene.mainUI.screenEffect.appearEffect.gameObject.activeSelf);
        Assert.Equal("boss_bgm", SoundManager.instance.bgmSource.clip.name);

        UntilBossTime(boss);
        Assert.True(boss.isStartBossTime);
        Assert.True(scene.mainUI.userInfoUI.bossTimeUI.activeSelf);
        double wallHp = wall.hp;
        // One boss attack interval plus 1.2 s is enough for at least one hit on the wall.
        Seconds(boss.monsterData.attackSpeed + 1.2f);
        Assert.True(wall.hp < wallHp);
        // The wall label shows hp rounded to a whole number, then the full hp, e.g. "812 / 1000".
        Assert.Equal(string.Format("{0} / {1}", Mathf.RoundToInt((float)wall.hp), wall.GetFullHP()), wall.hpLabel.text);

        Seconds(boss.bossTime);                                      // time runs out: no ad is ready, no offer
        Assert.False(boss.isStartBossTime);
        Assert.Empty(PopupUI.popupStack);
        // Waits at most 900 frames (30 s) for the boss to walk off and the stage to move on.
        for (int i = 0; i < 30 * 30 && UserRecord.huntingRecord.stageLv == 10; i++) Frames(1);
        Assert.Equal(11, UserRecord.huntingRecord.stageLv);          // it walked off: the stage still advances
    }

    [Fact]
    public void KillingTheBossInItsTimeClearsTheStage()
    {
        StartGame();
        MonsterObject boss = Boss();
        boss.OnDamage(100000, false, boss.transform.position);
        Assert.False(boss.isDie);                                    // before its time it takes no damage
        UntilBossTime(boss);
        // Reads the count kept under id 1000, which the boss kill raises by one.
        long bossKills = UserRecord.huntingRecord.GetHuntingCount(1000);
        boss.OnDamage(100000, false, boss.transform.position);
        Assert.True(boss.isDie);
        Assert.Equal(bossKills + 1, UserRecord.huntingRecord.GetHuntingCount(1000));
        // The six possible boss lines, looked up by their keys as spelled in the pack.
        string[] bossLines = Enumerable.Range(1, 6).Select(n => LangPack.Get("huter_boss_message_" + n)).ToArray();
        UILabel said = scene.wallUI.messageUI.hunterPopup.textLabel;
        // Waits at most 180 frames (6 s) for the hunter's bubble to show one of those lines.
        for (int i = 0; i < 30 * 6 && !bossLines.Contains(said.text); i++) Frames(1);
        Assert.Contains(said.text, bossLines);                       // the hunter's boss line, in its turn
        Seconds(6f);
        Assert.Equal(11, UserRecord.huntingRecord.stageLv);
    }

    [Fact]
    public void WhenTheBossTimeEndsWithAnAdReadyTheGamePausesOnTheRetryOffer()
    {
        StartGame();
        MonsterObject boss = Boss();
        UntilBossTime(boss);
        // The ad turns ready only after the boss time has started, so it is ready when the timer
        // ends.
        Advertisement.TestSetReady(true);
        Seconds(boss.bossTime + 0.1f);
        // A timeScale of 0 means the game is paused behind the offer.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains(PopupUI.popupStack, p => p.name.StartsWith("FailPopup"));
        Click("OKButton");                                           // watch the video: 15 more seconds
        Assert.Equal(1f, Time.timeScale);
        Assert.True(boss.isStartBossTime);
        // Accepting the offer restarts the boss timer at 15 seconds.
        Assert.Equal(15f, boss.bossTime);
    }

    [Fact]
    public void UnderAQuarterTheHuntersRepairTheHunterReturnsAtAQuarterAndJeffAtFull()
    {
        StartGame();
        // Eighty percent damage leaves the wall at a fifth of its full hp, below the quarter mark.
        wall.OnDamage((long)(wall.GetFullHP() * 0.8f));
        Frames(2);
        Assert.True(hunter.isFixed && jeff.isFixed);
        Assert.True(wall.tiredIcon.activeSelf);
        Assert.Equal(FSM_STATE.FSM_STATE_ID_FIX, hunter.currentState);
        Assert.False(ObjectManager.Instance.isEnableAnimController());  // no aiming while repairing

        while (wall.hp < wall.GetFullHP() * 0.25f) Frames(1);
        // One frame after the wall reaches a quarter, the hunter has stopped repairing while Jeff
        // keeps going.
        Frames(1);
        Assert.False(hunter.isFixed);
        Assert.True(jeff.isFixed);
        while (wall.hp < wall.GetFullHP()) Frames(1);
        // Four frames after the wall is full, Jeff has stopped repairing and is idle.
        Frames(4);
        Assert.False(jeff.isFixed);
        Assert.False(wall.tiredIcon.activeSelf);
        Assert.Equal(FSM_STATE.FSM_STATE_ID_IDLE, jeff.currentState);
    }

    [Fact]
    public void SpeechBubblesShowOneAtATimeInTurn()
    {
        StartGame();
        MessageUI messages = scene.wallUI.messageUI;
        // Two bubbles are queued in the same frame, but only the first one shows.
        messages.AddMessage(MessageUI.MessageType.Hunter, "first");
        messages.AddMessage(MessageUI.MessageType.Jeff, "second");
        Frames(1);
        Assert.Equal("first", messages.hunterPopup.textLabel.text);
        Assert.False(messages.jeffPopup.gameObject.activeSelf);
        // 3.1 s (93 frames) later the first bubble has gone and the second one shows.
        Seconds(3.1f);
        Assert.False(messages.hunterPopup.gameObject.activeSelf);
        Assert.True(messages.jeffPopup.gameObject.activeSelf);
        Assert.Equal("second", messages.jeffPopup.textLabel.text);
        Seconds(3.1f);
        Assert.False(messages.jeffPopup.gameObject.activeSelf);

        // Waits at most 330 frames (11 s) for the idle tip.
        for (int i = 0; i < 30 * 11 && !messages.hunterPopup.gameObject.activeSelf; i++) Frames(1);
        Assert.True(messages.hunterPopup.gameObject.activeSelf);     // an idle hunter gives a tip every 10 s
        // The tip is shown as resolved text, never as its raw key.
        Assert.DoesNotContain("hunter_tip_message", messages.hunterPopup.textLabel.text);
    }

    // the rules under the hunt
    [Fact]
    public void HunterStatesRefuseWhatTheyMustRefuse()
    {
        StartGame();
        CFSM.SendFSMMessage(hunter, FSM_INPUT.FSM_INPUT_ID_ATTACK);
        Frames(2);
        CFSM.SendFSMMessage(hunter, FSM_INPUT.FSM_INPUT_ID_READY);   // no aiming mid-shot
        Frames(2);
        Assert.Equal(FSM_STATE.FSM_STATE_ID_ATTACK, hunter.currentState);

        CFSM.SendFSMMessage(hunter, FSM_INPUT.FSM_INPUT_ID_FIX);
        Frames(2);
        CFSM.SendFSMMessage(hunter, FSM_INPUT.FSM_INPUT_ID_TIRED);   // repairing, never tired
        Frames(2);
        Assert.Equal(FSM_STATE.FSM_STATE_ID_FIX, hunter.currentState);

        CFSM.SendFSMMessage(hunter, FSM_INPUT.FSM_INPUT_ID_IDLE);
        Frames(2);
        // The hunter is made tired before the TIRED message, so the FIX message below meets a
        // tired hunter.
        hunter.SetTired(true);
        CFSM.SendFSMMessage(hunter, FSM_INPUT.FSM_INPUT_ID_TIRED);
        Frames(2);
        CFSM.SendFSMMessage(hunter, FSM_INPUT.FSM_INPUT_ID_FIX);     // a repair call wakes a tired hunter
        Frames(2);
        Assert.Equal(FSM_STATE.FSM_STATE_ID_FIX, hunter.currentState);
        Assert.False(hunter.isTired);
    }

    [Fact]
    public void RespawnCountsFollowTheAppearGroupsOfTheStage()
    {
        StageData row = StageTable.GetStageData(4);
        // The test works with no StartGame: it relies only on the tables that the boot loaded.
        var infos = row.GetRespawnInfos(4);                          // respawn stage_4 = 2/2/1/0/0
        Assert.Equal(2, infos.Count(r => r.appearGroup == StageData.AppearGroup.Group_A));
        Assert.Equal(2, infos.Count(r => r.appearGroup == StageData.AppearGroup.Group_B));
        Assert.Equal(1, infos.Count(r => r.appearGroup == StageData.AppearGroup.Group_C));
        // Group C's single monster is the bear.
        Assert.Equal(new[] { 3 }, infos.Where(r => r.appearGroup == StageData.AppearGroup.Group_C).Select(r => r.monsterData.monsterID));
        // Stage 10 brings no monster other than its boss.
        Assert.Empty(StageTable.GetStageData(10).GetRespawnInfos(10).Where(r => !r.monsterData.isBoss));
    }

    [Fact]
    public void HuntingPointsClearAStageOnlyAtItsGoalAndNotOnBossStages()
    {
        StartGame();
        // Stage 1's goal is 5 points and stage 2's is 6.
        Assert.Equal(5, StageTable.GetStageData(1).GetHuntingPoint(1));
        Assert.Equal(6, StageTable.GetStageData(2).GetHuntingPoint(2));
        UserRecord.huntingRecord.huntingPoint = 4;
        // The clear check is false at 4 points and true once the points reach exactly the goal of
        // 5.
        Assert.False(StageManager.Instance.CheckClearStage());
        UserRecord.huntingRecord.huntingPoint = 5;
        Assert.True(StageManager.Instance.CheckClearStage());

        UserRecord.huntingRecord.stageLv = 10;
        GameSystem.Instance.IncreaseHuntingData(MonsterTable.GetMonsterData(Boar), 0, 0, 0);
        // On stage 10 a boar kill leaves the points at 5.
        Assert.Equal(5, UserRecord.huntingRecord.huntingPoint);      // a boss stage counts no points
    }
}
