/*
 * Represents a hunter or Jeff: a unit whose HP is kept in a CSecureVar and whose stats and
 * equipment come from the matching UserRecord. CreateModel loads one Spine skeleton per weapon
 * model. EquipItem applies the armor skin to all of them and shows only the one for the equipped
 * weapon. Animation calls are mirrored to every model, and Attack damages a target, drains HP by
 * the weapon's rebound, then messages the FSM.
 */
using System.Collections.Generic;
using Spine;
using CytaVan;
using UnityEngine;

public class HunterObject : TObject {
    public enum HunterType {
        hunter = 0,
        jeff,
    }

    public HunterType hunterType;
    public int sortingOrder;

    /// <summary>
    /// Keyed by weapon model name. It stays empty until CreateModel runs, so EquipItem and the
    /// animation methods do nothing before then.
    /// </summary>
    private Dictionary<string, SkeletonAnimation> mModels = new Dictionary<string, SkeletonAnimation>();

    private CSecureVar<double> mHP = new CSecureVar<double>();
    public UISprite gauge;
    public GameObject tiredIcon;

    public bool isTired;
    public bool isFixed;

    public UserRecord.HunterRecord hunterRecord {
        get {
            return (hunterType == HunterType.hunter ? UserRecord.hunterRecord : UserRecord.jeffRecord);
        }
    }

    public double hp {
        get {
            return mHP.Get();
        }
        set {
            mHP.Set(value);
        }
    }

    public void Init() {
        _Init();
    }

    protected override void _Init() {
        // Runs once: it creates the FSM, fills HP to total health, clears tiredness and equips.
        if(!mInited) {
            mObjType = ObjectType.Hunter;
            mFsm = new CFSM_Hunter();
            mFsm.ownerObject = this;

            hp = hunterRecord.GetTotalHealth();
            SetTired(false);
            EquipItem();
            mInited = true;
        }
    }

    public void FullRecovery() {
        hp = hunterRecord.GetTotalHealth();
        // The gauge shows HP over total health, clamped to 0–1. For example, 30 of 120 gives 0.25.
        gauge.fillAmount = Mathf.Clamp01((float)hp / hunterRecord.GetTotalHealth());
        SetTired(false);
    }

    public void UpdateHPGauge() {
        gauge.fillAmount = Mathf.Clamp01((float)hp / hunterRecord.GetTotalHealth());
    }

    public void CreateModel() {
        foreach(SkeletonAnimation model in mModels.Values) {
            if(model != null) {
                DestroyImmediate(model.gameObject);
            }
        }
        mModels.Clear();

        for(int i = 0; i < WeaponTable.modelList.Count; i++) {
            // Resource path is Hunter/{type}_{model}/{type}_{model}. Each model gets sortingOrder
            // plus its index, so models draw in list order.
            string name = string.Format("{0}_{1}", hunterType.ToString(), WeaponTable.modelList[i]);
            GameObject temp = ResourcesManager.LoadAsset<GameObject>(string.Format("Hunter/{0}/{0}", name));
            GameObject modelObject = Instantiate(temp) as GameObject;

            modelObject.transform.parent = transform;
            modelObject.transform.localPosition = Vector3.zero;
            modelObject.transform.localScale = Vector3.one;
            modelObject.layer = gameObject.layer;
            SkeletonAnimation skeletonAnimation = modelObject.GetComponent<SkeletonAnimation>();
            skeletonAnimation.renderer.sortingOrder = sortingOrder + i;
            skeletonAnimation.Reset();
            // A duplicate model name in the list makes Dictionary.Add throw.
            mModels.Add(WeaponTable.modelList[i], skeletonAnimation);
        }
    }

    // 장비 장착
    public void EquipItem() {
        foreach(KeyValuePair<string, SkeletonAnimation> model in mModels) {
            SkeletonAnimation skeletonAnimation = model.Value;
            skeletonAnimation.skeleton.SetSkin(hunterRecord.GetEquipArmor().skin);
            if(model.Key == hunterRecord.GetEquipWeapon().model) {
                skeletonAnimation.skeleton.SetAttachment("weapon", hunterRecord.GetEquipWeapon().weaponName);
            }
            // Non-matching models are hidden by zero scale rather than deactivated.
            skeletonAnimation.transform.localScale = (model.Key == hunterRecord.GetEquipWeapon().model ? Vector3.one : Vector3.zero);
        }
    }

    public void Attack(MonsterObject target, Vector3 hitPosition) {
        if(target != null) {
            SoundManager.instance.PlayUISound(SoundManager.SoundType.weapon, hunterRecord.GetEquipWeapon().hitSound);
            target.OnDamage(hunterRecord.GetAttack() + hunterRecord.GetEquipWeapon().attack, hunterRecord.CheckCritical(), hitPosition);
        }

        // Rebound is paid even with no target. At 0 or below, HP is clamped to 0 and the hunter
        // becomes tired.
        hp = hp - hunterRecord.GetEquipWeapon().rebound;
        gauge.fillAmount = Mathf.Clamp01((float)hp / hunterRecord.GetTotalHealth());
        if(hp <= 0) {
            hp = 0;
            SetTired(true);
        }

        CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_ATTACK);
    }

    public void SetTired(bool isTired) {
        this.isTired = isTired;
        tiredIcon.SetActive(isTired);
    }

    public void SetFixed(bool isFixed) {
        this.isFixed = isFixed;
        if(isFixed) {
            CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_FIX);
        } else {
            isTired = false;
        }
    }

    public void HPRecoveryForTick() {
        // Recovery is per second, scaled by the frame time and capped at total health.
        hp = hp + hunterRecord.GetTotalRecovery() * Time.deltaTime;
        if(hp > hunterRecord.GetTotalHealth()) {
            hp = hunterRecord.GetTotalHealth();
        }

        gauge.fillAmount = Mathf.Clamp01((float)hp / hunterRecord.GetTotalHealth());
    }

    public void Ready() {
        CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_READY);
    }

    /// <summary>
    /// True only if every model has the animation. It is also true when there are no models.
    /// </summary>
    public override bool AvailableAnimationName(string animationName) {
        foreach(KeyValuePair<string, SkeletonAnimation> model in mModels) {
            SkeletonAnimation skeletonAnimation = model.Value;
            if(skeletonAnimation.state.Data.skeletonData.FindAnimation(animationName) == null) {
                return false;
            }
        }

        return true;
    }

    public override void SetActive(bool active) {
        // Init first ensures the FSM exists before activation.
        Init();
        base.SetActive(active);
    }

    protected override bool _Update() {
        if(!base._Update()) {
            return false;
        }


        return true;
    }

    public override TrackEntry PlayAnimation(string animationName, bool loop = false) {
        TrackEntry tempTrackEntry = null;

        foreach(KeyValuePair<string, SkeletonAnimation> model in mModels) {
            SkeletonAnimation skeletonAnimation = model.Value;
            tempTrackEntry = skeletonAnimation.state.SetAnimation(0, animationName, loop);
        }

        // Returns the last model's entry, or null when no models exist.
        return tempTrackEntry;
    }

    public override TrackEntry PlayAnimationQueued(string animationName, bool loop = false, int delayTime = 0) {
        TrackEntry tempTrackEntry = null;

        foreach(KeyValuePair<string, SkeletonAnimation> model in mModels) {
            SkeletonAnimation skeletonAnimation = model.Value;
            tempTrackEntry = skeletonAnimation.state.AddAnimation(0, animationName, loop, delayTime);
        }

        return tempTrackEntry;
    }
}
