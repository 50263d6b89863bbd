/*
 * Describes one band of stages from startStage to endStage: which monsters may appear in five
 * normal groups and five boss tiers, the monster level range, respawn timing and hunting points.
 * SetData parses '/'-separated ID lists from the row. SetRespawnData must be called before
 * GetRespawnInfos, which reads per-group spawn counts from respawnData. On stages divisible by 10,
 * GetRespawnInfos tries a boss first; otherwise it picks one monster per normal group through
 * MonsterTable and repeats each by its spawn count, at the level given by GetMonsterLevel.
 */
using System.Collections.Generic;
using CytaVan;
using UnityEngine;

/// <summary>
/// 스테이지 한개에 대한 정보 ( 스테이지 단계 x ) 스테이지 시작과 끝 정보를 가진다.
/// </summary>
public class StageData : HADataBase
{
	/// <summary>
	/// 출연하는 몬스터 그룹 정보
	/// </summary>
	/// 일반 몬스터의 집단
	public enum AppearGroup
	{
		Group_A,			//일반 몬스터 군 1
		Group_B,			//일반 몬스터군 2
		Group_C,			//일반 몬스터군 3
		Group_D,			//일반 몬스터군 4
		Group_E,			//일반 몬스터군 5
		/// <summary>
		/// GroupEnd separates the normal groups (values 0–4, used as array indices) from the boss
		/// tiers, which start at 1000 so that value % 1000 gives boss array indices 0–4.
		/// </summary>
		GroupEnd,			//구분 디벨가드
		boss_10 = 1000,		//10 스테이지 주기 보스
		boss_50,			//50 스테이지 주기 보스
		boss_100,			//100 스테이지 주기 보스
		boss_500,			//500 스테이지 주기 보스
		boss_1000,			//1000 스테이지 주기 보스
		OutOfIndex
	}
	
	/// <summary>
	/// 스테이지번호
	/// </summary>
	CytaVan.CSecureVar<int> mStageID							= new CytaVan.CSecureVar<int>();
	public int stageID {
		get { return mStageID.Get();	} 
		set { mStageID.Set(value);		}
	}
	
	/// <summary>
	/// 스테이지 시작 번호
	/// </summary>
	CytaVan.CSecureVar<int> mStartStage						= new CytaVan.CSecureVar<int>();
	public int startStage {
		get { return mStartStage.Get();	} 
		set { mStartStage.Set(value);	}
	}
	
	/// <summary>
	/// 스테이지 종료 번호
	/// </summary>
	CytaVan.CSecureVar<int> mEndStage						= new CytaVan.CSecureVar<int>();
	public int endStage {
		get { return mEndStage.Get();	} 
		set { mEndStage.Set(value);		}
	}
	
	//일반 몬스터 리스폰 구간
	List<CytaVan.CSecureVar<int>>[] mAppearGroup				= new List<CytaVan.CSecureVar<int>>[]{	new List<CytaVan.CSecureVar<int>>(),
																							new List<CytaVan.CSecureVar<int>>(),
																							new List<CytaVan.CSecureVar<int>>(),
																							new List<CytaVan.CSecureVar<int>>(),
																							new List<CytaVan.CSecureVar<int>>()};
	
	/// <summary>
	/// 몬스터 레벨 구간 시작 레벨
	/// </summary>
	CytaVan.CSecureVar<int> mMinLv							= new CytaVan.CSecureVar<int>();
	public int minLv {
		get { return mMinLv.Get();	} 
		set { mMinLv.Set(value);	}
	}
	
	/// <summary>
	/// 몬스터 레벨 구간 끝 레벨
	/// </summary>
	CytaVan.CSecureVar<int> mMaxLv							= new CytaVan.CSecureVar<int>();
	public int maxLv {
		get { return mMaxLv.Get();	} 
		set { mMaxLv.Set(value);	}
	}
	
	//보스리스폰 구간
	List<CytaVan.CSecureVar<int>>[] mBossGroup 				= new List<CytaVan.CSecureVar<int>>[]{	new List<CytaVan.CSecureVar<int>>(),
																							new List<CytaVan.CSecureVar<int>>(),
																							new List<CytaVan.CSecureVar<int>>(),
																							new List<CytaVan.CSecureVar<int>>(),
																							new List<CytaVan.CSecureVar<int>>()};
	
	/// <summary>
	/// 가장 단명하는 리스폰 시간
	/// </summary>
	CytaVan.CSecureVar<int> mRespawnMinTime					= new CytaVan.CSecureVar<int>();
	public int respawnMinTime {
		get { return mRespawnMinTime.Get();	} 
		set { mRespawnMinTime.Set(value);	}
	}
	
