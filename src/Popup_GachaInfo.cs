/*
 * Lists gacha rewards as pooled slot objects, filtered by tab. SetInfo must supply the reward
 * array before the panel opens, because OnIn spawns one slot per reward and then applies the ALL
 * tab, which activates, sorts and scrolls the slots to the top. Tabs and confirm share
 * OnClickFunction: a tab re-filters the list, while confirm asks the GachaInfo main panel to
 * auto-scroll and closes the popup.
 */
using ElneRo;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Popup_GachaInfo : GamePanel {

    // Obj
    public GameObject[] tab_Objs;
    public GameObject item_Obj;
    public GameObject confirm_Obj;
    public ScrollRect item_ScrollRect;
    public Slider slider;
    public Text title_text;

    readonly string ITEM_OBJ_TAG = "GACHA_OBJ";

    APIClass.Gacha_List.Reward_List[] m_RewardList;

    List<GameObject> m_ItemObjList = new List<GameObject>();
    ENUM.GACHA_TAB_TYPE m_NowTab;

    Color m_OnColor = new Color(250f / 255f, 248f / 255f, 217f / 255f);
    Color m_OffColor = new Color(216f / 255f, 171f / 255f, 148f / 255f);

    void Awake() {
        RegisterBtnEvent();
        SetUILocalizationLabel();

        item_ScrollRect.onValueChanged.AddListener((a) => { ChangeScrollPos(); });
        slider.onValueChanged.AddListener((a) => { ChangeSliderPos(); });
    }

    /// <summary>
    /// Scroll view and slider mirror each other inverted: at the top, verticalNormalizedPosition is
    /// 1 and the slider shows 0, and a slider value of 0.25 puts the scroll at 0.75.
    /// </summary>
    public void ChangeScrollPos() { slider.value = 1f - item_ScrollRect.verticalNormalizedPosition; }
    public void ChangeSliderPos() { item_ScrollRect.verticalNormalizedPosition = 1f - slider.value; }

    public override void In() {
        base.In();
    }

    protected override void OnIn() {
        CreateItemsAndSetInfo();
        SetNowTab((int)ENUM.GACHA_TAB_TYPE.ALL);
    }

    protected override void OnOut() {
        Reset();
    }

    public override void SetInfo(params object[] data) {
        // The cast only succeeds when the params array is itself a Reward_List array, that is,
        // when the caller passes the reward array as the whole argument list.
        m_RewardList = (APIClass.Gacha_List.Reward_List[])data;
    }

    public void ChangeButton(Toggle obj) { obj.gameObject.GetComponent<Text>("Label").color = obj.isOn ? m_OnColor : m_OffColor; }

    public void SetNowTab(int type) {
        // The int is cast straight to the enum, so tab_Objs must be ordered like
        // ENUM.GACHA_TAB_TYPE for tab clicks, Reset and the labels to line up.
        m_NowTab = (ENUM.GACHA_TAB_TYPE)type;
        OpenItemsWithTargetTab(m_NowTab);
    }

    void OpenItemsWithTargetTab(ENUM.GACHA_TAB_TYPE tabType) {
        List<GameObject> itemList = new List<GameObject>();
        foreach (GameObject itemObj in m_ItemObjList) {
            // The ALL tab keeps every slot, and other tabs keep only slots whose Type equals the
            // tab value; the rest are deactivated.
            if (itemObj.GetComponent<Gacha_OneSlot>().Type == (int)tabType || tabType == ENUM.GACHA_TAB_TYPE.ALL) {
                itemObj.SetActive(true);
                itemList.Add(itemObj);
            }
            else { itemObj.SetActive(false); }
        }
        ReSortBagItem(itemList);

        // Rebuilding now lets the content size match the newly active slots before the view jumps
        // back to the top.
        LayoutRebuilder.ForceRebuildLayoutImmediate(item_ScrollRect.GetComponent<RectTransform>());
        item_ScrollRect.verticalNormalizedPosition = 1;
    }

    void ReSortBagItem(List<GameObject> itemList) {
        Dictionary<int, List<GameObject>> objGroup = new Dictionary<int, List<GameObject>>();

        objGroup = itemList.GroupBy(o => o.GetComponent<Gacha_OneSlot>().Type)
            .ToDictionary(o => o.Key, o => o.OrderByDescending(oneSlot => oneSlot.GetComponent<Gacha_OneSlot>().Talent).ToList());

        int itemIndex = 0;
        // Sibling indices 0, 1, 2… are given across groups in key order, each group sorted by
        // Talent highest first. For example, with A(type 2, talent 3), B(type 1, talent 5) and
        // C(type 2, talent 4), and type 2 enumerated first, the order is C, A, B.
        foreach (int key in objGroup.Keys) {
            for (int index = 0; index < objGroup[key].Count; index++) {
                objGroup[key][index].transform.SetSiblingIndex(itemIndex);
                itemIndex++;
            }
        }
    }

    void CreateItemsAndSetInfo() {
        // The existing list goes to DespawnList before one slot per reward is spawned into it.
        // m_RewardList must already be set by SetInfo, or reading Length fails.
        ElneRo.MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(ITEM_OBJ_TAG, m_ItemObjList);

        for (int index = 0; index < m_RewardList.Length; index++) {
            GameObject item = ElneRo.MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(ITEM_OBJ_TAG, item_Obj, m_ItemObjList);
            item.GetComponent<Gacha_OneSlot>().SetGachaOneSlotInfo(m_RewardList[index]);
            item.SetActive(true);
        }
    }

    public void Reset() {
        ElneRo.MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(ITEM_OBJ_TAG, m_ItemObjList);
        tab_Objs[(int)ENUM.GACHA_TAB_TYPE.ALL].GetComponent<Toggle>().isOn = true;
    }

    void RegisterBtnEvent() {
        // Assignment replaces any earlier onClick handler, so tab and confirm clicks from here on
        // reach OnClickFunction.
        foreach (GameObject obj in tab_Objs) { EventListener.Get(obj).onClick = OnClickFunction; }
        EventListener.Get(confirm_Obj).onClick = OnClickFunction;
    }

    void SetUILocalizationLabel() {
        title_text.text = Localization.GetString("023000014");
        tab_Objs[(int)ENUM.GACHA_TAB_TYPE.ALL].GetComponent<Text>("Label").text = Localization.GetString("023000004");
        tab_Objs[(int)ENUM.GACHA_TAB_TYPE.Unit].GetComponent<Text>("Label").text = Localization.GetString("033000016");
        tab_Objs[(int)ENUM.GACHA_TAB_TYPE.Equip].GetComponent<Text>("Label").text = Localization.GetString("023000021");
        tab_Objs[(int)ENUM.GACHA_TAB_TYPE.Item].GetComponent<Text>("Label").text = Localization.GetString("023000022");
        confirm_Obj.GetComponent<Text>("Text").text = Localization.GetString("016000005");
    }

    public void OnClickFunction(GameObject obj) {
        string seName = (obj == confirm_Obj) ? CONST.SE_Close : CONST.SE_Tab;
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(seName);

        // Any other registered object is a tab, and its index in tab_Objs becomes the tab type.
        if (obj == confirm_Obj) {
            PanelManager.Instance.GetPanelScript<GachaInfo_Main>(ENUM.GamePanelType.GachaInfo, ENUM.PanelType.Main).SetAutoScrol();
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.GachaInfo);
        }
        else { SetNowTab(System.Array.IndexOf(tab_Objs, obj)); }
    }
}
