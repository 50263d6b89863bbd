/*
 * Holds the state of one tracked touch or mouse press across frames: where and when it began, its
 * latest position, and the movement since the previous frame. Input controllers call Set or
 * DebugSet once per frame, visited marks a press that has begun and is being followed, and Reset
 * returns the record to idle after the press is used.
 */
using UnityEngine;

public class CustomTouchInfo : Nullable
{
	public int			fingerId;
	public TouchPhase	phase;
	public Vector2		startPos;
	public Vector2		endPos;
	public Vector2		deltaPos;
	public Vector2		prevPos;
	public float		startTime;
	public float		endTime;
	public bool			visited;
	public GameObject	pickObject;

	public CustomTouchInfo()    
	{
		// A fingerId of -1 and phase Canceled make a fresh record inactive until a Began touch
		// arrives.
		fingerId = -1;
		phase = TouchPhase.Canceled;
		startPos = new Vector2();
		endPos = new Vector2();
		deltaPos = new Vector2();
		prevPos = new Vector2();
		startTime = 0f;
		endTime = 0f;
		visited = false;
		pickObject = null;
	}

	public CustomTouchInfo(Vector2 position)
	{
		fingerId = 0;
		phase = TouchPhase.Began;
		startPos = position;
		endPos = position;
		deltaPos = new Vector2();
		prevPos = new Vector2();
		startTime = 0f;
		endTime = 0f;
		visited = false;
	}

	public CustomTouchInfo(Touch touch)
	{
		Set(touch);
	}

	public void Set(Touch touch)
	{
		phase = touch.phase;
		if (phase == TouchPhase.Began)
		{
			startPos	= touch.position;
			prevPos		= touch.position;
			startTime	= Time.time;

			deltaPos.Set(0f, 0f);

			visited = true;
		}
		else if (visited)
		{
			// deltaPos is the previous position minus the new one, so it points opposite the
			// finger's motion; moving from (100,50) to (110,50) gives (-10,0).
			deltaPos	= endPos - touch.position;
			prevPos		= endPos;
		}

		endPos = touch.position;
		endTime = Time.time;

		fingerId = touch.fingerId;
	}

	public void DebugSet(TouchPhase touchPhase, Vector2 mousePosition)
	{
		phase = touchPhase;
		if (phase == TouchPhase.Began)
		{
			startPos = mousePosition;
			startTime = Time.time;
		
			deltaPos.Set(0f, 0f);

			visited = true;
		}
		else if (visited)
		{
			deltaPos = endPos - mousePosition;
		}
		
		endPos = mousePosition;
		endTime = Time.time;
		
		// Mouse input gets a fixed finger id, since it has no real touch to copy one from.
		fingerId = 99999;
	}

	public void Reset()
	{
		fingerId = -1;
		phase = TouchPhase.Ended;
		startPos.Set(0f, 0f);
		endPos.Set(0f, 0f);
		deltaPos.Set(0f, 0f);

		startTime = 0f;
		endTime = 0f;

		pickObject = null;
		visited = false;
	}

	public bool Active
	{
		get
		{
			return	phase == TouchPhase.Began		    ||
					phase == TouchPhase.Moved	        ||
                    phase == TouchPhase.Stationary;
		}
	}
}
