/*
 * Fills one reusable list row from whatever record is assigned as its data (a weapon, an armor
 * piece, an upgrade, skill or shop product, or a quest) and handles that row's button press.
 * setLoad picks one _Set* method from the data's runtime type, and for products from productType.
 * That method shows the matching sub-panels, fills labels and icons from UserRecord state, and
 * gives haBtn a delegate to the matching click handler. Each click handler works out the level and
 * prices again from UserRecord, spends or grants wealth, then refreshes through UIManager.UpdateUI
 * or setLoad. Update polls each frame to keep quest progress current and to rebuild a locked skill
 * button once it unlocks, reading the currentVal and isLock fields that the setters write.
 */
using UnityEngine;
using System;

using Toast.Analytics;

public class HAObject : ListObjectBase {
	public AlignTools titleAlign;
	public UILabel titleLabel;
	public GameObject lvIcon;
	public UILabel lvLabel;
	public UISprite itemIcon;
	public UISprite itemIconBG; 
	
	public GameObject textDesc;
	public UILabel textDescLabel;
	public GameObject desc;
	public AlignTools descAlign;
	public UILabel descLabel;
	public UISprite descItemIcon;
	public UILabel descItemLabel;

	public GameObject ItemDesc;
	public AlignTools ItemDescAlign;
	public GameObject[] ItemDescSub;
	public UISprite[] itemDescIcon;
	public UILabel[] itemDescLabel;

	public HAListBtn haBtn;
	public TweenPosition moveTween;

	public ChangeSliderAnimate slider;
	public UILabel sliderLabel;

	/// <summary>
	/// True while the row's content is still locked. _SetItem copies it from the item's own flag,
	/// _SetSkill derives it from isLockOff, setLoad clears it, and Update polls the skill case
	/// until it turns false.
	/// </summary>
	bool isLock = false;
	public GameObject lockPanel;

	/// <summary>
	/// Last quest progress value drawn on the slider; Update compares the live value against it so
	/// the label and slider are redrawn only when the tracked count changes.
	/// </summary>
	long currentVal;

	/// <summary>
	/// A direct cast of the base data: null stays null, but data of an unrelated type would throw
	/// here instead of yielding null.
	/// </summary>
	HADataBase coreData
	{
		get{ return (HADataBase)data; }
	}

	public void MoveTween()
	{
		// Resetting before playing restarts the slide from its start position, so a repeated click
		// replays the full motion even if the last play has not finished.
		moveTween.ResetToBeginning ();
		moveTween.PlayForward ();
	}

	public override void setLoad()
	{
		// This row object is reused for different data, so the lock state is reset first and each
		// setter below works it out again for the new data.
		isLock = false;

		lockPanel.SetActive (false);

		// With null data only the lock reset above happens; the row's other widgets keep whatever
		// the previous data set.
		if (coreData != null) 
		{
			// 아이템 데이타 인지
			if(coreData is WeaponData || coreData is ArmorData)
			{
				// Only the quest layout uses the progress slider; _SetQuest turns it back on, and
				// the item and product layouts hide it.
				slider.gameObject.SetActive(false);
				_SetItem();
			}//아이템인지 퀘스트 인지 검사
			else if (coreData is ProductData) {
				slider.gameObject.SetActive(false);
				ProductData pd = (ProductData)coreData;
				switch(pd.productType)
				{
				case ProductData.ProductType.hunter_upgrade:
					_SetUpgrade (pd);
					break;
				case ProductData.ProductType.skill_upgrade:
					_SetSkill (pd);
					break;
				// In-app and ad products share the shop layout; _OnClickProductBtn tells them
				// apart by productID when clicked.
				case ProductData.ProductType.Inapp:
					_SetShop (pd);
					break;
				case ProductData.ProductType.ad:
					_SetShop (pd);
					break;
				}
			}
			else if(coreData is QuestData)
			{
				QuestData qd = (QuestData)coreData;
				_SetQuest (qd);
			}
		}
	}

