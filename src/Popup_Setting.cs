/*
 * Hosts four sub-panels in one popup, showing one of them and choosing the title from the option
 * passed to SetInfo. It snapshots the notification flag when opened and compares it on close to
 * decide whether settings are sent.
 */
using UnityEngine;

public class Popup_Setting : GamePanel
{

    public GameObject setting_obj;
    public GameObject selectLanguage_obj;
    public GameObject exchangeCode_obj;
    public GameObject webLogin_obj;

    public GameObject close_btn;

    public UnityEngine.UI.Text title_text;

    /// <summary>
    /// Holds IsNotificationOn as it was when the popup opened, not the live value.
    /// </summary>
    public bool isChangeNotification = false;

    void Start()
    {
        EventListener.Get(close_btn).onClick += OnClickFunction;
    }

    public override void In()
    {
        isChangeNotification = GameManager.Instance.IsNotificationOn;
        base.In();
    }

    public override void SetInfo(params object[] _data)
    {
        string title = string.Empty;
        // Each sub-panel is active only when the option matches, so at most one shows.
        setting_obj.SetActive((ENUM.Option)_data[0] == ENUM.Option.GameSetting);
        selectLanguage_obj.SetActive((ENUM.Option)_data[0] == ENUM.Option.SelectLanguage);
        exchangeCode_obj.SetActive((ENUM.Option)_data[0] == ENUM.Option.ExchangeCode);
        webLogin_obj.SetActive((ENUM.Option)_data[0] == ENUM.Option.WebLogin);

        // Title is picked from activeSelf after activation; SelectLanguage has no branch, so its
        // title text ends up blank.
        if (setting_obj.activeSelf)
        {
            setting_obj.GetComponent<GameSetting>().SetSettingInfo();
            title = ElneRo.Localization.GetString("032000001");
        }

        if (exchangeCode_obj.activeSelf)
        {
            title = ElneRo.Localization.GetString("032000007");
        }

        if (webLogin_obj.activeSelf)
        {
            webLogin_obj.GetComponent<WebLogin>().SetLoginInfo();
            title = ElneRo.Localization.GetString("032000006");
        }

        title_text.text = title;
    }

    void OnClickFunction(GameObject btn)
    {
        if (btn == close_btn)
        {
            AudioManager.Instance.PlayEffect(CONST.SE_Close);
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.Setting);

            // Checked after closing; a toggle switched back to its original value counts as no
            // change, so no call is made.
            if(isChangeNotification != GameManager.Instance.IsNotificationOn)
            {
                GameAPI.Instance.System_Set_Setting(null, true);
            }
        }
    }
}
