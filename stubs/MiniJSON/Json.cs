// Stands in for MiniJSON's Json class: Deserialize to Dictionary<string,object>/List<object>/long/double/string/bool/null, through Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// JSON text to plain .NET values, the way MiniJSON hands them out.
/// </summary>
public static class Json
{
    /// <summary>Null for null or malformed text.</summary>
    public static object Deserialize(string json)
    {
        JToken token = Parse(json);
        return token == null ? null : Convert(token);
    }

    internal static JToken Parse(string json)
    {
        if (json == null) return null;
        try
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                return JToken.Load(reader);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>A number token as double (integers too large for long included).</summary>
    internal static double ToDouble(JToken token)
    {
        object v = ((JValue)token).Value;
        return v is System.Numerics.BigInteger ? (double)(System.Numerics.BigInteger)v : System.Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture);
    }

    private static object Convert(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = Convert(p.Value);
                return dict;
            case JTokenType.Array:
                List<object> list = new List<object>();
                foreach (JToken t in (JArray)token) list.Add(Convert(t));
                return list;
            case JTokenType.Integer:
                object v = ((JValue)token).Value;
                // An integer too large for long comes out as a double in this stub, unlike
                // MiniJSON, which reads a number with no decimal point through long.TryParse and
                // so returns 0 for it.
                return v is long ? v : ToDouble(token);
            case JTokenType.Float: return ToDouble(token);
            case JTokenType.String: return token.Value<string>();
            case JTokenType.Boolean: return token.Value<bool>();
            default: return null;
        }
    }
}
