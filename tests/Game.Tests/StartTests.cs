/*
 * Checks two ways into play: clicking start in the loaded scene, and scripting the program's entry
 * point through standard input, then reading the shared static records and scene objects
 * afterwards.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Boot to the title, then start playing.
public class StartTests : GameTest
{
    [Fact]
    public void StartFromTheTitleRunsStageOneWithTheTutorialOnAFirstRun()
    {
        Assert.True(scene.titleUI.gameObject.activeSelf);
        Assert.False(scene.mainUI.gameObject.activeSelf);
        Assert.False(StageManager.Instance.isStart);

        // The asserts above fix the baseline, so each assert below shows a change made by this
        // click.
        Click("StartButton");

        Assert.False(scene.titleUI.gameObject.activeSelf);
        Assert.True(scene.mainUI.gameObject.activeSelf);
        Assert.True(StageManager.Instance.isStart);
        Assert.Equal(1, UserRecord.huntingRecord.stageLv);
        Assert.Contains(PopupUI.popupStack, p => p.name.StartsWith("TutorialPopup"));
        Assert.Equal(scene.wallUI.wall.GetFullHP(), scene.wallUI.wall.hp);
        Assert.Equal("main_bgm_1", SoundManager.instance.bgmSource.clip.name);
        // Both wall hunters must start active, idle and at full health.
        foreach (HunterObject hunter in new[] { scene.wallUI.hunter, scene.wallUI.jeff })
        {
            Assert.True(hunter.isActive);
            Assert.Equal(FSM_STATE.FSM_STATE_ID_IDLE, hunter.currentState);
            Assert.Equal(hunter.hunterRecord.GetTotalHealth(), hunter.hp);
        }
    }

    // the host's start with piped commands: input that ends without quit still quits and saves
    [Fact]
    public void PipedCommandsPlayAndTheEndOfTheInputSaves()
    {
        EngineLoop.Reset();
        NewProcess();
        TextReader stdin = Console.In;
        // The script has no quit line, so any save must come from reaching the end of input.
        Console.SetIn(new StringReader("click StartButton\nclick OKButton\nwait 30\n"));
        try { Printed(() => Program.Main(new string[0])); }
        finally { Console.SetIn(stdin); }
        long meat = UserRecord.wealthRecord.totalMeet;
        Assert.True(meat > 0);
        // Matching totalMeet after the restart shows the earned meat was saved rather than only
        // held in memory.
        Restart();
        Assert.Equal(meat, UserRecord.wealthRecord.totalMeet);
    }
}
