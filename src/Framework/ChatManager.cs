using System.Collections.Generic;
using ElneRo;

/// <summary>
/// The chat window, its lobby button and the chat marquee. No chat service is connected in this
/// build: the manager keeps the state the game sets (app id, connection, button, queued
/// marquee lines).
/// </summary>
public class ChatManager : MonoBehaviourSingleton<ChatManager>
{
	public delegate void GuildNoticeDelegate(string notice);

	/// <summary>
	/// Called with each guild notice while set; cleared on scene change.
	/// </summary>
	public GuildNoticeDelegate onGuildNotice;

	private string m_AppID;
	private bool m_IsConnected;
	private bool m_IsChatBtnActive;
	private List<string> m_MarqueeList = new List<string>();

	public string AppID { get { return m_AppID; } }
	public bool IsConnected { get { return m_IsConnected; } }
	public bool IsChatBtnActive { get { return m_IsChatBtnActive; } }
	public int MarqueeCount { get { return m_MarqueeList.Count; } }

	/// <summary>
	/// The chat service app id of the chosen server, set before connecting.
	/// </summary>
	public void SetAppID(string appID)
	{
		m_AppID = appID;
	}

	public void SetChatBtnActive(bool active)
	{
		m_IsChatBtnActive = active;
	}

	public void CloseChatWindow()
	{
		PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.Chat);
	}

	public void ChatDisconnect()
	{
		m_IsConnected = false;
	}

	public void CleanMarqueeList()
	{
		m_MarqueeList.Clear();
	}
}
