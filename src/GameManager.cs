/*
 * Acts as a persistent singleton that links global game state to the UI. It survives scene loads
 * and, every frame, handles clicks, the Esc key, the stamina countdown and a running estimate of
 * server time. Server push messages and error codes are turned into writes to cached player data
 * and into calls to the public refresh delegates that screens subscribe to. Scene changes go
 * through LoadScenes, which records the source scene. Once RegisterSceneListener has hooked it up,
 * OnSceneChanged clears panels and pools after each change. The class also holds purchase and auth
 * flows that retry through DOTween sequences, local notifications scheduled when focus is lost,
 * navigation for goto buttons, and small formulas and checks shared across screens.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Linq;
using ElneRo;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameManager : MonoBehaviourSingleton<GameManager>
{
	public delegate void VoidDelegate();
	/// <summary>
	/// 依據遊戲內的貨幣先後順序需要註冊回呼
	/// </summary>
	public VoidDelegate onQuartzRefresh,onGoldRefresh,onGuildCoinRefresh;

	/// <summary>
	/// 當Server下發等級變動時，需要註冊回呼
	/// </summary>
	public VoidDelegate onPlayerLevelRefresh;
	public VoidDelegate onPlayerExpRefresh;
	public VoidDelegate onApRefresh;

	public VoidDelegate onRoomRefresh;

	/// <summary>
	/// 每秒需要更新體力倒數計時字串時，需要註冊回呼
	/// </summary>
	public StaminaDelegate onStamina;

	/// <summary>
	/// 按下Esc後透過此Delegate優先呼叫客戶端，，需要註冊回呼。
	/// </summary>
	/// <value>The on back.</value>
	public BackDelegate onBack;

	public delegate void StaminaDelegate(string text);

	public delegate void BackDelegate();

	public static bool IsQuitting;

	// game management
	public bool IsChangingScene { get; private set; }

	// button management
	private bool m_ButtonLocked;
	/// <summary>
	/// True while an API query is running, while a panel transition runs outside a playing event,
	/// during the half-second after a handled Esc press, or while a caller has set
	/// SetButtonLock(true); each part is cleared by its own owner.
	/// </summary>
	public bool IsButtonLocked
	{
		get { return GameAPI.Instance.IsQuerying || (GamePanelManager.Instance.InTransition && !EventManager.Instance.IsPlaying) || m_BackButtonLocked || m_ButtonLocked; }
	}
	private bool m_BackButtonLocked;
	/// <summary>
	/// Timer that clears m_BackButtonLocked; BackReset kills any previous one, so the lock ends
	/// relative to the latest press.
	/// </summary>
	private Sequence m_BackSequence;

	// scene management
	private string m_FromSceneName;
	public string FromSceneName
	{
		get { return m_FromSceneName; }
	}
	private ENUM.GamePanelType m_TargetPanelType;
	public ENUM.GamePanelType TargetPanelType
	{
		get { return m_TargetPanelType; }
	}
	private UnityAction m_SceneAction;
	public UnityAction SceneAction
	{
		get { return m_SceneAction; }
	}

	// player perfs management
	public bool IsBatterySaving
	{
		// Read from ObscuredPrefs on each access; the second argument is the value used when the
		// key is missing.
		get { return ObscuredPrefs.GetBool("BatterySaving", false); }
	}
	public bool IsNotificationOn
	{
		get { return ObscuredPrefs.GetBool("Notification", true); }
	}
	public bool IsChatMarqueeOn
	{
		get { return ObscuredPrefs.GetBool("ChatMarquee", true); }
	}

	public bool IsShowSystemMessage
	{
		get { return ObscuredPrefs.GetBool("SystemMessage", true); }
	}

	public ENUM.SORT_TYPE SortType
	{
		set
		{
			ObscuredPrefs.SetInt("SortType", (int)value);
		}
		// Stored as the enum's integer; a missing key reads as 1.
		get { return (ENUM.SORT_TYPE)ObscuredPrefs.GetInt("SortType", 1); }
	}

    public string Language
    {
        get { return ObscuredPrefs.GetString("Language", "zh-TW"); }
    }

	/// 0 => ios
	/// 1 => android
	public int Device
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer ? 0 : 1; }
	}

	public bool openShopStoreRedPoint = false;

	/// <summary>
	/// Loads asynchronously; until the callback stores the object, GetParticle returns null.
	/// </summary>
	public void PreloadPowerUpParticle()
	{
		AssetBundleManager.Instance.LoadParticleEffectByPath("system/icon_enhence_004/icon_enhence_004", (obj) =>
		{
			powerEffectObj = obj;
		});
	}

	public GameObject GetParticle()
	{
		if (powerEffectObj != null)
		{
			return powerEffectObj;
		}
		else
		{
			return null;
		}
	}

	private string m_FirebaseToken = "abc";
	public string FirebaseToken { get { return m_FirebaseToken; } }

	private CLASS.TimeLeftInfo timeLeftInfo = new CLASS.TimeLeftInfo();
	private const string MOUSE_TAG = "MOUSE_TAG";
	private GameObject clickEffectObj;
	private GameObject powerEffectObj;
	private bool m_IsTransUpdate = false;
	/// <summary>
	/// Largest end times taken from the latest small-banner and lobby-icon replies; both stay 0
	/// until a reply sets them.
	/// </summary>
	private long m_FirstEndSmallBannerTime = 0;
	private long m_LobbyFirstEndTime = 0;
	/// <summary>
	/// Times that already have a waiting coroutine from RegisterOpenShopStoreRedPoint; entries are
	/// never removed, so each time is watched at most once per run.
	/// </summary>
	private List<long> openRedPointTimeList = new List<long>();

	public string TransData { get { return m_TransData; } }
	public bool IsTransUpdate { get { return m_IsTransUpdate; } }
	public bool ShouldCheckBL { get { return m_ShouldCheckBL; } }

	private string m_TransData;
	private bool m_ShouldCheckBL;

	#region server time
	/// <summary>
	/// True once a server time reply has arrived; while true, GetNowServerTime advances
	/// m_ServerTime each frame from getServerTimeTimestamp, the local UTC time of that reply.
	/// </summary>
	private bool countNowServerTime;
	private long getServerTimeTimestamp;
	private long m_ServerTime;
	public long ServerTime
	{
		get { return m_ServerTime; }
	}
	#endregion

	public CLASS.PlayerExpLvData playerExpLvData = new CLASS.PlayerExpLvData();

	private UnityAction actionAfterInitComplete = null;

	private GameObject m_ClickEffectObj = null;

	/// <summary>
	/// Runs once for the singleton: applies the frame rate from prefs, keeps this object across
	/// scenes, routes GameAPI push notifications and errors to this class, and starts the informal
	/// login, whose success loads the first scene.
	/// </summary>
	protected override void OnAwake()
	{
		SetFPS();
		
		DontDestroyOnLoad(gameObject);

		GameAPI.Instance.onNotification = CheckRefreshNotification;

		GameAPI.Instance.onError = ServerErrorCallBack;

		// The click-effect prefab is loaded once here and used as the template for every pooled
		// spawn in CheckMouseClickEffect.
		clickEffectObj = Resources.Load("Effect/Light/ClickEffect") as GameObject;

		LogRouterManager.Instance.Init();

		FBAPI.Instance.Init();

		API.Instance.InformalLogin(OnInformalLogin);
        API.Instance.ToollistVIPCallback(MonoBehaviourSingleton<GameManager>.Instance.OnVipBindBack);
	}

    /// <summary>
    /// Firebase is set up only when Init is called; FirebaseToken keeps its initial value until
    /// onTokenReceive runs.
    /// </summary>
    public void Init()
	{
		FirebaseInit();
	}

	/// <summary>
	/// Deletes the saved version and data entries for each MasterType handled in the switch; a type
	/// without a case keeps empty keys and is skipped by the StringCheck tests.
	/// </summary>
	public void ResetMasterData()
	{
		foreach (MasterType type in System.Enum.GetValues(typeof(MasterType)))
		{
			string verKey = string.Empty;
			string dataKey = string.Empty;

			switch (type)
			{
				case MasterType.Sometimes:
					verKey = CONST.MASTER_VERSION_SOMETIMES;
					dataKey = CONST.MASTER_DATA_SOMETIMES;
					break;
				case MasterType.Month:
					verKey = CONST.MASTER_VERSION_MONTH;
					dataKey = CONST.MASTER_DATA_MONTH;
					break;
				case MasterType.Idle:
					verKey = CONST.MASTER_VERSION_IDLE;
					dataKey = CONST.MASTER_DATA_IDLE;
					break;
				case MasterType.Daily:
					verKey = CONST.MASTER_VERSION_DAILY;
					dataKey = CONST.MASTER_DATA_DAILY;
					break;
				case MasterType.Char:
					verKey = CONST.MASTER_VERSION_CHAR;
					dataKey = CONST.MASTER_DATA_CHAR;
					break;
				case MasterType.Seldom:
					verKey = CONST.MASTER_VERSION_SELDOM;
					dataKey = CONST.MASTER_DATA_SELDOM;
					break;
				default:
					break;
			}

			if (Utility.StringCheck(verKey))
			{
				ObscuredPrefs.DeleteKey(verKey);
			}
			if (Utility.StringCheck(dataKey))
			{
				ObscuredPrefs.DeleteKey(dataKey);
			}
		}
	}

	public void SetTransData(string text)
	{
		m_TransData = text;
	}

	public void SetShouldCheckBL(bool shouldCheck)
	{
		m_ShouldCheckBL = shouldCheck;
	}

	public void SetIsTransUpdate(bool isUpdate)
	{
		m_IsTransUpdate = isUpdate;
	}

	// master data management
	private Dictionary<MasterType, bool> m_MasterUpdateDict = new Dictionary<MasterType, bool>();
	/// <summary>
	/// A type that was never set reads as false.
	/// </summary>
	public bool IsMasterUpdate(MasterType type)
	{
		return m_MasterUpdateDict.ContainsKey(type) && m_MasterUpdateDict[type] == true;
	}

	public void SetIsMasterUpdate(MasterType type, bool isUpdate)
	{
		m_MasterUpdateDict[type] = isUpdate;
	}

	/// <summary>
	/// A successful switch shows a dialog whose button restarts the game; a failed one is ignored.
	/// </summary>
	public void SetIOSSwitchCallback()
	{
		API.Instance.RegisteriOSSwitchCallback((isSuccess,userData) =>
		{
			if (isSuccess)
			{
				PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"),
					Localization.GetString("015000048"),
					MessageType.RestartGame);
			}
		});
	}

	/// <summary>
	/// On success loads the first scene by name; a failure leaves the current scene as it is.
	/// </summary>
	private void OnInformalLogin(bool isSuccess, object userData)
	{
		if (isSuccess)
		{
			SceneManager.LoadScene("GalleTecLogo");
		}
	}

	private enum SERVER_ERROR_ACTION_TYPE
	{
		NONE,
		GOTO_APP_STORE,
		SHOW_HINT,
		GOTO_TITLE,
		RETRY,
	}

	/// <summary>
	/// Maps an error code to one of the SERVER_ERROR_ACTION_TYPE reactions and shows the matching
	/// dialog. The mapping comes from the error_code_data master table when it is loaded, and from
	/// the built-in switch otherwise. action is the caller's follow-up and is used only for NONE
	/// and SHOW_HINT.
	/// </summary>
	public void ServerErrorCallBack(int error_code, UnityAction action, object userData)
	{
		List<ENUM.MasterData> masterList = new List<ENUM.MasterData>();
		string title = string.Empty;
		string message;
		SERVER_ERROR_ACTION_TYPE actionType;
		Dictionary<string, int> error_Data = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, int>>(ENUM.MasterData.error_code_data, masterList);
		if (error_Data != null)
		{
			title = Localization.GetString("016000012");

			if (error_Data.ContainsKey(error_code.ToString()))
			{
				message = Localization.GetString(error_code.ToString());

				// The table stores the enum's integer: 0 NONE, 1 GOTO_APP_STORE, 2 SHOW_HINT, 3
				// GOTO_TITLE, 4 RETRY; any other value falls to the default case below and shows
				// nothing.
				actionType = (SERVER_ERROR_ACTION_TYPE)error_Data[error_code.ToString()];
            }
            else
            {
                // A code missing from the table still gets a hint, with the number inserted into a
                // generic localized message.
                message = string.Format(Localization.GetString("040000008"), error_code);

                actionType = SERVER_ERROR_ACTION_TYPE.SHOW_HINT;
            }
		}
		else
		{
			// Used when the error table itself is unavailable, so texts are hard-coded. Codes 0,
			// 100, 110 and 120 offer a retry, 1011 sends the player to the store, and anything
			// else, 130 included, restarts at the title.
			title = "系統訊息";

			switch (error_code)
			{
				case 0:
				case 100:
					message = "請檢查您的網路環境，目前沒有網路。";
					actionType = SERVER_ERROR_ACTION_TYPE.RETRY;
					break;
				case 110:
					message = "伺服器沒有回應，請稍待片刻再重新嘗試。";
					actionType = SERVER_ERROR_ACTION_TYPE.RETRY;
					break;
				case 120:
					message = "當前伺服器繁忙，請稍待片刻再重新嘗試。";
					actionType = SERVER_ERROR_ACTION_TYPE.RETRY;
					break;
				case 130:
					message = "資料格式有誤，請稍待片刻再重新嘗試。";
					actionType = SERVER_ERROR_ACTION_TYPE.GOTO_TITLE;
					break;
				case 1011:
					message = "版本已更新 請至商店更新";
					actionType = SERVER_ERROR_ACTION_TYPE.GOTO_APP_STORE;
					break;
				default:
					message = "發生無法預期的錯誤" + error_code;
					actionType = SERVER_ERROR_ACTION_TYPE.GOTO_TITLE;
					break;
			}
		}

		// On the AccountCheck panel, codes 601 and 606 produce no dialog and only run action.
		if(GamePanelManager.Instance.CurrentPanel != null && GamePanelManager.Instance.CurrentPanel.type == ENUM.GamePanelType.AccountCheck)
		{
			if(error_code == 601 || error_code == 606)
            {
				actionType = SERVER_ERROR_ACTION_TYPE.NONE;
            }
		}

		switch (actionType)
		{
			case SERVER_ERROR_ACTION_TYPE.NONE:
				// NONE shows no dialog; with a null action nothing happens at all.
				if(action != null)
				{
					action();
                }
				break;
			case SERVER_ERROR_ACTION_TYPE.SHOW_HINT:
				if(action == null)
				{
					PanelManager.Instance.ShowCommonMessage(title, message, MessageType.Confirm);
				}
                else
                {
					PanelManager.Instance.ShowCommonMessage(title, message, action);
                }
				break;
			case SERVER_ERROR_ACTION_TYPE.GOTO_APP_STORE:
				PanelManager.Instance.ShowCommonMessage(title, message,MessageType.Update);
				break;
			case SERVER_ERROR_ACTION_TYPE.GOTO_TITLE:
				PanelManager.Instance.ShowCommonMessage(title, message, MessageType.RestartGame);
				break;
			case SERVER_ERROR_ACTION_TYPE.RETRY:
				PanelManager.Instance.ShowCommonMessage(title, message, MessageType.RetryApi);
				break;
			default:
				break;
		}

		// The list passed to the table lookup is handed to ResetMasterData after the dialog,
		// whatever reaction was chosen.
		MasterDataManager.Instance.ResetMasterData(masterList);
	}

	/// <summary>
	/// Called after a VIP phone bind. On success it claims a fixed system reward and shows the
	/// items with refreshLocalPlayerItemData set; a failed claim or an empty reward list shows
	/// nothing.
	/// </summary>
	public void OnVipBindBack(bool isSuccess, object mobj)
    {
        if (isSuccess)
        {
            GameAPI.Instance.System_Receive_Systemreward("vip_phone_test", (isSuccess2, errorCode, userData) =>
            {
                if (isSuccess2 && GameAPI.Instance.GetSystem_Receive_Systemreward().reward_list.Length > 0)
                {
                    var rewardList = GameAPI.Instance.GetSystem_Receive_Systemreward().reward_list;

                    CLASS.ItemInfo[] itemInfoArray = new CLASS.ItemInfo[rewardList.Length];

                    for(int i = 0; i < rewardList.Length; i++)
                    {
                        itemInfoArray[i] = new CLASS.ItemInfo(rewardList[i].reward_id, (ENUM.ItemOneSlotType)rewardList[i].reward_type, rewardList[i].quantity, rewardList[i].reward_lv);
                    }

                    GameManager.Instance.ShowCommonObtain(itemInfoArray, true);
                }
            });
        }
	}

    private void OnSystem_Receive_Systemreward(bool isSuccess, int errorCode, object mobj)
    {
        if (isSuccess)
        {
			PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"),
				Localization.GetString("015000058"), MessageType.Confirm);

		}
		else
        {
            PanelManager.Instance.ShowToastMessage("System_Receive_Systemreward Error", 1.5f);
		}
    }

	/// <summary>
	/// Runs the four per-frame checks in this order on every frame while this object is active.
	/// </summary>
	private void Update()
	{
		CheckMouseClickEffect();
		BackButton();
		StaminaTimer();
		GetNowServerTime();
	}
	
	/// <summary>
	/// Spawns a pooled click effect under this object at the press point and schedules its return
	/// to the pool after 0.8 s.
	/// </summary>
	private void CheckMouseClickEffect()
	{
		if (Input.GetMouseButtonDown(0))
		{
			GameObject obj = PoolManager.Instance.Spawn(MOUSE_TAG, clickEffectObj);
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// The point converted from Input.mousePosition uses a depth of 0; z is then fixed at
			// 60.
			mousePos.z = 60;
			obj.transform.localPosition = mousePos;
			obj.transform.SetParent(gameObject.transform);
			obj.SetActive(true);
			// Only the newest effect is tracked here; older ones still return to the pool through
			// their own coroutine.
			m_ClickEffectObj = obj;
			StartCoroutine(DelayDespawnObj(obj));
		}
	}
	
	private IEnumerator DelayDespawnObj(GameObject obj)
	{
		yield return new WaitForSeconds(0.8f);

		m_ClickEffectObj = null;
		PoolManager.Instance.Despawn(MOUSE_TAG, obj);
	}

	/// <summary>
	/// Returns the most recently spawned effect to the pool right away, if one is tracked.
	/// </summary>
	public void DisableMouseEffect()
    {
		if (m_ClickEffectObj != null)
		{
			PoolManager.Instance.Despawn(MOUSE_TAG, m_ClickEffectObj);
		}
	}

	private void FirebaseInit()
	{
		FirebaseAPI.Instance.Init(onTokenReceive, OnMessage);
	}

	/// <summary>
	/// Stores the token, or "0" when Utility.StringCheck fails for it; the raw token is still
	/// passed to AFUninstall and the log.
	/// </summary>
	public void onTokenReceive(string token)
	{
		m_FirebaseToken = Utility.StringCheck(token) ? token : "0";

		API.Instance.AFUninstall(token);
		
		Utility.DebugLog("Firebase Message Token => " + token);
	}

	public void OnMessage(string from, IDictionary<string, string> message)
	{
		Utility.DebugLog("Firebase Message From => " + from + "message => " + message);
	}

	/// <summary>
	/// Acts only on the frame Esc is pressed, and not while IsButtonLocked is true or an event is
	/// playing.
	/// </summary>
	public void BackButton()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && !IsButtonLocked && !EventManager.Instance.IsPlaying)
		{
			// A registered onBack replaces all built-in handling below; LoadScene clears it, so
			// each scene has to register again.
			if (onBack != null)
			{
				onBack();
			}
			else
			{
				switch (SceneManager.GetActiveScene().name)
				{
					case "Menu":
						// In Menu, with no pop panel open or only chat, Esc goes back one panel.
						// If the open pop is the exit prompt it is cancelled; any other pop panel
						// is closed.
						if (GamePanelManager.Instance.CurrentPopPanelType == ENUM.PopPanelType.None || GamePanelManager.Instance.CurrentPopPanelType == ENUM.PopPanelType.Chat)
						{
							PanelManager.Instance.ShowPreviousPanel();
						}
						else if (PanelManager.Instance.IsExitPop)
						{
							PanelManager.Instance.OnBackCancelAction();
						}
						else
						{
							PanelManager.Instance.ClosePopPanel(GamePanelManager.Instance.CurrentPopPanelType);
						}
						break;
					case "Title":
						// In Title, Esc opens the exit-game prompt and marks it with SetIsExitPop,
						// so the next Esc cancels it through OnBackCancelAction.
						if (GamePanelManager.Instance.CurrentPopPanelType == ENUM.PopPanelType.None || GamePanelManager.Instance.CurrentPopPanelType == ENUM.PopPanelType.Chat)
						{
							PanelManager.Instance.SetIsExitPop(true);
							PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"),
								Localization.GetString("015000054"),
								MessageType.ExitGame);
						}
						else if (PanelManager.Instance.IsExitPop)
						{
							PanelManager.Instance.OnBackCancelAction();
						}
						else
						{
							PanelManager.Instance.ClosePopPanel(GamePanelManager.Instance.CurrentPopPanelType);
						}
						break;
					case "Room":
						if (GamePanelManager.Instance.CurrentPopPanelType == ENUM.PopPanelType.None || GamePanelManager.Instance.CurrentPopPanelType == ENUM.PopPanelType.Chat)
						{
							UnityAction middleEvent = delegate
							{
								LoadScenes("Menu");
							};

							// The first button's action loads Menu; the second entry is null, so
							// that button carries no extra action.
							PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"),
								Localization.GetString("805020337"),
								new UnityAction[] { middleEvent, null });
						}
						else
						{
							PanelManager.Instance.ClosePopPanel(GamePanelManager.Instance.CurrentPopPanelType);
						}
						break;
					case "RoomFriend":
						if (GamePanelManager.Instance.CurrentPopPanelType == ENUM.PopPanelType.None || GamePanelManager.Instance.CurrentPopPanelType == ENUM.PopPanelType.Chat)
						{
							UnityAction middleEvent = delegate
							{
								LoadScenes("Room");
							};

							PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"),
								Localization.GetString("805020338"),
								new UnityAction[] { middleEvent, null });
						}
						else
						{
							PanelManager.Instance.ClosePopPanel(GamePanelManager.Instance.CurrentPopPanelType);
						}
						break;
					default:
						break;
				}
			}
			// Locks Esc for half a second after any handled press, even when no scene case
			// matched.
			BackReset();
		}
	}

	/// <summary>
	/// Sets m_BackButtonLocked, which feeds IsButtonLocked, and starts a 0.5 s DOTween timer to
	/// clear it; any earlier timer is killed first.
	/// </summary>
	private void BackReset()
	{
		m_BackButtonLocked = true;

		if (m_BackSequence != null)
		{
			m_BackSequence.Kill();
		}
		m_BackSequence = DOTween.Sequence();

		m_BackSequence.AppendInterval(0.5f).AppendCallback(delegate
		{
			m_BackButtonLocked = false;
		});
	}

	/// <summary>
	/// 30 fps in battery-saving mode, else 60. IsBatterySaving is read only at this call, so run it
	/// again after the pref changes.
	/// </summary>
	public void SetFPS()
	{
		Application.targetFrameRate = IsBatterySaving ? 30 : 60;
	}

	/// <summary>
	/// Adds the handler on each call, so calling it twice would run OnSceneChanged twice per scene
	/// change.
	/// </summary>
	public void RegisterSceneListener()
	{
		SceneManager.activeSceneChanged += OnSceneChanged;
	}

	/// <summary>
	/// Entry point for scene changes: marks IsChangingScene, kills every running DOTween tween,
	/// then starts the async load.
	/// </summary>
	public void LoadScenes(string target)
	{
		IsChangingScene = true;
		// KillAll also ends sequences this class uses as timers, such as the Esc unlock, the auth
		// retry and the purchase-result poll.
		DOTween.KillAll();
		StartCoroutine(LoadScene(target));
	}

	/// <summary>
	/// Hides or closes chat and drops the per-scene hooks before loading, so handlers from the old
	/// scene are not called during or after the load.
	/// </summary>
	public IEnumerator LoadScene(string target)
	{
		MonoBehaviourSingleton<ChatManager>.Instance.SetChatBtnActive(false);

		if (PanelManager.Instance.HasPopPanel(ENUM.PopPanelType.Chat))
		{
			MonoBehaviourSingleton<ChatManager>.Instance.CloseChatWindow();
		}

		MonoBehaviourSingleton<ChatManager>.Instance.onGuildNotice = null;

		GameManager.Instance.onBack = null;
		// Recorded before the load starts, so the next scene can read FromSceneName.
		m_FromSceneName = SceneManager.GetActiveScene().name;
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(target);
		while (!asyncLoad.isDone)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Stores a one-shot action and a target panel, which outlive the scene load because this
	/// object is kept across scenes. ExecuteSceneAction runs the action once and clears it;
	/// TargetPanelType stays until set again.
	/// </summary>
	public void SetSceneAction(UnityAction action, ENUM.GamePanelType type)
	{
		m_SceneAction = action;
		m_TargetPanelType = type;
	}

	public void SetTargetPanelType(ENUM.GamePanelType type)
	{
		m_TargetPanelType = type;
	}

	public void ExecuteSceneAction()
	{
		if (m_SceneAction != null)
		{
			m_SceneAction();
			m_SceneAction = null;
		}
	}

	/// <summary>
	/// Called only after RegisterSceneListener has run; it is also the only place IsChangingScene
	/// goes back to false.
	/// </summary>
	private void OnSceneChanged(Scene from, Scene to)
	{
		PanelManager.Instance.Clear();
		PoolManager.Instance.ClearAll();
		GamePanelManager.Instance.Clear();
		Resources.UnloadUnusedAssets();
		IsChangingScene = false;

		// Every scene except the three named start-up scenes opens with the loading panel.
		if (to.name != "GalleTecLogo" && to.name != "OpeningMovie" && to.name != "Title")
		{
			PanelManager.Instance.ShowPanel(ENUM.GamePanelType.Loading);
		}
	}

	public void SetButtonLock(bool isLocked)
	{
		m_ButtonLocked = isLocked;
	}

	/// <summary>
	/// Runs every frame from Update and works only while cached player data exists.
	/// </summary>
	public void StaminaTimer()
	{
		APIClass.Player_Me apPlayer = GameAPI.Instance.GetPlayer_Me();
		
		if (apPlayer != null && apPlayer.user_data != null)
		{
			// Seconds until the next stamina point: the server-given timestamp minus the current
			// UTC time. While it is positive, the value only drives the countdown text.
			int secondsLeft = apPlayer.user_data.ap_surplus_timestamp - (int)Utility.GetUtcTimestamp();
			float countdown = 0f;

			if (secondsLeft > 0)
			{
				countdown = secondsLeft;
			}
			else
			{
				// add ap
				System.DateTime nextDateTime = DateTime.Now.AddSeconds(apPlayer.user_data.ap_restore_sec);
				// When the timer has run out, the next tick is set ap_restore_sec ahead of the
				// local clock and one point is granted locally.
				apPlayer.user_data.ap_surplus_timestamp = (int)(Utility.GetTimestamp(nextDateTime));
				// Never lowers ap: a value above ap_max is kept, otherwise ap rises by one and is
				// capped at ap_max. With ap_max 10, 9 becomes 10, 10 stays 10 and 12 stays 12.
				apPlayer.user_data.ap = apPlayer.user_data.ap > apPlayer.user_data.ap_max ? apPlayer.user_data.ap : apPlayer.user_data.ap + 1 >= apPlayer.user_data.ap_max ? apPlayer.user_data.ap_max : apPlayer.user_data.ap + 1;
                
                if (onApRefresh != null)
				{
					onApRefresh();
				}
			}

			// On a refill frame countdown stays 0, so onStamina is not called that frame.
			if (countdown > 0)
			{
				// Example: countdown = 125 shows as "02:05". Minutes are not capped at 59, so 3725 seconds
				// shows as "62:05".
				int timeMin = (int)(countdown / 60);
				int timeSec = (int)(countdown % 60);

				if (onStamina != null)
				{
					onStamina(string.Format("{0:00}", timeMin) + ":" + string.Format("{0:00}", timeSec));
                }
			}
		}
    }

    /// <summary>
    /// Applies a server push message to cached data section by section (currency, stamina, level,
    /// experience, quartz) and fires the matching refresh delegate for each section present.
    /// </summary>
    private void CheckRefreshNotification(string jsonStr)
	{
		// The raw dictionary is used only to test which sections and currency ids are present;
		// values are read from the typed object built from the same JSON below. A message without
		// the refresh key is ignored.
		Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(jsonStr);

		if (!dict.ContainsKey(CONST.Refresh_Notification_Key))
		{
			return;
		}

		Dictionary<string, object> refreshNotificationDict = (Dictionary<string, object>)dict[CONST.Refresh_Notification_Key];
		CLASS.Refresh_Notification refreshNotification = MonoBehaviourSingleton<ApiGenerator>.Instance.JSONPopulate<CLASS.Refresh_Notification>(jsonStr, typeof(CLASS.Refresh_Notification)) as CLASS.Refresh_Notification;

		// currency
		if (refreshNotificationDict.ContainsKey(CONST.Refresh_Notification_Key_Currency))
		{
			APIClass.Player_Me.User_Data apUserData = GameAPI.Instance.GetPlayer_Me().user_data;
			Dictionary<string, object> currencyDict = (Dictionary<string, object>)refreshNotificationDict[CONST.Refresh_Notification_Key_Currency];

			// Currency ids arrive as the enum's integer value in string form; enum members missing
			// from the payload are skipped.
			foreach (ENUM.Currency type in System.Enum.GetValues(typeof(ENUM.Currency)))
			{
				if (currencyDict.ContainsKey(((int)type).ToString()))
				{
					// Wood and stone points are not copied into user data; they go to the cached
					// house object below. Other currencies are written through Utility.SetValue to
					// the user-data member named like the enum member.
					if (type != ENUM.Currency.wood_point && type != ENUM.Currency.stone_point)
					{
						Utility.SetValue(apUserData, type.ToString(), refreshNotification.refresh_notification.currency[((int)type).ToString()]);
					}

					switch (type)
					{
						case ENUM.Currency.guild_gold:
							if (onGuildCoinRefresh != null)
							{
								onGuildCoinRefresh();
							}
							break;
						case ENUM.Currency.gold:
							if (onGoldRefresh != null)
							{
								onGoldRefresh();
							}
							break;

						case ENUM.Currency.wood_point:
						case ENUM.Currency.stone_point:
							// If no house data is cached, the value is dropped and onRoomRefresh
							// is not fired.
							int wpoint = refreshNotification.refresh_notification.currency[((int)type).ToString()];

							APIClass.House_Get_Me_House house = GameAPI.Instance.GetHouse_Get_Me_House();
							if (house != null)
                            {
								if (type == ENUM.Currency.wood_point)
                                {
                                    house.wood_point = wpoint;
                                }
                                else if (type == ENUM.Currency.stone_point)
                                {
									house.stone_point = wpoint;
								}
						
								if (onRoomRefresh != null)
								{
									onRoomRefresh();
								}
							}
							break;

						default:
							break;
					}
				}
			}
		}

		// ap
		if (refreshNotificationDict.ContainsKey(CONST.Refresh_Notification_Key_Ap))
		{
			APIClass.Player_Me.User_Data apUserData = GameAPI.Instance.GetPlayer_Me().user_data;

			foreach (string key in refreshNotification.refresh_notification.ap_info.Keys)
			{
				Utility.SetValue(apUserData, key, refreshNotification.refresh_notification.ap_info[key]);
			}

			if (onApRefresh != null)
			{
				onApRefresh();
			}
		}

		// player level
		if (GameAPI.Instance.GetPlayer_Me() != null)
		{
			// oldLv is captured before any update on every message while player data exists, even
			// when no level change arrives, so it holds the level from before this message.
			playerExpLvData.oldLv = GameAPI.Instance.GetPlayer_Me().user_data.level;
		}
		if (refreshNotificationDict.ContainsKey(CONST.Refresh_Notification_Key_Player_Level))
		{
			// Set to true here and never cleared within this class.
			playerExpLvData.needShowLvUpAnimation = true;
			API.EventLog("GET_LEVEL", "0", refreshNotification.refresh_notification.player_level.ToString());
			GameAPI.Instance.GetPlayer_Me().user_data.level = refreshNotification.refresh_notification.player_level;

			if (onPlayerLevelRefresh != null)
			{
				onPlayerLevelRefresh();
			}
		}

		// player exp
		if (GameAPI.Instance.GetPlayer_Me() != null)
		{
			// oldExp is captured the same way as oldLv, before the exp section is applied.
			playerExpLvData.oldExp = GameAPI.Instance.GetPlayer_Me().user_data.exp;
		}
		if (refreshNotificationDict.ContainsKey(CONST.Refresh_Notification_Key_Player_Exp))
		{
			API.EventLog("GET_LEVEL", "1", refreshNotification.refresh_notification.player_exp.ToString());
			GameAPI.Instance.GetPlayer_Me().user_data.exp = refreshNotification.refresh_notification.player_exp;
			if (onPlayerExpRefresh != null)
			{
				onPlayerExpRefresh();
			}
		}

		// quartz
		if (refreshNotificationDict.ContainsKey(CONST.Refresh_Notification_Key_Quartz))
		{
			// Without cached quartz data the update is dropped and a full query is sent instead;
			// onQuartzRefresh is not called in that case.
			if (GameAPI.Instance.GetPlayer_Query_Quartz() == null)
			{
				GameAPI.Instance.Player_Query_Quartz();
			}
			else
			{
				Dictionary<string, int> apQuartzData = GameAPI.Instance.GetPlayer_Query_Quartz().quartz_data;

				foreach (string key in refreshNotification.refresh_notification.quartz.Keys)
				{
					// Only ids already in the cache are updated; ids that are new in the message
					// are ignored.
					if (apQuartzData.ContainsKey(key))
					{
						apQuartzData[key] = refreshNotification.refresh_notification.quartz[key];
					}
				}

				if (onQuartzRefresh != null)
				{
					onQuartzRefresh();
				}
            }
        }
    }

	#region api

	/// <summary>
	/// On success passes the single uid to DataManager as a one-element array.
	/// </summary>
	public void Friend_Receiveap(string uid)
    {
		GameAPI.Instance.Friend_Receiveap(uid, (isSuccess, errorCode, userData) =>
		{
			if (isSuccess)
			{
				DataManager.Instance.SuccessReceiveApFromFriendPage(new string[] { uid });
			}
		});
	}

	/// <summary>
	/// After a successful sweep, mirrors the result into cached data without refetching: Elite
	/// sweep counts grow by count, and Item-type loot is added to the local inventory.
	/// </summary>
	public void Player_Stage_sweep(string stageId, int count, UnityAction action = null)
	{
		GameAPI.Instance.Player_Stage_Sweep(stageId, count, (isSuccess, errorCode, userData) =>
		{
			if (isSuccess)
			{
				Dictionary<string, MasterClass.Stage_Data> apStage = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data);
				// 狩獵場次數更新
				if (DataManager.Instance.GetStageAreaType(stageId) == ENUM.AreaType.Elite)
				{
					Dictionary<string, APIClass.Player_Stage.Stage_Data> stageData = GameAPI.Instance.GetPlayer_Stage().stage_data;
					int stageType = apStage[stageId].type;
					// The stage's type must already have an entry containing this stage in the
					// cached stage data, or the indexer throws.
					stageData[stageType.ToString()].stage[stageId].sweep_count += count;
				}

				// 掃蕩獎勵處理
				var loot = GameAPI.Instance.GetPlayer_Stage_Sweep().stage_loot;

				if (loot.Length > 0)
				{
					for (int i = 0; i < loot.Length; i++)
					{
						if (loot[i] != null)
						{
							for (int j = 0; j < loot[i].Length; j++)
							{
								// Loot of any other reward type is not added here.
								if (loot[i][j].reward_type == (int)ENUM.ItemOneSlotType.Item) //ITEM type == 2
								{
									DataManager.Instance.AddPlayerItem(loot[i][j].reward_id, loot[i][j].quantity);
								}
							}
						}
					}
				}

                CheckSetGetTravelShopDataFlag(GameAPI.Instance.GetPlayer_Stage_Sweep().shop_mystic_is_active);

                if (action != null)
				{
					action();
				}
			}
		});
    }

    /// <summary>
    /// Does nothing once the flag is true. While it is false, it takes shouldGet and also sets
    /// showTravelShopHint, even when shouldGet is false.
    /// </summary>
    public void CheckSetGetTravelShopDataFlag(bool shouldGet)
	{
		if (!DataManager.Instance.shouldGetTravelShopDataInGameLobby)
		{
			DataManager.Instance.shouldGetTravelShopDataInGameLobby = shouldGet;
			DataManager.Instance.showTravelShopHint = true;
		}
	}

	/// <summary>
	/// Only the travel-shop flag and action follow a success; a failure does nothing here.
	/// </summary>
	public void Player_Stage_Victory(int[] evaluate, int score, UnityAction action = null)
	{
		GameAPI.Instance.Player_Stage_Victory(evaluate, score, (isSuccess, errorCode, userData) =>
		{
			if (isSuccess)
			{
				CheckSetGetTravelShopDataFlag(GameAPI.Instance.GetPlayer_Stage_Victory().shop_mystic_is_active);

				if (action != null)
				{
					action();
				}
			}
		});
	}

	/// <summary>
	/// Requests banner type 1, then hands both the banner ids and the full response to DataManager;
	/// action runs only on success.
	/// </summary>
	public void System_Get_Big_Banner(UnityAction action = null)
	{
		GameAPI.Instance.System_Get_Banner(1, "zh-TW", (isSuccess, errorCode, userData) =>
		{
			if (isSuccess)
			{
				List<string> bannerData = new List<string>();

				foreach (var banner_id in GameAPI.Instance.GetSystem_Get_Banner().banner_data.Keys)
				{
					bannerData.Add(banner_id);
				}
				DataManager.Instance.CheckSaveBigBannerId(bannerData);

				DataManager.Instance.SaveBigBannerData(GameAPI.Instance.GetSystem_Get_Banner());

				if (action != null)
				{
					action();
				}
			}
		});
	}

	/// <summary>
	/// m_LobbyFirstEndTime is reset, then becomes the largest positive end_at among lobby icons,
	/// skipping first_topup; it stays 0 when no icon qualifies.
	/// </summary>
	public void GetEvent_Lobby_Icon_List(UnityAction action = null)
    {
		GameAPI.Instance.Event_Lobby_Icon_List(
			(isSuccess, errorCode, userData) => 
			{
			if (isSuccess)
			{
				m_LobbyFirstEndTime = 0;
				foreach (var lobby_id in GameAPI.Instance.GetEvent_Lobby_Icon_List().lobby_icons.Keys)
				{
					if (GameAPI.Instance.GetEvent_Lobby_Icon_List().lobby_icons[lobby_id].end_at > 0 && !lobby_id.Equals("first_topup"))
					{
						if (m_LobbyFirstEndTime == 0)
						{
							m_LobbyFirstEndTime = GameAPI.Instance.GetEvent_Lobby_Icon_List().lobby_icons[lobby_id].end_at;
						}
						else
						{
							if (m_LobbyFirstEndTime < GameAPI.Instance.GetEvent_Lobby_Icon_List().lobby_icons[lobby_id].end_at)
							{
								m_LobbyFirstEndTime = GameAPI.Instance.GetEvent_Lobby_Icon_List().lobby_icons[lobby_id].end_at;
							}
						}
					}
				}

				if (action != null)
				{
					action();
				}
			}
		});
    }

	public long GetSmallBannerEndTime()
    {
		return m_FirstEndSmallBannerTime;
    }

	public long GetLobbyIconEndTime()
    {
		return m_LobbyFirstEndTime;
	}

	/// <summary>
	/// m_FirstEndSmallBannerTime ends as the largest end_time among the returned banners: end times
	/// 500, 300 and 800 give 800. With no banners it stays 0.
	/// </summary>
	public void System_Get_Small_Banner(UnityAction action = null)
	{
		GameAPI.Instance.System_Get_Banner(2, "zh-TW", (isSuccess, errorCode, userData) =>
		{
			if (isSuccess)
			{
				m_FirstEndSmallBannerTime = 0;
				foreach (var banner_id in GameAPI.Instance.GetSystem_Get_Banner().banner_data.Keys)
                {
					if (m_FirstEndSmallBannerTime == 0)
                    {
						m_FirstEndSmallBannerTime = GameAPI.Instance.GetSystem_Get_Banner().banner_data[banner_id].end_time;
                    }
                    else
                    {
						if (m_FirstEndSmallBannerTime < GameAPI.Instance.GetSystem_Get_Banner().banner_data[banner_id].end_time)
						{
							m_FirstEndSmallBannerTime = GameAPI.Instance.GetSystem_Get_Banner().banner_data[banner_id].end_time;
						}
                    }
				}
				if (action != null)
				{
					action();
				}
			}
		});
	}
	#endregion

	/// <summary>
	/// Builds a localization key from a fixed prefix and the value padded to two digits; a type of
	/// 3 gives key 036000003.
	/// </summary>
	public string GetCharAttributeStr(object type)
	{
		string keyPrefix = "0360000";
		string valueStr = Utility.LoadInt(type, 0).ToString("00");

		return Localization.GetString(keyPrefix + valueStr);
	}
	
	/// <summary>
	/// Builds a coloured countdown to endTime, measured against the current ServerTime estimate,
	/// and stores all parts in timeLeftInfo before returning it.
	/// </summary>
	public CLASS.TimeLeftInfo CheckTimeLeft(double endTime, bool isUnixTimestamp = false)
	{
		string colorStr = "<color=#FFFFFFFF>";
		string dayHourColorStr = "<color=#FFFF00FF>";
		string minSecColorStr = "<color=#FF3000FF>";
		string colorEndStr = "</color>";

		string displayStringColorStr = string.Empty;
		string displayString = string.Empty;
		bool timeOut = false;

		// With isUnixTimestamp, endTime is an absolute timestamp; otherwise it is a number of
		// seconds added to ServerTime, so a relative 0 is already timed out.
		DateTime dateTime = isUnixTimestamp
			? Utility.ReturnUtcTimestamp((long)endTime)
			: Utility.ReturnUtcTimestamp(ServerTime).AddSeconds(endTime);

		TimeSpan timeSpan = dateTime.Subtract(Utility.ReturnUtcTimestamp(ServerTime));

		// A day or more shows days and hours in white: 90061 s (1 day, 1 h, 1 min, 1 s) shows day
		// 1 and hour 1, and the minutes are dropped.
		if (timeSpan.Days > 0)
		{
			displayString = colorStr + string.Format(Localization.GetString("001000044"), timeSpan.Days) + " " + string.Format(Localization.GetString("001000045"), timeSpan.Hours) + colorEndStr;
			displayStringColorStr = colorStr;
		}
		else if (timeSpan.Hours > 0)
		{
			// Under a day but at least an hour shows hours and minutes in yellow; 3700 s gives 1 h
			// 1 min.
			displayString = dayHourColorStr + string.Format(Localization.GetString("001000045"), timeSpan.Hours) + " " + string.Format(Localization.GetString("001000046"), timeSpan.Minutes) + colorEndStr;
			displayStringColorStr = dayHourColorStr;
		}
		else if (timeSpan.Minutes > 0 || timeSpan.Seconds > 0)
		{
			// Under an hour shows minutes and seconds in red; 45 s gives 0 min 45 s.
			displayString = minSecColorStr + string.Format(Localization.GetString("001000046"), timeSpan.Minutes) + " " + string.Format(Localization.GetString("001000047"), timeSpan.Seconds) + colorEndStr;
			displayStringColorStr = minSecColorStr;
		}
		else if (timeSpan.Seconds <= 0)
		{
			// Reached when no component is positive. TimeSpan components share one sign, so this
			// covers an end time now or in the past; it is shown as zero and flagged timeOut.
			displayString = minSecColorStr + string.Format(Localization.GetString("001000046"), 0) + " " + string.Format(Localization.GetString("001000047"), 0) + colorEndStr;
			timeOut = true;
			displayStringColorStr = minSecColorStr;
		}

		timeLeftInfo.dateTime = dateTime;
		timeLeftInfo.timeSpan = timeSpan;
		timeLeftInfo.displayString = displayString;
		timeLeftInfo.timeOut = timeOut;
		timeLeftInfo.displayStringColorStr = displayStringColorStr;

		return timeLeftInfo;
	}

	/// <summary>
	/// Stores the array on DataManager before the length check; an empty array is stored but opens
	/// no popup.
	/// </summary>
	public void ShowCommonObtain(CLASS.ItemInfo[] itemInfoArray, bool refreshLocalPlayerItemData = false, UnityAction actionAfterClickOK = null)
	{
		DataManager.Instance.commonObtainItemInfoArray = itemInfoArray;

		if (DataManager.Instance.commonObtainItemInfoArray.Length > 0)
		{
			PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.CommonObtain, refreshLocalPlayerItemData, actionAfterClickOK);
			PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.CommonObtain);
		}
	}

	/// <summary>
	/// Counts UTF-8 bytes, not characters: "abc" is 3 bytes, while most CJK characters take 3 bytes
	/// each, so two of them count as 6.
	/// </summary>
	public bool CheckTextBytes(string txt, int targetCount)
	{
		if (Encoding.UTF8.GetBytes(txt).Length > targetCount)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Rejects text equal, ignoring case, to any localized string with a key from 022000001 to
	/// 022000641. It then rejects any text containing a non-word character or an underscore. Only
	/// whole-string equality is tested against those entries, not containment.
	/// </summary>
	public bool CheckTextLegal(string txt)
	{
		int banWordEnd = 642;

		for (int i = 1; i < banWordEnd; ++i)
		{ 
			// The format pads i to six digits, so i = 7 gives key 022000007.
			string banWord = Localization.GetString("022" + string.Format("{0:000000}", i));

			if (string.Compare(txt, banWord, true, CultureInfo.InvariantCulture) == 0)
            {
				return false;
            }
		}

		// \W in .NET regex is Unicode-aware, so letters and digits of any script pass while
		// spaces, punctuation and symbols fail; "ab c" and "ab_c" are both rejected.
		var _match = System.Text.RegularExpressions.Regex.Match(txt, @"[\W_]+");

		if (_match.Success)
		{
			return false;
		}

		return true;
	}
	/// <summary>
	/// Places and scales a character picture from per-character master offsets; charID must exist
	/// in character_data or the lookup throws.
	/// </summary>
	public void SetCharTexture(ENUM.CharDisplayType mType, string charID, RawImage mTexture)
	{
		Dictionary<string, MasterClass.Character_Data> apChars = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(ENUM.MasterData.character_data);
		switch (mType)
		{
			case ENUM.CharDisplayType.wide:
				float big_x = apChars[charID].picture_big_x;
				float big_y = apChars[charID].picture_big_y;
				// Offsets are added to the image's current localPosition and written as
				// anchoredPosition, so the result depends on where the image sits when this is
				// called.
				Vector2 char_pos = new Vector2(mTexture.transform.localPosition.x + big_x, mTexture.transform.localPosition.y + big_y);
				mTexture.GetComponent<RectTransform>().anchoredPosition = char_pos;

				float big_scale = apChars[charID].picture_big_scale_xy;
				Vector2 char_scale = new Vector2(big_scale, big_scale);
				mTexture.transform.localScale = char_scale;

				break;

			case ENUM.CharDisplayType.narrow:
				float small_x = apChars[charID].picture_small_x;
				float small_y = apChars[charID].picture_small_y;
				Vector2 char_small_pos = new Vector2(mTexture.transform.localPosition.x + small_x, mTexture.transform.localPosition.y + small_y);
				mTexture.GetComponent<RectTransform>().anchoredPosition = char_small_pos; ;

				float small_scale = apChars[charID].picture_small_scale_xy;
				Vector2 char_small_scale = new Vector2(small_scale, small_scale);
				mTexture.transform.localScale = char_small_scale;

				// Only the narrow layout sets a rotation; the wide layout leaves the current
				// rotation unchanged.
				float rotation = apChars[charID].picture_rotation;
				mTexture.transform.eulerAngles = new Vector3(0, 0, rotation);
				break;
		}
	}

	/// <summary>
	/// Logs the quit event, then sets the static IsQuitting flag.
	/// </summary>
	private void OnApplicationQuit()
	{
		API.EventLog("GAME_QUIT");
		IsQuitting = true;
	}

	/// <summary>
	/// On losing focus, schedules local notifications for full stamina, event stamina and full PVP
	/// attempts. On regaining focus, it clears them, resyncs server time, rebuilds stamina locally
	/// and re-checks the platform login.
	/// </summary>
	private void OnApplicationFocus(bool isFocus)
	{
        if (!isFocus)
        {
			// With notifications turned off, pending ones are cleared and nothing is scheduled,
			// PVP included.
			if (!IsNotificationOn)
			{
				API.Instance.ClearLocalNotification();
				return;
			}

			if (GameAPI.Instance.GetLogin() != null && Utility.StringCheck(GameAPI.Instance.GetLogin().uid))
			{
				if (GameAPI.Instance.GetPlayer_Me() != null && GameAPI.Instance.GetPlayer_Me().user_data != null)
				{
					// AP time
					long apWaitTime = GameAPI.Instance.GetPlayer_Me().user_data.ap_full_timestamp - ServerTime;

					// apWaitTime is the seconds until stamina is full, from the server's full-at
					// timestamp and the current ServerTime estimate.
					if (apWaitTime > 0)
					{
						// The hour test uses the local clock time at which stamina fills, so a
						// fill between 0:00 and 8:59 local time gets no notification.
						System.DateTime apCurrentTime = DateTime.Now.AddSeconds(apWaitTime);

						//可獲得通知時間為上午9點以後
						
						if (apCurrentTime.Hour >= 9)
						{
								string message = Localization.GetString("015000044");
								string title = Localization.GetString("015000045");

								API.Instance.RegisterLocalNotification(message, title, (int)apWaitTime);
						}
					}
				}

				// Event stamina notifications are scheduled whenever a login uid exists, even if
				// Player_Me data is missing.
				RegisterReceiveEventApNotification();
			}

			APIClass.Event_Pvp_Info pvpInfo = GameAPI.Instance.GetEvent_Pvp_Info();
			if (pvpInfo != null)
            {
				// Scheduled only when a full-at time is set and attempts are below the maximum;
				// the delay is measured from ServerTime.
				if (pvpInfo.pvp_data.fight_times_full_timestamp > 0 && pvpInfo.pvp_data.fight_times < pvpInfo.pvp_data.fight_times_max)
				{
					long fightTimesWaitTime = pvpInfo.pvp_data.fight_times_full_timestamp - ServerTime;

					if (fightTimesWaitTime > 0)
					{
						string message = Localization.GetString("039000010");
						string title = Localization.GetString("039000009");

						API.Instance.RegisterLocalNotification(message, title, (int)fightTimesWaitTime);
					}
				}
			}
		}
        else
        {
			API.EventLog("GAME_RESUME");
			
			API.Instance.ClearLocalNotification();

			// The reply arrives asynchronously, so the stamina rebuild below still uses the
			// previous ServerTime estimate.
			GetServerTime();

			if (GameAPI.Instance.GetLogin() != null && Utility.StringCheck(GameAPI.Instance.GetLogin().uid)
				&& GameAPI.Instance.GetPlayer_Me() != null && GameAPI.Instance.GetPlayer_Me().user_data != null
				// With stamina already at or above the cap there is nothing to rebuild, and
				// onApRefresh is skipped; the platform re-auth below still runs.
				&& GameAPI.Instance.GetPlayer_Me().user_data.ap < GameAPI.Instance.GetPlayer_Me().user_data.ap_max)
			{
				long now = ServerTime;
				long apWaitTime = GameAPI.Instance.GetPlayer_Me().user_data.ap_full_timestamp - now;
				
				// Both this modulo and the division below need ap_restore_sec to be non-zero, and
				// Convert.ToInt32 throws if apWaitTime is outside the int range.
				int remainder = System.Convert.ToInt32(apWaitTime) % GameAPI.Instance.GetPlayer_Me().user_data.ap_restore_sec;

				// Rounds up. For apWaitTime 700 and ap_restore_sec 300, remainder is 100 and
				// recoverAp is 700 / 300 + 1 = 3; for 600 the remainder is 0 and recoverAp is
				// exactly 2.
				int recoverAp = remainder > 0 ? System.Convert.ToInt32(apWaitTime) / GameAPI.Instance.GetPlayer_Me().user_data.ap_restore_sec + 1 : System.Convert.ToInt32(apWaitTime) / GameAPI.Instance.GetPlayer_Me().user_data.ap_restore_sec;

				// Missing points are subtracted from ap_max, so max 50 with recoverAp 3 gives 47.
				// When apWaitTime is zero or negative, the division gives zero or less and ap is
				// set to ap_max.
				int currentAp = recoverAp > 0 ? GameAPI.Instance.GetPlayer_Me().user_data.ap_max - recoverAp : GameAPI.Instance.GetPlayer_Me().user_data.ap_max;
                
                // A negative result means more points are missing than the cap allows, so
                // Player_Me is requested again instead of writing these values.
                if (currentAp < 0)
                {
                    GameAPI.Instance.Player_Me();
                }
                else
                {
					GameAPI.Instance.GetPlayer_Me().user_data.ap = currentAp;
					// The next-point timestamp is now plus the partial interval: a remainder of
					// 100 puts the next point 100 s after ServerTime. In C# the remainder keeps
					// the sign of apWaitTime.
					GameAPI.Instance.GetPlayer_Me().user_data.ap_surplus_timestamp = System.Convert.ToInt32(now) + remainder;
                }

				if (onApRefresh != null)
				{
					onApRefresh();
				}
			}

			// Re-authentication runs on every resume when a platform id is known, starting with a
			// retry count of 0.
			if (Utility.StringCheck(GameAPI.Instance.PlatformID))
			{
				Galletec(0);
			}
		}
    }

    private void Galletec(int count = 0)
	{
		API.Instance.GalleTecAuth("jp", OnGalleTecAuth, count);
	}

	/// <summary>
	/// On success, a user id different from the stored PlatformID asks for a restart. userData is
	/// read as the attempt count, with 0 as the fallback.
	/// </summary>
	void OnGalleTecAuth(bool isSuccess, object userData)
	{
		int count = Utility.LoadInt(userData, 0);

		if (isSuccess)
		{

			API.UserInfo info = API.Instance.GetUserInfo();

			if(info.uid != GameAPI.Instance.PlatformID )
			{
				PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"),
					Localization.GetString("805020360"),
					MessageType.RestartGame);
			}
        }
        else
        {
			// Failures retry every 2 s. With the count starting at 0, attempts 0 to 4 run
			// automatically; the fifth failure shows a dialog whose button starts again from 0.
			count++;

			if (count < 5)
            {
				Sequence mySequence = DOTween.Sequence();

				mySequence.AppendInterval(2.0f).AppendCallback(delegate
				{
					Galletec(count);
				});
			}
			else
			{
				UnityAction middleEvent = delegate
				{
					Galletec(0);
				};

				PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"),
					Localization.GetString("017000065"),
					new UnityAction[] { middleEvent });
			}
		}
	}

	/// <summary>
	/// For each push time in the event data, schedules seven notifications: the same time on this
	/// day and on each of the next six. Each uses one of two titles chosen at random.
	/// </summary>
	private void RegisterReceiveEventApNotification()
    {
		System.Random rnd = new System.Random();

		string message = Localization.GetString("015000082");
		string[] title =
			{
				Localization.GetString("015000083"),
				Localization.GetString("015000084"),
			};

		if (GameAPI.Instance.GetEvent_Get_Push_At() != null && GameAPI.Instance.GetEvent_Get_Push_At().time.Length > 0)
		{
			long now = ServerTime;

			for (int i = 0; i < GameAPI.Instance.GetEvent_Get_Push_At().time.Length; i++)
			{
                long getApTime = GameAPI.Instance.GetEvent_Get_Push_At().time[i] - now;

				for (int j = 0; j < 7; j++)
				{
					// Delays are measured from ServerTime, and repeats already in the past are
					// skipped: a time 3600 s ago skips j = 0 and first fires 82800 s from now.
					if (getApTime + 86400 * j > 0)
					{
						API.Instance.RegisterLocalNotification(message, title[rnd.Next(2)], (int)getApTime + 86400 * j);
					}
				}
            }
        }
    }

	/// <summary>
	/// Opens the enter-stage confirmation only when OpenStageConfirm returns no reasons; otherwise
	/// it shows the reasons as a toast.
	/// </summary>
	public void TryOpenStageConfirm(string stageKey)
    {
		string messageStr = OpenStageConfirm(stageKey);

		if (!Utility.StringCheck(messageStr))
        {
			PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.EnterStageConfirm, stageKey);
			PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.EnterStageConfirm);
		}
        else
        {
			PanelManager.Instance.ShowToastMessage(messageStr, 1.5f);
        }
	}

	/// <summary>
	/// Returns an empty string when the stage can be entered; otherwise one line per unmet
	/// requirement, each uncleared prerequisite first, then the player level. stageKey and every
	/// prerequisite must exist in stage_data.
	/// </summary>
	public string OpenStageConfirm(string stageKey)
	{
		string stageTypeStr = string.Empty;
		string messageStr = string.Empty;
		string onceMesageStr = string.Empty;
		bool isUncleared;
		Dictionary<string, MasterClass.Stage_Data> dictStage = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data);
		MasterClass.Stage_Data thisStage = dictStage[stageKey];

		if (thisStage.conditions.stage_clear.Length > 0)
		{
			foreach (string key in thisStage.conditions.stage_clear)
			{
				isUncleared = true;
				string stageTypeKey = dictStage[key].type.ToString();

				// Progress is read from event-stage data when the target stage is an event stage,
				// and from normal stage data otherwise, for every prerequisite alike.
				if (IsEventStage(stageKey))
				{
					if (GameAPI.Instance.GetPlayer_Event_Stage().stage_data.ContainsKey(stageTypeKey)
						&& GameAPI.Instance.GetPlayer_Event_Stage().stage_data[stageTypeKey].stage.ContainsKey(key)
						&& GameAPI.Instance.GetPlayer_Event_Stage().stage_data[stageTypeKey].stage[key].is_finished)
					{
						isUncleared = false;
					}
				}
				else
				{
					if (GameAPI.Instance.GetPlayer_Stage().stage_data.ContainsKey(stageTypeKey)
						&& GameAPI.Instance.GetPlayer_Stage().stage_data[stageTypeKey].stage.ContainsKey(key)
						&& GameAPI.Instance.GetPlayer_Stage().stage_data[stageTypeKey].stage[key].is_finished)
					{
						isUncleared = false;
					}
				}

				if (isUncleared)
				{
					MasterClass.Stage_Data requiredStage = dictStage[key];

					// The area word is added only for Normal and Elite prerequisites; other types
					// leave it empty.
					if (requiredStage.type == (int)ENUM.AreaType.Normal)
					{
						stageTypeStr = Localization.GetString("010000047");
					}
					else if (requiredStage.type == (int)ENUM.AreaType.Elite)
					{
						stageTypeStr = Localization.GetString("010000048");
					}
					else
					{
						stageTypeStr = string.Empty;
					}
					
					onceMesageStr = string.Format(Localization.GetString("010000069"), stageTypeStr, Localization.GetString(requiredStage.sub_title), Localization.GetString(requiredStage.name));
					messageStr = (messageStr == string.Empty) ? onceMesageStr : messageStr + "\n" + onceMesageStr;
				}
			}
		}

		// A user_lv of 0 means there is no level requirement.
		if (thisStage.conditions.user_lv > 0 && GameAPI.Instance.GetPlayer_Me().user_data.level < thisStage.conditions.user_lv)
		{
			onceMesageStr = string.Format(Localization.GetString("010000068"), thisStage.conditions.user_lv);
			messageStr = (messageStr == string.Empty) ? onceMesageStr : messageStr + "\n" + onceMesageStr;
		}

		return messageStr;
	}

	/// <summary>
	/// Starts one waiting coroutine per future time; times already reached, or already registered,
	/// are ignored.
	/// </summary>
	public void RegisterOpenShopStoreRedPoint(long time)
	{
		if (Utility.GetTimestamp(DateTime.Now) >= time)
			return;
		if (openRedPointTimeList.Contains(time))
			return;
		openRedPointTimeList.Add(time);
		StartCoroutine(OpenRedPoint(time));
	}

	private IEnumerator OpenRedPoint(long time)
	{
		// Checks each frame until the local timestamp is strictly past time, then raises
		// openShopStoreRedPoint; nothing in this class lowers it again.
		yield return new WaitUntil(() => Utility.GetTimestamp(DateTime.Now) > time);
		openShopStoreRedPoint = true;
	}

	/// <summary>
	/// Treats the stored string as a comma-separated list and tests for an exact item, so a stored
	/// "a,b" matches "b" but not "a,b".
	/// </summary>
	public bool PlayerPerfsContainKey(string playerPerfsKey, string targetKey)
	{
		if (ObscuredPrefs.HasKey(playerPerfsKey))
		{
			string playerPerfsValue = ObscuredPrefs.GetString(playerPerfsKey);
			List<string> playerPerfsList = playerPerfsValue.Split(',').ToList();
			if (playerPerfsList.Contains(targetKey))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
        else
        {
			return false;
		}
	}

	/// <summary>
	/// Appends with a comma and does not check for duplicates: a first call with "a" stores "a",
	/// and a second with "b" stores "a,b". A value that contains a comma later splits into two
	/// items.
	/// </summary>
	public void SetPlayerPerfsValue(string playerPerfsKey, string targetValue)
	{
		if (ObscuredPrefs.HasKey(playerPerfsKey))
		{
			string playerPerfsValue = ObscuredPrefs.GetString(playerPerfsKey);
			ObscuredPrefs.SetString(playerPerfsKey, playerPerfsValue + "," + targetValue);
		}
		else
		{
			ObscuredPrefs.SetString(playerPerfsKey, targetValue);
		}
	}

	/// <summary>
	/// Returns the first non-zero id in the active party's array, or an empty string when every
	/// entry is 0.
	/// </summary>
	public string GetFirstCharIdInUseParty()
	{
		foreach (int id in GameAPI.Instance.GetPlayer_Party().party_data[GameAPI.Instance.GetPlayer_Party().use_party.ToString()])
		{
			if (id != 0)
			{
				return id.ToString();
			}
		}

		return string.Empty;
	}

	//UI activate lv
	public int CheckUIActive(GameObject button, EventListener.VoidDelegate buttonClickedAction, ENUM.UI_ACTIVE_TYPE uiActiveType, string hintKey = "016000076")
	{
		// Looks up the unlock level using the enum's integer as a string key. The button must have
		// the children main, unLockTip and unLockTip/Tip_Text.
		Dictionary<string, MasterClass.UI_Activate_Data> mAct = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.UI_Activate_Data>>(ENUM.MasterData.ui_activate_data);
		int userLv = GameAPI.Instance.GetPlayer_Me().user_data.level;
		int achieveLv = mAct[((int)uiActiveType).ToString()].act_lv;
		bool isAchieve = (userLv >= achieveLv);

		Color resultColor = isAchieve ? Color.white : Color.gray;
		// Below the level, the click handler is set to null, so the button is greyed, shows the
		// tip and does nothing. The unlock level is returned either way.
		EventListener.VoidDelegate resultClickedAction = isAchieve ? buttonClickedAction : null;
		string resultHitStr = isAchieve ? string.Empty : Localization.GetString(hintKey, achieveLv);

		Utility.SetColor(button.transform.Find("main"), resultColor);
		button.transform.Find("unLockTip").gameObject.SetActive(!isAchieve);
		EventListener.Get(button).onClick = resultClickedAction;
		Utility.GetComponent<Text>(button, "unLockTip/Tip_Text").text = resultHitStr;
		return achieveLv;
	}

	public bool UIAchieveActiveLv(ENUM.UI_ACTIVE_TYPE uiActiveType)
	{
		Dictionary<string, MasterClass.UI_Activate_Data> mAct = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.UI_Activate_Data>>(ENUM.MasterData.ui_activate_data);
		int userLv = GameAPI.Instance.GetPlayer_Me().user_data.level;
		int achieveLv = mAct[((int)uiActiveType).ToString()].act_lv;
		return (userLv >= achieveLv);
	}

	/// <summary>
	/// A stage is an event stage when its type lies inside the inclusive bonus-map range from game
	/// settings.
	/// </summary>
	public bool IsEventStage(string stageId)
	{
		Dictionary<string, MasterClass.Stage_Data> dictStage = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data);
		MasterClass.Game_Settings_Table_Data gameSetData = MasterDataManager.Instance.GetMaster_Data<MasterClass.Game_Settings_Table_Data>(ENUM.MasterData.game_settings_table_data);
		return dictStage[stageId].type >= gameSetData.bonus_map_type_min && dictStage[stageId].type <= gameSetData.bonus_map_type_max;
	}

	/// <summary>
	/// Inclusive range 991 to 997, which is seven type values; the AreaType overload applies the
	/// same range to the enum's integer.
	/// </summary>
	public bool IsDailyStage(string stageId)
	{
		Dictionary<string, MasterClass.Stage_Data> dictStage = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data);
		return dictStage[stageId].type >= 991 && dictStage[stageId].type <= 997;
	}
	public bool IsDailyStage(ENUM.AreaType areaType)
    {
		return (int)areaType >= 991 && (int)areaType <= 997;
    }

	/// <summary>
	/// Same range test as IsEventStage, applied to the area's group instead of a stage type.
	/// </summary>
	public bool IsEventArea(string areaId)
	{
		MasterClass.Game_Settings_Table_Data gameSetData = MasterDataManager.Instance.GetMaster_Data<MasterClass.Game_Settings_Table_Data>(ENUM.MasterData.game_settings_table_data);
		MasterClass.Area_Data dictArea = MasterDataManager.Instance.GetMaster_Data<MasterClass.Area_Data>(ENUM.MasterData.area_data);

		return dictArea.area[areaId].group >= gameSetData.bonus_map_type_min && dictArea.area[areaId].group <= gameSetData.bonus_map_type_max;
	}

	/// <summary>
	/// Sums the stars of every stage in every area that shares the given area's group, not only the
	/// given area.
	/// </summary>
	public int GetEventStageTotalStarCount(string areaId)
	{
		MasterClass.Area_Data dictArea = MasterDataManager.Instance.GetMaster_Data<MasterClass.Area_Data>(ENUM.MasterData.area_data);
		string areaIndex = dictArea.area[areaId].group.ToString();

		int starCount = 0;

		foreach (string thisAreaId in dictArea.area.Keys)
		{
			MasterClass.Area thisArea = dictArea.area[thisAreaId];

			// Groups are compared as strings on both sides.
			if (Utility.LoadString(thisArea.group) == areaIndex)
			{
				foreach (string stageId in thisArea.stages.Keys)
				{
					starCount += DataManager.Instance.GetStageStarCount(stageId);
				}
			}
		}

		return starCount;
	}

	/// <summary>
	/// The stored callback is replaced on each call; it runs once after a successful product query
	/// and is then cleared. On iOS the store is initialised first, and the query follows from
	/// OniOSInit.
	/// </summary>
	public void InitIAPInfo(string[] productIdArray, UnityAction _actionAfterInitComplete = null)
    {
		actionAfterInitComplete = _actionAfterInitComplete;

		RuntimePlatform platform = Application.platform;
		switch (platform)
		{
			case RuntimePlatform.IPhonePlayer:
				API.Instance.iOSIAPInit(productIdArray, OniOSInit, productIdArray);
				break;
			default:
				API.Instance.QueryProductInfo(productIdArray, GameAPI.Instance.PUBLICKEY, OnQueryProductInfo);
				break;
		}
	}

	private void OniOSInit(bool isSuccess, object userData)
	{
		// Product ids come back through userData as passed to iOSIAPInit; the query is sent
		// whatever isSuccess holds.
		string[] productIdArray = (string[])userData;

		API.Instance.QueryProductInfo(productIdArray, GameAPI.Instance.PUBLICKEY, OnQueryProductInfo);

	}

	private void OnQueryProductInfo(bool isSuccess, object userData)
    {
        if (isSuccess)
        {
			if (actionAfterInitComplete != null)
			{
				actionAfterInitComplete();
			}
			actionAfterInitComplete = null;
        }
		else
        {
			// On failure, an open pop panel other than chat is closed by the dialog button; with
			// no such pop, the dialog uses BackPanel. The stored callback is kept in this case.
			if (GamePanelManager.Instance.CurrentPopPanelType != ENUM.PopPanelType.None && GamePanelManager.Instance.CurrentPopPanelType != ENUM.PopPanelType.Chat)
			{
				ENUM.PopPanelType popPanelType = GamePanelManager.Instance.CurrentPopPanelType;

				PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"),
					Localization.GetString("001000027"),
					new UnityAction[] { delegate
					{
						PanelManager.Instance.ClosePopPanel(popPanelType);
					}});
			}
            else
            {
				PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"),
					Localization.GetString("001000027"),
					MessageType.BackPanel);
			}
        }
    }

	/// <summary>
	/// Flow: lock buttons, create a server game order, run the store purchase with that order, then
	/// poll the order result through ResultCheck. Each of the end paths below calls
	/// SetButtonLock(false), so buttons stay locked for the whole flow.
	/// </summary>
	public void Purchase(int type, string activity_id, string event_id, string product_serial_number, string product_id, 
		UnityAction buy_success_action = null)
	{
		MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(true);
		GameAPI.Instance.Player_Create_Gameorder(type, activity_id, event_id, product_serial_number, (isSuccess, errorCode, userData) =>
		{
			if (isSuccess)
			{
				API.EventLog("PURCHASE_START", product_id);

				string serverNumber = GameAPI.Instance.GetPlayer_Create_Gameorder().buy_quartz_order.server_number;
				string gameOrder = GameAPI.Instance.GetPlayer_Create_Gameorder().buy_quartz_order.gameorder;

				// The order number and server number from the create response are passed along
				// with the player uid and public key.
				API.Instance.Purchase(product_id,
									  gameOrder,
									  serverNumber,
									  CONST.Player_Uid,
									  GameAPI.Instance.PUBLICKEY,
									  (isSuccess2, userData2) =>
									  {
										  if (isSuccess2)
										  {
											  ResultCheck(0, product_id, buy_success_action);
										  }
										  else
										  {
											  MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(false);
											  buy_success_action = null;
											  CheckPurchaseErrorType();
										  }
									  }
										);
			}
			else
			{
				MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(false);
				buy_success_action = null;

				PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"),
					Localization.GetString("001000027"),
					MessageType.Confirm);
			}
		});
	}

	/// <summary>
	/// Checks the order result; a failed check schedules another one through CheckOrder. The
	/// product is looked up by id only for the logged price and currency; if none matches, an empty
	/// Product is used.
	/// </summary>
	private void ResultCheck(int retry, string product_id, UnityAction buy_success_action = null)
	{
		API.Product mProduct = new API.Product();

		string _gameOrder = GameAPI.Instance.GetPlayer_Create_Gameorder().buy_quartz_order.gameorder;
		foreach (API.Product product in API.Instance.GetProductInfo().products)
		{
			if (product.id == product_id)
			{
				mProduct = product;
			}
		}

        GameAPI.Instance.Player_Buy_Quartz_Result(_gameOrder, (isSuccess, errorCode, userData) =>
        {
            if (isSuccess)
            {
				if (GameAPI.Instance.GetPlayer_Buy_Quartz_Result().is_first_topup) 
				{
					API.EventLog("FIRST_PAY", "0", mProduct.currencyCode, Utility.LoadFloat(mProduct.price).ToString());
				}

				string platform_str = string.Empty;

                // Android is logged as "1"; iOS and every other platform log an empty string.
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
						platform_str = "1";
						break;
                    case RuntimePlatform.IPhonePlayer:
						break;
                    default:
                        break;
                }

				API.EventLog("STORE_COIN", platform_str, "0", mProduct.currencyCode, 
					Utility.LoadFloat(mProduct.price).ToString());
				API.EventLog("PURCHASE_OK", product_id);

				if (buy_success_action != null)
				{
					buy_success_action();
				}
				buy_success_action = null;
				MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(false);
				// VIP experience is raised locally by total_diamond and the lobby header is
				// refreshed without refetching player data; the GameLobby top panel script must
				// exist.
				int vipExp = GameAPI.Instance.GetPlayer_Me().user_data.vip_exp;
				vipExp += GameAPI.Instance.GetPlayer_Buy_Quartz_Result().total_diamond;
				GameAPI.Instance.GetPlayer_Me().user_data.vip_exp = vipExp;

				GameLobby_Top gameLobbyTopScript = PanelManager.Instance.GetPanelScript<GameLobby_Top>(ENUM.GamePanelType.GameLobby, ENUM.PanelType.Top);
				gameLobbyTopScript.SetVipInfo();
			}
			else
			{
				retry++;
				CheckOrder(retry, product_id, buy_success_action);
			}
		});
	}

	/// <summary>
	/// Retries every 2 s while retry is below 40. ResultCheck runs with retry 0 to 39, which is 40
	/// checks over about 78 s of waiting, before giving up with the cancel message.
	/// </summary>
	private void CheckOrder(int retry, string product_id, UnityAction buy_success_action = null)
	{
		if (retry < 40)
		{
			Sequence mySequence = DOTween.Sequence();

			mySequence.AppendInterval(2f).AppendCallback(delegate
			{
				ResultCheck(retry, product_id, buy_success_action);
			});
		}
		else
		{
			MonoBehaviourSingleton<GameManager>.Instance.SetButtonLock(false);
			buy_success_action = null;
			CheckPurchaseErrorType();
		}
	}

	/// <summary>
	/// 用於訂單取消錯誤的判斷
	/// </summary>
	public void CheckPurchaseErrorType()
	{
		API.EventLog("PURCHASE_CANCEL");

		// Error -11 gets the same message as a failed order creation; any other value gets a
		// different message.
		int errorCode = API.Instance.GetPurchaseInfo().error;
		if (errorCode == -11)
		{
			PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"),
							Localization.GetString("001000027"),
							MessageType.Confirm);
		}
		else
		{
			PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"),
							Localization.GetString("001000087"),
							MessageType.Confirm);
		}

	}

	/// <summary>
	/// Clears the texture of each image and, when also_set_alpha is true, sets its alpha to 0 as
	/// well.
	/// </summary>
	public void SetTextureNull(bool also_set_alpha, params RawImage[] rawImageArray)
	{
		foreach (RawImage rawImage in rawImageArray)
		{
			rawImage.texture = null;

			if (also_set_alpha)
			{
				rawImage.transform.SetAlpha(0);
			}
		}
	}

	/// <summary>
	/// Encrypts text with AES and writes it as Base64 to Data/path under persistentDataPath,
	/// creating the folder if needed and replacing any existing file.
	/// </summary>
	public void SaveFile(string text, string path)
	{
		byte[] sPlainTextBytes = Encoding.UTF8.GetBytes(text);

		byte[] _key = Encoding.UTF8.GetBytes(GameAPI.KEY);
		byte[] _iv = Encoding.UTF8.GetBytes(GameAPI.IV);

		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		// MD5 yields 16 bytes, so the key and IV are both 16 bytes: a 128-bit key and an IV
		// matching the 128-bit block. Any reader has to derive them the same way.
		byte[] encryKey = md5.ComputeHash(_key);
		byte[] encryVector = md5.ComputeHash(_iv);

		// RijndaelManaged defaults are kept: 128-bit block, CBC mode and PKCS7 padding.
		RijndaelManaged rijndaelManaged = new RijndaelManaged();

		ICryptoTransform desencrypt = rijndaelManaged.CreateEncryptor(encryKey, encryVector);

		byte[] sEncryptedBytes = desencrypt.TransformFinalBlock(sPlainTextBytes, 0, sPlainTextBytes.Length);

		string dataPath = Application.persistentDataPath + "/Data/";
		if (!System.IO.Directory.Exists(dataPath))
		{
			System.IO.Directory.CreateDirectory(dataPath);
		}

		System.IO.File.WriteAllText(dataPath + path, System.Convert.ToBase64String(sEncryptedBytes));
	}

	/// <summary>
	/// True as soon as any owned item has an abandon value of 3 in item_data; every owned item id
	/// must exist in that master table.
	/// </summary>
	public bool PlayerHaveItemCouldUse()
    {
		bool hasUsableItem = false;

		if (GameAPI.Instance.GetPlayer_Item() != null && GameAPI.Instance.GetPlayer_Item().item_data.Count > 0)
        {
			Dictionary<string, MasterClass.Item_Data> dictItem = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Item_Data>>(ENUM.MasterData.item_data);
			foreach (string key in GameAPI.Instance.GetPlayer_Item().item_data.Keys)
            {
				if (dictItem[key].abandon == 3)
				{
					hasUsableItem = true;
					break;
				}
			}
		}

		return hasUsableItem;
    }

	/// <summary>
	/// value = d + (lv / 10) × d + (q² / 30) × d, rounded to 4 decimals away from zero. With d 100,
	/// lv 5 and q 3: 100 + 50 + 30 = 180.
	/// </summary>
	public float GetAttributeValue(float default_value, int lv, int quality_lv)
	{
		float value = default_value + lv / 10f * default_value + Utility.LoadFloat(System.Math.Pow(quality_lv, 2) / 30) * default_value;
		value = Utility.LoadFloat(System.Math.Round(value, 4, MidpointRounding.AwayFromZero));

		return value;
	}

	/// <summary>
	/// 200 + 25 × lv²; lv 4 gives 200 + 400 = 600.
	/// </summary>
	public long GetLvUpExpCost(int lv)
	{
		long exp = 200 + 25 * System.Convert.ToInt64(System.Math.Pow(lv, 2));

		return exp;
	}

	/// <summary>
	/// 1304 × q² / 15, rounded half away from zero: q 1 gives 86.93, so 87; q 2 gives 347.73, so
	/// 348.
	/// </summary>
	public int GetGuildGoldCost(int quality_lv)
	{
		int gold = System.Convert.ToInt32(System.Math.Round((1304 * System.Math.Pow(quality_lv, 2)) / 15d, 0, MidpointRounding.AwayFromZero));

		return gold;
	}

	/// <summary>
	/// 15 + 20 × q³ / 45, rounded half away from zero: q 2 gives 18.56, so 19; q 3 gives 15 + 12 =
	/// 27.
	/// </summary>
	public int GetUpgradeItemCost(int quality_lv)
	{
		int count = System.Convert.ToInt32(System.Math.Round(15 + 20 * System.Math.Pow(quality_lv, 3) / 45d, 0, MidpointRounding.AwayFromZero));

		return count;
	}

	/// <summary>
	/// 1=>[通用]常規/英雄/群英關卡
	/// 2=>[通用]商店
	/// 3=>[通用]卡池資訊
	/// 4=>[通用]試煉/寶物/通天塔/鬥技場
	/// 5=>拜訪好友
	/// 6=>[通用]道具活動關卡
	/// 7=>活動入口
	/// 8=>[通用]妖精世界
	/// 9=>[夥伴]陣型
	/// 10=>[夥伴]裝備
	/// 11=>[夥伴]強化
	/// 12=>[夥伴]羈絆
	/// 13=>[夥伴]超覺醒
	/// 14=>購買金幣
	/// 15=>購買體力
	/// 16=>[社交]郵件
	/// 17=>[社交]好友
	/// 18=>[社交]成就
	/// 19=>[$SCOPE$][聖域]聖域(試煉)
	/// 20=>[$SCOPE$][聖域]鍛造(寶物)
	/// 21=>[$SCOPE$][聖域]秘法(通天塔)
	/// 22=>[光精巢穴]祖魂
	/// 23=>[光精巢穴]光精
	/// </summary>
	public void MoveByTypeAndValue(int move_type, string move_value)
	{
		// Casts the raw number to BUTTON_GOTO_TYPE, and values without a case do nothing. Each
		// case reads move_value as a stage key, a sub-type number, a tab or a panel argument.
		ENUM.BUTTON_GOTO_TYPE target_type = (ENUM.BUTTON_GOTO_TYPE)move_type;
		UnityAction middleEvent;

		switch (target_type)
		{
			case ENUM.BUTTON_GOTO_TYPE.NORMAL_STAGE://1
			case ENUM.BUTTON_GOTO_TYPE.ELITE_STAGE:
				GameManager.Instance.TryOpenStageConfirm(move_value);
				break;

			// shop
			case ENUM.BUTTON_GOTO_TYPE.STORE:
				// Sub-types without a case open nothing.
				switch ((ENUM.SHOP_STORE_TYPE)Utility.LoadInt(move_value))
				{
					case ENUM.SHOP_STORE_TYPE.Normal:
					case ENUM.SHOP_STORE_TYPE.HonorGold:
					case ENUM.SHOP_STORE_TYPE.HonorSilver:
					case ENUM.SHOP_STORE_TYPE.Guild:
					case ENUM.SHOP_STORE_TYPE.Equip:
						PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.Shop, ENUM.PanelType.Main, (ENUM.SHOP_STORE_TYPE)Utility.LoadInt(move_value));
						PanelManager.Instance.ShowPanel(ENUM.GamePanelType.Shop);

						break;
					case ENUM.SHOP_STORE_TYPE.Travel:
						middleEvent = delegate
						{
							CLASS.TimeLeftInfo timeLeftInfo = GameManager.Instance.CheckTimeLeft(GameAPI.Instance.GetPlayer_Shop_Info().shop_mystic_expired_at, true);
							// An expiry of 0, or a countdown that has run out, shows a toast
							// instead of the travel shop. Shop info is fetched first when it is
							// not cached.
							if (GameAPI.Instance.GetPlayer_Shop_Info().shop_mystic_expired_at == 0 || timeLeftInfo.timeOut)
							{
								PanelManager.Instance.ShowToastMessage(Localization.GetString("041000126"), 1.5f);
							}
							else
							{
								PanelManager.Instance.ShowPanel(ENUM.GamePanelType.TravelShop);
							}

						};
						if (GameAPI.Instance.GetPlayer_Shop_Info() != null)
						{
							middleEvent();
						}
						else
						{
							GameAPI.Instance.Player_Shop_Info(new int[] { (int)ENUM.SHOP_STORE_TYPE.Travel }, (isSuccess, errorCode, userData) =>
							{
								if (isSuccess)
								{
									middleEvent();
								}

							});
						}

						break;
				}
				break;
			// gacha
			case ENUM.BUTTON_GOTO_TYPE.GACHA:
				middleEvent = delegate
				{
					PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.GachaInfo, ENUM.PanelType.Main, move_value);
					PanelManager.Instance.ShowPanel(ENUM.GamePanelType.GachaInfo);
				};

				// When the gacha list is not cached it is fetched first; the panel opens in the
				// callback whether or not the fetch succeeded.
				if (GameAPI.Instance.GetGacha_List() != null)
				{
					middleEvent();
				}
				else
				{
					GameAPI.Instance.Gacha_List((isSuccess, errorCode, userData) =>
					{
						middleEvent();
					});
				}
				break;

			// challenge
			case ENUM.BUTTON_GOTO_TYPE.CHALLENGE:
				Dictionary<string, MasterClass.UI_Activate_Data> mAct = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.UI_Activate_Data>>(ENUM.MasterData.ui_activate_data);
				int userLv = GameAPI.Instance.GetPlayer_Me().user_data.level;
				int achieveLv = 0;
				string panelName = string.Empty;
				ENUM.GamePanelType gotoPanel = ENUM.GamePanelType.Title;
				ENUM.StageType stageType = ENUM.StageType.None;

				// An unlisted sub-value keeps achieveLv 0 and gotoPanel Title, so the level test
				// passes and Title is shown.
				switch (Utility.LoadInt(move_value))
				{
					case 1://pvp
						achieveLv = mAct[((int)ENUM.UI_ACTIVE_TYPE.PlayerLeague).ToString()].act_lv;
						panelName = Localization.GetString("025000001");
						gotoPanel = ENUM.GamePanelType.Arena;
						break;
					case 3://taopen
						achieveLv = mAct[((int)ENUM.UI_ACTIVE_TYPE.FieldExploration).ToString()].act_lv;
						panelName = Localization.GetString("034000011");
						gotoPanel = ENUM.GamePanelType.FieldExploration;
						break;

					case 4://tower
						achieveLv = mAct[((int)ENUM.UI_ACTIVE_TYPE.SevanaCave).ToString()].act_lv;
						panelName = Localization.GetString("031000027");
						gotoPanel = ENUM.GamePanelType.Cave;
						break;
					case 5://寶物
						achieveLv = mAct[((int)ENUM.UI_ACTIVE_TYPE.Trial).ToString()].act_lv;
						panelName = Localization.GetString("027000005");
						gotoPanel = ENUM.GamePanelType.SPStage;
						stageType = ENUM.StageType.Coin;
						break;
					case 6://試煉
						achieveLv = mAct[((int)ENUM.UI_ACTIVE_TYPE.Treasure).ToString()].act_lv;
						panelName = Localization.GetString("027000007");
						gotoPanel = ENUM.GamePanelType.SPStage;
						stageType = ENUM.StageType.Exp;
						break;
					case 7://通天塔
						achieveLv = mAct[((int)ENUM.UI_ACTIVE_TYPE.TianTower).ToString()].act_lv;
						panelName = Localization.GetString("027000001");
						gotoPanel = ENUM.GamePanelType.SPStage;
						stageType = ENUM.StageType.Challenge;
						break;
					case 8://祖魂
						achieveLv = mAct[((int)ENUM.UI_ACTIVE_TYPE.SoulBeacon).ToString()].act_lv;
						panelName = Localization.GetString("027000048");
						gotoPanel = ENUM.GamePanelType.CharStage;
						break;
					default:
						break;
				}

				//準備進入
				if (userLv >= achieveLv)
				{
					// Only the SPStage entries pass a StageType; the other targets open with no
					// panel info set here.
					if (stageType != ENUM.StageType.None)
					{
						PanelManager.Instance.SetPanelInfo(gotoPanel, ENUM.PanelType.Main, stageType);
					}
					PanelManager.Instance.ShowPanel(gotoPanel);
				}
				else
				{
					PanelManager.Instance.ShowToastMessage(panelName + Localization.GetString("016000076", achieveLv), 1.5f);
				}

				break;

			// activity
			case ENUM.BUTTON_GOTO_TYPE.EVENT:
				// When the Event panel is already current, only its tab changes.
				if (GamePanelManager.Instance.CurrentPanel.type == ENUM.GamePanelType.Event)
				{
					Event_Main eventMainScript = PanelManager.Instance.GetPanelScript<Event_Main>(ENUM.GamePanelType.Event, ENUM.PanelType.Main);
					eventMainScript.ChangeTab(move_value);
				}
				else
				{
					PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.Event, ENUM.PanelType.Main, move_value);
					PanelManager.Instance.ShowPanel(ENUM.GamePanelType.Event);
				}
				break;

			// event stage
			case ENUM.BUTTON_GOTO_TYPE.EVENT_STAGE:
				middleEvent = delegate
				{
					var hasOpenArea = false;
					foreach (string areaId in GameAPI.Instance.GetPlayer_Event_Stage().stage_data.Keys)
					{
						// An area is open when the local timestamp is at or before its end_at; one
						// open area is enough to show the choice popup.
						if (Utility.GetTimestamp(DateTime.Now) <= GameAPI.Instance.GetPlayer_Event_Stage().stage_data[areaId].end_at)
						{
							hasOpenArea = true;
							break;
						}
					}

					if (hasOpenArea)
					{
						PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.ChoiceEventStage);
					}
					else
					{
						PanelManager.Instance.ShowToastMessage(Localization.GetString("041000120"), 1.5f);
					}
				};
				if (GameAPI.Instance.GetPlayer_Event_Stage() != null)
				{
					middleEvent();
				}
				else
				{
					GameAPI.Instance.Player_Event_Stage((isSuccess, errorCode, userData) =>
					{
						if (isSuccess)
						{
							middleEvent();
						}

					});
				}
				break;

			// member
			case ENUM.BUTTON_GOTO_TYPE.MEMBER:
				// Sub-values 1 to 4 open a screen for the first character of the active party; any
				// other value opens party selection.
				string mId = GetFirstCharIdInUseParty();
				switch (move_value)
				{
					case "1":
						PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.PartyUnitInfo, ENUM.PanelType.Main, mId);
						PanelManager.Instance.ShowPanel(ENUM.GamePanelType.PartyUnitInfo);
						break;
					case "2":
						PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.Forging, ENUM.PanelType.Main, mId);
						PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.Forging, ENUM.PanelType.Bottom, mId);
						// The Member_Bot script is taken from the Equip panel's bottom part and
						// given the id before Forging is shown.
						Member_Bot memberBotScript = PanelManager.Instance.GetPanelScript<Member_Bot>(ENUM.GamePanelType.Equip, ENUM.PanelType.Bottom);
						memberBotScript.SetCharacteID(mId);
						PanelManager.Instance.ShowPanel(ENUM.GamePanelType.Forging);
						break;
					case "3":
						Equip_Main equipMainScript = PanelManager.Instance.GetPanelScript<Equip_Main>(ENUM.GamePanelType.Equip, ENUM.PanelType.Main);
						equipMainScript.nowCharId = mId;
						Member_Bot memberBotScript2 = PanelManager.Instance.GetPanelScript<Member_Bot>(ENUM.GamePanelType.Equip, ENUM.PanelType.Bottom);
						memberBotScript2.SetCharacteID(mId);
						PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.Equip, ENUM.PanelType.Bottom, mId);
						PanelManager.Instance.ShowPanel(ENUM.GamePanelType.Equip);
						break;
					case "4":
						Dictionary<string, MasterClass.UI_Activate_Data> panelData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.UI_Activate_Data>>(ENUM.MasterData.ui_activate_data);
						int lv_now = GameAPI.Instance.GetPlayer_Me().user_data.level;
						int unlock_lv = panelData[((int)ENUM.UI_ACTIVE_TYPE.Relation).ToString()].act_lv;
						string strAct = Localization.GetString("805020209");
						if (lv_now >= unlock_lv)
						{
							PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.Relationship, mId);
							PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.Relationship);
						}
						else
						{
							PanelManager.Instance.ShowToastMessage(strAct + Localization.GetString("016000076", unlock_lv), 1.5f);
						}
						break;
					default:
						PanelManager.Instance.ShowPanel(ENUM.GamePanelType.PartyUnitSelect);
						break;
				}
				break;

			// training put
			case ENUM.BUTTON_GOTO_TYPE.PRACTICE:
				Dictionary<string, MasterClass.UI_Activate_Data> trainData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.UI_Activate_Data>>(ENUM.MasterData.ui_activate_data);
				int lv_now2 = GameAPI.Instance.GetPlayer_Me().user_data.level;
				int unlock_lv2 = 0;
				string strAct2 = string.Empty;
				ENUM.GamePanelType panelType = ENUM.GamePanelType.Title;

				// As in CHALLENGE, an unlisted sub-value leaves unlock_lv2 at 0 and panelType at
				// Title.
				switch (Utility.LoadInt(move_value))
				{
					case 1://練功房
						unlock_lv2 = trainData[((int)ENUM.UI_ACTIVE_TYPE.Train).ToString()].act_lv;
						strAct2 = Localization.GetString("028000001");
						panelType = ENUM.GamePanelType.Practice;
						break;
					case 2://神鎧
						unlock_lv2 = trainData[((int)ENUM.UI_ACTIVE_TYPE.Blacksmith).ToString()].act_lv;
						strAct2 = Localization.GetString("030000099");
						panelType = ENUM.GamePanelType.SoulWeapon;
						break;
					case 3://祖魂
						unlock_lv2 = trainData[((int)ENUM.UI_ACTIVE_TYPE.SoulBeacon).ToString()].act_lv;
						strAct2 = Localization.GetString("030000098");
						panelType = ENUM.GamePanelType.Soul;
						break;
					//monster
					case 4:
						unlock_lv2 = trainData[((int)ENUM.UI_ACTIVE_TYPE.ElvenWorld).ToString()].act_lv;
						strAct2 = Localization.GetString("038000079");
						panelType = ENUM.GamePanelType.MythMonster;
						break;
					//walk
					case 5:
						unlock_lv2 = trainData[((int)ENUM.UI_ACTIVE_TYPE.Room).ToString()].act_lv;
						strAct2 = Localization.GetString("805020313");
						panelType = ENUM.GamePanelType.Room;
						break;
					default:
						break;
				}

				//準備進入

				if (lv_now2 >= unlock_lv2)
				{
					PanelManager.Instance.ShowPanel(panelType);
				}
				else
				{
					PanelManager.Instance.ShowToastMessage(strAct2 + Localization.GetString("016000076", unlock_lv2), 1.5f);
				}
				break;

			// guard
			case ENUM.BUTTON_GOTO_TYPE.GUARDIAN:
				PanelManager.Instance.ShowPanel(ENUM.GamePanelType.Guardian);
				break;

			// buy gold
			case ENUM.BUTTON_GOTO_TYPE.BUY_GOLD:
				PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.BuyGold);
				break;

			// buy ap
			case ENUM.BUTTON_GOTO_TYPE.BUY_AP:
				PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.BuyAp);
				break;

			// sociality
			case ENUM.BUTTON_GOTO_TYPE.SOCIALITY:
				PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.Mail, ENUM.PanelType.Main, move_value);
				PanelManager.Instance.ShowPanel(ENUM.GamePanelType.Mail);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Returns one skill value as a string. Types 0 to 2 grow linearly with level from the effect's
	/// parameters, type 3 is the cooldown, and any other type gives "0".
	/// </summary>
	public string SwitchSkillContentValue(int type, int effectKey, int lv, string id)
	{
		MasterClass.Effect_Data effectParameter = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Effect_Data>>(ENUM.MasterData.effect_data)[effectKey.ToString()];
		float result = 0f;
		switch (type)
		{
			case 0:
				// Level 1 gives the base value; parameter_a 10, parameter_b 2 and lv 3 give 10 + 2
				// × 2 = 14.
				result = effectParameter.parameter_a + (lv - 1) * effectParameter.parameter_b;
				break;

			case 1:
				result = effectParameter.parameter_f + (lv - 1) * effectParameter.parameter_g;
				break;

			case 2:
				result = effectParameter.parameter_c + (lv - 1) * effectParameter.parameter_e;
				break;

			case 3:
				// An owned unit gets its cooldown from CharacterStatManager, after Init, using its
				// current unit data; otherwise the effect's base skill_cd is used.
				if (DataManager.Instance.CheckHaveUnit(id))
				{
					CharacterStatManager.Instance.Init();
					result = CharacterStatManager.Instance.CDReductionTime(CharacterStatManager.Instance.ConvertToData(id, DataManager.Instance.GetUnitData(id)), effectKey.ToString());
				}
				else
				{
					result = effectParameter.skill_cd;
				}

				break;
		}

		return result.ToString();
	}

	/// <summary>
	/// Toggles the special_reward child on each object that has one, skipping the rest;
	/// InactiveEventSpecialRewardObjEffect does the same with active set to false.
	/// </summary>
	public void CheckEventSpecialRewardObjEffectActive(List<GameObject> rewardObjList, bool active)
	{
		foreach (GameObject rewardObj in rewardObjList)
		{
			if (rewardObj.transform.Find("special_reward") != null)
			{
				rewardObj.transform.Find("special_reward").gameObject.SetActive(active);
			}
		}
	}

	public void InactiveEventSpecialRewardObjEffect(List<GameObject> specialRewardObjList)
	{
		foreach (GameObject rewardObj in specialRewardObjList)
		{
			if (rewardObj.transform.Find("special_reward") != null)
			{
				rewardObj.transform.Find("special_reward").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Flags every non-zero member of the active party for a power recheck.
	/// </summary>
	public void SetUsingPartyReCheckPower()
	{
		int usePartyUid = GameAPI.Instance.GetPlayer_Party().use_party;
		int[] usePartyArray = GameAPI.Instance.GetPlayer_Party().party_data[usePartyUid.ToString()];

		for (int i = 0; i < usePartyArray.Length; i++)
		{
			if (usePartyArray[i] != 0)
			{
				CharacterStatManager.Instance.ShouldCheckPower(usePartyArray[i].ToString());
			}
		}
	}

	/// <summary>
	/// One-shot per player: the stored flag is cleared before the event check, so it is spent even
	/// when the event data is missing or its view_status is false.
	/// </summary>
	public void CheckShowNewFirstPurchsePopup()
	{
		if (ObscuredPrefs.HasKey(CONST.Player_Perfs_Keys_Show_New_First_Purchase_Popup + CONST.Player_Uid) && ObscuredPrefs.GetBool(CONST.Player_Perfs_Keys_Show_New_First_Purchase_Popup + CONST.Player_Uid))
		{
			ObscuredPrefs.SetBool(CONST.Player_Perfs_Keys_Show_New_First_Purchase_Popup + CONST.Player_Uid, false);

			if (GameAPI.Instance.GetEvent_Firstv2_Transaction() != null && GameAPI.Instance.GetEvent_Firstv2_Transaction().view_status)
			{
				PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.NewFirstPurchase);
			}
		}
	}

	/// <summary>
	/// Clears seven refresh delegates; onRoomRefresh and onBack are left as they are.
	/// </summary>
	public void UnRegisterAllRefreshNotificationCallBack()
	{
		onQuartzRefresh = null;
		onGoldRefresh = null;
		onGuildCoinRefresh = null;
		onPlayerLevelRefresh = null;
		onPlayerExpRefresh = null;
		onApRefresh = null;
		onStamina = null;
	}

	/// <summary>
	/// Records pre-battle data, chooses the panel to return to through SetSceneAction, then loads
	/// the Gameplay scene.
	/// </summary>
	public void SetLastEnterStageInfoAndGotoBattle(string stageId)
    {
		API.EventLog("STAGE_START", stageId);

		MasterClass.Area_Data dictArea = MasterDataManager.Instance.GetMaster_Data<MasterClass.Area_Data>(ENUM.MasterData.area_data);
		// Stores the area's current star count, keyed by the stage's area, before the battle
		// starts.
		DataManager.Instance.oldAreaStarDic[dictArea.area_of_stage[stageId]] = DataManager.Instance.GetAreaStarCount(dictArea.area_of_stage[stageId]);
		DataManager.Instance.SetStageID(stageId);
		DataManager.Instance.SetLastEnteredStageInfo(stageId);

		// Event stages are tested before daily ones, so a stage that falls in both ranges returns
		// to EventStage.
		if (IsEventStage(stageId))
		{
			SetSceneAction(null, ENUM.GamePanelType.EventStage);
		}
        else if (IsDailyStage(stageId))
        {
            // Entering a daily stage stamps the time that EndlessAbyssHouseHasRedPoint reads.
            GameManager.Instance.SetLastTimeInDailyStage();
            SetSceneAction(null, ENUM.GamePanelType.DailyStage);
        }
        else
        {
            SetSceneAction(null, ENUM.GamePanelType.Stage);
        }
        LoadScenes("Gameplay");
	}

	/// <summary>
	/// False while the feature's unlock level is not reached. Once it is reached, true when no
	/// visit is stamped or the last stamp is more than 21600 s (6 hours) old.
	/// </summary>
	public bool EndlessAbyssHouseHasRedPoint()
    {
		bool hasRedPoint = false;

		Dictionary<string, MasterClass.UI_Activate_Data> mAct = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.UI_Activate_Data>>(ENUM.MasterData.ui_activate_data);
		int userLv = GameAPI.Instance.GetPlayer_Me().user_data.level;
		int achieveLv = mAct[((int)ENUM.UI_ACTIVE_TYPE.EndlessAbyss).ToString()].act_lv;
		bool isAchieve = (userLv >= achieveLv);

		if (isAchieve)
        {
            if (ObscuredPrefs.HasKey(CONST.Player_Perfs_Keys_Last_Time_Click_Endless_Abyss_House + CONST.Player_Uid))
            {
				int lastTimeClickDailyStage = ObscuredPrefs.GetInt(CONST.Player_Perfs_Keys_Last_Time_Click_Endless_Abyss_House + CONST.Player_Uid);

				if ((int)Utility.GetTimestamp(DateTime.Now) - lastTimeClickDailyStage > 21600)
				{
					hasRedPoint = true;
				}
			}
            else
            {
				hasRedPoint = true;
			}
        }

		return hasRedPoint;
	}

	/// <summary>
	/// Stores the local Unix time as an int under a per-player key.
	/// </summary>
	public void SetLastTimeInDailyStage()
    {
		ObscuredPrefs.SetInt(CONST.Player_Perfs_Keys_Last_Time_Click_Endless_Abyss_House + CONST.Player_Uid, (int)Utility.GetTimestamp(DateTime.Now));
	}

    /// <summary>
    /// Requests the server clock. countNowServerTime is false while waiting, so ServerTime keeps
    /// its last value until the reply arrives; after a failure it stays frozen.
    /// </summary>
    public void GetServerTime()
    {
        countNowServerTime = false;
        GameAPI.Instance.System_Nowtime((isSuccess, errorCode, userData) =>
        {
            if (isSuccess)
            {
                getServerTimeTimestamp = Utility.GetUtcTimestamp();
                m_ServerTime = GameAPI.Instance.GetSystem_Nowtime().server_time;
                countNowServerTime = true;
            }
        });

    }


    /// <summary>
    /// ServerTime is the reported server time plus the local UTC seconds elapsed since the reply:
    /// server_time 1000 received at local 5000 gives 1030 at local 5030.
    /// </summary>
    void GetNowServerTime()
    {
        if (countNowServerTime)
        {
            long difSec = Utility.GetUtcTimestamp() - getServerTimeTimestamp;
            m_ServerTime = GameAPI.Instance.GetSystem_Nowtime().server_time + difSec;
        }
    }

	public void ResetSmallBannerTime()
	{
		m_FirstEndSmallBannerTime = 0;
	}
}
