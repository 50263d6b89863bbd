/*
 * Holds one armor row parsed from JSON: its id, localized names, icon and skin, stats, unlock
 * skill and three prices. The numeric fields are stored in CSecureVar<int> wrappers and always
 * read and written through Get/Set.
 */
using CytaVan;

public class ArmorData : HADataBase
{
	private string				mName;
	private string				mNameEng;

	private CSecureVar<int>		mArmorID		= new CSecureVar<int>();
	private CSecureVar<int>		mHitPoint		= new CSecureVar<int>();
	private CSecureVar<int>		mRecovery		= new CSecureVar<int>();
	private CSecureVar<int>		mLockoffSkill	= new CSecureVar<int>();
	
	private CSecureVar<int>		mPriceMeet		= new CSecureVar<int>();
	private CSecureVar<int>		mPriceGold		= new CSecureVar<int>();
	private CSecureVar<int>		mPriceGodStone	= new CSecureVar<int>();

	public ArmorData() {}
	public ArmorData(JSONObject data)
	{
		SetData(data);
	}

	public int armorID
	{
		get { return mArmorID.Get(); }
		set { mArmorID.Set(value); }
	}

	public string name
	{
		get
		{
			// Returns the English name only when the language is ENG. Every other language gets
			// mName.
			if (LangPack.langType == LangPack.LangType.ENG)
			{
				return mNameEng;
			}
			return mName;
		}
	}

	public string iconName
	{
		get; private set;
	}

	public string	skin
	{
		get; private set;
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

	public int lockoffSkill
	{
		get { return mLockoffSkill.Get(); }
		set { mLockoffSkill.Set(value); }
	}
	
	public int	priceMeet
	{
		get { return mPriceMeet.Get(); }
		set { mPriceMeet.Set(value); }
	}
	
	public int	priceGold
	{
		get { return mPriceGold.Get(); }
		set { mPriceGold.Set(value); }
	}
	
	public int	priceGodStone
	{
		get { return mPriceGodStone.Get(); }
		set { mPriceGodStone.Set(value); }
	}

	public bool isLock
	{
		// True when UserRecord reports that the armor's lockoff skill has not been unlocked.
		get { return (UserRecord.isLockOffArmor(lockoffSkill) == false); }
	}

	public override void SetData (JSONObject data)
	{
		base.SetData (data);

		armorID			= data.GetInt("id");
		// Copying the id into mIndex makes the base Index property return the armor id.
		mIndex			= armorID;
		mName			= data.GetString("name");
		mNameEng		= data.GetString("name_eng");
		skin			= data.GetString("skin_type");
		iconName		= data.GetString("icon_name");
		hitPoint		= data.GetInt("hp");
		recovery		= data.GetInt("recovery_hp");
		lockoffSkill	= data.GetInt("lockoff_skill");

		// Prices are read under three separate keys, and each one is stored independently.
		priceMeet		= data.GetInt("price_meet");
		priceGold		= data.GetInt("price_gold");
		priceGodStone	= data.GetInt("price_godstone");
	}
}
