/*
 * Hunter state base: caches the owner object cast to HunterObject per state, and one message UI
 * shared by all hunter states.
 */
using UnityEngine;

public abstract class CState_Hunter_Base : CState
{
	HunterObject mOwnerHunter = null;
	protected HunterObject ownerHunter
	{
		get
		{
			if( mOwnerHunter == null )
			{
				mOwnerHunter = (HunterObject)ownerFSM.ownerObject;
			}
			return mOwnerHunter;
		}
	}

	static MessageUI mMessageUI = null;
	protected MessageUI messageUI {
		get{
			if(mMessageUI == null){
				mMessageUI = SA_Singleton<UIManager>.Instance.wallUI.messageUI;
			}
			return mMessageUI;
		}
	}

	protected CState_Hunter_Base ()
	{
	}
}
