// Stands in for the older MiniJSON class: jsonDecode to Hashtable/ArrayList/double/string/bool/null, through Newtonsoft.Json.
using System.Collections;
using Newtonsoft.Json.Linq;

/// <summary>
/// JSON text to non-generic collections (objects as Hashtable, arrays as ArrayList, every number as double).
/// </summary>
public class MiniJSON
{
    /// <summary>Null for null or malformed text.</summary>
    public static object jsonDecode(string json)
    {
        JToken token = Json.Parse(json);
        return token == null ? null : Convert(token);
    }

    private static object Convert(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                Hashtable table = new Hashtable();
                foreach (JProperty p in ((JObject)token).Properties()) table[p.Name] = Convert(p.Value);
                return table;
            case JTokenType.Array:
                ArrayList list = new ArrayList();
                foreach (JToken t in (JArray)token) list.Add(Convert(t));
                return list;
            case JTokenType.Integer:
            case JTokenType.Float: return Json.ToDouble(token);
            case JTokenType.String: return token.Value<string>();
            case JTokenType.Boolean: return token.Value<bool>();
            default: return null;
        }
    }
}
