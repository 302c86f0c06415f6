using UnityEngine;
using ElneRo;

/// <summary>
/// The script of the "Menu" scene. It shows the panel that the game manager targets, else the
/// lobby, and runs the scene action that was set before the scene change.
/// </summary>
public class Menu : MonoBehaviour
{
	private void Start()
	{
		GameManager manager = MonoBehaviourSingleton<GameManager>.Instance;
		ENUM.GamePanelType type = manager.TargetPanelType;
		if (type == ENUM.GamePanelType.Title || type == ENUM.GamePanelType.Loading)
		{
			type = ENUM.GamePanelType.GameLobby;
		}
		PanelManager.Instance.ShowPanel(type);
		manager.ExecuteSceneAction();
	}
}
