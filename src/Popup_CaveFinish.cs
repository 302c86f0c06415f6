/*
 * Result popup shown when a cave run ends. SetInfo stores the clear time before In runs. In loads
 * the cave master table, starts loading the party's Spine character and active guardian, hooks the
 * back handler, fades in the frame and calls RefreshUI. RefreshUI fills level, experience, clear
 * time, gold, the paged drop slots, the bonus reward and the floor condition text. Stage ids
 * numbered above 1000 take their floor and bonus from that id and the special fight data. Skip and
 * back both reset master data, close the popup and load the Menu scene.
 */
using DG.Tweening;
using ElneRo;
using ElneRo.GameBase;
using ElneRo.GameSetting;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Spine.Unity;
using UnityEngine.UI.Extensions;

public class Popup_CaveFinish : GamePanel
{
    public Image frameImage;
    public RawImage guardRawImage;
    public SkeletonGraphic charSpine;
    public Text continueText;
    public Text goldText;
    public Text clearStageTimeText;
    public Text playerLvText;
    public ScrollSnap itemSnap;
    public GameObject itemObj;
    public GameObject itemLayoutObj;
    public GameObject conditionObj;
    public GameObject leftArrowObj;
    public GameObject rightArrowObj;
    public GameObject skipObj;
    public GameObject bonusReward_Obj;
    public GameObject playerExp_Obj;

    /// <summary>
    /// Pool tags for the page layouts and the item slots. Each list below holds the objects spawned
    /// under its tag, so CreateAttachmentAndSetInfo can despawn them on the next refresh.
    /// </summary>
    private readonly string ITEM_LAYOUT_OBJ_TAG = "ITEM_LAYOUT_OBJ_TAGTAG";
    private readonly string ITEM_OBJ_TAG = "ITEM_OBJ_TAG";
    /// <summary>
    /// Number of drop slots per ScrollSnap page; a new layout page starts at every index divisible
    /// by this value.
    /// </summary>
    private readonly int MAX_ITEM_AMOUNT_IN_ONE_GROUP = 5;
    private List<GameObject> m_ItemLayoutObjList = new List<GameObject>();
    private List<GameObject> m_ItemObjList = new List<GameObject>();
    /// <summary>
    /// SetInfo sets this from its first argument, and SetClearStageTime writes it into the text.
    /// SetInfo must run before In for the value to show.
    /// </summary>
    private int clearStageTime;
    private Dictionary<string, MasterClass.Cave_Data> master_Cave;
    /// <summary>
    /// Collects each master kind fetched through GetMaster_Data here and in SetExpAndLv. Out, the
    /// skip button and OnBack pass it to ResetMasterData.
    /// </summary>
    private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();
    /// <summary>
    /// OnBack checks this flag and ignores back presses while it is false.
    /// </summary>
    private bool canClickBack;

    void Awake()
    {
        // Listeners and the static label are set once in Awake, not on each In.
        RegisterBtnsEvent();
        SetUILocalizationLabel();
    }

    protected override void OnOut()
    {
        // Drops the guardian texture and clears the Spine graphic when the popup goes out, so
        // neither stays assigned after closing.
        guardRawImage.texture = null;
        charSpine.Clear();
    }

    public override void Out(UnityEngine.Events.UnityAction action) {
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
        // Fades the frame to transparent over 0.25 seconds, the reverse of the fade to 0.5 in In.
        frameImage.DOFade(0, 0.25f);
        base.Out(action);
    }

    private void RegisterBtnsEvent()
    {
        EventListener.Get(skipObj).onClick = OnClickFunction;
        itemSnap.onPageChange += OnPageChange;
    }

    public override void SetInfo(params object[] _data) {
        // Only the first argument is read, and LoadInt(0) converts it to an int.
        clearStageTime = _data[0].LoadInt(0);
    }

