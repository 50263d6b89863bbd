/*
 * Sets up one list-row button in one of three looks: a "selected"/"select" state for equipment, a
 * locked state with a message, or a price display. It also stores the callback to run on click.
 * Each public Set...Btn method first re-enables the button and clears wealthCheck, then picks a
 * look, then calls _SetOnClick. OnClickBtn runs that callback. When _SetPriceObj turns wealth
 * checking on, it keeps the three prices in fields, and Update re-tests them against
 * UserRecord.wealthRecord every frame, so the button is enabled only while the player can pay.
 */
using UnityEngine;

public class HAListBtn : MonoBehaviour
{
    public UIButton button;
    public GameObject selectObject;
    public UISprite buttonTextImg;
    public GameObject lockObject;
    public UILabel lockLabel;
    public GameObject lockIcon;
    public GameObject priceObject;

    public UILabel increaseLabel;

    public AlignTools miniPriceObj;
    public UISprite miniPriceImg;
    public UILabel miniPriceLabel;

    public AlignTools miniPriceObj2;
    public UISprite miniPriceImg2;
    public UILabel miniPriceLabel2;

    public AlignTools priceObj;
    public UISprite priceImg;
    public UILabel priceLabel;

    /// <summary>
    /// Stored by _SetOnClick; when it is null, OnClickBtn plays the main button sound instead.
    /// </summary>
    private System.Action onClick;

    /// <summary>
    /// Only _SetPriceObj sets this to true. Every setup method and _SetLockButton clear it first,
    /// so prices from an earlier setup cannot keep toggling a locked or selected button in Update.
    /// </summary>
    private bool wealthCheck = false;
    private long meetPrice;
    private long goldPrice;
    private long godStonePrice;


    public void SetEquipBtn(WeaponData weaponData, System.Action onClick)
    {
        button.isEnabled = true;
        wealthCheck = false;

        // The hunter_equip UI state reads hunterRecord; every other state reads jeffRecord.
        UserRecord.HunterRecord hunterRecord = MainUI.Instance.State == MainUI.UIState.hunter_equip ? UserRecord.hunterRecord : UserRecord.jeffRecord;

        // 선택되어 있을때
        if (hunterRecord.GetEquipWeapon().weaponID == weaponData.weaponID)
        {
            selectObject.SetActive(true);
            lockObject.SetActive(false);
            priceObject.SetActive(false);

            // The equipped item gets a disabled button, but disabledColor is white so the green
            // frame is not tinted grey.
            buttonTextImg.spriteName = "btn_selected";
            button.normalSprite = "btn_frame_green";
            button.disabledColor = new Color(1.0f, 1.0f, 1.0f);
            button.isEnabled = false;
        }
        // 보유중일때
        else if (UserRecord.IsOwnedItem(hunterRecord, weaponData.weaponID))
        {
            selectObject.SetActive(true);
            lockObject.SetActive(false);
            priceObject.SetActive(false);

            buttonTextImg.spriteName = "btn_select";
            button.normalSprite = "btn_frame_brown";
            button.disabledColor = Color.gray;
            button.isEnabled = true;
        }
        // 미보유중일떄 - 보유불가한 무기
        else if (weaponData.isLock)
        {
            // weaponData.lockoffSkill fills the {0} slot of the localized "lock_weapon" template.
            _SetLockButton(string.Format(LangPack.Get("lock_weapon"), weaponData.lockoffSkill));
        }
        // 미보유중일때 - 보유 가능한 무기
        else
        {
            // Unowned and unlocked: show the price with wealth checking on, so the button follows
            // affordability every frame.
            _SetPriceObj(0, weaponData.priceMeet, weaponData.priceGold, weaponData.priceGodStone, true);
        }

        // The callback is stored in every branch, even the selected one where the button is
        // disabled.
        _SetOnClick(onClick);
    }

    public void SetEquipBtn(ArmorData armorData, System.Action onClick)
    {
        button.isEnabled = true;
        wealthCheck = false;

        // Same record choice and the same four-way branching as the weapon overload, using armor
        // IDs and the "lock_cloth" text.
        UserRecord.HunterRecord hunterRecord = MainUI.Instance.State == MainUI.UIState.hunter_equip ? UserRecord.hunterRecord : UserRecord.jeffRecord;

        // 선택되어 있을때
        if (hunterRecord.GetEquipArmor().armorID == armorData.armorID)
        {
            selectObject.SetActive(true);
            lockObject.SetActive(false);
            priceObject.SetActive(false);

            buttonTextImg.spriteName = "btn_selected";
            button.normalSprite = "btn_frame_green";
            button.disabledColor = new Color(1.0f, 1.0f, 1.0f);
            button.isEnabled = false;
        }
        // 보유중일때
        else if (UserRecord.IsOwnedItem(hunterRecord, armorData.armorID))
        {
            selectObject.SetActive(true);
            lockObject.SetActive(false);
            priceObject.SetActive(false);

            buttonTextImg.spriteName = "btn_select";
            button.normalSprite = "btn_frame_brown";
            button.disabledColor = Color.gray;
            button.isEnabled = true;
        }
        // 미보유중일떄 - 보유불가한 갑옷
        else if (armorData.isLock)
        {
            _SetLockButton(string.Format(LangPack.Get("lock_cloth"), armorData.lockoffSkill));
        }
        // 미보유중일때 - 보유 가능한 갑옷
        else
        {
            _SetPriceObj(0, armorData.priceMeet, armorData.priceGold, armorData.priceGodStone, true);
        }

        _SetOnClick(onClick);
    }


