using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using ElneRo;

/// <summary>
/// Client of the game server. Each request method POSTs JSON to the base URL plus the method
/// name, keeps the parsed answer for its Get method (the live object, edited in place by the
/// screens) and then calls back with the caller's userData. Calls made between SetStart and
/// Execute travel together in one Batch request.
/// </summary>
public class GameAPI : MonoBehaviourSingleton<GameAPI>
{
	/// <summary>
	/// On success errorCode is 0; on failure it is the server's error_code or one of the ERROR_
	/// codes below. Check isSuccess rather than errorCode, because a lost connection is also
	/// reported as 0.
	/// </summary>
	public delegate void OnCallback(bool isSuccess, int errorCode, object userData);
	public delegate void OnNotificationCallback(string json);
	public delegate void OnErrorCallback(int errorCode, UnityAction action, object userData);

	/// <summary>
	/// Secrets of the local save file (GameManager hashes them into the AES key and IV).
	/// </summary>
	public static readonly string KEY = "YOUR_SAVEDATA_KEY";
	public static readonly string IV = "YOUR_SAVEDATA_IV";

	public readonly string PUBLICKEY = "YOUR_STORE_PUBLIC_KEY";

	/// <summary>
	/// Receives the JSON of every answer (pushes ride on the answers).
	/// </summary>
	public OnNotificationCallback onNotification;

	/// <summary>
	/// Receives the failures of the calls that asked for it. The action is the caller's follow-up
	/// (none here: the callback has already heard of the failure); the RetryApi dialog re-sends the
	/// request through PanelManager.SetRetryAction.
	/// </summary>
	public OnErrorCallback onError;

	/// <summary>
	/// Codes used when no usable answer arrived. A nonzero error_code from the server is passed on
	/// unchanged alongside these.
	/// </summary>
	private const int ERROR_NO_NETWORK = 0;
	private const int ERROR_HTTP = 100;
	private const int ERROR_TIMEOUT = 110;
	private const int ERROR_BUSY = 120;
	private const int ERROR_BAD_DATA = 130;

	private const string BATCH_METHOD = "Batch";
	private const string SERVER_LIST_METHOD = "Server_List";
	private const string SERVER_URL_ENV = "GAME_SERVER_URL";

	/// <summary>
	/// One request as it was called; kept so that it can be sent again.
	/// </summary>
	private class Call
	{
		public string method;
		public Dictionary<string, object> parameters;
		public Type resultType;
		public Action<object> keep;
		public OnCallback callback;
		public bool showError;
		public object userData;
	}

	private IBuildVersion m_BuildVersion = new TWBuildVersion();
	private string m_URL;
	/// <summary>
	/// Sent as empty strings in every request body until the Set methods fill them.
	/// </summary>
	private string m_PlatformID = string.Empty;
	private string m_Token = string.Empty;
	private string m_Session = string.Empty;
	private int m_ABVersion;
	/// <summary>
	/// Number of posts in flight. A batch counts as one post however many calls it carries.
	/// </summary>
	private int m_QueryCount;
	private bool m_IsBatching;
	private List<Call> m_BatchCalls = new List<Call>();
	/// <summary>
	/// One answer per method name. Each success replaces the last, and a Get method gives null
	/// until its first success.
	/// </summary>
	private Dictionary<string, object> m_Results = new Dictionary<string, object>();

	public bool IsQuerying
	{
		get { return m_QueryCount > 0; }
	}

	public string PlatformID
	{
		get { return m_PlatformID; }
	}

	public int ABVersion
	{
		get { return m_ABVersion; }
	}

	#region settings

	/// <summary>
	/// Drops the pending calls, the session and the chosen server before a restart. The answers
	/// stay until asked again: GameManager reads the server time and the player every frame.
	/// </summary>
	public void Clear()
	{
		// Calls queued since SetStart are dropped without callbacks. Posts already in flight still
		// finish and call back.
		m_BatchCalls.Clear();
		m_IsBatching = false;
		m_Session = string.Empty;
		// With no URL, every request goes to the server-list address until SetURL runs again.
		m_URL = null;
	}

	public void SetURL(string apiUrl)
	{
		// The slash lets the method name be appended directly: a base of "a/b" becomes "a/b/", so
		// Login is posted to "a/b/Login". Null or empty gives "", which falls back to the server
		// list.
		m_URL = WithSlash(apiUrl);
	}

