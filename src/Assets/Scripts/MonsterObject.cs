/*
 * Runs one monster from its respawn until it dies or runs away. RespawnMonster loads the monster's
 * data and level, places it on a guide line of points and sends a move message to its state
 * machine; Move then steers it from point to point, and passing the last point makes it run away.
 * OnDamage lowers hp, starts a red tint and a shake that Update times out, and calls Die at zero
 * hp, which scales the drops and reports them. Bosses also run a countdown that starts at a guide
 * point; when it runs out, EndBossTime can pause the game and offer an ad for one extra 15-second
 * chance. CreateMonster has to run first, because it wires up the model and calls _Init.
 */
using UnityEngine;

public class MonsterObject : TObject
{
    #region field

    /// <summary>
    /// The path is chosen on each respawn by appear group. guidePointIndex is the point last
    /// reached, and the current segment runs from it to index + 1.
    /// </summary>
    private GuideLine guideLine;
    private int guidePointIndex;
    /// <summary>
    /// Scales every guide-point speed. For example, a point speed of 2 × a monster speed of 1 × 0.5
    /// gives 1 unit per second.
    /// </summary>
    private float fixedSpeed = 0.5f;

    /// <summary>
    /// isCheckBossTime is set once EndBossTime has run and blocks it from running again until
    /// StartBossTime clears it. bossTimeCheck records that a countdown has already started in this
    /// life, so later guide points do not restart it; RespawnMonster clears it.
    /// </summary>
    private bool isCheckBossTime;
    private bool bossTimeCheck;

    /// <summary>
    /// Level, hp, max hp and the countdown count are kept in CSecureVar wrappers and reached only
    /// through Get and Set in the properties below.
    /// </summary>
    CytaVan.CSecureVar<int> mLv = new CytaVan.CSecureVar<int>();
    CytaVan.CSecureVar<double> mHP = new CytaVan.CSecureVar<double>();
    CytaVan.CSecureVar<double> mMaxHP = new CytaVan.CSecureVar<double>();
    CytaVan.CSecureVar<int> mBossTimeCnt = new CytaVan.CSecureVar<int>();

    public UnitHPGauge hpGauge;

    public Transform body;
    public Transform modelParent;
    public Transform shadow;

    public Collider2D[] colliders;

    /// <summary>
    /// Per-call working values written by Move; they are public, so their latest state can be seen
    /// from outside.
    /// </summary>
    public Transform nextTransform;
    public Vector3 currentPosition;
    public Vector3 nextPosition;
    public Vector3 movePosition;
    
    float moveTimer;

    /// <summary>
    /// Drops computed in Die. meet and gold include the multiplier, but godStone does not.
    /// </summary>
    public long meet = 0;
    public long gold = 0;
    public long godStone = 0;
    #endregion

    #region property

    public MonsterData monsterData { get; private set; }

    public int lv
    {
        get
        {
            return mLv.Get();
        }
        set
        {
            mLv.Set(value);
        }
    }

    public double hp
    {
        get
        {
            return mHP.Get();
        }
        set
        {
            mHP.Set(value);
            
        }
    }

    public double maxHp
    {
        get
        {
            return mMaxHP.Get();
        }
        set
        {
            mMaxHP.Set(value);
        }
    }

    /// <summary>
    /// True whenever hp differs from maxHp, and that includes hp below zero.
    /// </summary>
    public bool isHurt
    {
        get
        {
            return hp != maxHp;
        }
    }

    /// <summary>
    /// Returns false until a respawn has set monsterData.
    /// </summary>
    public bool isBoss
    {
        get
        {
            return (monsterData != null) ? monsterData.isBoss : false;
        }
    }

    public bool isDie { get; private set; }

    public bool isRunAway { get; private set; }

    /// <summary>
    /// Each flag is set once the monster gets within 0.5 horizontally (x) or 1 vertically (y) of
    /// the next point. Both are cleared at the start of every segment.
    /// </summary>
    public bool xPass { get; private set; }
    public bool yPass { get; private set; }

    /// <summary>
    /// acc is 40% of moveMaxSpeed and is the per-second change applied to each speed component.
    /// </summary>
    public float acc { get; private set; }
    public float moveMaxSpeed { get; private set; }
    public float moveXSpeed { get; private set; }
    public float moveYSpeed { get; private set; }

