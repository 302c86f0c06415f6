using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

namespace ElneRo
{
	/// <summary>
	/// Texts by key from the translation table (JSON object key -> text): GameManager.TransData,
	/// or the downloaded Trans_Data.txt in ObscuredPrefs while TransData is empty, or the shipped copy
	/// (Resources/Trans_Data.txt beside the build) until one is downloaded. A key missing from the
	/// table shows as the key itself.
	/// </summary>
	public static class Localization
	{
		private static string m_Source;
		private static string m_Shipped;
		private static Dictionary<string, string> m_Table = new Dictionary<string, string>();

		public static string GetString(string key)
		{
			if (key == null)
			{
				return string.Empty;
			}
			string text;
			return GetTable().TryGetValue(key, out text) && text != null ? text : key;
		}

		public static string GetString(string key, params object[] args)
		{
			string text = GetString(key);
			try
			{
				return string.Format(text, args ?? new object[0]);
			}
			catch (FormatException)
			{
				return text;
			}
		}

		/// <summary>
		/// The parsed table, parsed again whenever its source text changes.
		/// </summary>
		private static Dictionary<string, string> GetTable()
		{
			string source = GameManager.HasInstance ? GameManager.Instance.TransData : null;
			if (string.IsNullOrEmpty(source))
			{
				source = ObscuredPrefs.GetString(CONST.TRANS_DATA);
			}
			if (string.IsNullOrEmpty(source))
			{
				source = m_Shipped ?? (m_Shipped = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", CONST.TRANS_DATA)));
			}
			if (!string.Equals(source, m_Source))
			{
				m_Source = source;
				m_Table = new Dictionary<string, string>();
				if (!string.IsNullOrEmpty(source))
				{
					try
					{
						m_Table = JsonConvert.DeserializeObject<Dictionary<string, string>>(source) ?? m_Table;
					}
					catch (JsonException)
					{
						UnityEngine.Debug.LogWarning("Localization: the translation table is not a JSON object");
					}
				}
			}
			return m_Table;
		}
	}
}
