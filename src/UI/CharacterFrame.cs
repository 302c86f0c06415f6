using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// Small character icon: the head portrait (child "Character/CharHead_RawImage"), level, stars and
/// a frame tinted by quality. An empty id ("" or "0") shows an empty frame.
/// </summary>
public class CharacterFrame : MonoBehaviour
{
    public GameObject empty_obj;
    public Text level_text;
    public StarControl star_control;
    public Image frame_image;

    private const string CHARACTER_PATH = "Character";
    private const string HEAD_PATH = "Character/CharHead_RawImage";
    private string m_ID = string.Empty;

    /// <summary>
    /// Id last set; empty for an empty frame.
    /// </summary>
    public string ID
    {
        get { return m_ID; }
    }

    /// <summary>
    /// Shows one of the player's own units with its current level, stars and quality.
    /// </summary>
    public void SetInfo(string unitId)
    {
        APIClass.Player_Unit units = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit();
        if (IsEmpty(unitId) || units == null || !units.unit_data.ContainsKey(unitId))
        {
            SetEmpty(unitId);
            return;
        }
        APIClass.Player_Unit.Unit_Data unit = units.unit_data[unitId];
        SetInfo(unitId, unit.lv, unit.star_lv, unit.quality_lv);
    }

    /// <summary>
    /// Shows a unit with given values (other players' units, leaders).
    /// </summary>
    public void SetInfo(string unitId, int lv, int starLv, int qualityLv)
    {
        if (IsEmpty(unitId))
        {
            SetEmpty(unitId);
            return;
        }
        m_ID = unitId;
        SetCharacterActive(true);

        RawImage head = GetHead();
        if (head != null)
        {
            MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacterHead(MonoBehaviourSingleton<DataManager>.Instance.GetCharacterData(unitId).model_id, head, null);
        }

        level_text.text = "Lv." + lv;
        star_control.SetAmount(starLv);

        Dictionary<string, MasterClass.Quality_Disp_Data> qualityDisp = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Quality_Disp_Data>>(ENUM.MasterData.quality_disp_data);
        if (qualityDisp != null && qualityDisp.ContainsKey(qualityLv.ToString()))
        {
            int equipFrame = qualityDisp[qualityLv.ToString()].equip_frame;
            frame_image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.CHARACTER_FRAME_BASE_SPRITE_NAME + equipFrame);
            Color color;
            frame_image.color = CONST.characterQualityDic.TryGetValue((ENUM.CharacterQuality)equipFrame, out color) ? color : Color.white;
        }
    }

    /// <summary>
    /// Back to an empty frame (pooled rows).
    /// </summary>
    public void Reset()
    {
        SetEmpty(string.Empty);
    }

    private void SetEmpty(string unitId)
    {
        m_ID = unitId == null ? string.Empty : unitId;
        SetCharacterActive(false);
        RawImage head = GetHead();
        if (head != null)
        {
            head.texture = null;
        }
        level_text.text = string.Empty;
        star_control.SetAmount(0);
        frame_image.sprite = null;
        frame_image.color = Color.white;
    }

    private void SetCharacterActive(bool active)
    {
        Transform character = transform.Find(CHARACTER_PATH);
        if (character != null)
        {
            character.gameObject.SetActive(active);
        }
        empty_obj.SetActive(!active);
    }

    private RawImage GetHead()
    {
        Transform head = transform.Find(HEAD_PATH);
        return head != null ? head.GetComponent<RawImage>() : null;
    }

    private static bool IsEmpty(string unitId)
    {
        return !unitId.StringCheck() || unitId == "0";
    }
}
