/// <summary>
/// Monster machine of four states; it starts at FSM_STATE_ID_MOVE, and Reset clears queued inputs
/// and re-enters that state at its ENTER step.
/// </summary>
public class CFSM_Monster : CFSM
{
	public override void SetupState()
	{
		currStateID = FSM_STATE.FSM_STATE_ID_MOVE;		
		
		AddState(new CState_Monster_Idle());
		AddState(new CState_Monster_Attack());
		AddState(new CState_Monster_Die());
		AddState(new CState_Monster_Walk());

		currState = GetState(currStateID);
	}
		
	public override void Reset ()
	{
		base.Reset ();
		currStateID = FSM_STATE.FSM_STATE_ID_MOVE;		
		currState = GetState(currStateID);
		currState.SetStateStep(STATE_STEP.STATE_STEP_ENTER);
	}
}
