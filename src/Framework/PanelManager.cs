using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// Shows the game's screens. A GamePanelType is made of the parts named in CONST.PanelInfoDict
/// (prefabs "UI/Panel/&lt;part&gt;", one live object per part name, shared between panels); a
/// PopPanelType is the prefab "UI/Popup/Popup_&lt;name&gt;", stacked over the panel. Data given
/// with SetPanelInfo/SetPopPanelInfo reaches SetInfo (the same array) right before In. Panels,
/// popups, the message dialogs ("CommonMessage", "AssetMessage") and the toast ("Toast") are root
/// objects of the active scene, so a scene load removes them; Clear forgets them.
/// </summary>
public class PanelManager : MonoBehaviourSingleton<PanelManager>
{
	private const string PANEL_PATH = "UI/Panel/";
	private const string POPUP_PATH = "UI/Popup/Popup_";
	private const string COMMON_MESSAGE = "CommonMessage";
	private const string ASSET_MESSAGE = "AssetMessage";
	private const string CONFIRM_BTN = "Confirm_Btn";
	private const string CANCEL_BTN = "Cancel_Btn";
	private const string OK_LABEL = "確定";
	private const string CANCEL_LABEL = "取消";
	private const string STORE_URL = "https://play.google.com/store/apps/details?id=";

	/// <summary>
	/// One dialog button: object name, label and what a click does after the dialog closes.
	/// Keep = the dialog stays open after the click.
	/// </summary>
	private class MessageButton
	{
		public string name;
		public string label;
		public UnityAction action;
		public bool keep;

		public MessageButton(string name, string label, UnityAction action, bool keep = false)
		{
			this.name = name;
			this.label = label;
			this.action = action;
			this.keep = keep;
		}
	}

	/// <summary>
	/// A dialog waiting or shown; only one is shown at a time, the rest wait in order.
	/// </summary>
	private class Message
	{
		public string objName;
		public string title;
		public string text;
		public bool isExit;
		public List<MessageButton> buttons = new List<MessageButton>();
		public GameObject obj;
	}

	private Dictionary<string, GamePanel> m_Parts = new Dictionary<string, GamePanel>();
	private Dictionary<string, object[]> m_PanelInfo = new Dictionary<string, object[]>();
	private Dictionary<ENUM.PopPanelType, object[]> m_PopPanelInfo = new Dictionary<ENUM.PopPanelType, object[]>();
	private List<GamePanel> m_PopPanels = new List<GamePanel>();
	private List<ENUM.GamePanelType> m_History = new List<ENUM.GamePanelType>();
	private bool m_HasPanel;
	private ENUM.GamePanelType m_CurrentType;
	private bool m_InTransition;
	private bool m_IsExitPop;
	private Message m_Message;
	private Queue<Message> m_MessageQueue = new Queue<Message>();
	private UnityAction m_RetryAction;
	private GameObject m_Toast;
	private int m_ToastVersion;

	#region state
	/// <summary>
	/// The main part of the panel shown now; null before the first ShowPanel.
	/// </summary>
	public GamePanel CurrentPanel
	{
		get { return m_HasPanel ? GetPart(m_CurrentType, ENUM.PanelType.Main, false) : null; }
	}

	/// <summary>
	/// The popup opened last and still open; None when no popup is open.
	/// </summary>
	public ENUM.PopPanelType CurrentPopPanelType
	{
		get
		{
			m_PopPanels.RemoveAll(p => p == null);
			return m_PopPanels.Count > 0 ? m_PopPanels[m_PopPanels.Count - 1].popPanelType : ENUM.PopPanelType.None;
		}
	}

	/// <summary>
	/// True while a delayed ShowPanel waits.
	/// </summary>
	public bool InTransition
	{
		get { return m_InTransition; }
	}

	public bool IsExitPop
	{
		get { return m_IsExitPop; }
	}

	public void SetIsExitPop(bool isExitPop)
	{
		m_IsExitPop = isExitPop;
	}
	#endregion

	#region panels
	public void SetPanelInfo(ENUM.GamePanelType type, ENUM.PanelType part, params object[] data)
	{
		m_PanelInfo[InfoKey(type, part)] = data;
	}

