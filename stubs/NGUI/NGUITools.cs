// Stand-in for NGUI (UI library, plain stand-in): NGUITools helpers and RealTime (time unaffected by timeScale).
using UnityEngine;

public static class NGUITools
{
    // The component on the object or on its nearest parent that has one.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.gameObject.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}

public class RealTime
{
    public static float time { get { return Time.realtimeSinceStartup; } }
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
