/*
 * Same pattern as StringArrEvent, for StringParam: a parameter of another type reaches the action
 * as null.
 */
using System;

public class StringEvent : UICoreEvent
{
    protected Action<StringParam> mStringAction;

    public StringEvent(string name, Action<StringParam> action) : base(name, null)
    {
        mStringAction = action;
    }

    public override void Invoke(UICoreEventParam param)
    {
        mStringAction(param as StringParam);
    }
}
