/*
 * Holds one monster row from a game data table, filled by SetData from a JSONObject keyed by
 * column names such as "id", "hp" and "drop_gold". Numeric stats live in CytaVan.CSecureVar fields
 * and are read or written through their properties. The Get* helpers derive level-scaled values by
 * adding a fixed percentage of the base value for each level above 1. SetData also copies
 * monsterID into the inherited mIndex, and the name getter picks between the two stored names each
 * time it is read.
 */
using UnityEngine;
using JsonFx.Json;
using CytaVan;

/// <summary>
/// 몬스터 타입 테이블
/// </summary>
public class MonsterData : HADataBase {

	/// <summary>
	/// 탑 포지션
	/// </summary>
	public Vector2 topPosition;


	/// <summary>
	/// 몬스터 아이디
	/// </summary>
	CytaVan.CSecureVar<int> mMonsterID					= new CytaVan.CSecureVar<int>();

	public int monsterID {
		get { return mMonsterID.Get();	} 
		set { mMonsterID.Set(value); }
	}
	/// <summary>
	/// IDs of 100 and up count as bosses; StageData adds 100 to boss IDs below 100 so that boss
	/// rows pass this check.
	/// </summary>
	public bool isBoss {
		get { return monsterID >= 100; }
	}
	
	/// <summary>
	/// 공격력
	/// </summary>
	CytaVan.CSecureVar<int> mAttack						= new CytaVan.CSecureVar<int>();
	
	public int attack {
		get { return mAttack.Get();	} 
		set { mAttack.Set(value); }
	}
	/// <summary>
	/// Adds 10% of base attack per level above 1, rounded: attack 50 at level 5 gives 50 + round(50
	/// × 0.1 × 4) = 70, and level 1 returns the base value unchanged.
	/// </summary>
	public int GetAttack(int level) { return attack + Mathf.RoundToInt(attack * 0.1f * (level-1)); }


	CytaVan.CSecureVar<int> mAttackSpeed					= new CytaVan.CSecureVar<int>();

	/// <summary>
	/// 공격 속도
	/// </summary>
	public int attackSpeed {
		get { return mAttackSpeed.Get();	} 
		set { mAttackSpeed.Set(value); }
	}
	
	CytaVan.CSecureVar<int> mHitPoint					= new CytaVan.CSecureVar<int>();

	/// <summary>
	/// 히트 포인트
	/// </summary>
	public int hitPoint {
		get { return mHitPoint.Get();	} 
		set { mHitPoint.Set(value); }
	}
	/// <summary>
	/// Uses the same 10%-per-level curve as GetAttack, applied to hitPoint.
	/// </summary>
	public int GetHP(int level) { return hitPoint + Mathf.RoundToInt(hitPoint * 0.1f * (level-1)); }
	
	CytaVan.CSecureVar<float> mMoveSpeed					= new CytaVan.CSecureVar<float>();

	/// <summary>
	/// 이동 속도
	/// </summary>
	public float moveSpeed {
		get { return mMoveSpeed.Get(); } 
		set { mMoveSpeed.Set(value); }
	}
	
	CytaVan.CSecureVar<int> mDropMeet					= new CytaVan.CSecureVar<int>();

	/// <summary>
	/// 드랍 아이템 - 식량
	/// </summary>
	public int dropMeet {
		get { return mDropMeet.Get(); } 
		set { mDropMeet.Set(value); }
	}
	/// <summary>
	/// Drops grow by 2% of the base per level above 1: dropMeet 100 at level 11 gives 100 +
	/// round(20) = 120.
	/// </summary>
	public int GetDropMeet(int level) { return dropMeet + Mathf.RoundToInt(dropMeet * 0.02f * (level-1)); }
	
	CytaVan.CSecureVar<int> mDropGold					= new CytaVan.CSecureVar<int>();

