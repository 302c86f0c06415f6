using UnityEngine;

namespace ElneRo.GameSetting
{
	/// <summary>
	/// Lower-case child lookup used by the cave popups; same job as Utility.GetComponent.
	/// </summary>
	public static class ComponentExtension
	{
		public static T getComponent<T>(this GameObject go, string childPath) where T : Component
		{
			return ElneRo.Utility.GetComponent<T>(go, childPath);
		}
	}
}
