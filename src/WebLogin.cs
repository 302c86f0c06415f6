/*
 * Fills a web login sub-panel with localized labels and the account and password held by API. Each
 * value can be copied to the clipboard, followed by a short toast.
 */
using UnityEngine;
using ElneRo;

public class WebLogin : MonoBehaviour
{

    public GameObject accountCopy_btn;
    public GameObject loginCodeCopy_btn;

    public UnityEngine.UI.InputField account_input;
    public UnityEngine.UI.InputField loginCode_input;

    public UnityEngine.UI.Text account_text;
    public UnityEngine.UI.Text loginCode_text;
    public UnityEngine.UI.Text msg_text;

    // Use this for initialization
    void Start()
    {
        EventListener.Get(accountCopy_btn).onClick = OnClickFunction;
        EventListener.Get(loginCodeCopy_btn).onClick = OnClickFunction;
    }

    public void SetLoginInfo()
    {
        account_text.text = ElneRo.Localization.GetString("032000014");
        loginCode_text.text = ElneRo.Localization.GetString("032000015");
        msg_text.text = ElneRo.Localization.GetString("016000065");
        // Both fields take whatever the API holds at the moment SetLoginInfo runs; GetWebLoginInfo
        // is called once per field.
        account_input.text = API.Instance.GetWebLoginInfo().account;
        loginCode_input.text = API.Instance.GetWebLoginInfo().password;
    }

    void OnClickFunction(GameObject btn)
    {
        AudioManager.Instance.PlayEffect(CONST.SE_Common);

        if (btn == accountCopy_btn)
        {
            // Copies the input field's current text rather than fetching it again from API.
            API.Instance.CopyTextToClipboard(account_input.text);
            // Both copy buttons share the same toast text and 1.5 second duration.
            PanelManager.Instance.ShowToastMessage(ElneRo.Localization.GetString("015000058"), 1.5f);
        }
        else if (btn == loginCodeCopy_btn)
        {
            API.Instance.CopyTextToClipboard(loginCode_input.text);
            PanelManager.Instance.ShowToastMessage(ElneRo.Localization.GetString("015000058"), 1.5f);
        }

    }
}
