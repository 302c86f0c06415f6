/*
 * Drives the settings panel's six switch buttons: background music, sound effects, notifications,
 * battery saving, chat marquee and system messages. Start only wires clicks, so SetSettingInfo
 * must be called to place each knob and load the texts before the panel shows the current state. A
 * click flips the setting in AudioManager or in ObscuredPrefs. SwitchAnimation then slides the
 * knob, and when the tween ends SetButtonState redraws its sprite and label.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using ElneRo;
using UnityEngine.UI;

/// <summary>
/// 遊戲設定面板.
/// </summary>
public class GameSetting : MonoBehaviour {

	#region Variable
	/// <summary>
	/// 按鈕物件(開啟).
	/// </summary>
	private Vector3 openPos = new Vector3(39, 0, 0);

	/// <summary>
	/// 按鈕物件(關閉).
	/// </summary>
	private Vector3 closePos = new Vector3(-37.5f, 0, 0);

	/// <summary>
	/// BGM開關按鈕.
	/// </summary>
	public GameObject bgm_btn;

	/// <summary>
	/// 音效開關按鈕
	/// </summary>
	public GameObject se_btn;

	/// <summary>
	/// 推播通知開關按鈕.
	/// </summary>
	public GameObject notification_btn;

	/// <summary>
	/// 省電模式開關按鈕.
	/// </summary>
	public GameObject fps_btn;

    /// <summary>
    /// 跑馬燈開關按鈕.
    /// </summary>
    public GameObject marquee_btn;

	/// <summary>
	/// 系統跑馬燈開關按鈕.
	/// </summary>
	public GameObject system_message_btn;

	/// <summary>
	/// BGM文本.
	/// </summary>
	public Text bgm_text;

	/// <summary>
	/// 音效文本.
	/// </summary>
	public Text se_text;

	/// <summary>
	/// 推播通知文本.
	/// </summary>
	public Text notification_text;

	/// <summary>
	/// 省電模式文本.
	/// </summary>
	public Text fps_text;

    /// <summary>
    /// 跑馬燈開關文本.
    /// </summary>
    public Text marquee_text;

	/// <summary>
	/// 系統跑馬燈開關文本.
	/// </summary>
	public Text system_message_text;
	#endregion

	#region Function
	/// <summary>
	/// 開始時.
	/// </summary>
	private void Start()
	{
		// All six buttons share OnClickFunction, which tells them apart by reference.
		EventListener.Get(bgm_btn).onClick = OnClickFunction;
		EventListener.Get(se_btn).onClick = OnClickFunction;
		EventListener.Get(notification_btn).onClick = OnClickFunction;
		EventListener.Get(fps_btn).onClick = OnClickFunction;
	    EventListener.Get(marquee_btn).onClick = OnClickFunction;
		EventListener.Get(system_message_btn).onClick = OnClickFunction;
    }

	/// <summary>
	/// 設定「設定」面板資料.
	/// </summary>
	public void SetSettingInfo()
	{
		// States are read from AudioManager and GameManager on each call, so calling this again
		// refreshes the panel.
		SetButtonState(bgm_btn, AudioManager.Instance.IsBGMOn);
		SetButtonState(se_btn, AudioManager.Instance.IsEffectOn);
		SetButtonState(notification_btn, GameManager.Instance.IsNotificationOn);
		SetButtonState(fps_btn, GameManager.Instance.IsBatterySaving);
        SetButtonState(marquee_btn, GameManager.Instance.IsChatMarqueeOn);
		SetButtonState(system_message_btn, GameManager.Instance.IsShowSystemMessage);

		bgm_text.text = Localization.GetString("032000009");
		se_text.text = Localization.GetString("032000010");
		notification_text.text = Localization.GetString("032000011");
		fps_text.text = Localization.GetString("032000017");
        marquee_text.text = Localization.GetString("805020354");
		system_message_text.text = Localization.GetString("805020355");
    }

	/// <summary>
	/// 更新按鈕狀態.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	private void SetButtonState(GameObject target, bool isOn)
	{
		// Sets position, sprite and label at once with no animation: openPos with the on sprite
		// for true, closePos with the off sprite for false.
		if (isOn)
		{
			target.transform.localPosition = openPos;
			target.GetComponent<Image>().sprite = SpriteManager.Instance.LoadSprite("setting_button_1");
			Utility.GetComponent<Text>(target,"Btn_Text").text = Localization.GetString("016000062");
		}
		else
		{
			target.transform.localPosition = closePos;
			target.GetComponent<Image>().sprite = SpriteManager.Instance.LoadSprite("setting_button_2");
			Utility.GetComponent<Text>(target,"Btn_Text").text = Localization.GetString("016000063");
		}
	}

	/// <summary>
	/// 切換動畫.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="pos">Position.</param>
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	private void SwitchAnimation(GameObject target, Vector3 pos, bool isOn)
	{
		// Moves the knob to pos over 0.1 seconds. SetButtonState then sets the sprite and label
		// and places the knob again, so pos must match isOn or the knob jumps at the end.
		var sq = DOTween.Sequence();
		sq.Append(target.transform.DOLocalMove(pos, 0.1f)).AppendCallback(() => {
			SetButtonState(target, isOn);
		});
	}

	/// <summary>
	/// 點擊按鈕時.
	/// </summary>
	/// <param name="btn">Button.</param>
	private void OnClickFunction(GameObject btn)
	{
		AudioManager.Instance.PlayEffect(CONST.SE_Common);
		if (btn == bgm_btn)
		{
			// For audio the manager toggles first and the new state is read back from it, so the
			// position and label follow what AudioManager holds.
			AudioManager.Instance.EnableBGM(!AudioManager.Instance.IsBGMOn);
			var pos = AudioManager.Instance.IsBGMOn ? openPos : closePos;
			SwitchAnimation(bgm_btn, pos, AudioManager.Instance.IsBGMOn);
		}
		else if (btn == se_btn)
		{
            AudioManager.Instance.EnableEffect(!AudioManager.Instance.IsEffectOn);
            var pos = AudioManager.Instance.IsEffectOn ? openPos : closePos;
            SwitchAnimation(se_btn, pos, AudioManager.Instance.IsEffectOn);
		}
		else if (btn == notification_btn)
		{
			// For the other switches the new value is the negated GameManager state, saved to
			// ObscuredPrefs under its key; the animation uses that computed value.
			bool isOn = !GameManager.Instance.IsNotificationOn;
			ObscuredPrefs.SetBool("Notification", isOn);
			var pos = isOn ? openPos : closePos;
			SwitchAnimation(notification_btn, pos, isOn);
			// Turning notifications off also clears local notifications; turning them on schedules
			// nothing here.
			if (!isOn)
			{
				ElneRo.API.Instance.ClearLocalNotification();
			}
		}
		else if (btn == fps_btn)
		{
			var isOn = !GameManager.Instance.IsBatterySaving;
			ObscuredPrefs.SetBool("BatterySaving", isOn);
			// SetFPS is called after the new value is saved.
			GameManager.Instance.SetFPS();
			var pos = isOn ? openPos : closePos;
			SwitchAnimation(fps_btn, pos, isOn);
		}
		else if (btn == marquee_btn)
		{
			var isOn = !GameManager.Instance.IsChatMarqueeOn;
			ObscuredPrefs.SetBool("ChatMarquee", isOn);
			// The marquee list is cleared whether the switch turns on or off.
			ChatManager.Instance.CleanMarqueeList();
			var pos = isOn ? openPos : closePos;
			SwitchAnimation(marquee_btn, pos, isOn);
		}
		else if (btn == system_message_btn)
		{
			var isOn = !GameManager.Instance.IsShowSystemMessage;
			ObscuredPrefs.SetBool("SystemMessage",isOn);
			var pos = isOn ? openPos : closePos;
			SwitchAnimation(system_message_btn, pos, isOn);
		}
	}
	#endregion
}
