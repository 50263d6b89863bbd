/*
 * Base state run as a step machine: each Update calls the current step's hook, and hooks advance
 * by setting stateStepID. The timer restarts after OnEnter and adds frame time in both update
 * steps.
 */
using UnityEngine;

public abstract class CState
{
	STATE_STEP m_nStateStepID = STATE_STEP.STATE_STEP_ENTER;

	FSM_STATE m_nStateID;
	public FSM_STATE stateID { get { return m_nStateID; } set { m_nStateID = value; } }

	

	public STATE_STEP stateStepID { 
		get { return m_nStateStepID; } 
		// Mirrors the step to the owner object; SetStateStep and Init skip this, and ownerFSM must
		// be set first.
		set 	{	m_nStateStepID = value;

					if(m_OwnerFSM.ownerObject != null)
					{
						m_OwnerFSM.ownerObject.currentStateStep = value;
					}
				}
	}

	private CFSM m_OwnerFSM;
	public CFSM ownerFSM { get { return m_OwnerFSM; } set { m_OwnerFSM = value; } }

	protected float mStateTimer;
	protected float mStateTime;


	public CState()
	{
		Init();
		SetStateID();
	}

	public void Init()
	{
		m_nStateStepID = STATE_STEP.STATE_STEP_ENTER;
	}

	public void Update()
	{
		switch(m_nStateStepID)
		{
		case STATE_STEP.STATE_STEP_ENTER:
			// OnEnter runs every frame until it changes the step; any timer value it sets is
			// overwritten below.
			OnEnter();
			mStateTimer = 0f;
			break;
		case STATE_STEP.STATE_STEP_UPDATE:

			OnUpdate();
			mStateTimer += Time.deltaTime;
			break;
		case STATE_STEP.STATE_STEP_END:
			// OnEnd repeats each frame while the step stays END.
			OnEnd();
			break;
		case STATE_STEP.STATE_STEP_ENTER2:
			OnEnter2();
			break;
		case STATE_STEP.STATE_STEP_UPDATE2:
			OnUpdate2();
			mStateTimer += Time.deltaTime;
			break;

		}
	}

	public void SetStateStep( STATE_STEP stateStep )
	{
		m_nStateStepID = stateStep;
	}

	// 상태 ID를 설정
	public abstract void SetStateID();
	
	// 이벤트에 따라서 상태 전이하는 함수
	public abstract bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID);
	
	// 상태 진입시 수행되는 함수
	public abstract void OnEnter();
	public virtual void OnEnter2()
	{
	}
	// 상태 진입후 처리되는 함수
	public abstract void OnUpdate();
	public virtual void OnUpdate2()
	{}

	// 상태 처리가 완료된 후 수행되는 함수
	public abstract void OnEnd();
}
