using UnityEngine.Events;

/// <summary>
/// One step of the title screen's download queue: the action to run and its data.
/// </summary>
public class QueueInfo
{
	public UnityAction action;
	public object userData;

	public QueueInfo(UnityAction action, object userData)
	{
		this.action = action;
		this.userData = userData;
	}
}
