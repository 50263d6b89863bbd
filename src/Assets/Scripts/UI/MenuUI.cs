/*
 * Drives a menu panel that opens with a scale-and-fade animation, closes with the reverse, and
 * cross-fades between a logo widget and a credit widget. ShowUI resets both animations and puts
 * the panel in the logo state. Update then advances whichever of the show or hide animations is
 * active, and also advances the logo/credit fade on every frame. Each button handler plays the
 * click sound and then does its action: cloud save or load, purchase restore, external pages,
 * language, music and sound toggles, leaderboard or achievements. Every handler except the credit
 * one also returns the panel to the logo state through _ChangeState.
 */
using UnityEngine;
using SA.Common.Events.Data;

public class MenuUI : baseUI
{
    /// <summary>
    /// Which of the two widgets is faded in; _UpdateChangeState cross-fades towards currentState.
    /// </summary>
    public enum MenuState
    {
        Logo,
        Credit,
    }

    // Inspector variables
    public UISprite langButton;
    public UIButton bgmButton;     // bgm 버튼
    public UIButton soundButton;   // sound 버튼

    public UIWidget logo;
    public UIWidget credit;

    private MenuState currentState;
    /// <summary>
    /// Length in seconds of a full logo/credit cross-fade; the outgoing and incoming widgets each
    /// get half of it.
    /// </summary>
    private float stateChangeTime = 0.6f;
    private float stateChangeTimer = 0f;
    /// <summary>
    /// True while a cross-fade is running; _UpdateChangeState clears it once the timer reaches
    /// stateChangeTime.
    /// </summary>
    private bool changeState = false;

    private bool m_showAnim = false;

    public float m_showAnimTime = 0.3f;
    private float m_showAnimTimer = 0.0f;

    private bool m_hideAnim = false;

    public float m_hideAnimTime = 0.3f;
    private float m_hideAnimTimer = 0.0f;

    public UITexture backGround;
    public Transform boxArea;

