// Stand-in for the MiniJSON helper that comes with ShareSDK: jsonEncode writes a Hashtable (and the
// lists, numbers and strings in it) as JSON text.
using System.Collections;
using System.Globalization;
using System.Text;

public class MiniJSON
{
    public static string jsonEncode(object json)
    {
        var sb = new StringBuilder();
        Write(json, sb);
        return sb.ToString();
    }

    static void Write(object v, StringBuilder sb)
    {
        if (v == null) sb.Append("null");
        else if (v is string s) sb.Append('"').Append(s.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"');
        else if (v is bool b) sb.Append(b ? "true" : "false");
        else if (v is IDictionary d)
        {
            sb.Append('{');
            bool first = true;
            foreach (DictionaryEntry e in d) { if (!first) sb.Append(','); first = false; Write(e.Key.ToString(), sb); sb.Append(':'); Write(e.Value, sb); }
            sb.Append('}');
        }
        else if (v is IEnumerable list)
        {
            sb.Append('[');
            bool first = true;
            foreach (object e in list) { if (!first) sb.Append(','); first = false; Write(e, sb); }
            sb.Append(']');
        }
        else sb.Append(System.Convert.ToString(v, CultureInfo.InvariantCulture));
    }
}
