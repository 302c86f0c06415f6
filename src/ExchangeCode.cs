using ElneRo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 兌換面板.
/// </summary>
public class ExchangeCode : MonoBehaviour {

	#region Variable

	/// <summary>
	/// 兌換按鈕.
	/// </summary>
	public GameObject change_btn;

	/// <summary>
	/// 訊息文本.
	/// </summary>
	public Text msg_text;

	/// <summary>
	/// 輸入框.
	/// </summary>
	public InputField code_input;

	/// <summary>
	/// 輸入之兌換碼字串.
	/// </summary>
	private string inputCode;

	#endregion

	#region Function
	/// <summary>
	/// 關閉此面板時.
	/// </summary>
	private void OnDisable()
	{
		// The field and the cached code are both cleared, so reopening the panel cannot redeem a
		// stale code.
		code_input.text = string.Empty;
		inputCode = string.Empty;
	}

	/// <summary>
	/// 開始.
	/// </summary>
	void Start ()
	{
		msg_text.text = Localization.GetString("032000013");
		Utility.GetComponent<Text>(change_btn, "Text").text = Localization.GetString("016000064");
		EventListener.Get (change_btn).onClick = OnClickFunction;
		// inputCode is updated only when editing ends. Until then, the text in the field is not
		// what gets submitted.
		code_input.onEndEdit.AddListener(delegate (string a) { UpdateInput(code_input); });
    }

    #region Set Information
    /// <summary>
    /// 由輸入框更新兌換碼字串.
    /// </summary>
    /// <param name="target">Target.</param>
    public void UpdateInput(InputField target)
	{
		inputCode = target.text;
	}
	#endregion

	/// <summary>
	/// 點擊按鈕時.
	/// </summary>
	/// <param name="btn">Button.</param>
	private void OnClickFunction(GameObject btn)
	{
		if (btn == change_btn)
		{
			AudioManager.Instance.PlayEffect(CONST.SE_Common);
			// An empty or missing code never reaches the server; a toast is shown instead.
			if (Utility.StringCheck(inputCode))
			{
				// Only success is handled in the callback. On failure, no message is shown from
				// here.
				GameAPI.Instance.Player_Redeem_Code(inputCode, OnPlayer_Redeem_Code, true, null);
			}
			else
			{
				PanelManager.Instance.ShowToastMessage(Localization.GetString("032000018"), 1.5f);
			}
		}
	}

	/// <summary>
	/// 回傳兌換碼相關資訊.
	/// </summary>
	/// <param name="isSuccess">是否成功</param>
	/// <param name="errorCode">錯誤代碼</param>
	/// <param name="userData">額外資料</param>
	private void OnPlayer_Redeem_Code(bool isSuccess, int errorCode, object userData)
	{
		if (isSuccess)
		{
			PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("041000007"), MessageType.Confirm);
		}
	}
	#endregion
}
