/*
 * Lets the player reveal one of three face-down boxes to see the buff gained after a cave fight,
 * then confirm. In resets every box to its hidden face and hides the confirm button. The first box
 * clicked is flipped by openShow, which fills it from the fight-end get_buff_list and the cave
 * buff master table, then shows confirm. isOpen blocks further box clicks until the next In, and
 * confirm closes the popup and empties get_buff_list.
 */
using ElneRo.GameBase;
using DG.Tweening;
using ElneRo;
using UnityEngine;
using UnityEngine.UI;
using ElneRo.GameSetting;
using System.Collections.Generic;

public class Popup_CaveBuffSelect : GamePanel {
    // =======================================
    // Inspector
    // =======================================
    public GameObject[] Box_Btn = new GameObject[3];

    public Text title_Text;
    public Text botTip_Text;
    public GameObject confirm_Btn;


    // =======================================
    // Definition
    // =======================================
    private bool isOpen;
    private Dictionary<string, MasterClass.Cave_Buff_Data> master_Cave_Buff;
    private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();

    // =======================================
    // Unity Function
    // =======================================
    void Start() {
        EventListener.Get(Box_Btn[0]).onClick = OnClick;
        EventListener.Get(Box_Btn[1]).onClick = OnClick;
        EventListener.Get(Box_Btn[2]).onClick = OnClick;
        EventListener.Get(confirm_Btn).onClick = OnClick;
    }

    void Update() {

    }

    public override void Out(UnityEngine.Events.UnityAction action) {
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
        base.Out(action);
    }

    public override void In() {
        master_Cave_Buff = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Cave_Buff_Data>>(ENUM.MasterData.cave_buff_data, resetList);

        isOpen = false;
        title_Text.text = Localization.GetString("031000040");
        botTip_Text.text = Localization.GetString("031000041");
        confirm_Btn.getComponent<Text>("Text").text = Localization.GetString("016000005");
        // Confirm stays hidden until a box is opened, so the player cannot confirm before
        // revealing a box.
        confirm_Btn.SetActive(false);

        foreach (GameObject obj in Box_Btn) {
            obj.transform.Find("GetBuff").gameObject.SetActive(false);
            obj.transform.Find("Image").gameObject.SetActive(true);
        }

        base.In();
    }

    // =======================================
    // Custom Function
    // =======================================
    void OnClick(GameObject btn) {

        if (btn == Box_Btn[0] && !isOpen) {
            openShow(Box_Btn[0]);
        }
        else if (btn == Box_Btn[1] && !isOpen) {
            openShow(Box_Btn[1]);
        }
        else if (btn == Box_Btn[2] && !isOpen) {
            openShow(Box_Btn[2]);
        }
        else if (btn == confirm_Btn) {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Common);

            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.CaveBuffSelect);

            // Clearing happens after the close request, so a later open of this popup starts from
            // an empty get_buff_list.
            MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Fight_End().get_buff_list.Clear();
        }
    }

    void openShow(GameObject mobj) {
        isOpen = true;

        mobj.transform.Find("GetBuff").gameObject.SetActive(true);
        mobj.transform.Find("Image").gameObject.SetActive(false);

        // Each key writes to the same text and image, so with several keys the key enumerated last
        // is what stays on screen.
        foreach (var key in MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Fight_End().get_buff_list.Keys) {
            mobj.getComponent<Text>("GetBuff/Text").text = Localization.GetString(master_Cave_Buff[key].buff_name);
            mobj.getComponent<Image>("GetBuff/Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(master_Cave_Buff[key].status_icon);
        }

        confirm_Btn.SetActive(true);
    }
}
