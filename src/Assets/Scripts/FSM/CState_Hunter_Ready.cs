/*
 * Ready state: plays the optional ready_start intro and then loops ready, recovers HP each tick,
 * and returns to idle once the cached animation object is inactive.
 */
using UnityEngine;
using Spine;

public class CState_Hunter_Ready : CState_Hunter_Base
{

	public CState_Hunter_Ready ()
	{
	}

	public override void OnEnd ()
	{
		CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0);
	}

	public override void OnEnter ()
	{
		// Hunters without a ready_start animation loop ready directly.
		if( ownerHunter.AvailableAnimationName("ready_start") == true)
		{
			ownerHunter.PlayAnimation("ready_start", false);
			ownerHunter.PlayAnimationQueued("ready", true);
		}
		else
		{
			ownerHunter.PlayAnimation("ready", true);
		}

		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
		ownerHunter.HPRecoveryForTick();
		if( AnimController.Instance.cachedAnimTransform.gameObject.activeSelf == false )
		{
			stateStepID = STATE_STEP.STATE_STEP_END;
		}
	}

	public override void SetStateID ()
	{
		stateID = FSM_STATE.FSM_STATE_ID_READY;
	}
	
	public override bool Transition (CFSMMsg FSMMsg, out FSM_STATE nextStateID)
	{
		// Every input is accepted and mapped to a state by numeric value.
		nextStateID = (FSM_STATE)FSMMsg.mInputID;
		
		return true;
	}
}
