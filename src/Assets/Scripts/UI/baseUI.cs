using UnityEngine;

// 모든 UI 패널의 기본 클래스 (MenuUI, MessageUI, TitleUI, WallUI, MainUI)
public class baseUI : MonoBehaviour
{
    public virtual void ShowUI(params object[] param)
    {
        gameObject.SetActive(true);
    }

    public virtual void HideUI()
    {
        gameObject.SetActive(false);
    }
}
