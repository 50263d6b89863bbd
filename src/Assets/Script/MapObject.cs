// The game's own map component: sits on each Map/stage_{n} prefab and
// gives the sky colour StageManager paints behind it.
using UnityEngine;

public class MapObject : MonoBehaviour
{
	/// <summary>
	/// Set on each stage prefab; left unset it is transparent black.
	/// </summary>
	public Color skyColor;
}
