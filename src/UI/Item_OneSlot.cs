using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ElneRo;

/// <summary>
/// Item or currency icon with its count (and level for equipment). With the long press enabled,
/// holding the slot opens the item's detail.
/// </summary>
public class Item_OneSlot : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Image icon_image;
    public Image frame_image;
    public Text count_text;
    public Text lv_text;

    /// <summary>
    /// Seconds the slot has to be held before the detail opens.
    /// </summary>
    public float longPressTime = 0.5f;

    private string m_ID = string.Empty;
    private int m_Count;
    private ENUM.ItemOneSlotType m_Type;
    private bool m_IsLongPressEnabled;
    private bool m_IsPressing;
    private float m_PressStartTime;

    public Item_OneSlot SetInfo(string id, int count, ENUM.ItemOneSlotType type)
    {
        return SetInfo(id, count, 0, type);
    }

    /// <summary>
    /// Shows the icon of an item or currency, its count and, when lv is above 0, its level.
    /// </summary>
    public Item_OneSlot SetInfo(string id, int count, int lv, ENUM.ItemOneSlotType type)
    {
        m_ID = id;
        m_Count = count;
        m_Type = type;
        m_IsLongPressEnabled = false;
        m_IsPressing = false;

        MasterClass.Item_Data item = GetItemData();
        icon_image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(GetIconName(item));
        frame_image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.ITEM_FRAME_BASE_SPRITE_NAME + (item != null ? item.quality.ToString() : string.Empty));
        count_text.text = count.ToString();
        lv_text.gameObject.SetActive(lv > 0);
        lv_text.text = lv > 0 ? "Lv." + lv : string.Empty;
        return this;
    }

    /// <summary>
    /// Shows a change of the count: a gain as "+n", a cost as "-n".
    /// </summary>
    public void UpdateCountText(int count, bool isAdd, bool isCost)
    {
        int value = System.Math.Abs(count);
        count_text.text = isCost ? "-" + value : (isAdd ? "+" + value : count.ToString());
    }

    public Item_OneSlot EnableLongPressShowItemDetail()
    {
        m_IsLongPressEnabled = true;
        return this;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        m_IsPressing = m_IsLongPressEnabled;
        m_PressStartTime = Time.time;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        m_IsPressing = false;
    }

    private void Update()
    {
        if (m_IsPressing && Time.time - m_PressStartTime >= longPressTime)
        {
            m_IsPressing = false;
            ShowItemDetail();
        }
    }

    private void ShowItemDetail()
    {
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Common);
        MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.CommonInfo, GetDetailText());
        MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.CommonInfo);
    }

    /// <summary>
    /// Name and description of the item (a currency shows its id's text), with the count.
    /// </summary>
    private string GetDetailText()
    {
        MasterClass.Item_Data item = GetItemData();
        string name = Localization.GetString(item != null ? item.name : m_ID);
        return item != null ? name + " x" + m_Count + "\n" + Localization.GetString(item.info) : name + " x" + m_Count;
    }

    private MasterClass.Item_Data GetItemData()
    {
        if (m_Type != ENUM.ItemOneSlotType.Item)
        {
            return null;
        }
        Dictionary<string, MasterClass.Item_Data> itemData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Item_Data>>(ENUM.MasterData.item_data);
        return itemData != null && itemData.ContainsKey(m_ID) ? itemData[m_ID] : null;
    }

    /// <summary>
    /// Currencies use their icon from CONST.currencySpriteMapDic, items the icon of item_data;
    /// anything else is drawn by its id.
    /// </summary>
    private string GetIconName(MasterClass.Item_Data item)
    {
        if (item != null && item.icon.StringCheck())
        {
            return item.icon;
        }
        int currency;
        string spriteName;
        if (m_Type == ENUM.ItemOneSlotType.Currency && int.TryParse(m_ID, out currency)
            && CONST.currencySpriteMapDic.TryGetValue((ENUM.Currency)currency, out spriteName))
        {
            return spriteName;
        }
        return m_ID;
    }
}
