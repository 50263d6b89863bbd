/*
 * Plays background music and short effects through a single lazily created manager that survives
 * scene loads. Clips are addressed by a "type/name" path built from the enum member names; they
 * are preloaded into a cache at init and loaded on demand otherwise. Music goes through one
 * looping AudioSource, and a request for the track already requested is skipped. Effects play on
 * pooled SoundObject children: each clip gets at most five objects, reused round-robin, and each
 * object goes back to the pool when its end callback fires. Music and effect on/off flags come
 * from player preferences and are read again by ChangeVolum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SoundManager : MonoBehaviour
{
    #region Sound Enum
    public enum AudioSourceType
    {
        bgm,
        effect,
        loopEffect,
    }
    /// <summary>
    /// Member names also serve as the folder part of resource paths through ToString, so renaming
    /// one changes which assets are found.
    /// </summary>
    public enum SoundType
    {
        bgm,
        effect,
        weapon,
        outofindex,
    }
    /// <summary>
    /// Member names are the clip file names under "effect/". LoadSound walks from main_btn up to
    /// but excluding outofindex, so none is never preloaded and new members must sit before
    /// outofindex.
    /// </summary>
    public enum effectSoundName
    {
        none = -1,
        main_btn = 0,
        hit,
        boss_attack_1,
        boss_attack_2,
        boss_attack_3,
        boss_captured,
        boss_failed,
        btn_buy,
        btn_fail,
        btn_upgrade,
        repair,
        tired_hunter,
        tired_jeff,
        captured,
        timemachine,
        lucky,
        warning,
        effect_camera,
        outofindex,
    }
    /// <summary>
    /// Clip names under "bgm/". StageManager requests main_bgm_1 to main_bgm_3 and boss_bgm by
    /// string, so these names must match.
    /// </summary>
    public enum bgmSoundName
    {
        none = -1,
        main_bgm_3 = 0,
        boss_bgm,
        main_bgm_1,
        main_bgm_2,
        synopsis,
        outofindex,
    }
    /// <summary>
    /// Clip names under "weapon/", preloaded in declaration order up to outofindex.
    /// </summary>
    public enum weaponSoundName
    {
        weapon_bazooka,
        weapon_bomb,
        weapon_laser_l,
        weapon_laser_s,
        weapon_poison,
        weapon_riple,
        weapon_shotgun,
        weapon_throw,
        hit_arrow,
        hit_basic,
        hit_gun,
        hit_stone,
        hit_sword,
        hit_twig,
        outofindex,
    }
    #endregion
    static SoundManager s_instance;
    /// <summary>
    /// Reading this builds the manager from its prefab if none exists. OnDestroy clears the field,
    /// so the next read builds a new one.
    /// </summary>
    public static SoundManager instance
    {
        get
        {
            if (s_instance == null)
            {
                CreateSoundManager();
            }
            return s_instance;

        }
    }

    protected Transform m_cachedTransform;
    public Transform cachedTransform
    {
        get
        {
            if (m_cachedTransform == null)
            {
                m_cachedTransform = transform;
            }
            return m_cachedTransform;
        }
    }

    /// <summary>
    /// Idle SoundObjects: filled with four at init, drained by GetSoundObject and refilled by each
    /// play's end callback.
    /// </summary>
    Queue<SoundObject> m_soundObjectPool = new Queue<SoundObject>();
    public GameObject soundSourcePool;
    public AudioSource bgmSource;

    bool m_isInited = false;

    bool m_bgmOn;
    bool m_effectOn;
    float m_bgmVolume;
    float m_effectVolume;
    /// <summary>
    /// Per-clip playback state: the SoundObjects currently assigned to the clip (at most five), the
    /// slot used by the last play, and the RealTime of that play, which PlaySound uses for its 0.1
    /// second throttle.
    /// </summary>
    public class ActiveSoundInfo
    {
        public int index = 0;
        public List<SoundObject> activeSoundObjList = new List<SoundObject>();
        public float lastPlayTime;
    }
    /// <summary>
    /// Name of the last requested music track, stored even when its clip was missing or music was
    /// off; PlayBgm ignores repeat requests for it.
    /// </summary>
    string m_prevBgm = string.Empty;
    Dictionary<AudioClip, ActiveSoundInfo> m_activeSoundInfo = new Dictionary<AudioClip, ActiveSoundInfo>();
    /// <summary>
    /// Clip cache keyed by "type/name", e.g. "effect/hit"; filled by LoadSound and by _GetAudioClip
    /// on a miss.
    /// </summary>
    Dictionary<string, AudioClip> m_sounds = new Dictionary<string, AudioClip>();

    #region Sound Creation
    public static void CreateSoundManager()
    {
        if (s_instance == null)
        {
            GameObject soundPrefab = ResourcesManager.LoadAsset<GameObject>("UI/SoundManager");
            GameObject newObject = Instantiate(soundPrefab) as GameObject;
            // With an active prefab, Awake runs inside Instantiate, so the new manager is already
            // initialised by the time s_instance is assigned.
            s_instance = newObject.GetComponent<SoundManager>();
        }
    }
    #endregion
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        _init();
    }

    void OnDestroy()
    {
        s_instance = null;
    }

    public void init()
    {
        _init();
    }
    void _init()
    {
        // Runs once; later calls do nothing, so the cache and pool are not rebuilt. Volumes start
        // at full, and only the on/off flags come from saved preferences.
        if(!m_isInited)
        {
            m_bgmVolume = 1.0f;
            m_effectVolume = 1.0f;

            m_bgmOn = PlayerPrefsManager.IsOnMusic();
            m_effectOn = PlayerPrefsManager.IsOnSFX();

            LoadSound();
            CreateSoundPools();
            m_isInited = true;
        }
    }

    void CreateSoundPools()
    {
        const int POOL_SIZE = 4;
        for (int i = 0; i < POOL_SIZE; i++)
        {
            GameObject soundPrefab = ResourcesManager.LoadAsset<GameObject>("Sound/SoundObject");
            GameObject newObject = Instantiate(soundPrefab) as GameObject;
            // Every pooled object sits at the local origin of soundSourcePool, which must be
            // assigned on the prefab.
            newObject.transform.parent = soundSourcePool.transform;
            newObject.transform.localPosition = Vector3.zero;
            m_soundObjectPool.Enqueue(newObject.GetComponent<SoundObject>());
        }
    }

    /// <summary>
    /// Reads the music and effect switches again and resets both volumes to 1. Turning music off
    /// stops the source; turning it on restarts the assigned clip only if it is not already
    /// playing. The effect flag only affects later plays, so effects already sounding keep going.
    /// </summary>
    public void ChangeVolum()
    {
        m_bgmVolume = 1.0f;
        m_effectVolume = 1.0f;
        m_bgmOn = PlayerPrefsManager.IsOnMusic();
        if(!m_bgmOn)
        {
            StopBgm();
        }
        else
        {
            if (bgmSource.isPlaying == false)
                PlayBgm();
        }
        m_effectOn = PlayerPrefsManager.IsOnSFX();
    }

    public void setParent(Transform parent)
    {
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
    }

    public void setParent(Camera camera)
    {
        transform.parent = camera.transform;
        transform.localPosition = Vector3.zero;        
    }

    /// <summary>
    /// Emptying the cache stops nothing; later requests reload clips lazily through _GetAudioClip.
    /// </summary>
    public void SoundClear()
    {
        m_sounds.Clear();
    }

    /// <summary>
    /// Preloads every clip named in the three enums, keyed like "bgm/main_bgm_3". Clips that fail
    /// to load are skipped and can be retried later through _GetAudioClip. Clearing first keeps Add
    /// from hitting a duplicate key when this runs again.
    /// </summary>
    public void LoadSound()
    {
        m_sounds.Clear();

        string resourceURI = string.Empty;
        for (var n = bgmSoundName.main_bgm_3; n < bgmSoundName.outofindex; n++)
        {
            resourceURI = string.Format("{0}/{1}", SoundType.bgm.ToString(), n.ToString());
            AudioClip audioClip = ResourcesManager.LoadAsset<AudioClip>(resourceURI);
            if (audioClip != null)
            {
                m_sounds.Add(resourceURI, audioClip);
            }
        }
        for (var n = effectSoundName.main_btn; n < effectSoundName.outofindex; n++)
        {
            resourceURI = string.Format("{0}/{1}", SoundType.effect.ToString(), n.ToString());
            AudioClip audioClip = ResourcesManager.LoadAsset<AudioClip>(resourceURI);
            if (audioClip != null)
            {
                m_sounds.Add(resourceURI, audioClip);
            }
        }

        for (var n = weaponSoundName.weapon_bazooka; n < weaponSoundName.outofindex; n++)
        {
            resourceURI = string.Format("{0}/{1}", SoundType.weapon.ToString(), n.ToString());
            AudioClip audioClip = ResourcesManager.LoadAsset<AudioClip>(resourceURI);
            if (audioClip != null)
            {
                m_sounds.Add(resourceURI, audioClip);
            }
        }
    }

    public void StopBgm()
    {
        bgmSource.Stop() ;
    }
    /// <summary>
    /// Resumes whatever clip is assigned, without touching volume or loop settings, and does
    /// nothing while music is off.
    /// </summary>
    public void PlayBgm()
    {
        if (m_bgmOn)
            bgmSource.Play();
    }
    public void PlayBgm(SoundType soundType, string name, float volume = 1.0f)
    {
        // A call with the same name as last time does nothing, so repeated calls for the current
        // track don't restart it.
        if (m_prevBgm != name)
        {
            AudioClip audioClip = _GetAudioClip(soundType, name);
            if (audioClip != null)
            {
                // The clip is assigned even while music is off, so ChangeVolum's PlayBgm can start
                // it later. Volume, loop and pitch are set here only when music is on.
                bgmSource.clip = audioClip;
                if (m_bgmOn)
                {
                    bgmSource.volume = m_bgmVolume * volume;
                    bgmSource.loop = true;
                    bgmSource.pitch = 1;
                    bgmSource.Play();
                }
            }
            m_prevBgm = name;
        }
    }
    /// <summary>
    /// Takes an idle object, or builds a new one when the queue is empty. New objects join the
    /// queue only after a playback on them ends, so the pool grows to meet peak demand.
    /// </summary>
    private SoundObject GetSoundObject()
    {
        if (m_soundObjectPool.Count > 0)
        {
            return m_soundObjectPool.Dequeue();
        }
        else
        {
            GameObject soundPrefab = ResourcesManager.LoadAsset<GameObject>("Sound/SoundObject");
            GameObject newObject = Instantiate(soundPrefab) as GameObject;
            newObject.transform.parent = soundSourcePool.transform;
            newObject.transform.localPosition = Vector3.zero;
            return newObject.GetComponent<SoundObject>();
        }
    }

    public void StopSound(SoundType soundType, string name)
    {
        AudioClip audioClip = _GetAudioClip(soundType, name);
        if (audioClip != null && m_activeSoundInfo.ContainsKey(audioClip) == true)
        {
            ActiveSoundInfo activeSoundInfo = m_activeSoundInfo[audioClip];
            // Iterates a copy because each StopSound runs the end callback, which removes that
            // object from this list.
            foreach (SoundObject soundObj in activeSoundInfo.activeSoundObjList.ToArray())
            {
                soundObj.StopSound();
            }
        }
    }

    /// <summary>
    /// Same as PlaySound but without the 0.1 second throttle, so rapid repeats of one clip each
    /// sound.
    /// </summary>
    public void PlayUISound(SoundType soundType, string name, bool isLoop = false)
    {
        if (m_effectOn)
        {
            AudioClip audioClip = _GetAudioClip(soundType, name);
            if (audioClip != null)
            {

                ActiveSoundInfo activeSoundInfo = null;
                if (m_activeSoundInfo.TryGetValue(audioClip, out activeSoundInfo) == false)
                {
                    activeSoundInfo = new ActiveSoundInfo();
                    m_activeSoundInfo.Add(audioClip, activeSoundInfo);
                }
                // Once five objects are on this clip, slots are reused round-robin: after five
                // overlapping plays the index is 4, so the sixth uses slot (4 + 1) % 5 = 0 and
                // cuts that play short. Below five, a fresh object is appended and used. Objects
                // are only added below five, so the index always points inside the list.
                if (activeSoundInfo.activeSoundObjList.Count >= 5)
                {
                    activeSoundInfo.index = (activeSoundInfo.index + 1) % 5;
                }
                else
                {
                    activeSoundInfo.activeSoundObjList.Add(GetSoundObject());
                    activeSoundInfo.index = activeSoundInfo.activeSoundObjList.Count - 1;
                }
                activeSoundInfo.lastPlayTime = RealTime.time;

                SoundObject soundObj = activeSoundInfo.activeSoundObjList[activeSoundInfo.index];
                // Replaying a reused object replaces its earlier end callback without running it.
                // The callback that does run removes the object from this clip's list and returns
                // it to the pool.
                soundObj.PlaySound(audioClip, () =>
                {
                    activeSoundInfo.activeSoundObjList.Remove(soundObj);
                    m_soundObjectPool.Enqueue(soundObj);
                }, m_effectVolume, isLoop);
            }
        }
    }

    public void PlaySound(SoundType soundType, string name, bool isLoop = false)
    {
        if(m_effectOn)
        {
            AudioClip audioClip = _GetAudioClip(soundType, name);
            if (audioClip != null)
            {
                ActiveSoundInfo activeSoundInfo = null;
                if (m_activeSoundInfo.TryGetValue(audioClip, out activeSoundInfo) == true)
                {
                    // Drops a repeat of the same clip within 0.1 s of its last play: after a play
                    // at 2.00, a call at 2.05 is ignored and one at 2.10 goes through.
                    if (activeSoundInfo.lastPlayTime + 0.1f > RealTime.time)
                    {
                        return;
                    }
                }
                else
                {
                    activeSoundInfo = new ActiveSoundInfo();
                    m_activeSoundInfo.Add(audioClip, activeSoundInfo);
                }

                // Slot choice works as in PlayUISound.
                if (activeSoundInfo.activeSoundObjList.Count >= 5)
                {
                    activeSoundInfo.index = (activeSoundInfo.index + 1) % 5;
                }
                else
                {
                    activeSoundInfo.activeSoundObjList.Add(GetSoundObject());
                    activeSoundInfo.index = activeSoundInfo.activeSoundObjList.Count - 1;
                }
                activeSoundInfo.lastPlayTime = RealTime.time;

                SoundObject soundObj = activeSoundInfo.activeSoundObjList[activeSoundInfo.index];
                soundObj.PlaySound(audioClip, () =>
                {
                    activeSoundInfo.activeSoundObjList.Remove(soundObj);
                    m_soundObjectPool.Enqueue(soundObj);
                }, m_effectVolume, isLoop);
            }
        }
    }
    private AudioClip _GetAudioClip(SoundType soundType, string name)
    {
        // On a cache miss, the clip is loaded by path. Failed loads are not cached, so a missing
        // clip is looked up again on every request and the caller gets null.
        string resourceURI = string.Format("{0}/{1}", soundType.ToString(), name);
        AudioClip audioClip = null;
        if (m_sounds.ContainsKey(resourceURI) == true)
        {
            audioClip = m_sounds[resourceURI];
        }
        else
        {
            audioClip = ResourcesManager.LoadAsset<AudioClip>(resourceURI);
            if (audioClip != null)
            {
                m_sounds.Add(resourceURI, audioClip);
            }
        }
        return audioClip;
    }

}
