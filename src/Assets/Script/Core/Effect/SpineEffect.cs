/*
 * Plays one Spine animation on show. For non-looping animations, it hides itself one frame after
 * the animation's End event, firing the stored callback first. An optional legacy Animation can
 * play alongside, and MoveAnimationEnd also hides the effect.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Spine动画效果
/// </summary>
public class SpineEffect : EffectObject
{
	public string animationName = "animation";

	private SkeletonAnimation skeletonAnimation;
	public bool isLoop = false;
	public Animation moveAnimation;

	private void Awake()
	{
		skeletonAnimation = GetComponent<SkeletonAnimation>();
		if(skeletonAnimation == null)
		{
			skeletonAnimation = gameObject.AddComponent<SkeletonAnimation>();
		}
	}

	public override void ShowObject(object param = null, endEventListner eventTrigger = null)
	{
		base.ShowObject(param, eventTrigger);
		// A string param overrides animationName for this play only.
		if(param != null && param is string)
			skeletonAnimation.state.SetAnimation(0, (string)param, isLoop);
		else
			skeletonAnimation.state.SetAnimation(0, animationName, isLoop);

		if(moveAnimation != null)
		{
			// animationName also serves as the format string here: with "move{0}" and a drawn
			// index of 2, the clip "move2" plays.
			moveAnimation.Play(string.Format(animationName, Util.Rand(0, moveAnimation.GetClipCount() - 1))); 
		}
		if(!isLoop) skeletonAnimation.state.End += state_End;
	}

	private void state_End(Spine.AnimationState state, int trackIndex)
	{
		// Unsubscribes first so that one show runs this handler once.
		skeletonAnimation.state.End -= state_End;
		if(!m_isShow) return;

		if(m_eventTrigger != null) { m_eventTrigger(); m_eventTrigger = null; }

		StartCoroutine(delayHideObject());
	}
	
	IEnumerator delayHideObject()
	{
		// Waits one frame after the End event before hiding.
		yield return null;
		HideObject();
	}

	public override void HideObject()
	{
		if(!m_isShow) return;
		base.HideObject();
		skeletonAnimation.state.ClearTracks();
	}

	public void MoveAnimationEnd()
	{
		HideObject();
	}
}