    private void OnPageChange(int page)
    {
        // The left arrow is hidden on the first page and the right arrow on the last. For example,
        // with MaxPage 3, page 2 shows only the left arrow.
        leftArrowObj.SetActive(!(page == 0));
        rightArrowObj.SetActive(!(page == itemSnap.MaxPage - 1));
    }

    private void SetUILocalizationLabel()
    {
        continueText.text = Localization.GetString("009000028");
    }

    public void OnClickFunction(GameObject clickedObj)
    {
        if (clickedObj == skipObj)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Confirm);
            MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
            StartCoroutine(MonoBehaviourSingleton<GameManager>.Instance.LoadScene("Menu"));
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.CaveFinish);
        }
    }

    protected override void OnIn()
    {
    }

    public override void In()
    {
        master_Cave = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Cave_Data>>(ENUM.MasterData.cave_data, resetList);
        // Hidden here, then shown by SetGuardRawImage's load callback only if a guardian is in
        // use.
        guardRawImage.gameObject.SetActive(false);
        SetCharSpine();
        SetGuardRawImage();

        // Routes the game manager's back action to this popup's OnBack.
        MonoBehaviourSingleton<GameManager>.Instance.onBack = OnBack;

        frameImage.DOFade(0.5f, 0.25f);

        RefreshUI();
        base.In();
    }

    private void RefreshUI()
    {
        SetExpAndLv();
        SetClearStageTime();
        SetGold();
        CreateAttachmentAndSetInfo();
        // SetBonus writes into itemObj, which CreateAttachmentAndSetInfo also uses as the pool
        // template, so the bonus slot is set after the drop slots have been spawned.
        SetBonus();

        // Removing the prefix turns "cave_1005" into 1005, and any number above 1000 is used as
        // the floor itself. Otherwise, as with "cave_3" giving 3, the floor comes from the current
        // cave's today_floor.
        var stageId = MonoBehaviourSingleton<DataManager>.Instance.GetLastEnteredStageInfo().stageId;
        var getID = stageId.Replace("cave_", string.Empty).LoadInt(0);
        var currFloor = 0;
        if (getID > 1000) {
            currFloor = getID;
        } else {
            currFloor = MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Current().today_floor;
        }

        // The floor must be a key of the cave master table. Condition type 1 shows the localized
        // text as it is, types 2 and 3 pass condition_value into it, and any other type leaves the
        // text empty.
        var infoKey = master_Cave[currFloor.ToString()].condition_info;
        var txt = string.Empty;
        switch (master_Cave[currFloor.ToString()].condition_type) {
            case 1:
                txt = Localization.GetString(infoKey);
                break;
            case 2:
                txt = Localization.GetString(infoKey, master_Cave[currFloor.ToString()].condition_value);
                break;
            case 3:
                txt = Localization.GetString(infoKey, master_Cave[currFloor.ToString()].condition_value);
                break;
        }
        conditionObj.getComponent<Text>("Text").text = txt;
    }

    /// <summary>
    /// Fills itemObj from entry 0 of cave_special_loot. Stage ids above 1000 read it from the
    /// special fight start data, and all others read it from the regular fight start data. An empty
    /// loot array hides the bonus block.
    /// </summary>
    private void SetBonus() {
        var stageId = MonoBehaviourSingleton<DataManager>.Instance.GetLastEnteredStageInfo().stageId;
        var getID = stageId.Replace("cave_", string.Empty).LoadInt(0);

        if (getID > 1000) {
            if (MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Special_Fight_Start().cave_special_loot.Length != 0) {
                bonusReward_Obj.SetActive(true);
                bonusReward_Obj.getComponent<Text>("Title_Text").text = Localization.GetString("010000042");

                // Item rewards of type 6 or 4 pass reward_lv; other items and currencies do not. A
                // reward of any other type leaves itemObj as it was.
                if (MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Special_Fight_Start().cave_special_loot[0].reward_type == (int)RewardType.item) {//裝備或是神器
                    if (MonoBehaviourSingleton<DataManager>.Instance.GetItemType(MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Special_Fight_Start().cave_special_loot[0].reward_id) == 6
                        || MonoBehaviourSingleton<DataManager>.Instance.GetItemType(MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Special_Fight_Start().cave_special_loot[0].reward_id) == 4) {
                        itemObj.GetComponent<Item_OneSlot>().SetInfo(MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Special_Fight_Start().cave_special_loot[0].reward_id,
                                                                                               MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Special_Fight_Start().cave_special_loot[0].quantity,
                                                                                               MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Special_Fight_Start().cave_special_loot[0].reward_lv,
                                                                                               ENUM.ItemOneSlotType.Item);
                    } else {
                        itemObj.GetComponent<Item_OneSlot>().SetInfo(MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Special_Fight_Start().cave_special_loot[0].reward_id,
                                                                                               MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Special_Fight_Start().cave_special_loot[0].quantity,
                                                                                               ENUM.ItemOneSlotType.Item);
                    }
                } else if (MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Special_Fight_Start().cave_special_loot[0].reward_type == (int)RewardType.currency) {
                    itemObj.GetComponent<Item_OneSlot>().SetInfo(MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Special_Fight_Start().cave_special_loot[0].reward_id,
                                                                                           MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Special_Fight_Start().cave_special_loot[0].quantity,
                                                                                           ENUM.ItemOneSlotType.Currency);
                }
            } else {
                bonusReward_Obj.SetActive(false);
            }
        } else {
            //bonusReward item
            if (MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Fight_Start().cave_special_loot.Length != 0) {
                bonusReward_Obj.SetActive(true);
                bonusReward_Obj.getComponent<Text>("Title_Text").text = Localization.GetString("010000042");

                if (MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Fight_Start().cave_special_loot[0].reward_type == (int)RewardType.item) {//裝備或是神器
                    if (MonoBehaviourSingleton<DataManager>.Instance.GetItemType(MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Fight_Start().cave_special_loot[0].reward_id) == 6
                        || MonoBehaviourSingleton<DataManager>.Instance.GetItemType(MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Fight_Start().cave_special_loot[0].reward_id) == 4) {
                        itemObj.GetComponent<Item_OneSlot>().SetInfo(MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Fight_Start().cave_special_loot[0].reward_id,
                                                                                               MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Fight_Start().cave_special_loot[0].quantity,
                                                                                               MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Fight_Start().cave_special_loot[0].reward_lv,
                                                                                               ENUM.ItemOneSlotType.Item);
                    } else {
                        itemObj.GetComponent<Item_OneSlot>().SetInfo(MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Fight_Start().cave_special_loot[0].reward_id,
                                                                                               MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Fight_Start().cave_special_loot[0].quantity,
                                                                                               ENUM.ItemOneSlotType.Item);
                    }
                } else if (MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Fight_Start().cave_special_loot[0].reward_type == (int)RewardType.currency) {
                    itemObj.GetComponent<Item_OneSlot>().SetInfo(MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Fight_Start().cave_special_loot[0].reward_id,
                                                                                           MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Fight_Start().cave_special_loot[0].quantity,
                                                                                           ENUM.ItemOneSlotType.Currency);
                }
            } else {
                bonusReward_Obj.SetActive(false);
            }
        }
    }

    private void SetClearStageTime()
    {
        // clearStageTime fills the placeholder of the localized format string.
        clearStageTimeText.text = string.Format(Localization.GetString("009000025"), clearStageTime);
    }

    private void SetCharSpine()
    {
        string charKey = string.Empty;
        // use_party selects the active entry of party_data. The first nonzero character id in that
        // entry becomes the Spine key, and if every slot is 0, charKey stays empty.
        int index = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().use_party;
        foreach (var charID in MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[index.ToString()])
        {
            if (charID != 0)
            {
                charKey = charID.ToString();
                break;
            }
        }

        // Runs after the asset load finishes, so Initialize and the looping "idle" animation on
        // track 0 apply to the loaded skeleton.
        UnityAction onFinished = () =>
        {
            charSpine.Initialize(true);
            charSpine.AnimationState.SetAnimation(0, "idle", true);
        };

        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacterSpine(charKey, charSpine, onFinished);
    }

    private void SetExpAndLv()
    {
        Dictionary<string, MasterClass.User_Level_Data> master = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.User_Level_Data>>(ENUM.MasterData.user_level_data, resetList);    
        // Experience needed is read from the next level's row, e.g. level 7 reads row "8"; a
        // player at the highest level has no such row and reads his own level's row.
        MasterClass.User_Level_Data nextLevel;
        int maxExp = master.TryGetValue((MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level + 1).ToString(), out nextLevel) ? nextLevel.exp : master[MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level.ToString()].exp;
        playerLvText.text = "Lv." + MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level;
        // The fill is exp divided by maxExp: 300 of 1200 gives 0.25, and the text beside it shows
        // "300/1200".
        playerExp_Obj.getComponent<Image>("Image").fillAmount = (float)MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.exp / (float)maxExp;
        playerExp_Obj.getComponent<Text>("Text").text = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.exp + "/" + maxExp;
    }

    private void CreateAttachmentAndSetInfo()
    {
        GameObject layoutObj = null;
        CLASS.StageInfo currentStageInfoData = MonoBehaviourSingleton<DataManager>.Instance.GetLastEnteredStageInfo();
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(ITEM_OBJ_TAG, m_ItemObjList);
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(ITEM_LAYOUT_OBJ_TAG, m_ItemLayoutObjList);
        // Twelve drops make three pages of 5, 5 and 2 slots. Indices 0, 5 and 10 each spawn a new
        // layout, and every slot is parented to the most recent one.
        for (int i = 0; i < currentStageInfoData.dropArray.Length; i++)
        {
            if (i % MAX_ITEM_AMOUNT_IN_ONE_GROUP == 0)
            {
                layoutObj = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(ITEM_LAYOUT_OBJ_TAG, itemLayoutObj, m_ItemLayoutObjList);
                // Each layout moves under the template's parent, which places it beside the
                // template in the same container.
                layoutObj.transform.SetParent(itemLayoutObj.transform.parent);
                layoutObj.SetActive(true);
            }
            GameObject itemGameObject = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(ITEM_OBJ_TAG, itemObj, m_ItemObjList);
            itemGameObject.transform.SetParent(layoutObj.transform);
            // Slots are scaled to 0.7 in x and y, with z left at 1.
            itemGameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
            itemGameObject.GetComponent<Item_OneSlot>().SetInfo(currentStageInfoData.dropArray[i].id, 
                                                                currentStageInfoData.dropArray[i].count, 
                                                                currentStageInfoData.dropArray[i].type).EnableLongPressShowItemDetail();
            itemGameObject.SetActive(true);
        }
    }

    private void SetGuardRawImage()
    {
        string id = string.Empty;
        bool hasResult = false;
        // Loads the first guardian whose guardian_using equals 1. If there is none, the image
        // stays hidden.
        foreach (string guardID in MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Guardian().guardian_data.Keys)
        {
            if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Guardian().guardian_data[guardID].guardian_using == 1)
            {
                id = guardID;
                hasResult = true;
                break;
            }
        }

        if (hasResult)
        {
            MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadGuardian(id, guardRawImage, () =>
            {
                guardRawImage.gameObject.SetActive(true);
            });
        }
        else
        {
            guardRawImage.gameObject.SetActive(false);
        }
    }

    private void SetGold()
    {
        goldText.text = "+" + MonoBehaviourSingleton<DataManager>.Instance.GetLastEnteredStageInfo().gold;
        // The gold amount is written to the text, but the text object is kept inactive.
        goldText.gameObject.SetActive(false);
    }

    private void OnBack()
    {
        if (!canClickBack)
            return;

        // Same steps as the skip button, except the popup closes before the Menu scene load
        // starts.
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
        MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.CaveFinish);
        StartCoroutine(MonoBehaviourSingleton<GameManager>.Instance.LoadScene("Menu"));
    }
}
