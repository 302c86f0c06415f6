using UnityEngine;
using ElneRo;

/// <summary>
/// Event panel (part "Event_Main"); one page per event tab under tabRoot_obj, named by tab id.
/// Opened with the tab id as its panel info.
/// </summary>
public class Event_Main : GamePanel
{
    public GameObject tabRoot_obj;

    private string m_NowTabId = string.Empty;

    public override void SetInfo(params object[] _data)
    {
        ChangeTab(_data[0].LoadString());
    }

    /// <summary>
    /// Shows the page of tabId and hides the others.
    /// </summary>
    public void ChangeTab(string tabId)
    {
        m_NowTabId = tabId;
        Transform tab = m_NowTabId.StringCheck() ? tabRoot_obj.transform.Find(m_NowTabId) : null;
        for (int i = 0; i < tabRoot_obj.transform.childCount; i++)
        {
            Transform page = tabRoot_obj.transform.GetChild(i);
            page.gameObject.SetActive(page == tab);
        }
    }
}
