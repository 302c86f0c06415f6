using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Builds a list of rows from one template through PoolManager (pooled under poolTag): each
/// OnCreate adds a row beside the template and runs its callback at once, so the row can be
/// filled by index right away.
/// </summary>
public class IOne_Slot
{
	public List<GameObject> m_oneSlot_list = new List<GameObject>();

	private string m_PoolTag;
	private GameObject m_Template;

	public IOne_Slot(string poolTag, GameObject template)
	{
		m_PoolTag = poolTag;
		m_Template = template;
	}

	public void OnCreate(bool active, UnityAction onCreated)
	{
		GameObject row = PoolManager.Instance.SpawnInList(m_PoolTag, m_Template, m_oneSlot_list);
		row.SetActive(active);
		if (onCreated != null)
		{
			onCreated();
		}
	}

	public GameObject GetOneSlotGameObject(int index)
	{
		return m_oneSlot_list[index];
	}

	public T GetOneSlotComponent<T>(int index) where T : Component
	{
		return m_oneSlot_list[index].GetComponent<T>();
	}

	/// <summary>
	/// Returns every row to the pool and empties the list.
	/// </summary>
	public void OnDestroy()
	{
		PoolManager.Instance.DespawnList(m_PoolTag, m_oneSlot_list);
	}
}
