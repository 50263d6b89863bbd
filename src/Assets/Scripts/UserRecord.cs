/*
 * Holds the player's saved progress in static record objects that all callers share: two character
 * records built from one class, plus a wealth record, a hunting record and an inventory record.
 * Each record joins its fields into a '/'-separated string and passes both a fixed key name and
 * that string through Aes.Encrypt and Base64. It then stores the pair in PlayerPrefs, and LoadData
 * recomputes the same key to read the string back and parse it, with an empty string giving
 * defaults. ExportData packs all five payloads into one JSON object keyed by section name, and
 * RestoreData unpacks it, saves locally, then restarts the UI and the stage. Purchases, upgrades
 * and wealth changes also go through these objects, and some of them refresh UI or send analytics
 * events along the way.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using CytaVan;

public class UserRecord
{
	/// <summary>
	/// Both character records use HunterRecord, and the constructor name picks the stat row, the
	/// PlayerPrefs key and the inventory dictionary each one uses. The names "Hunter" and "Jeff"
	/// must therefore stay exactly as written.
	/// </summary>
	public static HunterRecord hunterRecord = new HunterRecord("Hunter");
	public static HunterRecord jeffRecord = new HunterRecord("Jeff");
	public static WealthRecord wealthRecord = new WealthRecord();
	public static HuntingRecord huntingRecord = new HuntingRecord();
	public static InventoryRecord inventoryRecord = new InventoryRecord();
	
	/// <summary>
	/// Each record writes only its own key, so the order here does not matter.
	/// </summary>
	public static void SaveData()
	{
		hunterRecord.SaveData();
		jeffRecord.SaveData();
		wealthRecord.SaveData();
		huntingRecord.SaveData();
		inventoryRecord.SaveData();
	}

	/// <summary>
	/// These section names must match the ones RestoreData reads. Each value is the same Base64
	/// string that the record's SaveData would store in PlayerPrefs.
	/// </summary>
	public static string ExportData()
	{
		Dictionary<string, object> exportData = new Dictionary<string, object>();

		exportData.Add("Hunter", hunterRecord.ExportData());
		exportData.Add("Jeff", jeffRecord.ExportData());
		exportData.Add("Wealth", wealthRecord.ExportData());
		exportData.Add("Hunting", huntingRecord.ExportData());
		exportData.Add("Inventory", inventoryRecord.ExportData());

		JSONObject json = new JSONObject(exportData);
		return json.ToString();
	}

	/// <summary>
	/// On success, data is the JSON string produced by ExportData. On failure, data is shown to the
	/// user as the popup's message text.
	/// </summary>
	public static void RestoreData(bool success, string data)
	{
		if(success)
		{
			JSONObject restoreData = new JSONObject(data);

			hunterRecord.LoadData(restoreData.GetString("Hunter"));
			jeffRecord.LoadData(restoreData.GetString("Jeff"));
			wealthRecord.LoadData(restoreData.GetString("Wealth"));
			huntingRecord.LoadData(restoreData.GetString("Hunting"));
			inventoryRecord.LoadData(restoreData.GetString("Inventory"));
			
			// Saving right after loading turns the restored state into the local state, so the
			// next LoadData reads it back.
			SaveData();

			// The UI restart and the stage move run only after all five records are loaded,
			// because MoveStage takes the restored stageLv.
			UIManager.Instance.StartGame();
			UIManager.Instance.UpdateUI();
			GameSystem.Instance.MoveStage(huntingRecord.stageLv);
		}
		else
		{
			PopupUI.ShowInfoPopup(string.Empty, data, null, null, UIManager.Instance.transform);
		}
	}

	/// <summary>
	/// Each record reads only its own PlayerPrefs key, so no record depends on another being loaded
	/// first.
	/// </summary>
	public static void LoadData()
	{
		hunterRecord.LoadData();
		jeffRecord.LoadData();
		wealthRecord.LoadData();
		huntingRecord.LoadData();
		inventoryRecord.LoadData();
	}

	/// <summary>
	/// An item is unlocked when its required level is at or below the inventory's weapon skill
	/// level. For example, with weaponSkillLv 3, levels 1 to 3 unlock and level 4 does not.
	/// </summary>
	public static bool isLockOffWeapon(int weaponSkillLv)
	{
		return weaponSkillLv <= UserRecord.inventoryRecord.weaponSkillLv;
	}

	public static bool isLockOffArmor(int armorSkillLv)
	{
		return armorSkillLv <= UserRecord.inventoryRecord.armorSkillLv;
	}

	public static bool isLockOffWeaponSkill(int stageLv)
	{
		return stageLv <= UserRecord.inventoryRecord.weaponSkillLv;
	}

	/// <summary>
	/// Routes by record name: "Hunter" uses the hunter inventory and any other name uses Jeff's. An
	/// item already owned returns false and is not equipped again. On success the item is equipped
	/// at once, but only the inventory is written to PlayerPrefs, by BuyItem_*; the new equip index
	/// is not saved here.
	/// </summary>
	public static bool BuyItem(HunterRecord record, int itemID)
	{
		if(record.name == "Hunter")
		{
			if(UserRecord.inventoryRecord.BuyItem_Hunter(itemID))
			{
				record.EquipItem(itemID);
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			if(UserRecord.inventoryRecord.BuyItem_Jeff(itemID))
			{
				record.EquipItem(itemID);
				return true;
			}
			else
			{
				return false;
			}
		}


	}

	/// <summary>
	/// Routes by name in the same way as BuyItem: "Hunter" checks the hunter dictionary and any
	/// other name checks Jeff's.
	/// </summary>
	public static bool IsOwnedItem(HunterRecord record, int itemID)
	{
		if(record.name == "Hunter")
		{
			return UserRecord.inventoryRecord.isOwnedItem_Hunter(itemID);
		}
		else
		{
			return UserRecord.inventoryRecord.isOwnedItem_Jeff(itemID);
		}
	}

	/// <summary>
	/// Maps a shop product to one stat level-up on the given record. upgrade_attack_speed and
	/// upgrade_lucky both raise specialLv, because GetAttackSpeed and GetLucky both derive from it.
	/// Any product not listed falls through and changes nothing.
	/// </summary>
	public static void UpgradeHunter(HunterRecord record, ProductData.ProductID productID)
	{
		switch(productID)
		{
			case ProductData.ProductID.upgrade_attack:
				record.attackLevelUp();
				break;

			case ProductData.ProductID.upgrade_attack_speed:
				record.specialLevelUp();
				break;

			case ProductData.ProductID.upgrade_hp:
				record.healthLevelUp();
				// Both the player and npc HP gauges are refreshed after healthLv changes,
				// whichever record was upgraded.
				ObjectManager.Instance.player.UpdateHPGauge();
				ObjectManager.Instance.npc.UpdateHPGauge();
				break;

			case ProductData.ProductID.upgrade_recovery_hp:
				record.recoveryLevelUp();
				break;

			case ProductData.ProductID.upgrade_lucky:
				record.specialLevelUp();
				break;
		}
	}

	/// <summary>
	/// Raises skill levels held by the inventory, which both characters share. Any product not
	/// listed is ignored.
	/// </summary>
	public static void UpgradeSkill(ProductData.ProductID productID)
	{
		switch(productID)
		{
		case ProductData.ProductID.upgrade_weapon:
			inventoryRecord.weaponSkillLevelUP();
			break;
			
		case ProductData.ProductID.upgrade_armor:
			inventoryRecord.armorSkillLevelUP();
			break;
			
		case ProductData.ProductID.upgrade_wall:
			inventoryRecord.wallSkillLevelUP();
			ObjectManager.Instance.wall.UpdateInfo();
			break;
		}
	}

	public class HunterRecord
	{
		/// <summary>
		/// These defaults (all levels 1, weapon 1, armor 101) are the same ones LoadData applies
		/// for an empty save. They also match the two items InventoryRecord gives each character at
		/// start.
		/// </summary>
		public HunterRecord(string name = "")
		{
			this.name = name;
			attackLv = 1;
			healthLv = 1;
			recoveryLv = 1;
			specialLv = 1;
			equipWeapon = 1;
			equipArmor = 101;
		}
		
		public string name;
		
		/// <summary>
		/// Picks the static stat row by name: "Hunter" takes entry 0 and any other name takes entry
		/// 1.
		/// </summary>
		public HunterData hunterData
		{
			get
			{
				if(name == "Hunter")
					return HunterTable.hunterList[0];
				else
					return HunterTable.hunterList[1];
			}
		}
		
		/// <summary>
		/// Each level above 1 adds 10% of base attack, rounded once after multiplying. For example,
		/// base 20 at attackLv 4 gives 20 + round(2 × 3) = 26.
		/// </summary>
		public int GetAttack()
		{
			return hunterData.attack + Mathf.RoundToInt((hunterData.attack*0.1f) * (attackLv - 1));
		}
		
		public int GetAttackSpeed()
		{
			return hunterData.attackSpeed + (specialLv - 1);
		}
		
		/// <summary>
		/// Each point of attack speed cuts 0.005 seconds from a 1.5 second delay. For example,
		/// speed 100 gives 1.0 s and speed 300 gives 0.
		/// </summary>
		public float GetAttackDelayTime()
		{
			return 1.5f - (GetAttackSpeed()*0.005f);
		}
		
		/// <summary>
		/// Uses the same 10% per level rule as GetAttack, applied to base hitPoint.
		/// </summary>
		public int GetHealth()
		{
			return hunterData.hitPoint + Mathf.RoundToInt((hunterData.hitPoint*0.1f) * (healthLv - 1));
		}
		
		/// <summary>
		/// Equals GetHealth plus the equipped armor's hitPoint bonus.
		/// </summary>
		public int GetTotalHealth()
		{
			return hunterData.hitPoint + Mathf.RoundToInt((hunterData.hitPoint*0.1f) * (healthLv - 1)) + GetEquipArmor().hitPoint;
		}

		public int GetRecovery()
		{
			return hunterData.recovery + (recoveryLv - 1);
		}
		
		/// <summary>
		/// Equals GetRecovery plus the equipped armor's recovery bonus.
		/// </summary>
		public int GetTotalRecovery()
		{
			return hunterData.recovery + (recoveryLv - 1) + GetEquipArmor().recovery;
		}

		public int GetLucky()
		{
			return hunterData.lucky + (specialLv - 1);
		}

		/// <summary>
		/// Succeeds when a Util.Rand(1, 1000) draw is no more than GetLucky(), so a higher
		/// specialLv passes more often.
		/// </summary>
		public bool CheckLucky()
		{
			return Util.Rand(1, 1000) <= GetLucky();
		}
		
		public bool CheckCritical()
		{
			// A missing weapon, or a weapon with no positive critical value, never crits.
			// Otherwise critical is compared against a Util.Rand(1, 100) draw.
			WeaponData data = GetEquipWeapon();
			if(data == null || data.critical <= 0)
				return false;
			
			return Util.Rand(1, 100) <= data.critical;
		}

		/// <summary>
		/// Each level is stored inside a CSecureVar and reached only through Get and Set, so every
		/// read and write goes through the property.
		/// </summary>
		private CSecureVar<int> mAttackLv = new CSecureVar<int>();
		public int attackLv
		{
			get{return mAttackLv.Get();}
			set{mAttackLv.Set(value);}
		}
		
		/// <summary>
		/// Each level-up adds one. An analytics level-up is reported only for the record named
		/// "Hunter", so Jeff's upgrades are not traced. Nothing is saved here.
		/// </summary>
		public void attackLevelUp()
		{
			attackLv++;
			if(name == "Hunter") Toast.Analytics.GameAnalytics.traceLevelUp(1);
		}
		
		private CSecureVar<int> mHealthLv = new CSecureVar<int>();
		public int healthLv
		{
			get{return mHealthLv.Get();}
			set{mHealthLv.Set(value);}
		}
		
		public void healthLevelUp()
		{
			healthLv++;
			if(name == "Hunter") Toast.Analytics.GameAnalytics.traceLevelUp(1);
		}

		private CSecureVar<int> mRecoveryLv = new CSecureVar<int>();
		public int recoveryLv
		{
			get{return mRecoveryLv.Get();}
			set{mRecoveryLv.Set(value);}
		}
		
		public void recoveryLevelUp()
		{
			recoveryLv++;
			if(name == "Hunter") Toast.Analytics.GameAnalytics.traceLevelUp(1);
		}

		
		private CSecureVar<int> mSpecialLv = new CSecureVar<int>();
		public int specialLv
		{
			get{return mSpecialLv.Get();}
			set{mSpecialLv.Set(value);}
		}
		
		public void specialLevelUp()
		{
			specialLv++;
			if(name == "Hunter") Toast.Analytics.GameAnalytics.traceLevelUp(1);
		}

		/// <summary>
		/// Sums the four levels, scales the sum by 2003/2000, rounds it, and subtracts 3. For
		/// example, all levels at 1 give round(4.006) − 3 = 1, and a sum of 400 gives round(400.6)
		/// − 3 = 398. This value is sent with the money analytics events.
		/// </summary>
		public int totalLv
		{
			get
			{
				return Mathf.RoundToInt(((attackLv + healthLv + recoveryLv + specialLv)/2000f)*2003f) - 3;
			}
		}
		
		private CSecureVar<int> mEquipWeapon = new CSecureVar<int>();
		public int equipWeapon
		{
			get{return mEquipWeapon.Get();}
			set{mEquipWeapon.Set(value);}
		}
		
		public WeaponData GetEquipWeapon()
		{
			return WeaponTable.weaponList[equipWeapon];
		}
		
		/// <summary>
		/// The slot is chosen by ID: any ID above 100 is armor, and 100 or below is a weapon. For
		/// example, 101 goes to armor and 100 goes to the weapon slot.
		/// </summary>
		public void EquipItem(int itemID)
		{
			if(itemID > 100)
			{
				equipArmor = itemID;
			}
			else
			{
				equipWeapon = itemID;
			}

			// The wall UI is refreshed after either slot changes.
			UIManager.Instance.wallUI.Refresh();
		}
		
		private CSecureVar<int> mEquipArmor = new CSecureVar<int>();
		public int equipArmor
		{
			get{return mEquipArmor.Get();}
			set{mEquipArmor.Set(value);}
		}
		
		public ArmorData GetEquipArmor()
		{
			return ArmorTable.armorList[equipArmor];
		}
		
		/// <summary>
		/// Payload is attack/health/recovery/special/weapon/armor, for example "3/1/2/1/5/104".
		/// LoadData(string) reads these fields by position, so their order must not change.
		/// </summary>
		public void SaveData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(attackLv);
			sb.Append('/');
			sb.Append(healthLv);
			sb.Append('/');
			sb.Append(recoveryLv);
			sb.Append('/');
			sb.Append(specialLv);
			sb.Append('/');
			sb.Append(equipWeapon);
			sb.Append('/');
			sb.Append(equipArmor);
			
			// The key comes from the record name, so Hunter and Jeff keep separate PlayerPrefs
			// entries. LoadData() must build the key the same way to find the value.
			byte[] outputB = Aes.Encrypt(Encoding.UTF8.GetBytes(string.Format("{0}_HunterRecord", name)), Aes.Type.None);
			string key = Convert.ToBase64String(outputB);
			outputB = Aes.Encrypt(Encoding.UTF8.GetBytes(sb.ToString()), Aes.Type.None);
			string result = Convert.ToBase64String(outputB);
			PlayerPrefs.SetString(key, result);
		}
		
		/// <summary>
		/// Builds exactly the payload that SaveData stores, but returns it instead of writing it to
		/// PlayerPrefs. RestoreData passes this string back through LoadData(string).
		/// </summary>
		public string ExportData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(attackLv);
			sb.Append('/');
			sb.Append(healthLv);
			sb.Append('/');
			sb.Append(recoveryLv);
			sb.Append('/');
			sb.Append(specialLv);
			sb.Append('/');
			sb.Append(equipWeapon);
			sb.Append('/');
			sb.Append(equipArmor);
			
			byte[] outputB = Aes.Encrypt(Encoding.UTF8.GetBytes(string.Format("{0}_HunterRecord", name)), Aes.Type.None);
			string key = Convert.ToBase64String(outputB);
			outputB = Aes.Encrypt(Encoding.UTF8.GetBytes(sb.ToString()), Aes.Type.None);
			string result = Convert.ToBase64String(outputB);

			return result;
		}
		
		/// <summary>
		/// An empty string resets to the constructor defaults. Any other string is Base64-decoded,
		/// decrypted and split on '/'.
		/// </summary>
		public void LoadData(string loadData)
		{
			if(loadData == string.Empty)
			{
				attackLv = 1;
				healthLv = 1;
				recoveryLv = 1;
				specialLv = 1;
				equipWeapon = 1;
				equipArmor = 101;
			}
			else
			{
				byte[] output = null;
				// Decrypt returns its bytes through the out parameter, and those bytes are read as
				// UTF-8 text in SaveData's slash format.
				Aes.Decrypt(Convert.FromBase64String(loadData), Aes.Type.None, out output);
				loadData = Encoding.UTF8.GetString(output);
				
				string[] datas = loadData.Split('/');
				// All six fields are required. A payload with fewer parts throws
				// IndexOutOfRangeException, and non-numeric text throws FormatException from
				// int.Parse after the earlier fields are already set.
				attackLv		= int.Parse(datas[0]);
				healthLv		= int.Parse(datas[1]);
				recoveryLv		= int.Parse(datas[2]);
				specialLv		= int.Parse(datas[3]);
				equipWeapon		= int.Parse(datas[4]);
				equipArmor		= int.Parse(datas[5]);
			}
		}
		
		/// <summary>
		/// PlayerPrefs returns string.Empty when the key is missing, and LoadData(string) treats
		/// that as a fresh character.
		/// </summary>
		public void LoadData()
		{
			byte[] outputB = Aes.Encrypt(Encoding.UTF8.GetBytes(string.Format("{0}_HunterRecord", name)), Aes.Type.None);
			string key = Convert.ToBase64String(outputB);
			string fromSave = PlayerPrefs.GetString(key, string.Empty);
			
			LoadData(fromSave);
		}
	}

	public class WealthRecord
	{
		public enum WealthType
		{
			meet,
			gold,
			god_stone,
			out_of_index
		}
		
		public WealthRecord()
		{
			meet = 0;
			gold = 0;
			godStone = 0;
			totalMeet = 0;
			totalGold = 0;
			totalGodStone = 0;
		}

		private CSecureVar<long> mMeet = new CSecureVar<long>();
		public long meet {get{return mMeet.Get();} set{mMeet.Set(value);}}
		
		private CSecureVar<long> mGold = new CSecureVar<long>();
		public long gold {get{return mGold.Get();} set{mGold.Set(value);}}
		
		private CSecureVar<long> mGodStone = new CSecureVar<long>();
		public long godStone {get{return mGodStone.Get();} set{mGodStone.Set(value);}}
		
		/// <summary>
		/// The total* fields are added to by IncreaseWealth and left alone by SpendWealth, so they
		/// collect every amount ever added. meet, gold and godStone hold the current balance.
		/// </summary>
		private CSecureVar<long> mTotalMeet = new CSecureVar<long>();
		public long totalMeet {get{return mTotalMeet.Get();} set{mTotalMeet.Set(value);}}
		
		private CSecureVar<long> mTotalGold = new CSecureVar<long>();
		public long totalGold {get{return mTotalGold.Get();} set{mTotalGold.Set(value);}}
		
		private CSecureVar<long> mTotalGodStone = new CSecureVar<long>();
		public long totalGodStone {get{return mTotalGodStone.Get();} set{mTotalGodStone.Set(value);}}
		
		/// <summary>
		/// Amounts are added as given, so a negative value lowers both the balance and the total.
		/// Analytics fire only for positive amounts, with type passed through as the acquisition
		/// label.
		/// </summary>
		public void IncreaseWealth(long increaseMeet, long increaseGold, long increaseGodStone, string type = "1")
		{
			meet += increaseMeet;
			totalMeet += increaseMeet;
			if(increaseMeet > 0) Toast.Analytics.GameAnalytics.traceMoneyAcquisition("meet", type, increaseMeet, UserRecord.hunterRecord.totalLv);
			
			gold += increaseGold;
			totalGold += increaseGold;
			if(increaseGold > 0) Toast.Analytics.GameAnalytics.traceMoneyAcquisition("gold", type, increaseGold, UserRecord.hunterRecord.totalLv);
			
			godStone += increaseGodStone;
			totalGodStone += increaseGodStone;
			if(increaseGodStone > 0) Toast.Analytics.GameAnalytics.traceMoneyAcquisition("godstone", type, increaseGodStone, UserRecord.hunterRecord.totalLv);
			
			// The user-info UI is refreshed once, after all three currencies have changed.
			UIManager.Instance.mainUI.userInfoUI.UpdateUI(UserInfoUI.UserInfoType.All);
		}
		
		/// <summary>
		/// All three balances must cover their costs. For example, meet 50 and gold 10 against
		/// costs of 30 and 20 fails on gold alone.
		/// </summary>
		public bool CheckWealth(long spendMeet, long spendGold, long spendGodStone)
		{
			if(meet < spendMeet || gold < spendGold || godStone < spendGodStone)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Repeats CheckWealth's test, so nothing is deducted unless all three costs are covered.
		/// On success the balances drop but the totals stay, and consumption analytics fire for
		/// each positive cost.
		/// </summary>
		public bool SpendWealth(long spendMeet, long spendGold, long spendGodStone)
		{
			if(meet < spendMeet || gold < spendGold || godStone < spendGodStone)
			{
				return false;
			}

			meet -= spendMeet;
			gold -= spendGold;
			godStone -= spendGodStone;

			if(spendMeet > 0) Toast.Analytics.GameAnalytics.traceMoneyConsumption("meet", "1", spendMeet, UserRecord.hunterRecord.totalLv);
			if(spendGold > 0) Toast.Analytics.GameAnalytics.traceMoneyConsumption("gold", "1", spendGold, UserRecord.hunterRecord.totalLv);
			if(spendGodStone > 0) Toast.Analytics.GameAnalytics.traceMoneyConsumption("godstone", "1", spendGodStone, UserRecord.hunterRecord.totalLv);
			
			return true;
		}
		
		/// <summary>
		/// Payload is meet/gold/godStone/totalMeet/totalGold/totalGodStone, and it is stored under
		/// a fixed key name.
		/// </summary>
		public void SaveData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(meet);
			sb.Append('/');
			sb.Append(gold);
			sb.Append('/');
			sb.Append(godStone);
			sb.Append('/');
			sb.Append(totalMeet);
			sb.Append('/');
			sb.Append(totalGold);
			sb.Append('/');
			sb.Append(totalGodStone);
			
			byte[] outputB = Aes.Encrypt(Encoding.UTF8.GetBytes("wealthRecord"), Aes.Type.None);
			string key = Convert.ToBase64String(outputB);
			outputB = Aes.Encrypt(Encoding.UTF8.GetBytes(sb.ToString()), Aes.Type.None);
			string result = Convert.ToBase64String(outputB);
			PlayerPrefs.SetString(key, result);
		}
		
		public string ExportData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(meet);
			sb.Append('/');
			sb.Append(gold);
			sb.Append('/');
			sb.Append(godStone);
			sb.Append('/');
			sb.Append(totalMeet);
			sb.Append('/');
			sb.Append(totalGold);
			sb.Append('/');
			sb.Append(totalGodStone);
			
			byte[] outputB = Aes.Encrypt(Encoding.UTF8.GetBytes("wealthRecord"), Aes.Type.None);
			string key = Convert.ToBase64String(outputB);
			outputB = Aes.Encrypt(Encoding.UTF8.GetBytes(sb.ToString()), Aes.Type.None);
			string result = Convert.ToBase64String(outputB);

			return result;
		}
		
		/// <summary>
		/// Every field is reset first, so an empty string or a payload with fewer than six fields
		/// leaves the missing values at zero. Fields past the sixth are still parsed but ignored.
		/// </summary>
		public void LoadData(string loadData)
		{
			meet = 0;
			gold = 0;
			godStone = 0;
			totalMeet = 0;
			totalGold = 0;
			totalGodStone = 0;

			if(loadData != string.Empty)
			{
				byte[] output = null;
				
				Aes.Decrypt(Convert.FromBase64String(loadData), Aes.Type.None, out output);
				loadData = Encoding.UTF8.GetString(output);
				
				string[] datas = loadData.Split('/');
				for(int i = 0; i < datas.Length; i++)
				{
					// Each field must parse as a long. Otherwise FormatException stops the load
					// partway, leaving the earlier fields set.
					long val = long.Parse(datas[i]);
					switch(i)
					{
						case 0: meet = val; break;
						case 1: gold = val; break;
						case 2: godStone = val; break;
						case 3: totalMeet = val; break;
						case 4: totalGold = val; break;
						case 5: totalGodStone = val; break;
					}
				}
			}
		}
		
		public void LoadData()
		{
			byte[] outputB = Aes.Encrypt(Encoding.UTF8.GetBytes("wealthRecord"), Aes.Type.None);
			string key = Convert.ToBase64String(outputB);
			string fromSave = PlayerPrefs.GetString(key, string.Empty);
			
			LoadData(fromSave);
		}
	}
	
	public class HuntingRecord
	{
		/// <summary>
		/// These are the same defaults LoadData(string) applies before parsing. maxStageLv is only
		/// raised through the stageLv setter here.
		/// </summary>
		public HuntingRecord()
		{
			huntingCounts.Clear();
			questGradeDic.Clear();
			stageLv = 1;
			huntingPoint = 0;
			totalHuntingPoint = 0;
			questClearCount = 0;
			adShowCount = 0;
			// The default ad time is one hour before today's midnight, which is 23:00 of the
			// previous day.
			adShowTime = DateTime.Today.AddHours(-1);
		}

		/// <summary>
		/// Holds a kill count for each monster ID. Key 1000 is also written by SetHuntingCount as a
		/// tally of calls for IDs above 100.
		/// </summary>
		private Dictionary<int, CSecureVar<long>> huntingCounts = new Dictionary<int, CSecureVar<long>>();

		/// <summary>
		/// An ID that has never been set reports zero and is not added to the dictionary.
		/// </summary>
		public long GetHuntingCount(int monsterID)
		{
			if(huntingCounts.ContainsKey(monsterID))
			{
				return huntingCounts[monsterID].Get();
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Creates the entry on first use and then overwrites its value.
		/// </summary>
		public void SetHuntingCount(int monsterID, long huntingCount)
		{
			if(!huntingCounts.ContainsKey(monsterID))
			{
				huntingCounts.Add(monsterID, new CSecureVar<long>());
			}
			
			huntingCounts[monsterID].Set(huntingCount);

			// Each call for an ID above 100 adds exactly one to key 1000, whatever the new count
			// is. For example, SetHuntingCount(105, 50) sets 105 to 50 and raises 1000 by one. A
			// call for 1000 itself sets the value and then adds one to it.
			if(monsterID > 100)
			{
				if(!huntingCounts.ContainsKey(1000))
				{
					huntingCounts.Add(1000, new CSecureVar<long>());
				}
				
				huntingCounts[1000].Set(GetHuntingCount(1000) + 1);
			}
		}

		/// <summary>
		/// Every increment goes through SetHuntingCount, so incrementing an ID above 100 also bumps
		/// key 1000.
		/// </summary>
		public void IncreaseHuntingCount(int monsterID)
		{
			SetHuntingCount(monsterID, GetHuntingCount(monsterID) + 1);
		}

		private CSecureVar<int> mStageLv = new CSecureVar<int>();
		public int stageLv
		{
			get{return mStageLv.Get();}
			set{
				// Any level above 3000 wraps back to 1; for example, setting 3001 stores 1.
				if(value > 3000)
					value = 1;

				mStageLv.Set(value);
				// Setting the stage can raise maxStageLv but never lower it.
				if(value > maxStageLv) maxStageLv = value;
			}
		}

		private CSecureVar<int> mMaxStageLv = new CSecureVar<int>();
		public int maxStageLv
		{
			get{return mMaxStageLv.Get();}
			set{mMaxStageLv.Set(value);}
		}

		private CSecureVar<int> mQuestClearCount = new CSecureVar<int>();
		public int questClearCount
		{
			get{return mQuestClearCount.Get();}
			set{mQuestClearCount.Set(value);}
		}
		
		private CSecureVar<int> mAdShowCount = new CSecureVar<int>();
		public int adShowCount
		{
			get{return mAdShowCount.Get();}
			set{mAdShowCount.Set(value);}
		}
		
		/// <summary>
		/// Unlike the other fields, this is a plain DateTime. It is saved to whole seconds in the
		/// yyyyMMddHHmmss format.
		/// </summary>
		public DateTime adShowTime = new DateTime();

		private CSecureVar<int> mHuntingPoint = new CSecureVar<int>();
		public int huntingPoint
		{
			get{return mHuntingPoint.Get();}
			set{mHuntingPoint.Set(value);}
		}

		private CSecureVar<int> mTotalHuntingPoint = new CSecureVar<int>();
		public int totalHuntingPoint
		{
			get{return mTotalHuntingPoint.Get();}
			set{mTotalHuntingPoint.Set(value);}
		}

		/// <summary>
		/// Adds the value to both current and lifetime points, so a negative value lowers both.
		/// </summary>
		public void IncreaseHuntingPoint(int increaseVal)
		{
			huntingPoint += increaseVal;
			totalHuntingPoint += increaseVal;
		}

		/// <summary>
		/// Holds a grade for each quest, and a quest with no entry counts as grade 0.
		/// </summary>
		private Dictionary<int, CSecureVar<int>> questGradeDic = new Dictionary<int, CSecureVar<int>>();

		public int GetQuestGrade(int questID)
		{
			if(!questGradeDic.ContainsKey(questID))
				return 0;

			return questGradeDic[questID].Get();
		}

		/// <summary>
		/// The first call for a quest creates it at 0 and then raises it to 1. Every call also adds
		/// one to questClearCount, which therefore counts clears across all quests, repeats
		/// included.
		/// </summary>
		public void IncreaseQuestGrade(int questID)
		{
			if(!questGradeDic.ContainsKey(questID))
			{
				questGradeDic.Add(questID, new CSecureVar<int>());
				questGradeDic[questID].Set(0);
			}
			
			questGradeDic[questID].Set(questGradeDic[questID].Get() + 1);
			questClearCount++;
		}
		
		/// <summary>
		/// Payload is counts/grades/stage/max/point/totalPoint/questClear/adCount/time. Each
		/// dictionary section is written as id,value pairs, for example
		/// "101,5,1000,5/3,2/12/15/40/90/7/2/" followed by the 14-digit time.
		/// </summary>
		public void SaveData()
		{
			StringBuilder sb = new StringBuilder();
			{
				// The first flag puts commas only between pairs, so no comma trails the last pair,
				// and an empty dictionary writes an empty section.
				bool first = true;
				foreach(KeyValuePair<int, CSecureVar<long>> pair in huntingCounts)
				{
					if(first)
					{
						first = false;
					}
					else
					{
						sb.Append(',');
					}
					
					sb.Append(pair.Key);
					sb.Append(',');
					sb.Append(pair.Value.Get());
				}
			}
			sb.Append('/');
			{
				bool first = true;
				foreach(KeyValuePair<int, CSecureVar<int>> pair in questGradeDic)
				{
					if(first)
					{
						first = false;
					}
					else
					{
						sb.Append(',');
					}
					
					sb.Append(pair.Key);
					sb.Append(',');
					sb.Append(pair.Value.Get());
				}
			}
			sb.Append('/');
			sb.Append(stageLv);
			sb.Append('/');
			sb.Append(maxStageLv);
			sb.Append('/');
			sb.Append(huntingPoint);
			sb.Append('/');
			sb.Append(totalHuntingPoint);
			sb.Append('/');
			sb.Append(questClearCount);
			sb.Append('/');
			sb.Append(adShowCount);
			sb.Append('/');
			// LoadData parses this fixed format with ParseExact, so the two must change together.
			sb.Append(adShowTime.ToString("yyyyMMddHHmmss"));
			
			byte[] outputB = Aes.Encrypt(Encoding.UTF8.GetBytes("HuntingRecord"), Aes.Type.None);
			string key = Convert.ToBase64String(outputB);
			outputB = Aes.Encrypt(Encoding.UTF8.GetBytes(sb.ToString()), Aes.Type.None);
			string result = Convert.ToBase64String(outputB);
			PlayerPrefs.SetString(key, result);
		}
		
		/// <summary>
		/// Builds the same payload as SaveData and returns it instead of writing it to PlayerPrefs.
		/// </summary>
		public string ExportData()
		{
			StringBuilder sb = new StringBuilder();
			{
				bool first = true;
				foreach(KeyValuePair<int, CSecureVar<long>> pair in huntingCounts)
				{
					if(first)
					{
						first = false;
					}
					else
					{
						sb.Append(',');
					}
					
					sb.Append(pair.Key);
					sb.Append(',');
					sb.Append(pair.Value.Get());
				}
			}
			sb.Append('/');
			{
				bool first = true;
				foreach(KeyValuePair<int, CSecureVar<int>> pair in questGradeDic)
				{
					if(first)
					{
						first = false;
					}
					else
					{
						sb.Append(',');
					}
					
					sb.Append(pair.Key);
					sb.Append(',');
					sb.Append(pair.Value.Get());
				}
			}
			sb.Append('/');
			sb.Append(stageLv);
			sb.Append('/');
			sb.Append(maxStageLv);
			sb.Append('/');
			sb.Append(huntingPoint);
			sb.Append('/');
			sb.Append(totalHuntingPoint);
			sb.Append('/');
			sb.Append(questClearCount);
			sb.Append('/');
			sb.Append(adShowCount);
			sb.Append('/');
			sb.Append(adShowTime.ToString("yyyyMMddHHmmss"));
			
			byte[] outputB = Aes.Encrypt(Encoding.UTF8.GetBytes("HuntingRecord"), Aes.Type.None);
			string key = Convert.ToBase64String(outputB);
			outputB = Aes.Encrypt(Encoding.UTF8.GetBytes(sb.ToString()), Aes.Type.None);
			string result = Convert.ToBase64String(outputB);

			return result;
		}
		
		/// <summary>
		/// Defaults are applied before parsing, so a short payload keeps them for any field it
		/// lacks.
		/// </summary>
		public void LoadData(string loadData)
		{
			huntingCounts.Clear();
			questGradeDic.Clear();
			stageLv = 1;
			huntingPoint = 0;
			totalHuntingPoint = 0;
			questClearCount = 0;
			adShowCount = 0;
			adShowTime = DateTime.Today.AddHours(-1);
			
			if(loadData != string.Empty)
			{
				byte[] output = null;
				
				Aes.Decrypt(Convert.FromBase64String(loadData), Aes.Type.None, out output);
				loadData = Encoding.UTF8.GetString(output);
				
				string[] datas = loadData.Split('/');

				
				// An empty section, as written for an empty dictionary, is skipped.
				if(datas[0] != string.Empty && datas[0] != null)
				{
					string[] counts = datas[0].Split(',');
					// Pairs are read only when the number of fields is even; otherwise the whole
					// section is dropped. A repeated ID makes Add throw ArgumentException.
					if(counts.Length % 2 == 0)
					{
						for(int i = 0; i < counts.Length; i+=2)
						{
							huntingCounts.Add(int.Parse(counts[i + 0]), new CSecureVar<long>());
							huntingCounts[int.Parse(counts[i + 0])].Set(long.Parse(counts[i + 1]));
						}
					}
				}
				if(datas[1] != string.Empty && datas[1] != null)
				{
					string[] grades = datas[1].Split(',');
					if(grades.Length % 2 == 0)
					{
						for(int i = 0; i < grades.Length; i+=2)
						{
							questGradeDic.Add(int.Parse(grades[i + 0]), new CSecureVar<int>());
							questGradeDic[int.Parse(grades[i + 0])].Set(int.Parse(grades[i + 1]));
						}
					}
				}

				// Fields from index 2 onward are optional, and a shorter payload leaves the
				// defaults set above. Index 8 skips int.Parse because it holds the time string.
				for(int i = 2; i < datas.Length; i++)
				{
					int val = i == 8 ? 0 : int.Parse(datas[i]);
					switch(i)
					{
						case 2: stageLv = val; break;
						// maxStageLv is read after stageLv, so the stored maximum replaces
						// whatever the stageLv setter raised it to.
						case 3: maxStageLv = val; break;
						case 4: huntingPoint = val; break;
						case 5: totalHuntingPoint = val; break;
						case 6: questClearCount = val; break;
						case 7: adShowCount = val; break;
						case 8: adShowTime = DateTime.ParseExact(datas[i], "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture); break;
					}
				}
			}
		}
		
		/// <summary>
		/// A missing key returns string.Empty, which resets the record to its defaults.
		/// </summary>
		public void LoadData()
		{
			byte[] outputB = Aes.Encrypt(Encoding.UTF8.GetBytes("HuntingRecord"), Aes.Type.None);
			string key = Convert.ToBase64String(outputB);
			string fromSave = PlayerPrefs.GetString(key, string.Empty);
			
			LoadData(fromSave);
		}
	}
	
	public class InventoryRecord
	{
		/// <summary>
		/// Records owned items for each character, keyed by item ID. An item counts as owned only
		/// when its stored value equals that same ID.
		/// </summary>
		private Dictionary<int, CSecureVar<int>> itemBuyDic_Hunter = new Dictionary<int, CSecureVar<int>>();
		private Dictionary<int, CSecureVar<int>> itemBuyDic_Jeff = new Dictionary<int, CSecureVar<int>>();

		/// <summary>
		/// Both characters start owning weapon 1 and armor 101, which matches HunterRecord's
		/// default equipment. All three skill levels start at 1.
		/// </summary>
		public InventoryRecord()
		{
			itemBuyDic_Hunter.Clear();
			itemBuyDic_Hunter.Add(1, new CSecureVar<int>());
			itemBuyDic_Hunter[1].Set(1);
			itemBuyDic_Hunter.Add(101, new CSecureVar<int>());
			itemBuyDic_Hunter[101].Set(101);
			
			itemBuyDic_Jeff.Clear();
			itemBuyDic_Jeff.Add(1, new CSecureVar<int>());
			itemBuyDic_Jeff[1].Set(1);
			itemBuyDic_Jeff.Add(101, new CSecureVar<int>());
			itemBuyDic_Jeff[101].Set(101);
			
			weaponSkillLv = 1;
			armorSkillLv = 1;
			wallSkillLv = 1;
		}
		
		private CSecureVar<int> mWeaponSkillLv = new CSecureVar<int>();
		public int weaponSkillLv
		{
			get{return mWeaponSkillLv.Get();}
			set{mWeaponSkillLv.Set(value);}
		}
		
		private CSecureVar<int> mArmorSkillLv = new CSecureVar<int>();
		public int armorSkillLv
		{
			get{return mArmorSkillLv.Get();}
			set{mArmorSkillLv.Set(value);}
		}
		
		private CSecureVar<int> mWallSkillLv = new CSecureVar<int>();
		public int wallSkillLv
		{
			get{return mWallSkillLv.Get();}
			set{mWallSkillLv.Set(value);}
		}
		
		/// <summary>
		/// Skill level-ups change only the value in memory; nothing is saved or traced here.
		/// </summary>
		public void weaponSkillLevelUP()
		{
			weaponSkillLv++;
		}
		
		public void armorSkillLevelUP()
		{
			armorSkillLv++;
		}
		
		public void wallSkillLevelUP()
		{
			wallSkillLv++;
		}
		
		/// <summary>
		/// Payload is hunterItems/jeffItems/weaponSkill/armorSkill/wallSkill, with id,value pairs.
		/// For example, "1,1,101,101,5,5/1,1,101,101/3/1/2".
		/// </summary>
		public void SaveData()
		{
			StringBuilder sb = new StringBuilder();
			{
				bool first = true;
				foreach(KeyValuePair<int, CSecureVar<int>> pair in itemBuyDic_Hunter)
				{
					if(first)
					{
						first = false;
					}
					else
					{
						sb.Append(',');
					}

					sb.Append(pair.Key);
					sb.Append(',');
					sb.Append(pair.Value.Get());
				}
			}
			sb.Append('/');
			{
				bool first = true;
				foreach(KeyValuePair<int, CSecureVar<int>> pair in itemBuyDic_Jeff)
				{
					if(first)
					{
						first = false;
					}
					else
					{
						sb.Append(',');
					}
					
					sb.Append(pair.Key);
					sb.Append(',');
					sb.Append(pair.Value.Get());
				}
			}
			sb.Append('/');
			sb.Append(weaponSkillLv);
			sb.Append('/');
			sb.Append(armorSkillLv);
			sb.Append('/');
			sb.Append(wallSkillLv);
			
			byte[] outputB = Aes.Encrypt(Encoding.UTF8.GetBytes("InventoryRecord"), Aes.Type.None);
			string key = Convert.ToBase64String(outputB);
			outputB = Aes.Encrypt(Encoding.UTF8.GetBytes(sb.ToString()), Aes.Type.None);
			string result = Convert.ToBase64String(outputB);
			PlayerPrefs.SetString(key, result);
		}
		
		public string ExportData()
		{
			StringBuilder sb = new StringBuilder();
			{
				bool first = true;
				foreach(KeyValuePair<int, CSecureVar<int>> pair in itemBuyDic_Hunter)
				{
					if(first)
					{
						first = false;
					}
					else
					{
						sb.Append(',');
					}
					
					sb.Append(pair.Key);
					sb.Append(',');
					sb.Append(pair.Value.Get());
				}
			}
			sb.Append('/');
			{
				bool first = true;
				foreach(KeyValuePair<int, CSecureVar<int>> pair in itemBuyDic_Jeff)
				{
					if(first)
					{
						first = false;
					}
					else
					{
						sb.Append(',');
					}
					
					sb.Append(pair.Key);
					sb.Append(',');
					sb.Append(pair.Value.Get());
				}
			}
			sb.Append('/');
			sb.Append(weaponSkillLv);
			sb.Append('/');
			sb.Append(armorSkillLv);
			sb.Append('/');
			sb.Append(wallSkillLv);
			
			byte[] outputB = Aes.Encrypt(Encoding.UTF8.GetBytes("InventoryRecord"), Aes.Type.None);
			string key = Convert.ToBase64String(outputB);
			outputB = Aes.Encrypt(Encoding.UTF8.GetBytes(sb.ToString()), Aes.Type.None);
			string result = Convert.ToBase64String(outputB);

			return result;
		}
		
		/// <summary>
		/// Defaults are restored first, so items 1 and 101 stay owned even if the payload leaves
		/// them out. Entries in the payload are added or overwrite existing ones.
		/// </summary>
		public void LoadData(string loadData)
		{
			itemBuyDic_Hunter.Clear();
			itemBuyDic_Hunter.Add(1, new CSecureVar<int>());
			itemBuyDic_Hunter[1].Set(1);
			itemBuyDic_Hunter.Add(101, new CSecureVar<int>());
			itemBuyDic_Hunter[101].Set(101);

			itemBuyDic_Jeff.Clear();
			itemBuyDic_Jeff.Add(1, new CSecureVar<int>());
			itemBuyDic_Jeff[1].Set(1);

			itemBuyDic_Jeff.Add(101, new CSecureVar<int>());
			itemBuyDic_Jeff[101].Set(101);
			
			weaponSkillLv = 1;
			armorSkillLv = 1;
			wallSkillLv = 1;
			
			if(loadData != string.Empty)
			{
				byte[] output = null;
				
				Aes.Decrypt(Convert.FromBase64String(loadData), Aes.Type.None, out output);
				loadData = Encoding.UTF8.GetString(output);
				
				string[] datas = loadData.Split('/');
				
				// Pairs are read without an even-count check. An odd count makes items_hunter[i +
				// 1] throw IndexOutOfRangeException, and an empty section throws FormatException.
				// SaveData always writes at least the two default entries, so its own output has
				// no empty section.
				string[] items_hunter = datas[0].Split(',');
				for(int i = 0; i < items_hunter.Length; i+=2)
				{
					if(!itemBuyDic_Hunter.ContainsKey(int.Parse(items_hunter[i + 0])))
					{
						itemBuyDic_Hunter.Add(int.Parse(items_hunter[i + 0]), new CSecureVar<int>());
					}
					itemBuyDic_Hunter[int.Parse(items_hunter[i + 0])].Set(int.Parse(items_hunter[i + 1]));
				}
				
				string[] items_jeff = datas[1].Split(',');
				for(int i = 0; i < items_jeff.Length; i+=2)
				{
					if(!itemBuyDic_Jeff.ContainsKey(int.Parse(items_jeff[i + 0])))
					{
						itemBuyDic_Jeff.Add(int.Parse(items_jeff[i + 0]), new CSecureVar<int>());
					}
					itemBuyDic_Jeff[int.Parse(items_jeff[i + 0])].Set(int.Parse(items_jeff[i + 1]));
				}
				
				// The skill levels are optional, and any missing one stays at 1.
				for(int i = 2; i < datas.Length; i++)
				{
					int val = int.Parse(datas[i]);
					switch(i)
					{
						case 2: weaponSkillLv = val; break;
						case 3: armorSkillLv = val; break;
						case 4: wallSkillLv = val; break;
					}
				}
			}
		}
		
		/// <summary>
		/// A missing key returns string.Empty, which leaves the defaults in place.
		/// </summary>
		public void LoadData()
		{
			byte[] outputB = Aes.Encrypt(Encoding.UTF8.GetBytes("InventoryRecord"), Aes.Type.None);
			string key = Convert.ToBase64String(outputB);
			string fromSave = PlayerPrefs.GetString(key, string.Empty);
			
			LoadData(fromSave);
		}
		
		/// <summary>
		/// An item is owned only when its entry exists and holds its own ID. For example, key 5
		/// holding 5 is owned, while key 5 holding any other value is not.
		/// </summary>
		public bool isOwnedItem_Hunter(int itemID)
		{
			return itemBuyDic_Hunter.ContainsKey(itemID) && itemBuyDic_Hunter[itemID].Get() == itemID ? true : false;
		}
		
		/// <summary>
		/// Buying an item already owned returns false. Otherwise the item's entry is created or
		/// overwritten with its ID, which makes it owned.
		/// </summary>
		public bool BuyItem_Hunter(int itemID)
		{
			if(isOwnedItem_Hunter(itemID))
			{
				return false;
			}
			
			if(!itemBuyDic_Hunter.ContainsKey(itemID))
			{
				itemBuyDic_Hunter.Add(itemID, new CSecureVar<int>());
			}
			itemBuyDic_Hunter[itemID].Set(itemID);
			
			// The inventory is saved at once on each purchase, while level-ups wait for a separate
			// SaveData call.
			SaveData();
			
			return true;
		}

		/// <summary>
		/// Applies the same ownership rule as the hunter check, on Jeff's dictionary.
		/// </summary>
		public bool isOwnedItem_Jeff(int itemID)
		{
			return itemBuyDic_Jeff.ContainsKey(itemID) && itemBuyDic_Jeff[itemID].Get() == itemID ? true : false;
		}
		
		public bool BuyItem_Jeff(int itemID)
		{
			if(isOwnedItem_Jeff(itemID))
			{
				return false;
			}
			
			if(!itemBuyDic_Jeff.ContainsKey(itemID))
			{
				itemBuyDic_Jeff.Add(itemID, new CSecureVar<int>());
			}
			itemBuyDic_Jeff[itemID].Set(itemID);
			
			SaveData();
			
			return true;
		}
		
		/// <summary>
		/// Maps wallSkillLv to wall types 1 to 11 through fixed thresholds. For example, levels 1–4
		/// give 1, 5–10 give 2, 34–40 give 5, and 91 or more give 11.
		/// </summary>
		public int GetWallType()
		{
			if(wallSkillLv < 5)
				return 1;
			else if(wallSkillLv < 11)
				return 2;
			else if(wallSkillLv < 21)
				return 3;
			else if(wallSkillLv < 34)
				return 4;
			else if(wallSkillLv < 41)
				return 5;
			else if(wallSkillLv < 51)
				return 6;
			else if(wallSkillLv < 61)
				return 7;
			else if(wallSkillLv < 71)
				return 8;
			else if(wallSkillLv < 81)
				return 9;
			else if(wallSkillLv < 91)
				return 10;
			else
				return 11;
		}
	}
}
