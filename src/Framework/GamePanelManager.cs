using ElneRo;

/// <summary>
/// The older panel-state front kept by callers: the current panel and popup, the transition
/// flag and the popup close, all answered by PanelManager.
/// </summary>
public class GamePanelManager : MonoBehaviourSingleton<GamePanelManager>
{
	public bool InTransition
	{
		get { return PanelManager.Instance.InTransition; }
	}

	public GamePanel CurrentPanel
	{
		get { return PanelManager.Instance.CurrentPanel; }
	}

	public ENUM.PopPanelType CurrentPopPanelType
	{
		get { return PanelManager.Instance.CurrentPopPanelType; }
	}

	public void ClosePopup(ENUM.PopPanelType type)
	{
		PanelManager.Instance.ClosePopPanel(type);
	}

	public void Clear()
	{
		PanelManager.Instance.Clear();
	}
}
