/*
 * One queued FSM input with its parameter and state duration; Init restores the defaults.
 */
using UnityEngine;

public class CFSMMsg {
	public FSM_INPUT mInputID;
	public object m_param;
	public float mStateTotalTime;

	public void Init()
	{
		mInputID = FSM_INPUT.FSM_INPUT_ID_IDLE;
		mStateTotalTime = 0f;
		m_param = null;
	}


}
