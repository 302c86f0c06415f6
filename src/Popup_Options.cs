/*
 * Options popup whose buttons are told apart by their index in buttons_obj. In refreshes their
 * labels and visibility before the base transition runs. One click handler plays a close or common
 * sound, then dispatches on which object was clicked. Some buttons open the shared Setting popup
 * in a chosen mode. Others start asynchronous API calls whose callbacks report the outcome through
 * a common message. The order of buttons_obj is therefore a contract between the scene setup, In
 * and OnClickFunction.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

public class Popup_Options : GamePanel
{

    /// <summary>
    /// Index order matters: 0 game settings, 1 support page, 2 account transfer, 3 switch or bind,
    /// 4 web login, 5 exchange code, 6 back to title; both In and OnClickFunction assume at least
    /// seven entries.
    /// </summary>
    public GameObject[] buttons_obj;
    public GameObject close_obj;
    public Text uid_text;
    public Text title_text;

    void Start()
    {
        EventListener.Get(close_obj).onClick = OnClickFunction;
        // Every entry shares the one handler, which later tells them apart by reference comparison
        // against close_obj and each array slot.
        for (int i = 0; i < buttons_obj.Length; i++)
        {
            EventListener.Get(buttons_obj[i]).onClick = OnClickFunction;
        }
        title_text.text = ElneRo.Localization.GetString("015000096");
    }

    public override void In()
    {
        // Set on every In rather than in Start, so each opening shows the current platform ID.
        uid_text.text = "UID：" + GameAPI.Instance.PlatformID;

        buttons_obj[0].GetComponent<Text>("Btn_Text").text = ElneRo.Localization.GetString("032000001");
        buttons_obj[1].GetComponent<Text>("Btn_Text").text = ElneRo.Localization.GetString("032000003");
        // Account-related buttons are hidden while the login's system_guard flag is set; button 3
        // is also hidden on iPhone players.
        buttons_obj[1].SetActive(!GameAPI.Instance.GetLogin().system_guard);
        buttons_obj[2].SetActive(!GameAPI.Instance.GetLogin().system_guard);
        buttons_obj[3].SetActive((Application.platform != RuntimePlatform.IPhonePlayer) && !GameAPI.Instance.GetLogin().system_guard);
        buttons_obj[4].SetActive(!GameAPI.Instance.GetLogin().system_guard);
        buttons_obj[5].SetActive(!GameAPI.Instance.GetLogin().system_guard);
        buttons_obj[1].SetActive(false);
        buttons_obj[2].GetComponent<Text>("Btn_Text").text = ElneRo.Localization.GetString("032000004");
        buttons_obj[3].GetComponent<Text>("Btn_Text").text = ElneRo.Localization.GetString("032000005");
        buttons_obj[4].GetComponent<Text>("Btn_Text").text = ElneRo.Localization.GetString("032000006");
        buttons_obj[5].GetComponent<Text>("Btn_Text").text = ElneRo.Localization.GetString("032000007");
        buttons_obj[6].GetComponent<Text>("Btn_Text").text = ElneRo.Localization.GetString("016000133");
        base.In();
    }

    void OnClickFunction(GameObject btn)
    {
        string se_name = (btn == close_obj) ? CONST.SE_Close : CONST.SE_Common;
        AudioManager.Instance.PlayEffect(se_name);

        if (btn == close_obj)
        {
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.Options);
        }
        else if (btn == buttons_obj[0])
        {
            // The mode is stored first and the popup shown second; the exchange code button and
            // OnWebLogin use the same pair of calls with their own modes.
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.Setting, ENUM.Option.GameSetting);
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.Setting);
        }
        else if (btn == buttons_obj[1])
        {
            Application.OpenURL("https://member.support.example/Customer/CustomerPro");
        }
        else if (btn == buttons_obj[2])
        {
            // Sends the login uid and the player's level as a string; the outcome arrives later in
            // OnTransferAccount.
            API.Instance.TransferAccount(GameAPI.Instance.GetLogin().uid, GameAPI.Instance.GetPlayer_Me().user_data.level.ToString(), OnTransferAccount);
        }
        else if (btn == buttons_obj[3])
        {
            API.Instance.AccountSwitchAndBind(OnAccountSwitchAndBind);
        }
        else if (btn == buttons_obj[4])
        {
            API.Instance.WebLogin(OnWebLogin);
        }
        else if (btn == buttons_obj[5])
        {
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.Setting, ENUM.Option.ExchangeCode);
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.Setting);
        }
        else if (btn == buttons_obj[6])
        {
            PanelManager.Instance.ShowCommonMessage(ElneRo.Localization.GetString("016000012"), ElneRo.Localization.GetString("016000134"), ElneRo.MessageType.BackToTitle);
        }
    }

    /// <summary>
    /// Success shows a message of the restart-game type; failure shows a message that only asks for
    /// confirmation.
    /// </summary>
    private void OnTransferAccount(bool isSuccess, object userData)
    {
        // 執行成功
        if (isSuccess)
        {
            PanelManager.Instance.ShowCommonMessage(ElneRo.Localization.GetString("016000012"), ElneRo.Localization.GetString("015000046"), ElneRo.MessageType.RestartGame);
        }
        // 執行失敗
        else
        {
            PanelManager.Instance.ShowCommonMessage(ElneRo.Localization.GetString("016000012"), ElneRo.Localization.GetString("015000047"), ElneRo.MessageType.Confirm);
        }
    }

    private void OnAccountSwitchAndBind(bool isSuccess, object userData)
    {
        // The switch-or-bind outcome is read from API state, not from userData.
        API.SwitchAndBindInfo info = API.Instance.GetSwitchAndBindInfo();

        // 執行成功
        if (isSuccess == true)
        {
            string desc = string.Empty;

            // Chooses the success text by info.type; a type other than "Switch" or "Binding"
            // leaves desc as initialised above.
            switch (info.type)
            {
                case "Switch":
                    {
                        desc = "015000048";
                        break;
                    }

                case "Binding":
                    {
                        desc = "015000061";
                        break;
                    }
            }
            PanelManager.Instance.ShowCommonMessage(ElneRo.Localization.GetString("016000012"), ElneRo.Localization.GetString(desc), ElneRo.MessageType.RestartGame);
        }
        // 執行失敗
        else
        {
            PanelManager.Instance.ShowCommonMessage(ElneRo.Localization.GetString("016000012"), ElneRo.Localization.GetString("015000049"), ElneRo.MessageType.Confirm);
        }
    }

    /// <summary>
    /// Failure is silent here; success opens the Setting popup in web login mode, the mode in which
    /// Popup_Setting calls WebLogin.SetLoginInfo.
    /// </summary>
    private void OnWebLogin(bool isSuccess, object userData)
    {
        if (isSuccess == true)
        {
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.Setting, ENUM.Option.WebLogin);
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.Setting);
        }
    }
}
