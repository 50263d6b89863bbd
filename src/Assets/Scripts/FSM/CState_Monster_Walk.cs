/// <summary>
/// Keeps a monster walking: OnEnter loops the walk animation, and each update moves the monster
/// until it dies, which ends the step. OnEnd sends a MOVE message.
/// </summary>
public class CState_Monster_Walk : CState_Monster_base {


    public CState_Monster_Walk() {
    }

    public override void OnEnd() {
        CFSM.SendFSMMessage(ownerMonster, FSM_INPUT.FSM_INPUT_ID_MOVE);
    }

    public override void OnEnter() {
        ownerMonster.PlayAnimation("walk", true);
        stateStepID = STATE_STEP.STATE_STEP_UPDATE;
    }

    public override void OnUpdate() {
        if(!ownerMonster.isDie) {
            ownerMonster.Move();
        } else {
            SetStateStep(STATE_STEP.STATE_STEP_END);
        }
    }

    public override void SetStateID() {
        stateID = FSM_STATE.FSM_STATE_ID_MOVE;
    }

    public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nextStateID) {
        nextStateID = (FSM_STATE)FSMMsg.mInputID;

        // Entering idle is refused when no idle animation exists.
        if(nextStateID == FSM_STATE.FSM_STATE_ID_IDLE && !ownerMonster.AvailableAnimationName("idle")) {
            return false;
        }


        return true;
    }





}