	void _SetItem()
	{
		// Item layout: only the ItemDesc stat block is shown, and the icon is drawn untinted with
		// no colored background.
		lvIcon.SetActive (false);
		textDesc.SetActive (false);
		desc.SetActive (false);
		ItemDesc.SetActive (true);

		itemIcon.color = new Color(1f, 1f, 1f, 1f);
		itemIconBG.gameObject.SetActive(false);

		bool isLockedItem = false;

		if (coreData is WeaponData) {
			WeaponData wd = (WeaponData)coreData;
			titleLabel.text = wd.name;
			itemIcon.spriteName = wd.iconName;
			isLock = wd.isLock;

			if(MainUI.Instance.State == MainUI.UIState.hunter_equip)
			{
				// The item counts as locked only when neither the item with the preceding ID nor
				// this one is owned in the record for the current UI state. For example, weapon ID
				// 5 shows unlocked once ID 4 or ID 5 is owned.
				isLockedItem = !UserRecord.inventoryRecord.isOwnedItem_Hunter(wd.weaponID - 1) && !UserRecord.inventoryRecord.isOwnedItem_Hunter(wd.weaponID);
			}
			else
			{
				isLockedItem = !UserRecord.inventoryRecord.isOwnedItem_Jeff(wd.weaponID - 1) && !UserRecord.inventoryRecord.isOwnedItem_Jeff(wd.weaponID);
			}

			// idx packs the visible stats into the lowest slots while i walks the three stat
			// kinds. Slot i is hidden before slot idx is filled, and idx never exceeds i, so a
			// filled slot is never hidden later. Example: attack 5, lucky 0, critical 3 gives slot
			// 0 attack, slot 1 critical, and slot 2 hidden.
			int idx = 0;
			for(int i = 0; i < 3; i++)
			{
				ItemDescSub[i].SetActive(false);

				switch(i)
				{
				case 0:
					if(wd.attack > 0)
					{
						ItemDescSub[idx].SetActive(true);
						itemDescIcon[idx].spriteName = "icon_attack";
						itemDescIcon[idx].color = new Color(179f / 255f, 153f / 255f, 119f / 255f);
						itemDescLabel[idx ++].text = string.Format("[b39977]+{0}[-]", wd.attack);
					}
					break;
				case 1:
					// The lucky stat is listed only in the hunter_equip state; in the other state
					// it is skipped even when positive.
					if(wd.lucky > 0 && MainUI.Instance.State == MainUI.UIState.hunter_equip)
					{
						ItemDescSub[idx].SetActive(true);
						itemDescIcon[idx].spriteName = "icon_lucky";
						itemDescIcon[idx].color = new Color(179f / 255f, 153f / 255f, 119f / 255f);
						itemDescLabel[idx ++].text = string.Format("[b39977]+{0}[-]", wd.lucky);
					}
					break;
				case 2:
					if(wd.critical > 0)
					{
						ItemDescSub[idx].SetActive(true);
						itemDescIcon[idx].spriteName = "icon_critical";
						itemDescIcon[idx].color = new Color(179f / 255f, 153f / 255f, 119f / 255f);
						// Critical is the only stat printed with a percent sign; all three stats
						// use the same tint, in both the sprite color and the label markup.
						itemDescLabel[idx ++].text = string.Format("[b39977]+{0}%[-]", wd.critical);
					}
					break;
				}
			}

			// The button is configured from the weapon itself; pressing it runs OnClickItemBuy,
			// which decides between equip and buy.
			haBtn.SetEquipBtn(wd, delegate{OnClickItemBuy();});


		} else {
			ArmorData ad = (ArmorData)coreData;
			titleLabel.text = ad.name;
			itemIcon.spriteName = ad.iconName;
			isLock = ad.isLock;

			int idx = 0;
			// Armor has only two stat kinds, so on the third pass slot 2 is just hidden and never
			// filled.
			for(int i = 0; i < 3; i++)
			{
				ItemDescSub[i].SetActive(false);
				
				switch(i)
				{
				case 0:
					if(ad.hitPoint > 0)
					{
						ItemDescSub[idx].SetActive(true);
						itemDescIcon[idx].spriteName = "icon_health";
						itemDescIcon[idx].color = new Color(179f / 255f, 153f / 255f, 119f / 255f);
						itemDescLabel[idx ++].text = string.Format("[b39977]+{0}[-]", ad.hitPoint);
					}
					break;
				case 1:
					if(ad.recovery > 0)
					{
						ItemDescSub[idx].SetActive(true);
						itemDescIcon[idx].spriteName = "icon_healthrecovery";
						itemDescIcon[idx].color = new Color(179f / 255f, 153f / 255f, 119f / 255f);
						itemDescLabel[idx ++].text = string.Format("[b39977]+{0}[-]", ad.recovery);
					}
					break;
				}
			}

			// Same ownership rule as for weapons: locked unless the armor with the preceding ID or
			// this one is owned.
			if(MainUI.Instance.State == MainUI.UIState.hunter_equip)
			{
				isLockedItem = !UserRecord.inventoryRecord.isOwnedItem_Hunter(ad.armorID - 1) && !UserRecord.inventoryRecord.isOwnedItem_Hunter(ad.armorID);
			}
			else
			{
				isLockedItem = !UserRecord.inventoryRecord.isOwnedItem_Jeff(ad.armorID - 1) && !UserRecord.inventoryRecord.isOwnedItem_Jeff(ad.armorID);
			}

			haBtn.SetEquipBtn(ad, delegate{OnClickItemBuy();});
		}

		// The lock overlay follows ownership alone, not the isLock flag copied from the item data.
		lockPanel.SetActive (isLockedItem);
		// Realigns the stat slots after the loop changed which of them are active.
		ItemDescAlign.SetAlign(); 
	}

