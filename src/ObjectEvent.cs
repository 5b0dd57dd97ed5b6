/*
 * A UICoreEvent that passes any parameter unchanged to the action given at construction; the base
 * receives a null second argument.
 */
using System;

public class ObjectEvent : UICoreEvent
{
    protected Action<UICoreEventParam> mObjectAction;

    public ObjectEvent(string name, Action<UICoreEventParam> action) : base(name, null)
    {
        mObjectAction = action;
    }

    public override void Invoke(UICoreEventParam param)
    {
        mObjectAction(param);
    }
}
