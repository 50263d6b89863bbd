/*
 * Describes one shop product row: its ID and type enums, localized name and description,
 * level-scaled prices in three in-game currencies, fixed real-money prices, and the stage
 * requirements that unlock ranges of upgrade levels. SetData parses the row, turning the "id" and
 * "product_type" text into enums through Util.Parse and rebuilding lockoffStages from the paired
 * "lv_group" and "lockoff_stage" columns. isLockOff and lockoffStage then find the first level
 * range that contains a product level and use its required stage.
 */
using UnityEngine;
using System.Collections.Generic;

using JsonFx.Json;
using CytaVan;

/// <summary>
/// 상품 타입 종류 
/// </summary>
public class ProductData : HADataBase {

	/// <summary>
	/// 상품 아이디 목록
	/// </summary>
	public enum ProductID {
		upgrade_attack = 0,
		upgrade_hp,
		upgrade_recovery_hp,
		upgrade_lucky,
		upgrade_attack_speed,
		upgrade_weapon,
		upgrade_armor,
		upgrade_wall,
		time_machine,
		ad_gold,
		product_godstone,
		inapp_buster,
		inapp_gold_10000,  
		inapp_gold_120000,
		inapp_meat_5000, 
		inapp_meat_70000,
		out_of_index
	}

	/// <summary>
	/// 상품 타입
	/// </summary>
	public enum ProductType {
		hunter_upgrade = 0,
		skill_upgrade,
		Inapp,
		ad
	}

	CytaVan.CSecureVar<int> mProductID			= new CytaVan.CSecureVar<int>();
	public ProductID productID {
		get { return (ProductID)mProductID.Get(); }
		set { mProductID.Set((int)value); }
	}

	private string mName;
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
	/// 상품 설명
	/// </summary>
	private string mDesc;
	public string desc {
		get { 
			if (LangPack.langType != LangPack.LangType.ENG)
			{
				return mDesc; 
			}
			else
			{
				return mDescEng; 
			}
		}
	}

	CytaVan.CSecureVar<int> mProductType			= new CytaVan.CSecureVar<int>();
	public ProductType productType {
		get { return (ProductType)mProductType.Get(); }
		set { mProductType.Set((int)value); }
	}
	

	/// <summary>
	/// 강화/스킬 레벨 충족->해금 정보
	/// </summary>
	public class SkillLevelInfo
	{
		CytaVan.CSecureVar<int> mMinLv					= new CytaVan.CSecureVar<int>();
		public int minLv {
			get { return mMinLv.Get();	} 
			set { mMinLv.Set(value);	}
		}

		CytaVan.CSecureVar<int> mMaxLv					= new CytaVan.CSecureVar<int>();
		public int maxLv {
			get { return mMaxLv.Get();	} 
			set { mMaxLv.Set(value);	}
		}

		CytaVan.CSecureVar<int> mStageLv					= new CytaVan.CSecureVar<int>();
		public int stageLv
		{
			get { return mStageLv.Get();	} 
			set { mStageLv.Set(value);	}
		}

		public SkillLevelInfo() {}
		/// <summary>
		/// One unlock rule: product levels minLv through maxLv inclusive require stage stageLv.
		/// </summary>
		public SkillLevelInfo(int minLv, int maxLv, int stageLv) 
		{
			this.minLv = minLv;
			this.maxLv = maxLv;
			this.stageLv = stageLv;
		}
	}

	/// <summary>
	/// 해금 정보 리스트
	/// </summary>
	public List<SkillLevelInfo> lockoffStages					= new List<SkillLevelInfo>();


	CytaVan.CSecureVar<int> mTakeValue			= new CytaVan.CSecureVar<int>(); 

	/// <summary>
	/// 다음 레벨에 적용되는 증감치
	/// </summary>
	public int takeValue {
		get { return mTakeValue.Get();	} 
		set { mTakeValue.Set(value);	}
	}

	CytaVan.CSecureVar<int> mBuyCount			= new CytaVan.CSecureVar<int>();

	/// <summary>
	/// 구매 가능 횟수
	/// </summary>
	public int buyCount {
		get { return mBuyCount.Get();	} 
		set { mBuyCount.Set(value);	}
	}

	CytaVan.CSecureVar<int> mPriceMeet			= new CytaVan.CSecureVar<int>();

	/// <summary>
	/// 가격 (식량)
	/// </summary>
	public int priceMeet {
		get { return mPriceMeet.Get();	} 
		set { mPriceMeet.Set(value);	}
	}
	/// <summary>
	/// Price grows 5% per level up to level 50, then 2% per level beyond, continuing from the
	/// level-50 value; the result is truncated to long. priceMeet 100 at level 3 gives 100 × 1.05²
	/// = 110.25 → 110, and level 52 gives about 100 × 10.92 × 1.0404 ≈ 1136.
	/// </summary>
	public long GetPriceMeet(int level) { 
		if (level > 50) {
			return (long)(priceMeet * Mathf.Pow(1.05f, 49) * Mathf.Pow(1.02f, level-50));
		}
		else {
			return (long)(priceMeet * Mathf.Pow(1.05f, level-1)); 
		}
	}

	CytaVan.CSecureVar<int> mPriceGold			= new CytaVan.CSecureVar<int>();

	/// <summary>
	/// 가격 (젬)
	/// </summary>
	public int priceGold {
		get { return mPriceGold.Get();	} 
		set { mPriceGold.Set(value);	}
	}
	/// <summary>
	/// Uses the same curve as GetPriceMeet, applied to priceGold.
	/// </summary>
	public long GetPriceGold(int level) { 
		if (level > 50) {
			return (long)(priceGold * Mathf.Pow(1.05f, 49) * Mathf.Pow(1.02f, level-50));
		}
		else {
			return (long)(priceGold * Mathf.Pow(1.05f, level-1)); 
		}
	}
	
