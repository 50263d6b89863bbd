// The game's own guide-line point: a waypoint of a GuideLine and the speed
// a monster walks on from it.
using UnityEngine;

public class GuidePoint : MonoBehaviour
{
	/// <summary>
	/// Speed for the leg after this point. It stays 1 unless set in the editor.
	/// </summary>
	public float moveSpeed = 1f;
}
