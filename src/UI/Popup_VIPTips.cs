using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// VIP hint (PopPanelType.VIPTips, opened with a text and an action): shows the text; confirm
/// closes it and runs the action.
/// </summary>
public class Popup_VIPTips : GamePanel
{
    public Text tips_text;
    public GameObject confirm_btn;

    private UnityAction m_Action;

    void Awake()
    {
        EventListener.Get(confirm_btn).onClick = OnClickFunction;
    }

    public override void SetInfo(params object[] _data)
    {
        tips_text.text = _data[0].LoadString();
        m_Action = (UnityAction)_data[1];
    }

    void OnClickFunction(GameObject btn)
    {
        MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.VIPTips);
        if (m_Action != null)
        {
            m_Action();
        }
    }
}
