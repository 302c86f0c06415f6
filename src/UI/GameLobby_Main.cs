using System.Collections.Generic;
using UnityEngine;
using ElneRo;

/// <summary>
/// Lobby panel (part "GameLobby_Main"); lobby popups waiting to be shown open one after another,
/// each closing popup asking for the next. On entering it refetches the travel shop when a win
/// opened it, shows the travel-shop hint while it is due and queues today's big banners.
/// </summary>
public class GameLobby_Main : GamePanel
{
    public GameObject travelShopHint_obj;

    private readonly Queue<ENUM.PopPanelType> m_PopupQueue = new Queue<ENUM.PopPanelType>();

    protected override void OnIn()
    {
        DataManager data = MonoBehaviourSingleton<DataManager>.Instance;
        if (data.shouldGetTravelShopDataInGameLobby)
        {
            MonoBehaviourSingleton<GameAPI>.Instance.Player_Shop_Info(new int[] { (int)ENUM.SHOP_STORE_TYPE.Travel }, (isSuccess, errorCode, userData) => data.shouldGetTravelShopDataInGameLobby = !isSuccess);
        }
        travelShopHint_obj.SetActive(data.showTravelShopHint);
        MonoBehaviourSingleton<GameManager>.Instance.System_Get_Big_Banner(() =>
        {
            if (data.GetTodayNeedToShowbigBannerIdList().Count > 0)
            {
                m_PopupQueue.Enqueue(ENUM.PopPanelType.BigBanner);
                CheckNextPopupQueue();
            }
        });
    }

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
