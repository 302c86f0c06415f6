using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using ElneRo;
using Newtonsoft.Json.Linq;

/// <summary>
/// Reads the master tables from the downloaded master data files (kept in ObscuredPrefs under
/// their file names), each file a JSON object of table name -> table. A table is read once and
/// kept until ResetMasterData frees it.
/// </summary>
public class MasterDataManager : MonoBehaviourSingleton<MasterDataManager>
{
	private static readonly string[] MASTER_FILES =
	{
		CONST.MASTER_DATA_SOMETIMES,
		CONST.MASTER_DATA_MONTH,
		CONST.MASTER_DATA_DAILY,
		CONST.MASTER_DATA_IDLE,
		CONST.MASTER_DATA_CHAR,
		CONST.MASTER_DATA_SELDOM
	};

	/// <summary>
	/// Each table read, with the part of the parsed file it was read from.
	/// </summary>
	private Dictionary<ENUM.MasterData, KeyValuePair<JToken, object>> m_Tables = new Dictionary<ENUM.MasterData, KeyValuePair<JToken, object>>();

	private Dictionary<string, string> m_FileTexts = new Dictionary<string, string>();

	private Dictionary<string, JObject> m_FileObjects = new Dictionary<string, JObject>();

	/// <summary>
	/// The table named key as T, or default(T) when no master file holds it. key is added to
	/// resetList (when given) so the caller can free it later. A table whose file was downloaded
	/// again since it was read is read again.
	/// </summary>
	public T GetMaster_Data<T>(ENUM.MasterData key, List<ENUM.MasterData> resetList = null)
	{
		JToken token = FindTable(key.ToString());
		if (token == null)
		{
			return default(T);
		}
		KeyValuePair<JToken, object> table;
		if (!m_Tables.TryGetValue(key, out table) || table.Key != token)
		{
			table = new KeyValuePair<JToken, object>(token, token.ToObject<T>());
			m_Tables[key] = table;
		}

		if (resetList != null && !resetList.Contains(key))
		{
			resetList.Add(key);
		}
		return (T)table.Value;
	}

	/// <summary>
	/// Frees the listed tables; the next GetMaster_Data reads them again.
	/// </summary>
	public void ResetMasterData(List<ENUM.MasterData> list)
	{
		if (list == null)
		{
			return;
		}
		foreach (ENUM.MasterData key in list)
		{
			m_Tables.Remove(key);
		}
		list.Clear();
	}

	private JToken FindTable(string tableName)
	{
		foreach (string fileName in MASTER_FILES)
		{
			JObject file = LoadFile(fileName);
			JToken token;
			if (file != null && file.TryGetValue(tableName, out token))
			{
				return token;
			}
		}
		return null;
	}

	/// <summary>
	/// The parsed file, parsed again only when its stored text changed (a new download).
	/// </summary>
	private JObject LoadFile(string fileName)
	{
		string text = ObscuredPrefs.GetString(fileName, string.Empty);
		if (!text.StringCheck())
		{
			return null;
		}
		string oldText;
		if (!m_FileTexts.TryGetValue(fileName, out oldText) || oldText != text)
		{
			m_FileTexts[fileName] = text;
			m_FileObjects[fileName] = JObject.Parse(text);
		}
		return m_FileObjects[fileName];
	}
}
