/*
 * A UICoreEvent that hands its parameter to the action as a StringArrParam; a parameter of any
 * other type arrives as null.
 */
using System;

public class StringArrEvent : UICoreEvent
{
    protected Action<StringArrParam> mStringArrAction;

    public StringArrEvent(string name, Action<StringArrParam> action) : base(name, null)
    {
        mStringArrAction = action;
    }

    public override void Invoke(UICoreEventParam param)
    {
        mStringArrAction(param as StringArrParam);
    }
}
