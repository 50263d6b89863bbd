/*
 * Queued-input state machine: SetupState registers states by ID, inputs queue as CFSMMsg, and each
 * Update runs the queued inputs through the current state's Transition, then ticks the current
 * state, then calls Run. Entering a state calls its Init, so its next Update starts at ENTER, and
 * the message that caused the switch is stored on the owner object.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class CFSM
{
	/// <summary>
	/// Pending inputs, drained and cleared once per Update.
	/// </summary>
	List<CFSMMsg> m_List_FSMMsg = new List<CFSMMsg>();

	// 상태의 집합
	Dictionary<FSM_STATE, CState> m_Map_State = new Dictionary<FSM_STATE, CState>();

	// 현재 FSM 상태
	CState m_CurrState = null;
	public CState currState { get { return m_CurrState; } set { m_CurrState = value; } }

	FSM_STATE m_nCurrStateID;
	public FSM_STATE currStateID { get { return m_nCurrStateID; } set { m_nCurrStateID = value; } }

	TObject m_ownerObject = null;
	public TObject ownerObject { get { return m_ownerObject; } set { m_ownerObject = value; } }

	public int m_nTrolTemplateID = 10507;

	public CFSM()
	{
		Init();
	}

	public void AddFSMMsg(CFSMMsg FSMMsg)
	{
		m_List_FSMMsg.Add(FSMMsg);
	}

	public void AddState(CState state)
	{
		// Dictionary.Add throws on a duplicate stateID.
		m_Map_State.Add(state.stateID, state);
	}

	public CState GetState(FSM_STATE nStateID)
	{
		if (m_Map_State.ContainsKey(nStateID) == false) {	
			return null;
		}

		return m_Map_State[nStateID];
	}

	public void Init()
	{
		SetupState();

		foreach (KeyValuePair<FSM_STATE, CState> kvp in m_Map_State) {
			// The stateStepID setter dereferences this owner.
			kvp.Value.ownerFSM = this;
		}
	}

	// 입력 발생시 정보를 저장
	// nInputID : 입력 ID
	// param : 입력과 관련한 파라미터
	public static void SendFSMMessage(TObject tObject, FSM_INPUT nInputID, float stateTotalTime = 0f, object param = null)
	{
		if( tObject != null )
		{
			CFSMMsg msg = new CFSMMsg();
			msg.mInputID = nInputID;
			msg.m_param = param;
			msg.mStateTotalTime = stateTotalTime;

			tObject.PushFSMMsg( msg );
		}
	}

	// FSM에 추가된 메시지 처리
	void ProcessFSMMsg()
	{
		foreach (CFSMMsg msg in m_List_FSMMsg) {
			FSM_STATE nNextStateID;

			// Messages are applied in order, each against whatever state the previous one left
			// current: in attack, TIRED then IDLE ends in idle.
			bool bTransition = Transition(msg, out nNextStateID);
			if(bTransition == true) {
				CState nextState = GetState(nNextStateID);
				// An ID with no registered state is skipped, and the current state stays.
				if(nextState == null){
					continue;
				}

				currState = nextState;
				currStateID = nNextStateID;
				currState.Init();
				ownerObject.currentFSMMsg = msg;
			}
		}

		m_List_FSMMsg.Clear();
	}

	public void Release()
	{
		m_List_FSMMsg.Clear();
		m_List_FSMMsg = null;

		m_Map_State.Clear();
		m_Map_State = null;
	}

	// 상태 집합을 구성하는 함수
	public abstract void SetupState();

	public virtual void Reset()
	{
		m_List_FSMMsg.Clear();
	}

	public virtual void Run()
	{

	}

	bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		return currState.Transition(FSMMsg, out nNextStateID);
	}

	// cFSM 싸이클 처리
	public void Update()
	{
		ProcessFSMMsg();

		if (currState != null) {
			currState.Update();
		}
		Run();
	}
}