	public void SetPlatformID(string uid)
	{
		m_PlatformID = uid;
	}

	public void SetToken(string token)
	{
		m_Token = token;
	}

	public void SetSession(string session)
	{
		m_Session = session;
	}

	public void SetMasterVersion(string version)
	{
	}

	public void SetAssetBundleVersion(int version)
	{
		m_ABVersion = version;
	}

	/// <summary>
	/// The server list lives on the build region's first domain, unless GAME_SERVER_URL names
	/// another address.
	/// </summary>
	private string ServerListURL
	{
		get
		{
			// Read on every request, so a change to the variable takes effect on the next call.
			string url = Environment.GetEnvironmentVariable(SERVER_URL_ENV);
			if (string.IsNullOrEmpty(url))
			{
				url = GetServerDomain().SERVER_1;
			}
			return WithSlash(url);
		}
	}

	private IServerDomain GetServerDomain()
	{
		// Any serverType other than 2 or 3 uses TWServerDomain.
		switch (m_BuildVersion.serverType)
		{
			case 2:
				return new HKServerDomain();
			case 3:
				return new JPServerDomain();
			default:
				return new TWServerDomain();
		}
	}

	/// <summary>
	/// Server_List always asks the server-list address; everything else goes to the chosen
	/// server once SetURL has named it.
	/// </summary>
	private string GetBaseURL(string method)
	{
		// For a batch this is the first call's method, so a batch that starts with Server_List
		// goes whole to the server-list address.
		if (method == SERVER_LIST_METHOD || string.IsNullOrEmpty(m_URL))
		{
			return ServerListURL;
		}
		return m_URL;
	}