    public bool isStartBossTime { get; private set; }
    public float bossTimer { get; private set; }
    public float bossTime { get; private set; }
    public int bossTimeCnt
    {
        get
        {
            return mBossTimeCnt.Get();
        }
        set
        {
            mBossTimeCnt.Set(value);
        }
    }

    #endregion

    /// <summary>
    /// x is the body transform plus the data offset; y is the top of the model's collider bounds
    /// plus the data offset.
    /// </summary>
    public Vector3 headPosition()
    {
        return new Vector3(body.position.x + monsterData.topPosition.x, modelTransform.collider2D.bounds.max.y + monsterData.topPosition.y, 0.0f);
    }

    /// <summary>
    /// Non-bosses are hit at the body. Bosses are hit at a random point up to 1 left or right of
    /// the head, with a y offset of randY - 3, which lies between 4 and 2 below it.
    /// </summary>
    public Vector3 GetHitPosition()
    {
        if (!isBoss)
        {
            return body.transform.position;
        }

        float randX = Random.Range(1.0f, -1.0f);
        float randY = Random.Range(1.0f, -1.0f);
        Vector3 position = headPosition();
        position.x += randX;
        position.y += randY -3f;
        return position;
    }

    /// <summary>
    /// The drop amounts come from the data table at the current level and are read by Die.
    /// </summary>
    public long GetDropMeet()
    {
        return monsterData.GetDropMeet(lv);
    }

    public long GetDropGold()
    {
        return monsterData.GetDropGold(lv);
    }

    public long GetDropGodStone()
    {
        return monsterData.GetDropGodStone(lv);
    }

