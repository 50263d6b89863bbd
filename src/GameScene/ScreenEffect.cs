/*
 * Drives full-screen effects for a game scene: Spine animations for a boss attack, a boss
 * appearance and a stage-clear story, plus a white overlay that fades by elapsed time.
 * StartStageFrame with a callback stores two closures, process and callBack, and starts a forced
 * two-second white effect. Each frame, Update advances the fade, runs process once when the
 * fade-in phase ends, and runs callBack once when time runs out before hiding the overlay. Init
 * clears the tracks of all three Spine objects and hides them.
 */
using System;
using UnityEngine;
using Spine;

public class ScreenEffect : MonoBehaviour
{
    public SkeletonAnimation spineEffect;
    public SkeletonAnimation appearEffect;
    public SkeletonAnimation stageClearStory;

    public TweenAlpha attackBG;
    public UISprite whiteBoard;
    public TweenPosition stagePanel;
    public UILabel stageLabel;

    public UISprite bg;
    /// <summary>
    /// Set only by StartStageFrame. It runs and is cleared when the white effect's timer reaches
    /// its duration.
    /// </summary>
    System.Action callBack;
    System.Action storyCallBack;
    /// <summary>
    /// Runs and is cleared on the first frame after the fade-in phase, so it always runs before
    /// callBack.
    /// </summary>
    System.Action process;


    private bool m_isPlayWhiteScreenEffect = false;
    private float m_whiteEffectMaxAlpha;
    private float m_whiteEffectTime;
    private float m_whiteEffectTimer;
    private WhiteScreenEffectType m_whiteScreenEffectType;

    public enum WhiteScreenEffectType
    {
        FadeInFadeOut,                      //! 페이드인 후 바로 페이드 아웃.
        FadeInDelayFadeOut,                 //! 페이드인 후 일정 시간 유지 후 페이드 아웃.
    }

    public void Init()
    {
        if (spineEffect != null)
        {
            if (spineEffect.state != null)
            {
                spineEffect.state.ClearTracks();
            }
            spineEffect.gameObject.SetActive(false); 
        }
        if (appearEffect != null)
        {
            if (appearEffect.state != null)
            {
                appearEffect.state.ClearTracks();
            }
            appearEffect.gameObject.SetActive(false); 
        }
        if (stageClearStory != null)
        {
            if (stageClearStory.state != null)
            {
                stageClearStory.state.ClearTracks();
            }
            stageClearStory.gameObject.SetActive(false); 
        }
    }

    void trackEntry_End(Spine.AnimationState state, int trackIndex)
    {
        state.GetCurrent(trackIndex).End -= trackEntry_End;
        stageClearStory.gameObject.SetActive(false);
        if (storyCallBack != null)
        {
            storyCallBack();
            storyCallBack = null;
        }
    }


    public void ShowStageClearStory(int type, System.Action callBack)
    {
        stageClearStory.gameObject.SetActive(true);

        // The skin name is built from type, so type 3 selects skin "stage_3". The animation then
        // plays once on track 0.
        stageClearStory.skeleton.SetSkin(string.Format("stage_{0}",type));
        TrackEntry trackEntry = stageClearStory.state.SetAnimation(0, "animation", false);
        this.storyCallBack = callBack;
        trackEntry.Event += trackEntry_Event;
        trackEntry.End += trackEntry_End;
    }


