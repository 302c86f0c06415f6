using ElneRo;

/// <summary>
/// Routes the game's log. In this build the engine log (EngineHost.Log) is the only sink, so
/// Init does nothing.
/// </summary>
public class LogRouterManager : MonoBehaviourSingleton<LogRouterManager>
{
	public void Init()
	{
	}
}
