using ElneRo;

/// <summary>
/// The chat window, its lobby button and the chat marquee. No chat service is connected in this
/// build: only closing the chat window does anything.
/// </summary>
public class ChatManager : MonoBehaviourSingleton<ChatManager>
{
	public delegate void GuildNoticeDelegate(string notice);

	/// <summary>
	/// Called with each guild notice while set; cleared on scene change.
	/// </summary>
	public GuildNoticeDelegate onGuildNotice;

	/// <summary>
	/// The chat service app id of the chosen server, set before connecting.
	/// </summary>
	public void SetAppID(string appID)
	{
	}

	public void SetChatBtnActive(bool active)
	{
	}

	public void CloseChatWindow()
	{
		PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.Chat);
	}

	public void ChatDisconnect()
	{
	}

	public void CleanMarqueeList()
	{
	}
}
