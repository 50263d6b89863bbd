// Stand-in for NGUI (UI library, plain stand-in): EventDelegate wraps a parameterless callback; lists of them are
// the onClick / onFinished events of buttons and tweens.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate ed = new EventDelegate(callback);
        list.Add(ed);
        return ed;
    }

    // Runs every delegate of the list in order (delegates added while running run too).
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; ++i)
            if (list[i] != null) list[i].Execute();
    }
}
