/*
 * Drives an aiming marker and attack from a single touch during play. Awake letterboxes the game
 * camera to a 740x1136 aspect. While started, each Update reads the first touch, moves the target
 * position under the finger within animArea, and eases the marker toward it. On release, a ray
 * cast and then a box cast from the marker look for a Monster-tagged collider, and the player
 * attacks whatever was found. Calling EndCameraman, or never calling StartCameraman, keeps the
 * touch reset and the marker hidden.
 */
using UnityEngine;
using System.Collections;
using System;


public class AnimController : MonoBehaviour
{
	private static AnimController	s_instance;

	public tk2dCamera				ingameCamera;
	public Camera					uiCamera;
	public Transform				cachedAnimTransform;
	public Rect						animArea;
	public Transform				gamebg;

	private bool					m_isStart;
	private CustomTouchInfo			m_currentTouchInfo = new CustomTouchInfo();
	public float					m_moveSpeed = 10.0f;
	private Vector3					m_animPosition = Vector3.zero;

	private int						m_objectLayer;

	public static AnimController Instance
	{
		get
		{
			return s_instance;
		}
	}

	public CustomTouchInfo currentTouchInfo
	{
		get
		{
			return m_currentTouchInfo;
		}
	}

	public float ManualWidth = 740;
	public float ManualHeight = 1136;

	void Awake()
	{
		s_instance = this;

		float realWidth = Screen.width;
		float realHeight = Screen.height;
		
		float ViewportX = 0.0f;
		float ViewportY = 0.0f;
		float ViewportW = 1f;
		float ViewportH = 1f;
		
		// A screen narrower than 740:1136 gets bars above and below, otherwise bars at the sides.
		// For 1080x1920, ViewportH = round(1080*(1136/740)/1920*1000)/1000 = 0.864 and ViewportY =
		// 0.068.
		if((realWidth/realHeight) < (ManualWidth / ManualHeight))
		{
			ViewportH = Mathf.RoundToInt((((Screen.width*(ManualHeight/ManualWidth)) / Screen.height) * 1000)) / 1000.0f;
			ViewportY = (1 - ViewportH) / 2;
		}
		else
		{
			ViewportW = Mathf.RoundToInt((((Screen.height*(ManualWidth/ManualHeight)) / Screen.width) * 1000)) / 1000.0f;
			ViewportX = (1 - ViewportW) / 2;
		}
		
		ingameCamera.CameraSettings.rect = new Rect(ViewportX,ViewportY,ViewportW,ViewportH);
	}

	void OnDestroy()
	{
		s_instance = null;
	}

	void Start()
	{
		init();
	}

	public void init()
	{
		m_currentTouchInfo.Reset();
		cachedAnimTransform.gameObject.SetActive(false);
		m_animPosition = Vector3.zero;

		m_objectLayer		= LayerMask.NameToLayer("Object");
	}

	public void SetBackColor(Color color)
	{
		camera.backgroundColor = color;
	}

	public void StartCameraman()
	{
		// The guards make repeated Start or End calls harmless, so the position and touch are
		// reset only on a real change of state.
		if (m_isStart) return;
		m_isStart		= true;

		m_animPosition	= Vector3.zero;
	}

	public void EndCameraman()
	{
		if (!m_isStart) return;
		m_isStart		= false;

		m_currentTouchInfo.Reset();
		cachedAnimTransform.gameObject.SetActive(false);
	}

	public bool Raycast2D(Vector2 touchPosition, out RaycastHit2D hit)
	{
		Camera cam = ingameCamera.ScreenCamera;
		// Only colliders on the Object layer are considered, and a miss returns the default mEmpty
		// hit.
		int layerMask = 1 << m_objectLayer;

		if (cam != null)
		{
			Ray r = cam.ScreenPointToRay(touchPosition);
			hit = Physics2D.Raycast(r.origin, r.direction, 2.0f, layerMask);
			if (hit.collider != null)
			{
				return true;
			}
		}

		hit = mEmpty;
		return false;
	}

	public bool BoxCast(Vector2 touchPosition, out RaycastHit2D hit)
	{
		Camera cam = ingameCamera.ScreenCamera;
		int layerMask = 1 << m_objectLayer;

		if (cam != null)
		{
			Ray r = cam.ScreenPointToRay(touchPosition);
			// A 0.7x0.7 box reaching 10 units is the wider fallback when the thin 2-unit ray
			// misses.
			hit = Physics2D.BoxCast(r.origin, new Vector2(0.7f, 0.7f), 0.0f, r.direction, 10.0f, layerMask);
			if (hit.collider != null)
			{
				return true;
			}
		}

		hit = mEmpty;
		return false;
	}

	protected virtual bool _AvailableTouch(Vector2 touchPosition)
	{
		if (uiCamera == null)
		{
			return true;
		}

		Ray r = uiCamera.ScreenPointToRay(touchPosition);
		
		RaycastHit hit;
		// -1 has every bit set, so subtracting the Object bit gives a mask of all layers except
		// Object. Any other collider within 1 unit of the UI camera then blocks the touch.
		int layerMask   = -1 - (1 << LayerMask.NameToLayer("Object"));
		if (Physics.Raycast(r, out hit, 1.0f, layerMask))
		{
			return false;
		}

		if (Physics2D.Raycast(r.origin, r.direction, 1.0f, layerMask))
		{
			return false;
		}
		
		return true;
	}

