/*
 * Turns one tracked touch into a virtual analog axis and four-way swipes. Each Update, _CheckInput
 * either adopts the first newly begun touch that _AvailableTouch accepts or keeps following the
 * same finger id, then _ComputeInput runs in Update or LateUpdate. While the touch lasts,
 * per-frame deltas accumulate into axisDir, which is clamped, scaled into AxisX/AxisY and sent
 * through OnAxisMove. When the touch ends, a swipe check runs before the shared touchInfo is
 * reset.
 */
using UnityEngine;

public class AxisControllerBase : MonoBehaviour
{
	public Camera		TouchCamera;
	public bool			useLateUpdate;

	public delegate	void	AxisMoveHandler(Vector2 axisMove);
	public			event	AxisMoveHandler OnAxisMove;

	public delegate	void	SwipeHandler(Vector2 swipeDir);
	public			event	SwipeHandler OnSwipe;

	public float	SwipeCheckTime			= 0.2f;
	public float	AxisSensitivity			= 1.0f;
	public float	MaxinumAxisDistance		= 1.0f;
	public float	MinimumSwipeDistance	= 0.025f;

	public Vector2	rangeMin				= new Vector2(0.2f, 0.2f);
	public Vector2	rangeMax				= new Vector2(1.0f, 1.0f);

	/// <summary>
	/// Gets or sets the x of the axis.
	/// </summary>
	/// <value>
	/// A float between -1.0 ~ 1.0
	/// </value>
	public float	AxisX			{ get; protected set; }
	public float	AxisY			{ get; protected set; }

	protected CustomTouchInfo		touchInfo;

	/// <summary>
	/// Shrinks movement on screens smaller than 800x480: 400x480 gives min(0.5, 1.0) = 0.5, while
	/// 1600x960 is capped at 1.0.
	/// </summary>
	protected float	scaleFactor			= 1.0f;
	
	protected Vector2				axisDir				= Vector2.zero;

	[HideInInspector]
	public string debugStr = string.Empty;

	private void Awake()
	{
		_Init();
	}
	
	protected virtual void _Init()
	{
		touchInfo =
			new CustomTouchInfo();
		axisDir = Vector2.zero;

		scaleFactor = Mathf.Min(Mathf.Min((float)Screen.width / 800.0f, (float)Screen.height / 480.0f), 1.0f);
	}

	/// <summary>
	/// With useLateUpdate set, input is still read in Update but computed after every Update has
	/// run.
	/// </summary>
	protected virtual void LateUpdate()
	{
		if (useLateUpdate)
		{
			_ComputeInput();
		}
	}

	protected virtual void Update()
	{
		_CheckInput();

		if (!useLateUpdate)
		{
			_ComputeInput();
		}
	}

	private void _CheckInput_UnityEditor ()
	{
		var buttonState = Input.GetMouseButton(0);
		var mousePosition = (Vector2)Input.mousePosition;
		
		if (!touchInfo.visited)
		{
			if (buttonState && _AvailableTouch(mousePosition))
			{
				touchInfo.DebugSet(TouchPhase.Began, mousePosition);
			}
		}
		else
		{
			touchInfo.DebugSet(buttonState ? TouchPhase.Moved : TouchPhase.Ended, mousePosition);
		}
	}

	/// <summary>
	/// Only one touch is followed; once visited is set, a new touch is ignored until Reset clears
	/// it.
	/// </summary>
	private void _CheckInput()
	{
		if (!touchInfo.visited)
		{
			// new
			for (int i=0; i<Input.touchCount; i++)
			{
				if (Input.touches[i].phase == TouchPhase.Began && _AvailableTouch(Input.touches[i].position))
				{
					touchInfo.Set(Input.touches[i]);
					break;
				}
			}
		}
		else
		{
			for (int i=0; i<Input.touchCount; i++)
			{
				if (touchInfo.fingerId == Input.touches[i].fingerId)
				{
					touchInfo.Set(Input.touches[i]);
					break;
				}
			}
		}
	}
	
