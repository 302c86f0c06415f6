using UnityEngine;

/// <summary>
/// Outline effect drawn around a Text.
/// </summary>
public class BetterOutline : MonoBehaviour
{
    public Color effectColor = Color.black;
}
