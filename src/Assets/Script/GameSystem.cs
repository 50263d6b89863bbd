/*
 * Runs the game's top-level flow around the shared UserRecord.huntingRecord. Start loads the data
 * tables, then optionally wipes preferences, loads saved data and prepares the stage, hunter
 * models, ads, analytics, cloud, store and UI in that order. Kills report to IncreaseHuntingData,
 * which hands a finished stage to StageClear and then _NextStage. _NextStage and MoveStage each
 * reset hunting points, fully recover player, NPC and wall, save, and play a stage frame before
 * the stage restarts. Pausing and quitting save the record and report deactivation to analytics.
 */
using UnityEngine;

public class GameSystem : SA_Singleton<GameSystem> {
	
	/// <summary>
	/// When true, Start deletes every PlayerPrefs key before any saved data is read, so the session
	/// begins from empty preferences.
	/// </summary>
	public bool dataReset;
	
	public bool IsInterstisialsAdReady = false;
		
	void Start()
	{
		TableLoad();
		
		// The wipe has to come before GetPlayerPrefsData and UserRecord.LoadData; after them, the
		// old values would already be in memory.
		if(dataReset)
		{
			PlayerPrefs.DeleteAll();
		}
		
		PlayerPrefsManager.GetPlayerPrefsData();
		UserRecord.LoadData();
		LangPack.LoadTable();
		
		
		
		StageManager.Instance.Init(true);
		
		ObjectManager.Instance.player.CreateModel();
		ObjectManager.Instance.npc.CreateModel();


        // Ads are initialized only on Android and iPhone players, with test mode off; on every
        // other platform this switch does nothing.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                UnityEngine.Advertisements.Advertisement.Initialize("YOUR_UNITY_ADS_ANDROID_GAME_ID", false); // android : Game Id   
                break;
            case RuntimePlatform.IPhonePlayer:
                UnityEngine.Advertisements.Advertisement.Initialize("YOUR_UNITY_ADS_IOS_GAME_ID", false); // iOS : Game Id
                break;
			default:
				break;
        }
		
		// traceActivation marks the session as active; OnApplicationPause and OnApplicationQuit
		// pair it with traceDeactivation.
		Toast.Analytics.GameAnalytics.initializeSdk("YOUR_TOAST_ANALYTICS_APP_KEY", "YOUR_TOAST_ANALYTICS_COMPANY_ID", "1.0", false);
        Toast.Analytics.GameAnalytics.traceActivation();

        ADMobInit();
		CloudManager.Instance.init();
		