    /// <summary>
    /// Puts the panel in the logo state with no fade, starts the opening animation from a
    /// zero-scale box and refreshes the button sprites.
    /// </summary>
    public override void ShowUI(params object[] param)
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());

        base.ShowUI (param);

        logo.alpha = 1.0f;
        credit.alpha = 0.0f;
        currentState = MenuState.Logo;
        (credit.GetComponent<UIWidget>()).alpha = 0.0f;

        InitShowAndHideAnim();

        _UpdateButtons();
    }
    
    /// <summary>
    /// Does not hide at once: it only switches Update to the closing animation, which calls
    /// base.HideUI once 80% of it has passed.
    /// </summary>
    public override void HideUI()
    {
        m_showAnim = false;
        m_hideAnim = true;
    }

    void Update()
    {
        // All timers in this class advance by Time.deltaTime, which is scaled time, so these
        // animations only progress while Time.timeScale is above zero.
        if (m_showAnim)
        {
            m_showAnimTimer += Time.deltaTime;

            // Progress is clamped to 0..1. With the default 0.3 s, 0.15 s elapsed gives 0.5, a
            // half-eased box scale and a backdrop alpha of 0.35.
            float fRate = m_showAnimTimer / m_showAnimTime;
            fRate = (fRate <= 1.0f) ? fRate : 1.0f;

            boxArea.localScale = Vector3.one * Easing.EaseInOut(fRate, EasingType.Cubic);
            backGround.alpha = 0.7f * fRate;

            if (m_showAnimTimer >= m_showAnimTime)
            {
                m_showAnim = false;
            }
        }
        else if (m_hideAnim)
        {
            m_hideAnimTimer += Time.deltaTime;

            float fRate = m_hideAnimTimer / m_hideAnimTime;
            fRate = (fRate <= 1.0f) ? fRate : 1.0f;

            boxArea.localScale = Vector3.one * Easing.EaseInOut(1.0f - fRate, EasingType.Cubic);
            backGround.alpha = 0.7f * (1.0f - fRate);

            // With the default 0.3 s this is reached after 0.24 s, so the last fifth of the shrink
            // is not waited for.
            if (fRate >= 0.8f)
            {
                base.HideUI();
            }
        }
        
       // Runs on every frame, whether or not a show or hide animation is active.
       _UpdateChangeState();
    }
    
    /// <summary>
    /// Zeroes the box scale and backdrop alpha so the show animation grows them back from nothing.
    /// </summary>
    public void InitShowAndHideAnim()
    {
        m_showAnim = true;
        m_hideAnim = false;
        m_showAnimTimer = 0.0f;
        m_hideAnimTimer = 0.0f;
        
        backGround.alpha = 0.0f;
        boxArea.localScale = Vector3.zero;
    }


    public void OnClickClose()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
        HideUI();
    }


    // Button Control
    private void _UpdateButtons()
    {
        // Sprite names come from the current language and the saved music and SFX settings. Korean
        // gets its own sprite; every other language shows the English one.
        langButton.spriteName = LangPack.langType == LangPack.LangType.KOR ? "btn_korean" : "btn_english";

        bgmButton.normalSprite = PlayerPrefsManager.IsOnMusic() ? "btn_bgm_on" : "btn_bgm_off";
        soundButton.normalSprite = PlayerPrefsManager.IsOnSFX() ? "btn_sound_on" : "btn_sound_off";

    }

    /// <summary>
    /// Requests a cross-fade to the given state; asking for the current state does nothing. The
    /// timer is cleared only if it has already run its full length. Otherwise the elapsed time is
    /// kept, so a request made mid-fade continues from that point towards the new state.
    /// </summary>
    private void _ChangeState(MenuState state)
    {
        if (currentState != state)
        {
            if (stateChangeTimer >= stateChangeTime)
            {
                stateChangeTimer = 0.0f;
            }

            currentState = state;
            changeState = true;
        }
    }

    private void _UpdateChangeState()
    {
        if (changeState)
        {
            stateChangeTimer += Time.deltaTime;
            if (stateChangeTimer < stateChangeTime)
            {
                // Each half of the fade has its own 0..1 ratio. With 0.6 s, at 0.15 s the ratio is
                // 0.25, so the outgoing widget's alpha is 1 - sineOut(0.5). After 0.3 s the
                // incoming widget fades in with sineIn((ratio - 0.5) / 0.5).
                float ratio = stateChangeTimer / stateChangeTime;

                switch (currentState)
                {
                    case MenuState.Credit:
                        if (ratio <= 0.5f)
                        {
                            logo.alpha = 1.0f - Ease.sineOut(ratio / 0.5f);
                        }
                        else
                        {
                            credit.alpha = Ease.sineIn((ratio - 0.5f) / 0.5f);
                        }
                        break;
                    case MenuState.Logo:
                        if (ratio <= 0.5f)
                        {
                            credit.alpha = 1.0f - Ease.sineOut(ratio / 0.5f);
                        }
                        else
                        {
                            logo.alpha = Ease.sineIn((ratio - 0.5f) / 0.5f);
                        }
                        break;
                }
            }
            else
            {
                // When the time is up, both alphas are set to their final values. This covers
                // frames whose time step jumped past the end of either half.
                switch (currentState)
                {
                    case MenuState.Logo:
                        logo.alpha = 1.0f;
                        credit.alpha = 0.0f;
                        break;
                    case MenuState.Credit:
                        logo.alpha = 0.0f;
                        credit.alpha = 1.0f;
                        break;
                }

                changeState = false;
                stateChangeTimer = 0.0f;
            }
        }
    }

    // Events

    public void OnClickCloudBackup()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
        // The save runs asynchronously. On failure the callback's data string is shown as the
        // popup text; on success the localized save_success text is shown. Both popups are
        // parented to the main UI. The state change below runs right away, not after the save
        // finishes.
        CloudManager.Instance.SaveData(UserRecord.ExportData(),(success,data)=>{
            if (success == false)
            {
                PopupUI.ShowInfoPopup(string.Empty, data, null, null, MainUI.Instance.transform);
            }
            else
            {
                PopupUI.ShowInfoPopup(string.Empty, LangPack.Get("save_success"), null, null, MainUI.Instance.transform);
            }

        });



        
        _ChangeState(MenuState.Logo);
    }

    
    public void OnClickDataRestore()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
        // The load result goes to UserRecord.RestoreData whether or not the load succeeded,
        // together with the success flag.
        CloudManager.Instance.LoadData((success, data) => { UserRecord.RestoreData(success, data); });
        _ChangeState(MenuState.Logo);
    }

    public void OnClickEmail()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
        _ChangeState(MenuState.Logo);
        Application.OpenURL("mailto:support@gamestudio.example");
    }

    public void OnClickPurchaseRestore()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
        // The handler is attached before RestorePurchases starts, and it detaches itself when it
        // runs.
        UM_InAppPurchaseManager.OnPurchasesRestoreFinishedAction += UM_InAppPurchaseManager_OnPurchasesRestoreFinishedAction;
        UM_InAppPurchaseManager.Instance.RestorePurchases();

        _ChangeState(MenuState.Logo);
    }

    void UM_InAppPurchaseManager_OnPurchasesRestoreFinishedAction (UM_BaseResult obj)
    {
        UM_InAppPurchaseManager.OnPurchasesRestoreFinishedAction -= UM_InAppPurchaseManager_OnPurchasesRestoreFinishedAction;
        // After the restore, the whole UI is refreshed.
        UIManager.Instance.UpdateUI();
    }

    public void OnClickFacebook()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
        _ChangeState(MenuState.Logo);
        Application.OpenURL("https://www.facebook.com/gamestudio.example?fref=ts");
    }

    public void OnClickCredit()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
        _ChangeState(MenuState.Credit);
    }

    public void OnClickReview()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
        _ChangeState(MenuState.Logo);

        // Android opens the store through the market scheme; any other platform, the editor
        // included, opens the iTunes address.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("market://details?id=YOUR_PACKAGE_NAME");
        }
        else
        {
            Application.OpenURL ("http://itunes.apple.com/app/idYOUR_APP_ID?mt=8");
        }
    }


    public void OnClickLang()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
        _ChangeState(MenuState.Logo);

        // After the language switch, the language button sprite and the main UI are both
        // refreshed.
        LangPack.ChangeLangType();

        _UpdateButtons();
        MainUI.Instance.Refresh();
    }

    public void OnClickBGM()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
        _ChangeState(MenuState.Logo);
        // The toggle changes the saved setting that _UpdateButtons reads back to pick the sprite.
        PlayerPrefsManager.ToggleMusic();

        _UpdateButtons();
    }

    public void OnClickSound()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
        _ChangeState(MenuState.Logo);
        PlayerPrefsManager.ToggleSound();

        _UpdateButtons();
    }


    public void OnClickRank()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());

        UM_GameServiceManager.Instance.ShowLeaderBoardUI("rank");

        _ChangeState(MenuState.Logo);
    }

    public void OnClickArchement()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());

        UM_GameServiceManager.Instance.ShowAchievementsUI();

        _ChangeState(MenuState.Logo);
    }
}
