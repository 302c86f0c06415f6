/*
 * Runs the top bar drawn over game panels: gold, gem (quartz), stamina and guild coin labels, a
 * back button and a title picture chosen from the current panel type. In() subscribes the label
 * refreshers to GameManager events, fills the labels and loads the title; OnOut() removes those
 * same handlers and resets the bar, so each In relies on a later OnOut before the next In. Every
 * button click goes through one handler that plays a sound, then either navigates back or opens a
 * purchase panel. OnUpdated re-reads the current panel to swap the title and the guild-coin or gem
 * display.
 */
using ENUM;
using DG.Tweening;
using ElneRo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Member_Top : GamePanel
{
    #region Variable
    // Title
    public Image   title_Image;
    public RawImage title_RawImage;

    // Button
    public GameObject Back_Btn;

    // Box
    public GameObject TitleFrame_obj;

    /// Currency
    // Text
    public Text GoldAmount_Text;
    // Button
    public GameObject GetGold_Button;

    // Text
    public Text GemAmount_Text;
    // Button
    public GameObject GetGem_Button;

    // Text
    public Text SushiAmount_Text;
    public Text SushiMax_Text;
    // Button
    public GameObject GetSushi_Button;

    // Text
    public Text GuildCoin_Text;
    public GameObject GuildCoin_Obj;

    public GameObject Gem_Obj;

    //Text
    public Text reChargeTime_Text;

    /// <summary>
    /// When false, a back click plays the common sound and does nothing else, since it matches none
    /// of the purchase branches.
    /// </summary>
    public bool CanBack = true;
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Button listeners are attached once for the object's life, unlike the GameManager handlers,
    /// which are added and removed with each In and OnOut.
    /// </summary>
    void Awake() { RegisterBtnEvent(); }
    #endregion

    #region CallBack
    /// <summary>
    /// Adds the same five method groups that UnRegisterCallBack removes; a second call without an
    /// unregister in between would make each refresh run twice per event.
    /// </summary>
    void RegisterCallBack()
    {
        GameManager.Instance.onQuartzRefresh    += RefreshQuartzLabel;
        GameManager.Instance.onGoldRefresh      += RefreshGoldLabel;
        GameManager.Instance.onGuildCoinRefresh += RefreshGuildCoinLabel;
        GameManager.Instance.onApRefresh        += RefreshStaminaLabel;
        GameManager.Instance.onStamina          += OnStamina;
    }

    void UnRegisterCallBack()
    {
        GameManager.Instance.onQuartzRefresh    -= RefreshQuartzLabel;
        GameManager.Instance.onGoldRefresh      -= RefreshGoldLabel;
        GameManager.Instance.onGuildCoinRefresh -= RefreshGuildCoinLabel;
        GameManager.Instance.onApRefresh        -= RefreshStaminaLabel;
        GameManager.Instance.onStamina          -= OnStamina;
    }
    #endregion

    #region RegisterBtnEvent
    void RegisterBtnEvent()
    {
        EventListener.Get(Back_Btn)    .onClick += OnClickFunction;
        EventListener.Get(GetGold_Button).onClick += OnClickFunction;
        EventListener.Get(GetGem_Button)  .onClick += OnClickFunction;
        EventListener.Get(GetSushi_Button).onClick += OnClickFunction;

        // The plus icons inside each currency button are clickable on their own; OnClickFunction
        // recognises them by looking each child up again by the same name.
        EventListener.Get(Utility.GetGameObject(GetGold_Button, "PlusBtn_Image")).onClick  += OnClickFunction;
        EventListener.Get(Utility.GetGameObject(GetGem_Button  , "PlusBtn_Image")).onClick += OnClickFunction;
        EventListener.Get(Utility.GetGameObject(GetSushi_Button, "PlusBtn_Image")).onClick += OnClickFunction;
    }
    #endregion

    #region GamePanel
    /// <summary>
    /// Handlers are attached before the labels are filled, then the guild gold and title are set,
    /// and base.In runs last.
    /// </summary>
    public override void In()
    {
        RegisterCallBack();
        RefreshAllLabel();
        SetGuildGold();
        CheckTitleWrod();
        base.In();
    }

    /// <summary>
    /// Uses the player record directly; with no player the guild coin text keeps whatever it last
    /// showed.
    /// </summary>
    void SetGuildGold() 
    {
        APIClass.Player_Me player = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me();
        if (player != null) RefreshGuildCoin(player.user_data.guild_gold);
    }

    /// <summary>
    /// Returns the bar to its default look: guild coin hidden, gem shown, back button hidden, and
    /// both title images emptied and fully transparent until the next title load.
    /// </summary>
    protected override void OnOut()
    {
        GuildCoin_Obj.SetActive(false);
        Gem_Obj.SetActive(true);
        Back_Btn.SetActive(false);
        title_RawImage.texture = null;
        title_Image.sprite = null;

        Utility.SetAlpha(title_RawImage.transform, 0);
        Utility.SetAlpha(title_Image.transform, 0);

        UnRegisterCallBack();
    }

    /// <summary>
    /// Tweens a captured local float from 0 to 1 over 0.25 seconds and writes it to the title
    /// frame's alpha on each update.
    /// </summary>
    protected override void OnIn()
    {
        float alpha = 0;
        DOTween.To(()=> alpha, x=> alpha = x, 1f, 0.25f).OnUpdate(()=>
        {
            Utility.SetAlpha(TitleFrame_obj.transform, alpha);
        });
        Back_Btn.SetActive(true);
    }

    public override void OnUpdated()
    {
        CheckTitleWrod();
        // Exactly one of the two is shown: the guild coin only on the MythMonster panel, the gem
        // on every other panel.
        GuildCoin_Obj.SetActive(GamePanelManager.Instance.CurrentPanel.type == GamePanelType.MythMonster);
        Gem_Obj.SetActive(!(GamePanelManager.Instance.CurrentPanel.type == GamePanelType.MythMonster));
    }

    /// <summary>
    /// The fade to 0 is started but not awaited, so base.Out runs at once while the frame is still
    /// fading.
    /// </summary>
    public override void Out(UnityAction action = null)
    {
        float alpha = 1f;
        DOTween.To(() => alpha, x => alpha = x, 0f, 0.25f).OnUpdate(() =>
        {
            Utility.SetAlpha(TitleFrame_obj.transform, alpha);
        });
        GuildCoin_Obj.SetActive(false);
        Gem_Obj.SetActive(true);
        base.Out(action);
    }

    /// <summary>
    /// The close sound plays only for a back click while CanBack is true; every other click,
    /// including a blocked back click, plays the common sound.
    /// </summary>
    void OnClickFunction(GameObject btn)
    {
        // 播放音效
        string soundName = (btn == Back_Btn && CanBack) ? CONST.SE_Close : CONST.SE_Common;
        AudioManager.Instance.PlayEffect(soundName);

        // 後退動作綁定
        if (btn == Back_Btn && CanBack)
        {
            // reset backButton
            GameManager.Instance.BackButton();

            // A registered onBack handler replaces the default step back to the previous panel.
            if (GameManager.Instance.onBack != null)
            {
                GameManager.Instance.onBack();
            }
            else
            {
                PanelManager.Instance.ShowPreviousPanel();
            }
        }

        // 金幣付費
        else if (btn == GetGold_Button || btn == Utility.GetGameObject(GetGold_Button, "PlusBtn_Image"))
        {
            PanelManager.Instance.ShowPopPanel(PopPanelType.BuyGold);
        }

        // 寶石付費
        else if (btn == GetGem_Button || btn == Utility.GetGameObject(GetGem_Button, "PlusBtn_Image"))
        {
            // Panel info is set before ShowPanel so the IAP panel opens on its IAP tab.
            PanelManager.Instance.SetPanelInfo(GamePanelType.IAP, PanelType.Main, IAP_Main.Type.IAP);
            PanelManager.Instance.ShowPanel(GamePanelType.IAP);
        }

        // 體力付費
        else if (btn == GetSushi_Button || btn == Utility.GetGameObject(GetSushi_Button, "PlusBtn_Image"))
        {
            PanelManager.Instance.ShowPopPanel(PopPanelType.BuyAp);
        }
    }
    #endregion

    #region Method
    /// <summary>
    /// The guild coin is not refreshed here; In sets it separately through SetGuildGold.
    /// </summary>
    void RefreshAllLabel()
    {
        RefreshQuartzLabel();
        RefreshGoldLabel();
        RefreshStaminaLabel();
    }

    public void RefreshGuildCoinLabel()
    {
        if (GuildCoin_Text != null)
        {
            GuildCoin_Text.text = GameAPI.Instance.GetPlayer_Me().user_data.guild_gold.ToString();
        }
    }

    public void RefreshQuartzLabel()
    {
        if (GemAmount_Text != null)
        {
            // Zero is written as "0"; other totals use group separators, e.g. 12345 becomes
            // "12,345" under an English culture.
            GemAmount_Text.text = DataManager.Instance.GetPlayerTotalQuartz() != 0 ? DataManager.Instance.GetPlayerTotalQuartz().ToString("N0") : "0";
        }
    }

    public void RefreshGoldLabel()
    {
        if (GoldAmount_Text != null)
        {
            GoldAmount_Text.text = GameAPI.Instance.GetPlayer_Me() != null ? GameAPI.Instance.GetPlayer_Me().user_data.gold.ToString("N0") : "0";
        }
    }

    public void RefreshStaminaLabel()
    {
        if (SushiAmount_Text != null)
        {
            // With no player record the current amount shows "?" and the maximum below falls back
            // to "100".
            SushiAmount_Text.text = GameAPI.Instance.GetPlayer_Me() != null ? GameAPI.Instance.GetPlayer_Me().user_data.ap.ToString("N0") : "?";
        }

        if (SushiMax_Text != null)
        {
            SushiMax_Text.text = " / " + (GameAPI.Instance.GetPlayer_Me() != null ? GameAPI.Instance.GetPlayer_Me().user_data.ap_max.ToString("N0") : "100");
        }

        if (reChargeTime_Text != null)
        {
            APIClass.Player_Me player = GameAPI.Instance.GetPlayer_Me();
            // The recharge row (the text's parent) is shown only while stamina is below its
            // maximum, e.g. 37 of 100 shows it and 100 of 100 hides it; it is also hidden when
            // there is no player.
            reChargeTime_Text.transform.parent.gameObject.SetActive(player != null && player.user_data.ap < player.user_data.ap_max);
        }
    }

    /// <summary>
    /// Written with plain ToString, so unlike gold and gems it has no group separators.
    /// </summary>
    void RefreshGuildCoin(int guild_coin)
    {
        if (GuildCoin_Text != null)
        {
            GuildCoin_Text.text = guild_coin.ToString();
        }
    }

    /// <summary>
    /// Shows text already formatted by whoever raises onStamina; the row's visibility is set in
    /// RefreshStaminaLabel.
    /// </summary>
    void OnStamina(string text)
    {
        if (reChargeTime_Text != null)
        {
            reChargeTime_Text.text = text;
        }
    }

    /// <summary>
    /// Maps the current panel type to a title texture name. The type argument matters only for
    /// Stage: 1 gives the easy story title, any other value gives the normal one. Unlisted panel
    /// types fall back to the same title as DailyStage.
    /// </summary>
    string GetTitleName(int type = 1)
    {
        switch (GamePanelManager.Instance.CurrentPanel.type)
        {
            case GamePanelType.DailyStage://每日關卡
                return "title_abyss";
            case GamePanelType.MythMonster://神魔之塔
                return "title_myth_creature";
            case GamePanelType.Arena://競技場
                return "title_battle";
            case GamePanelType.NewBag://道具欄
            case GamePanelType.Bag:
                return "title_bag";
            case GamePanelType.Cave://洞窟
                return "title_cave";
            case GamePanelType.Equip://裝備欄
                return "title_equip";
            case GamePanelType.Event://活動
            case GamePanelType.SignIn://簽到
            case GamePanelType.FirstPurchase:
            case GamePanelType.EventIAP://活動專屬-商店
            case GamePanelType.EventStage://活動專屬-關卡
            case GamePanelType.EventPvp://活動專屬-對人
            case GamePanelType.EventBoss://活動專屬-對王
                return "title_event";
            case GamePanelType.FieldExploration://探索
            case GamePanelType.ExploreChoiceDifficulty://探索
                return "title_explore";
            case GamePanelType.Forging://強化欄
                return "title_strengthen";
            case GamePanelType.GachaInfo://扭蛋中心
                return "title_gacha";
            case GamePanelType.Guardian://護衛隻
                return "title_guardian";
            case GamePanelType.Guild://公會
                return "title_guild";
            case GamePanelType.IAP://商店
                return "title_purchase";
            case GamePanelType.SPStage://挑戰
            case GamePanelType.Improve://技能升級
                return "title_challenge";
            case GamePanelType.Leaderboard://排行榜
                return "title_setting";
            case GamePanelType.Mail://信件
                return "title_friend";
            case GamePanelType.Mission://任務
                return "title_mission";
            case GamePanelType.Party://隊伍
                return "title_team";
            case GamePanelType.PartyUnitInfo://隊伍角色編輯
            case GamePanelType.PartyUnitSelect://角色選擇
                return "title_member";
            case GamePanelType.PracticeMenu://特訓
            case GamePanelType.Practice://特訓
                return "title_practice";
            case GamePanelType.Shop://道具商店
                return "title_shop";
            case GamePanelType.Soul://靈裝欄
                return "title_soul_elc";
            case GamePanelType.SoulWeapon://靈武欄
                return "title_soul_weapon";
            case GamePanelType.Stage:
                return type == 1 ? "title_story_easy" : "title_story_normal";
            case GamePanelType.TravelShop: return "title_travel_shop";
            case GamePanelType.CharStage: return "title_charstory";
            default:
                return "title_abyss";
        }
    }

    /// <summary>
    /// The texture loads into the raw image and becomes visible only in the completion callback,
    /// which sets alpha to 1 and resizes the image to the texture's native size.
    /// </summary>
    void SetTitle(string _textureName){
	    MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadUI(_textureName, title_RawImage, ()=> 
        {
            Utility.SetAlpha(title_RawImage.transform, 1f);
            title_RawImage.SetNativeSize();
        });
    }

    /// <summary>
    /// Titles always go through the raw image, and the sprite image is hidden. In and OnUpdated
    /// call this with the default type, so Stage shows the easy title unless another value is
    /// passed.
    /// </summary>
    public void CheckTitleWrod(int type = 1){
        SetTitle(GetTitleName(type));
        title_Image.gameObject.SetActive(false);
    }
    #endregion
}