	/// <summary>
	/// 가장 오래되는 리스폰 시간
	/// </summary>
	CytaVan.CSecureVar<int> mRespawnMaxTime					= new CytaVan.CSecureVar<int>();
	public int respawnMaxTime {
		get { return mRespawnMaxTime.Get();	} 
		set { mRespawnMaxTime.Set(value);	}
	}
	
	/// <summary>
	/// 동시 출현 가능 수
	/// </summary>
	CytaVan.CSecureVar<int> mMaxAppearCount					= new CytaVan.CSecureVar<int>();
	public int maxAppearCount {
		get { return mMaxAppearCount.Get();	} 
		set { mMaxAppearCount.Set(value);	}
	}
	
	CytaVan.CSecureVar<int> mStartHuntingPoint				= new CytaVan.CSecureVar<int>();
	public int startHuntingPoint {
		get { return mStartHuntingPoint.Get();	} 
		set { mStartHuntingPoint.Set(value);	}
	}
	
	CytaVan.CSecureVar<int> mIncreaseHuntingPoint			= new CytaVan.CSecureVar<int>();
	public int increaseHuntingPoint {
		get { return mIncreaseHuntingPoint.Get();	} 
		set { mIncreaseHuntingPoint.Set(value);	}
	}
	
	/// <summary>
	/// Holds the candidate stage types from "stage_type"; GetRandomStage picks one and stores it in
	/// currentStageType.
	/// </summary>
	List<int> stageTypeList = new List<int>();
	int mCurrentStageType;
	public int currentStageType
	{
		get { return mCurrentStageType;	} 
		set { mCurrentStageType = value;	}
	}
	
	public int GetRandomStage()
	{
		int stageTypeIndex = 0;
		// With a single candidate, index 0 is used without calling Util.Rand.
		if ( stageTypeList.Count > 1 )
			stageTypeIndex = Util.Rand(0, stageTypeList.Count-1);
		
		mCurrentStageType = stageTypeList[stageTypeIndex];
		
		return mCurrentStageType;
	}
	
	public RespawnData respawnData;
	public void SetRespawnData( JSONObject data )
	{
		respawnData = new RespawnData (data);
	}

	public StageData() {}
	public StageData(JSONObject data)
	{
		SetData (data);
	}

	public override void SetData (JSONObject data)
	{
		base.SetData (data);
		
		stageID = data.GetInt( "id" );
		mIndex = stageID;
		startStage = data.GetInt( "start_stage" );
		endStage = data.GetInt( "end_stage" );
		
		stageTypeList.Clear();
		string stage_group = data.GetString( "stage_type" );
		if ( stage_group != string.Empty && stage_group != null )
		{
			string[] stage_types = stage_group.Split('/');
			for ( int i=0; i<stage_types.Length; i++ )
			{
				int stagegroup = -1;
				// Skips non-numeric entries instead of failing the whole row.
				if ( int.TryParse(stage_types[i], out stagegroup) )
				{	
					stageTypeList.Add (stagegroup);
				}
			}
		}
		else
		{
			// A missing stage_type cell makes the stage's own ID the only candidate.
			stageTypeList.Add(stageID);
		}
		
		//appear group
		for ( int i=0; i<5; i++ )
		{
			mAppearGroup[i].Clear();
			string groupStr = data.GetString( string.Format("appear_group_{0}",i+1) );
			if ( groupStr != string.Empty && groupStr != null ) 
			{
				string[] group = groupStr.Split('/');
				for ( int j=0; j<group.Length; j++ ) 
				{
					int monsterId = -1;
					if( int.TryParse(group[j],out monsterId) )
					{
						mAppearGroup[i].Add(new CytaVan.CSecureVar<int>());
						mAppearGroup[i][mAppearGroup[i].Count - 1].Set(monsterId);
					}
				}
			}
		}
		//bosses
		for ( AppearGroup i = AppearGroup.boss_10; i < AppearGroup.OutOfIndex; ++i )
		{
			// Boss columns are named after the enum values ("boss_10" … "boss_1000"), and (int)i %
			// 1000 maps boss_10 through boss_1000 to array slots 0 through 4.
			mBossGroup[(int)i%1000].Clear();
			string groupStr = data.GetString(i.ToString());
			if ( groupStr != string.Empty && groupStr != null ) 
			{
				string[] group = groupStr.Split('/');
				for ( int j=0; j<group.Length; j++ )
				{
					mBossGroup[(int)i%1000].Add(new CytaVan.CSecureVar<int>());
					int monsterID = int.Parse(group[j]);
					// IDs below 100 are raised by 100 so the stored ID falls in the range
					// MonsterData.isBoss treats as a boss; for example, 7 becomes 107.
					if ( monsterID < 100 ) {
						monsterID += 100;
					}
					mBossGroup[(int)i%1000][j].Set(monsterID);
				}
			}
		}
		
		//stages
		minLv = data.GetInt( "min_lv" );
		maxLv = data.GetInt( "max_lv" );
		respawnMinTime = data.GetInt( "respawn_min_time" );
		respawnMaxTime = data.GetInt( "respawn_max_time" );
		maxAppearCount = data.GetInt( "max_appear_count" );
		startHuntingPoint = data.GetInt( "start_hunting_point" );
		increaseHuntingPoint = data.GetInt( "increase_hunting_point" );
	}
	
