using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// Server picker of the title (PopPanelType.ChoiceServer): one row "&lt;id&gt; &lt;name&gt;" per server of
/// the server list; a tap hands the server to Title_Main.UpdateServerInfo and closes.
/// </summary>
public class Popup_ChoiceServer : GamePanel
{
    /// <summary>
    /// Row template (hidden); each server gets a copy named after its id.
    /// </summary>
    public Text server_text;

    private const string SERVER_TAG = "SERVER_TAG";
    private List<GameObject> m_ServerList = new List<GameObject>();

    public override void In()
    {
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(SERVER_TAG, m_ServerList);
        foreach (KeyValuePair<string, APIClass.Server_List.Server_List_Data> server in MonoBehaviourSingleton<GameAPI>.Instance.GetServer_List().server_list_data)
        {
            GameObject row = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(SERVER_TAG, server_text.gameObject, m_ServerList);
            row.name = server.Key;
            row.GetComponent<Text>().text = server.Key + " " + Localization.GetString(server.Value.server_name);
            EventListener.Get(row).onClick = OnClickFunction;
            row.SetActive(true);
        }
        base.In();
    }

    void OnClickFunction(GameObject row)
    {
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Common);
        string serverName = MonoBehaviourSingleton<GameAPI>.Instance.GetServer_List().server_list_data[row.name].server_name;
        MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<Title_Main>(ENUM.GamePanelType.Title).UpdateServerInfo(row.name, Localization.GetString(serverName));
        MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.ChoiceServer);
    }
}
