using System.Collections.Generic;
using ElneRo;

/// <summary>
/// Lobby panel (part "GameLobby_Main"); lobby popups waiting to be shown open one after another,
/// each closing popup asking for the next.
/// </summary>
public class GameLobby_Main : GamePanel
{
    private readonly Queue<ENUM.PopPanelType> m_PopupQueue = new Queue<ENUM.PopPanelType>();

    /// <summary>
    /// Shows the next queued lobby popup, if any.
    /// </summary>
    public void CheckNextPopupQueue()
    {
        if (m_PopupQueue.Count > 0)
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(m_PopupQueue.Dequeue());
        }
    }
}
