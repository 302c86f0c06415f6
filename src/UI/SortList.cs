using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Orders the picker's unit rows (named by unit id) under their root: the units of the given
/// party first, in party order, then every other row in the order the rows were given.
/// </summary>
public class SortList : MonoBehaviour
{
    private List<GameObject> m_TargetObjList = new List<GameObject>();
    private int[] m_PartyIds = new int[0];

    /// <summary>
    /// Takes the rows to order and orders them.
    /// </summary>
    public void SetTargetObjList(List<GameObject> rows)
    {
        m_TargetObjList = new List<GameObject>(rows);
        Sort();
    }

    /// <summary>
    /// Takes the party whose units lead the list; 0 marks an empty place.
    /// </summary>
    public void UpdatePartyList(int[] partyIds)
    {
        m_PartyIds = partyIds == null ? new int[0] : (int[])partyIds.Clone();
        Sort();
    }

    private void Sort()
    {
        List<GameObject> rows = new List<GameObject>(m_TargetObjList);
        rows.RemoveAll(row => row == null);
        // A stable order: party place first (units outside the party after), then the given order.
        List<GameObject> sorted = new List<GameObject>(rows);
        sorted.Sort((a, b) =>
        {
            int result = GetPartyPlace(a).CompareTo(GetPartyPlace(b));
            return result != 0 ? result : rows.IndexOf(a).CompareTo(rows.IndexOf(b));
        });

        // The ordered rows take the first sibling places under their root.
        for (int i = 0; i < sorted.Count; i++)
        {
            sorted[i].transform.SetSiblingIndex(i);
        }
    }

    private int GetPartyPlace(GameObject row)
    {
        int id;
        int place = int.TryParse(row.name, out id) && id != 0 ? Array.IndexOf(m_PartyIds, id) : -1;
        return place < 0 ? int.MaxValue : place;
    }
}
