using UnityEngine;

// 타이틀 화면: 시작 버튼을 누르면 게임을 시작한다
public class TitleUI : baseUI
{
    // NGUI start button OnClick
    public void OnClickStart()
    {
        // The title hides before UIManager and then GameSystem start the game.
        HideUI();
        UIManager.Instance.StartGame();
        GameSystem.Instance.GameStart();
    }
}
