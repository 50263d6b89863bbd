/// <summary>
/// Hunter machine of idle, attack, tired, fix and ready states; it starts in idle, and Reset clears
/// queued inputs and re-enters idle at its ENTER step.
/// </summary>
public class CFSM_Hunter : CFSM
{
	public override void SetupState()
	{
		currStateID = FSM_STATE.FSM_STATE_ID_IDLE;		
		
		AddState(new CState_Hunter_Idle());
		AddState(new CState_Hunter_Attack());
		AddState(new CState_Hunter_Tired());
		AddState(new CState_Hunter_Fix());
		AddState(new CState_Hunter_Ready());
		
		currState = GetState(currStateID);
	}
	
	public override void Reset ()
	{
		base.Reset ();
		currStateID = FSM_STATE.FSM_STATE_ID_IDLE;		
		currState = GetState(currStateID);
		currState.SetStateStep(STATE_STEP.STATE_STEP_ENTER);
	}
}
