using System;
using Newtonsoft.Json;
using ElneRo;

/// <summary>
/// Turns answer JSON into the typed answer classes: public fields named like the JSON keys,
/// dictionaries keyed by string. Keys without a field are skipped and JSON nulls leave the
/// field's default.
/// </summary>
public class ApiGenerator : MonoBehaviourSingleton<ApiGenerator>
{
	private static readonly JsonSerializerSettings m_Settings = new JsonSerializerSettings
	{
		MissingMemberHandling = MissingMemberHandling.Ignore,
		NullValueHandling = NullValueHandling.Ignore
	};

	public object JSONPopulate<T>(string json, Type type)
	{
		return JsonConvert.DeserializeObject(json, type ?? typeof(T), m_Settings);
	}
}
