/*
 * Pools monster objects per model name, tracks which monsters are active, and lazily fetches the
 * hunter, NPC and wall from the wall UI. SetMonsterPool sets each pool's cacheCnt from a stage's
 * respawn list and pre-creates hidden monsters. RespawnMonster reuses an inactive pooled object or
 * creates one, and ActiveMonster and DeactiveMonster keep the active list that GetAttackTarget
 * chooses from. Update destroys at most one inactive surplus object per pool every removeCheckTime
 * and drops emptied pools whose cacheCnt is 0. ReleaseObject does that trimming in one pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectManager : SA_Singleton<ObjectManager>
{
    /// <summary>
    /// cacheCnt is how many objects the pool keeps; inactive objects beyond it are destroyed by
    /// RemoveCheck and RemoveAll callers.
    /// </summary>
    public class MonsterPoolInfo
    {
        public string modelName;
        public List<MonsterObject> pool = new List<MonsterObject>();

        public int cacheCnt = 0;
        
        public MonsterPoolInfo(string modelName = "")
        {
            this.modelName = modelName;
        }
        
        /// <summary>
        /// Returns the first inactive monster, or null when the pool is empty or all are active, in
        /// which case the caller creates a new one.
        /// </summary>
        public MonsterObject GetObject()
        {
            MonsterObject result = null;
            for (int i = 0; i < pool.Count; ++i)
            {
                if (pool[i].isActive == false)
                {
                    return pool[i];
                }
            }
            
            return result;
        }
        
        public void AddObject(MonsterObject tObject)
        {
            pool.Add(tObject);
        }
        
        public void RemoveObject(MonsterObject tObject)
        {
            if (tObject == null) return;

            if (pool.Contains(tObject) == true) { pool.Remove(tObject); }
            // The GameObject is destroyed even when it was not in this pool.
            GameObject.DestroyImmediate(tObject.gameObject);
        }
        
        /// <summary>
        /// Yields an inactive monster only while the pool holds more than cacheCnt, e.g. cacheCnt 2
        /// with 3 pooled returns one, with 2 pooled returns null.
        /// </summary>
        public MonsterObject RemoveCheck()
        {
            if(cacheCnt >= pool.Count)
            {
                return null;
            }
            
            for(int i=0; i<pool.Count; ++i)
            {
                if(pool[i].isActive == false)
                {
                    return pool[i];
                }
            }
            
            return null;
        }

        public bool RemoveAll()
        {
            if (cacheCnt >= pool.Count)
            {
                return false;
            }

            // Collects inactive monsters up to the surplus pool.Count - cacheCnt, e.g. 5 pooled
            // and cacheCnt 2 gives at most 3. Active ones are never taken, so the pool can stay
            // above cacheCnt.
            List<MonsterObject> removelist = new List<MonsterObject>();

            for (int i = 0; i < pool.Count; ++i)
            {
                if (pool[i].isActive == false)
                {
                    removelist.Add(pool[i]);

                    if (removelist.Count >= pool.Count - cacheCnt)
                    {
                        break;
                    }
                }
            }

            // Destruction runs after the scan because RemoveObject shrinks pool, which would shift
            // the indexes of the loop above.
            for (int i = 0; i < removelist.Count; ++i)
            {
                RemoveObject(removelist[i]);
            }

            return (removelist.Count > 0);
        }
    }

    Dictionary<string, MonsterPoolInfo> mMonsterPool = new Dictionary<string, MonsterPoolInfo>();

    float removeCheckTimer = 0.0f;
	/// <summary>
	/// Seconds between trim passes, since the timer adds Time.deltaTime.
	/// </summary>
	public float removeCheckTime = 0.4f;

    private HunterObject mPlayer;
    /// <summary>
    /// The wall UI's hunter is cached and fetched again whenever the cached reference is null.
    /// </summary>
    public HunterObject player
	{
	    get
	    {
	        if(mPlayer == null)
	        {
	            mPlayer = UIManager.Instance.wallUI.hunter;
	        }
	        
	        return mPlayer;
	    }
	}

    private HunterObject mNpc;
    public HunterObject npc
	{
	    get
	    {
	        if(mNpc == null)
	        {
                mNpc = UIManager.Instance.wallUI.jeff;
	        }
	        
	        return mNpc;
	    }
	}
	
	private WallObject mWall;
	public WallObject wall
	{
	    get
	    {
	        if(mWall == null)
	        {
	            mWall = UIManager.Instance.wallUI.wall;
	        }
	        
	        return mWall;
	    }
	}
	
	/// <summary>
	/// True only when the player is not tired, fixed or attacking, the stage is running, and there
	/// is no boss or its boss time has started.
	/// </summary>
	public bool isEnableAnimController()
	{	
		return !player.isTired && 
			!player.isFixed && 
			player.currentState != FSM_STATE.FSM_STATE_ID_ATTACK &&
			StageManager.Instance.isStart &&
			(StageManager.Instance.boss == null || StageManager.Instance.boss.isStartBossTime);
	}
	
	/// <summary>
	/// Monsters currently in play; GetAttackTarget searches only this list.
	/// </summary>
	List<MonsterObject> mActiveMonsters = new List<MonsterObject>();

	public Transform			monsterPoolParent;

    public void SetMonsterPool(StageData stageData, List<StageData.RespawnInfo> respawnInfos)
    {
        // Every cacheCnt is reset first, so models absent from this stage end at 0 and are later
        // trimmed and dropped by Update or ReleaseObject.
        foreach (var item in mMonsterPool.Values)
        {
            item.cacheCnt = 0;
        }

        for (int i = 0; i < respawnInfos.Count; ++i)
        {
            if (mMonsterPool.ContainsKey(respawnInfos[i].monsterData.model) == true)
            {
                // Each respawn entry for a model adds one, capped at maxAppearCount: three entries
                // with maxAppearCount 2 give 1, 2, 2.
                mMonsterPool[respawnInfos[i].monsterData.model].cacheCnt = Mathf.Min(mMonsterPool[respawnInfos[i].monsterData.model].cacheCnt + 1, stageData.maxAppearCount);

                // At most one monster is created per entry, only while the pool is smaller than
                // cacheCnt; extra objects are not destroyed here.
                if (mMonsterPool[respawnInfos[i].monsterData.model].pool.Count < mMonsterPool[respawnInfos[i].monsterData.model].cacheCnt)
                {
                    MonsterObject monster = MonsterObject.CreateMonster(respawnInfos[i].monsterData.model);
                    monster.transform.parent = monsterPoolParent;
                    monster.HideObject();

                    mMonsterPool[respawnInfos[i].monsterData.model].AddObject(monster);
                }

                continue;
            }

            MonsterPoolInfo monsterPool = new MonsterPoolInfo(respawnInfos[i].monsterData.model);
            // A new model starts at cacheCnt 1, or 0 when maxAppearCount is 0, in which case no
            // monster is pre-created.
            monsterPool.cacheCnt = Mathf.Min(monsterPool.cacheCnt + 1, stageData.maxAppearCount);
            mMonsterPool.Add(monsterPool.modelName, monsterPool);

            if (mMonsterPool[monsterPool.modelName].pool.Count < mMonsterPool[monsterPool.modelName].cacheCnt)
            {
                MonsterObject monster = MonsterObject.CreateMonster(monsterPool.modelName);
                monster.transform.parent = monsterPoolParent;
                monster.HideObject();

                mMonsterPool[monsterPool.modelName].AddObject(monster);
            }
        }
    }
	
	MonsterObject attackTarget = null;
	public MonsterObject GetAttackTarget()
	{
		if(mActiveMonsters.Count < 1)
		{
			return null;
		}
		
		// The previous target is kept while it is still shown. Otherwise the first shown hurt
		// monster wins. Failing that, the shown monster with the lowest hp wins, and the earliest
		// one on a tie because the comparison is strict: hp 50, 30, 30 picks the first 30. If none
		// is shown, the result is null.
		if(attackTarget != null)
		{
			if(attackTarget.isShowMonster())
			{
				return attackTarget;
			}
		}
		
		MonsterObject temp = null;
		
		for(int i=0; i<mActiveMonsters.Count; ++i)
		{
			if(mActiveMonsters[i].isShowMonster())
			{
				if(mActiveMonsters[i].isHurt)
				{
					attackTarget = mActiveMonsters[i];
					return attackTarget;
				}
				
				if(temp == null)
				{
					temp = mActiveMonsters[i];
				}
				else if(temp.hp > mActiveMonsters[i].hp)
				{
					temp = mActiveMonsters[i];
				}
			}
		}
		
		attackTarget = temp;
		return attackTarget;
	}
	
	public MonsterObject RespawnMonster(StageData.RespawnInfo respawnInfo, int maxAppearCount)
	{
		MonsterObject monster = null;
		
		// Non-boss spawns are refused once the active count reaches maxAppearCount; bosses spawn
		// regardless.
		if(maxAppearCount <= mActiveMonsters.Count && respawnInfo.monsterData.isBoss == false)
		{
			return monster;
		}
		
		if(mMonsterPool.ContainsKey(respawnInfo.monsterData.model) == false)
		{
			MonsterPoolInfo monsterPool = new MonsterPoolInfo(respawnInfo.monsterData.model);
		    // A pool made on demand has cacheCnt 0, so its objects count as surplus and are
		    // trimmed once inactive.
		    monsterPool.cacheCnt = 0;
            mMonsterPool.Add(monsterPool.modelName, monsterPool);
		}
		
		monster = mMonsterPool[respawnInfo.monsterData.model].GetObject();
		if(monster == null)
		{
			// A fresh monster is not hidden as in SetMonsterPool, because RespawnMonster is called
			// on it right away. Joining mActiveMonsters happens through ActiveMonster, not here.
			monster = MonsterObject.CreateMonster(respawnInfo.monsterData.model);
			monster.transform.parent = monsterPoolParent;
			mMonsterPool[respawnInfo.monsterData.model].AddObject(monster);
		}
		
		monster.RespawnMonster(respawnInfo);
		
		return monster;
	}
	
	public void ActiveMonster(MonsterObject monster)
	{
		activeCnt++;
		// The Contains check keeps a monster from being listed twice.
		if(mActiveMonsters.Contains(monster) == false)
		{
		    mActiveMonsters.Add(monster);
		}
	}
	
	int activeCnt = 0;
	
    public void DeactiveMonster(MonsterObject monster)
	{
		if(mActiveMonsters.Contains(monster) == true)
		{
		    mActiveMonsters.Remove(monster);
		}
		
		// Clearing the cached target makes the next GetAttackTarget call choose again.
		if(attackTarget == monster)
		{
			attackTarget = null;
		}
	}
	
	public void DeactiveMonsterAll()
	{
		// The loop runs over a copy, so changes to mActiveMonsters during the calls do not disturb
		// it.
		List<MonsterObject> list = new List<MonsterObject>(mActiveMonsters);
		for(int i=0; i<list.Count; ++i)
		{
			list[i].DeactiveMonster();
		}
	}
	
	public void Update()
	{
        if (mMonsterPool.Count > 0)
        {
            removeCheckTimer += Time.deltaTime;

            if (removeCheckTimer >= removeCheckTime)
            {
                string removeKey = string.Empty;

                foreach (MonsterPoolInfo poolInfo in mMonsterPool.Values)
                {
                    MonsterObject monster = poolInfo.RemoveCheck();
                    if (monster != null)
                    {
                        poolInfo.RemoveObject(monster);

                        // A pool that is empty with cacheCnt below 1 is marked for removal, and
                        // the break stops the scan, so at most one pool is dropped per pass.
                        if (poolInfo.pool.Count < 1 && poolInfo.cacheCnt < 1)
                        {
                            removeKey = poolInfo.modelName;
                            break;
                        }
                    }
                    else
                    {
                        if (poolInfo.pool.Count < 1 && poolInfo.cacheCnt < 1)
                        {
                            removeKey = poolInfo.modelName;
                            break;
                        }
                    }
                }

                // The key is removed after the foreach because removing from a dictionary during
                // enumeration throws.
                if (removeKey != string.Empty)
                {
                    if (mMonsterPool.ContainsKey(removeKey) == true)
                    {
                        mMonsterPool.Remove(removeKey);

                        // Assets are unloaded and a collection is forced only when a pool was
                        // dropped.
                        Resources.UnloadUnusedAssets();
                        System.GC.Collect();
                    }
                }

                removeCheckTimer = 0.0f;
            }
        }
	}

    public void ReleaseObject()
    {
        List<string> remove = new List<string>();
        bool needUnloadUnusedAssets = false;

        foreach (MonsterPoolInfo poolInfo in mMonsterPool.Values)
        {
            if (poolInfo.RemoveAll())
            {
                needUnloadUnusedAssets = true;

                if (poolInfo.pool.Count < 1 && poolInfo.cacheCnt < 1)
                {
                    remove.Add(poolInfo.modelName);
                }
            }
            else
            {
                if (poolInfo.pool.Count < 1 && poolInfo.cacheCnt < 1)
                {
                    remove.Add(poolInfo.modelName);
                }
            }
        }

        // Pools are dropped and assets unloaded only if some pool destroyed an object in this
        // pass; otherwise empty pools stay until Update removes them.
        if (needUnloadUnusedAssets)
        {
            for (int i = 0; i < remove.Count; ++i)
            {
                mMonsterPool.Remove(remove[i]);
            }

            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }
}
