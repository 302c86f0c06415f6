using ElneRo;

/// <summary>
/// Routes the game's log. In this build the engine log (EngineHost.Log) is the only sink, so
/// Init only marks the router as started.
/// </summary>
public class LogRouterManager : MonoBehaviourSingleton<LogRouterManager>
{
	private bool m_IsInitialized;

	public bool IsInitialized
	{
		get { return m_IsInitialized; }
	}

	public void Init()
	{
		m_IsInitialized = true;
	}
}
