/*
 * Fills the top bar from UserRecord and StageTable on each UpdateUI call: wealth counts, stage,
 * and hunting points against the stage goal with a gauge. UpdateUI can only hide the boss timer;
 * ShowBossTimeUI shows it and UpdateBossTime writes its number.
 */
using UnityEngine;

// 상단 유저 정보 (고기, 골드, 신석, 스테이지, 사냥 포인트, 보스 시간)
public class UserInfoUI : MonoBehaviour
{
    public enum UserInfoType
    {
        All,
    }

    // Inspector variables
    public UILabel meatLabel;
    public UILabel goldLabel;
    public UILabel godStoneLabel;
    public UILabel stageLabel;
    public UILabel huntingPointLabel;
    public UISprite huntingPointGauge;

    public GameObject bossTimeUI;
    public UILabel bossTimeLabel;

    public void UpdateUI(UserInfoType type)
    {
        meatLabel.text = UserRecord.wealthRecord.meet.ToString();
        goldLabel.text = UserRecord.wealthRecord.gold.ToString();
        godStoneLabel.text = UserRecord.wealthRecord.godStone.ToString();

        int stageLv = UserRecord.huntingRecord.stageLv;
        int goal = StageTable.GetStageData(stageLv).GetHuntingPoint(stageLv);
        int point = UserRecord.huntingRecord.huntingPoint;
        stageLabel.text = string.Format("STAGE {0}", stageLv);
        huntingPointLabel.text = string.Format("{0} / {1}", point, goal);
        if (huntingPointGauge != null)
        {
            // The ratio is clamped to 0..1, and a goal of 0 gives an empty gauge instead of
            // dividing by zero; e.g. 30 of 120 points fills 0.25, and 150 of 120 fills 1.
            huntingPointGauge.fillAmount = goal > 0 ? Mathf.Clamp01((float)point / goal) : 0f;
        }

        // 보스 시간이 진행중이 아니면 숨긴다
        MonsterObject boss = StageManager.Instance.boss;
        if (boss == null || !boss.isStartBossTime)
        {
            bossTimeUI.SetActive(false);
        }
    }

    public void ShowBossTimeUI()
    {
        bossTimeUI.SetActive(true);
    }

    public void UpdateBossTime(int time)
    {
        bossTimeLabel.text = time.ToString();
    }
}
