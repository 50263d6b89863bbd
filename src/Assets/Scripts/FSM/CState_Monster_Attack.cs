/*
 * Monster attack state: plays the one-shot attack animation with its sound and strikes the wall on
 * each animation event. When the animation ends or the monster dies, it chooses the next input.
 */
using UnityEngine;
using Spine;

public class CState_Monster_Attack : CState_Monster_base
{

	public CState_Monster_Attack ()
	{
	}

	public override void OnEnd ()
	{
		if( ownerMonster.isDie == true )
		{
			CFSM.SendFSMMessage(ownerMonster, FSM_INPUT.FSM_INPUT_ID_DIE, 0f);
		}
		else
		{
			// A boss in boss time idles next, carrying attackSpeed as the message's state time;
			// other living monsters move.
			if( ownerMonster.isBoss == true)
			{
				if(ownerMonster.isStartBossTime == true)
				{
					CFSM.SendFSMMessage(ownerMonster, FSM_INPUT.FSM_INPUT_ID_IDLE, ownerMonster.monsterData.attackSpeed);
				}
				else
				{
					CFSM.SendFSMMessage(ownerMonster, FSM_INPUT.FSM_INPUT_ID_MOVE, 0f);
				}
			}
			else
			{
				CFSM.SendFSMMessage(ownerMonster, FSM_INPUT.FSM_INPUT_ID_MOVE, 0f);
			}
		}
	}

	public override void OnEnter ()
	{
		TrackEntry trackEntry = ownerMonster.PlayAnimation("attack", false);

		if( ownerMonster.monsterData.attackSound != string.Empty )
		{
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, ownerMonster.monsterData.attackSound);
		}
		// With no track entry neither callback can fire, so the state ends at once.
		if (trackEntry != null) {
			trackEntry.Event += trackEntry_Event;
			trackEntry.End += trackEntry_End;
			stateStepID = STATE_STEP.STATE_STEP_UPDATE;
		} else {
			stateStepID = STATE_STEP.STATE_STEP_END;
		}

	}
	
	/// <summary>
	/// Each Spine event on this entry plays a hit sound, shows the boss attack effect and attacks
	/// the wall.
	/// </summary>
	void trackEntry_Event (Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.hit.ToString());
		SA_Singleton<UIManager>.Instance.mainUI.screenEffect.ShowBossAttack();
		ownerMonster.Attack(SA_Singleton<ObjectManager>.Instance.wall);
	}
	
	public override void OnUpdate()
	{
		if( ownerMonster.isDie == true )
		{
			// Unlike the stateStepID setter, SetStateStep does not copy the step to the owner's
			// currentStateStep.
			SetStateStep(STATE_STEP.STATE_STEP_END);
		}
	}
	
	void trackEntry_End (Spine.AnimationState state, int trackIndex)
	{
		stateStepID = STATE_STEP.STATE_STEP_END;
		state.GetCurrent(trackIndex).End -= trackEntry_End;
	}

	public override void SetStateID ()
	{
		stateID = FSM_STATE.FSM_STATE_ID_ATTACK;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nextStateID)
	{
		nextStateID = (FSM_STATE)FSMMsg.mInputID;

		return true;
	}
}
