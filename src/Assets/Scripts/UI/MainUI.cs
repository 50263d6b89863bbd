/*
 * Drives the bottom menu: opening it or clicking a tab rebuilds one list of table rows for that
 * tab and hands it to listGrid, and userInfoUI is redrawn on open and on Refresh. _SetState is the
 * only place the list is built. Products are picked by type in ascending id order, and table keys
 * are sorted before use. State keeps the last tab chosen.
 */
using UnityEngine;
using System.Collections.Generic;

// 하단 메인 메뉴: 탭(헌터, 제프, 스킬, 상점, 퀘스트)별 리스트와 유저 정보
public class MainUI : baseUI
{
    public enum UIState
    {
        hunter_equip,
        jeff_equip,
        skill,
        shop,
        quest,
    }

    /// <summary>
    /// Set in Awake without a check, so it is null before any MainUI wakes and names the last one
    /// to do so.
    /// </summary>
    public static MainUI Instance { get; private set; }

    // Inspector variables
    public ScreenEffect screenEffect;
    public UserInfoUI userInfoUI;
    public MenuUI menuUI;
    public HAGrid listGrid;

    public UIState State { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public override void ShowUI(params object[] param)
    {
        base.ShowUI(param);

        userInfoUI.UpdateUI(UserInfoUI.UserInfoType.All);
        // Opening always starts on the hunter tab, whatever tab was shown before.
        _SetState(UIState.hunter_equip);
    }

    public void Refresh()
    {
        // Neither State nor the list is rebuilt here; only listGrid and userInfoUI are asked to
        // redraw.
        listGrid.Refresh();
        userInfoUI.UpdateUI(UserInfoUI.UserInfoType.All);
    }

    // NGUI tab buttons OnClick
    public void OnClickHunter() { _OnClickTab(UIState.hunter_equip); }
    public void OnClickJeff() { _OnClickTab(UIState.jeff_equip); }
    public void OnClickSkill() { _OnClickTab(UIState.skill); }
    public void OnClickShop() { _OnClickTab(UIState.shop); }
    public void OnClickQuest() { _OnClickTab(UIState.quest); }

    public void OnClickMenu()
    {
        menuUI.ShowUI();
    }

    void _OnClickTab(UIState state)
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
        _SetState(state);
    }

    void _SetState(UIState state)
    {
        State = state;

        List<HADataBase> list = new List<HADataBase>();
        switch (state)
        {
            case UIState.hunter_equip:
            // jeff_equip falls through, so both hunter tabs list the same rows: hunter_upgrade
            // products, then weapons, then armors, each in ascending id.
            case UIState.jeff_equip:
                _AddProducts(list, ProductData.ProductType.hunter_upgrade);
                // _SortedKeys copies and sorts the keys, so rows come in ascending id whatever
                // order the table yields; e.g. keys {3, 1, 2} add weapons 1, 2, 3.
                foreach (int id in _SortedKeys(WeaponTable.weaponList.Keys))
                {
                    list.Add(WeaponTable.weaponList[id]);
                }
                foreach (int id in _SortedKeys(ArmorTable.armorList.Keys))
                {
                    list.Add(ArmorTable.armorList[id]);
                }
                break;
            case UIState.skill:
                _AddProducts(list, ProductData.ProductType.skill_upgrade);
                break;
            case UIState.shop:
                // Both types are matched in one pass, so Inapp and ad products come interleaved by
                // product id, not grouped by type.
                _AddProducts(list, ProductData.ProductType.Inapp, ProductData.ProductType.ad);
                break;
            case UIState.quest:
                list.AddRange(QuestTable.questList);
                break;
        }

        listGrid.UpdateList(list, 0, false);
    }

    // 상품 아이디 순서대로 추가
    void _AddProducts(List<HADataBase> list, params ProductData.ProductType[] types)
    {
        List<ProductData.ProductID> ids = new List<ProductData.ProductID>(ProductTable.productList.Keys);
        ids.Sort();
        foreach (ProductData.ProductID id in ids)
        {
            ProductData pd = ProductTable.productList[id];
            if (System.Array.IndexOf(types, pd.productType) >= 0)
            {
                list.Add(pd);
            }
        }
    }

    List<int> _SortedKeys(ICollection<int> keys)
    {
        List<int> sorted = new List<int>(keys);
        sorted.Sort();
        return sorted;
    }
}
