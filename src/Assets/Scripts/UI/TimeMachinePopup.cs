/*
 * Lets the player pick a stage between 1 and the highest stage reached, and travel there.
 * SetPopupInfo starts the choice at the current stage. The prev and next buttons move it one step,
 * with a fail sound at either end. OK closes the popup through the base class before asking
 * GameSystem to move to the chosen stage.
 */
using UnityEngine;

// 타임머신 팝업 : 이동할 스테이지를 고르고 OK 를 누르면 그 스테이지로 이동한다.
public class TimeMachinePopup : PopupUI
{
    // Inspector variables
    public UILabel stageLabel;

    protected int m_stageLv = 1;

    public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", System.Action okAction = null, System.Action cancelAction = null)
    {
        base.SetPopupInfo(popupType, titleText, descText, iconSpriteName, IconText, okAction, cancelAction);

        m_stageLv = UserRecord.huntingRecord.stageLv;
        Refresh();
    }

    protected override void Refresh()
    {
        stageLabel.text = string.Format("{0}", m_stageLv);
    }

    public void OnClickPrev()
    {
        ChangeStage(-1);
    }

    public void OnClickNext()
    {
        ChangeStage(1);
    }

    void ChangeStage(int step)
    {
        int stageLv = m_stageLv + step;
        // A step is refused when it would leave 1..maxStageLv; e.g. with maxStageLv 5 and 5 shown,
        // next gives 6 and only the fail sound plays.
        if (stageLv < 1 || stageLv > UserRecord.huntingRecord.maxStageLv)
        {
            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString());
            return;
        }
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());

        m_stageLv = stageLv;
        Refresh();
    }

    public override void OnClickOK()
    {
        if (m_hideAnim)
            return;

        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.timemachine.ToString());
        base.OnClickOK();

        GameSystem.Instance.MoveStage(m_stageLv);
    }
}
