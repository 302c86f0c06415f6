using ElneRo;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Story and tutorial events. No event scripts ship with this build, so no event ever plays;
/// which events the player has finished is kept in ObscuredPrefs ("Event_" + key).
/// </summary>
public class EventManager : MonoBehaviourSingleton<EventManager>
{
	private const string FINISHED_KEY = "Event_";

	/// <summary>
	/// True while an event plays: never, as no event script exists.
	/// </summary>
	public bool IsPlaying
	{
		get { return false; }
	}

	/// <summary>
	/// Prepares the event data before the tables scene; there are no event tables to read in
	/// this build, so this does nothing.
	/// </summary>
	public void GetEventMasterData()
	{
	}

	public bool IsEventFinished(string eventKey)
	{
		return ObscuredPrefs.GetBool(FINISHED_KEY + eventKey, false);
	}
}