	public void ShowPanel(ENUM.GamePanelType type, float delay = 0f)
	{
		if (delay > 0f)
		{
			StartCoroutine(DelayShowPanel(type, delay));
		}
		else
		{
			DoShowPanel(type, true);
		}
	}

	private IEnumerator DelayShowPanel(ENUM.GamePanelType type, float delay)
	{
		m_InTransition = true;
		yield return new WaitForSeconds(delay);
		m_InTransition = false;
		DoShowPanel(type, true);
	}

	/// <summary>
	/// Goes back to the panel shown before the current one; nothing when there is none.
	/// </summary>
	public void ShowPreviousPanel()
	{
		if (m_History.Count == 0)
		{
			return;
		}
		ENUM.GamePanelType previous = m_History[m_History.Count - 1];
		m_History.RemoveAt(m_History.Count - 1);
		DoShowPanel(previous, false);
	}

	/// <summary>
	/// Parts of the old panel that the new one lacks go Out; parts both share stay and get
	/// OnUpdated; the others get their data and In. The Loading panel is not kept in the history,
	/// and showing a panel already in the history goes back to that point of it.
	/// </summary>
	private void DoShowPanel(ENUM.GamePanelType type, bool keepHistory)
	{
		string[] newParts = PartNames(type);
		if (m_HasPanel && m_CurrentType == type)
		{
			foreach (string name in newParts)
			{
				GamePanel part = GetPart(name, true);
				DeliverPanelInfo(type, name, part);
				if (part.gameObject.activeSelf)
				{
					part.OnUpdated();
				}
				else
				{
					part.In();
				}
			}
			return;
		}

		string[] oldParts = m_HasPanel ? PartNames(m_CurrentType) : new string[0];
		int index = m_History.IndexOf(type);
		if (index >= 0)
		{
			m_History.RemoveRange(index, m_History.Count - index);
		}
		else if (keepHistory && m_HasPanel && m_CurrentType != ENUM.GamePanelType.Loading)
		{
			m_History.Add(m_CurrentType);
		}
		m_CurrentType = type;
		m_HasPanel = true;

		foreach (string name in oldParts)
		{
			GamePanel old;
			if (System.Array.IndexOf(newParts, name) < 0 && m_Parts.TryGetValue(name, out old) && old != null && old.gameObject.activeSelf)
			{
				old.Out();
			}
		}
		foreach (string name in newParts)
		{
			GamePanel part = GetPart(name, true);
			part.type = type;
			DeliverPanelInfo(type, name, part);
			if (System.Array.IndexOf(oldParts, name) >= 0 && part.gameObject.activeSelf)
			{
				part.OnUpdated();
			}
			else
			{
				part.In();
			}
		}
	}

	/// <summary>
	/// Destroys the parts of that panel that the panel shown now does not use.
	/// </summary>
	public void RemovePanel(ENUM.GamePanelType type)
	{
		string[] inUse = m_HasPanel && m_CurrentType != type ? PartNames(m_CurrentType) : new string[0];
		foreach (string name in PartNames(type))
		{
			GamePanel part;
			if (System.Array.IndexOf(inUse, name) < 0 && m_Parts.TryGetValue(name, out part))
			{
				m_Parts.Remove(name);
				if (part != null)
				{
					Destroy(part.gameObject);
				}
			}
		}
		m_History.RemoveAll(t => t == type);
		if (m_HasPanel && m_CurrentType == type)
		{
			m_HasPanel = false;
		}
	}

	/// <summary>
	/// The script T of that part of the panel; the part is loaded (hidden) if it is not yet.
	/// </summary>
	public T GetPanelScript<T>(ENUM.GamePanelType type, ENUM.PanelType part = ENUM.PanelType.Main) where T : Component
	{
		GamePanel panel = GetPart(type, part, true);
		return panel == null ? null : panel.GetComponent<T>();
	}

	private GamePanel GetPart(ENUM.GamePanelType type, ENUM.PanelType kind, bool create)
	{
		foreach (string name in PartNames(type))
		{
			if (PartKind(name) == kind)
			{
				return GetPart(name, create);
			}
		}
		return null;
	}

