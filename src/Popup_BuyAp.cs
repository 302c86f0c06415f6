/*
 * Runs the popup that sells action points for quartz. In loads the VIP and energy-charge master
 * tables and asks the server for today's purchase count; only after that query succeeds does it
 * fill the UI and open the panel. Out releases those tables through the shared resetList. ResetUI
 * derives the price, the daily limit and the remaining count from the cached query result. The
 * charge button then branches on those fields: VIP tips when the limit is hit, a purchase request
 * when quartz covers the price, a toast otherwise.
 */
using UnityEngine;
using ElneRo;
using ENUM;
using MasterClass;
using APIClass;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class Popup_BuyAp : GamePanel {

  public GameObject closeBtn;
  public GameObject mainInfoObj;
  public GameObject bottomInfoObj;
  public GameObject chargeBtn;
  public Text titleText;

  /// <summary>
  /// Shown as the AP gained per purchase; the Player_Buy_Ap call below sends no amount.
  /// </summary>
  const int AP_ADD_AMOUNT = 120;

  /// <summary>
  /// Read fresh on every access, so the affordability check uses the balance at click time.
  /// </summary>
  int playerQuartz { get { return DataManager.Instance.GetPlayerTotalQuartz(); } }

  /// <summary>
  /// Filled by SetBuyApRelatedVarible from the last query result; all are zero until the first
  /// successful In.
  /// </summary>
  int chargeCost, dayAlreadyChargeTimes, dayChargeMaxTimes, vipLv;
  /// <summary>
  /// Equality test against the VIP limit; it drives both the red hint color and the VIP tips branch
  /// of the charge button.
  /// </summary>
  bool outOfDayChargeMaxTimes { get { return dayAlreadyChargeTimes == dayChargeMaxTimes; } }

  Dictionary<string, MasterClass.Vip_Data> master_Vip;
  Dictionary<string, int> master_EnergyCharge;
  /// <summary>
  /// Channel values are written on a 0–255 scale and divided by 255 into Unity's 0–1 range.
  /// </summary>
  readonly Color RUN_OUT_COLOR = new Color(215.0f / 255.0f, 69.0f / 255.0f, 42.0f / 255.0f);
  readonly Color NORMAL_COLOR = new Color(249.0f / 255.0f, 234.0f / 255.0f, 189.0f / 255.0f);

  /// <summary>
  /// Collects the master tables loaded in In, so Out can hand the same list back to
  /// ResetMasterData.
  /// </summary>
  List<MasterData> resetList = new List<MasterData>();

  #region Life Cycle
  /// <summary>
  /// Button handlers and static labels are set once per instance; text that depends on data waits
  /// for In.
  /// </summary>
  void Awake() {
    RegisterBtnEvent();
    SetUILocalizationLabel();
  }

  void SetUILocalizationLabel() {
    titleText.text = ElneRo.Localization.GetString("018000005");
    Utility.GetComponent<Text>(mainInfoObj, "Exchange/Hint/Title_Text").text = ElneRo.Localization.GetString("018000006");
    Utility.GetComponent<Text>(mainInfoObj, "Title_Text").text = ElneRo.Localization.GetString("018000009");
    Utility.GetComponent<Text>(bottomInfoObj, "Charge_Btn/Text").text = ElneRo.Localization.GetString("016000007");
  }

  void RegisterBtnEvent() {
    EventListener.Get(closeBtn).onClick = OnClickFunction;
    EventListener.Get(chargeBtn).onClick = OnClickFunction;
  }

  public override void Out(UnityAction action) {
    MasterDataManager.Instance.ResetMasterData(resetList);
    base.Out(action);
  }

  public override void In() {
    // Both tables are registered in resetList so that Out releases them again.
    master_Vip = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Vip_Data>>(MasterData.vip_data, resetList);
    master_EnergyCharge = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, int>>(MasterData.energy_charge_data, resetList);

    // base.In runs only inside a successful callback, so on a failed query the panel is never
    // shown.
    GameAPI.Instance.Player_Query_Buy_Ap((isSuccess, errorCode, userData) => {
      if (isSuccess) {
        ResetUI();
        base.In();
      }
    });
  }

  #endregion Life Cycle

  #region Buy Ap Related

  void SetBuyApRelatedVarible() {
    // Reads the result cached by Player_Query_Buy_Ap, so this must run after that query succeeds.
    // A VIP level missing from master_Vip makes the indexer throw KeyNotFoundException.
    Player_Query_Buy_Ap Info = GameAPI.Instance.GetPlayer_Query_Buy_Ap();

    vipLv = Info.buy_ap_count.vip_level;
    dayAlreadyChargeTimes = Info.buy_ap_count.buy_ap_count;
    dayChargeMaxTimes = master_Vip[vipLv.ToString()].ap_buy_count;
    // Price is looked up for the next purchase, 1-based: with 2 already bought today, key "3" is
    // used. Once the daily limit is reached this key may be missing, and the price shows 0.
    master_EnergyCharge.TryGetValue((dayAlreadyChargeTimes + 1).ToString(), out chargeCost);
  }

  #endregion Buy Ap Related  

  void ResetUI() {
    SetBuyApRelatedVarible();
    Utility.GetComponent<Text>(mainInfoObj, "Exchange/Quartz/Text").text = chargeCost.ToString();
    Utility.GetComponent<Text>(mainInfoObj, "Exchange/Ap/Text").text = AP_ADD_AMOUNT.ToString();
    Utility.GetComponent<Text>(mainInfoObj, "Exchange/Hint/Title_Text").color = outOfDayChargeMaxTimes ? RUN_OUT_COLOR : NORMAL_COLOR;
    Utility.GetComponent<Text>(mainInfoObj, "Exchange/Hint/Value_Text").color = outOfDayChargeMaxTimes ? RUN_OUT_COLOR : NORMAL_COLOR;
    // Remaining over maximum: with a limit of 5 and 2 already bought, it shows "3/5".
    Utility.GetComponent<Text>(mainInfoObj, "Exchange/Hint/Value_Text").text = (dayChargeMaxTimes - dayAlreadyChargeTimes) + "/" + dayChargeMaxTimes;
  }

  void OnClickFunction(GameObject go) {

    // The close button gets the close sound; any other registered button gets the common one.
    string soundName = go == closeBtn ? CONST.SE_Close : CONST.SE_Common;
    AudioManager.Instance.PlayEffect(soundName);

    if (go == closeBtn) {
      PanelManager.Instance.ClosePopPanel(PopPanelType.BuyAp);
    } else if (go == chargeBtn) {

      if (outOfDayChargeMaxTimes) {

        // Runs when the VIP tips popup invokes its action, closing this popup underneath it.
        UnityAction action = () => {
          AudioManager.Instance.PlayEffect(CONST.SE_Close);
          PanelManager.Instance.ClosePopPanel(PopPanelType.BuyAp);
        };

        PanelManager.Instance.SetPopPanelInfo(PopPanelType.VIPTips, 
          ElneRo.Localization.GetString("018000005"), action);
        PanelManager.Instance.ShowPopPanel(PopPanelType.VIPTips);

      } else if (playerQuartz >= chargeCost) {
        // The popup closes only on success; on failure it stays open with the old counts.
        GameAPI.Instance.Player_Buy_Ap((isSuccess, errorCode, userData) => {
          if (isSuccess) PanelManager.Instance.ClosePopPanel(PopPanelType.BuyAp);
        });
      } else {
        // Shown for 1.5 seconds when the balance is below chargeCost.
        PanelManager.Instance.ShowToastMessage(ElneRo.Localization.GetString("1007"), 1.5f);
      }
    }

  }

}