	protected virtual void _ComputeInput()
	{		
		if (touchInfo.visited)
		{
			// CheckSwipe must run before Reset, because Reset zeroes the start and end times and
			// positions it reads.
			if (touchInfo.phase == TouchPhase.Ended || touchInfo.phase == TouchPhase.Canceled)
			{
				CheckSwipe();

				axisDir.Set(0, 0);
				AxisX = 0;
				AxisY = 0;

				touchInfo.Reset();
			}
			else
			{
				// The axis accumulates frame deltas rather than tracking the absolute offset, so
				// holding a finger still keeps the current value.
				axisDir = Vector2.ClampMagnitude(axisDir + touchInfo.deltaPos * Time.deltaTime * AxisSensitivity * scaleFactor, MaxinumAxisDistance);
				
				// Dividing by MaxinumAxisDistance maps the clamped axis to -1..1 before the dead
				// zone is applied.
				AxisX = RangeAdjust(axisDir.x / MaxinumAxisDistance, rangeMin.x, rangeMax.x);
				AxisY = RangeAdjust(axisDir.y / MaxinumAxisDistance, rangeMin.y, rangeMax.y);

				CheckMove();
			}
		}
	}

	protected virtual bool _AvailableTouch(Vector2 touchPosition)
	{
		return	true;
	}

	protected void CheckSwipe()
	{
		if (touchInfo.endTime - touchInfo.startTime < SwipeCheckTime)
		{
			Vector2 swipeDir = AnalyzeSwipe();	
			if (swipeDir != Vector2.zero)
			{
				if (OnSwipe != null)
				{
					OnSwipe(swipeDir);
				}

				debugStr = "Swipe Input Dir swipeDir : " + swipeDir;
			}
		}
	}
	
	protected void CheckMove()
	{
		if (OnAxisMove != null)
		{
			OnAxisMove(axisDir);
		}

		debugStr = "Move AxisValue : " + axisDir;
	}

	/// <summary>
	/// Applies a dead zone and rescales with the sign kept: with min 0.2 and max 1.0, 0.6 becomes
	/// (0.6-0.2)/0.8 = 0.5, -0.1 becomes 0, and anything above 1.0 becomes ±1.
	/// </summary>
	protected float RangeAdjust(float val, float min, float max)
	{
		float range = max - min;
		float absVal = Mathf.Abs(val);

		if (absVal < min)
		{
			return 0.0f;
		}
		else if (absVal > max)
		{
			return 1.0f * GetSign(val);
		}

		return ((absVal - min) / range) * GetSign(val);
	}

	protected float GetSign(float val)
	{
		if (val < 0.0f)
		{
			return -1.0f;
		}

		return 1.0f;
	}

	protected Vector2 AnalyzeSwipe()
	{
		Vector3 startPos = TouchCamera.ScreenToWorldPoint(new Vector3(touchInfo.startPos.x, touchInfo.startPos.y, 2.0f));
		Vector3 endPos = TouchCamera.ScreenToWorldPoint(new Vector3(touchInfo.endPos.x, touchInfo.endPos.y, 2.0f));
		
		// The minimum distance is measured in world units at depth 2 from TouchCamera, but the
		// direction below uses raw screen pixels.
		if (Vector3.Distance(endPos, startPos) < MinimumSwipeDistance)
		{
			return Vector2.zero;
		}

		Vector3 dirVec = touchInfo.endPos - touchInfo.startPos;
		Vector2 retDir = Vector2.zero;

		// Picks the cardinal direction with the largest positive dot product, and ties keep the
		// earlier one. For dirVec (30,-40) the dots are up -40, down 40, left -30 and right 30, so
		// the result is (0,-1).
		float maxDot = 0.0f;
		float dot = Vector3.Dot(dirVec, Vector3.up);
		if (dot > maxDot)
		{
			maxDot = dot;
			retDir.Set(0.0f, 1.0f);
		}

		dot = Vector3.Dot(dirVec, Vector3.down);
		if (dot > maxDot)
		{
			maxDot = dot;
			retDir.Set(0.0f, -1.0f);
		}

		dot = Vector3.Dot(dirVec, Vector3.left);
		if (dot > maxDot)
		{
			maxDot = dot;
			retDir.Set(-1.0f, 0.0f);
		}

		dot = Vector3.Dot(dirVec, Vector3.right);
		if (dot > maxDot)
		{
			maxDot = dot;
			retDir.Set(1.0f, 0.0f);
		}

		return retDir;
	}
}
