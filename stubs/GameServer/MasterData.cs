// Stands in for the game's server: the master data it serves and reads its rules from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// The shipped data files (Master_Data_*.txt, Trans_Data.txt) of one folder: their versions for
    /// Master_Version_V2, their bytes for download and their tables, read generically.
    /// </summary>
    public class MasterData
    {
        /// <summary>File name -> content.</summary>
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, JObject> m_Parsed = new Dictionary<string, JObject>();

        public MasterData(string dataDir)
        {
            if (dataDir == null || !Directory.Exists(dataDir))
            {
                return;
            }
            foreach (string path in Directory.GetFiles(dataDir, "*.txt").OrderBy(p => p, StringComparer.Ordinal))
            {
                string name = Path.GetFileName(path);
                Files[name] = File.ReadAllBytes(path);
                if (name.StartsWith("Master_Data_", StringComparison.Ordinal))
                {
                    try
                    {
                        m_Parsed[name] = JObject.Parse(Encoding.UTF8.GetString(Files[name]));
                    }
                    catch (Newtonsoft.Json.JsonException)
                    {
                        Console.Error.WriteLine("GameServer: " + name + " is not a JSON object");
                    }
                }
            }
        }

        /// <summary>The table of that name from any master file, or null.</summary>
        public JToken Table(string name)
        {
            foreach (JObject file in m_Parsed.Values)
            {
                JToken table;
                if (file.TryGetValue(name, out table))
                {
                    return table;
                }
            }
            return null;
        }

        /// <summary>The rows of a table keyed by id (empty when the table is missing).</summary>
        public List<KeyValuePair<string, JToken>> Rows(string name)
        {
            JObject table = Table(name) as JObject;
            return table == null ? new List<KeyValuePair<string, JToken>>() : table.Properties().Select(p => new KeyValuePair<string, JToken>(p.Name, p.Value)).ToList();
        }

        public JToken Row(string table, string key)
        {
            JObject t = Table(table) as JObject;
            return t == null ? null : t[key];
        }

        /// <summary>Version key of a file: Master_Data_X.txt -> Master_Version_X, Trans_Data.txt -> trans_data.</summary>
        public static string VersionKey(string fileName)
        {
            if (fileName == "Trans_Data.txt")
            {
                return "trans_data";
            }
            return fileName.StartsWith("Master_Data_", StringComparison.Ordinal) ? "Master_Version_" + Path.GetFileNameWithoutExtension(fileName).Substring("Master_Data_".Length) : null;
        }

        public static string Hash(byte[] bytes)
        {
            return Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();
        }

        /// <summary>data_version of Master_Version_V2: one entry per file and the hash of all versions.</summary>
        public JObject DataVersion(string baseUrl)
        {
            JObject entries = new JObject();
            StringBuilder all = new StringBuilder();
            foreach (KeyValuePair<string, byte[]> file in Files)
            {
                string key = VersionKey(file.Key);
                if (key == null)
                {
                    continue;
                }
                string version = Hash(file.Value);
                all.Append(key).Append('=').Append(version).Append(';');
                entries[key] = new JObject { ["version"] = version, ["size"] = file.Value.Length, ["download_url"] = baseUrl + "master/" + file.Key };
            }
            return new JObject { ["master_version"] = Hash(Encoding.UTF8.GetBytes(all.ToString())), ["master_data"] = entries };
        }

        /// <summary>An int field of a row (or of a single-object table), or the default.</summary>
        public static int Int(JToken row, string field, int def)
        {
            JToken v = row == null || row.Type != JTokenType.Object ? null : row[field];
            if (v == null || v.Type == JTokenType.Null)
            {
                return def;
            }
            try
            {
                return v.Value<int>();
            }
            catch (Exception)
            {
                return def;
            }
        }

        public static string Str(JToken row, string field)
        {
            JToken v = row == null || row.Type != JTokenType.Object ? null : row[field];
            return v == null || v.Type == JTokenType.Null ? null : v.ToString();
        }
    }
}