	private static string WithSlash(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			return string.Empty;
		}
		return url.EndsWith("/") ? url : url + "/";
	}

	#endregion

	#region sending

	/// <summary>
	/// The calls made from here to Execute are sent together.
	/// </summary>
	public void SetStart()
	{
		// Starting again drops the calls queued by an earlier SetStart that was never executed;
		// they get no callback.
		m_IsBatching = true;
		m_BatchCalls = new List<Call>();
	}

	public void Execute()
	{
		m_IsBatching = false;
		// With nothing queued there is no request and no callback.
		if (m_BatchCalls.Count == 0)
		{
			return;
		}
		// Hand over the list and start a fresh one. Clear empties m_BatchCalls in place, which
		// would otherwise empty the list that the post and its retry still hold.
		List<Call> calls = m_BatchCalls;
		m_BatchCalls = new List<Call>();
		// Even a single queued call goes out as a Batch request.
		Send(calls, true);
	}

	private void Request(string method, Dictionary<string, object> parameters, Type resultType, OnCallback callback, bool showError, object userData, Action<object> keep = null)
	{
		Call call = new Call();
		call.method = method;
		// Null parameters are sent as an empty JSON object.
		call.parameters = parameters ?? new Dictionary<string, object>();
		call.resultType = resultType;
		// By default the answer is stored under the method name for its Get method. A custom keep
		// stores nothing there.
		call.keep = keep ?? (result => m_Results[method] = result);
		call.callback = callback;
		call.showError = showError;
		call.userData = userData;

		if (m_IsBatching)
		{
			// Nothing is sent and no callback runs until Execute.
			m_BatchCalls.Add(call);
		}
		else
		{
			Send(new List<Call> { call }, false);
		}
	}

	private void Send(List<Call> calls, bool isBatch)
	{
		// Counted before the coroutine starts, so IsQuerying is true at once. A retry counts
		// again.
		m_QueryCount++;
		StartCoroutine(Post(calls, isBatch));
	}

	private IEnumerator Post(List<Call> calls, bool isBatch)
	{
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["platform_id"] = m_PlatformID;
		body["token"] = m_Token;
		body["session"] = m_Session;
		string method;
		if (isBatch)
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			foreach (Call call in calls)
			{
				Dictionary<string, object> entry = new Dictionary<string, object>();
				entry["method"] = call.method;
				entry["params"] = call.parameters;
				list.Add(entry);
			}
			body["calls"] = list;
			method = BATCH_METHOD;
		}
		else
		{
			// A single call sends its parameters as "params". A batch sends "calls", a list of
			// method and params pairs, to the Batch method.
			body["params"] = calls[0].parameters;
			method = calls[0].method;
		}
		// The address follows the first call's method, for batches too.
		string url = GetBaseURL(calls[0].method) + method;

		string text = null;
		// Only used when no body arrives, and then replaced by the reason for the failure.
		int errorCode = ERROR_NO_NETWORK;
		using (UnityWebRequest request = new UnityWebRequest(url, "POST"))
		{
			request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body)));
			request.downloadHandler = new DownloadHandlerBuffer();
			request.SetRequestHeader("Content-Type", "application/json");
			yield return request.SendWebRequest();

			// Any result but Success leaves text null, so the body of an HTTP error is never
			// parsed.
			if (request.result == UnityWebRequest.Result.Success)
			{
				text = request.downloadHandler.text;
			}
			else
			{
				errorCode = GetNetworkErrorCode(request);
			}
		}
		// Lowered before any callback runs, so a callback of the last open post sees IsQuerying
		// false.
		m_QueryCount--;

		// A batch body that can't be split fails every call with 130. When nothing was received,
		// the network code is used.
		List<string> answers = text == null ? null : SplitAnswers(text, isBatch, calls.Count);
		if (answers == null)
		{
			Fail(calls, isBatch, text == null ? errorCode : ERROR_BAD_DATA);
			yield break;
		}
		// Answers are matched to calls by position.
		for (int i = 0; i < calls.Count; i++)
		{
			Receive(calls[i], answers[i]);
		}
	}

	/// <summary>
	/// Timeouts give 110, a busy server 120, other HTTP errors 100 and no connection 0.
	/// </summary>
	private static int GetNetworkErrorCode(UnityWebRequest request)
	{
		string error = request.error ?? string.Empty;
		// Checked first, so an HTTP 504 counts as a timeout (110), not as an HTTP error (100).
		if (request.responseCode == 408 || request.responseCode == 504 || error.IndexOf("time", StringComparison.OrdinalIgnoreCase) >= 0)
		{
			return ERROR_TIMEOUT;
		}
		if (request.result == UnityWebRequest.Result.ProtocolError)
		{
			// Only 503 means busy. Every other HTTP error status gives 100.
			return request.responseCode == 503 ? ERROR_BUSY : ERROR_HTTP;
		}
		if (request.result == UnityWebRequest.Result.DataProcessingError)
		{
			return ERROR_BAD_DATA;
		}
		return ERROR_NO_NETWORK;
	}

	/// <summary>
	/// One answer per call: the body itself, or the entries of a batch's "results" in order.
	/// Null when the body is not what was asked for.
	/// </summary>
	private static List<string> SplitAnswers(string text, bool isBatch, int count)
	{
		List<string> answers = new List<string>();
		if (isBatch == false)
		{
			answers.Add(text);
			return answers;
		}
		try
		{
			// JObject.Parse throws a JsonException for invalid JSON and for a body that is not an
			// object. A missing or non-array "results" gives null through as.
			JArray results = JObject.Parse(text)["results"] as JArray;
			// Fewer results than calls fails the whole batch. Extra results are ignored.
			if (results == null || results.Count < count)
			{
				return null;
			}
			for (int i = 0; i < count; i++)
			{
				// Each entry is written back to text because Receive parses every answer from
				// JSON.
				answers.Add(results[i].ToString(Formatting.None));
			}
		}
		catch (JsonException)
		{
			return null;
		}
		return answers;
	}

	/// <summary>
	/// Keeps the parsed answer, hands the JSON to onNotification and then calls back.
	/// </summary>
	private void Receive(Call call, string json)
	{
		JObject answer;
		try
		{
			answer = JObject.Parse(json);
		}
		catch (JsonException)
		{
			answer = null;
		}
		// Unreadable answers skip onNotification and fail with 130.
		if (answer == null)
		{
			Fail(new List<Call> { call }, false, ERROR_BAD_DATA);
			return;
		}

		JToken codeToken = answer["error_code"];
		// A missing or non-integer error_code counts as success: {"error_code":"5"} gives 0.
		int errorCode = codeToken != null && codeToken.Type == JTokenType.Integer ? (int)codeToken : 0;
		// Without a result type nothing is kept, and only error_code decides the outcome.
		if (errorCode == 0 && call.resultType != null)
		{
			object result;
			try
			{
				result = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<object>(json, call.resultType);
			}
			catch (JsonException)
			{
				result = null;
			}
			// An answer with error_code 0 that can't be populated still fails with 130 and keeps
			// nothing.
			if (result == null)
			{
				errorCode = ERROR_BAD_DATA;
			}
			else
			{
				// Kept before onNotification and the callback, so both already see the new answer
				// through the Get methods.
				call.keep(result);
			}
		}

		// Runs for every parsed answer, failed ones included, and before the callback.
		if (onNotification != null)
		{
			onNotification(json);
		}

		if (errorCode == 0)
		{
			if (call.callback != null)
			{
				call.callback(true, 0, call.userData);
			}
		}
		else
		{
			// Fails the single call, not its batch, so a retry of this failure sends only this
			// call as a plain request.
			Fail(new List<Call> { call }, false, errorCode);
		}
	}

	/// <summary>
	/// Every call hears of the failure; if one of them asked for it, onError gets it once with a
	/// retry that sends the same request again.
	/// </summary>
	private void Fail(List<Call> calls, bool isBatch, int errorCode)
	{
		Call errorCall = null;
		// All callbacks run before onError, each with the same code.
		foreach (Call call in calls)
		{
			if (call.callback != null)
			{
				call.callback(false, errorCode, call.userData);
			}
			// Only the first call that asked for it supplies onError's userData, so onError runs
			// at most once per failure.
			if (call.showError && errorCall == null)
			{
				errorCall = call;
			}
		}
		if (errorCall != null && onError != null)
		{
			// The retry reuses the same Call objects with their original parameters. For a batch
			// it sends the whole batch again.
			UnityAction retry = () => Send(calls, isBatch);
			// The RetryApi dialog re-sends the failed request through the panel manager.
			PanelManager.Instance.SetRetryAction(retry);
			// Not the retry as the action: a hint dialog runs its action when closed, so a refused
			// request (a wrong redeem code) would be sent again and fail again without end.
			onError(errorCode, null, errorCall.userData);
		}
	}

	private T GetResult<T>(string method) where T : class
	{
		object result;
		// Null when the method never succeeded or the kept answer is of another type.
		m_Results.TryGetValue(method, out result);
		return result as T;
	}

	private static Dictionary<string, object> Params(params object[] keyValues)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		// Keys and values alternate. An odd last item is ignored and a repeated key keeps the
		// later value: Params("a", 1, "b") gives {a: 1}. A key that is not a string throws
		// InvalidCastException.
		for (int i = 0; i + 1 < keyValues.Length; i += 2)
		{
			parameters[(string)keyValues[i]] = keyValues[i + 1];
		}
		return parameters;
	}

	#endregion

	#region system

	public void Server_List(OnCallback callback = null, bool showError = false, object userData = null)
	{
		// Always sent to the server-list address, whatever SetURL named.
		Request(SERVER_LIST_METHOD, Params(), typeof(APIClass.Server_List), callback, showError, userData);
	}

	public APIClass.Server_List GetServer_List()
	{
		return GetResult<APIClass.Server_List>(SERVER_LIST_METHOD);
	}

	public void Ab_Version(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Ab_Version", Params(), typeof(APIClass.Ab_Version), callback, showError, userData);
	}

	public APIClass.Ab_Version GetAb_Version()
	{
		return GetResult<APIClass.Ab_Version>("Ab_Version");
	}

	public void Master_Version_V2(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Master_Version_V2", Params(), typeof(APIClass.Master_Version_V2), callback, showError, userData);
	}

	public APIClass.Master_Version_V2 GetMaster_Version_V2()
	{
		return GetResult<APIClass.Master_Version_V2>("Master_Version_V2");
	}

	public void Login(string serverId, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Login", Params("serverId", serverId), typeof(APIClass.Login), callback, showError, userData);
	}

	public APIClass.Login GetLogin()
	{
		return GetResult<APIClass.Login>("Login");
	}

	public void Player_Create(string serverId, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Create", Params("serverId", serverId), null, callback, showError, userData);
	}

	public void Player_Redeem_Code(string code, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Redeem_Code", Params("code", code), null, callback, showError, userData);
	}

	/// <summary>
	/// Sends the notification switch that the settings pop-up keeps in ObscuredPrefs.
	/// </summary>
	public void System_Set_Setting(OnCallback callback = null, bool showError = false, object userData = null)
	{
		// The switch is read when the call is made, not at Execute. It is true until a value is
		// saved.
		Request("System_Set_Setting", Params("notification", ObscuredPrefs.GetBool("Notification", true)), null, callback, showError, userData);
	}

	public void System_Nowtime(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("System_Nowtime", Params(), typeof(APIClass.System_Nowtime), callback, showError, userData);
	}

	public APIClass.System_Nowtime GetSystem_Nowtime()
	{
		return GetResult<APIClass.System_Nowtime>("System_Nowtime");
	}

	public void System_Receive_Systemreward(string rewardKey, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("System_Receive_Systemreward", Params("rewardKey", rewardKey), typeof(APIClass.System_Receive_Systemreward), callback, showError, userData);
	}

	public APIClass.System_Receive_Systemreward GetSystem_Receive_Systemreward()
	{
		return GetResult<APIClass.System_Receive_Systemreward>("System_Receive_Systemreward");
	}

	public void System_Get_Banner(int kind, string lang, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("System_Get_Banner", Params("kind", kind, "lang", lang), typeof(APIClass.System_Get_Banner), callback, showError, userData);
	}

	public APIClass.System_Get_Banner GetSystem_Get_Banner()
	{
		return GetResult<APIClass.System_Get_Banner>("System_Get_Banner");
	}

	#endregion

	#region player

	public void Player_Me(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Me", Params(), typeof(APIClass.Player_Me), callback, showError, userData);
	}

	public APIClass.Player_Me GetPlayer_Me()
	{
		return GetResult<APIClass.Player_Me>("Player_Me");
	}

	public void Player_Unit(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Unit", Params(), typeof(APIClass.Player_Unit), callback, showError, userData);
	}

	public APIClass.Player_Unit GetPlayer_Unit()
	{
		return GetResult<APIClass.Player_Unit>("Player_Unit");
	}

	/// <summary>
	/// The answer carries the new unit in unit_data; it is added to the cached Player_Unit.
	/// </summary>
	public void Player_Unit_Merge_Fragment(int unitId, OnCallback callback = null, bool showError = false, object userData = null)
	{
		// The answer is parsed as Player_Unit and merged into the kept Player_Unit. This method
		// has no Get, and nothing is stored under its name.
		Request("Player_Unit_Merge_Fragment", Params("unitId", unitId), typeof(APIClass.Player_Unit), callback, showError, userData, result => AddUnits((APIClass.Player_Unit)result));
	}

	private void AddUnits(APIClass.Player_Unit answer)
	{
		APIClass.Player_Unit units = GetPlayer_Unit();
		// Without a kept Player_Unit the new unit is dropped, yet the callback still reports
		// success.
		if (units == null || units.unit_data == null || answer.unit_data == null)
		{
			return;
		}
		foreach (KeyValuePair<string, APIClass.Player_Unit.Unit_Data> pair in answer.unit_data)
		{
			// A unit id that is already present is replaced by the answer's entry.
			units.unit_data[pair.Key] = pair.Value;
		}
	}

	public void Player_Party(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Party", Params(), typeof(APIClass.Player_Party), callback, showError, userData);
	}

	public APIClass.Player_Party GetPlayer_Party()
	{
		return GetResult<APIClass.Player_Party>("Player_Party");
	}

	public void Player_Set_Party_All(Dictionary<string, int[]> partyData, int useParty, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Set_Party_All", Params("partyData", partyData, "useParty", useParty), null, callback, showError, userData);
	}

	public void Player_Set_Party(int partyKey, int[] members, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Set_Party", Params("partyKey", partyKey, "members", members), null, callback, showError, userData);
	}

	public void Player_Set_Leader(int unitId, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Set_Leader", Params("unitId", unitId), null, callback, showError, userData);
	}

	public void Player_Item(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Item", Params(), typeof(APIClass.Player_Item), callback, showError, userData);
	}

	public APIClass.Player_Item GetPlayer_Item()
	{
		return GetResult<APIClass.Player_Item>("Player_Item");
	}

	public void Player_Universal_Fragment(Dictionary<string, int> convert, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Universal_Fragment", Params("convert", convert), null, callback, showError, userData);
	}

	public void Player_User_Info(string uid, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_User_Info", Params("uid", uid), typeof(APIClass.Player_User_Info), callback, showError, userData);
	}

	public APIClass.Player_User_Info GetPlayer_User_Info()
	{
		return GetResult<APIClass.Player_User_Info>("Player_User_Info");
	}

	public void Player_User_Teaminfo(string uid, int teamId, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_User_Teaminfo", Params("uid", uid, "teamId", teamId), typeof(APIClass.Player_User_Teaminfo), callback, showError, userData);
	}

	public APIClass.Player_User_Teaminfo GetPlayer_User_Teaminfo()
	{
		return GetResult<APIClass.Player_User_Teaminfo>("Player_User_Teaminfo");
	}

	public void Player_Set_Signature(string text, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Set_Signature", Params("text", text), null, callback, showError, userData);
	}

	public void Player_Vip_Status(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Vip_Status", Params(), typeof(APIClass.Player_Vip_Status), callback, showError, userData);
	}

	public APIClass.Player_Vip_Status GetPlayer_Vip_Status()
	{
		return GetResult<APIClass.Player_Vip_Status>("Player_Vip_Status");
	}

	public void Player_Guardian(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Guardian", Params(), typeof(APIClass.Player_Guardian), callback, showError, userData);
	}

	public APIClass.Player_Guardian GetPlayer_Guardian()
	{
		return GetResult<APIClass.Player_Guardian>("Player_Guardian");
	}

	public void Player_Query_Buy_Ap(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Query_Buy_Ap", Params(), typeof(APIClass.Player_Query_Buy_Ap), callback, showError, userData);
	}

	public APIClass.Player_Query_Buy_Ap GetPlayer_Query_Buy_Ap()
	{
		return GetResult<APIClass.Player_Query_Buy_Ap>("Player_Query_Buy_Ap");
	}

	public void Player_Buy_Ap(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Buy_Ap", Params(), null, callback, showError, userData);
	}

	public void Friend_Receiveap(string uid, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Friend_Receiveap", Params("uid", uid), null, callback, showError, userData);
	}

	#endregion

	#region stage

	public void Player_Stage(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Stage", Params(), typeof(APIClass.Player_Stage), callback, showError, userData);
	}

	public APIClass.Player_Stage GetPlayer_Stage()
	{
		return GetResult<APIClass.Player_Stage>("Player_Stage");
	}

	public void Player_Stage_Sweep(string stageId, int count, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Stage_Sweep", Params("stageId", stageId, "count", count), typeof(APIClass.Player_Stage_Sweep), callback, showError, userData);
	}

	public APIClass.Player_Stage_Sweep GetPlayer_Stage_Sweep()
	{
		return GetResult<APIClass.Player_Stage_Sweep>("Player_Stage_Sweep");
	}

	public void Player_Stage_Victory(int[] evaluate, int score, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Stage_Victory", Params("evaluate", evaluate, "score", score), typeof(APIClass.Player_Stage_Victory), callback, showError, userData);
	}

	public APIClass.Player_Stage_Victory GetPlayer_Stage_Victory()
	{
		return GetResult<APIClass.Player_Stage_Victory>("Player_Stage_Victory");
	}

	public void Player_Event_Stage(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Event_Stage", Params(), typeof(APIClass.Player_Event_Stage), callback, showError, userData);
	}

	public APIClass.Player_Event_Stage GetPlayer_Event_Stage()
	{
		return GetResult<APIClass.Player_Event_Stage>("Player_Event_Stage");
	}

	public void Explore_Get_Explore_List(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Explore_Get_Explore_List", Params(), typeof(APIClass.Explore_Get_Explore_List), callback, showError, userData);
	}

	public APIClass.Explore_Get_Explore_List GetExplore_Get_Explore_List()
	{
		return GetResult<APIClass.Explore_Get_Explore_List>("Explore_Get_Explore_List");
	}

	public void House_Get_Me_House(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("House_Get_Me_House", Params(), typeof(APIClass.House_Get_Me_House), callback, showError, userData);
	}

	public APIClass.House_Get_Me_House GetHouse_Get_Me_House()
	{
		return GetResult<APIClass.House_Get_Me_House>("House_Get_Me_House");
	}

	#endregion

	#region cave

	public void Cave_Current(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Cave_Current", Params(), typeof(APIClass.Cave_Current), callback, showError, userData);
	}

	public APIClass.Cave_Current GetCave_Current()
	{
		return GetResult<APIClass.Cave_Current>("Cave_Current");
	}

	public void Cave_Fight_Start(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Cave_Fight_Start", Params(), typeof(APIClass.Cave_Fight_Start), callback, showError, userData);
	}

	public APIClass.Cave_Fight_Start GetCave_Fight_Start()
	{
		return GetResult<APIClass.Cave_Fight_Start>("Cave_Fight_Start");
	}

	public void Cave_Special_Fight_Start(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Cave_Special_Fight_Start", Params(), typeof(APIClass.Cave_Special_Fight_Start), callback, showError, userData);
	}

	public APIClass.Cave_Special_Fight_Start GetCave_Special_Fight_Start()
	{
		return GetResult<APIClass.Cave_Special_Fight_Start>("Cave_Special_Fight_Start");
	}

	public void Cave_Fight_End(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Cave_Fight_End", Params(), typeof(APIClass.Cave_Fight_End), callback, showError, userData);
	}

	public APIClass.Cave_Fight_End GetCave_Fight_End()
	{
		return GetResult<APIClass.Cave_Fight_End>("Cave_Fight_End");
	}

	#endregion

	#region event

	public void Event_Lobby_Icon_List(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Event_Lobby_Icon_List", Params(), typeof(APIClass.Event_Lobby_Icon_List), callback, showError, userData);
	}

	public APIClass.Event_Lobby_Icon_List GetEvent_Lobby_Icon_List()
	{
		return GetResult<APIClass.Event_Lobby_Icon_List>("Event_Lobby_Icon_List");
	}

	public void Event_Pvp_Info(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Event_Pvp_Info", Params(), typeof(APIClass.Event_Pvp_Info), callback, showError, userData);
	}

	public APIClass.Event_Pvp_Info GetEvent_Pvp_Info()
	{
		return GetResult<APIClass.Event_Pvp_Info>("Event_Pvp_Info");
	}

	public void Event_Get_Push_At(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Event_Get_Push_At", Params(), typeof(APIClass.Event_Get_Push_At), callback, showError, userData);
	}

	public APIClass.Event_Get_Push_At GetEvent_Get_Push_At()
	{
		return GetResult<APIClass.Event_Get_Push_At>("Event_Get_Push_At");
	}

	public void Event_Firstv2_Transaction(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Event_Firstv2_Transaction", Params(), typeof(APIClass.Event_Firstv2_Transaction), callback, showError, userData);
	}

	public APIClass.Event_Firstv2_Transaction GetEvent_Firstv2_Transaction()
	{
		return GetResult<APIClass.Event_Firstv2_Transaction>("Event_Firstv2_Transaction");
	}

	#endregion

	#region shop

	public void Player_Query_Quartz(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Query_Quartz", Params(), typeof(APIClass.Player_Query_Quartz), callback, showError, userData);
	}

	public APIClass.Player_Query_Quartz GetPlayer_Query_Quartz()
	{
		return GetResult<APIClass.Player_Query_Quartz>("Player_Query_Quartz");
	}

	public void Player_Create_Gameorder(int type, string activity_id, string event_id, string product_serial_number, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Create_Gameorder", Params("type", type, "activity_id", activity_id, "event_id", event_id, "product_serial_number", product_serial_number), typeof(APIClass.Player_Create_Gameorder), callback, showError, userData);
	}

	public APIClass.Player_Create_Gameorder GetPlayer_Create_Gameorder()
	{
		return GetResult<APIClass.Player_Create_Gameorder>("Player_Create_Gameorder");
	}

	public void Player_Buy_Quartz_Result(string gameorder, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Buy_Quartz_Result", Params("gameorder", gameorder), typeof(APIClass.Player_Buy_Quartz_Result), callback, showError, userData);
	}

	public APIClass.Player_Buy_Quartz_Result GetPlayer_Buy_Quartz_Result()
	{
		return GetResult<APIClass.Player_Buy_Quartz_Result>("Player_Buy_Quartz_Result");
	}

	public void Player_Shop_Info(int[] shopTypes, OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Player_Shop_Info", Params("shopTypes", shopTypes), typeof(APIClass.Player_Shop_Info), callback, showError, userData);
	}

	public APIClass.Player_Shop_Info GetPlayer_Shop_Info()
	{
		return GetResult<APIClass.Player_Shop_Info>("Player_Shop_Info");
	}

	public void Gacha_List(OnCallback callback = null, bool showError = false, object userData = null)
	{
		Request("Gacha_List", Params(), typeof(APIClass.Gacha_List), callback, showError, userData);
	}

	public APIClass.Gacha_List GetGacha_List()
	{
		return GetResult<APIClass.Gacha_List>("Gacha_List");
	}

	#endregion
}
