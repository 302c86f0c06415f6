/*
 * Shows a popup whose body text comes from the first argument given to SetInfo, and closes it with
 * a sound when its close button is clicked.
 */
using UnityEngine;

public class Popup_CommonInfo : GamePanel
{
    public UnityEngine.UI.Text title_Text;
    public UnityEngine.UI.Text main_Text;
    public GameObject close_btn;

    void Start()
    {
        EventListener.Get(close_btn).onClick = OnClickFunction;
    }

    public override void SetInfo(params object[] _data)
    {
        // _data must hold at least one element or the index throws; title_Text is not set here.
        main_Text.text = ElneRo.Utility.LoadString(_data[0], string.Empty);
    }

    void Update()
    {

    }

    void OnClickFunction(GameObject btn)
    {
        if (btn == close_btn)
        {
            AudioManager.Instance.PlayEffect(CONST.SE_Close);
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.CommonInfo);
        }
    }
}
