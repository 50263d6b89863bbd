// The game's own in-out easing helper; t runs 0..1.
public enum EasingType {
	Cubic,
}

public class Easing {
	public static float EaseInOut(double t, EasingType type) {
		// Cubic (the only type)
		if (t < 0.5) {
			return (float)(4 * t * t * t);
		}
		// Mirrored cubic: t 0.75 gives f 0.5, result 0.9375. Both halves meet at 0.5.
		double f = -2 * t + 2;
		return (float)(1 - f * f * f / 2);
	}
}
