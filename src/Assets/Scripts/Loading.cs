/*
 * Shows a shared loading overlay while at least one named caller has asked for it, and removes it
 * when the last request goes away. Enable and Disable edit a static table of request names and
 * then call CheckInstance, which works out whether any request is active. It creates the overlay
 * from a resource under the current UI camera and turns off input on every UICamera. When nothing
 * is active, it either starts a shrink animation that Update plays out or destroys the overlay at
 * once, and turns input back on. The single live overlay is kept in m_instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class Loading : MonoBehaviour {
    /// <summary>
    /// Requests keyed by caller name. Entries are not counted: Enable("A") twice followed by one
    /// Disable("A") removes the request entirely.
    /// </summary>
    private static Dictionary<string, bool> m_list = new Dictionary<string, bool>();

    /// <summary>
    /// Set while the overlay is shrinking away. Update reads it, and isEnable reports false during
    /// that time.
    /// </summary>
    private bool m_hideAnim = false;
    public float m_hideAnimTime = 0.3f;
    public float m_hideAnimTimer = 0;

    private static Loading m_instance = null;
    /// <summary>
    /// True only while an overlay exists and is not shrinking away.
    /// </summary>
    public static bool isEnable {
        get {
            return m_instance != null && !m_instance.m_hideAnim;
        }
    }

    private Transform m_transform;

    public SkeletonAnimation body;

    private static void CheckInstance() {
        bool isEnable = false;
        // The overlay is wanted if any entry holds true. An empty table means it is hidden.
        if(m_list.Count > 0) {
            foreach(KeyValuePair<string, bool> pair in m_list) {
                if(pair.Value) {
                    isEnable = true;
                    break;
                }
            }
        }

        if(isEnable) {
            if(m_instance == null) {
                if(UICamera.currentCamera != null) {
                    // Builds one overlay from the resource and parents it to the current UI camera
                    // at local origin, so it follows that camera's space.
                    m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>("UI/Loading/Loading")) as GameObject).GetComponent<Loading>();
                    m_instance.transform.parent = UICamera.currentCamera.transform;
                    m_instance.transform.localPosition = Vector3.zero;
                } else {
                    Transform parent = null;

                    m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>("UI/Loading/Loading")) as GameObject).GetComponent<Loading>();
                    if(parent != null) {
                        m_instance.transform.parent = parent;
                        m_instance.transform.localPosition = Vector3.zero;
                    }
                }
            }
            // Blocks keyboard, mouse, controller and touch on all UI cameras while the overlay is
            // up.
            foreach(UICamera camera in UICamera.list) {
                if(camera != null) {
                    camera.useKeyboard = false;
                    camera.useMouse = false;
                    camera.useController = false;
                    camera.useTouch = false;
                }
            }

            // Also runs when an overlay already exists, so a new Enable during a shrink clears
            // m_hideAnim, resets the scale to one and cancels the hide.
            m_instance.init();
        } else if(m_instance != null) {
            // An active overlay is animated out by Update. An inactive one would never run Update,
            // so it is destroyed straight away.
            if(m_instance.gameObject.activeSelf) {
                m_instance.m_hideAnim = true;
            } else {
                GameObject.Destroy(m_instance.gameObject);
                m_instance = null;
            }
            // Turns input back on once no request remains.
            foreach(UICamera camera in UICamera.list) {
                if(camera != null) {
                    camera.useKeyboard = true;
                    camera.useMouse = false;
                    camera.useController = true;
                    camera.useTouch = true;
                }
            }
        }
    }

    public static Loading Instance {
        get {
            return m_instance;
        }
    }

    /// <summary>
    /// Drops the caller's request. Unknown names are ignored, and the overlay is re-evaluated
    /// either way.
    /// </summary>
    public static void Disable(string name) {
        if(m_list.ContainsKey(name)) {
            m_list.Remove(name);
        }
        CheckInstance();
    }

    /// <summary>
    /// Adds or re-arms the caller's request and re-evaluates the overlay, which may create it.
    /// </summary>
    public static void Enable(string name) {
        if(m_list.ContainsKey(name)) {
            m_list[name] = true;
        } else {
            m_list.Add(name, true);
        }

        CheckInstance();
    }

    /// <summary>
    /// Caches the transform for Update and restores the full-size, visible, non-hiding state.
    /// </summary>
    private void init() {
        m_transform = transform;
        m_hideAnim = false;
        m_hideAnimTimer = 0;
        m_hideAnimTime = 0.3f;
        m_transform.localScale = Vector3.one;
        gameObject.SetActive(true);
    }

    private void Update() {
        if(m_hideAnim) {
            m_hideAnimTimer += Time.deltaTime;
            // Progress of the hide runs from 0 to 1. With the default 0.3 s, after 0.15 s the rate
            // is 0.5 and the scale follows the eased value of 0.5.
            float timerRate = m_hideAnimTimer / m_hideAnimTime;
            timerRate = timerRate <= 1f ? timerRate : 1f;
            m_transform.localScale = Vector3.one * Easing.EaseInOut(1 - timerRate, EasingType.Cubic);

            // The overlay is destroyed once progress reaches 0.6, which is after 0.18 s with the
            // default time, before the eased scale reaches zero.
            if(timerRate >= 0.6) {
                GameObject.Destroy(m_instance.gameObject);
                m_instance = null;
            }
        }
    }
}
