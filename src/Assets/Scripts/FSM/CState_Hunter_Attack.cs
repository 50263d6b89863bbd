/*
 * Plays the hunter's one-shot fire animation with its weapon sound, waits for the animation to
 * end, then queues the next input.
 */
using UnityEngine;
using Spine;

public class CState_Hunter_Attack : CState_Hunter_Base
{
	public CState_Hunter_Attack ()
	{
	}

	public override void OnEnd ()
	{
		// While fixed, no input is sent, so the state stays at END and OnEnd repeats each frame.
		if( ownerHunter.isFixed == false )
		{
			if( ownerHunter.isTired == true )
			{
				CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_TIRED, 0f, null);
			}
			else
			{
				CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f, null);
			}
		}
	}

	public override void OnEnter ()
	{
		TrackEntry trackEntry = ownerHunter.PlayAnimation("fire", false);
		if( ownerHunter.hunterRecord.GetEquipWeapon().attackSound != string.Empty )
		{
			SoundManager.instance.PlayUISound(SoundManager.SoundType.weapon, ownerHunter.hunterRecord.GetEquipWeapon().attackSound);
		}
		// Without a track entry no End callback will come, so the state ends at once.
		if (trackEntry != null) {
			trackEntry.End += trackEntry_End;
			
			stateStepID = STATE_STEP.STATE_STEP_UPDATE;
		} else {
			stateStepID = STATE_STEP.STATE_STEP_END;
		}
	}

	void trackEntry_End (Spine.AnimationState state, int trackIndex)
	{
		stateStepID = STATE_STEP.STATE_STEP_END;
		// Unsubscribes from the entry now current on that track.
		state.GetCurrent(trackIndex).End -= trackEntry_End;
	}

	public override void OnUpdate()
	{
		
	}

	public override void SetStateID ()
	{
		stateID = FSM_STATE.FSM_STATE_ID_ATTACK;
	}

	public override bool Transition (CFSMMsg FSMMsg, out FSM_STATE nextStateID)
	{
		// Input IDs map to state IDs by numeric value; every input but READY is accepted.
		nextStateID = (FSM_STATE)FSMMsg.mInputID;

		if( nextStateID == FSM_STATE.FSM_STATE_ID_READY )
		{
			return false;
		}
		
		return true;
	}
}
