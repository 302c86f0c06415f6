using System.Collections.Generic;
using UnityEngine;
using ElneRo;

/// <summary>
/// Reusable copies of templates, pooled by tag. A despawned object is hidden and kept where it
/// is; spawning takes a live pooled copy back (IReset components reset themselves) or clones the
/// template. Copies destroyed with their screen simply drop out of the pool.
/// </summary>
public class PoolManager : MonoBehaviourSingleton<PoolManager>
{
	private Dictionary<string, List<GameObject>> m_Pools = new Dictionary<string, List<GameObject>>();

	/// <summary>
	/// A copy of prefab, hidden; the caller places and activates it.
	/// </summary>
	public GameObject Spawn(string tag, GameObject prefab)
	{
		List<GameObject> pool;
		if (m_Pools.TryGetValue(tag, out pool))
		{
			pool.RemoveAll(o => o == null);
			if (pool.Count > 0)
			{
				GameObject reused = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
				foreach (MonoBehaviour behaviour in reused.GetComponents<MonoBehaviour>())
				{
					IReset reset = behaviour as IReset;
					if (reset != null)
					{
						reset.Reset();
					}
				}
				return reused;
			}
		}
		GameObject obj = Instantiate(prefab);
		obj.name = prefab.name;
		obj.SetActive(false);
		return obj;
	}

	public void Despawn(string tag, GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		List<GameObject> pool;
		if (!m_Pools.TryGetValue(tag, out pool))
		{
			pool = new List<GameObject>();
			m_Pools[tag] = pool;
		}
		obj.SetActive(false);
		if (!pool.Contains(obj))
		{
			pool.Add(obj);
		}
	}

	/// <summary>
	/// A copy of template, last under the template's parent, appended to list; the caller activates it.
	/// </summary>
	public GameObject SpawnInList(string tag, GameObject template, List<GameObject> list)
	{
		GameObject obj = Spawn(tag, template);
		obj.transform.SetParent(template.transform.parent);
		obj.transform.SetAsLastSibling();
		list.Add(obj);
		return obj;
	}

	public void DespawnList(string tag, List<GameObject> list)
	{
		foreach (GameObject obj in list)
		{
			Despawn(tag, obj);
		}
		list.Clear();
	}

	/// <summary>
	/// Destroys every pooled copy still alive and forgets all pools.
	/// </summary>
	public void ClearAll()
	{
		foreach (List<GameObject> pool in m_Pools.Values)
		{
			foreach (GameObject obj in pool)
			{
				if (obj != null)
				{
					Destroy(obj);
				}
			}
		}
		m_Pools.Clear();
	}
}