		// The callback gets true at once if the purchase manager is already initialized, otherwise
		// the connection result; here it is only logged.
		BillingManager.LoadStore((success) => {
			Debug.Log("LoadStord : " + success);
		});

		
		UIManager.Instance.Init();
	}
	
	public void GameStart()
	{
		if (IsInterstisialsAdReady == false)
	    {
		    LoadInterstitialAd();
		}


        // The "rank" leaderboard is updated only while connected and only when the best stage
        // beats the stored score, e.g. stored 12 and maxStageLv 15 submits 15, stored 15 submits
        // nothing.
        if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		{
			{
			    if (UM_GameServiceManager.Instance.GetCurrentPlayerScore("rank") < UserRecord.huntingRecord.maxStageLv)
                {
                    UM_GameServiceManager.Instance.SubmitScore("rank", UserRecord.huntingRecord.maxStageLv);
                }
			}
		}

		StageManager.Instance.StartStage();
		
		AnimController.Instance.StartCameraman();
		
		// The tutorial popup appears while the best stage is still 1 or lower.
		if(UserRecord.huntingRecord.maxStageLv <= 1)
		{
			PopupUI.ShowTutorialPopup(UIManager.Instance.transform);
		}
	}
	
	public void GameEnd()
	{	
		UserRecord.SaveData();
	}
	
	public void GamePause()
	{
	}
	
	public void IncreaseHuntingData(MonsterData data, long meet, long gold, long wealth)
	{
		// Hunting points are not earned on stages that are multiples of 10, e.g. stage 20 adds
		// nothing while stage 23 adds data.huntingPoint; the hunting count and wealth still grow
		// on every stage.
		if(UserRecord.huntingRecord.stageLv % 10 != 0)
		{
			UserRecord.huntingRecord.huntingPoint += data.huntingPoint;
		}
		
		UserRecord.huntingRecord.IncreaseHuntingCount(data.monsterID);
		UserRecord.wealthRecord.IncreaseWealth(meet, gold, wealth, "1");
		
		// A clear goes through StageClear, whose _NextStage refreshes the UI itself; otherwise
		// only the UI is refreshed here.
		if(StageManager.Instance.CheckClearStage())
		{
			StageClear();
		}
		else
		{
			UIManager.Instance.UpdateStageUI(UserInfoUI.UserInfoType.All);
		}
	}

    public System.Action admobShowCallback = null;

    static System.Action<bool> adResultCallback = null;
    static System.Action adOpenCallback = null;
    static System.Action adCloseCallback = null;
    static System.Action adLoadCallback = null;
    static System.Action adFailCallback = null;

	public void StageClear()
	{
		// Returns early if the stage is not running, so a clear reported while the stage is
		// stopped does nothing.
		if(StageManager.Instance.isStart == false) return;


		if (IsInterstisialsAdReady == false)
	    {
		    LoadInterstitialAd();
		}
		
		StageManager.Instance.StopStage();
		int currentStage = UserRecord.huntingRecord.stageLv;
		
		if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		{
			{
				// The score is submitted only when the cleared stage is the best one reached, so
				// replaying a lower stage leaves the leaderboard alone.
				if(UserRecord.huntingRecord.stageLv == UserRecord.huntingRecord.maxStageLv)
				{
                    UM_GameServiceManager.Instance.SubmitScore("rank", UserRecord.huntingRecord.maxStageLv);
				}
			}
		}
		
		// Stages 50, 100, 1000 and 2000 first play a story and advance from its completion
		// delegate; every other stage advances immediately.
		switch(UserRecord.huntingRecord.stageLv)
		{
		    case 50:
            case 100:
            case 1000:
            case 2000:
				MainUI.Instance.screenEffect.ShowStageClearStory(UserRecord.huntingRecord.stageLv, delegate 
					{
						_NextStage();
		            });
				break;
			default:
				_NextStage();
				break;
		}
	}
	
	private void _NextStage()
	{
		if (IsInterstisialsAdReady == false)
	    {
		    LoadInterstitialAd();
		}
		
		// The stage is captured before the increment so the multiple-of-10 check below looks at
		// the stage just cleared: clearing 10 gives currentStage 10 and stageLv 11.
		int currentStage = UserRecord.huntingRecord.stageLv;
		
		UserRecord.huntingRecord.stageLv++;
	    UserRecord.huntingRecord.huntingPoint = 0;
		
	    ObjectManager.Instance.player.FullRecovery();
	    ObjectManager.Instance.npc.FullRecovery();
		ObjectManager.Instance.wall.FullRecovery();
		
	    UIManager.Instance.UpdateStageUI(UserInfoUI.UserInfoType.All);
		
	    // Saving happens before the frame plays, so quitting during the transition keeps the new
	    // stage.
	    UserRecord.SaveData();
		
		// After clearing a multiple-of-10 stage, Init(true) and the restart are passed to
		// StartStageFrame as its two callbacks. Otherwise the frame gets no callbacks and
		// Init(false) and the restart run at once.
		if(currentStage % 10 == 0)
		{
		    MainUI.Instance.screenEffect.StartStageFrame(UserRecord.huntingRecord.stageLv, 
		            delegate() {
					
					StageManager.Instance.Init(true);
					
				},
				delegate() {
					
					StageManager.Instance.StartStage();
					UIManager.Instance.UpdateStageUI(UserInfoUI.UserInfoType.All);
				});
		}
		else
		{
			MainUI.Instance.screenEffect.StartStageFrame(UserRecord.huntingRecord.stageLv, null, null);
		    StageManager.Instance.Init(false);
		    StageManager.Instance.StartStage();
			UIManager.Instance.UpdateStageUI(UserInfoUI.UserInfoType.All);
		}
	}
	
	public void MoveStage(int stageLv)
	{
		if (IsInterstisialsAdReady == false)
	    {
		    LoadInterstitialAd();
		}
		
		// The running stage is stopped before stageLv changes. The value is stored as given and
		// always takes the deferred Init(true) path.
		StageManager.Instance.StopStage();
		
		UserRecord.huntingRecord.stageLv = stageLv;
		UserRecord.huntingRecord.huntingPoint = 0;
		
		ObjectManager.Instance.player.FullRecovery();
	    ObjectManager.Instance.npc.FullRecovery();
		ObjectManager.Instance.wall.FullRecovery();
		
		UserRecord.SaveData();
		
		MainUI.Instance.screenEffect.StartStageFrame(stageLv, 
		    delegate() {
			    StageManager.Instance.Init(true);
		    },
			delegate() {
				
				StageManager.Instance.StartStage();
				UIManager.Instance.UpdateStageUI(UserInfoUI.UserInfoType.All);
			});
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		// Saving on pause keeps progress if the app is closed while in the background.
		if(pauseStatus)
		{
			UserRecord.SaveData();
			
			Toast.Analytics.GameAnalytics.traceDeactivation();
		}
		else
		{
			Toast.Analytics.GameAnalytics.traceActivation();
		}
	}
	
	protected override void OnApplicationQuit() 
	{	
        // Quitting on a multiple-of-10 stage while a boss exists with bossTimeCnt above 0 saves
        // the next stage instead, e.g. quitting at 30 saves 31.
        if (UserRecord.huntingRecord.stageLv % 10 == 0 &&
            StageManager.Instance.boss != null && StageManager.Instance.boss.bossTimeCnt > 0)
		{
			UserRecord.huntingRecord.stageLv++;
		}
		
	    Toast.Analytics.GameAnalytics.traceDeactivation();
		UserRecord.SaveData();
		
		// The base handler runs only after the record is saved.
		base.OnApplicationQuit();
	}
	
	public void TableLoad()
	{
	    MonsterTable.LoadTable();
	    HunterTable.LoadTable();


	    WeaponTable.LoadTable();
	    ArmorTable.LoadTable();
	    ProductTable.LoadTable();
	    StageTable.LoadTable();
	    QuestTable.LoadTable();
	}
	
	void LateUpdate() 
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
        }
    }
	
	//ad
	public void ADMobInit()
	{
	}
	
	public void StartInterstitialAd()
	{
	}

    public void ShowInterstitialAd(System.Action callBack)
    {

    }

	public void LoadInterstitialAd()
	{
	}
}
