using UnityEngine;

/// <summary>
/// Keeps the tint that a card's shader draws with (dimmed while the card is locked or grey);
/// Reset puts back the tint the card started with.
/// </summary>
public class ShaderColorControl : MonoBehaviour
{
    public Color color = Color.white;

    private Color m_DefaultColor;

    private void Awake()
    {
        m_DefaultColor = color;
    }

    public void Reset()
    {
        color = m_DefaultColor;
    }
}
