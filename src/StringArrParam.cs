/*
 * Event parameter holding a list of strings, replaced by the constructor's argument.
 */
using System.Collections.Generic;

public class StringArrParam : UICoreEventParam
{
    public List<string> stringArrParam = new List<string>();

    public StringArrParam(List<string> values)
    {
        stringArrParam = values;
    }
}
