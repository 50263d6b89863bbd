using UnityEngine;

// 성벽과 두 헌터(hunter, jeff), 말풍선을 가진 인게임 UI
public class WallUI : baseUI
{
    // Inspector variables
    public HunterObject hunter;
    public HunterObject jeff;
    public WallObject wall;
    public MessageUI messageUI;

    public override void ShowUI(params object[] param)
    {
        base.ShowUI(param);

        hunter.ShowObject();
        jeff.ShowObject();
        wall.Init();

        UpdateWallUI();
    }

    public void UpdateWallUI()
    {
        wall.UpdateInfo();
        hunter.UpdateHPGauge();
        jeff.UpdateHPGauge();
    }

    // 장비 변경 후 모델 갱신
    public void Refresh()
    {
        hunter.EquipItem();
        jeff.EquipItem();
        UpdateWallUI();
    }
}
