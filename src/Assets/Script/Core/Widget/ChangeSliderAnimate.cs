// The game's own animated slider: SetValue(0..1) sets the target and the
// fill sprite's fillAmount moves toward it a little every frame.
using UnityEngine;

public class ChangeSliderAnimate : MonoBehaviour
{
	public UISprite fill;
	public float speed = 2f;		// fill per second

	private float mTarget;

	public void SetValue(float value)
	{
		mTarget = Mathf.Clamp01(value);
	}

	void Update()
	{
		float current = fill.fillAmount;
		float step = speed * Time.deltaTime;
		// Clamping to the target stops overshoot; e.g. speed 2 at 60 fps moves about 0.033 a
		// frame.
		if (current < mTarget)
			fill.fillAmount = Mathf.Min(current + step, mTarget);
		else if (current > mTarget)
			fill.fillAmount = Mathf.Max(current - step, mTarget);
	}
}
