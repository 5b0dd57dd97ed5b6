using System;

/// <summary>
/// A page's handler for one event: its name and the action the event runs.
/// </summary>
public class UICoreEvent
{
    public string mName;
    protected Action mAction;

    public UICoreEvent(string name, Action action)
    {
        mName = name;
        mAction = action;
    }

    public virtual void Invoke(UICoreEventParam param)
    {
        if (mAction != null)
        {
            mAction();
        }
    }
}
