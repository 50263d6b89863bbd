/*
 * Loads the map and respawn data for the player's stage level and spawns monsters on a random
 * timer while a stage runs. Init must run before StartStage, which shuffles the respawn list and
 * picks the music. Update then spawns one entry per interval and pauses while boss is set. Besides
 * the shuffled list, a squirrel and a burst of flamingos are slipped in when a running spawn
 * counter hits level-dependent multiples. Guide lines for each appear group are gathered at Awake
 * and handed out at random.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StageManager : SA_Singleton<StageManager>
{
	GameObject mMapObject = null;
	protected Transform mCachedTransform = null;
	public Transform[] guideLIne_Group;

    /// <summary>
    /// Guide lines per appear group, built in Awake.
    /// </summary>
    private Dictionary<StageData.AppearGroup, List<GuideLine>> guidLines = new Dictionary<StageData.AppearGroup, List<GuideLine>>();

    public Transform cachedTransform
	{
		get
		{
			if (mCachedTransform == null)
				mCachedTransform = GetComponent<Transform>();
			return mCachedTransform;
		}
	}

	StageData mCurrentStageData = null;

    /// <summary>
    /// Map prefab number currently shown; -1 before the first load.
    /// </summary>
    int currentStageType = -1;

    public StageData currentStageData
    {
        get { return mCurrentStageData; }
    }

    float mRespawnTimer = 0;

    float mRespawnTime = 3f;
    bool mIsStart;
    public bool isStart
    {
        get { return mIsStart; }
    }

    public void Init(bool mapChangeCheck = false)
    {
        _LoadCurrentStageInfo(mapChangeCheck);
    }

    void Awake() { 
        // guideLIne_Group is read in enum order: Group_A through Group_E take the first entries,
        // then boss_10 up to OutOfIndex take the following ones. The array must hold one entry per
        // group in that order. Inactive children are included.
        int guideGroupCount = 0;
        respawnCount = 0;
        guidLines.Clear();
        for (StageData.AppearGroup group = StageData.AppearGroup.Group_A; group <= StageData.AppearGroup.Group_E; group++)
        {
            guidLines.Add(group, new List<GuideLine>());
            GuideLine[] guideLines = guideLIne_Group[guideGroupCount].GetComponentsInChildren<GuideLine>(true);
            foreach (GuideLine gl in guideLines)
            {
                guidLines[group].Add(gl);
            }
            guideGroupCount++;
        }
        for (StageData.AppearGroup group = StageData.AppearGroup.boss_10; group < StageData.AppearGroup.OutOfIndex; group++)
        {
            guidLines.Add(group, new List<GuideLine>());
            GuideLine[] guideLines = guideLIne_Group[guideGroupCount].GetComponentsInChildren<GuideLine>(true);
            foreach (GuideLine gl in guideLines)
            {
                guidLines[group].Add(gl);
            }
            guideGroupCount++;
        } 
    }

    public GuideLine GetGuideLine(StageData.AppearGroup group)
    {
        if (!guidLines.ContainsKey(group) || guidLines[group].Count < 1)
        {
            return null;
        } 
        // A single line is returned directly; otherwise the index comes from Util.Rand(0, Count -
        // 1).
        int index = (guidLines[group].Count > 1) ? Util.Rand(0, guidLines[group].Count - 1) : 0;

        return guidLines[group][index];
    }

    public void StartStage()
	{
		mIsStart = true;
		mRespawnTimer = 0;
        // Reads the stage data and respawn list that Init loaded.
        mRespawnTime = Util.Rand(mCurrentStageData.respawnMinTime, mCurrentStageData.respawnMaxTime);
        respawnIndex = 0;
        respawnArray = Util.Shuffle<StageData.RespawnInfo>(mRespawnInfos.ToArray());

        // Every tenth level plays boss_bgm. Other levels cycle main_bgm_1 to 3 per block of ten:
        // level 25 gives 25 / 10 = 2, then 2 % 3 + 1 = 3, so "main_bgm_3", and level 7 gives
        // "main_bgm_1".
        if (UserRecord.huntingRecord.stageLv % 10 != 0)
            SoundManager.instance.PlayBgm(SoundManager.SoundType.bgm, string.Format("main_bgm_{0}", Mathf.FloorToInt(UserRecord.huntingRecord.stageLv / 10) % 3 + 1));
        else 
            SoundManager.instance.PlayBgm(SoundManager.SoundType.bgm, "boss_bgm");
        boss = null;
    }
	
	public void StopStage()
	{
        if (boss != null)
        {
            // Ends a live boss before the stage is marked stopped.
            boss.EndBossTime(true);
            boss = null;
        }
        mIsStart = false;        
	}

    /// <summary>
    /// Source list for the shuffle, plus the two special spawns. The specials are reused across
    /// stages, and only their level is refreshed.
    /// </summary>
    List<StageData.RespawnInfo> mRespawnInfos;
    StageData.RespawnInfo Squirrel;
    StageData.RespawnInfo Flamingo;

    /// <summary>
    /// Flamingos still to spawn in the current burst.
    /// </summary>
    int flamingoCnt;
    bool respawnSquirrel;
    bool respawnFlamingo;

    private void _LoadCurrentStageInfo(bool mapChangeCheck = false)
    {
            StageData currentStageData = StageTable.GetStageData(UserRecord.huntingRecord.stageLv);

            // A new random map is drawn on levels ending in 1 or when a change is forced;
            // otherwise the current type is kept. Level 21 draws again, while level 22 keeps the
            // map.
            int mapType = (UserRecord.huntingRecord.stageLv % 10 == 1 || mapChangeCheck) ? currentStageData.GetRandomStage() : currentStageType ;

            // The map is rebuilt only on the first load or when the type changes. On the first
            // load currentStageType is still -1, so a random type is drawn instead.
            if ((mCurrentStageData == null || currentStageType != mapType))
            {
                if (mMapObject != null)
                    DestroyImmediate(mMapObject);
                if (mCurrentStageData == null)
                    mapType = currentStageData.GetRandomStage();                
                
                GameObject prefab = ResourcesManager.LoadAsset<GameObject>(string.Format("Map/stage_{0}", mapType));

                if (prefab)
                {
                    mMapObject = Instantiate(prefab) as GameObject;
                    mMapObject.transform.parent = cachedTransform;
                    mMapObject.transform.localPosition = Vector3.zero;
                    mMapObject.transform.localScale = Vector3.one;

                    MapObject mo = mMapObject.GetComponent<MapObject>();
                    AnimController.Instance.SetBackColor(mo.skyColor);
                }
                // Stored even when the prefab failed to load, so the same type is not retried
                // until it changes.
                currentStageType= mapType;
            }

        this.mCurrentStageData = currentStageData;
        mRespawnInfos = mCurrentStageData.GetRespawnInfos(UserRecord.huntingRecord.stageLv);
        if (Squirrel == null) {
            // Squirrel uses monster data 0 and Flamingo uses data -1, both in Group_B at the
            // stage's monster level.
            Squirrel = new StageData.RespawnInfo(StageData.AppearGroup.Group_B, mCurrentStageData.GetMonsterLevel(UserRecord.huntingRecord.stageLv), MonsterTable.GetMonsterData(0));
        } else {
            Squirrel.level = mCurrentStageData.GetMonsterLevel(UserRecord.huntingRecord.stageLv);
        }
        if (Flamingo == null) {
            Flamingo = new StageData.RespawnInfo(StageData.AppearGroup.Group_B, mCurrentStageData.GetMonsterLevel(UserRecord.huntingRecord.stageLv), MonsterTable.GetMonsterData(-1));
        } else {
            Flamingo.level = mCurrentStageData.GetMonsterLevel(UserRecord.huntingRecord.stageLv);
        }

            ObjectManager.Instance.SetMonsterPool(mCurrentStageData, mRespawnInfos);
        ObjectManager.Instance.ReleaseObject();
	}

    public bool CheckClearStage()
    {
        return UserRecord.huntingRecord.huntingPoint >= mCurrentStageData.GetHuntingPoint(UserRecord.huntingRecord.stageLv);
    }

    int respawnIndex;

    StageData.RespawnInfo[] respawnArray;

    public MonsterObject boss = null;

    int respawnCount = 0;

    void Update()
    {
        if (mIsStart == true)
        {
            if (boss == null)
            {
                // The timer only advances while no boss is set, so spawning pauses during a boss.
                mRespawnTimer += Time.deltaTime;
            
                if (mRespawnTimer >= mRespawnTime)
                {
                    mRespawnTimer = 0;
                    mRespawnTime = Util.Rand(mCurrentStageData.respawnMinTime, mCurrentStageData.respawnMaxTime);

                    // Once every entry has been used, the list is shuffled again and restarts.
                    if (respawnArray.Length <= respawnIndex)
                    {
                        respawnIndex = 0;
                        respawnArray = Util.Shuffle<StageData.RespawnInfo>(mRespawnInfos.ToArray());
                    }

                    MonsterObject mo = null;
                    CheckSquirrel();
                    CheckFlamingo();

                    // The shuffled entry is used when no special spawn is due, and also whenever
                    // that entry is a boss, which takes priority over both specials.
                    if ((!respawnSquirrel && !respawnFlamingo) || respawnArray[respawnIndex].monsterData.isBoss) {
                        mo = ObjectManager.Instance.RespawnMonster(respawnArray[respawnIndex], mCurrentStageData.maxAppearCount);
                    } else {

                        // A due flamingo spawns when Util.Rand(0, 1) is nonzero; otherwise a due
                        // squirrel spawns. If only the flamingo is due and the roll is zero,
                        // nothing spawns this interval. Specials use an appear limit of 999.
                        if (respawnFlamingo && Util.Rand(0, 1) != 0) {
                            mo = ObjectManager.Instance.RespawnMonster(Flamingo, 999);
                            flamingoCnt--;
                            if (flamingoCnt <= 0)
                                respawnFlamingo = false;
                        } else if (respawnSquirrel) {
                            mo = ObjectManager.Instance.RespawnMonster(Squirrel, 999);
                            respawnSquirrel = false;
                        }
                    }
                    // A null result advances nothing, so the same entry is tried again next
                    // interval.
                    if (mo != null)
                    {
                        // A boss moves on to the next entry without counting toward the
                        // special-spawn counter.
                        if (mo.isBoss)
                        {
                            boss = mo;
                            UIManager.Instance.mainUI.screenEffect.AppearBossEffect();
                            respawnIndex++;
                        }
                        else
                        {
                            // Monsters with monsterID at or below zero count but leave
                            // respawnIndex alone, so the shuffled entry they displaced is still
                            // next.
                            if (mo.monsterData.monsterID <= 0)
                            {
                                respawnCount++;
                            }
                            else
                            {
                                respawnIndex++;
                                respawnCount++;
                            }
                        }
                        // 1200 is a multiple of every check interval (100, 120, 150, 200, 300), so
                        // wrapping leaves the squirrel and flamingo schedule unchanged.
                        if (respawnCount > 1200)
                            respawnCount -= 1200;
                    }
                }
            }
        }
    }

    private bool CheckSquirrel()
    {
        // Flags a squirrel when the next spawn count is a multiple of an interval that shrinks
        // with level: 200 up to level 400, 150 up to 800, 120 up to 1500, then 100. At level 300,
        // respawnCount 199 gives 200 % 200 = 0. A pending flag stays set until Update spawns it.
        if (respawnSquirrel == false) {
            int checkTime = 100;
            if (UserRecord.huntingRecord.stageLv <= 400) {
                checkTime = 200;
            } else if (UserRecord.huntingRecord.stageLv <= 800) {
                checkTime = 150;
            } else if (UserRecord.huntingRecord.stageLv <= 1500) {
                checkTime = 120;
            }
            respawnSquirrel = ((respawnCount + 1) % checkTime == 0);
        }
        return respawnSquirrel;
    }

    private bool CheckFlamingo()
    {
        // Same scheme, with intervals of 300 up to level 200, 200 up to 400, 150 up to 600, then
        // 120. A hit sets a burst of Util.Rand(1, 3) flamingos.
        if (respawnFlamingo == false) {
            int checkTime = 120;
            if (UserRecord.huntingRecord.stageLv <= 200) {
                checkTime = 300;
            } else if (UserRecord.huntingRecord.stageLv <= 400) {
                checkTime = 200;
            } else if (UserRecord.huntingRecord.stageLv <= 600) {
                checkTime = 150;
            }
            respawnFlamingo = ((respawnCount + 1) % checkTime == 0);
            if (respawnFlamingo)
                flamingoCnt = Util.Rand(1, 3);
        }
        return respawnFlamingo;
    }
}