	private void _CheckMultiInput()
	{
		if (Input.touchCount > 0)
		{
			// Only the first touch in the array is examined, so a second finger can neither start
			// nor continue tracking.
			var touch = Input.touches[0];
			if (m_currentTouchInfo.fingerId == touch.fingerId)
			{
				m_currentTouchInfo.Set(touch);
			}
			else if (!m_currentTouchInfo.visited)
			{
				// new
				if (touch.phase == TouchPhase.Began && _AvailableTouch(touch.position))
				{
					m_currentTouchInfo.Set(touch);
				}
			}
		}
	}

	private void _CheckInput_UnityEditor ()
	{
		var buttonState = Input.GetMouseButton(0);
		var mousePosition = (Vector2)Input.mousePosition;

		if (!m_currentTouchInfo.visited)
		{
			if (buttonState && _AvailableTouch(mousePosition))
			{
				m_currentTouchInfo.DebugSet(TouchPhase.Began, mousePosition);
			}
		}
		else
		{
			m_currentTouchInfo.DebugSet(buttonState ? TouchPhase.Moved : TouchPhase.Ended, mousePosition);
		}
	}

	private void _ComputeInput()
	{
		if (!m_currentTouchInfo.visited) return;

		if (m_currentTouchInfo.phase == TouchPhase.Ended || m_currentTouchInfo.phase == TouchPhase.Canceled)
		{
			if (ObjectManager.Instance.isEnableAnimController())
			{
				RaycastHit2D hit;
				MonsterObject target = null;
				Vector3 hitPoint = Vector3.zero;
				// The cast starts from the marker's position converted back to screen space, not
				// from the raw finger position.
				if (Raycast2D(ingameCamera.camera.WorldToScreenPoint(m_animPosition), out hit) || 
					BoxCast(ingameCamera.camera.WorldToScreenPoint(m_animPosition), out hit))
				{
					if (hit.collider.tag == "Monster")
					{
						target = hit.collider.gameObject.GetComponentInParent<MonsterObject>();
						hitPoint = hit.point;
					}
				}
				
				// Attack is called even when nothing was hit, with a null target and a zero hit
				// point.
				ObjectManager.Instance.player.Attack(target, hitPoint);
				
				if (cachedAnimTransform.gameObject.activeSelf)
				{
					cachedAnimTransform.gameObject.SetActive(false);
				}
			}
			
			// The touch is reset even when the anim controller is disabled, so a released press is
			// never processed twice.
			m_currentTouchInfo.Reset();
		}
		else
		{
			if(!cachedAnimTransform.gameObject.activeSelf && ObjectManager.Instance.isEnableAnimController())
			{
				cachedAnimTransform.gameObject.SetActive(true);
				ObjectManager.Instance.player.Ready();
			}
			else if (cachedAnimTransform.gameObject.activeSelf && !ObjectManager.Instance.isEnableAnimController())
			{
				cachedAnimTransform.gameObject.SetActive(false);
			}
			
			// The marker sits 1 unit above the finger, and the offset is added before clamping so
			// it stays inside animArea. z is kept from the marker so only x and y change.
			m_animPosition = ingameCamera.camera.ScreenToWorldPoint(m_currentTouchInfo.endPos);			
			m_animPosition.x = Mathf.Clamp(m_animPosition.x, animArea.xMin, animArea.xMax);
			m_animPosition.y = Mathf.Clamp(m_animPosition.y + 1.0f, animArea.yMin, animArea.yMax);
			m_animPosition.z = cachedAnimTransform.position.z;
			
			// On the first frame the marker jumps straight to the finger. Later frames ease toward
			// it in _UpdateAnimPosition.
			if (m_currentTouchInfo.phase == TouchPhase.Began)
			{
				cachedAnimTransform.position = m_animPosition;
			}
		}
	}

	void Update()
	{
		if (m_isStart)
		{
			_CheckMultiInput();

			_ComputeInput();
			
			_UpdateAnimPosition();
		}
		else
		{
			// While not started, the touch is reset and the marker hidden every frame, so nothing
			// carries over into StartCameraman.
			m_currentTouchInfo.Reset();
			cachedAnimTransform.gameObject.SetActive(false);
		}
	}

	private void _UpdateAnimPosition()
	{
		if (m_animPosition != cachedAnimTransform.position)
		{
			float dist = Vector3.Distance(m_animPosition, cachedAnimTransform.position);
			
			if (Mathf.Abs(dist) > 0.001f)
			{
				// Each frame covers m_moveSpeed*deltaTime of the remaining gap, about 10*0.016 =
				// 16%, and snaps once within 0.001.
				cachedAnimTransform.position = Vector3.Lerp(cachedAnimTransform.position, m_animPosition, m_moveSpeed * Time.deltaTime);
			}
			else
			{
				cachedAnimTransform.position = m_animPosition;
			}
		}
	}

	public IEnumerator PlayShotSound()
	{
		yield return new WaitForSeconds(0.1f);
		yield return new WaitForSeconds(0.3f);
	}

	private RaycastHit2D mEmpty = new RaycastHit2D();
}
