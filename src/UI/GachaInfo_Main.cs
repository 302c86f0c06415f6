using UnityEngine;

/// <summary>
/// Gacha panel (part "GachaInfo_Main"): the banners under banner_obj take turns, one shown at a
/// time, every autoScrollTime seconds.
/// </summary>
public class GachaInfo_Main : GamePanel
{
    public GameObject banner_obj;
    public float autoScrollTime = 5f;

    private bool m_IsAutoScroll;
    private float m_Timer;
    private int m_BannerIndex;

    protected override void OnIn()
    {
        SetAutoScrol();
    }

    protected override void OnOut()
    {
        m_IsAutoScroll = false;
    }

    /// <summary>
    /// (Re)starts the auto-scroll from the banner now shown.
    /// </summary>
    public void SetAutoScrol()
    {
        m_IsAutoScroll = true;
        m_Timer = 0f;
    }

    private void Update()
    {
        int count = banner_obj.transform.childCount;
        if (!m_IsAutoScroll || count < 2)
        {
            return;
        }
        m_Timer += Time.deltaTime;
        if (m_Timer >= autoScrollTime)
        {
            m_Timer = 0f;
            m_BannerIndex = (m_BannerIndex + 1) % count;
            for (int i = 0; i < count; i++)
            {
                banner_obj.transform.GetChild(i).gameObject.SetActive(i == m_BannerIndex);
            }
        }
    }
}
