/*
 * Wraps a Spine SkeletonAnimation on the same object to provide play, queue, pause and stop, and
 * to track the entry that is currently playing. Awake caches the component. Start takes its
 * AnimationState, stops it, and subscribes to Spine's Event and End callbacks, which OnEnable and
 * OnDisable then attach and detach. Play, CrossFade and CrossFadeAuto replace the current track
 * and re-enable the component if it was stopped. The End callback advances m_currentTrack to the
 * queued next entry for non-looping animations. Listeners set through EventTrigger and
 * EndEventTrigger receive forwarded events.
 */
using UnityEngine;
using Spine;

[System.Serializable]
public class SpineAnimationManager : MonoBehaviour
{

    // 스파인 파일 제공
    // http://ko.esotericsoftware.com/spine-unity-download

    // 참고 문서
    // http://ko.esotericsoftware.com/spine-applying-animations

    public delegate void AnimationEventListener(string eventName, int param);
    public delegate void AnimationEndListener();

    int m_currentTrackIndex;
    Spine.TrackEntry m_currentTrack;

    SkeletonAnimation m_skeletonAnimation;
    Spine.AnimationState m_animationState;

    /// <summary>
    /// Guards against subscribing to Spine events twice or unsubscribing handlers that were never
    /// added.
    /// </summary>
    bool m_catchEvent = false;

    AnimationEventListener m_eventTrigger;
    AnimationEndListener m_endEventTrigger;

    /// <summary>
    /// Start sets the stopped state, so nothing plays until a Play call.
    /// </summary>
    bool m_isPause = false;
    bool m_isStop = true;

    public Spine.TrackEntry currentTrack
    {
        get { return m_currentTrack; }
    }

   

    public SkeletonAnimation skeletonAnimation
    {
        get
        {
            return m_skeletonAnimation;
        }
    }

    public Spine.AnimationState spineAnimationState
    {
        get
        {
            return m_animationState;
        }
    }

    public AnimationEventListener EventTrigger
    {
        set
        {
            m_eventTrigger = value;
        }
    }

    public AnimationEndListener EndEventTrigger
    {
        set
        {
            m_endEventTrigger = value;
        }
    }

    public bool isPause
    {
        get { return m_isPause; }
    }

    void Awake() {
        m_skeletonAnimation = GetComponent<SkeletonAnimation>();

    }
        
    /// <summary>
    /// OnEnable runs before Start on first activation while the state is still null. Subscription
    /// for that first activation therefore happens here.
    /// </summary>
    void Start()
    {
        if (m_skeletonAnimation != null)
        {
            if (m_animationState == null)
            {
                m_animationState = m_skeletonAnimation.state;
                // Clears any tracks the component began with and disables it until something is
                // played.
                Stop();
            }
            SetCatchEvent(true);
        }
    }

    void OnEnable()
    {
        if (m_animationState != null)
        {
            SetCatchEvent(true);
        }
    }

    void OnDisable()
    {
        if (m_animationState != null)
        {
            SetCatchEvent(false);
        }
    }

    public void SetCatchEvent(bool isCatch)
    {
        // Subscribes or unsubscribes only when the requested state differs from the current one.
        if (m_catchEvent != isCatch)
        {
            if (isCatch)
            {
                m_animationState.Event += SpineAnimationEventListener;
                m_animationState.End += SpineAnimationEndListener;
            }
            else
            {
                m_animationState.Event -= SpineAnimationEventListener;
                m_animationState.End -= SpineAnimationEndListener;
            }

            m_catchEvent = isCatch;
        }
    }

    bool AvailableAnimation()
    {
        return (m_animationState != null);
    }

    /// <summary>
    /// Calling this can set m_animationState as a side effect, through GetAnimation.
    /// </summary>
    public bool AvailableAnimation(string animationName)
    {
        return (m_skeletonAnimation != null && GetAnimation(animationName) != null);
    }

    //현재 실행중인 애니메이션 페이드 제거 하고 바로 자동으로 페이드 적용
    public bool CrossFadeAuto(string animationName, bool loop = false, float speed = 1f, int track = 0)
    {
        // With nothing playing, this falls back to a plain Play. That Play keeps the requested
        // speed, whereas the resume below uses 1 and then overrides it.
        if (m_currentTrack == null)
        {
            return Play(animationName, loop, speed, track);
        }

        if (!AvailableAnimation(animationName))
            return false;

        if (m_isStop || m_isPause)
        {
            Play(1f);
        }

        // The new entry replaces whatever the track held, with no mix value set here.
        m_currentTrack = m_animationState.SetAnimation(track, animationName, loop);
        m_skeletonAnimation.timeScale = speed;
        return true;
    }

