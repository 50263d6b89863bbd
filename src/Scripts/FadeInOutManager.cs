/*
 * Fades a GameObject's alpha up to 1 and then back down to 0 through TweenAlpha. Each leg lasts
 * fadeTime seconds and can run its own callback when it ends. The static FadeInOutTarget runs the
 * sequence as a coroutine on a shared instance, which is found in the scene or created on demand,
 * so callers need no component of their own.
 */
using UnityEngine;
using System.Collections;

public class FadeInOutManager : MonoBehaviour
{
    #region Singleton
    private static FadeInOutManager s_instance = null;
    public static FadeInOutManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(FadeInOutManager)) as FadeInOutManager;

                if (s_instance == null)
                {
                    s_instance = new GameObject("FadeInOutManager").AddComponent<FadeInOutManager>();
                }
            }

            return s_instance;
        }
    }
    #endregion

    private IEnumerator FadeOut(GameObject fadeTarget, float fadeTime, System.Action endAction = null)
    {
        TweenAlpha.Begin(fadeTarget, fadeTime, 0f);
        yield return new WaitForSeconds(fadeTime);
        if (endAction != null)
            endAction();
    }

    private IEnumerator FadeIn(GameObject fadeTarget, float fadeTime, System.Action endAction = null)
    {
        TweenAlpha.Begin(fadeTarget, fadeTime, 1f);
        yield return new WaitForSeconds(fadeTime);
        if (endAction != null)
            endAction();
    }

    private IEnumerator FadeInOut(GameObject fadeTarget, float fadeTime, System.Action fadeInEndAction = null, System.Action fadeOutEndAction = null)
    {
        // Yielding on each nested coroutine makes the fade-out start only after the fade-in and
        // its callback have finished, so a fadeTime of 1 takes about 2 seconds in total.
        yield return StartCoroutine(FadeIn(fadeTarget, fadeTime, fadeInEndAction));
        yield return StartCoroutine(FadeOut(fadeTarget, fadeTime, fadeOutEndAction));
    }

    public static void FadeInOutTarget(GameObject fadeTarget, float fadeTime, System.Action fadeInEndAction = null, System.Action fadeOutEndAction = null)
    {
        Instance.StartCoroutine(Instance.FadeInOut(fadeTarget, fadeTime, fadeInEndAction, fadeOutEndAction));
    }
}