    /// <summary>
    /// Any Spine event on the story entry plays the camera sound; the event's contents are ignored.
    /// </summary>
    void trackEntry_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {

        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.effect_camera.ToString(), false);



    }

    public void StartStageFrame(int stageLv, System.Action process = null, System.Action callBack=null)
    {
        if (callBack == null)
        {
            this.stagePanel.ResetToBeginning();
            this.stagePanel.PlayForward();
        }
        else
        {
            this.callBack = () =>{
                if (callBack != null)
                {
                    callBack();
                }
                this.stagePanel.ResetToBeginning();
                this.stagePanel.PlayForward();

                ObjectManager.Instance.DeactiveMonsterAll();
            };

            this.process = () =>
            {
                if (process != null)
                {
                    process();
                }
                ObjectManager.Instance.DeactiveMonsterAll();
            };
            // Passing forced as true restarts the effect even if one is already running. It uses
            // full alpha 1 rather than the 0.8 default.
            this.PlayWhiteScreenEffect(2f, 1f, ScreenEffect.WhiteScreenEffectType.FadeInFadeOut, true);
        }
        // The label is set in both branches, so stageLv 5 shows "STAGE 5" at once.
        this.stageLabel.text = string.Format("STAGE {0}",stageLv);
    }
    public void ShowBossAttack()
    {
        spineEffect.gameObject.SetActive(true);
        spineEffect.state.SetAnimation(0, "animation", false);
        // Each call places the effect at a random vertical offset between -1 and 1 and tilts it by
        // a random angle between -30 and 30 degrees.
        spineEffect.transform.localPosition = new Vector3(0, Util.RandFloat(-1f, 1f), 0);
        spineEffect.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Util.RandFloat(-30f,30f)));
        attackBG.PlayForward();
    }

    public void EndBossAttack()
    {
        attackBG.PlayReverse();
    }

    public void AppearBossEffect()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.warning.ToString(), false);
        appearEffect.gameObject.SetActive(true);
        appearEffect.state.SetAnimation(0, "animation", false);
    }

    //! 흰 화면 연출.
    public void PlayWhiteScreenEffect(float time, float maxAlpha = 0.8f, WhiteScreenEffectType whiteScreenEffectType = WhiteScreenEffectType.FadeInFadeOut, bool forced = false)
    {
        // Without forced, a running effect keeps its current timer and settings.
        if (m_isPlayWhiteScreenEffect==true && forced == false)
        {
            return;
        }

        m_isPlayWhiteScreenEffect = true;
        m_whiteEffectTimer = 0f;
        m_whiteEffectTime = time;
        m_whiteEffectMaxAlpha = maxAlpha;
        m_whiteScreenEffectType = whiteScreenEffectType;
        // The overlay starts transparent, at unit scale and centred. StopWhiteScreenEffect hides
        // it by scaling it to zero, not by changing its alpha.
        whiteBoard.color = new Color(0f,0f,0f,0f);
        whiteBoard.transform.localScale = Vector3.one;
        whiteBoard.transform.localPosition = new Vector3(0f,0f,0f);
    }

    //! 흰 화면 연출 중지.
    public void StopWhiteScreenEffect()
    {
        m_isPlayWhiteScreenEffect = false;
        whiteBoard.transform.localScale = Vector3.zero;
    }

    private void _UpdateWhiteScreenEffect()
    {
        if (m_isPlayWhiteScreenEffect==false)
        {
            return;
        }

        m_whiteEffectTimer += Time.deltaTime;

        // Progress is elapsed time over duration, capped at 1. With time 2, after 0.5 s the
        // progress is 0.25.
        float alpha = Mathf.Min(m_whiteEffectTimer/m_whiteEffectTime,1f);
        switch(m_whiteScreenEffectType)
        {
            case WhiteScreenEffectType.FadeInFadeOut:
                // The first 40% of the duration eases in and the remaining 60% eases out, so with
                // time 2 the peak is at 0.8 s. Alpha never exceeds maxAlpha.
                if (alpha <= 0.4f)
                {
                    alpha = Ease.sineOut(alpha/0.4f);
                    whiteBoard.alpha = Mathf.Min(alpha, m_whiteEffectMaxAlpha);
                }
                else
                {
                    // Runs once, on the first frame past the 40% mark, while the overlay is near
                    // its peak.
                    if (process != null)
                    {
                        this.process();
                        this.process = null;
                    }
                    alpha = 1f-Ease.sineOut((alpha-0.4f)/0.6f);
                    whiteBoard.alpha = Mathf.Min(alpha, m_whiteEffectMaxAlpha);
                }
                break;
            case WhiteScreenEffectType.FadeInDelayFadeOut:
                // Fades in over the first 20% of the duration, holds at maxAlpha until 90%, then
                // fades out over the last 10% with a sine-in curve.
                if (alpha <= 0.2f)
                {
                    alpha = Ease.sineOut(alpha/0.2f);
                    whiteBoard.alpha = Mathf.Min(alpha, m_whiteEffectMaxAlpha);
                }
                else if (alpha <= 0.9f)
                {
                    if (process != null)
                    {
                        this.process();
                        this.process = null;
                    }
                    whiteBoard.alpha = m_whiteEffectMaxAlpha;
                }
                else
                {
                    alpha = 1f-Ease.sineIn((alpha-0.9f)/0.1f);
                    whiteBoard.alpha = Mathf.Min(alpha, m_whiteEffectMaxAlpha);
                }
                break;
        }

        // callBack fires before the overlay is hidden. It is then cleared, so a later effect
        // started without StartStageFrame's callback does not run it again.
        if (m_whiteEffectTimer>=m_whiteEffectTime)
        {
            if (callBack != null)
            {
                callBack();
                callBack = null;
            }
            StopWhiteScreenEffect();
        }
    }

    void Update()
    {
        _UpdateWhiteScreenEffect();
    }
}
