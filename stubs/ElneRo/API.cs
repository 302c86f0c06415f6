// Stands in for ElneRo.API, the publisher's native platform bridge: sign-in with a local account, store, local notifications, analytics, clipboard.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace ElneRo
{
    /// <summary>
    /// Platform services, plain: sign-in answers with the local account of this machine and user (the same on
    /// every run); the store lists the asked products but purchases fail unless StorePaid is set; notifications,
    /// analytics events and the clipboard are only recorded. Every callback runs before the call returns.
    /// State is static, so every API component shares it; the records are cleared when the engine resets.
    /// </summary>
    public class API : MonoBehaviour
    {
        public delegate void OnCallback(bool isSuccess, object userData);

        public class UserInfo
        {
            public string uid = string.Empty;
            public string token = string.Empty;
        }

        /// <summary>type: "Switch" or "Binding".</summary>
        public class SwitchAndBindInfo
        {
            public string type = string.Empty;
        }

        public class WebLoginInfo
        {
            public string account = string.Empty;
            public string password = string.Empty;
        }

        public class Product
        {
            public string id = string.Empty;
            public string currencyCode = string.Empty;
            public string price = "0";
        }

        public class ProductInfo
        {
            public List<Product> products = new List<Product>();
        }

        /// <summary>error: 0 after a paid purchase, PurchaseError after a failed one.</summary>
        public class PurchaseInfo
        {
            public int error;
        }

        public class LocalNotification
        {
            public string message;
            public string title;
            public int delaySeconds;
        }

        /// <summary>Tests: purchases succeed when true.</summary>
        public static bool StorePaid;
        /// <summary>Tests: the error a failed purchase reports (-11 = general failure).</summary>
        public static int PurchaseError = -11;
        /// <summary>Tests: sign-in (GalleTecAuth, InformalLogin, AccountSwitchAndBind) fails when true.</summary>
        public static bool SignInFails;
        /// <summary>Currency and price given to every product the store lists.</summary>
        public static string StoreCurrency = "TWD";
        public static string StorePrice = "0";

        /// <summary>EventLog calls, one line each: the event name and its arguments separated by spaces.</summary>
        public static readonly List<string> Events = new List<string>();
        /// <summary>Pending local notifications.</summary>
        public static readonly List<LocalNotification> Notifications = new List<LocalNotification>();
        public static string Clipboard = string.Empty;
        /// <summary>Last SetToolListInfo and AFUninstall values.</summary>
        public static string ToolListUid, ToolListServerId, PushToken;

        private static API m_Instance;
        private static UserInfo m_UserInfo = new UserInfo();
        private static SwitchAndBindInfo m_SwitchInfo = new SwitchAndBindInfo();
        private static ProductInfo m_ProductInfo = new ProductInfo();
        private static PurchaseInfo m_PurchaseInfo = new PurchaseInfo();
        private static OnCallback m_VipCallback, m_SwitchCallback;

        /// <summary>The bridge object, created (kept across scenes) on first use.</summary>
        public static API Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    GameObject go = new GameObject("API");
                    m_Instance = go.AddComponent<API>();
                    DontDestroyOnLoad(go);
                }
                return m_Instance;
            }
        }

        void Awake()
        {
            if (m_Instance == null) m_Instance = this;
            EngineHost.Resetting -= OnResetting;
            EngineHost.Resetting += OnResetting;
        }

        public static void EventLog(string eventName, params string[] args)
        {
            List<string> parts = new List<string> { eventName };
            if (args != null) parts.AddRange(args);
            Events.Add(string.Join(" ", parts));
        }

        public void InformalLogin(OnCallback cb)
        {
            SignIn(cb, null);
        }

        public void GalleTecAuth(string region, OnCallback cb, object userData)
        {
            SignIn(cb, userData);
        }

        public UserInfo GetUserInfo()
        {
            return m_UserInfo;
        }

        public void SetToolListInfo(string uid, string serverId)
        {
            ToolListUid = uid;
            ToolListServerId = serverId;
        }

        /// <summary>Registers the callback of a VIP phone binding (see SimulateVipBind).</summary>
        public void ToollistVIPCallback(OnCallback cb)
        {
            m_VipCallback = cb;
        }

        /// <summary>Registers the callback of an account switch made on the device.</summary>
        public void RegisteriOSSwitchCallback(OnCallback cb)
        {
            m_SwitchCallback = cb;
        }

        /// <summary>Tests: the player bound a phone number in the platform's VIP tool.</summary>
        public static void SimulateVipBind(bool isSuccess)
        {
            if (m_VipCallback != null) m_VipCallback(isSuccess, null);
        }

        /// <summary>The local account can only be bound to itself: answers a "Binding", successful unless SignInFails.</summary>
        public void AccountSwitchAndBind(OnCallback cb, object userData = null)
        {
            m_SwitchInfo = new SwitchAndBindInfo { type = "Binding" };
            if (cb != null) cb(!SignInFails, userData);
        }

        public SwitchAndBindInfo GetSwitchAndBindInfo()
        {
            return m_SwitchInfo;
        }

        public void TransferAccount(string uid, string level, OnCallback cb)
        {
            EventLog("TRANSFER_ACCOUNT", uid, level);
            if (cb != null) cb(true, null);
        }

        public void WebLogin(OnCallback cb)
        {
            if (cb != null) cb(true, null);
        }

        /// <summary>Account name and login code of the local account for the web shop.</summary>
        public WebLoginInfo GetWebLoginInfo()
        {
            return new WebLoginInfo { account = LocalUid(), password = Hash("web").Substring(0, 8).ToUpperInvariant() };
        }

        public void CopyTextToClipboard(string text)
        {
            Clipboard = text;
        }

        public void AFUninstall(string pushToken)
        {
            PushToken = pushToken;
        }

        public void ClearLocalNotification()
        {
            Notifications.Clear();
        }

        public void RegisterLocalNotification(string message, string title, int delaySeconds)
        {
            Notifications.Add(new LocalNotification { message = message, title = title, delaySeconds = delaySeconds });
        }

        public void iOSIAPInit(string[] productIds, OnCallback cb, object userData)
        {
            if (cb != null) cb(true, userData);
        }

        /// <summary>Lists every asked product with StoreCurrency and StorePrice.</summary>
        public void QueryProductInfo(string[] productIds, string publicKey, OnCallback cb)
        {
            m_ProductInfo = new ProductInfo();
            foreach (string id in productIds ?? new string[0])
            {
                m_ProductInfo.products.Add(new Product { id = id, currencyCode = StoreCurrency, price = StorePrice });
            }
            if (cb != null) cb(true, null);
        }

        public ProductInfo GetProductInfo()
        {
            return m_ProductInfo;
        }

        /// <summary>Succeeds only when StorePaid is set; otherwise the purchase fails with PurchaseError.</summary>
        public void Purchase(string productId, string gameOrder, string serverNumber, string playerUid, string publicKey, OnCallback cb)
        {
            m_PurchaseInfo = new PurchaseInfo { error = StorePaid ? 0 : PurchaseError };
            if (cb != null) cb(StorePaid, null);
        }

        public PurchaseInfo GetPurchaseInfo()
        {
            return m_PurchaseInfo;
        }

        private static void SignIn(OnCallback cb, object userData)
        {
            if (!SignInFails) m_UserInfo = new UserInfo { uid = LocalUid(), token = Hash("token") };
            if (cb != null) cb(!SignInFails, userData);
        }

        private static string LocalUid()
        {
            return "local_" + Hash("uid").Substring(0, 16);
        }

        private static string Hash(string what)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("elnero:" + what + ":" + Environment.UserName + "@" + Environment.MachineName));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        private static void OnResetting()
        {
            Events.Clear();
            Notifications.Clear();
            Clipboard = string.Empty;
            m_VipCallback = null;
            m_SwitchCallback = null;
        }
    }
}