	public void OnClickItemBuy()
	{
		// The -1 defaults are used only if the data is neither a weapon nor an armor piece.
		int itemPrice_meet = -1;
		int itemPrice_gold = -1;
		int itemPrice_godstone = -1;
		int itemID = -1;
		bool isLockOff = false;
		bool isOwnedItem = false;
		
		// Both ownership and equipping act on the hunter record in hunter_equip state and on the
		// other record in every other state, matching what _SetItem displayed.
		UserRecord.HunterRecord record = MainUI.Instance.State == MainUI.UIState.hunter_equip ? UserRecord.hunterRecord : UserRecord.jeffRecord;
		
		if (coreData is WeaponData) {
			WeaponData wd = (WeaponData)coreData;
			itemPrice_meet = wd.priceMeet;
			itemPrice_gold = wd.priceGold;
			itemPrice_godstone = wd.priceGodStone;
			itemID = wd.weaponID;
			isLockOff = UserRecord.isLockOffWeapon(wd.lockoffSkill);
			isOwnedItem = UserRecord.IsOwnedItem(record, wd.weaponID);
			itemID = wd.weaponID;
		} else if (coreData is ArmorData) {
			ArmorData ad = (ArmorData)coreData;
			itemPrice_meet = ad.priceMeet;
			itemPrice_gold = ad.priceGold;
			itemPrice_godstone = ad.priceGodStone;
			itemID = ad.armorID;
			isLockOff = UserRecord.isLockOffArmor(ad.lockoffSkill);
			isOwnedItem = UserRecord.IsOwnedItem(record, ad.armorID);
			itemID = ad.armorID;
		}
		
		// The checks run in a fixed order. A still-locked item only plays the fail sound, an owned
		// item is equipped for free, and only an unowned, unlocked item reaches SpendWealth.
		if (!isLockOff) 
		{
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString());
		} 
		else if (isOwnedItem) 
		{
			// Equipping an owned item spends nothing; the tween and the UI refresh run after
			// EquipItem so the new equipment is shown.
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
			MoveTween ();
			record.EquipItem (itemID);
			SA_Singleton<UIManager>.Instance.UpdateUI();
		} 
		else if (UserRecord.wealthRecord.SpendWealth (itemPrice_meet, itemPrice_gold, itemPrice_godstone)) 
		{
			// Reached only when SpendWealth returned true for the item's three prices; BuyItem
			// then records the purchase on the selected record.
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_buy.ToString());
			MoveTween ();
			UserRecord.BuyItem(record, itemID);
			SA_Singleton<UIManager>.Instance.UpdateUI();
		}
		else
		{
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString());
		}
	}

	void _SetUpgrade(ProductData productData)
	{
		// Upgrade layout: level badge, colored icon background and the stat line with the
		// equipped-item bonus are shown.
		lvIcon.SetActive (true);
		itemIconBG.gameObject.SetActive (true);
		desc.SetActive (true);
		textDesc.SetActive (false);
		ItemDesc.SetActive (false);
		
		// The icon is tinted black over a green background, unlike the untinted item and shop
		// icons.
		itemIcon.color = new Color(0f, 0f, 0f, 1f);
		itemIconBG.color = new Color(160f / 255f, 252f / 255f, 0);

		UserRecord.HunterRecord record =  MainUI.Instance.State == MainUI.UIState.hunter_equip ? UserRecord.hunterRecord : UserRecord.jeffRecord;

		titleLabel.text = productData.name;
		// pCount is the current level of the chosen stat; it stays 1 for IDs not listed below and
		// drives the buy limit and every price.
		int pCount = 1;
		int stat = 0;

		switch (productData.productID) {
		case ProductData.ProductID.upgrade_attack:
			itemIcon.spriteName = "icon_attack";
			lvLabel.text = string.Format("{0}", record.attackLv);
			descLabel.text = string.Format("{0}", record.GetAttack ());
			// The equipped-item bonus beside the stat shows only when the equipped weapon adds
			// attack.
			descItemIcon.gameObject.SetActive (record.GetEquipWeapon().attack > 0 );
			descItemLabel.gameObject.SetActive (record.GetEquipWeapon().attack > 0);
			descItemIcon.spriteName = record.GetEquipWeapon ().iconName;
			descItemLabel.text = string.Format ("[a0fc00]+{0}[-]", record.GetEquipWeapon ().attack);
			pCount = record.attackLv;
			// stat is the per-level gain shown on the button: 10% of the base value, rounded. For
			// example, base attack 37 gives 3.7, shown as 4.
			stat = Mathf.RoundToInt(record.hunterData.attack * 0.1f);
			break;
		// Attack speed and lucky both read specialLv, so both rows show and are priced by that one
		// level.
		case ProductData.ProductID.upgrade_attack_speed:
			itemIcon.spriteName = "icon_attackspeed";
			lvLabel.text = string.Format("{0}", record.specialLv);
			descLabel.text = string.Format("{0}", record.GetAttackSpeed ());
			descItemIcon.gameObject.SetActive (false );
			descItemLabel.gameObject.SetActive (false);
			pCount = record.specialLv;
			stat = 1;
			break;
		case ProductData.ProductID.upgrade_hp:
			itemIcon.spriteName = "icon_health";
			lvLabel.text = string.Format("{0}", record.healthLv);
			descLabel.text = string.Format("{0}", record.GetHealth ());
			descItemIcon.gameObject.SetActive (record.GetEquipArmor().hitPoint > 0 );
			descItemLabel.gameObject.SetActive (record.GetEquipArmor().hitPoint > 0);
			descItemIcon.spriteName = record.GetEquipArmor ().iconName;
			descItemLabel.text = string.Format ("[a0fc00]+{0}[-]", record.GetEquipArmor().hitPoint);
			pCount = record.healthLv;
			stat = Mathf.RoundToInt(record.hunterData.hitPoint * 0.1f);
			break;
		case ProductData.ProductID.upgrade_recovery_hp:
			itemIcon.spriteName = "icon_healthrecovery";
			lvLabel.text = string.Format("{0}", record.recoveryLv);
			descLabel.text = string.Format("{0}", record.GetRecovery ());
			descItemIcon.gameObject.SetActive (record.GetEquipArmor().recovery > 0 );
			descItemLabel.gameObject.SetActive (record.GetEquipArmor().recovery > 0);
			descItemIcon.spriteName = record.GetEquipArmor ().iconName;
			descItemLabel.text = string.Format ("[a0fc00]+{0}[-]", record.GetEquipArmor().recovery);
			pCount = record.recoveryLv;
			stat = 1;
			break;
		case ProductData.ProductID.upgrade_lucky:
			itemIcon.spriteName = "icon_lucky";
			lvLabel.text = string.Format("{0}", record.specialLv);
			descLabel.text = string.Format("{0}", record.GetLucky ());
			if(MainUI.Instance.State == MainUI.UIState.hunter_equip)
			{
				descItemIcon.gameObject.SetActive (record.GetEquipWeapon().lucky > 0 );
				descItemLabel.gameObject.SetActive (record.GetEquipWeapon().lucky > 0);
				descItemIcon.spriteName = record.GetEquipWeapon ().iconName;
				descItemLabel.text = string.Format ("[a0fc00]+{0}[-]", record.GetEquipWeapon ().lucky);
			}
			else
			{
				descItemIcon.gameObject.SetActive (false);
				descItemLabel.gameObject.SetActive (false);
			}
			pCount = record.specialLv;
			stat = 1;
			break;
		}

		descAlign.SetAlign ();

		// Prices are looked up from the current level. isBuyLimit turns true once the level
		// reaches buyCount.
		bool isBuyLimit = pCount >= productData.buyCount;
		long itemPrice_meet = productData.GetPriceMeet (pCount);
		long itemPrice_gold = productData.GetPriceGold (pCount);
		long itemPrice_godstone = productData.GetPriceGodStone (pCount);
		// Upgrade rows always pass false as the first argument and 0 as the third; the skill rows
		// fill those with their lock state and lock-off stage.
		haBtn.SetUpgradeBtn (false, isBuyLimit, 0, stat, itemPrice_meet, itemPrice_gold, itemPrice_godstone, delegate{OnClickUpgrade();});
	}

	public void OnClickUpgrade()
	{
		// The level is read again from UserRecord at click time. This mapping must stay in step
		// with _SetUpgrade, or the amount charged would differ from the price shown.
		if (coreData is ProductData) {
			UserRecord.HunterRecord record = MainUI.Instance.State == MainUI.UIState.hunter_equip ? UserRecord.hunterRecord : UserRecord.jeffRecord;
			ProductData productData = (ProductData)coreData;
			int pCount = 1;
			switch (productData.productID) {
			case ProductData.ProductID.upgrade_attack:
				pCount = record.attackLv;
				break;
			case ProductData.ProductID.upgrade_attack_speed:
				pCount = record.specialLv;
				break;
			case ProductData.ProductID.upgrade_hp:
				pCount = record.healthLv;
				break;
			case ProductData.ProductID.upgrade_recovery_hp:
				pCount = record.recoveryLv;
				break;
			case ProductData.ProductID.upgrade_lucky:
				pCount = record.specialLv;
				break;
			}
			
			// The limit is checked before SpendWealth, so a capped upgrade costs nothing and only
			// plays the fail sound.
			bool isBuyLimit = pCount >= productData.buyCount;
			long itemPrice_meet = productData.GetPriceMeet (pCount);
			long itemPrice_gold = productData.GetPriceGold (pCount);
			long itemPrice_godstone = productData.GetPriceGodStone (pCount);
			if(isBuyLimit)
			{
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString());
			}
			else if (UserRecord.wealthRecord.SpendWealth (itemPrice_meet, itemPrice_gold, itemPrice_godstone)) 
			{
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_upgrade.ToString());
				MoveTween ();
				// The upgrade is applied only after payment succeeds; UpdateUI then redraws rows
				// so the new level and next price appear.
				UserRecord.UpgradeHunter (record, productData.productID);
				SA_Singleton<UIManager>.Instance.UpdateUI ();
			}
			else
			{
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString());
			}
		}
	}

	void _SetSkill(ProductData productData)
	{
		lvIcon.SetActive (true);
		itemIconBG.gameObject.SetActive (true);
		// Skill layout: level badge and a text description, with no stat line and no item stats.
		desc.SetActive (false);
		textDesc.SetActive (true);
		ItemDesc.SetActive (false);

		itemIconBG.color = new Color(254f / 255f, 9f / 255f, 55f / 255f);

		titleLabel.text = productData.name;
		// The description is 326 wide here and in the shop layout, but 208 in the quest layout,
		// where the slider is also shown.
		textDescLabel.width = 326;
		textDescLabel.text = string.Format("[b39977]{0}[-]", productData.desc);


		int pCount = 0;
		
		switch (productData.productID) {
		case ProductData.ProductID.upgrade_weapon:
			itemIcon.spriteName = "icon_weapon_skill";
			lvLabel.text = string.Format("{0}", UserRecord.inventoryRecord.weaponSkillLv);
			pCount = UserRecord.inventoryRecord.weaponSkillLv;
			break;
		case ProductData.ProductID.upgrade_armor:
			itemIcon.spriteName = "icon_clothes_skill";
			lvLabel.text = string.Format("{0}", UserRecord.inventoryRecord.armorSkillLv);
			pCount = UserRecord.inventoryRecord.armorSkillLv;
			break;
		case ProductData.ProductID.upgrade_wall:
			itemIcon.spriteName = "icon_rampart_skill";
			lvLabel.text = string.Format("{0}", UserRecord.inventoryRecord.wallSkillLv);
			pCount = UserRecord.inventoryRecord.wallSkillLv;
			break;
		case ProductData.ProductID.time_machine:
			itemIcon.spriteName = "icon_timemachine";
			lvIcon.SetActive(false);
			// The time machine has no level: its badge is hidden and -2 is passed as the count to
			// the price and lock queries, so isBuyLimit is true only if buyCount is -2 or lower.
			pCount = -2;
			break;
		}

		itemIcon.color = new Color(0f, 0f, 0f, 1f);

		bool isBuyLimit = pCount >= productData.buyCount;
		long itemPrice_meet = productData.GetPriceMeet (pCount);
		long itemPrice_gold = productData.GetPriceGold (pCount);
		long itemPrice_godstone = productData.GetPriceGodStone (pCount);

		// Stored so that Update keeps re-checking the unlock each frame while the row stays
		// locked.
		isLock = !productData.isLockOff (pCount, UserRecord.huntingRecord.maxStageLv);
		// Same button setup either way; only the callback differs, with the time machine opening
		// its popup instead of buying a skill level.
		if(productData.productID != ProductData.ProductID.time_machine)
		{
			haBtn.SetUpgradeBtn (!productData.isLockOff (pCount, UserRecord.huntingRecord.maxStageLv), isBuyLimit, productData.lockoffStage(pCount), 0, itemPrice_meet, itemPrice_gold, itemPrice_godstone, delegate{OnClickSkill();});
		}
		else
		{
			haBtn.SetUpgradeBtn (!productData.isLockOff (pCount, UserRecord.huntingRecord.maxStageLv), isBuyLimit, productData.lockoffStage(pCount), 0, itemPrice_meet, itemPrice_gold, itemPrice_godstone, delegate{_TimeMachine();});
		}
	}

	void _TimeMachine()
	{
		// Opens the time-machine popup under the main UI, passing null for both of its first two
		// arguments.
		PopupUI.ShowTimeMachinePopup (null, null, MainUI.Instance.transform);
	}
	
	public void OnClickSkill()
	{
		if (coreData is ProductData) {
			
			ProductData productData = (ProductData)coreData;
			int pCount = 0;
			switch (productData.productID) {
			case ProductData.ProductID.upgrade_weapon:
				pCount = UserRecord.inventoryRecord.weaponSkillLv;
				break;
			case ProductData.ProductID.upgrade_armor:
				pCount = UserRecord.inventoryRecord.armorSkillLv;
				break;
			case ProductData.ProductID.upgrade_wall:
				pCount = UserRecord.inventoryRecord.wallSkillLv;
				break;
			// The time machine never goes through the price path here; it just opens the popup and
			// returns.
			case ProductData.ProductID.time_machine:
				_TimeMachine();
				return;
			}

			bool isBuyLimit = pCount >= productData.buyCount;
			long itemPrice_meet = productData.GetPriceMeet (pCount);
			long itemPrice_gold = productData.GetPriceGold (pCount);
			long itemPrice_godstone = productData.GetPriceGodStone (pCount);
			if(isBuyLimit)
			{
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString());
			}
			else if (UserRecord.wealthRecord.SpendWealth (itemPrice_meet, itemPrice_gold, itemPrice_godstone)) 
			{
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_upgrade.ToString());
				MoveTween ();
				// The skill level is raised only after payment succeeds; UpdateUI then redraws
				// rows with the new level and price.
				UserRecord.UpgradeSkill (productData.productID);
				SA_Singleton<UIManager>.Instance.UpdateUI ();
			}
			else
			{
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString());
			}
		}
	}

	void _SetShop(ProductData productData)
	{
		// Shop layout: no level badge or icon background, an untinted icon, and the product
		// description as text.
		lvIcon.SetActive (false);
		itemIconBG.gameObject.SetActive (false);
		desc.SetActive (false);
		textDesc.SetActive (true);
		ItemDesc.SetActive (false);

		titleLabel.text = productData.name;
		textDescLabel.width = 326;
		textDescLabel.text = string.Format("[b39977]{0}[-]", productData.desc);
		itemIcon.color = new Color(1f, 1f, 1f, 1f);

		switch (productData.productID) {
		case ProductData.ProductID.inapp_gold_10000:
			itemIcon.spriteName = "icon_gold5000";
			break;
		case ProductData.ProductID.inapp_gold_120000:
			itemIcon.spriteName = "icon_gold30000";
			break;
		case ProductData.ProductID.inapp_meat_5000:
			itemIcon.spriteName = "icon_meat5000";
			break;
		case ProductData.ProductID.inapp_meat_70000:
			itemIcon.spriteName = "icon_meat70000";
			break;
		case ProductData.ProductID.inapp_buster:
			itemIcon.spriteName = "icon_booster";
			break;
		case ProductData.ProductID.ad_gold:
			itemIcon.spriteName = "icon_freetv";
			break;
		case ProductData.ProductID.product_godstone:
			itemIcon.spriteName = "icon_shop_godstone";
			break;
		}

		// The godstone product uses a separate button setup; every other shop product gets the
		// shared quest/shop button with false as its first argument and its store prices as the
		// last two.
		if (productData.productID != ProductData.ProductID.product_godstone) {
			haBtn.SetQuestAndShopBtn (false, productData.priceMeet, productData.priceGold, productData.priceGodStone, delegate {
				_OnClickProductBtn();
			}, productData.priceUSD,productData.priceKRW);
		} else {
			haBtn.SetShopProductBtn (productData.priceMeet, productData.priceGold, productData.priceGodStone, delegate {
				_OnClickProductBtn();
			}, productData.priceUSD,productData.priceKRW);
		}
	}

	void _OnClickProductBtn()
	{
		// Only shop rows are wired to this handler, so the data is cast to ProductData directly.
		ProductData productData = (ProductData)coreData;

		switch (productData.productID) {
		case ProductData.ProductID.inapp_gold_10000:
		case ProductData.ProductID.inapp_gold_120000:
		{
			// The purchase goes through BillingManager under the productID's name; wealth is
			// credited only if the callback reports success.
			BillingManager.BuyItem(productData.productID.ToString(), (bool success, string receipt) =>
			{if(success)
				{
					SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_buy.ToString());
					// Gold packs credit takeValue to the second wealth amount, the same position
					// as priceGold in SpendWealth.
					UserRecord.wealthRecord.IncreaseWealth(0, productData.takeValue, 0, "0");
					
					if(Application.platform == RuntimePlatform.Android)
					{
						
						// On Android the purchase is reported to analytics in KRW with priceKRW;
						// on every other platform it is reported in USD with priceUSD.
						GameAnalytics.tracePurchase(productData.productID.ToString() , productData.priceKRW, productData.priceKRW,"KRW", UserRecord.hunterRecord.totalLv);
					}
					else
					{
						
						GameAnalytics.tracePurchase(productData.productID.ToString() , productData.priceUSD, productData.priceUSD,"USD", UserRecord.hunterRecord.totalLv);
					}
					
				}});
		
			break;
		}
		case ProductData.ProductID.inapp_meat_5000:
		case ProductData.ProductID.inapp_meat_70000:
		{
			BillingManager.BuyItem(productData.productID.ToString(), (bool success, string receipt) =>
			{
				if(success)
				{
					SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_buy.ToString());
					// Meat packs credit takeValue to the first wealth amount instead.
					UserRecord.wealthRecord.IncreaseWealth(productData.takeValue, 0, 0, "0");
					
					if(Application.platform == RuntimePlatform.Android)
					{
						
						GameAnalytics.tracePurchase(productData.productID.ToString() , productData.priceKRW, productData.priceKRW,"KRW", UserRecord.hunterRecord.totalLv);
					}
					else
					{
						
						GameAnalytics.tracePurchase(productData.productID.ToString() , productData.priceUSD, productData.priceUSD,"USD", UserRecord.hunterRecord.totalLv);
					}
				}});
			
			break;
		}
		case ProductData.ProductID.inapp_buster:
		{
			BillingManager.BuyItem(productData.productID.ToString(), (bool success, string receipt) =>
			{
				if(success)
				{
					// The booster grants no wealth here; on success it only refreshes the UI and
					// reports the purchase.
					SA_Singleton<UIManager>.Instance.UpdateUI();
					
					if(Application.platform == RuntimePlatform.Android)
					{
						
						GameAnalytics.tracePurchase(productData.productID.ToString() , productData.priceKRW, productData.priceKRW,"KRW", UserRecord.hunterRecord.totalLv);
					}
					else
					{
						
						GameAnalytics.tracePurchase(productData.productID.ToString() , productData.priceUSD, productData.priceUSD,"USD", UserRecord.hunterRecord.totalLv);
					}
				}});
			
			break;
		}
		case ProductData.ProductID.ad_gold: {
			// If no ad is ready, the player is told with a localized message and nothing is
			// granted.
			if(UnityEngine.Advertisements.Advertisement.IsReady())
			{
				UnityEngine.Advertisements.ShowOptions opt = new UnityEngine.Advertisements.ShowOptions();
				opt.resultCallback = delegate(UnityEngine.Advertisements.ShowResult result)
				{
					// Only a fully watched ad pays out; any other result gives nothing.
					if(result == UnityEngine.Advertisements.ShowResult.Finished)
					{
						SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_buy.ToString());
						// Grants 1 in the third wealth amount, the slot the godstone product
						// credits, as the ad reward.
						UserRecord.wealthRecord.IncreaseWealth(0, 0, 1, "1");
						// This counter is what ad_show quests track, so Update will redraw such a
						// quest row on the next frame.
						UserRecord.huntingRecord.adShowCount ++;
					}
				};
				
				UnityEngine.Advertisements.Advertisement.Show("rewardedVideoZone", opt);
			}
			else
			{
				SA_Singleton<UIManager>.Instance.wallUI.messageUI.AddMessage(MessageUI.MessageType.Hunter, LangPack.Get("ads_not_ready"));
			}
		}
			break;
		case ProductData.ProductID.product_godstone: {
			// The godstone product is paid with in-game wealth and credits takeValue to the third
			// amount; no store purchase is made.
			if(UserRecord.wealthRecord.SpendWealth(productData.priceMeet, productData.priceGold, productData.priceGodStone))
			{
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_buy.ToString());
				MoveTween ();
				UserRecord.wealthRecord.IncreaseWealth(0, 0, productData.takeValue, "0");
				SA_Singleton<UIManager>.Instance.UpdateUI();
			}
			else
			{
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString());
			}
		}
			break;
		}

		// Runs as soon as the request has been started, not from inside the billing or ad
		// callbacks, then rebuilds this row from current state.
		this.setLoad ();
	}

	void _SetQuest(QuestData questData)
	{
		lvIcon.SetActive (true);
		itemIconBG.gameObject.SetActive (true);
		desc.SetActive (false);
		textDesc.SetActive (true);
		ItemDesc.SetActive (false);
		
		itemIcon.color = new Color(0f, 0f, 0f, 1f);
		itemIconBG.color = new Color(101f / 255f, 174f / 255f, 158f / 255f);
		
		titleLabel.text = questData.name;
		// Narrower description than the other layouts, with room left for the progress slider.
		textDescLabel.width = 208;
		slider.gameObject.SetActive (true);

		// The quest's stored grade indexes goal and the reward lists; each completed grade moves
		// the quest one entry along.
		int qdGrade = UserRecord.huntingRecord.GetQuestGrade (questData.questID);
		currentVal = 0;
		int goalVal = 1;

		// Once the grade reaches the number of goals the quest is finished; goalVal stays 1 and no
		// list entry is read.
		bool isEndQuest = questData.goal.Count <= qdGrade;
		if (!isEndQuest) {
			goalVal = questData.goal [qdGrade].Get ();
		}

		switch (questData.questType) {
		case QuestData.QuestType.hunting:
			itemIcon.spriteName = "icon_hunting";
			currentVal = UserRecord.huntingRecord.GetHuntingCount (questData.targetID);
			// The localized text is looked up by the quest type's name and filled with the
			// monster's name as {0} and the goal as {1}.
			textDescLabel.text = string.Format (LangPack.Get (questData.questType.ToString ()), MonsterTable.GetMonsterData (questData.targetID).name, goalVal); 
			break;
		case QuestData.QuestType.collect:
			// targetID 0 means meat and any other value means gold, for the icon, the tracked
			// total and the text.
			string wealthName = questData.targetID == 0 ? "meat" : "gold";
			itemIcon.spriteName = string.Format ("icon_get{0}", wealthName);
			currentVal = questData.targetID == 0 ? UserRecord.wealthRecord.totalMeet : UserRecord.wealthRecord.totalGold;
			textDescLabel.text = string.Format (LangPack.Get (questData.questType.ToString ()), LangPack.Get (wealthName), goalVal); 
			break;
		case QuestData.QuestType.level_up:
			itemIcon.spriteName = "icon_level";
			currentVal = UserRecord.hunterRecord.totalLv;
			textDescLabel.text = string.Format (LangPack.Get (questData.questType.ToString ()), goalVal);
			break;
		case QuestData.QuestType.hunting_boss:
			itemIcon.spriteName = "icon_huntingboss";
			// Boss quests count hunts under the fixed ID 1000 rather than the quest's targetID.
			currentVal = UserRecord.huntingRecord.GetHuntingCount (1000);
			textDescLabel.text = string.Format (LangPack.Get (questData.questType.ToString ()), goalVal);
			break;
		case QuestData.QuestType.stage_clear:
			itemIcon.spriteName = "icon_stage";
			currentVal = UserRecord.huntingRecord.maxStageLv;
			textDescLabel.text = string.Format (LangPack.Get (questData.questType.ToString ()), goalVal);
			break;
		case QuestData.QuestType.quest_clear:
			itemIcon.spriteName = "icon_quest";
			currentVal = UserRecord.huntingRecord.questClearCount;
			textDescLabel.text = string.Format (LangPack.Get (questData.questType.ToString ()), goalVal);
			break;
		case QuestData.QuestType.ad_show:
			itemIcon.spriteName = "icon_ad";
			currentVal = UserRecord.huntingRecord.adShowCount;
			textDescLabel.text = string.Format (LangPack.Get (questData.questType.ToString ()), goalVal);
			break;
		}

		// The badge shows the grade plus one, so a quest at grade 0 reads as level 1.
		lvLabel.text = string.Format ("{0}", qdGrade + 1);

		titleAlign.SetAlign ();

		// Rewards for the current grade go on the button, zeros once the quest is finished; the
		// two store prices are always 0.
		haBtn.SetQuestAndShopBtn (isEndQuest, isEndQuest ? 0 : questData.rewardMeet[qdGrade].Get(), isEndQuest ? 0 : questData.rewardGold[qdGrade].Get(), isEndQuest ? 0 : questData.rewardGodStone[qdGrade].Get(), delegate {
			_OnClickQuestBtn();
		}, 0,0);

		if (isEndQuest) {
			sliderLabel.text = "Complete";
			slider.SetValue (1f);
		} else {

			string currentStr;

			// Values from 10000 up are shown in thousands with one decimal, truncated: 12345
			// becomes 123.45, floored to 123, divided by 10 to give "12.3k".
			if (currentVal < 10000) {
				currentStr = string.Format ("{0}", currentVal);
			} else {
				currentStr = string.Format ("{0}k", Mathf.FloorToInt (currentVal / 100f) / 10f);
			}

			string maxStr;
			
			if (goalVal < 10000) {
				maxStr = string.Format ("{0}", goalVal);
			} else {
				maxStr = string.Format ("{0}k", Mathf.FloorToInt (goalVal / 100f) / 10f);
			}

			sliderLabel.text = string.Format("{0} / {1}" , currentStr, maxStr);
			// The fill ratio is capped at 1, so progress past the goal shows a full bar.
			slider.SetValue (Mathf.Min ((float)currentVal / (float)goalVal, 1));
			// The claim button is enabled only once progress reaches the goal.
			haBtn.EnableButton(currentVal >= goalVal);
		}
	}

	void _OnClickQuestBtn()
	{
		// The sound plays before any state is touched; the button is enabled only when the goal is
		// met, and the handler itself does not check progress.
		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_buy.ToString());
		QuestData questData = (QuestData)coreData;
		int qdGrade = UserRecord.huntingRecord.GetQuestGrade (questData.questID);

		// The reward for the current grade is paid first, then the grade is raised. Swapping these
		// steps would pay the next grade's reward.
		UserRecord.wealthRecord.IncreaseWealth (questData.rewardMeet[qdGrade].Get(), questData.rewardGold[qdGrade].Get(), questData.rewardGodStone[qdGrade].Get(), "1");
		UserRecord.huntingRecord.IncreaseQuestGrade (questData.questID);

		// Reloading shows the next grade's goal and rewards, or the finished state after the last
		// goal.
		this.setLoad ();
	}

	// Update is called once per frame
	public void Update () 
	{
		// Quest rows poll their tracked value each frame and use the same mapping as _SetQuest, so
		// both methods must change together.
		if (coreData is QuestData) {
			QuestData questData = (QuestData)coreData;
			
			long newVal = currentVal;
			
			switch (questData.questType) {
			case QuestData.QuestType.hunting:
				newVal = UserRecord.huntingRecord.GetHuntingCount (questData.targetID);
				break;
			case QuestData.QuestType.collect:
				newVal = questData.targetID == 0 ? UserRecord.wealthRecord.totalMeet : UserRecord.wealthRecord.totalGold;
				break;
			case QuestData.QuestType.level_up:
				newVal = UserRecord.hunterRecord.totalLv;
				break;
			case QuestData.QuestType.hunting_boss:
				newVal = UserRecord.huntingRecord.GetHuntingCount (1000);
				break;
			case QuestData.QuestType.stage_clear:
				newVal = UserRecord.huntingRecord.maxStageLv;
				break;
			case QuestData.QuestType.quest_clear:
				newVal = UserRecord.huntingRecord.questClearCount;
				break;
			case QuestData.QuestType.ad_show:
				newVal = UserRecord.huntingRecord.adShowCount;
				break;
			}
			
			// Redraws only when the value changed since the last draw. The grade is read again, so
			// a grade raised elsewhere is picked up on the next change.
			if(currentVal != newVal)
			{
				int qdGrade = UserRecord.huntingRecord.GetQuestGrade (questData.questID);
				currentVal = newVal;
				int goalVal = 1;
				bool isEndQuest = questData.goal.Count <= qdGrade;
				
				if (!isEndQuest) {
				goalVal = questData.goal [qdGrade].Get ();
				}

				if (isEndQuest) {
					sliderLabel.text = "Complete";
					slider.SetValue (1f);
				} else {
					string currentStr;
					
					if (currentVal < 10000) {
						currentStr = string.Format ("{0}", currentVal);
					} else {
						currentStr = string.Format ("{0}k", Mathf.FloorToInt (currentVal / 100f) / 10f);
					}
					
					string maxStr;
					
					if (goalVal < 10000) {
						maxStr = string.Format ("{0}", goalVal);
					} else {
						maxStr = string.Format ("{0}k", Mathf.FloorToInt (goalVal / 100f) / 10f);
					}
					
					sliderLabel.text = string.Format("{0} / {1}" , currentStr, maxStr);
					slider.SetValue (Mathf.Min ((float)currentVal / (float)goalVal, 1));
					haBtn.EnableButton(currentVal >= goalVal);
				}
			}
		}
		else if (isLock) {
			// Weapon and armor rows can also have isLock set, from the item flag; they return here
			// every frame without change.
			if(!(coreData is ProductData))
			{
				return;
			}
			ProductData productData = (ProductData)coreData;
			
			int pCount = 1;
			
			switch (productData.productID) {
			case ProductData.ProductID.upgrade_weapon:
				pCount = UserRecord.inventoryRecord.weaponSkillLv;
				break;
			case ProductData.ProductID.upgrade_armor:
				pCount = UserRecord.inventoryRecord.armorSkillLv;
				break;
			case ProductData.ProductID.upgrade_wall:
				pCount = UserRecord.inventoryRecord.wallSkillLv;
				break;
			// Upgrade and time-machine IDs are not polled: isLock is cleared so this branch stops
			// running for the row.
			default:
				isLock = false;
				return;
			}

			// The unlock is re-checked against the current highest stage; once it passes, the
			// button is rebuilt once, and isLock stays false from then on.
			isLock = !productData.isLockOff (pCount, UserRecord.huntingRecord.maxStageLv);
			if(!isLock)
			{
				bool isBuyLimit = pCount >= productData.buyCount;
				long itemPrice_meet = productData.GetPriceMeet (pCount);
				long itemPrice_gold = productData.GetPriceGold (pCount);
				long itemPrice_godstone = productData.GetPriceGodStone (pCount);
				// isLock is false here, so the button is rebuilt in its unlocked state with the
				// current level's prices.
				haBtn.SetUpgradeBtn (isLock, isBuyLimit, productData.lockoffStage(pCount), 0, itemPrice_meet, itemPrice_gold, itemPrice_godstone, delegate{OnClickSkill();});
			}
		}
	}
}
