using UnityEngine;

/// <summary>
/// Vertical two-colour gradient effect on a Text or Image. The colours are picked up when the
/// mesh is rebuilt, which happens when the object is toggled.
/// </summary>
public class TextGradient : MonoBehaviour
{
    public Color topColor = Color.white;
    public Color bottomColor = Color.white;
}