	private GamePanel GetPart(string name, bool create)
	{
		GamePanel part;
		if (m_Parts.TryGetValue(name, out part) && part != null)
		{
			return part;
		}
		if (!create)
		{
			return null;
		}
		part = Load(PANEL_PATH + name, name);
		m_Parts[name] = part;
		return part;
	}

	private void DeliverPanelInfo(ENUM.GamePanelType type, string name, GamePanel part)
	{
		string key = InfoKey(type, PartKind(name));
		object[] data;
		if (m_PanelInfo.TryGetValue(key, out data))
		{
			m_PanelInfo.Remove(key);
			part.SetInfo(data);
		}
	}

	private static string[] PartNames(ENUM.GamePanelType type)
	{
		string[] names;
		return CONST.PanelInfoDict.TryGetValue(type, out names) ? names : new string[] { type + "_Main" };
	}

	/// <summary>
	/// A part's kind from its name: "..._Top", "..._Bot"/"..._Bottom", else Main.
	/// </summary>
	private static ENUM.PanelType PartKind(string name)
	{
		if (name.EndsWith("_Top"))
		{
			return ENUM.PanelType.Top;
		}
		if (name.EndsWith("_Bot") || name.EndsWith("_Bottom"))
		{
			return ENUM.PanelType.Bottom;
		}
		return ENUM.PanelType.Main;
	}

	private static string InfoKey(ENUM.GamePanelType type, ENUM.PanelType part)
	{
		return type + "/" + part;
	}
	#endregion

	#region popups
	public void SetPopPanelInfo(ENUM.PopPanelType type, params object[] data)
	{
		m_PopPanelInfo[type] = data;
	}

	/// <summary>
	/// Opens the popup (or brings an open one to the top), gives it its data, then In on the
	/// active object, as a prefab is active once instantiated. A popup whose In waits (for an
	/// answer, a picture) before its base In is hidden until then.
	/// </summary>
	public void ShowPopPanel(ENUM.PopPanelType type)
	{
		if (type == ENUM.PopPanelType.None)
		{
			return;
		}
		GamePanel popup = FindPopPanel(type);
		if (popup == null)
		{
			string name = "Popup_" + type;
			popup = Load(POPUP_PATH + type, name);
			popup.popPanelType = type;
		}
		m_PopPanels.Remove(popup);
		m_PopPanels.Add(popup);
		object[] data;
		if (m_PopPanelInfo.TryGetValue(type, out data))
		{
			m_PopPanelInfo.Remove(type);
			popup.SetInfo(data);
		}
		popup.gameObject.SetActive(true);
		popup.In();
		popup.gameObject.SetActive(popup.IsIn);
	}

	/// <summary>
	/// Out on the open popup, which is destroyed once Out has finished.
	/// </summary>
	public void ClosePopPanel(ENUM.PopPanelType type)
	{
		GamePanel popup = FindPopPanel(type);
		if (popup == null)
		{
			return;
		}
		m_PopPanels.Remove(popup);
		popup.Out(() =>
		{
			if (popup != null)
			{
				Destroy(popup.gameObject);
			}
		});
	}

	public bool HasPopPanel(ENUM.PopPanelType type)
	{
		return FindPopPanel(type) != null;
	}

	public T GetPopPanelScript<T>(ENUM.PopPanelType type) where T : Component
	{
		GamePanel popup = FindPopPanel(type);
		return popup == null ? null : popup.GetComponent<T>();
	}

	private GamePanel FindPopPanel(ENUM.PopPanelType type)
	{
		m_PopPanels.RemoveAll(p => p == null);
		return m_PopPanels.Find(p => p.popPanelType == type);
	}

