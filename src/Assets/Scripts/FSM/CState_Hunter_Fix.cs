/*
 * Repair state: loops the fix animation with a repair sound and recovers HP each tick until the
 * hunter is no longer fixed, then posts a hunter message and returns to idle.
 */
using UnityEngine;

public class CState_Hunter_Fix : CState_Hunter_Base
{

	public CState_Hunter_Fix ()
	{
	}

	public override void OnEnd ()
	{
		if( ownerHunter.hunterType == HunterObject.HunterType.hunter)
		{
			messageUI.AddMessage(MessageUI.MessageType.Hunter, LangPack.Get(string.Format("hunter_rampart_message_{0}", Util.Rand(1, 7))));
		}
		CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f);
	}

	public override void OnEnter ()
	{
		ownerHunter.PlayAnimation("fix", true);
		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.repair.ToString());
		mStateTimer = 0;
		// currentFSMMsg is the message that entered this state, since ProcessFSMMsg stores it
		// before Init.
		mStateTime = ownerFSM.ownerObject.currentFSMMsg.mStateTotalTime;
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
		ownerHunter.HPRecoveryForTick();
		if(ownerHunter.isFixed == false)
		{
			stateStepID = STATE_STEP.STATE_STEP_END;
		}
		else if( mStateTimer > 4 )
		{
			// Repeats the repair sound about every four seconds while fixing.
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.repair.ToString());
			mStateTimer = 0;
		}
	}

	public override void SetStateID ()
	{
		stateID = FSM_STATE.FSM_STATE_ID_FIX;
	}
	
	public override bool Transition (CFSMMsg FSMMsg, out FSM_STATE nextStateID)
	{
		nextStateID = (FSM_STATE)FSMMsg.mInputID;

		// TIRED is refused while fixing; any other input is taken.
		if( nextStateID == FSM_STATE.FSM_STATE_ID_TIRED )
		{
			return false;
		}
		
		return true;
	}
}
