using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The engine stand-in is one process-wide frame loop: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test boots the game from the host's scene with empty save data, as a first run.
public abstract class GameTest : IDisposable
{
    protected readonly GameScene scene;

    protected GameTest()
    {
        // The frame loop is static and shared, so it is emptied before the scene of this test is
        // built.
        EngineLoop.Reset();
        // Each test gets its own save folder, so no save file leaks into another test. Dispose
        // deletes it.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "hunter-tests", Guid.NewGuid().ToString("N"));
        Application.platform = RuntimePlatform.LinuxPlayer;
        // No ad is ready unless a test asks for one; the boss retry offer depends on this.
        Advertisement.TestSetReady(false);
        // The popup stack is static and would otherwise keep popups from the last test.
        PopupUI.popupStack.Clear();
        PlayerPrefsManager.RemoveData();    // the settings are read again from the empty save data
        // The records are replaced before Load, so the scene reads the empty save data into fresh
        // records.
        NewProcess();
        scene = GameScene.Load();
        Frames(1);
    }

    // a new process: the game's static records start over before they load the save data
    protected static void NewProcess()
    {
        UserRecord.hunterRecord = new UserRecord.HunterRecord("Hunter");
        UserRecord.jeffRecord = new UserRecord.HunterRecord("Jeff");
        UserRecord.wealthRecord = new UserRecord.WealthRecord();
        UserRecord.huntingRecord = new UserRecord.HuntingRecord();
        UserRecord.inventoryRecord = new UserRecord.InventoryRecord();
    }

    // the game started again on the same save data; dataReset as set in the scene's inspector
    protected static void Restart(bool dataReset = false)
    {
        EngineLoop.Reset();
        NewProcess();
        // dataReset is set after Load but before the first frame, so the game sees it as the
        // inspector's value.
        GameScene.Load().gameSystem.dataReset = dataReset;
        Frames(1);
    }

    // an exception inside the game's code (logged by the frame loop, as Unity does) fails the test
    public void Dispose()
    {
        // The errors are copied first because Reset comes next.
        Exception[] errors = EngineLoop.Errors.ToArray();
        EngineLoop.Reset();
        // The folder is deleted before the assert, so a failing test still cleans up.
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        Assert.Empty(errors);
    }

    // what the stand-ins print while `act` runs
    protected static string Printed(Action act)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        // finally restores the console even when act throws.
        try { act(); }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }

    protected static void Frames(int n) { Program.Run(n); }

    /// <summary>
    /// At 30 frames a second, rounded up: Seconds(0.5f) runs 15 frames.
    /// </summary>
    protected static void Seconds(float s) { Program.Run(Mathf.CeilToInt(s * 30f)); }

    protected static void Click(string name)
    {
        UIButton button = Program.FindButton(name);
        // This fails with the button's name instead of a null reference in Click.
        Assert.True(button != null, "no active button " + name);
        Program.Click(button);
    }

    // title start, then the first-run tutorial popup is closed
    protected void StartGame()
    {
        Click("StartButton");
        Click("OKButton");
        Seconds(0.5f);
    }

    protected HAObject[] Rows() { return Program.Rows(scene); }

    protected HAObject Row(string title)
    {
        // First throws when no row has that title.
        return Rows().First(r => r.titleLabel.text == title);
    }

    protected static MonsterObject[] Monsters()
    {
        // Pooled monsters stay in the scene while inactive, so only active ones count.
        return UnityEngine.Object.FindObjectsOfType(typeof(MonsterObject)).Cast<MonsterObject>().Where(m => m.isActive).ToArray();
    }

    // the effect sounds now playing the given clip
    protected static SoundObject[] Playing(string clip)
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(SoundObject)).Cast<SoundObject>().Where(s => s.audioSource.isPlaying && s.audioSource.clip.name == clip).ToArray();
    }

    // spawns one monster of the given id through the stage's own respawn path
    protected static MonsterObject Spawn(int monsterID, StageData.AppearGroup group = StageData.AppearGroup.Group_A)
    {
        return ObjectManager.Instance.RespawnMonster(new StageData.RespawnInfo(group, 1, MonsterTable.GetMonsterData(monsterID)), 99);
    }

    // a finger on the field at the monster's screen position, then lifted
    protected void TapOn(MonsterObject monster)
    {
        Vector3 p = scene.ingameCamera.WorldToScreenPoint(monster.transform.position);
        Program.Touch(TouchPhase.Began, p.x, p.y);
        Program.Touch(TouchPhase.Ended, p.x, p.y);
    }

    // wealth earned, seen by the buttons on the next frame
    protected static void Give(long meat, long gold, long godStone)
    {
        UserRecord.wealthRecord.IncreaseWealth(meat, gold, godStone, "0");
        Frames(1);
    }
}
