/*
 * Forwards Firebase Cloud Messaging token and message events to two delegates supplied through
 * Init, on a singleton kept across scene loads. Init can be called again to swap the delegates,
 * but the SDK events are subscribed only on the first call. A ListenPack pool keyed by
 * CallbackType follows the same one-pending-per-type scheme as FBAPI's.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Firebase.Messaging;

namespace ElneRo
{
	public class FirebaseAPI : MonoBehaviourSingleton<FirebaseAPI> 
	{
		public enum CallbackType
		{
			Init
		}
		public delegate void OnCallback (bool isSuccess, object userData);
		public delegate void TokenDelegate(string token);
		public delegate void MessageDelegate(string from, IDictionary<string, string> message);

		private class ListenPack
		{
			public int packID;
			public OnCallback callback;
			public object userData;

			/// <summary>
			/// Unlike FBAPI's version, this removes whatever pack is stored under packID, even when
			/// this pack was never stored.
			/// </summary>
			public void callAction (bool isSuccess, object userData)
			{
				if (listenPackPool != null) {
					listenPackPool.Remove (packID);
				}
				if (callback != null) {
					callback (isSuccess, userData);
				}
			}

			public void callNoAction ()
			{
				if (listenPackPool != null) {
					listenPackPool.Remove (packID);
				}
			}

			/// <summary>
			/// Runs the callback but leaves the pack in the pool, so its type stays blocked for new
			/// packs.
			/// </summary>
			public void callActionNoRemove (bool isSuccess, object userData)
			{
				if (callback != null) {
					callback (isSuccess, userData);
				}
			}
		}

		public TokenDelegate onToken;
		public MessageDelegate onMessage;

		static Dictionary<int, ListenPack> listenPackPool;

		bool m_IsReady = false;
		bool m_Init = false;

		public bool IsReady {
			get {
				return m_IsReady;
			}
		}

		/// <summary>
		/// The delegates are replaced on every call, and passing null silences that event; userData
		/// is not kept.
		/// </summary>
		public void Init(TokenDelegate tokenDelegate, MessageDelegate messageDelegate, object userData = null)
		{
			onToken = tokenDelegate;
			onMessage = messageDelegate;
			
			// m_Init guards the subscriptions so repeated Init calls don't add the handlers twice,
			// which would deliver each event twice.
			if (!m_Init) {
				FirebaseMessaging.TokenReceived += OnTokenReceived;
				FirebaseMessaging.MessageReceived += OnMessageReceived;
				m_Init = true;
			}
		}

		void OnTokenReceived(object sender, TokenReceivedEventArgs token)
		{
			if (onToken != null) {
				onToken (token.Token);
			}
		}

		void OnMessageReceived(object sender, MessageReceivedEventArgs message)
		{
			if (onMessage != null) {
				onMessage (message.Message.From, message.Message.Data);
			}
		}

		#region MonoBehaviour Functions
		protected override void OnAwake()
		{
			DontDestroyOnLoad(gameObject);
		}
		#endregion

		#region ListenPack
		ListenPack createListenPack (OnCallback callback, CallbackType type)
		{
			return createListenPack (callback, type, null);
		}

		ListenPack createListenPack (OnCallback callback, CallbackType type, object userData)
		{
			ListenPack pack = new ListenPack ();
			pack.packID = (int)type;
			// Unlike FBAPI, a pack that is not stored gets no callback or userData, so completing
			// it invokes nothing.
			if (GetListenPack (type) == null) {
				pack.callback = callback;

				pack.userData = userData;

				if (listenPackPool == null)
					listenPackPool = new Dictionary<int, ListenPack> ();

				listenPackPool.Add (pack.packID, pack);
			} else {
				Utility.DebugLog ("Listen Pack already existed");
			}

			return pack;
		}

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
