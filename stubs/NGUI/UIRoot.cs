// Stand-in for NGUI (UI library and renderer, plain stand-in): UIRoot lists the enabled roots, keeps manualHeight
// (nothing is drawn) and broadcasts messages to every root.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public int manualHeight = 720;

    public static void Broadcast(string funcName)
    {
        for (int i = 0; i < list.Count; ++i)
            if (list[i] != null) list[i].BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
    }

    public static void Broadcast(string funcName, object param)
    {
        for (int i = 0; i < list.Count; ++i)
            if (list[i] != null) list[i].BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
    }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }
}
