/*
 * Wraps the Facebook Unity SDK for login, logout, profile lookup, link and feed sharing, app
 * requests and photo upload, on a singleton kept across scene loads. Most request methods register
 * a ListenPack under their CallbackType in a static pool and then call the SDK. The matching
 * result handler looks that pack up, parses the result into a cached info object and fires the
 * caller's OnCallback. The pool holds one pack per type, so a second request of a type made while
 * the first is pending does not replace the stored caller. Init must run before the other SDK
 * calls.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;

namespace ElneRo
{
	public class FBAPI : MonoBehaviourSingleton<FBAPI>
	{
		/// <summary>
		/// Each value cast to int is the key of its ListenPack in listenPackPool, so the pool holds
		/// at most one pending pack per request kind.
		/// </summary>
		public enum CallbackType
		{
			Login
			, Logout
			, Me
			, Share
			, FeedShare
			, AppRequest
		}
		/// <summary>
		/// Callers learn only success and the userData they passed; the detailed result is read
		/// afterwards from the matching Get...Info method.
		/// </summary>
		public delegate void OnCallback (bool isSuccess, object userData);
		public delegate void HideUnityDelegate (bool isGameShown);

		/// <summary>
		/// Ties a caller's callback and userData to one request kind until its result arrives;
		/// packID is the CallbackType cast to int.
		/// </summary>
		private class ListenPack
		{
			public int packID;
			public OnCallback callback;
			public object userData;

			/// <summary>
			/// The pack leaves the pool before the callback runs, so a callback can start a new
			/// request of the same type. A pack that was never stored leaves the stored one waiting.
			/// </summary>
			public void callAction (bool isSuccess, object userData)
			{
				if (listenPackPool != null && listenPackPool.ContainsKey (packID) && listenPackPool [packID] == this) {
					listenPackPool.Remove (packID);
				}
				if (callback != null) {
					callback (isSuccess, userData);
				}
			}

			/// <summary>
			/// Removes whatever pack is stored under packID, even one other than this, and runs no
			/// callback.
			/// </summary>
			public void callNoAction ()
			{
				if (listenPackPool != null) {
					listenPackPool.Remove (packID);
				}
			}
		}
		public class LoginInfo
		{
			public string userID;
			public string accessToken;
			/// <summary>
			/// Taken from expiration_timestamp in the login JSON, with 0 as the constructor value
			/// and the fallback passed to LoadLong.
			/// </summary>
			public long expiration;
			public string[] grantedPermissions;
			public string[] declinedPermissions;
			public string error;

			public LoginInfo ()
			{
				userID = string.Empty;
				accessToken = string.Empty;
				expiration = 0;
				grantedPermissions = new string[0];
				declinedPermissions = new string[0];
				error = string.Empty;
			}
		}
		public class UserInfo
		{
			public string id;
			public string name;
			public string url;
			public string error;

			public UserInfo ()
			{
				id = string.Empty;
				name = string.Empty;
				url = string.Empty;
				error = string.Empty;
			}
		}
		public class ShareInfo
		{
			public string postID;
			public string error;

			public ShareInfo()
			{
				postID = string.Empty;
				error = string.Empty;
			}
		}
		public class AppRequestInfo
		{
			public string requestID;
			public string[] toID;
			public string error;

			public AppRequestInfo()
			{
				requestID = string.Empty;
				toID = new string[0];
				error = string.Empty;
			}
		}

		/// <summary>
		/// OnHideUnity forwards the SDK's flag here; when it is null the event is dropped.
		/// </summary>
		public HideUnityDelegate onHideUnity;

		/// <summary>
		/// The Get...Info accessors return these objects. Login, profile and logout swap in new
		/// instances, while the share and app-request handlers write into the existing ones, so a
		/// reference fetched earlier can go stale.
		/// </summary>
		LoginInfo m_LoginInfo = new LoginInfo ();
		UserInfo m_UserInfo = new UserInfo();
		ShareInfo m_ShareInfo = new ShareInfo ();
		AppRequestInfo m_AppRequestInfo = new AppRequestInfo ();

		/// <summary>
		/// Static, so every FBAPI instance and the nested ListenPack share it; it stays null until
		/// the first createListenPack.
		/// </summary>
		static Dictionary<int, ListenPack> listenPackPool;

		/// <summary>
		/// Reads the token that OnLogin saved and Logout blanked in ObscuredPrefs, not the SDK
		/// session, so it can differ from IsLoggedIn.
		/// </summary>
		public bool HasAccessToken {
			get {
				return Utility.StringCheck (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString ("FBAccessToken"));
			}
		}

		public bool IsLoggedIn {
			get {
				return FB.IsLoggedIn;
			}
		}

		/// <summary>
		/// Does nothing once the SDK reports itself initialized.
		/// </summary>
		public void Init ()
		{
			if (!FB.IsInitialized) {
				FB.Init (OnFBInit, OnHideUnity);
			}
		}

		#region MonoBehaviour Functions
		/// <summary>
		/// Keeps this object, the target of the SDK callbacks, alive across scene loads.
		/// </summary>
		protected override void OnAwake ()
		{
			DontDestroyOnLoad (gameObject);
		}
		#endregion

		#region Override Functions
		/// <summary>
		/// If the SDK is still not initialized, Init calls FB.Init again, so a failed start is
		/// retried from this callback.
		/// </summary>
		void OnFBInit ()
		{
			if (FB.IsInitialized) {
				FB.ActivateApp ();
			} else {
				Init ();
			}
		}
		void OnHideUnity (bool isGameShown)
		{
			if (onHideUnity != null)
				onHideUnity (isGameShown);
		}
		#endregion

		#region login / logout / me
		/// <summary>
		/// The pack is stored only if no Login is already pending, but the SDK call is made either
		/// way, and OnLogin answers the stored pack.
		/// </summary>
		public void Login (List<string> permission, OnCallback callback, object userData = null)
		{
			ListenPack pack = createListenPack (callback, CallbackType.Login, userData);
			FB.LogInWithPublishPermissions (permission, OnLogin);
		}

		/// <summary>
		/// The pack comes from the pool, so the callback and userData are those of the stored Login
		/// request. Error is checked before Cancelled. A result with neither and no raw JSON counts
		/// as unknown. The failure paths only set error and keep the earlier login fields.
		/// </summary>
		void OnLogin (ILoginResult result)
		{
			ListenPack pack = GetListenPack (CallbackType.Login);
			object userData = pack != null ? pack.userData : null;

			if (Utility.StringCheck (result.Error)) {
				m_LoginInfo.error = result.Error;
				Utility.DebugLog (result.Error);
				CallAction (pack, false, userData);
			} else if (result.Cancelled) {
				m_LoginInfo.error = "User Cancelled";
				Utility.DebugLog (m_LoginInfo.error);
				CallAction (pack, false, userData);
			} else if (Utility.StringCheck (result.RawResult)) {
				Debug.LogError("Success");
				var answer = (Hashtable)MiniJSON.jsonDecode (result.RawResult);

				m_LoginInfo = new LoginInfo ();
				// The permission casts below take both lists straight from the JSON, so the
				// response is expected to contain them.
				m_LoginInfo.userID = Utility.LoadString (answer ["user_id"], string.Empty); ;
				m_LoginInfo.accessToken = Utility.LoadString (answer ["access_token"], string.Empty); ;
				m_LoginInfo.expiration = Utility.LoadLong (answer ["expiration_timestamp"], 0L); ;
				// MiniJSON decodes the permission lists as ArrayLists.
				m_LoginInfo.grantedPermissions = (string[])((ArrayList)answer ["granted_permissions"]).ToArray (typeof(string));
				m_LoginInfo.declinedPermissions = (string[])((ArrayList)answer ["declined_permissions"]).ToArray (typeof(string));

				// Saved before the callback runs, so the callback already sees HasAccessToken
				// reflect the new token.
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString ("FBAccessToken", m_LoginInfo.accessToken);
				CallAction (pack, true, userData);
			} else {
				m_LoginInfo.error = "Unknown Error";
				Utility.DebugLog (m_LoginInfo.error);
				CallAction (pack, false, userData);
			}
		}

		public LoginInfo GetLoginInfo ()
		{
			return m_LoginInfo;
		}

		/// <summary>
		/// Runs synchronously, so the callback fires before Logout returns. The pack only routes
		/// that call; if it was the stored one it is removed again at once.
		/// </summary>
		public void Logout (OnCallback callback, object userData)
		{
			ListenPack pack = createListenPack (callback, CallbackType.Logout, userData);

			if (IsLoggedIn) {
				FB.LogOut ();

				// Clears the cached login and profile, and blanks the saved token that
				// HasAccessToken reads.
				m_LoginInfo = new LoginInfo ();
				m_UserInfo = new UserInfo();
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString ("FBAccessToken", string.Empty);
				CallAction (pack, true, userData);
			} else {
				Utility.DebugLog ("User not logged in");
				CallAction (pack, false, userData);
			}
		}

		/// <summary>
		/// size sets both picture height and width. For example, size 128 gives the fields
		/// name,id,picture.height(128).width(128).redirect(false). When logged out, the callback
		/// fires synchronously with false.
		/// </summary>
		public void Me (int size, OnCallback callback, object userData)
		{
			ListenPack pack = createListenPack (callback, CallbackType.Me, userData);

			if (IsLoggedIn) {
				// redirect(false) makes the Graph API return picture metadata as JSON, which OnMe
				// reads at picture.data.url.
				var query = new Dictionary<string, string> () {
					{ "fields", string.Format("name,id,picture.height({0}).width({0}).redirect(false)", size) }
				};

				FB.API ("/me", HttpMethod.GET, OnMe, query);
			} else {
				Utility.DebugLog ("User is not logged in");
				CallAction (pack, false, userData);
			}
		}

		/// <summary>
		/// On error only m_UserInfo.error changes and the earlier profile stays. On success the
		/// object is replaced, which also clears error.
		/// </summary>
		void OnMe (IResult result)
		{
			ListenPack pack = GetListenPack (CallbackType.Me);
			object userData = pack != null ? pack.userData : null;

			if (Utility.StringCheck (result.Error)) {
				Utility.DebugLog ("OnMe Error : " + result.Error);
				m_UserInfo.error = result.Error;
				CallAction (pack, false, userData); 
			} else
			{
				Utility.DebugLog (result.RawResult);
				var answer = (Hashtable)MiniJSON.jsonDecode (result.RawResult);
				m_UserInfo = new UserInfo();
				m_UserInfo.id = Utility.LoadString (answer ["id"], string.Empty);
				m_UserInfo.name = Utility.LoadString (answer ["name"], string.Empty);
				// picture and data are cast without checks, so the response has to contain
				// picture.data, which the fields query in Me asks for.
				var picture = (Hashtable)answer ["picture"];

				var data = (Hashtable)picture ["data"];
				m_UserInfo.url = Utility.LoadString (data ["url"], string.Empty);
				CallAction (pack, true, userData);
			}
		}
		public UserInfo GetUserInfo ()
		{
			return m_UserInfo;
		}
		#endregion


		#region share
		/// <summary>
		/// When logged in, encodes the texture as PNG and posts it with a message field as form
		/// data to me/photos. The result only reaches the log through OnShareScreenShot; no
		/// ListenPack or caller callback is involved. When logged out, it logs in asking for
		/// publish_actions and passes the screenshot as userData.
		/// </summary>
		public void ShareScreenShot(Texture2D screenShot)
		{
			Debug.LogError("into Share");
			if (IsLoggedIn) {
				var byttes = screenShot.EncodeToPNG ();
				WWWForm wform = new WWWForm ();
				wform.AddBinaryData ("image", byttes, "PNN.png");
				wform.AddField ("message", "Write description here");

				FB.API ("me/photos", HttpMethod.POST, OnShareScreenShot, wform);
			} else {
				List<string> permissions = new List<string> ();
				permissions.Add ("publish_actions");
				Login(permissions, OnLoginByShareScreenShot, screenShot);
			}
		}

		/// <summary>
		/// mobj is the screenshot only when this Login's pack was the one stored; on success it is
		/// logged.
		/// </summary>
		void OnLoginByShareScreenShot(bool isSuccess, object mobj)
		{
			if(isSuccess)
			{
				Debug.LogError("OnLoginByShareScreenShot =" + isSuccess);
				 
			}
		} 

		void OnShareScreenShot(IResult result)
		{
			Debug.LogError(result.RawResult);
		}

		/// <summary>
		/// The FeedShare pack is registered before the SDK call so OnFeedShare can find it. With
		/// callback left null, the result is only cached in m_ShareInfo.
		/// </summary>
		public void FeedShare (string m_toID = "", System.Uri m_link = null, string m_linkName = "",
			string m_mediaSource = "", string m_picture = "", OnCallback callback = null, object userData = null)
		{
			ListenPack pack = createListenPack (callback, CallbackType.FeedShare, userData);
			FB.FeedShare (
				string.Empty,
				m_link,
				string.Empty,
				string.Empty,
				string.Empty,
				null,
				string.Empty,
				OnFeedShare
			);
		}

		/// <summary>
		/// Branches in the same order as OnLogin: error, then cancel, then postId from the JSON,
		/// else unknown. It writes into the existing m_ShareInfo, so a field not set on a path
		/// keeps its last value.
		/// </summary>
		void OnFeedShare (IShareResult result)
		{
			ListenPack pack = GetListenPack (CallbackType.FeedShare);
			object userData = pack != null ? pack.userData : null;

			Utility.DebugLog (result.RawResult);

			if (Utility.StringCheck (result.Error)) {
				m_ShareInfo.error = result.Error;
				Utility.DebugLog (m_ShareInfo.error);
				CallAction (pack, false, userData);
			} else if (result.Cancelled) {
				m_ShareInfo.error = "User Cancelled";
				Utility.DebugLog (m_ShareInfo.error);
				CallAction (pack, false, userData);
			} else if (Utility.StringCheck (result.RawResult)) {
				var answer = (Hashtable)MiniJSON.jsonDecode (result.RawResult);
				m_ShareInfo.postID = Utility.LoadString (answer ["postId"], string.Empty);
				CallAction (pack, true, userData);
			} else {
				m_ShareInfo.error = "Unknown Error";
				Utility.DebugLog (m_ShareInfo.error);
				CallAction (pack, false, userData);
			}
		}

		/// <summary>
		/// Both URLs are parsed once logged in; an empty photoURL shares the link without a
		/// picture. A malformed URL throws here, and the pack stays registered, which blocks later
		/// Share callbacks.
		/// </summary>
		public void Share (string contentURL, string title, string description, string photoURL, OnCallback callback, object userData)
		{
			ListenPack pack = createListenPack (callback, CallbackType.Share, userData);

			if (IsLoggedIn) {
				FB.ShareLink (
					new System.Uri (contentURL),
					title,
					description,
					Utility.StringCheck (photoURL) ? new System.Uri (photoURL) : null,
					OnShare
				);
			} else {
				Utility.DebugLog ("User is not logged in");
				CallAction (pack, false, userData);
			}
		}

		/// <summary>
		/// Same branches as OnFeedShare, and both write one m_ShareInfo, so GetShareInfo reports
		/// whichever share finished last.
		/// </summary>
		void OnShare (IShareResult result)
		{
			ListenPack pack = GetListenPack (CallbackType.Share);
			object userData = pack != null ? pack.userData : null;

			Utility.DebugLog (result.RawResult);

			if (Utility.StringCheck (result.Error)) {
				m_ShareInfo.error = result.Error;
				Utility.DebugLog (m_ShareInfo.error);
				CallAction (pack, false, userData);
			} else if (result.Cancelled) {
				m_ShareInfo.error = "User Cancelled";
				Utility.DebugLog (m_ShareInfo.error);
				CallAction (pack, false, userData);
			} else if (Utility.StringCheck (result.RawResult)) {
				var answer = (Hashtable)MiniJSON.jsonDecode (result.RawResult);
				m_ShareInfo.postID = Utility.LoadString (answer ["postId"], string.Empty);
				CallAction (pack, true, userData);
			} else {
				m_ShareInfo.error = "Unknown Error";
				Utility.DebugLog (m_ShareInfo.error);
				CallAction (pack, false, userData);
			}

		}

		public ShareInfo GetShareInfo(){
			return m_ShareInfo;
		}

		/// <summary>
		/// Arguments pass straight to FB.AppRequest; when logged out, the callback fires
		/// synchronously with false.
		/// </summary>
		public void AppRequest(string message, OGActionType type, string objectID, List<string> to, string data, string title, OnCallback callback, object userData)
		{
			ListenPack pack = createListenPack (callback, CallbackType.AppRequest, userData);
			if (IsLoggedIn) {
				FB.AppRequest (message, type, objectID, to, data, title, OnAppRequest);
			} else {
				Utility.DebugLog ("User is not logged in");
				CallAction (pack, false, userData);
			}
		}


		void OnAppRequest (IAppRequestResult result)
		{
			ListenPack pack = GetListenPack (CallbackType.AppRequest);
			object userData = pack != null ? pack.userData : null;

			Utility.DebugLog (result.RawResult);

			if (Utility.StringCheck (result.Error)) {
				m_AppRequestInfo.error = result.Error;
				Utility.DebugLog (m_AppRequestInfo.error);
				CallAction (pack, false, userData);
			} else if (result.Cancelled) {
				m_AppRequestInfo.error = "User Cancelled";
				Utility.DebugLog (m_AppRequestInfo.error);
				CallAction (pack, false, userData);
			} else if (Utility.StringCheck (result.RawResult)) {
				var answer = (Hashtable)MiniJSON.jsonDecode (result.RawResult);
				// Both keys are optional: a missing request gives an empty requestID, and a
				// missing to gives an empty array rather than null.
				m_AppRequestInfo.requestID = answer.ContainsKey("request") ? Utility.LoadString (answer ["request"], string.Empty) : string.Empty;
				m_AppRequestInfo.toID = answer.ContainsKey("to") ? (string[])((ArrayList)answer ["to"]).ToArray (typeof(string)) : new string[0];
				CallAction (pack, true, userData);
			} else {
				m_AppRequestInfo.error = "Unknown Error";
				Utility.DebugLog (m_AppRequestInfo.error);
				CallAction (pack, false, userData);
			}

		}

		public AppRequestInfo GetAppRequestInfo(){
			return m_AppRequestInfo;
		}
		#endregion

		#region ListenPack
		ListenPack createListenPack (OnCallback callback, CallbackType type)
		{
			return createListenPack (callback, type, null);
		}

		/// <summary>
		/// The returned pack is always a new object, even when one already exists and the new one
		/// is not stored. A pack that was never stored still answers its own caller when it is
		/// completed at once (e.g. when logged out), and leaves the stored one waiting.
		/// </summary>
		ListenPack createListenPack (OnCallback callback, CallbackType type, object userData)
		{
			ListenPack pack = new ListenPack ();
			pack.packID = (int)type;
			pack.callback = callback;
			pack.userData = userData;

			// Dictionary.Add throws on a duplicate key, and this check keeps it from seeing one.
			if (GetListenPack (type) == null) {
				if (listenPackPool == null)
					listenPackPool = new Dictionary<int, ListenPack> ();

				listenPackPool.Add (pack.packID, pack);
			} else {
				Utility.DebugLog ("Listen Pack already existed");
			}

			return pack;
		}

		/// <summary>
		/// Returns null when the pool was never created or nothing of this type is pending;
		/// handlers pass that null to CallAction, which then does nothing.
		/// </summary>
		ListenPack GetListenPack (CallbackType type)
		{
			int id = (int)type;

			if (listenPackPool == null || !listenPackPool.ContainsKey (id)) {
				return null;
			}
			return listenPackPool [id];
		}

		void CallAction (ListenPack pack, bool isSuccess, object userData)
		{
			if (pack != null) {
				pack.callAction (isSuccess, userData);
			}
		}
		#endregion
	}
}
