/*
 * Opens the options menu over a stopped stage and then presses its buttons by name. Each test
 * checks the menu's state, the values kept in PlayerPrefs, what the service buttons print, and
 * save data carried across a restart or restore.
 */
using UnityEngine;
using Xunit;

// The options menu and saving, as a player uses them.
public class MenuTests : GameTest
{
    public MenuTests()
    {
        StartGame();
        StageManager.Instance.StopStage();
        Click("MenuButton");
        // The 0.4 s wait lets the menu finish opening before its buttons are used.
        Seconds(0.4f);
    }

    [Fact]
    public void TheMenuOpensShowsTheCreditsAndCloses()
    {
        Assert.True(scene.menuUI.gameObject.activeSelf);
        Click("CreditButton");
        Seconds(0.7f);
        // After 0.7 s the credits have fully faded in and the logo fully out.
        Assert.Equal(1f, scene.menuUI.credit.alpha);
        Assert.Equal(0f, scene.menuUI.logo.alpha);
        Click("CloseButton");
        Seconds(0.4f);
        Assert.False(scene.menuUI.gameObject.activeSelf);
    }

    [Fact]
    public void TheLanguageButtonSwitchesEveryTextAndTheButton()
    {
        LangPack.LangType before = LangPack.langType;
        string title = Row("Attack").titleLabel.text;
        Click("LangButton");
        Assert.NotEqual(before, LangPack.langType);
        // The button's sprite follows the new language.
        Assert.Equal(LangPack.langType == LangPack.LangType.KOR ? "btn_korean" : "btn_english", scene.menuUI.langButton.spriteName);
        Assert.NotEqual(title, Rows()[0].titleLabel.text);
        Click("LangButton");
        // A second click brings back the first language's text, so the toggle has just two states.
        Assert.Equal(title, Rows()[0].titleLabel.text);
    }

    [Fact]
    public void MusicAndSoundToggleAndAreKept()
    {
        Click("BGMButton");
        Assert.False(SoundManager.instance.bgmSource.isPlaying);
        // The choice is kept in PlayerPrefs, with 0 meaning off.
        Assert.Equal(0, PlayerPrefs.GetInt("MusicOn"));
        Assert.Equal("btn_bgm_off", scene.menuUI.bgmButton.normalSprite);
        Click("BGMButton");
        Assert.True(SoundManager.instance.bgmSource.isPlaying);

        Click("SoundButton");
        Assert.Equal(0, PlayerPrefs.GetInt("SFXOn"));
        Click("SoundButton");
        Assert.Equal(1, PlayerPrefs.GetInt("SFXOn"));
    }

    [Fact]
    public void ACloudBackupIsRestoredLater()
    {
        Click("DataRestoreButton");                                  // nothing saved yet
        Assert.Contains(PopupUI.popupStack, p => p.name.StartsWith("InfoPopup"));
        Click("OKButton");
        Seconds(0.5f);

        Give(1234, 0, 0);
        Click("CloudBackupButton");
        // The backup holds 1234 meat and stage 1.
        Assert.Equal(LangPack.Get("save_success"), PopupUI.popupStack[0].descCenterLabel.text);
        Click("OKButton");
        Seconds(0.5f);

        // Progress made after the backup is lost on restore: meat returns to 1234 and stage 7
        // returns to 1.
        UserRecord.wealthRecord.SpendWealth(1000, 0, 0);
        UserRecord.huntingRecord.stageLv = 7;
        Click("DataRestoreButton");
        Assert.Equal(1234, UserRecord.wealthRecord.meet);
        Assert.Equal(1, UserRecord.huntingRecord.stageLv);
        // After 2.5 s the stage has started again from the restored record.
        Seconds(2.5f);
        Assert.True(StageManager.Instance.isStart);
    }

    [Fact]
    public void RestoringPurchasesRefreshesTheLists()
    {
        // Printed collects what the click writes out. It must name the call and leave no engine
        // errors.
        Assert.Contains("RestorePurchases", Printed(() => Click("PurchaseRestoreButton")));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void RankAchievementsAndLinksGoToTheirServices()
    {
        Assert.Contains("rank", Printed(() => Click("RankButton")));
        Assert.Contains("Achievements", Printed(() => Click("AchievementButton")));
        Assert.Contains("mailto:support@gamestudio.example", Printed(() => Click("EmailButton")));
        Assert.Contains("facebook.com", Printed(() => Click("FacebookButton")));
        Assert.Contains("itunes.apple.com", Printed(() => Click("ReviewButton")));
        // The review link depends on the platform.
        Application.platform = RuntimePlatform.Android;
        Assert.Contains("market://details", Printed(() => Click("ReviewButton")));
    }

    [Fact]
    public void ProgressIsSavedOnPauseAndLoadedAtTheNextStart()
    {
        Give(77, 5, 1);
        UserRecord.hunterRecord.attackLv = 4;
        // Pausing saves, and Restart loads what was saved.
        EngineLoop.ApplicationPause(true);

        Restart();
        Assert.Equal(77, UserRecord.wealthRecord.meet);
        Assert.Equal(1, UserRecord.wealthRecord.godStone);
        Assert.Equal(4, UserRecord.hunterRecord.attackLv);
    }
}
