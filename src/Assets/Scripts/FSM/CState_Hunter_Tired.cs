/*
 * Tired state: plays a tired sound and animation, recovers HP each tick, and repeats the sound
 * about every four seconds. Once HP exactly equals the record's total, it clears the tired flag
 * and returns to idle.
 */
using UnityEngine;

public class CState_Hunter_Tired : CState_Hunter_Base
{

	public CState_Hunter_Tired ()
	{
	}

	public override void OnEnd ()
	{
		ownerHunter.SetTired(false);
		CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f);
	}

	public override void OnEnter ()
	{
		// A record named Hunter gets the tired_hunter sound; every other record gets the other
		// tired sound.
		if( ownerHunter.hunterRecord.name == "Hunter" )
		{
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.tired_hunter.ToString());
		}
		else
		{
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.tired_jeff.ToString());
		}

		if( ownerHunter.AvailableAnimationName("tired_start") == true)
		{
			ownerHunter.PlayAnimation("tired_start", false);
			ownerHunter.PlayAnimationQueued("tired", true);
		}
		else
		{
			ownerHunter.PlayAnimation("tired", true);
		}
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
		ownerHunter.HPRecoveryForTick();

		// This is checked each tick after recovery, so reaching full health ends the state on that
		// same Update.
		if( ownerHunter.hp == ownerHunter.hunterRecord.GetTotalHealth() )
		{
			stateStepID = STATE_STEP.STATE_STEP_END;
		}
		else if( mStateTimer > 4f)
		{
			if( ownerHunter.hunterRecord.name == "Hunter" )
			{
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.tired_hunter.ToString());
			}
			else
			{
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.tired_jeff.ToString());
			}
			mStateTimer = 0;
		}
	}

	public override void SetStateID ()
	{
		stateID = FSM_STATE.FSM_STATE_ID_TIRED;
	}
	
	public override bool Transition (CFSMMsg FSMMsg, out FSM_STATE nextStateID)
	{
		nextStateID = (FSM_STATE)FSMMsg.mInputID;

		// Leaving for FIX bypasses OnEnd, so the tired flag is cleared here; other inputs leave it
		// set.
		if( nextStateID == FSM_STATE.FSM_STATE_ID_FIX )
		{
			ownerHunter.SetTired(false);
		}
		
		return true;
	}
}
