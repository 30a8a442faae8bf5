// Stand-in for NGUI's EventDelegate (NGUI is not available here): a callback kept in an event list.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public void Execute()
    {
        if (mCallback != null) mCallback();
    }

    // Adds the callback to the list unless it is already there; returns its entry.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != null && list[i].mCallback == callback) return list[i];
        }
        EventDelegate ed = new EventDelegate(callback);
        list.Add(ed);
        return ed;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != null) list[i].Execute();
        }
    }
}
