/*
 * Base for hunter and monster objects. It caches the transform and a 2D collider, holds the active
 * flag and the state machine, and steps that machine in Update only while active. A subclass has
 * to create mFsm before the object becomes active, because _Update reads it without a null check.
 * Showing and hiding also toggle the component's enabled flag, and hiding parks the object far
 * offscreen. The animation helpers play on track 0 of the Spine skeleton.
 */
using UnityEngine;

public class TObject : MonoBehaviour
{
    public enum ObjectType
    {
        None,
        Hunter,
        Monster
    }

    #region variable

    protected bool mInited = false;
    protected bool mIsActive;
    protected ObjectType mObjType;
    protected int mSubType;

    protected Collider2D mCachedCollider2D;
    protected Transform mCachedTransform;

    protected CFSM mFsm;
    public FSM_STATE currentState;
    public STATE_STEP currentStateStep;

    #endregion

    protected CFSMMsg mCurrentFSMMsg = new CFSMMsg();

    #region property
    public bool isActive
    {
        get { return mIsActive; }
    }

    public ObjectType objType
    {
        get { return mObjType; }
    }

    public int subType
    {
        get { return mSubType; }
    }

    public Transform modelTransform { get; protected set; }

    public SkeletonAnimation modelSkeleton { get; protected set; }

    /// <summary>
    /// Found lazily on the model, adding a BoxCollider2D when the model has none. Returns null
    /// while modelTransform is unset.
    /// </summary>
    public Collider2D cachedCollider2D
    {
        get
        {
            if (mCachedCollider2D == null && modelTransform != null)
            {
                mCachedCollider2D = modelTransform.GetComponent<Collider2D>();
                if (mCachedCollider2D == null)
                {
                    mCachedCollider2D = modelTransform.gameObject.AddComponent<BoxCollider2D>();
                }
            }

            return mCachedCollider2D;
        }
    }

    public Transform cachedTransform
    {
        get
        {
            if (mCachedTransform == null)
            {
                mCachedTransform = GetComponent<Transform>();
            }

            return mCachedTransform;
        }
    }

    public CFSM fsm
    {
        get { return mFsm; }
    }

    public CFSMMsg currentFSMMsg
    {
        set
        {
            mCurrentFSMMsg = value;
        }
        get
        {
            return mCurrentFSMMsg;
        }
    }
    #endregion

    /// <summary>
    /// Loads the Unit/Hunter or Unit/Monster prefab. Returns null for None or when the prefab lacks
    /// the matching component; otherwise it records the type.
    /// </summary>
    public static TObject CreateObject(ObjectType objectType)
    {
        // create game object from resource prefab
        GameObject go;

        TObject tObject = null;

        switch (objectType)
        {
            case ObjectType.Hunter:
                go = Instantiate(ResourcesManager.LoadAsset<GameObject>(string.Format("Unit/{0}", objectType.ToString()))) as GameObject;
                tObject = go.GetComponent<HunterObject>();
                break;
            case ObjectType.Monster:
                go = Instantiate(ResourcesManager.LoadAsset<GameObject>(string.Format("Unit/{0}", objectType.ToString()))) as GameObject;
                tObject = go.GetComponent<MonsterObject>();
                break;
        }

        if (tObject != null)
        {
            tObject.mObjType = objectType;
        }

        return tObject;
    }
    
    /// <summary>
    /// Disabling the component also stops Unity from calling Update while the object is inactive.
    /// </summary>
    public virtual void SetActive(bool active)
    {
        mIsActive = active;
        enabled = active;
    }

    public virtual void ShowObject()
    {
        SetActive(true);
    }

    public virtual void ShowObject(Vector3 position)
    {
        cachedTransform.position = position;
        SetActive(true);
    }

    public virtual void HideObject()
    {
        cachedTransform.position = new Vector3(9999f, 9999f, 0f);
        SetActive(false);
    }

    /// <summary>
    /// Runs once; the starting state is hide.
    /// </summary>
    protected virtual void _Init()
    {
        if (mInited)
        {
            return;
        }

        mInited = true;
        currentState = FSM_STATE.FSM_STATE_ID_HIDE;
    }
    public virtual void ResetData()
    {

    }

    public virtual void PushFSMMsg(CFSMMsg msg)
    {
        if (fsm != null)
        {
            fsm.AddFSMMsg(msg);
        }
    }

    public void Release()
    {
        mCurrentFSMMsg = null;
    }

    public virtual void Update()
    {
        _Update();
    }

    /// <summary>
    /// Records the state before stepping the machine, so currentState shows the state from the
    /// start of this frame.
    /// </summary>
    protected virtual bool _Update()
    {
        if (!mIsActive)
        {
            return false;
        }

        currentState = mFsm.currStateID;
        mFsm.Update();
        return true;
    }

    public virtual bool AvailableAnimationName(string animationName)
    {
        Spine.Animation anim = modelSkeleton.state.Data.skeletonData.FindAnimation(animationName);
        if (anim == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// SetAnimation replaces whatever is playing on track 0. PlayAnimationQueued uses AddAnimation
    /// to queue the animation behind the current one after delayTime.
    /// </summary>
    public virtual Spine.TrackEntry PlayAnimation(string animationName, bool loop = false)
    {
        return modelSkeleton.state.SetAnimation(0, animationName, loop);
    }

    public virtual Spine.TrackEntry PlayAnimationQueued(string animationName, bool loop = false, int delayTime = 0)
    {
        return modelSkeleton.state.AddAnimation(0, animationName, loop, delayTime);
    }
}