    /// <summary>
    /// lockStage is used only for the lock message and increaseVal only for the "+N" price layout.
    /// </summary>
    public void SetUpgradeBtn(bool isLock, bool isMaxLevel, int lockStage, int increaseVal, long priceMeet, long priceGold, long priceGodStone, System.Action onClick)
    {
        button.isEnabled = true;
        wealthCheck = false;

        if (isLock || isMaxLevel)
        {
            // Max level wins over isLock: it shows "lock_max" with the lock icon hidden, while a
            // stage lock shows the icon and the stage number.
            if(isMaxLevel)
            {
                _SetLockButton(LangPack.Get("lock_max"), isMaxLevel);
            }
            else
            {
                _SetLockButton(string.Format(LangPack.Get("lock_stage"), lockStage));
            }            
        }
        else
        {
            _SetPriceObj(increaseVal, priceMeet, priceGold, priceGodStone, true);
        }

        _SetOnClick(onClick);
    }

    /// <summary>
    /// The price is shown with wealthCheckOn false, so the button stays enabled whatever the player
    /// owns; priceDollar and won can add a real-money entry.
    /// </summary>
    public void SetQuestAndShopBtn(bool isMaxLevel, long priceMeet, long priceGold, long priceGodStone, System.Action onClick, float priceDollar = 0, int won =0)
    {
        button.isEnabled = true;
        wealthCheck = false;

        if (isMaxLevel)
        {
            _SetLockButton(LangPack.Get("lock_max"), isMaxLevel);
        }
        else
        {
            _SetPriceObj(0, priceMeet, priceGold, priceGodStone, false, priceDollar, won);
        }

        _SetOnClick(onClick);
    }

    public void SetShopProductBtn(long priceMeet, long priceGold, long priceGodStone, System.Action onClick, float priceDollar = 0, int won = 0)
    {
        button.isEnabled = true;
        wealthCheck = false;


        // Like the shop variant above, but with no max-level state and with wealth checking on.
        _SetPriceObj(0, priceMeet, priceGold, priceGodStone, true, priceDollar, won);

        _SetOnClick(onClick);
    }

    public void EnableButton(bool enable)
    {
        // While wealthCheck is true, Update overwrites this on the next frame.
        button.isEnabled = enable;
    }

    private void _SetLockButton(string text, bool isMaxLevel = false)
    {
        wealthCheck = false;
        selectObject.SetActive(false);
        lockObject.SetActive(true);
        priceObject.SetActive(false);

        // The lock icon is hidden only for the max-level message.
        if (isMaxLevel)
        {
            lockIcon.SetActive(false);
        }
        else
        {
            lockIcon.SetActive(true);
        }

        lockLabel.text = text;

        button.normalSprite = "btn_frame_brown";
        button.disabledColor = Color.gray;
        button.isEnabled = false;
    }