    /// <summary>
    /// Resets the timer and clears isCheckBossTime so EndBossTime can fire again, then counts one
    /// more countdown. The idle message carries the monster's attack speed as its argument.
    /// </summary>
    public void StartBossTime()
    {
        isStartBossTime = true;
        isCheckBossTime = false;
        bossTimeCheck = true;
        bossTimer = 0.0f;

        hpGauge.ShowGauge();
        bossTimeCnt += 1;

        MainUI.Instance.userInfoUI.ShowBossTimeUI();
        CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_IDLE, monsterData.attackSpeed);
    }

    /**
    * chance to extend hunting time
    */
    public void OnMoreChance()
    {
        // The first countdown leaves the count at 1, so one extension gets through and raises it
        // to 2; any later call returns here. EndBossTime also offers the ad only while the count
        // is below 2.
        if (bossTimeCnt > 1)
        {
            return;
        }

        // The extension replaces the guide line's countdown length with a fixed value.
        bossTime = 15f;// boss time to additional time

        MainUI.Instance.userInfoUI.ShowBossTimeUI();
        hpGauge.ShowGauge();
        StartBossTime();
    }

    /// <summary>
    /// Shows the remaining whole seconds clamped to 0..100. For example, bossTime 30 and bossTimer
    /// 12.4 give RoundToInt(17.6) = 18.
    /// </summary>
    void _UpdateBossTime()
    {
        if (isStartBossTime)
        {
            bossTimer += Time.deltaTime;
            MainUI.Instance.userInfoUI.UpdateBossTime(Mathf.Clamp(Mathf.RoundToInt(bossTime - bossTimer), 0, 100));
            if (bossTimer >= bossTime)
            {
                EndBossTime();
            }
        }
    }

    /// <summary>
    /// Called from _UpdateBossTime when the time runs out. The isCheckBossTime guard lets it act
    /// only once per countdown. Passing force skips the fail sound and the ad offer and simply ends
    /// the countdown.
    /// </summary>
    public void EndBossTime(bool force = false)
    {
        if (isCheckBossTime)
        {
            return;
        }

        if (!force)
        {
            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.boss_failed.ToString());
        }

        isCheckBossTime = true;
        // The ad is offered only when an ad is ready, fewer than two countdowns have been used,
        // the call is not forced and the monster is alive. The game is frozen by setting timeScale
        // to 0 and stopping the music.
        if ((UnityEngine.Advertisements.Advertisement.IsReady(null) || GameSystem.Instance.IsInterstisialsAdReady) && bossTimeCnt < 2 && !force && !isDie)
        {
            SoundManager.instance.StopBgm();
            Time.timeScale = 0.0f;

            // The first callback accepts the offer and prefers a rewarded video, falling back to
            // an interstitial. The second callback declines: it resumes time and music and ends
            // the countdown.
            PopupUI.ShowFailPopup("", LangPack.Get("fail_boss"), () =>
            {
                if (UnityEngine.Advertisements.Advertisement.IsReady(null))// reward based video
                {
                    UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
                    // Restores time and music whatever the result. Only a finished video grants
                    // the extra chance; a skipped or failed one ends the countdown.
                    options.resultCallback = result =>
                    {
                        Time.timeScale = 1f;

                        SoundManager.instance.PlayBgm();

                        if (result == UnityEngine.Advertisements.ShowResult.Finished) // reward
                        {
                            UserRecord.huntingRecord.adShowCount++;
                            OnMoreChance();
                        }
                        else
                        {
                            isStartBossTime = false;
                            hpGauge.HideGauge();
                        }
                    };

                    UnityEngine.Advertisements.Advertisement.Show("rewardedVideoZone", options);
                }
                else if (GameSystem.Instance.IsInterstisialsAdReady)// interstitial based video
                {
                    // On completion this counts the shown ad and grants the extra chance.
                    GameSystem.Instance.ShowInterstitialAd( () =>
                    {
                        UserRecord.huntingRecord.adShowCount++;
                        OnMoreChance();
                    });
                }
            },
            () =>
            {
                Time.timeScale = 1f;
                SoundManager.instance.PlayBgm();

                // fail
                isStartBossTime = false;
                hpGauge.HideGauge();
            }, UIManager.Instance.transform);

        }
        else
        {
            // With no ad offer, the countdown stops and the gauge is hidden.
            isStartBossTime = false;
            hpGauge.HideGauge();
        }
    }

    /// <summary>
    /// Builds the monster from two prefabs: the shared shell "Monster/Monster", which carries this
    /// component, and the model at Monster/{name}/{name}, e.g. "Slime" gives "Monster/Slime/Slime".
    /// The model is parented under modelParent at zero offset and takes the shell's layer and tag.
    /// _Init runs last, because it needs modelTransform and modelSkeleton.
    /// </summary>
    public static MonsterObject CreateMonster(string modelName)
    {
        // create game object from resource prefab
        GameObject monsterPrefab = ResourcesManager.LoadAsset<GameObject>("Monster/Monster");
        GameObject go1 = Instantiate(monsterPrefab) as GameObject;

        monsterPrefab = ResourcesManager.LoadAsset<GameObject>(string.Format("Monster/{0}/{0}", modelName));
        GameObject go2 = Instantiate(monsterPrefab) as GameObject;

        MonsterObject monsterObject = go1.GetComponent<MonsterObject>();
        monsterObject.modelSkeleton = go2.GetComponent<SkeletonAnimation>();

        monsterObject.modelTransform = go2.transform;
        go2.transform.parent = monsterObject.modelParent;
        go2.transform.localPosition = Vector3.zero;

        go2.layer = go1.layer;
        go2.tag = go1.tag;

        monsterObject._Init();
        return monsterObject;
    }

    /// <summary>
    /// Runs once, guarded by mInited, and does not call the base version. If no body is assigned,
    /// it creates one under the model that follows only the position of a "body" bone when the
    /// skeleton has one. A missing gauge is loaded and placed 0.1 above the top of the model's
    /// collider. Finally it creates the state machine.
    /// </summary>
    protected override void _Init()
    {
        if (!mInited)
        {
            // create body transform
            if (body == null)
            {
                GameObject goBody = new GameObject("body");
                body = goBody.transform;
                body.parent = modelTransform;
                body.localPosition = Vector3.zero;
                body.localScale = Vector3.one;

                Spine.Bone bodyBone = modelSkeleton.skeleton.FindBone("body");
                if (bodyBone != null)
                {
                    var follower = goBody.AddComponent<BoneFollower>();
                    follower.skeletonRenderer = modelSkeleton;
                    follower.boneName = "body";
                    follower.followBoneRotation = false;
                    follower.followZPosition = false;
                }
            }

            // create gauge
            if (hpGauge == null)
            {
                GameObject hpGaugeObj = ResourcesManager.LoadAsset<GameObject>("UI/HPGauge");
                if (hpGaugeObj)
                {
                    GameObject go = Instantiate(hpGaugeObj) as GameObject;
                    go.transform.parent = cachedTransform;
                    go.transform.localPosition = new Vector3(0f, modelTransform.collider2D.bounds.max.y + 0.1f, 0f);
                    go.transform.localScale = Vector3.one;
                    hpGauge = go.GetComponent<UnitHPGauge>();
                }
            }

            mObjType = ObjectType.Monster;

            mFsm = new CFSM_Monster();
            mFsm.ownerObject = this;

            mInited = true;
        }
    }

    /// <summary>
    /// Order matters here. Data and level come before hp, because GetHP reads the level. The guide
    /// line comes before bossTime, which is read from it. The color is reset in case the monster
    /// died mid-tint. ShowObject activates the monster before the move message is sent.
    /// </summary>
    public void RespawnMonster(StageData.RespawnInfo respawnInfo)
    {
        isDie = false;
        isRunAway = false;

        bossTimeCheck = false;
        bossTimeCnt = 0;

        monsterData = respawnInfo.monsterData;
        lv = respawnInfo.level;

        maxHp = monsterData.GetHP(lv);
        hp = maxHp;
        _SetGuideLine(respawnInfo);

        bossTimer = 0.0f;
        bossTime = guideLine.bossTime;

        this.modelTransform.localScale = Vector3.one * monsterData.scale;
        shadow.localScale = Vector3.one * monsterData.shadowScale;
        if (isBoss)
        {
            // Depth scale is 1.3 - 0.2 × y. For example, y = -1 gives 1.5 and y = 2 gives 0.9;
            // bosses are capped at 1.0.
            modelParent.localScale = Vector3.one * Mathf.Min((1.3f - cachedTransform.localPosition.y * 0.2f), 1.0f); 
        }
        else
        {
            modelParent.localScale = Vector3.one * (1.3f - cachedTransform.localPosition.y * 0.2f);
        }
        this.modelParent.transform.localPosition = Vector3.zero;

        hpGauge.SetUnitObject(this);

        modelSkeleton.skeleton.SetSkin(monsterData.skin);
        ObjectManager.Instance.ActiveMonster(this);

        ChangeSkeletonColor(1.0f, 1.0f, 1.0f, 1.0f);

        ShowObject();
        CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_MOVE);
    }

    /// <summary>
    /// Needs at least two guide points. The starting velocity aims from point 0 toward point 1 at
    /// point 0's speed, with y scaled by 0.75, and the monster is snapped onto point 0.
    /// </summary>
    private void _SetGuideLine(StageData.RespawnInfo respawnInfo)
    {
        guideLine = StageManager.Instance.GetGuideLine(respawnInfo.appearGroup);
        guidePointIndex = 0;

        Vector3 dir = (guideLine.guidePoints[guidePointIndex + 1].transform.position - guideLine.guidePoints[guidePointIndex].transform.position).normalized;
        float speed = guideLine.guidePoints[guidePointIndex].moveSpeed * monsterData.moveSpeed * fixedSpeed;
        moveXSpeed = dir.x * speed;
        moveYSpeed = dir.y * speed * 0.75f;

        cachedTransform.position = guideLine.guidePoints[guidePointIndex].transform.position;

        _SetMoveInfo();
        _ResetPass();
    }

    /// <summary>
    /// The target speed comes from the next point. Nothing changes when there is no next point.
    /// </summary>
    private void _SetMoveInfo()
    {
        if (guideLine.guidePoints.Count <= guidePointIndex + 1)
        {
            return;
        }

        moveMaxSpeed = guideLine.guidePoints[guidePointIndex + 1].moveSpeed * monsterData.moveSpeed * fixedSpeed;
        acc = moveMaxSpeed * 0.4f;
    }
    /// <summary>
    /// Moves to the next segment, or runs away when none is left. A boss starts its countdown the
    /// first time this happens. While no boss is on stage, a normal monster pauses in idle for
    /// Util.Rand(1, 3) whenever Util.Rand(0, 9) returns less than 3.
    /// </summary>
    private void _IncreaseGuidePointIndex()
    {
        ++guidePointIndex;
        if (guidePointIndex + 1 < guideLine.guidePoints.Count)
        {
            _SetMoveInfo();
            _ResetPass();

            if (isBoss)
            {
                if (!bossTimeCheck)
                {
                    StartBossTime();
                }
            }
            else
            {
                if (StageManager.Instance.boss == null && Util.Rand(0, 9) < 3)
                {
                    CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_IDLE, Util.Rand(1, 3));
                }
            }
        }
        else
        {
            RunAway();
        }
    }

    private void _ResetPass()
    {
        xPass = false;
        yPass = false;
    }

    /// <summary>
    /// Hiding moves the object offscreen and deactivates it. The state machine is reset and its
    /// state recorded before the monster is handed back to ObjectManager.
    /// </summary>
    public void DeactiveMonster()
    {
        HideObject();
        if (hpGauge != null)
            hpGauge.HideGauge();

        mFsm.Reset();
        currentState = mFsm.currStateID;

        ObjectManager.Instance.DeactiveMonster(this);
    }

    /// <summary>
    /// Each call moves the monster one frame toward the next guide point. Interior points are
    /// clamped to x within ±2.8 and y within -4.0..3.68, while the first and last points stay
    /// unclamped.
    /// </summary>
    public void Move()
    {
        if (!mIsActive)
        {
            return;
        }

        int nextGuidePointIndex = guidePointIndex + 1;
        if (nextGuidePointIndex < guideLine.guidePoints.Count)
        {
            movePosition = cachedTransform.position;
            currentPosition = guideLine.guidePoints[guidePointIndex].transform.position;
            nextPosition = guideLine.guidePoints[nextGuidePointIndex].transform.position;

            if (guidePointIndex != 0)
            {
                currentPosition.x = Mathf.Clamp(currentPosition.x, -2.8f, 2.8f);
                currentPosition.y = Mathf.Clamp(currentPosition.y, -4.0f, 3.68f);
            }

            if (nextGuidePointIndex != (guideLine.guidePoints.Count - 1))
            {
                nextPosition.x = Mathf.Clamp(nextPosition.x, -2.8f, 2.8f);
                nextPosition.y = Mathf.Clamp(nextPosition.y, -4.0f, 3.68f);
            }

            // The direction is measured from the current position rather than from the segment
            // start, so the monster re-aims on every call.
            Vector3 dir = (nextPosition - movePosition).normalized;

			nextTransform = guideLine.guidePoints[nextGuidePointIndex].transform;

            float newMoveXSpeed = dir.x * moveMaxSpeed;
            float newMoveYSpeed = dir.y * moveMaxSpeed * 0.75f;


            float moveSpeedUpValue = 1.0f;
            // While a boss is on stage, normal monsters target 16× the speed and accelerate 10×
            // faster, and the pass test below needs only the x axis.
            if ((!isBoss) && (StageManager.Instance.boss != null))
            {
                newMoveXSpeed = newMoveXSpeed * 16.0f;
                newMoveYSpeed = newMoveYSpeed * 16.0f;
                
                moveSpeedUpValue = 10.0f;
            }
            
            // Each component moves toward its target by acc × deltaTime × moveSpeedUpValue without
            // overshooting. For example, acc 0.4 and dt 0.02 move a speed of 0 toward 1 by 0.008.
            if (moveXSpeed > newMoveXSpeed)
            {
                moveXSpeed = Mathf.Max(moveXSpeed - acc * Time.deltaTime * moveSpeedUpValue, newMoveXSpeed);
            }
            else
            {
                moveXSpeed = Mathf.Min(moveXSpeed + acc * Time.deltaTime * moveSpeedUpValue, newMoveXSpeed);
            }

            if (moveYSpeed > newMoveYSpeed)
            {
                moveYSpeed = Mathf.Max(moveYSpeed - acc * Time.deltaTime * moveSpeedUpValue, newMoveYSpeed);
            }
            else
            {
                moveYSpeed = Mathf.Min(moveYSpeed + acc * Time.deltaTime * moveSpeedUpValue, newMoveYSpeed);
            }

            // flip 
            if (moveXSpeed > 0)
            {
                if (this.modelSkeleton.skeleton.FlipX == true)
                {
                    this.modelSkeleton.skeleton.FlipX = false;
                }
            }
            else
            {
                if (this.modelSkeleton.skeleton.FlipX == false)
                {
                    this.modelSkeleton.skeleton.FlipX = true;
                }
            }

            // 처음 지점과 마지막 지점은 제약없이 이동한다.
            if (guidePointIndex == 0 || (nextGuidePointIndex == guideLine.guidePoints.Count - 1))
            {
                movePosition.x += moveXSpeed * Time.deltaTime;
                movePosition.y += moveYSpeed * Time.deltaTime;
            }
            else
            {
                // On interior segments, a step on one axis is dropped if it would take x outside
                // (-2.9, 2.9) or y outside (-4.1, 3.7); the other axis still moves.
                float tempX = movePosition.x + moveXSpeed * Time.deltaTime;
                float tempY = movePosition.y + moveYSpeed * Time.deltaTime;

                if (moveXSpeed < 0)
                {
                    if (tempX > -2.9f)
                    {
                        movePosition.x = tempX;
                    }
                }
                else if (moveXSpeed > 0)
                {
                    if (tempX < 2.9f)
                    {
                        movePosition.x = tempX;
                    }
                }

                if (moveYSpeed < 0)
                {
                    if (tempY > -4.1f)
                    {
                        movePosition.y = tempY;
                    }
                }
                else if (moveYSpeed > 0)
                {
                    if (tempY < 3.7f)
                    {
                        movePosition.y = tempY;
                    }
                }
            }

            // z follows y at 0.001 per unit, so depth order matches vertical position.
            movePosition.z = movePosition.y * 0.001f;
            cachedTransform.position = movePosition;

            if (isBoss)
            {
                modelParent.localScale = Vector3.one * Mathf.Min((1.3f - cachedTransform.localPosition.y * 0.2f), 1.0f);
            }
            else
            {
                modelParent.localScale = Vector3.one * (1.3f - cachedTransform.localPosition.y * 0.2f);
            }

            // x is passed once the monster is within 0.5 of the next point on its side of
            // approach, and y once it is within 1.0. Both flags stay set for the rest of the
            // segment.
            if (currentPosition.x > nextPosition.x)
            {
                if (nextPosition.x + 0.5f >= movePosition.x)
                {
                    xPass = true;
                }
            }
            else
            {
                if (nextPosition.x - 0.5f <= movePosition.x)
                {
                    xPass = true;
                }
            }

            if (currentPosition.y > nextPosition.y)
            {
                if (nextPosition.y + 1f >= movePosition.y)
                {
                    yPass = true;
                }
            }
            else
            {
                if (nextPosition.y - 1f <= movePosition.y)
                {
                    yPass = true;
                }
            }

            // The monster advances when both axes have passed, or on x alone during the boss-time
            // speed-up.
            if (xPass && (yPass || moveSpeedUpValue > 1.0f))
            {
                _IncreaseGuidePointIndex();
            }
        }
        else
        {
            RunAway();
        }
    }
    /// <summary>
    /// Turns the unsigned Vector3.Angle into a 0..360 value around up. When AngleDir returns -1,
    /// the result is 360 minus the angle, e.g. 90 becomes 270. Results above 359.9999 wrap down to
    /// near zero.
    /// </summary>
    public float ContAngle(Vector3 fwd, Vector3 targetDir)
    {

        float angle = Vector3.Angle(fwd, targetDir);

        if (AngleDir(fwd, targetDir, Vector3.up) == -1)
        {
            angle = 360.0f - angle;
            if (angle > 359.9999f) angle -= 360.0f;
            return angle;
        }
        else {
            return angle;
        }
    }

    /// <summary>
    /// Returns the sign of the cross product projected on up: 1 or -1 for the two sides, and 0 when
    /// the vectors are parallel or when the cross product is perpendicular to up.
    /// </summary>
    public int AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, up);

        if (dir > 0.0)
        {
            return 1;
        }
        else if (dir < 0.0)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Bosses ignore damage until their countdown starts, and dead monsters ignore it entirely. A
    /// critical hit deals 1.5× rounded with System.Math.Round's default to-even rule, e.g. 7 gives
    /// 10.5, which rounds to 10.
    /// </summary>
    public void OnDamage(long damage, bool isCritical, Vector3 hitPosition)
    {
        if (isBoss && !isStartBossTime)
        {
            return;
        }

        if (isDie)
        {
            return;
        }

        if (isCritical)
        {
            damage = (long)System.Math.Round(damage * 1.50);
        }

        this.hp -= damage;

        DamageEffect(0.2f);

        // Wealth Effect
        EffectObject effectObject = EffectObjectPool.Instance.ShowObject(EffectType.wealthEffect);
        // The wealth effect appears at the hit point for bosses and above the head for others,
        // raised by 0.3.
        Vector3 position = isBoss ? hitPosition : headPosition();
        position.y += 0.3f;
        effectObject.transform.position = position;
        ((WealthEffect)effectObject).StartWealthEffect((int)damage , 3);

        if (hpGauge != null)
        {
            hpGauge.ShowGauge();
        }

        // Any hp at or below zero kills the monster and shows the capture effect. Otherwise a hit
        // effect is shown, plus a critical effect on critical hits.
        if (hp <= 0)
        {
            Die(hitPosition, isCritical);

            EffectObject captureEffect = EffectObjectPool.Instance.ShowObject(EffectType.captured, null, "captured");
            if (isBoss)
            {
                captureEffect.cachedTransform.position = hitPosition;
            }
            else
            {
                captureEffect.cachedTransform.position = body.transform.position;
            }
        }
        else
        {
            EffectObject hitEffect = EffectObjectPool.Instance.ShowObject(EffectType.captured, null, "hit");
            if (isBoss)
            {
                hitEffect.cachedTransform.position = hitPosition;
            }
            else
            {
                hitEffect.cachedTransform.position = body.transform.position;
            }

            if (isCritical)
            {
                hitEffect = EffectObjectPool.Instance.ShowObject(EffectType.lucky, null, "critical");
                if (isBoss)
                {
                    hitEffect.cachedTransform.position = hitPosition;
                }
                else
                {
                    hitEffect.cachedTransform.position = body.transform.position;
                }
            }
        }

    }

    #region Damage Effect 
    /// <summary>
    /// Damage tint state. While m_isShowDamageEffect is set, a new hit neither restarts nor extends
    /// the effect.
    /// </summary>
    protected float m_damageEffectTime = 0.0f;
    protected float m_damageEffectTimer = 0.0f;
    protected bool m_isShowDamageEffect = false;
    private float m_playDamageEffectRealTime;

    public bool isShowDamageEffect
    {
        get { return m_isShowDamageEffect; }
    }

    /// <summary>
    /// Tints the skeleton reddish and shakes it for the same duration. The tint is removed by
    /// _UpdateDamageEffect once the time has passed.
    /// </summary>
    protected virtual void DamageEffect(float time)
    {
        if (m_isShowDamageEffect)
        {
            return;
        }

        m_isShowDamageEffect = true;

        ChangeSkeletonColor(0.9f, 0.5f, 0.5f, 1.0f);
        shakeWithDuration(time);

        m_damageEffectTimer = 0.0f;
        m_damageEffectTime = time;

        m_playDamageEffectRealTime = RealTime.time;
    }
    /// <summary>
    /// Counts scaled time, so the tint holds while timeScale is 0.
    /// </summary>
    protected virtual void _UpdateDamageEffect()
    {
        if (m_isShowDamageEffect)
        {
            m_damageEffectTimer += Time.deltaTime;
            if (m_damageEffectTimer >= m_damageEffectTime)
            {
                EndDamageEffect();
            }
        }
    }

    protected virtual void EndDamageEffect()
    {
        m_isShowDamageEffect = false;
        ChangeSkeletonColor(1.0f, 1.0f, 1.0f, 1.0f);
        m_damageEffectTimer = 0.0f;
    }

    public void ChangeSkeletonColor(float r = 1, float g = 1, float b = 1, float a = 1)
    {
        modelSkeleton.skeleton.R = r;
        modelSkeleton.skeleton.G = g;
        modelSkeleton.skeleton.B = b;
        modelSkeleton.skeleton.A = a;
    }
    #endregion

    /// <summary>
    /// True only for a living monster with a positive id whose x lies within ±3; a boss also needs
    /// its countdown running.
    /// </summary>
    public bool isShowMonster()
    {
        if (!isDie && monsterData.monsterID > 0 && (!isBoss || isStartBossTime) &&
            cachedTransform.position.x >= -3.0f && cachedTransform.position.x <= 3.0f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Acts once per life. The drop multiplier starts at 1 and gains 1 for the purchased booster
    /// product and 1 for a lucky kill, so both together give 3×; godStone is not multiplied. A
    /// monster id of 0 or below plays the lucky sound even without luck. The totals are reported
    /// before the die message is sent.
    /// </summary>
    public void Die(Vector3 hitPosition, bool isCritical = false)
    {
        if (!isDie)
        {
            isDie = true;
            isRunAway = false;

            bool isLucky = UserRecord.hunterRecord.CheckLucky();

            meet = GetDropMeet();
            gold = GetDropGold();
            godStone = GetDropGodStone();

            int totalRatio = 1;

            // booster bonus gold
            if (SA_Singleton<UM_InAppPurchaseManager>.Instance.IsProductPurchased(ProductData.ProductID.inapp_buster.ToString()))
            {
                ++totalRatio;
            }

            if (isLucky)
            {
                ++totalRatio;
                SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.lucky.ToString());
            }
            else if (monsterData.monsterID <= 0)
            {
                SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.lucky.ToString());
            }

            meet = meet * totalRatio;
            gold = gold * totalRatio;

            if (isCritical || isLucky)
            {
                // The effect is named "double" when the hit is both critical and lucky; otherwise
                // it is "critical" or "lucky".
                EffectObject luckyEffect = EffectObjectPool.Instance.ShowObject(EffectType.lucky, null, (isCritical && isLucky) ? "double" : isCritical ? "critical" : "lucky");
                if (isBoss)
                {
                    luckyEffect.cachedTransform.position = hitPosition;
                }
                else
                {
                    luckyEffect.cachedTransform.position = body.transform.position;
                }
            }

            if (!isBoss)
            {
                SoundManager.instance.PlayUISound(SoundManager.SoundType.weapon, SoundManager.weaponSoundName.hit_gun.ToString());
            }

            GameSystem.Instance.IncreaseHuntingData(monsterData, meet, gold, godStone);

            CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_DIE);
        }
    }

    /// <summary>
    /// Damage is the data table's attack value at the current level.
    /// </summary>
    public void Attack(WallObject target)
    {
        target.OnDamage(monsterData.GetAttack(lv));
    }

    /// <summary>
    /// Running away is not a death: isDie stays false. For a boss, it calls StageClear before the
    /// monster is deactivated.
    /// </summary>
    public void RunAway()
    {
        isDie = false;
        isRunAway = true;

        if (isBoss)
        {
            Debug.Log("RunAway Boss");

            GameSystem.Instance.StageClear();
        }

        DeactiveMonster();
    }

    /// <summary>
    /// The base update steps the state machine while active; after it, the shake, damage tint and
    /// boss countdown are advanced.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (mIsActive)
        {
            _Shake();

            _UpdateDamageEffect();

            _UpdateBossTime();
        }
    }
    /// <summary>
    /// Shake state. defaultPosition is the model offset that the shake stays around and returns to.
    /// </summary>
    float shakeAmount = 2.0f;
    private float m_shakeDuration;
    private bool m_isShake = false;
    private Vector3 defaultPosition;
    /// <summary>
    /// Each frame adds a random step of up to ±shakeAmount × 80 × dt × model x scale on each axis,
    /// clamped within 0.03 × scale of defaultPosition. When the time runs out, the model snaps back
    /// to defaultPosition.
    /// </summary>
    private void _Shake()
    {
        if (m_isShake)
        {
            Vector3 pos = modelTransform.localPosition;
            if (m_shakeDuration > 0)
            {
                float randomX = Random.Range(shakeAmount, -shakeAmount);
                float randomY = Random.Range(shakeAmount, -shakeAmount);
                pos.x = Mathf.Clamp(pos.x + randomX * 80.0f * Time.deltaTime * modelTransform.localScale.x, defaultPosition.x - 0.03f * modelTransform.localScale.x, defaultPosition.x + 0.03f * modelTransform.localScale.x);
                pos.y = Mathf.Clamp(pos.y + randomY * 80.0f * Time.deltaTime * modelTransform.localScale.x, defaultPosition.y - 0.03f * modelTransform.localScale.x, defaultPosition.y + 0.03f * modelTransform.localScale.x);
                modelTransform.localPosition = pos;

                m_shakeDuration -= Time.deltaTime;
            }
            else
            {
                modelTransform.localPosition = defaultPosition;
                m_isShake = false;
            }
        }
    }

    /// <summary>
    /// The duration grows with speed: 0.2 + speed/1000, e.g. a speed of 300 shakes for 0.5 seconds.
    /// </summary>
    public void shakeWithSpeed(float speed)
    {
        m_shakeDuration = 0.2f + speed/1000;
        m_isShake = true;
    }

    public void shakeWithDuration(float duration)
    {
        m_shakeDuration = duration;
        m_isShake = true;
    }
}
