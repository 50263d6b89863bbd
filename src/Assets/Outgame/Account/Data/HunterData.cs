/*
 * Holds one hunter row parsed from JSON: the id, names in two languages, and combat stats. Each
 * number is kept in a CSecureVar<int> and accessed only through Get/Set, and the name property
 * picks the English or default text from LangPack's current language.
 */
using CytaVan;

public class HunterData : HADataBase
{
	private string					mName;
	private string					mNameEng;

	private CSecureVar<int>			mhunterID		= new CSecureVar<int>();
	private CSecureVar<int>			mAttack			= new CSecureVar<int>();
	private CSecureVar<int>			mAttackSpeed	= new CSecureVar<int>();
	private CSecureVar<int>			mHitPoint		= new CSecureVar<int>();
	private CSecureVar<int>			mRecovery		= new CSecureVar<int>();
	private CSecureVar<int>			mLucky			= new CSecureVar<int>();

	public HunterData() {}
	public HunterData(JSONObject data)
	{
		SetData(data);
	}

	public int hunterID
	{
		get { return mhunterID.Get(); }
		set { mhunterID.Set(value); }
	}

	public string name
	{
		get
		{
			if (LangPack.langType == LangPack.LangType.ENG)
			{
				return mNameEng;
			}
			return mName;
		}
	}


	public int	attack
	{
		get { return mAttack.Get(); }
		set { mAttack.Set(value); }
	}

	public int	attackSpeed
	{
		get { return mAttackSpeed.Get(); }
		set { mAttackSpeed.Set(value); }
	}
	
	public int	hitPoint
	{
		get { return mHitPoint.Get(); }
		set { mHitPoint.Set(value); }
	}

	public int	recovery
	{
		get { return mRecovery.Get(); }
		set { mRecovery.Set(value); }
	}

	public int	lucky
	{
		get { return mLucky.Get(); }
		set { mLucky.Set(value); }
	}
	
	public override void SetData (JSONObject data)
	{
		base.SetData (data);

		hunterID = data.GetInt("id");
		// Index on the base class returns mIndex, so it is set to the hunter id here.
		mIndex = hunterID;
		mName = data.GetString("name");
		mNameEng = data.GetString("name_eng");

		// Stats are read with GetInt under fixed keys, and hp and recovery share key names with
		// ArmorData.
		attack = data.GetInt("attack");
		attackSpeed = data.GetInt("attack_speed");
		hitPoint = data.GetInt("hp");
		recovery = data.GetInt("recovery_hp");
		lucky = data.GetInt("lucky");
	}
}
