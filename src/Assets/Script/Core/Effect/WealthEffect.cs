/*
 * Shows a floating number. ShowObject hides the label, and StartWealthEffect picks an offsets
 * table, a scale and a rise height by font type and sets the value. Update then raises the label
 * and fades it in and out over moveTime before hiding it. All four offset tables hold the same ten
 * points.
 */
using UnityEngine;

/// <summary>
/// 数值飘字效果
/// </summary>
public class WealthEffect : EffectObject 
{
	/// <summary>
	/// Ten points on a grid, with columns at multiples of 7/32 and rows at 3/4, 2/4 and 1/4; the
	/// table is assigned to wealthLabel.offsets.
	/// </summary>
	public Vector2[] meetOffset = new Vector2[]
	{
		new Vector2(0, 3f/4f),
		new Vector2(7f/32f, 3f/4f),
		new Vector2(7f/32f * 2, 3f/4f),
		new Vector2(7f/32f * 3, 3f/4f),
		new Vector2(0, 2f/4f),
		new Vector2(7f/32f, 2f/4f),
		new Vector2(7f/32f * 2, 2/4f),
		new Vector2(7f/32f * 3, 2f/4f),
		new Vector2(0, 1f/4f),
		new Vector2(7f/32f, 1f/4f), 
	};
	
	public Vector2[] goldOffset = new Vector2[]
	{
		new Vector2(0, 3f/4f),
		new Vector2(7f/32f, 3f/4f),
		new Vector2(7f/32f * 2, 3f/4f),
		new Vector2(7f/32f * 3, 3f/4f),
		new Vector2(0, 2f/4f),
		new Vector2(7f/32f, 2f/4f),
		new Vector2(7f/32f * 2, 2/4f),
		new Vector2(7f/32f * 3, 2f/4f),
		new Vector2(0, 1f/4f),
		new Vector2(7f/32f, 1f/4f), 
	};
	
	public Vector2[] godstoneOffset = new Vector2[]
	{
		new Vector2(0, 3f/4f),
		new Vector2(7f/32f, 3f/4f),
		new Vector2(7f/32f * 2, 3f/4f),
		new Vector2(7f/32f * 3, 3f/4f),
		new Vector2(0, 2f/4f),
		new Vector2(7f/32f, 2f/4f),
		new Vector2(7f/32f * 2, 2/4f),
		new Vector2(7f/32f * 3, 2f/4f),
		new Vector2(0, 1f/4f),
		new Vector2(7f/32f, 1f/4f), 
	};
	
	public Vector2[] damageOffset = new Vector2[]
	{
		new Vector2(0, 3f/4f),
		new Vector2(7f/32f, 3f/4f),
		new Vector2(7f/32f * 2, 3f/4f),
		new Vector2(7f/32f * 3, 3f/4f),
		new Vector2(0, 2f/4f),
		new Vector2(7f/32f, 2f/4f),
		new Vector2(7f/32f * 2, 2/4f),
		new Vector2(7f/32f * 3, 2f/4f),
		new Vector2(0, 1f/4f),
		new Vector2(7f/32f, 1f/4f), 
	};
	
	public UINumberLabel wealthLabel;
	
	private bool isStart = false;
	
	private float moveTimer;
	
	public float moveTime = 0.4f;
	
	public float height = 1f;
	
	public override void ShowObject(object param = null, endEventListner eventTrigger = null)
	{
		base.ShowObject(param, eventTrigger);
		// Keeps the label invisible until StartWealthEffect begins the fade.
		wealthLabel.SetAlpha(0);
	}
	
	public void StartWealthEffect(int wealth, int fontType)
	{
		Vector3 scale = Vector3.one;
		switch(fontType)
		{
			case (int)MoneyType.meet: wealthLabel.offsets = meetOffset; height = 0.6f; break;
			case (int)MoneyType.gold: wealthLabel.offsets = goldOffset; height = 0.6f; break;
			case (int)MoneyType.godStone: wealthLabel.offsets = godstoneOffset; height = 0.6f; break;
			// Case 3 and unknown values leave height at its last value (1 on a fresh instance).
			// Unknown values also keep the label's current offsets and use scale 1.
			case 3: wealthLabel.offsets = damageOffset; scale *= 1.3f; break;
		}
		wealthLabel.transform.localScale = scale;
		wealthLabel.transform.localPosition = Vector3.zero;
		wealthLabel.SetValue(wealth);
		isStart = true;
		// Restarting the timer lets a pooled instance replay the rise from the bottom.
		moveTimer = 0f;
	}

	public override void HideObject()
	{
		if(!m_isShow) return;
		isStart = false;
		wealthLabel.SetAlpha(0);
		base.HideObject();
	}
	
	public void Update()
	{
		if(isStart)
		{
			moveTimer += Time.deltaTime;
			// Normalised progress: with moveTime 0.4, t reaches 1 after 0.4 s.
			float t = Mathf.Min(moveTimer / moveTime, 1);
			// Only y is animated; x keeps its current value, which StartWealthEffect zeroed.
			wealthLabel.transform.localPosition = new Vector3(wealthLabel.transform.localPosition.x, height * Ease.sineIn(t));
			// Fades in over the first 20 % of t, stays opaque until 60 % and fades out over the
			// last 40 %. With moveTime 0.4, that is 0 to 0.08 s, 0.08 to 0.24 s, then 0.24 to 0.4
			// s.
			if(t < 0.2f) wealthLabel.SetAlpha(Ease.sineIn(t / 0.2f));
			else if(t < 0.6f) wealthLabel.SetAlpha(1);
			else wealthLabel.SetAlpha(1 - Ease.sineOut((t - 0.6f) / 0.4f));
			// Reaching full progress hides the effect, which returns it through the base hide
			// path.
			if(t >= 1) HideObject();
		}
	}

}