	/// <summary>
	/// 한스테이지에 대한 헌팅포인트 를 반환한다 ( 999보다 작은수가 나와야 함.... )
	/// </summary>
	/// <param name="stageLv">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	public int GetHuntingPoint( int stageLv )
	{
		// Stages outside startStage..endStage give 0 points. Inside the band, points rise
		// linearly: with startStage 10, startHuntingPoint 5 and increaseHuntingPoint 2, stage 13
		// gives 5 + 3 × 2 = 11.
		if ( startStage > stageLv || endStage < stageLv )
		{
			return 0;
		}
		else
		{	
			return startHuntingPoint + ( (stageLv-startStage) * increaseHuntingPoint );
		}
	}
	
	/// <summary>
	/// 한스테이지에 대한 몬스터 레벨을 반환한다
	/// </summary>
	/// <param name="stageLv">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	public int GetMonsterLevel( int stageLv )
	{
		if ( startStage > stageLv || endStage < stageLv )
		{
			return 1;
		}
		else
		{	
			// Starts at minLv and adds (maxLv − minLv) divided by the band length for each stage,
			// then rounds and clamps. For a band of stages 1–10 with levels 1–10, stage 5 gives 1
			// + 0.9 × 4 = 4.6 → 5. Stages outside the band give level 1.
			return Mathf.Clamp(Mathf.RoundToInt( minLv + ( ( maxLv - minLv ) / (float)( endStage - startStage + 1 ) ) * ( stageLv - startStage ) ), minLv, maxLv);
		}
	}
	
	/// <summary>
	/// One spawn entry: the group or boss tier it came from, its level and its monster row.
	/// </summary>
	public class RespawnInfo
	{
		public AppearGroup appearGroup;
		public int level;
		public MonsterData monsterData;
		
		public RespawnInfo (AppearGroup appearGroup=AppearGroup.Group_A, int level=1, MonsterData monsterData=null )
		{
			this.appearGroup = appearGroup;
			this.level = level;
			this.monsterData = monsterData;
		}
	}
	
	/// <summary>
	/// 한스테이지에 대해 리스폰 할 몬스터 리스트를 반환한다
	/// </summary>
	/// <param name="stageLv">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="List<RespawnInfo>"/>
	/// </returns>
	public List<RespawnInfo> GetRespawnInfos( int stageLv )
	{
		List<RespawnInfo> infoList = null;
		
		//보스 몹이 있는지 체크
		if ( stageLv % 10 == 0 )
		{
			// Boss stages return only the boss; if no boss tier has entries for this stage, the
			// list is empty and normal monsters are used instead.
			infoList = GetBossMonster( stageLv );
			if ( infoList.Count > 0 )
			{
				return infoList;
			}
		}
		
		//일반 몹
		MonsterData[] monsters = new MonsterData[5];
		// Fills the groups from E down to A, and each group removes IDs already picked by higher
		// groups, one occurrence per pick; a group left with no candidates stays null and spawns
		// nothing.
		for ( AppearGroup a = AppearGroup.Group_E; a >= AppearGroup.Group_A; --a )
		{
			List<int> 	monsterIdList = new List<int>();
			for ( int j=0; j<mAppearGroup[(int)a].Count; j++ )
			{
				monsterIdList.Add( mAppearGroup[(int)a][j].Get() );
			}
			
			for ( AppearGroup x = AppearGroup.Group_E; x > a; --x )
			{
				if (monsters[(int)x] != null && monsterIdList.Contains(monsters[(int)x].monsterID))
				{
					monsterIdList.Remove(monsters[(int)x].monsterID);
				}
			}
			
			if (monsterIdList.Count > 0)
			{
				int monsterIndex = monsterIdList.Count == 1 ? 0 : Util.Rand(0, monsterIdList.Count - 1);
				monsters[(int)a] = MonsterTable.GetMonsterData(monsterIdList[monsterIndex]);
			}
			else
			{
				monsters[(int)a] = null;
			}
		}
		
		infoList = new List<RespawnInfo>();
		// Spawn counts come from the RateInfo for the stage's place within its block of ten: stage
		// 23 uses index 2, the "stage_3" column, and stage 0 is treated as index 0.
		RespawnData.RateInfo rateInfo = respawnData.rateInfos[Mathf.Max(stageLv - 1, 0) % 10];
		int monsterLv = GetMonsterLevel( stageLv );
		
		for ( AppearGroup a = AppearGroup.Group_A; a <= AppearGroup.Group_E; ++a )
		{
			if (monsters[(int)a] == null) continue;
			// rateInfo[(int)a] is the number of copies of the group's monster to add, all at the
			// same level.
			for ( int i = 0; i < rateInfo[(int)a]; ++i )
			{
				infoList.Add(new RespawnInfo(a, monsterLv, monsters[(int)a]));
			}
		}
		
		return infoList;
	}
	
