/*
 * Holds the title, wall and main UI panels and, at Awake, fits the UI camera to the 640x1136
 * design aspect. The camera gets a centered viewport that adds bars top and bottom on taller
 * screens and at the sides on wider ones. The UIRoot's manual height grows on taller screens.
 */
using UnityEngine;

public class UIManager : SA_Singleton<UIManager>
{
	public TitleUI titleUI;
	public WallUI wallUI;
	public MainUI mainUI;

    public Camera uiCamera;

    public float ManualWidth = 640;
    public float ManualHeight = 1136;


    void Awake()
    {
        float x = 0;
        float y = 0;
        float width = 1;
        float height = 1;

        UIRoot uiRoot = GetComponent<UIRoot>();
        // On 1080x2340, 0.462 < 0.563, so height = 1080 × 1.775 / 2340 ≈ 0.819 and y ≈ 0.09. The
        // manualHeight below then becomes floor(640 × 2340 / 1080) = 1386; screens wider than the
        // design keep 1136.
        if((float)Screen.width / (float)Screen.height < ManualWidth / ManualHeight) {
            height = Mathf.RoundToInt(Screen.width * (ManualHeight / ManualWidth) / Screen.height * 1000) / 1000f;
            y = (1 - height) / 2;
        } else {
            width = Mathf.RoundToInt(Screen.height * (ManualWidth / ManualHeight) / Screen.width * 1000) / 1000f;
            x = (1 - width) / 2;
        }

        Util.SetScissorRect(uiCamera, new Rect(x, y, width, height));

        uiRoot.manualHeight = Mathf.FloorToInt(Mathf.Max(ManualHeight , ManualHeight * (ManualWidth/(ManualHeight * Screen.width/Screen.height))));
    }

	public void Init()
	{
		titleUI.ShowUI();
		mainUI.HideUI();
	}

	public void StartGame()
	{
		wallUI.ShowUI();
		mainUI.ShowUI();
	}
    public void UpdateUI()
    {
        mainUI.Refresh();

        wallUI.UpdateWallUI();

    }

    /// <summary>
    /// Refreshes only the user info section named by userInfoType, which defaults to All, along
    /// with the wall.
    /// </summary>
    public void UpdateStageUI(UserInfoUI.UserInfoType userInfoType = UserInfoUI.UserInfoType.All)
    {
        mainUI.userInfoUI.UpdateUI(userInfoType);
        wallUI.UpdateWallUI();
    }
}
