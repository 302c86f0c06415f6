using UnityEngine;

namespace ElneRo
{
	/// <summary>
	/// Base of the game's managers: one live instance per type, kept across scene loads. The
	/// first access creates a GameObject named after T holding the component when none is live;
	/// an instance placed in a scene registers itself in Awake, so Instance is already valid
	/// inside OnAwake. A second instance destroys itself without running OnAwake.
	/// </summary>
	public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T s_Instance;

		public static T Instance
		{
			get
			{
				if (s_Instance == null)
				{
					// A live object of T that is not a MonoBehaviourSingleton itself is used as it is.
					s_Instance = FindObjectOfType<T>();
				}
				if (s_Instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					T component = go.AddComponent<T>();
					// Awake has already registered the component; this covers an engine that
					// delays Awake.
					if (s_Instance == null)
					{
						s_Instance = component;
					}
				}
				return s_Instance;
			}
		}

		/// <summary>
		/// True while a live instance exists; reading it never creates one.
		/// </summary>
		public static bool HasInstance
		{
			get { return s_Instance != null; }
		}

		protected void Awake()
		{
			if (s_Instance != null && s_Instance != this)
			{
				Destroy(gameObject);
				return;
			}
			s_Instance = this as T;
			DontDestroyOnLoad(gameObject);
			OnAwake();
		}

		protected virtual void OnAwake()
		{
		}
	}
}
