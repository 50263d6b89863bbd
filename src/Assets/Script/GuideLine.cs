/*
 * Holds a guide point list and a boss time defaulting to 30.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuideLine : MonoBehaviour
{
	public List<GuidePoint>	guidePoints = new List<GuidePoint>();
	public float			bossTime	= 30.0f;
}
