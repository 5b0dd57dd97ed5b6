using System.Reflection;

/// <summary>
/// A value handed with a UI event; models are read field by field through it.
/// </summary>
public class UICoreEventParam
{
    public virtual object getParam(int idx)
    {
        return null;
    }

    /// <summary>
    /// Sets the public field named key from its text form.
    /// </summary>
    public void setParam(string key, string value)
    {
        FieldInfo field = GetType().GetField(key, BindingFlags.Public | BindingFlags.Instance);
        if (field == null)
        {
            return;
        }
        if (field.FieldType == typeof(string))
        {
            field.SetValue(this, value);
        }
        else
        {
            field.SetValue(this, System.Convert.ChangeType(value, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
