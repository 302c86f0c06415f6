/*
 * A popup for choosing how many units of one item to exchange for a currency. SetInfo receives the
 * item data, the owned count and the item id, and Awake has already localized the labels, wired
 * the buttons and slider and cached both Item_OneSlot components. Every change of amount goes
 * through UpdateExchangeCount: the slider, the min, max, decrease and increase buttons, and the
 * initial call. It clamps the amount to 1..itemCount, turns the end-of-range hints on or off and
 * redraws both slots and the slider. The exchange button passes the chosen amount and the total
 * price to the ExchangeConfirm popup.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

public class Popup_UniversalExchange : GamePanel
{
    public Text titleText;
    public GameObject closeBtn;
    public GameObject forExchangeItemObj;
    public Text forExchangeItemTitleText;
    public GameObject getFragObj;
    public Text getFragTitleText;
    public GameObject minBtnObj;
    public Text minText;
    public GameObject decBtnObj;
    public Text exchangeAmountTitleText;
    public Text exchangeAmountText;
    public GameObject addBtnObj;
    public GameObject maxBtnObj;
    public Text maxText;
    public Slider exchangeSlider;
    public GameObject exchangeBtnObj;

    /// <summary>
    /// Set by SetInfo. Its sale_price is the currency earned per exchanged unit.
    /// </summary>
    APIClass.Master_Data_Daily.Item_Data itemDetailInfo;
    Item_OneSlot forExchangeItemObjItemOneSlotScript;
    Item_OneSlot getFragObjItemOneSlotScript;
    int itemCount;
    int exchangeCount;
    string itemId;

    void Awake ()
    {
        SetUILocalizationLabel();
        RegisterBtnEvent();
        FindObjScript();
    }

    void SetUILocalizationLabel ()
    {
        titleText.text = Localization.GetString("001000012");
        forExchangeItemTitleText.text = Localization.GetString("020000019");
        getFragTitleText.text = Localization.GetString("020000020");
        exchangeAmountTitleText.text = Localization.GetString("020000014");
        minText.text = Localization.GetString("020000023");
        maxText.text = Localization.GetString("020000024");
    }

    void RegisterBtnEvent ()
    {
        EventListener.Get(closeBtn).onClick = OnClickFunction;
        EventListener.Get(exchangeBtnObj).onClick = OnClickFunction;
        EventListener.Get(minBtnObj).onClick = OnClickFunction;
        EventListener.Get(maxBtnObj).onClick = OnClickFunction;
        EventListener.Get(decBtnObj).onClick = OnClickFunction;
        EventListener.Get(addBtnObj).onClick = OnClickFunction;
        // The slider value is truncated to int. When UpdateExchangeCount writes the clamped value
        // back to the slider, this listener can fire once more with that same value, and the
        // second pass changes nothing further.
        exchangeSlider.onValueChanged.AddListener((float a) => { ChangeScrollPos(); });
    }

    void FindObjScript ()
    {
        forExchangeItemObjItemOneSlotScript = forExchangeItemObj.GetComponent<Item_OneSlot>();
        getFragObjItemOneSlotScript = getFragObj.GetComponent<Item_OneSlot>();
    }

    void Start()
    {
        exchangeCount = 1;
    }

    public void ChangeScrollPos ()
    {
        UpdateExchangeCount((int)exchangeSlider.value);
    }

    void EnableSellRelateBtn (GameObject btn, bool enable)
    {
        // Switching raycastTarget on the button's "Bg_Image" child stops or restores its pointer
        // input, so a disabled decrease or increase button ignores clicks.
        Utility.GetComponent<Image>(btn, "Bg_Image").raycastTarget = enable;
    }

    void EnableObjTextHint (GameObject obj)
    {
        // Any object other than maxBtnObj highlights minText. The colour check means the text is
        // only recoloured when it is still white.
        if (obj == maxBtnObj)
        {
            if (maxText.color == Color.white) maxText.color = Utility.HexToColor("#8FFF72FF");
        }
        else
        {
            if (minText.color == Color.white) minText.color = Utility.HexToColor("#8FFF72FF");
        }
    }

    void DisableObjTextHint(GameObject obj)
    {
        if (obj == maxBtnObj)
        {
            if (maxText.color != Color.white) maxText.color = Color.white;
        }
        else
        {
            if (minText.color != Color.white) minText.color = Color.white;
        }
    }

    void UpdateExchangeCount (int count)
    {
        // With only one item owned, the amount is fixed at 1 and both ends of the range apply at
        // once. Both step buttons are disabled and both hints are lit.
        if (itemCount == 1)
        {
            exchangeCount = 1;
            EnableSellRelateBtn(decBtnObj, false);
            EnableSellRelateBtn(addBtnObj, false);
            EnableObjTextHint(maxBtnObj);
            EnableObjTextHint(minBtnObj);
        }
        else if (count >= itemCount)
        {
            // Clamps at the top end. For example, with itemCount 5 and count 7 the amount becomes
            // 5, the increase button is disabled and the max hint is lit.
            exchangeCount = itemCount;
            EnableSellRelateBtn(decBtnObj, true);
            EnableSellRelateBtn(addBtnObj, false);
            EnableObjTextHint(maxBtnObj);
            DisableObjTextHint(minBtnObj);
        }
        else if (count <= 1)
        {
            // Also catches 0 or negative input, such as pressing decrease at 1, and resets the
            // amount to 1.
            exchangeCount = 1;
            EnableSellRelateBtn(decBtnObj, false);
            EnableSellRelateBtn(addBtnObj, true);
            DisableObjTextHint(maxBtnObj);
            EnableObjTextHint(minBtnObj);
        }
        else
        {
            exchangeCount = count;
            EnableSellRelateBtn(decBtnObj, true);
            EnableSellRelateBtn(addBtnObj, true);
            DisableObjTextHint(maxBtnObj);
            DisableObjTextHint(minBtnObj);
        }

        exchangeAmountText.text = exchangeCount.ToString();
        // The currency slot shows the total payout. For example, 3 units at sale_price 20 shows
        // 60.
        getFragObjItemOneSlotScript.UpdateCountText(exchangeCount * itemDetailInfo.sale_price, true, false);
        // The item slot shows the amount as a negative count to mark it as being spent.
        forExchangeItemObjItemOneSlotScript.UpdateCountText(-exchangeCount, false, true);
        exchangeSlider.value = exchangeCount;
    }

    public override void SetInfo (params object[] _data)
    {
        // Expects exactly this argument order: item data, owned count (int), item id (string). A
        // wrong type makes the cast throw.
        itemDetailInfo = (APIClass.Master_Data_Daily.Item_Data)_data[0];
        itemCount = (int)_data[1];
        itemId = (string)_data[2];

        // The slider range mirrors the clamp in UpdateExchangeCount. With itemCount 1, min and max
        // are equal.
        exchangeSlider.minValue = 1;
        exchangeSlider.maxValue = itemCount;

        SetItemInfo();
        UpdateExchangeCount(1);
    }

    void SetItemInfo ()
    {
        forExchangeItemObjItemOneSlotScript.SetInfo(itemId, itemCount, ENUM.ItemOneSlotType.Item);
        // The currency slot uses id "1" and starts at count 0. UpdateExchangeCount(1) fills in the
        // real total right after.
        getFragObjItemOneSlotScript.SetInfo(1.ToString(), 0, ENUM.ItemOneSlotType.Currency);
    }

    void OnClickFunction (GameObject go)
    {
        string _SE_Type = (go == closeBtn) ? CONST.SE_Close : CONST.SE_Common;
        AudioManager.Instance.PlayEffect(_SE_Type);

        if (go == closeBtn) PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.UniversalExchange);
        else if (go == minBtnObj) UpdateExchangeCount(1);
        else if (go == maxBtnObj) UpdateExchangeCount(itemCount);
        else
        {
            // The pre-decrement and pre-increment change exchangeCount before the call.
            // UpdateExchangeCount then clamps and assigns the final value.
            if (go == decBtnObj) UpdateExchangeCount(--exchangeCount);
            else if (go == addBtnObj) UpdateExchangeCount(++exchangeCount);
            else if (go == exchangeBtnObj)
            {
                // Passes the item id, the amount, currency id "1" and the total price to the
                // confirm popup.
                PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.ExchangeConfirm, itemId, exchangeCount, 1.ToString(), exchangeCount * itemDetailInfo.sale_price);
                PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.ExchangeConfirm);
            }
        }
    }
}