	public List<RespawnInfo> GetBossMonster( int stageLv )
	{
		List<RespawnInfo> infoList  = new List<RespawnInfo>();
		// Tiers are checked from 1000 down to 10, so a stage that matches several tiers uses the
		// largest tier that has bosses, and a tier with an empty list falls through to the next.
		// At most one boss is added.
		if ( stageLv % 1000 == 0 && mBossGroup[4].Count > 0 ) //보스 1000
		{
			// bossIndex counts occurrences of this tier from 0 and wraps over the tier's list:
			// with two bosses, stage 1000 uses boss 0, stage 2000 boss 1 and stage 3000 boss 0.
			int bossIndex = Mathf.FloorToInt(stageLv/1000)-1;
			if ( bossIndex != 0 )
				bossIndex %= mBossGroup[4].Count;
			
			infoList.Add( new RespawnInfo(
				AppearGroup.boss_1000
				, GetMonsterLevel( stageLv )
				, MonsterTable.GetMonsterData(mBossGroup[4][bossIndex].Get())));
		}
		else if ( stageLv % 500 == 0 && mBossGroup[3].Count > 0 ) //보스 500
		{
			int bossIndex = Mathf.FloorToInt(stageLv/500)-1;
			if ( bossIndex != 0 )
				bossIndex %= mBossGroup[3].Count;
			
			infoList.Add( new RespawnInfo(
				AppearGroup.boss_500
				, GetMonsterLevel( stageLv )
				, MonsterTable.GetMonsterData(mBossGroup[3][bossIndex].Get())));
		}
		else if ( stageLv % 100 == 0 && mBossGroup[2].Count > 0 ) //보스 100
		{
			int bossIndex = Mathf.FloorToInt(stageLv/100)-1;
			if ( bossIndex != 0 )
				bossIndex %= mBossGroup[2].Count;
			
			infoList.Add( new RespawnInfo(
				AppearGroup.boss_100
				, GetMonsterLevel( stageLv )
				, MonsterTable.GetMonsterData(mBossGroup[2][bossIndex].Get())));
		}
		else if ( stageLv % 50 == 0 && mBossGroup[1].Count > 0 ) //보스 50
		{
			int bossIndex = Mathf.FloorToInt(stageLv/50)-1;
			
			if ( bossIndex != 0 )
				bossIndex %= mBossGroup[1].Count;
			
			infoList.Add( new RespawnInfo(
				AppearGroup.boss_50
				, GetMonsterLevel( stageLv )
				, MonsterTable.GetMonsterData(mBossGroup[1][bossIndex].Get())));
		}
		else if ( stageLv % 10 == 0 && mBossGroup[0].Count > 0 ) //보스 10 
		{
			// Uses the same rotation for 10-stage bosses: stage 30 with three bosses gives index
			// 2.
			int bossIndex = Mathf.FloorToInt(stageLv/10)-1;
			if ( bossIndex != 0 ) 
				bossIndex %= mBossGroup[0].Count;
			
			infoList.Add( new RespawnInfo( 
				AppearGroup.boss_10
				, GetMonsterLevel( stageLv )
				, MonsterTable.GetMonsterData(mBossGroup[0][bossIndex].Get())) );
		}
		
		return infoList;
	}
}