    /// <summary>
    /// Switches the row to its price look and records the prices Update uses. The increaseVal &gt;
    /// 0 case shows a "+N" label plus one small price. Otherwise up to two entries are shown from
    /// the currencies and an optional real-money price.
    /// </summary>
    private void _SetPriceObj(int increaseVal, long meet, long gold, long godStone, bool wealthCheckOn, float priceDollar = 0, int won = 0)
    {
        selectObject.SetActive(false);
        lockObject.SetActive(false);
        priceObject.SetActive(true);

        meetPrice = meet;
        goldPrice = gold;
        godStonePrice = godStone;

        wealthCheck = wealthCheckOn;

        button.normalSprite = "btn_frame_brown";
        button.disabledColor = Color.gray;
        // When wealthCheckOn is false, isEnabled stays as the caller left it; every caller sets it
        // to true first.
        if (wealthCheckOn)
        {
            button.isEnabled = UserRecord.wealthRecord.CheckWealth(meetPrice, goldPrice, godStonePrice);
        }


        // Only the first nonzero currency in the order meat, gold, godstone is shown. For example,
        // meet 0, gold 500, godStone 20 shows only gold 500.
        if (increaseVal > 0)
        {
            string[] wealthName = new string[1];
            long[] wealthVal = new long[1];
            // get wealth array
            int wealthCount = 0;
            if (meet > 0 && wealthCount < 1) { wealthName[wealthCount] = "icon_meat"; wealthVal[wealthCount] = meet; ++wealthCount; }
            if (gold > 0 && wealthCount < 1) { wealthName[wealthCount] = "icon_gold"; wealthVal[wealthCount] = gold; ++wealthCount; }
            if (godStone > 0 && wealthCount < 1) { wealthName[wealthCount] = "icon_godstone"; wealthVal[wealthCount] = godStone; ++wealthCount; }

            increaseLabel.gameObject.SetActive(true);
            miniPriceObj.gameObject.SetActive(false);
            miniPriceObj2.gameObject.SetActive(true);
            priceObj.gameObject.SetActive(false);

            increaseLabel.text = string.Format("[3f2816]+{0}[-]", increaseVal);

            // price 2개 - 작은크기
            miniPriceImg2.spriteName = wealthName[0];
            miniPriceLabel2.text = string.Format("{0}", wealthVal[0]);
            miniPriceObj2.SetAlign();

        }
        else
        {
            // The first two nonzero currencies fill the two slots and any third is dropped. For
            // example, meet 100, gold 50, godStone 5 shows meat 100 and gold 50.
            string[] wealthName = new string[2];
            string[] wealthValStr = new string[2];
            // get wealth array
            int wealthCount = 0;
            if (meet > 0 && wealthCount < 2) { wealthName[wealthCount] = "icon_meat"; wealthValStr[wealthCount] = string.Format("{0}", meet); ++wealthCount; }
            if (gold > 0 && wealthCount < 2) { wealthName[wealthCount] = "icon_gold"; wealthValStr[wealthCount] = string.Format("{0}", gold); ++wealthCount; }
            if (godStone > 0 && wealthCount < 2) { wealthName[wealthCount] = "icon_godstone"; wealthValStr[wealthCount] = string.Format("{0}", godStone); ++wealthCount; }



            // A real-money entry is added only if a slot is still free. The Windows editor and
            // Android use won for Korean and dollars for other languages, the iPhone and OSX
            // editor always use dollars, and other platforms add nothing.
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.Android:
                    {
                        if (LangPack.langType == LangPack.LangType.KOR)
                        {
                            if (won > 0 && wealthCount < 2)
                            {
                                wealthName[wealthCount] = "won"; wealthValStr[wealthCount] = string.Format("{0}", won); ++wealthCount;
                            }
                        }
                        else 
                        {
                            if (priceDollar > 0 && wealthCount < 2)
                            {
                                wealthName[wealthCount] = "dollar"; wealthValStr[wealthCount] = string.Format("{0}", priceDollar); ++wealthCount;
                            }
                        }
                    }
                    break;

                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.OSXEditor:
                    {
                        if (priceDollar > 0 && wealthCount < 2)
                        {
                            wealthName[wealthCount] = "dollar"; wealthValStr[wealthCount] = string.Format("{0}", priceDollar); ++wealthCount;
                        }

                        break;
                    }
            }


            increaseLabel.gameObject.SetActive(false);

            // Two entries use both small slots; one entry uses the single full-size slot.
            if (wealthCount > 1)
            {
                // price 2개 - 작은크기
                miniPriceObj.gameObject.SetActive(true);
                miniPriceObj2.gameObject.SetActive(true);
                priceObj.gameObject.SetActive(false);

                miniPriceImg.spriteName = wealthName[0];
                miniPriceLabel.text = string.Format("{0}", wealthValStr[0]);
                miniPriceObj.SetAlign();

                miniPriceImg2.spriteName = wealthName[1];
                miniPriceLabel2.text = string.Format("{0}", wealthValStr[1]);
                miniPriceObj2.SetAlign();
            }
            else
            {
                // price 1개 - 기본크기
                miniPriceObj.gameObject.SetActive(false);
                miniPriceObj2.gameObject.SetActive(false);
                priceObj.gameObject.SetActive(true);
                priceObj.SetAlign();

                priceImg.spriteName = wealthName[0];
                priceLabel.text = string.Format("{0}", wealthValStr[0]);
                // Aligned again after the sprite and text change, so the layout matches the new
                // content.
                priceObj.SetAlign();
            }
        }
    }



    private void _SetOnClick(System.Action onClick)
    {
        this.onClick = onClick;
    }

    public void OnClickBtn()
    {
        // A null callback only plays the click sound.
        if (onClick != null)
            onClick();
        else
            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
    }


    void Update()
    {
        // The affordability re-check runs every frame and covers changes in wealth after setup.
        if (wealthCheck)
        {
            button.isEnabled = UserRecord.wealthRecord.CheckWealth(meetPrice, goldPrice, godStonePrice);
        }
    }

}