	/// <summary>
	/// A new hidden instance of the prefab at path, named name, with its GamePanel (a plain one
	/// when the prefab has no panel script).
	/// </summary>
	private GamePanel Load(string path, string name)
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		GameObject obj = prefab != null ? Instantiate(prefab) : new GameObject(name);
		obj.name = name;
		obj.SetActive(false);
		GamePanel panel = obj.GetComponent<GamePanel>();
		if (panel == null)
		{
			panel = obj.AddComponent<GamePanel>();
		}
		return panel;
	}
	#endregion

	#region messages
	public void ShowCommonMessage(string title, string message, MessageType type)
	{
		Message msg = NewMessage(COMMON_MESSAGE, title, message);
		switch (type)
		{
			case MessageType.RestartGame:
				msg.buttons.Add(new MessageButton(CONFIRM_BTN, OK_LABEL, RestartGame));
				break;
			case MessageType.BackToTitle:
				msg.buttons.Add(new MessageButton(CONFIRM_BTN, OK_LABEL, RestartGame));
				msg.buttons.Add(new MessageButton(CANCEL_BTN, CANCEL_LABEL, null));
				break;
			case MessageType.Update:
				msg.buttons.Add(new MessageButton(CONFIRM_BTN, OK_LABEL, OpenStore, true));
				break;
			case MessageType.RetryApi:
				msg.buttons.Add(new MessageButton(CONFIRM_BTN, OK_LABEL, Retry));
				break;
			case MessageType.ExitGame:
				// A second exit request while the exit dialog is up dismisses it, as the back
				// key does.
				if ((m_Message != null && m_Message.isExit) || HasQueuedExit())
				{
					OnBackCancelAction();
					return;
				}
				msg.isExit = true;
				msg.buttons.Add(new MessageButton(CONFIRM_BTN, OK_LABEL, Application.Quit));
				msg.buttons.Add(new MessageButton(CANCEL_BTN, CANCEL_LABEL, () => m_IsExitPop = false));
				break;
			case MessageType.BackPanel:
				msg.buttons.Add(new MessageButton(CONFIRM_BTN, OK_LABEL, ShowPreviousPanel));
				break;
			default:
				msg.buttons.Add(new MessageButton(CONFIRM_BTN, OK_LABEL, null));
				break;
		}
		Enqueue(msg);
	}

	/// <summary>
	/// Confirm runs ok; a Cancel button running cancel is added when cancel is not null.
	/// </summary>
	public void ShowCommonMessage(string title, string message, UnityAction ok, UnityAction cancel = null)
	{
		Message msg = NewMessage(COMMON_MESSAGE, title, message);
		msg.buttons.Add(new MessageButton(CONFIRM_BTN, OK_LABEL, ok));
		if (cancel != null)
		{
			msg.buttons.Add(new MessageButton(CANCEL_BTN, CANCEL_LABEL, cancel));
		}
		Enqueue(msg);
	}

	/// <summary>
	/// One button per entry (Confirm_Btn, Cancel_Btn, then Button_2, ...); a null entry only
	/// closes.
	/// </summary>
	public void ShowCommonMessage(string title, string message, UnityAction[] buttons)
	{
		Message msg = NewMessage(COMMON_MESSAGE, title, message);
		int count = buttons == null || buttons.Length == 0 ? 1 : buttons.Length;
		for (int i = 0; i < count; i++)
		{
			string name = i == 0 ? CONFIRM_BTN : i == 1 ? CANCEL_BTN : "Button_" + i;
			string label = i == 1 ? CANCEL_LABEL : OK_LABEL;
			msg.buttons.Add(new MessageButton(name, label, buttons != null && i < buttons.Length ? buttons[i] : null));
		}
		Enqueue(msg);
	}

	/// <summary>
	/// The download-size question of the title screen: Confirm runs ok, Cancel runs cancel.
	/// </summary>
	public void ShowAssetMessage(string title, string message, UnityAction ok, UnityAction cancel)
	{
		Message msg = NewMessage(ASSET_MESSAGE, title, message);
		msg.buttons.Add(new MessageButton(CONFIRM_BTN, OK_LABEL, ok));
		msg.buttons.Add(new MessageButton(CANCEL_BTN, CANCEL_LABEL, cancel));
		Enqueue(msg);
	}

	/// <summary>
	/// The request a RetryApi dialog re-sends when confirmed (GameAPI sets it with the failure).
	/// </summary>
	public void SetRetryAction(UnityAction retry)
	{
		m_RetryAction = retry;
	}

	/// <summary>
	/// The back key while the exit dialog is up: the dialog closes, the game goes on.
	/// </summary>
	public void OnBackCancelAction()
	{
		m_IsExitPop = false;
		if (m_Message != null && m_Message.isExit)
		{
			CloseMessage();
		}
		if (HasQueuedExit())
		{
			m_MessageQueue = new Queue<Message>(new List<Message>(m_MessageQueue).FindAll(m => !m.isExit));
		}
	}

	private bool HasQueuedExit()
	{
		foreach (Message queued in m_MessageQueue)
		{
			if (queued.isExit)
			{
				return true;
			}
		}
		return false;
	}

	private Message NewMessage(string objName, string title, string text)
	{
		Message msg = new Message();
		msg.objName = objName;
		msg.title = title;
		msg.text = text;
		return msg;
	}

	private void Enqueue(Message msg)
	{
		if (m_Message != null && m_Message.obj == null)
		{
			// The shown dialog went with its scene.
			m_Message = null;
		}
		m_MessageQueue.Enqueue(msg);
		if (m_Message == null)
		{
			ShowNextMessage();
		}
	}

	private void ShowNextMessage()
	{
		if (m_MessageQueue.Count == 0)
		{
			return;
		}
		Message msg = m_MessageQueue.Dequeue();
		m_Message = msg;
		msg.obj = new GameObject(msg.objName);
		AddText(msg.obj, "Title_Text", msg.title);
		AddText(msg.obj, "Message_Text", msg.text);
		foreach (MessageButton button in msg.buttons)
		{
			GameObject buttonObj = new GameObject(button.name);
			buttonObj.transform.SetParent(msg.obj.transform);
			AddText(buttonObj, "Text", button.label);
			EventListener.Get(buttonObj).onClick = (go) =>
			{
				if (m_Message != msg)
				{
					return;
				}
				AudioManager.Instance.PlayEffect(CONST.SE_Common);
				if (!button.keep)
				{
					CloseMessage();
				}
				if (button.action != null)
				{
					button.action();
				}
				if (m_Message == null)
				{
					ShowNextMessage();
				}
			};
		}
	}

	private void CloseMessage()
	{
		if (m_Message == null)
		{
			return;
		}
		if (m_Message.obj != null)
		{
			Destroy(m_Message.obj);
		}
		m_Message = null;
	}

	private static Text AddText(GameObject parent, string name, string value)
	{
		GameObject obj = new GameObject(name);
		obj.transform.SetParent(parent.transform);
		Text text = obj.AddComponent<Text>();
		text.text = value;
		return text;
	}

	private void RestartGame()
	{
		GameAPI.Instance.Clear();
		SceneManager.LoadScene("GalleTecLogo");
	}

	private void OpenStore()
	{
		Application.OpenURL(STORE_URL + new TWBuildVersion().packageName);
	}

	private void Retry()
	{
		UnityAction retry = m_RetryAction;
		m_RetryAction = null;
		if (retry != null)
		{
			retry();
		}
	}

	/// <summary>
	/// A short text over everything ("Toast/Toast_Text") that goes away after seconds; a new
	/// toast replaces the one shown.
	/// </summary>
	public void ShowToastMessage(string text, float seconds)
	{
		if (m_Toast == null)
		{
			m_Toast = new GameObject("Toast");
			AddText(m_Toast, "Toast_Text", text);
		}
		else
		{
			m_Toast.transform.Find("Toast_Text").GetComponent<Text>().text = text;
		}
		m_ToastVersion++;
		StartCoroutine(HideToast(m_ToastVersion, seconds));
	}

	private IEnumerator HideToast(int version, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		if (version == m_ToastVersion && m_Toast != null)
		{
			Destroy(m_Toast);
			m_Toast = null;
		}
	}
	#endregion

	/// <summary>
	/// Forgets every panel, popup and dialog (destroying those still alive), the history and the
	/// exit state; the data waiting for panels not yet shown is kept.
	/// </summary>
	public void Clear()
	{
		StopAllCoroutines();
		m_InTransition = false;
		foreach (GamePanel part in m_Parts.Values)
		{
			if (part != null)
			{
				Destroy(part.gameObject);
			}
		}
		foreach (GamePanel popup in m_PopPanels)
		{
			if (popup != null)
			{
				Destroy(popup.gameObject);
			}
		}
		m_Parts.Clear();
		m_PopPanels.Clear();
		m_History.Clear();
		m_HasPanel = false;
		m_IsExitPop = false;
		CloseMessage();
		m_MessageQueue.Clear();
		if (m_Toast != null)
		{
			Destroy(m_Toast);
		}
		m_Toast = null;
	}
}
