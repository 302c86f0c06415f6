using UnityEngine;

/// <summary>
/// Row of stars: the first <c>count</c> star children are lit (active), the rest are hidden.
/// </summary>
public class StarControl : MonoBehaviour
{
    private int m_Amount;

    /// <summary>
    /// Lights the stars up to count; counts beyond the children just light them all.
    /// </summary>
    public void SetAmount(int count)
    {
        m_Amount = Mathf.Max(0, count);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i < m_Amount);
        }
    }

    protected override string ShownValue
    {
        get { return new string('*', m_Amount); }
    }
}
