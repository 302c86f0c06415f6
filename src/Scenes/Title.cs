using UnityEngine;

/// <summary>
/// The script of the "Title" scene. It shows the title panel.
/// </summary>
public class Title : MonoBehaviour
{
	private void Start()
	{
		PanelManager.Instance.ShowPanel(ENUM.GamePanelType.Title);
	}
}
