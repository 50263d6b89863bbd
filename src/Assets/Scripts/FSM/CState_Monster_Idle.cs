/// <summary>
/// Drives a monster's idle phase. OnEnter plays an optional start animation followed by the looping
/// idle, and stretches the state time to cover both. OnUpdate ends the step when the monster dies,
/// when the state time runs out, or when the boss context no longer applies. OnEnd then sends DIE
/// or ATTACK, or sends MOVE either at once or after the optional idle_end animation finishes,
/// through a Spine End handler.
/// </summary>
public class CState_Monster_Idle : CState_Monster_base {
    private bool isEnd;

    public CState_Monster_Idle() {
    }

    public override void OnEnd() {
        if(ownerMonster.isDie) {
            CFSM.SendFSMMessage(ownerMonster, FSM_INPUT.FSM_INPUT_ID_DIE);
        } else if(ownerMonster.isBoss) {
            if(ownerMonster.isStartBossTime) {
                CFSM.SendFSMMessage(ownerMonster, FSM_INPUT.FSM_INPUT_ID_ATTACK);
            } else if(ownerMonster.AvailableAnimationName("idle_end")) {
                // isEnd stops repeated OnEnd calls from restarting idle_end. MOVE is sent later
                // from trackEntry_End.
                if(!isEnd) {

                    Spine.TrackEntry trackEntry = ownerMonster.PlayAnimation("idle_end", false);
                    
                    if(trackEntry != null) {
                        isEnd = true;
                        trackEntry.End += trackEntry_End;
                    } else {
                        CFSM.SendFSMMessage(ownerMonster, FSM_INPUT.FSM_INPUT_ID_MOVE);
                    }
                }
            } else {
                CFSM.SendFSMMessage(ownerMonster, FSM_INPUT.FSM_INPUT_ID_MOVE);
            }
        } else if(ownerMonster.AvailableAnimationName("idle_end")) {
            if(!isEnd) {

                Spine.TrackEntry trackEntry = ownerMonster.PlayAnimation("idle_end", false);
                if(trackEntry != null) {
                    isEnd = true;
                    trackEntry.End += trackEntry_End;
                } else {
                    CFSM.SendFSMMessage(ownerMonster, FSM_INPUT.FSM_INPUT_ID_MOVE);
                }
            }
        } else {
            CFSM.SendFSMMessage(ownerMonster, FSM_INPUT.FSM_INPUT_ID_MOVE);
        }
    }
    /// <summary>
    /// Sends MOVE when idle_end finishes, then unsubscribes from that track's current entry.
    /// </summary>
    private void trackEntry_End(Spine.AnimationState state, int trackIndex) {
        CFSM.SendFSMMessage(ownerMonster, FSM_INPUT.FSM_INPUT_ID_MOVE);
        state.GetCurrent(trackIndex).End -= trackEntry_End;
    }
    public override void OnEnter() {
        isEnd = false;
        mStateTimer = 0;
        // The message's total time is a minimum. A 1 s message with idle_start 0.5 s and idle 1 s
        // gives 1.5 s, while a 2 s message stays at 2 s.
        mStateTime = ownerFSM.ownerObject.currentFSMMsg.mStateTotalTime;

        var totalTime = 0f;

        if(ownerMonster.AvailableAnimationName("idle")) {
            if(ownerMonster.AvailableAnimationName("idle_start")) {
                Spine.TrackEntry trackEntry = ownerMonster.PlayAnimation("idle_start", false);
                totalTime += trackEntry.endTime;

                trackEntry = ownerMonster.PlayAnimationQueued("idle", true);
                totalTime += trackEntry.endTime;
            } else {
                Spine.TrackEntry trackEntry = ownerMonster.PlayAnimation("idle", true);
                totalTime += trackEntry.endTime;
            }

            mStateTime = UnityEngine.Mathf.Max(mStateTime, totalTime);
            stateStepID = STATE_STEP.STATE_STEP_UPDATE;

        } else {
            // Without an idle animation the step is never set to update, and the monster is sent
            // straight to MOVE.
            CFSM.SendFSMMessage(ownerMonster, FSM_INPUT.FSM_INPUT_ID_MOVE);
        }

    }

    public override void OnUpdate() {
        if(ownerMonster.isBoss) {
            if(!ownerMonster.isStartBossTime || ownerMonster.isDie || mStateTimer >= mStateTime) {
                SetStateStep(STATE_STEP.STATE_STEP_END);
            }
        } else {
            // A normal monster stops idling when StageManager's boss evaluates false.
            if(!SA_Singleton<StageManager>.Instance.boss || ownerMonster.isDie || mStateTimer >= mStateTime) {
                SetStateStep(STATE_STEP.STATE_STEP_END);
            }
        }


    }

    public override void SetStateID() {
        stateID = FSM_STATE.FSM_STATE_ID_IDLE;
    }

    public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nextStateID) {
        nextStateID = (FSM_STATE)FSMMsg.mInputID;

        // Refuses to enter idle if the monster has no idle animation.
        if(nextStateID == FSM_STATE.FSM_STATE_ID_IDLE && !ownerMonster.AvailableAnimationName("idle")) {
            return false;
        }


        return true;
    }





}
