/*
 * Idle state: loops the idle animation and recovers HP each tick; idle never ends by itself and
 * accepts every input.
 */
using UnityEngine;

public class CState_Hunter_Idle : CState_Hunter_Base
{
	int hunterMessageCnt = 0;

	public CState_Hunter_Idle ()
	{
	}

	public override void OnEnd ()
	{
	}

	public override void OnEnter ()
	{
		ownerHunter.PlayAnimation("idle", true);
		hunterMessageCnt = 0;
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
		ownerHunter.HPRecoveryForTick();
		if( ownerHunter.hunterType == HunterObject.HunterType.hunter )
		{
			// After more than ten seconds idle, a hunter-type owner posts a tip; every second tip
			// also posts an angry message, so tips 2 and 4 each bring one.
			if( mStateTimer > 10 )
			{
				messageUI.AddMessage(MessageUI.MessageType.Hunter, LangPack.Get(string.Format("hunter_tip_message_{0}", Util.Rand(1, 19))));
				hunterMessageCnt++;
				mStateTimer = 0;
				if(hunterMessageCnt % 2 == 0)
				{
					messageUI.AddMessage(MessageUI.MessageType.Jeff, LangPack.Get(string.Format("jeff_angry_message_{0}", Util.Rand(1, 7))));
				}
			}
		}
		else
		{
			// Other owner types fire at the attack target whenever one exists and the timer
			// reaches the record's attack delay, then restart the timer.
			if(SA_Singleton<ObjectManager>.Instance.GetAttackTarget() != null && mStateTimer >= ownerHunter.hunterRecord.GetAttackDelayTime() )
			{
				MonsterObject target = SA_Singleton<ObjectManager>.Instance.GetAttackTarget();
				ownerHunter.Attack(SA_Singleton<ObjectManager>.Instance.GetAttackTarget(), target.GetHitPosition());
				mStateTimer = 0;
			}
		}
	}

	public override void SetStateID ()
	{
		stateID = FSM_STATE.FSM_STATE_ID_IDLE;
	}
	
	public override bool Transition (CFSMMsg FSMMsg, out FSM_STATE nextStateID)
	{
		nextStateID = (FSM_STATE)FSMMsg.mInputID;

		return true;
	}
}
