using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// One stamina item row of the recover-stamina list. The component is added at run time, so it
/// finds its child widgets itself in Initialize.
/// </summary>
public class APItem_OneSlot : MonoBehaviour
{
    private Image m_Icon_Image;
    private Text m_Name_Text;
    private Text m_Count_Text;
    private Text m_UseCount_Text;

    private string m_ItemId = string.Empty;
    private int m_UseCount;

    /// <summary>
    /// Finds the child widgets once; a missing child just leaves that widget out.
    /// </summary>
    public void Initialize()
    {
        m_Icon_Image = Find<Image>("Icon_Image");
        m_Name_Text = Find<Text>("Name_Text");
        m_Count_Text = Find<Text>("Count_Text");
        m_UseCount_Text = Find<Text>("UseCount_Text");
    }

    /// <summary>
    /// Shows the item's icon and name (from item_data), its owned count and useCount, how many
    /// are picked to use.
    /// </summary>
    public void SetAPItemInfo(string itemId, int useCount)
    {
        if (m_Icon_Image == null)
        {
            Initialize();   // a slot whose script came with its prefab was never initialized
        }
        m_ItemId = itemId;
        m_UseCount = useCount;
        Dictionary<string, MasterClass.Item_Data> itemData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Item_Data>>(ENUM.MasterData.item_data);
        MasterClass.Item_Data item = itemData != null && itemData.ContainsKey(m_ItemId) ? itemData[m_ItemId] : null;
        if (m_Icon_Image != null)
        {
            m_Icon_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(item != null ? item.icon : m_ItemId);
        }
        if (m_Name_Text != null)
        {
            m_Name_Text.text = Localization.GetString(item != null ? item.name : m_ItemId);
        }
        if (m_Count_Text != null)
        {
            m_Count_Text.text = "x" + MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(m_ItemId);
        }
        if (m_UseCount_Text != null)
        {
            m_UseCount_Text.text = m_UseCount.ToString();
        }
    }

    private T Find<T>(string path) where T : Component
    {
        Transform child = transform.Find(path);
        return child != null ? child.GetComponent<T>() : null;
    }
}