	/// <summary>
	/// 드랍 아이템 - 젬
	/// </summary>
	public int dropGold {
		get { return mDropGold.Get(); } 
		set { mDropGold.Set(value); }
	}
	public int GetDropGold(int level) { return dropGold + Mathf.RoundToInt(dropGold * 0.02f * (level-1)); }
	
	CytaVan.CSecureVar<int> mDropGodStone				= new CytaVan.CSecureVar<int>();

	/// <summary>
	/// 드랍 아이템 - 신급스톤
	/// </summary>
	public int dropGodStone {
		get { return mDropGodStone.Get(); } 
		set { mDropGodStone.Set(value); }
	}
	/// <summary>
	/// Ignores level, so god stone drops do not scale.
	/// </summary>
	public int GetDropGodStone(int level) { return dropGodStone; }
	
	CytaVan.CSecureVar<int> mHuntingPoint				= new CytaVan.CSecureVar<int>();

	/// <summary>
	/// 헌팅 포인트 획득
	/// </summary>
	public int huntingPoint {
		get { return mHuntingPoint.Get(); } 
		set { mHuntingPoint.Set(value); }
	}


	/// <summary>
	/// 몬스터 이름
	/// </summary>
	public string mName {
		get;
		private set;
	}

	public string mNameEng {
		get;
		private set;
	}

	/// <summary>
	/// Returns the English name only when the language is ENG, and the default name otherwise.
	/// </summary>
	public string name {
		get { 
			if (LangPack.langType != LangPack.LangType.ENG)
			{
				return mName; 
			}
			else
			{
				return mNameEng; 
			}
		}	
	}

	/// <summary>
	/// 모델링 경로 (model_01/model_01_skin00)
	/// </summary>
	public string model {
		get;
		private set;
	}
	public string skin {
		get;
		private set;
	}
	public float scale {
		get;
		private set;
	}

	public float shadowScale {
		get;
		private set;
	}

	/// <summary>
	/// 공격 사운드
	/// </summary>
	public string attackSound {
		get;
		private set;
	}




	public MonsterData() {}
	public MonsterData(JSONObject data)
	{
		SetData(data);
	}

	public override void SetData (JSONObject data)
	{
		base.SetData (data);

		monsterID = data.GetInt("id");
		// Uses the monster ID as the base-class index.
		mIndex = monsterID;
		
		// Missing or empty scale cells fall back to 1.0 instead of parsing an empty string.
		if (data.Get("scale") != null && data.GetString("scale") != string.Empty)
			scale = data.GetFloat("scale");
		else
			scale = 1.0f;

		if (data.Get("shadowScale") != null && data.GetString("shadowScale") != string.Empty)
			shadowScale = data.GetFloat("shadowScale");
		else
			shadowScale = 1.0f;


		if (data.Get("topPosition") != null && data.GetString("topPosition") != string.Empty)
		{
			string topPosition_str = data.GetString("topPosition");
			if (topPosition_str != string.Empty && topPosition_str != null)
			{
				// topPosition is written as "x/y", so "0.5/2" gives (0.5, 2); a single value sets
				// only x and leaves y at its previous value.
				string[] vector = topPosition_str.Split('/');
				if (vector.Length > 0) this.topPosition.x = float.Parse(vector[0]);
				if (vector.Length > 1) this.topPosition.y = float.Parse(vector[1]);
			}
		}
		

		mName = data.GetString("name");
		mNameEng = data.GetString("name_eng");

		attackSound = data.GetString("attackSound");

		model = data.GetString("model_id");
		skin = data.GetString("skin_type");

		attack = data.GetInt("attack");
		attackSpeed = data.GetInt("attack_speed");
		hitPoint = data.GetInt("hp");
		moveSpeed = data.GetFloat("move_speed");
		dropMeet = data.GetInt("drop_meet");
		dropGold = data.GetInt("drop_gold");
		dropGodStone = data.GetInt("drop_godstone");
		huntingPoint = data.GetInt("hunting_point");
	}
}
