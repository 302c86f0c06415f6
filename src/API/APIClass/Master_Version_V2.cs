using System.Collections.Generic;

namespace APIClass
{
	/// <summary>
	/// Answer of Master_Version_V2: the overall master version and one entry per master data
	/// file, keyed by its version key.
	/// </summary>
	public class Master_Version_V2
	{
		public bool system_guard;
		public Data_Version data_version;

		public class Data_Version
		{
			public string master_version;
			public Dictionary<string, Master_Data> master_data;
		}

		/// <summary>
		/// One downloadable file: its version, its size in bytes and where to fetch it.
		/// </summary>
		public class Master_Data
		{
			public string version;
			public long size;
			public string download_url;
		}
	}
}
