// Stand-in for NGUI (UI library and renderer, plain stand-in): UICamera lists the enabled UI event cameras and keeps
// their input switches; the first one handles events, so each frame it becomes UICamera.currentCamera.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static List<UICamera> list = new List<UICamera>();
    public static Camera currentCamera;

    public bool useMouse = true;
    public bool useTouch = true;
    public bool useKeyboard = true;
    public bool useController = true;

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    void Update()
    {
        if (list.Count > 0 && list[0] == this) currentCamera = GetComponent<Camera>();
    }
}
