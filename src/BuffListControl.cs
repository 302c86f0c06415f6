using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// One row in the buff list; IReset lets pooled rows be cleared before reuse.
/// </summary>
public class BuffListControl : MonoBehaviour, IReset
{
    public Image icon_Image;
    public Text title_Text;
    public Text effect_Text;

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void Reset()
    {
        // Only the icon is cleared; the texts are overwritten on the next SetBuffList.
        icon_Image.sprite = null;
    }

    /// <summary>
    /// title and effect are localization keys; effectValue is passed to the effect string's format.
    /// </summary>
    public void SetBuffList(string title, string effect, string icon_string, int effectValue)
    {
        title_Text.text = Localization.GetString(title);
        effect_Text.text = Localization.GetString(effect, effectValue);
        icon_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(icon_string);
    }
}
