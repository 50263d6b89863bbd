/*
 * Plays a Spine coin-drop animation skinned for a money type and moves it along a hop-shaped path
 * each frame. It stops when a random time runs out or, for a non-looping animation, when the
 * animation ends, and then leaves through the EffectObject hide path. StartPopEffect must follow
 * ShowObject: ShowObject resets the skeleton's local position, StartPopEffect picks the skin and
 * the random speeds, and Update drives the motion while popCoin is set.
 */
using UnityEngine;
using System.Collections;

public class DropItemEffect : EffectObject {

	public string animationName = "animation";
	public SkeletonAnimation skeletonAnimation;
	public bool isLoop = false;
	public float yForce = 1;
	public float xForce = 1;

	private Vector3 m_targetPosition;
	
	public float timer = 0.0f;
	public float time = 0.0f;
	public bool popCoin = false;
	
	public override void ShowObject(object param = null, endEventListner eventTrigger = null)
	{
		base.ShowObject(param, eventTrigger);
		skeletonAnimation.transform.localPosition = Vector3.zero;
	}

	public void StartPopEffect(int wealthType)
	{
		// Any wealthType other than meet or gold gets the "godstone" skin.
		skeletonAnimation.skeleton.SetSkin(wealthType == (int)MoneyType.meet ? "meet" : (wealthType == (int)MoneyType.gold ? "gold" : "godstone"));
		skeletonAnimation.state.SetAnimation(0, animationName, isLoop);
		skeletonAnimation.timeScale = Util.RandFloat(0.8f, 1.2f);
		
		popCoin = true;
		timer = 0f;
		time = Util.RandFloat(0.42f, 0.7f);
		yForce = Util.RandFloat(0.3f, 0.5f);
		xForce = Util.RandFloat(0.5f, 1f);

		// When Util.Rand(0, 1) returns 1, the hop goes left instead of right.
		if(Util.Rand(0, 1) == 1)	xForce *= -1;

		if(!isLoop) skeletonAnimation.state.End += state_End;
	}

	private void state_End(Spine.AnimationState state, int trackIndex)
	{
		// Unsubscribes first so that one show runs this handler once; the callback is cleared
		// after it fires for the same reason.
		skeletonAnimation.state.End -= state_End;
		if(!m_isShow) return;
		
		if(m_eventTrigger != null) { m_eventTrigger(); m_eventTrigger = null; }
		
		StartCoroutine(delayHideObject());
	}

	IEnumerator delayHideObject()
	{
		yield return null;
		HideObject();
	}

	public override void HideObject()
	{
		if(!m_isShow) return;
		base.HideObject();
		skeletonAnimation.transform.localPosition = Vector3.zero;
		skeletonAnimation.state.ClearTracks();
	}

	/// <summary>
	/// Returns a height over progress i. It rises on sineOut up to 1 at i = 0.3, then falls along a
	/// bounce curve. At i = 1 the remapped value is 0 and the result is 1/64 − 7.5625·(1/22)² = 0,
	/// so the coin lands at height 0.
	/// </summary>
	float EaseJump(float i) 
	{
		if (i <= 0.3f)
		{
			return Ease.sineOut(i * 10 / 3);
		}
		else
		{
			// Ease jump is reverse ease bounce remapped to [0.3, 1]
			i = 1 - ((i - 0.3f) * 10 / 7);
			float t, d, b = 4;
			do {
				t = i;
				d = Mathf.Pow(2, b = b - 1);
			} while (t < (d - 1) / 11);
			return 1 / Mathf.Pow(4, 3 - b) - 7.5625f * Mathf.Pow((d * 3 - 2) / 22 - i, 2);
		}
	}

	void Update()
	{
		if(popCoin)
		{
			timer += Time.deltaTime;
			// Clamped at 1 so EaseJump stays in its range; with time drawn from 0.42–0.7, the hop
			// is cut off before it lands.
			timer = timer <= 1f? timer : 1f;
			skeletonAnimation.transform.localPosition = new Vector3(timer * 3 * xForce, EaseJump(timer) * 3 * yForce, 0);
			if(timer >= time)
			{
				popCoin = false;
				timer = 0f;
				HideObject();

			}
		}
	}
}
