using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// Fills the two labels of a "title: value" row ("Title_Text" and "Value_Text" children).
/// </summary>
public class ObjValueManager : MonoBehaviourSingleton<ObjValueManager>
{
	public void SetText(GameObject row, string title, string value)
	{
		Text titleText = row.GetComponent<Text>("Title_Text");
		Text valueText = row.GetComponent<Text>("Value_Text");
		if (titleText != null)
		{
			titleText.text = title;
		}
		if (valueText != null)
		{
			valueText.text = value;
		}
	}
}
