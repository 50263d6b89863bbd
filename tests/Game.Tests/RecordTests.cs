/*
 * Checks the rules that the menu and saving rest on. The records' values survive SaveData and
 * LoadData, quitting, and the cloud export, while a start with dataReset clears them; language and
 * sound settings reach labels and audio sources. Play and AssertPlayed work as a pair:
 * AssertPlayed expects exactly the values Play leaves, so a new record field needs a line in both.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the menu and saving rest on: the records' save data, the cloud export, the language and sound settings.
public class RecordTests : GameTest
{
    // progress in every field of every record
    static void Play()
    {
        UserRecord.hunterRecord.attackLv = 3;
        UserRecord.hunterRecord.recoveryLv = 4;
        UserRecord.hunterRecord.equipWeapon = 2;
        UserRecord.jeffRecord.specialLv = 5;
        UserRecord.jeffRecord.equipArmor = 102;
        // IncreaseWealth raises both the current amounts and the totals, while SpendWealth lowers
        // only the current ones. So meat ends at 400 while totalMeet stays at 500.
        UserRecord.wealthRecord.IncreaseWealth(500, 60, 7, "0");
        UserRecord.wealthRecord.SpendWealth(100, 0, 0);
        // The same kind is hunted twice, so GetHuntingCount(3) is 2.
        UserRecord.huntingRecord.IncreaseHuntingCount(3);
        UserRecord.huntingRecord.IncreaseHuntingCount(3);
        // Raising quest 2's grade also counts one quest cleared.
        UserRecord.huntingRecord.IncreaseQuestGrade(2);
        // The setter raises maxStageLv too, so both read 12.
        UserRecord.huntingRecord.stageLv = 12;
        UserRecord.huntingRecord.totalHuntingPoint = 40;
        // This item is bought for Jeff only, so the hunter does not own item 2.
        UserRecord.inventoryRecord.BuyItem_Jeff(2);
        UserRecord.inventoryRecord.wallSkillLv = 3;
    }

    static void AssertPlayed()
    {
        // The order is attack, health, recovery, special, weapon, armor, as Levels builds it.
        Assert.Equal(new[] { 3, 1, 4, 1, 2, 101 }, Levels(UserRecord.hunterRecord));
        Assert.Equal(new[] { 1, 1, 1, 5, 1, 102 }, Levels(UserRecord.jeffRecord));
        UserRecord.WealthRecord w = UserRecord.wealthRecord;
        Assert.Equal(new long[] { 400, 60, 7, 500, 60, 7 }, new[] { w.meet, w.gold, w.godStone, w.totalMeet, w.totalGold, w.totalGodStone });
        UserRecord.HuntingRecord h = UserRecord.huntingRecord;
        Assert.Equal(new long[] { 2, 1, 1, 12, 12, 40 }, new long[] { h.GetHuntingCount(3), h.GetQuestGrade(2), h.questClearCount, h.stageLv, h.maxStageLv, h.totalHuntingPoint });
        Assert.True(UserRecord.inventoryRecord.isOwnedItem_Jeff(2));
        Assert.False(UserRecord.inventoryRecord.isOwnedItem_Hunter(2));
        Assert.Equal(3, UserRecord.inventoryRecord.wallSkillLv);
    }

    static int[] Levels(UserRecord.HunterRecord r)
    {
        return new[] { r.attackLv, r.healthLv, r.recoveryLv, r.specialLv, r.equipWeapon, r.equipArmor };
    }

    [Fact]
    public void EveryRecordStartsAtItsDefaultsAndComesBackFromTheSaveData()
    {
        // The defaults are 1 for every level and weapon, and 101 for armor.
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 101 }, Levels(UserRecord.jeffRecord));
        Assert.Equal(0, UserRecord.wealthRecord.meet);
        Assert.Equal(1, UserRecord.huntingRecord.stageLv);
        Assert.True(UserRecord.inventoryRecord.isOwnedItem_Hunter(101));
        Assert.Equal(1, UserRecord.inventoryRecord.weaponSkillLv);

        Play();
        UserRecord.SaveData();
        // After NewProcess, AssertPlayed can pass only if LoadData brought the values back from
        // the save data.
        NewProcess();
        UserRecord.LoadData();
        AssertPlayed();
    }

    // quitting saves; a start with dataReset set (in the inspector) clears the save data
    [Fact]
    public void QuittingSavesAndDataResetClearsItAtTheNextStart()
    {
        Play();
        EngineLoop.ApplicationQuit();
        Restart();
        AssertPlayed();
        Restart(true);
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 101 }, Levels(UserRecord.hunterRecord));
        Assert.Equal(0, UserRecord.wealthRecord.totalMeet);
        Assert.Equal(1, UserRecord.huntingRecord.stageLv);
        Assert.False(UserRecord.inventoryRecord.isOwnedItem_Jeff(2));
    }

    [Fact]
    public void TheExportRestoresEveryRecordSavesItAndAFailureIsShown()
    {
        StartGame();
        Play();
        string export = UserRecord.ExportData();
        NewProcess();
        // true marks a successful fetch whose text is the export.
        UserRecord.RestoreData(true, export);
        AssertPlayed();

        // Loading in a second new process shows that the restore also saved.
        NewProcess();
        UserRecord.LoadData();
        AssertPlayed();

        // A failed fetch shows its text in the topmost popup.
        UserRecord.RestoreData(false, "no connection");
        Assert.Equal("no connection", PopupUI.popupStack.Last().descCenterLabel.text);
    }

    [Fact]
    public void TheLanguageIsSetOrToggledAndEveryLabelFollows()
    {
        StartGame();
        // The meat caption is found by object name among the LangPackUI labels.
        UILabel caption = Object.FindObjectsOfType(typeof(LangPackUI)).Cast<LangPackUI>().First(l => l.name == "MeatCaption").GetComponent<UILabel>();

        LangPack.ChangeLangType(LangPack.LangType.ENG);
        Assert.Equal(LangPack.LangType.ENG, LangPack.langType);
        // ENG is stored in PlayerPrefs as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("LangType"));
        Assert.Equal("Progress saved.", LangPack.Get("save_success"));
        Assert.Equal("meat", caption.text);

        LangPack.ChangeLangType(LangPack.LangType.KOR);
        Assert.Equal("저장되었습니다.", LangPack.Get("save_success"));
        Assert.Equal("고기", caption.text);

        // With no argument the call toggles, here from KOR back to ENG.
        LangPack.ChangeLangType();
        Assert.Equal(LangPack.LangType.ENG, LangPack.langType);
        Assert.Equal("meat", caption.text);
    }

    [Fact]
    public void WithSoundOffNoEffectPlaysAndWithMusicOffNoBgmStarts()
    {
        StartGame();
        // The first toggle turns effects off, so the next effect does not play.
        PlayerPrefsManager.ToggleSound();
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, "captured");
        Assert.Empty(Playing("captured"));
        PlayerPrefsManager.ToggleSound();
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, "captured");
        Assert.Single(Playing("captured"));

        PlayerPrefsManager.ToggleMusic();
        SoundManager.instance.PlayBgm(SoundManager.SoundType.bgm, "boss_bgm");
        Assert.False(SoundManager.instance.bgmSource.isPlaying);
        // Turning music back on starts the clip last requested, boss_bgm, even though it was asked
        // for while music was off.
        PlayerPrefsManager.ToggleMusic();
        Assert.True(SoundManager.instance.bgmSource.isPlaying);
        Assert.Equal("boss_bgm", SoundManager.instance.bgmSource.clip.name);
    }
}