	CytaVan.CSecureVar<int> mPriceGodStone		= new CytaVan.CSecureVar<int>();

	/// <summary>
	/// 가격 ( 신급스톤 )
	/// </summary>
	public int priceGodStone {
		get { return mPriceGodStone.Get();	} 
		set { mPriceGodStone.Set(value);	}
	}
	/// <summary>
	/// Uses the same curve again for priceGodStone.
	/// </summary>
	public long GetPriceGodStone(int level) { 
		if (level > 50) {
			return (long)(priceGodStone * Mathf.Pow(1.05f, 49) * Mathf.Pow(1.02f, level-50));
		}
		else {
			return (long)(priceGodStone * Mathf.Pow(1.05f, level-1)); 
		}
	}
	
	CytaVan.CSecureVar<int> mPriceKRW			= new CytaVan.CSecureVar<int>();

	/// <summary>
	/// 가격 (원)
	/// </summary>
	public int priceKRW {
		get { return mPriceKRW.Get();	} 
		set { mPriceKRW.Set(value);	}
	}

	CytaVan.CSecureVar<float> mPriceUSD			= new CytaVan.CSecureVar<float>();

	/// <summary>
	/// 가격 ( 달러 )
	/// </summary>
	public float priceUSD {
		get { return mPriceUSD.Get();	} 
		set { mPriceUSD.Set(value);	}
	}

	/// <summary>
	/// Checks ranges in list order, and the first range containing productLv decides: the level is
	/// unlocked once stageLv reaches that range's required stage. A level outside every range, or
	/// an empty list, counts as unlocked.
	/// </summary>
	public bool isLockOff(int productLv,int stageLv)
	{
		for(int i=0; i<lockoffStages.Count; i++)
		{
			if( lockoffStages[i].minLv <= productLv && lockoffStages[i].maxLv >= productLv )
				return lockoffStages[i].stageLv <= stageLv;
		}

		return true;
	}

	/// <summary>
	/// Returns the required stage of the first range containing productLv, or 0 when no range does,
	/// which matches isLockOff treating such levels as unlocked.
	/// </summary>
	public int lockoffStage(int productLv)
	{
		for(int i=0; i<lockoffStages.Count; i++)
		{
			if( lockoffStages[i].minLv <= productLv && lockoffStages[i].maxLv >= productLv )
				return lockoffStages[i].stageLv;
		}

		return 0;
	}


	/// <summary>
	/// 이름 ( 영어 )
	/// </summary>
	private string mNameEng;

	/// <summary>
	/// 상품 설명 ( 영어 )
	/// </summary>
	private string mDescEng;

	public ProductData() {}
	public ProductData(JSONObject data)
	{
		SetData(data);
	}

	public override void SetData (JSONObject data)
	{
		base.SetData (data);
		
		productID = Util.Parse<ProductID>(data.GetString("id"));
		// The base-class index is the enum's numeric value.
		mIndex = (int)productID;
		mName = data.GetString("name");
		mNameEng = data.GetString("name_eng");
		mDesc = data.GetString("desc");
		mDescEng = data.GetString("desc_eng");
		productType = Util.Parse<ProductType>(data.GetString("product_type"));


		// Clears the rules first so that calling SetData again replaces them instead of appending
		// to them.
		lockoffStages.Clear();

		buyCount = data.GetInt("buy_count");

		// When the cell is not a string, for example a plain number, the value is read as an int
		// and formatted back to text.
		string lv_group			= data.GetString("lv_group");
		if(lv_group == null)
			lv_group = string.Format("{0}", data.GetInt("lv_group") );

		string lockoff_stage	= data.GetString("lockoff_stage");

		if(lockoff_stage == null)
			lockoff_stage = string.Format("{0}", data.GetInt("lockoff_stage") );

		// lv_group lists comma-separated level ranges and lockoff_stage lists required stages,
		// both separated by '/': "1,10/11,20" with "3/8" maps levels 1–10 to stage 3 and levels
		// 11–20 to stage 8.
		if(lv_group != string.Empty && lockoff_stage != string.Empty)
		{
			string [] lvGroup = null;

			if(lv_group != string.Empty && lv_group != null)
				lvGroup = lv_group.Split('/');

			//없다면 구매 횟수 에 맞춰준다..
			if(lvGroup == null || lvGroup.Length < 2)
			{
				// Fewer than two ranges are replaced by a single range from 1 to buyCount, so
				// "1,5" with buyCount 20 becomes "1,20".
				lvGroup = new string[1];
				lvGroup[0] = string.Format("1,{0}", buyCount);
			}
			
			string[] StageGroup = null;

			StageGroup = lockoff_stage.Split('/');
			
			// Rules are built only when the range and stage counts match; otherwise the list stays
			// empty and every level counts as unlocked.
			if(lvGroup.Length == StageGroup.Length)
			{
				for(int i=0; i<StageGroup.Length; i++)
				{
					string [] lvString = lvGroup[i].Split(',');
					
					lockoffStages.Add( new SkillLevelInfo(int.Parse(lvString[0]),int.Parse(lvString[1]),int.Parse(StageGroup[i])) );
				}
			}
		}

		takeValue = data.GetInt("take_value");
		priceMeet = data.GetInt("price_meet");
		priceGold = data.GetInt("price_gold");
		priceGodStone = data.GetInt("price_god_stone");
		priceKRW = data.GetInt("price_krw");
		priceUSD = data.GetFloat("price_usd");
	}
}
