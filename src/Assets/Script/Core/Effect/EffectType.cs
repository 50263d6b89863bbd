// The game's own effect kinds. Each name is its Effect/ prefab;
// EffectObjectPool pre-loads the ones below 4, None is the "no effect" mark.
public enum EffectType
{
	captured = 0,
	lucky = 1,
	dropItem = 2,
	wealthEffect = 3,
	/// <summary>
	/// Kept last, since the pool pre-loads only the kinds numbered below this one.
	/// </summary>
	None = 4,
}
