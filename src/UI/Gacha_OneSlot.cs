using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// One row of the gacha reward list: the reward's icon, count and name. Type is its tab
/// (ENUM.GACHA_TAB_TYPE: units, equipment, other items) and Talent its rarity, for sorting.
/// </summary>
public class Gacha_OneSlot : MonoBehaviour
{
    public Item_OneSlot item_slot;
    public Text name_text;

    public int Type;
    public int Talent;

    public void SetGachaOneSlotInfo(APIClass.Gacha_List.Reward_List reward)
    {
        Dictionary<string, MasterClass.Character_Data> characterData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(ENUM.MasterData.character_data);
        Dictionary<string, MasterClass.Item_Data> itemData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Item_Data>>(ENUM.MasterData.item_data);
        string name = reward.reward_id;

        if (characterData != null && characterData.ContainsKey(reward.reward_id))
        {
            Type = (int)ENUM.GACHA_TAB_TYPE.Unit;
            Talent = characterData[reward.reward_id].talent;
            name = characterData[reward.reward_id].name;
        }
        else if (itemData != null && itemData.ContainsKey(reward.reward_id))
        {
            MasterClass.Item_Data item = itemData[reward.reward_id];
            // Item types 4 and 6 are equipment and artifacts.
            Type = (int)(item.type == 4 || item.type == 6 ? ENUM.GACHA_TAB_TYPE.Equip : ENUM.GACHA_TAB_TYPE.Item);
            Talent = item.quality;
            name = item.name;
        }
        else
        {
            Type = (int)ENUM.GACHA_TAB_TYPE.Item;
            Talent = 0;
        }

        item_slot.SetInfo(reward.reward_id, reward.quantity, (ENUM.ItemOneSlotType)reward.reward_type);
        name_text.text = Localization.GetString(name);
    }
}
