// The game's own sine easing helper; t runs 0..1.
using System;

public class Ease {
	/// <summary>
	/// Both run from 0 to 1 as t goes from 0 to 1.
	/// </summary>
	public static float sineIn(float t) {
		return 1f - (float)Math.Cos(t * Math.PI / 2);
	}

	public static float sineOut(float t) {
		return (float)Math.Sin(t * Math.PI / 2);
	}
}
