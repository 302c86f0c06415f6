using UnityEngine;
using UnityEngine.SceneManagement;
using ElneRo;

/// <summary>
/// The script of the "GalleTecLogo" scene. It starts what nothing else starts: the game manager's
/// scene listener and its init. Then it loads the title scene.
/// </summary>
public class GalleTecLogo : MonoBehaviour
{
	private static GameManager m_Registered;

	private void Start()
	{
		// The listener is registered once per game manager; the logo scene is loaded again on
		// every restart.
		GameManager manager = MonoBehaviourSingleton<GameManager>.Instance;
		if (m_Registered != manager)
		{
			manager.RegisterSceneListener();
			m_Registered = manager;
		}
		manager.Init();
		SceneManager.LoadScene("Title");
	}
}
