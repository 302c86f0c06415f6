using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of every panel part and popup. PanelManager hands it the data given with
/// SetPanelInfo/SetPopPanelInfo (SetInfo), then calls In; In shows the object and leads to OnIn;
/// Out(action) leads to OnOut, hides the object and then runs action.
/// </summary>
public class GamePanel : MonoBehaviour
{
	/// <summary>
	/// The panel this part was last shown for (GamePanelManager.CurrentPanel.type).
	/// </summary>
	public ENUM.GamePanelType type;

	/// <summary>
	/// The popup's own type when it was opened as a popup.
	/// </summary>
	public ENUM.PopPanelType popPanelType;

	/// <summary>
	/// True from the base In until Out.
	/// </summary>
	public bool IsIn { get; private set; }

	public virtual void SetInfo(params object[] _data)
	{
	}

	public virtual void In()
	{
		IsIn = true;
		gameObject.SetActive(true);
		OnIn();
	}

	public virtual void Out(UnityAction action = null)
	{
		IsIn = false;
		OnOut();
		gameObject.SetActive(false);
		if (action != null)
		{
			action();
		}
	}

	/// <summary>
	/// Called on a part that stays shown while the panel around it changes.
	/// </summary>
	public virtual void OnUpdated()
	{
	}

	protected virtual void OnIn()
	{
	}

	protected virtual void OnOut()
	{
	}
}
