using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Drifting clouds of the title and new-unit screens; each child of this object is one cloud that
/// sways sideways around its start position.
/// </summary>
public class CloudAnimation : MonoBehaviour
{
    /// <summary>
    /// Sideways distance and time of one sway.
    /// </summary>
    public float moveDistance = 60f;
    public float moveTime = 4f;

    private readonly List<Vector3> m_StartPositions = new List<Vector3>();
    private readonly List<Tween> m_Tweens = new List<Tween>();

    /// <summary>
    /// Puts every cloud at its start position; with play the clouds start swaying.
    /// </summary>
    public void Initialize(bool play)
    {
        Reset();
        if (!play)
        {
            return;
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform cloud = transform.GetChild(i);
            // Neighbouring clouds sway in opposite directions.
            float endX = m_StartPositions[i].x + (i % 2 == 0 ? moveDistance : -moveDistance);
            m_Tweens.Add(cloud.DOLocalMoveX(endX, moveTime).SetEase(Ease.InOutQuart).SetLoops(-1, LoopType.Yoyo));
        }
    }

    /// <summary>
    /// Stops the clouds and puts them back at their start positions.
    /// </summary>
    public void Reset()
    {
        foreach (Tween tween in m_Tweens)
        {
            tween.Kill(false);
        }
        m_Tweens.Clear();

        for (int i = 0; i < transform.childCount; i++)
        {
            if (i == m_StartPositions.Count)
            {
                m_StartPositions.Add(transform.GetChild(i).localPosition);
            }
            transform.GetChild(i).localPosition = m_StartPositions[i];
        }
    }
}
