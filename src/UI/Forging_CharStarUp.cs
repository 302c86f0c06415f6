using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// Star-up page of the forging panel (Forging_Main.charStarUp): the character's fragments owned
/// against the fragments the next star costs.
/// </summary>
public class Forging_CharStarUp : MonoBehaviour
{
    public Text fragment_text;

    /// <summary>
    /// Shows "owned/cost", or only the owned count when no further star exists.
    /// </summary>
    public void SetFragmentInfo()
    {
        Forging_Main main = MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<Forging_Main>(ENUM.GamePanelType.Forging, ENUM.PanelType.Main);
        int owned = MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(main.master_Character[main.char_id].frag);
        string nextStar = (MonoBehaviourSingleton<DataManager>.Instance.GetUnitData(main.char_id).star_lv + 1).ToString();
        fragment_text.text = main.master_CharRarity.ContainsKey(nextStar) ? owned + "/" + main.master_CharRarity[nextStar].frag_cost : owned.ToString();
    }
}
