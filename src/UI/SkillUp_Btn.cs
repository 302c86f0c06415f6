using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// One skill button of the forging skill page: the skill's icon and name; skillLevel_Obj holds the
/// level label ("SkillLevel_Text") that the level-up animation pops.
/// </summary>
public class SkillUp_Btn : MonoBehaviour
{
    public MasterClass.Skill_Data skill_data;
    public GameObject skillLevel_Obj;
    public Image icon_image;
    public Text name_text;

    /// <summary>
    /// Shows skill_data (set just before), the character's skill at place index of its list.
    /// </summary>
    public void SetInfo(int index)
    {
        icon_image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(skill_data.icon);
        name_text.text = Localization.GetString(skill_data.name);
    }
}