    //현재 실행중인 애니메이션 페이드에 (alpha 추가) + 바로 시작, 적용
    public bool CrossFade(string animationName, float alpha, bool loop = false, float speed = 1f, int track = 0)
    {
        if (m_currentTrack == null)
        {
            return Play(animationName, loop, speed, track);
        }

        if (!AvailableAnimation(animationName))
            return false;

        if (m_isStop || m_isPause)
        {
            Play(1f);
        }

        m_currentTrack = m_animationState.SetAnimation(track, animationName, loop);

        // The only difference from CrossFadeAuto: the caller's value is written to the new entry's
        // mix.
        m_currentTrack.mix = alpha;
        m_skeletonAnimation.timeScale = speed;
        
        return true;
    }

    /// <summary>
    /// Resumes from pause or stop. It returns true only when a track entry is already set, so after
    /// Stop it returns false.
    /// </summary>
    public bool Play(float speed = 1)
    {
        // Stop disabled the component, so it has to be switched back on before time can advance.
        if (m_isStop)
        {
            m_skeletonAnimation.enabled = true;
        }

        m_isPause = false;
        m_isStop = false;
        m_skeletonAnimation.timeScale = speed;


        if (m_currentTrack == null)
        {
            return false;
        }

        return true;
    }

    // 첫 바로 시작
    public bool Play(string animationName, bool loop = false, float speed = 1f, int track = 0)
    {
        if (!AvailableAnimation(animationName))
            return false;

        if (m_isStop || m_isPause)
        {
            // Resumes at the requested speed, so the component is enabled before the new track is
            // set.
            Play(speed);
        }

        m_currentTrack = m_animationState.SetAnimation(track, animationName, loop);
        m_skeletonAnimation.timeScale = speed;

        return true;
    }

    public bool PlayQueued(string animationName, bool loop = false, float speed = 1f, int track = 0, float delay = 0f)
    {
        if (!AvailableAnimation(animationName))
            return false;

        if (m_isStop || m_isPause)
        {
            Play(1f);
        }

        // The entry is appended after the track's current animation. m_currentTrack is left alone,
        // and the End listener later moves to it through next.
        m_animationState.AddAnimation(track, animationName, loop, delay);
        return true;
    }

    public bool IsPlaying()
    {
        if (m_currentTrack == null)
            return false;

        // Looping entries always count as playing. Other entries count while time is below
        // endTime.
        return m_currentTrack.loop ? true : (m_currentTrack.time < m_currentTrack.endTime);
    }

    public bool IsPlaying(string animationName)
    {
        if (m_currentTrack == null)
            return false;

        if (m_currentTrack.animation.name != animationName)
            return false;

        return m_currentTrack.loop ? true : (m_currentTrack.time < m_currentTrack.endTime);
    }

    /// <summary>
    /// Freezes by setting the time scale to zero. The flag makes the next play call resume first.
    /// </summary>
    public void Pause()
    {
        if (m_animationState != null)
        {
            m_skeletonAnimation.timeScale = 0;
            m_isPause = true;
        }
    }

    public void SetSpeed(float speed)
    {
        if (m_animationState != null)
        {
            m_skeletonAnimation.timeScale = speed;
        }
    }

    /// <summary>
    /// Clears all tracks, unlike SetStop, and disables the component.
    /// </summary>
    public void Stop()
    {
        if (m_animationState != null)
            m_animationState.ClearTracks();


        m_currentTrack = null;
        m_isStop = true;
        m_skeletonAnimation.enabled = false;
    }

    /// <summary>
    /// Marks the wrapper stopped and disables the component but leaves Spine's tracks intact. It
    /// does nothing if the wrapper is already stopped.
    /// </summary>
    public void SetStop()
    {
        if (m_isStop)
        {
            return;
        }      

        m_currentTrack = null;
        m_isStop = true;
        m_skeletonAnimation.enabled = false;
    }

    public Spine.Animation GetAnimation(string animationName)
    {
        if (m_animationState == null)
        {
            // Lazily obtains the state by resetting the skeleton if Start has not run yet.
            m_skeletonAnimation.Reset();
            m_animationState = m_skeletonAnimation.state;
        }

        if (m_animationState == null)
        {
            return null;
        }

        return m_animationState.Data.skeletonData.FindAnimation(animationName);
    }

    /// <summary>
    /// Forwards the Spine event's name and integer payload to the listener.
    /// </summary>
    public void SpineAnimationEventListener(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (m_eventTrigger != null)
        {
            m_eventTrigger(e.Data.Name, e.Int);
        }
    }

    public void SpineAnimationEndListener(Spine.AnimationState state, int trackIndex)
    {
        // Ignores End for any animation other than the one this wrapper is tracking.
        if (m_currentTrack == null || state.GetCurrent(trackIndex).animation.name != m_currentTrack.animation.name)
        {
            return;
        }

        if (m_endEventTrigger != null)
        {
            m_endEventTrigger();
        }

        // Moves to the queued follow-up entry, which is null when nothing was queued. Looping
        // entries stay current.
        if (!m_currentTrack.loop)
        {
            m_currentTrack = m_currentTrack.next;
        }
    }

    //spine 연동함수 끝
}
