/*
 * Holds one weapon's definition parsed from a JSON record: display names, asset and sound names,
 * combat stats and prices. SetData copies each field from fixed keys and sets the base class's
 * mIndex to the weapon id; the JSON constructor simply runs SetData. Numeric values are stored in
 * CytaVan.CSecureVar<int> wrappers, and the public properties reach them only through Get and Set.
 */
using UnityEngine;

public class WeaponData : HADataBase
{
	private string mName;	//名字
	private string mNameEng;
	
	CytaVan.CSecureVar<int> mWeaponID = new CytaVan.CSecureVar<int>();	// 武器ID
	public int weaponID { get { return mWeaponID.Get();} set{ mWeaponID.Set( value );} }
	public string name
	{
		get
		{
			// Only the ENG language gets name_eng; every other language gets the default name.
			return LangPack.langType != LangPack.LangType.ENG ? mName : mNameEng;
		}
	}	// 名字
	public string model{get; private set;}	// 角色模型
	public string weaponName{get; private set;}	// 武器模型
	public string iconName{get; private set;}		// 图标
	public string attackSound{get; private set;}	// 攻击音效
	public string hitSound{get; private set;}		// 碰撞音效
	
	CytaVan.CSecureVar<int> mAttack = new CytaVan.CSecureVar<int>();				// 攻击力
	CytaVan.CSecureVar<int> mRebound = new CytaVan.CSecureVar<int>();				// 反弹力
	CytaVan.CSecureVar<int> mCritical = new CytaVan.CSecureVar<int>();			// 暴击率
	CytaVan.CSecureVar<int> mLucky = new CytaVan.CSecureVar<int>();				// 幸运值
	CytaVan.CSecureVar<int> mLockoffSkill = new CytaVan.CSecureVar<int>();		// 是否需要购买
	CytaVan.CSecureVar<int> mPriceMeet = new CytaVan.CSecureVar<int>();			// 购买所需肉
	CytaVan.CSecureVar<int> mPriceGold = new CytaVan.CSecureVar<int>();			// 购买所需钱
	CytaVan.CSecureVar<int> mPriceGodStone = new CytaVan.CSecureVar<int>();		// 购买所需水晶
	public int attack { get { return mAttack.Get(); } set { mAttack.Set(value); } }
	public int rebound { get { return mRebound.Get(); } set { mRebound.Set(value); } }
	public int critical { get { return mCritical.Get(); } set { mCritical.Set(value); } }
	public int lucky { get { return mLucky.Get(); } set { mLucky.Set(value); } }
	public int lockoffSkill { get { return mLockoffSkill.Get(); } set { mLockoffSkill.Set(value); } }
	public int priceMeet { get { return mPriceMeet.Get(); } set { mPriceMeet.Set(value); } }
	public int priceGold { get { return mPriceGold.Get(); } set { mPriceGold.Set(value); } }
	public int priceGodStone { get { return mPriceGodStone.Get(); } set { mPriceGodStone.Set(value); } }

	public bool isLock
	{
		get
		{
			// The weapon counts as locked unless UserRecord.isLockOffWeapon returns true for its
			// lockoffSkill value.
			return !UserRecord.isLockOffWeapon(lockoffSkill);
		}
	}
	
	public WeaponData() : base()
	{
	}
	
	public WeaponData(JSONObject data) : base()
	{
		SetData(data);
	}
	
	public override void SetData(JSONObject data)
	{
		// Base data is applied first; mIndex then takes the weapon id before any other field is
		// read.
		base.SetData(data);
		
		weaponID = data.GetInt("id");
		mIndex = weaponID;
		
		mName = data.GetString("name");
		mNameEng = data.GetString("name_eng");
		model = data.GetString("model_type");
		weaponName = data.GetString("weapon_name");
		iconName = data.GetString("icon_name");
		attackSound = data.GetString("attackSound");
		hitSound = data.GetString("hitSound");
		
		attack = data.GetInt("attack");
		rebound = data.GetInt("rebound");
		critical = data.GetInt("critical");
		lucky = data.GetInt("lucky");
		// The value read from this key feeds isLock through UserRecord.isLockOffWeapon.
		lockoffSkill = data.GetInt("loockoff_skill");
		
		priceMeet = data.GetInt("price_meet");
		priceGold = data.GetInt("price_gold");
		priceGodStone = data.GetInt("price_godstone");
	}
}
