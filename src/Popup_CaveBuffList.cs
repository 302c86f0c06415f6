/*
 * Shows the buffs held in the current cave run as a pooled list of rows. In loads the cave buff
 * master table into master_Cave_Buff. populateBuffList then clears the old rows and spawns one row
 * for each key of the current cave's buff_list, taking the name, info and icon from that table.
 * Out releases the master data recorded in resetList, and the background and the close button both
 * close the popup.
 */
using ElneRo.GameBase;
using DG.Tweening;
using ElneRo;
using UnityEngine;
using UnityEngine.UI;
using ElneRo.GameSetting;
using System;
using System.Collections.Generic;

public class Popup_CaveBuffList : GamePanel {
    // =======================================
    // Inspector
    // =======================================

    public Text title_Text;
    public GameObject buff_Obj;
    /// <summary>
    /// Pool tag for the buff rows. The despawn and spawn calls in populateBuffList must use the
    /// same tag so rows from an earlier open are reused.
    /// </summary>
    const string BUFFOBJ = "buffobjlist";
    public GameObject bg_Obj;
    public GameObject clost_Btn;
    public GameObject noneBuffObj;

    private Dictionary<string, MasterClass.Cave_Buff_Data> master_Cave_Buff;
    List<GameObject> buffobjlist = new List<GameObject>();
    /// <summary>
    /// GetMaster_Data records each master kind this panel fetched here, and Out hands the list to
    /// ResetMasterData.
    /// </summary>
    private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();

    void Start() {

        EventListener.Get(bg_Obj).onClick = OnClickFunction;
        EventListener.Get(clost_Btn).onClick = OnClickFunction;

        title_Text.text = Localization.GetString("031000026");
        noneBuffObj.getComponent<Text>("Text").text = Localization.GetString("805020243");
    }

    void Update() {

    }

    public override void Out(UnityEngine.Events.UnityAction action) {
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
        base.Out(action);
    }

    public override void In() {
        // This table must be loaded before populateBuffList runs, because that method indexes it.
        master_Cave_Buff = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Cave_Buff_Data>>(ENUM.MasterData.cave_buff_data, resetList);

        populateBuffList();
        base.In();
    }

    public void populateBuffList() {

        // The previous open's rows go back to the pool first, so reopening does not stack
        // duplicate rows.
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(BUFFOBJ, buffobjlist);

        noneBuffObj.SetActive(MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Current().buff_list.Count <= 0);
        Debug.LogError("count = " + MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Current().buff_list.Count + " , " + noneBuffObj.activeSelf);

        foreach (var key in MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Current().buff_list.Keys) {
            GameObject getObj = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(BUFFOBJ, buff_Obj, buffobjlist);
            // Every key in buff_list must exist in the master table, or the Dictionary indexer
            // throws. The last argument is that key's value in buff_list.
            getObj.GetComponent<BuffListControl>().SetBuffList(master_Cave_Buff[key].buff_name, master_Cave_Buff[key].buff_info, master_Cave_Buff[key].status_icon,
                                                               MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Current().buff_list[key]);
            getObj.SetActive(true);
        }
    }

    void OnClickFunction(GameObject btn) {
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_clo");

        MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.CaveBuffList);
    }
}
