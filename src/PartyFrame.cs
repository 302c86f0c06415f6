/*
 * Drives one character card in the party and unit-select lists. SetFromPanel and SetUnitInfo fill
 * the card from player and master data, choosing an owned-card layout or a fragment-progress
 * layout. Textures are loaded by SetUnitTexture only when the card becomes visible, and Update
 * frees them after three seconds off screen. A click opens the info panel or the inline detail
 * frame, places the unit into the current party slot, or requests a fragment merge. A successful
 * merge plays LockOnShow, which sets the select panel's isShowing flag that OnClicked checks
 * before acting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using APIClass;
using ENUM;

using DG.Tweening;

using MasterClass;

using ElneRo;


public class PartyFrame : MonoBehaviourExtend , IReset
{
    public RawImage character_Texture;

    public GameObject uncollected_Obj;
    public GameObject character_Obj;
    public GameObject noCharacter_Obj;

    public GameObject starUp1_obj;
    public GameObject starUp2_obj;
    public GameObject starUp3_obj;
    public GameObject starUp4_obj;
    public GameObject starUp5_obj;

    public GameObject use_Obj;
    public GameObject unused_Obj;
    public Text fragmentTipText;

    public Image grade_Image;
    public Image fragBar_Image;
    public Image frame_Image;
    public Image crewStamp_Image;

    /// <summary>
    /// Local position the character texture is put back to before each load.
    /// </summary>
    Vector2 defualtPosi = new Vector2(-60, -105);

    /// <summary>
    /// Panel that opened this list. It decides whether an owned card opens the info panel and
    /// whether the unused marker may show.
    /// </summary>
    ENUM.GamePanelType fromPanel;

    /// <summary>
    /// Party slot index that use_Obj writes into; OnClicked can move it to the first empty slot.
    /// </summary>
    int select_index;

    /// <summary>
    /// Emptied by SetEmpty; OnBecameVisible only loads textures when this passes StringCheck.
    /// </summary>
    string m_ID;
    public string CharacterID
    {
        get
        {
            return m_ID;
        }
    }

    public Text name_Text;

    public StarControl mStarControl;
    public StarControl mQualityControl;

    public ShaderColorControl colorControl;
    public Text level_Text;
    public RawImage characterName_Texture;

    public GameObject powerRect_Obj;

    public GameObject gotPage_Obj;
    public GameObject collectPage_Obj;

    public Image charBg_Image;

    public GameObject lock_Obj;
    public Image lockWord_Image;

    public GameObject particle_obj;

    public GameObject charDetail_Btn;

    public GameObject redPoint_Obj;

    Dictionary<string, Quality_Disp_Data> master_qualityDisp;

    /// <summary>
    /// Mirrors the isCollect argument of SetUnitInfo and picks the tint applied once the character
    /// texture finishes loading.
    /// </summary>
    bool isInCollectTab;

    #region 收集頁面控制項
    public Image whiteBack_Image;
    public Image white_Image;
    public Image yellow_Image;
    public ParticleSystem explosion_Particle;
    #endregion

    void Start()
    {
        Utility.GetComponent<Text>(use_Obj, "Btn_Text").text = Localization.GetString("026000046");
        // charDetail_Btn takes clicks through EventListenerScroll but drags through EventListener,
        // so dragging it can close the detail frame.
        EventListener.Get(use_Obj).onClick = OnClicked;
        EventListenerScroll.Get(charDetail_Btn).onClick = OnClicked;
        EventListener.Get(lock_Obj).onClick = OnClicked;
        EventListener.Get(charDetail_Btn).onDrag = OnDrag;
    }

    public new void Reset()
    {
        CleanUnitTexture();
        colorControl.Reset();
        whiteBack_Image.gameObject.SetActive(false);
    }

    #region 角色圖片loading優化
    /// <summary>
    /// Set while the card is off screen; Update then counts up to cleanTime before freeing
    /// textures.
    /// </summary>
    bool startCountInvisible = false;

    const float cleanTime = 3.0f;
    float countTime;

    /// <summary>
    /// True once textures were requested for m_ID. It is cleared when the id changes or the
    /// textures are cleaned, so the next OnBecameVisible reloads them.
    /// </summary>
    bool isAlreadySet;

    void Update()
    {
        if (startCountInvisible)
        {
            countTime += Time.deltaTime;

            // CleanUnitTexture clears startCountInvisible, so the cleanup runs once per off-screen
            // period; countTime itself is reset in OnBecameVisible.
            if (countTime >= cleanTime)
            {
                CleanUnitTexture();
            }
        }
    }
    #endregion

    public void SetFromPanel(ENUM.GamePanelType type, int index)
    {
        select_index = index;
        fromPanel = type;
    }

    public void SetEmpty()
    {
        noCharacter_Obj.SetActive(true);
        redPoint_Obj.SetActive(false);
        character_Obj.SetActive(false);
        m_ID = string.Empty;
    }

    public void SetUnitInfo(string id, bool isCollect, bool redpoint=false)
    {
        fragmentTipText.text = Localization.GetString("016000154");
        master_qualityDisp = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Quality_Disp_Data>>(MasterData.quality_disp_data);

        isInCollectTab = isCollect;

        // A new id invalidates the loaded textures, while the same id keeps them, so refreshing
        // data for the same unit does not reload images.
        if (id != m_ID)
        {
            m_ID = id;

            isAlreadySet = false;
        }
        // The quality tag is only looked up for units in the player's unit data; for other units
        // name_Text keeps whatever it held.
        if(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data.ContainsKey(id))
        { 
            string name_str = Localization.GetString(MonoBehaviourSingleton<DataManager>.Instance.GetCharacterData(id).name.ToString());
            string tag = master_qualityDisp[MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[id].quality_lv.ToString()].quality_tag;
            name_Text.text = name_str + (tag.StringCheck() ? tag : string.Empty);
        }

        bool got = MonoBehaviourSingleton<DataManager>.Instance.HasCharacter(id);

        redPoint_Obj.SetActive(redpoint);
        uncollected_Obj.SetActive(!got);
        character_Obj.SetActive(true);
        noCharacter_Obj.SetActive(false);
        // The layout follows isCollect, not got: uncollected_Obj reflects actual ownership, while
        // the page objects reflect the tab.
        gotPage_Obj.SetActive(isCollect);
        collectPage_Obj.SetActive(!isCollect);

        if(isCollect)
        { 
            // This branch indexes unit_data[id] and calls GetUnitData directly, so isCollect must
            // only be true for owned units.
            name_Text.color = CONST.characterQualityDic[(CharacterQuality)master_qualityDisp[MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[id].quality_lv.ToString()].equip_frame];

            var unit = MonoBehaviourSingleton<DataManager>.Instance.GetUnitData(m_ID);
            mStarControl.SetAmount(unit.star_lv);

            level_Text.text = "Lv." + unit.lv;

            lock_Obj.SetActive(false);

            SetCollectedInfo();
        }
        else
        { 
            mStarControl.SetAmount(0);

            level_Text.text = string.Empty;

            lock_Obj.SetActive(true);

            SetUncollectedInfo();
        }
    }

    public void SetUnitTexture(string id)
    {
        // The portrait stays hidden and fully transparent until the load callback sets its tint.
        character_Texture.gameObject.SetActive(false);

        character_Texture.color = new Color(0f, 0f, 0f, 0f);
        character_Texture.transform.localPosition = defualtPosi;

        characterName_Texture.gameObject.SetActive(false);
        grade_Image.gameObject.SetActive(true);

        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacter(id, character_Texture, () =>
        {
            // Same tint rule as SetUncollectedInfo, applied again because the load finishes later.
            // When fragments reach frag_replace, for example 50 of 50, the name is opaque and the
            // portrait is gray with 178/255 alpha. Below that, for example 30 of 50, the name is
            // half transparent and the portrait alpha is 200/255.
            if(!isInCollectTab)
            { 
                int fragment = MonoBehaviourSingleton<DataManager>.Instance.GetCharacterFrag(m_ID);
                int maxFragment = MonoBehaviourSingleton<DataManager>.Instance.GetCharacterData(m_ID).frag_replace;

                if (fragment >= maxFragment)
                {
                    characterName_Texture.color = new Color(1f, 1f, 1f, 1f);
                    character_Texture.color = new Color(80f / 255f, 80f / 255f, 80f / 255f, 178f / 255f);
                }
                else
                {
                    characterName_Texture.color = new Color(1f, 1f, 1f, 0.5f);
                    character_Texture.color = new Color(80f / 255f, 80f / 255f, 80f / 255f, 200f / 255f);
                }
            }
            else
            {
                character_Texture.color = Color.white;
            }
        });

        MonoBehaviourSingleton<GameManager>.Instance.SetCharTexture(ENUM.CharDisplayType.narrow, id, character_Texture);

        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacterName(id, characterName_Texture, () =>
            {
                characterName_Texture.SetNativeSize();
                characterName_Texture.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
            });

        // Set as soon as the loads are requested rather than when they finish, so repeated
        // visibility events do not start duplicate loads.
        isAlreadySet = true;
    }

    public void CleanUnitTexture()
    {
        character_Texture.gameObject.SetActive(false);
        characterName_Texture.gameObject.SetActive(false);
        grade_Image.gameObject.SetActive(false);
        characterName_Texture.texture = null;
        // Drops both texture references and stops the off-screen countdown, so Update does not
        // clean again.
        character_Texture.texture = null;

        startCountInvisible = false;

        isAlreadySet = false;
    }

    private void SetTalent(string mid)
    {
        grade_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetTalentImage(mid);

        // Gradient colors come from the quality's equip_frame entry: element 1 is the top color
        // and element 0 the bottom.
        charBg_Image.gameObject.GetComponent<TextGradient>().topColor = CONST.characterQualityGradientDic[(CharacterQuality)master_qualityDisp[MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[mid].quality_lv.ToString()].equip_frame][1];
        charBg_Image.gameObject.GetComponent<TextGradient>().bottomColor = CONST.characterQualityGradientDic[(CharacterQuality)master_qualityDisp[MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[mid].quality_lv.ToString()].equip_frame][0];
    }

    public void UpdataPower(bool red)
    {
        // Needs m_ID in the player's unit data. It refreshes only the power value and the red
        // point, without rebuilding the card.
        MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(powerRect_Obj, Localization.GetString("036000033"), MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[m_ID].power.ToString());

        redPoint_Obj.SetActive(red);
    }

    private void SetCollectedInfo()
    {
        MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(powerRect_Obj, Localization.GetString("036000033"), MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[m_ID].power.ToString());

        // Membership is checked against the party currently in use.
        bool isInParty = MonoBehaviourSingleton<DataManager>.Instance.IsCharacterInParty(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().use_party.ToString(), m_ID);
        SetTalent(m_ID);

        charBg_Image.sprite = null;

        characterName_Texture.color = Color.white;
        character_Texture.color = Color.white;

        // Star level 6 and above uses the higher frame and shows the star-up markers.
        var frameSprite = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[m_ID].star_lv > 5 ? "common_chr_frame03" : "common_chr_frame02";
        frame_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(frameSprite);

        if(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[m_ID].star_lv >= 6)
        {
            // Markers fill in order up to count; for example, count 3 shows the first three and
            // hides the last two.
            int count = MonoBehaviourSingleton<DataManager>.Instance.GetUnitStarCount(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[m_ID].star_lv);

            starUp1_obj.SetActive(count >= 1);
            starUp2_obj.SetActive(count >= 2);
            starUp3_obj.SetActive(count >= 3);
            starUp4_obj.SetActive(count >= 4);
            starUp5_obj.SetActive(count >= 5);
        }
        else
        {
            starUp1_obj.SetActive(false);
            starUp2_obj.SetActive(false);
            starUp3_obj.SetActive(false);
            starUp4_obj.SetActive(false);
            starUp5_obj.SetActive(false);
        }

        // The unused marker appears only when the list came from the Party panel and this unit is
        // not in the current party.
        if (fromPanel == ENUM.GamePanelType.Party)
        {
            if (isInParty)
            {
                unused_Obj.SetActive(false);
            }
            else
            {
                unused_Obj.SetActive(true);
            }
        }
        else
        {
            unused_Obj.SetActive(false);
        }

        crewStamp_Image.gameObject.SetActive(isInParty);
    }

    private void SetUncollectedInfo()
    {
        int fragment = MonoBehaviourSingleton<DataManager>.Instance.GetCharacterFrag(m_ID);
        int maxFragment = MonoBehaviourSingleton<DataManager>.Instance.GetCharacterData(m_ID).frag_replace;

        crewStamp_Image.gameObject.SetActive(false);

        Utility.GetComponent<Text>(uncollected_Obj, "FragmentBar/Amount_Text").text = fragment + "/" + maxFragment;

        // Fill is fragment divided by frag_replace, so 30 of 50 gives 0.6; with no fragments it
        // stays 0.
        fragBar_Image.fillAmount = fragment > 0 ? (float)fragment / (float)maxFragment : 0f;

        unused_Obj.SetActive(false);

        grade_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetTalentImage(m_ID);

        // Enough fragments switches the card to the ready-to-unlock look: unlock background, white
        // gradient, particles and unlock icon. Otherwise it shows the dim locked look with the
        // lock icon.
        if (fragment >= maxFragment)
        {
            characterName_Texture.color = new Color(1f, 1f, 1f, 1f);
            character_Texture.color = new Color(80f / 255f, 80f / 255f, 80f / 255f, 178f / 255f);

            charBg_Image.color = Color.white;
            charBg_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite("member_chr_unlock_bottom");
            charBg_Image.gameObject.GetComponent<TextGradient>().topColor = new Color(1f, 1f, 1f);
            charBg_Image.gameObject.GetComponent<TextGradient>().bottomColor = new Color(1f, 1f, 1f);

            particle_obj.SetActive(true);

            lockWord_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite("member_chr_unlock");
        }
        else
        {
            characterName_Texture.color = new Color(1f, 1f, 1f, 0.5f);
            character_Texture.color = new Color(80f / 255f, 80f / 255f, 80f / 255f, 200f / 255f);

            charBg_Image.color = Color.white;
            charBg_Image.sprite = null;
            charBg_Image.gameObject.GetComponent<TextGradient>().topColor = new Color(70f / 255f, 70f / 255f, 55f / 255f);
            charBg_Image.gameObject.GetComponent<TextGradient>().bottomColor = new Color(195f / 255f, 170f / 255f, 165f / 255f);
            particle_obj.SetActive(false);
            lockWord_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite("equipment_icon_lock");
        }
    }

    private void OnDrag(GameObject go, Vector2 delta)
    {
        // Dragging over the card while the detail frame is open closes it by passing an empty id.
        if (MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<PartyUnitSelect_Main>(ENUM.GamePanelType.PartyUnitSelect).isShowDetail)
        {
            MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<PartyUnitSelect_Main>(ENUM.GamePanelType.PartyUnitSelect).ShowDetailFrame(0, string.Empty);
        }
    }

    private void OnClicked(GameObject go)
    {
        // Clicks are ignored while the select panel's isShowing is set, which LockOnShow turns on
        // for the unlock animation.
        if (!MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<PartyUnitSelect_Main>(ENUM.GamePanelType.PartyUnitSelect).isShowing)
        {
            // The lock button plays no common click sound; its result is a merge or a toast.
            if (go != lock_Obj)
            {
                MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Common);
            }

            if (go == charDetail_Btn)
            {
                // gotPage_Obj is active only in the collected layout, so this separates owned
                // cards from fragment cards.
                if (gotPage_Obj.activeSelf)
                {
                    // Opened from Party, an owned card skips the inline detail frame and opens the
                    // info panel.
                    if(fromPanel == ENUM.GamePanelType.Party)
                    { 
                        MonoBehaviourSingleton<PanelManager>.Instance.SetPanelInfo(ENUM.GamePanelType.PartyUnitInfo, ENUM.PanelType.Main, m_ID);
                        MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(ENUM.GamePanelType.PartyUnitInfo, 0f);
                    }
                    else
                    {
                        bool isInParty = MonoBehaviourSingleton<DataManager>.Instance.IsCharacterInParty(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().use_party.ToString(), m_ID);
                        
                        // The detail frame is placed at this card's world x, and its use button
                        // reflects current party membership.
                        MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<PartyUnitSelect_Main>(ENUM.GamePanelType.PartyUnitSelect).ChangeUseBtnState(isInParty);
                        
                        MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<PartyUnitSelect_Main>(ENUM.GamePanelType.PartyUnitSelect).ShowDetailFrame(gameObject.transform.position.x, m_ID);
                    }
                }
                else
                {
                    int fragment = MonoBehaviourSingleton<DataManager>.Instance.GetCharacterFrag(m_ID);
                    int maxFragment = MonoBehaviourSingleton<DataManager>.Instance.GetCharacterData(m_ID).frag_replace;

                    // With enough fragments, the click requests a merge through GameAPI;
                    // OnPlayerUnitMergeFragment plays the unlock on success.
                    if (fragment >= maxFragment)
                    {
                        MonoBehaviourSingleton<GameAPI>.Instance.Player_Unit_Merge_Fragment(int.Parse(m_ID), OnPlayerUnitMergeFragment, true);
                    }
                    else
                    {
                        MonoBehaviourSingleton<PanelManager>.Instance.SetPanelInfo(ENUM.GamePanelType.PartyUnitInfo, ENUM.PanelType.Main, m_ID);
                        MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(ENUM.GamePanelType.PartyUnitInfo, 0f);
                    }
                }
            }
            else if (go == use_Obj)
            {
                int pid = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().use_party;

                // If the target slot is empty, the unit goes into the first empty slot instead:
                // slots [12, 0, 0] with select_index 2 put it in slot 1. An occupied slot is
                // overwritten.
                if(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[pid.ToString()][select_index] == 0)
                { 
                    for(int i =0;i< MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[pid.ToString()].Length; i++)
                    {
                        if(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[pid.ToString()][i] == 0)
                        {
                            select_index = i;
                            break;
                        }
                    }
                }
                // Writes the unit id into the party array returned by GetPlayer_Party, then
                // refreshes both panels and returns to Party.
                MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[pid.ToString()][select_index] = int.Parse(m_ID);

                MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<PartyUnitSelect_Main>(ENUM.GamePanelType.PartyUnitSelect).ResetCharObj();
                MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<Party_Main>(ENUM.GamePanelType.Party).SetAllInfo(m_ID, select_index);
                MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(ENUM.GamePanelType.Party, 0f);
            }
            else if(go == lock_Obj)
            {
                int fragment = MonoBehaviourSingleton<DataManager>.Instance.GetCharacterFrag(m_ID);
                int maxFragment = MonoBehaviourSingleton<DataManager>.Instance.GetCharacterData(m_ID).frag_replace;

                if (fragment >= maxFragment)
                {
                    MonoBehaviourSingleton<GameAPI>.Instance.Player_Unit_Merge_Fragment(int.Parse(m_ID), OnPlayerUnitMergeFragment, true);
                }
                else
                {
                    // Not enough fragments, so a toast is shown for 1.5 seconds.
                    MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("016000048"), 1.5f);
                }
            }
        }
    }

    private void OnPlayerUnitMergeFragment(bool isSuccess, int errorCode, object userData)
    {
        // A failed merge produces nothing from this callback.
        if (isSuccess)
        {
            LockOnShow();
        }
    }

    private void LockOnShow()
    {
        // Makes OnClicked ignore clicks on every card of the select panel.
        MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<PartyUnitSelect_Main>(ENUM.GamePanelType.PartyUnitSelect).isShowing = true;
        yellow_Image.gameObject.SetActive(true);
        whiteBack_Image.gameObject.SetActive(true);

        Sequence colorChangingSequence = DOTween.Sequence();

        // White fades to opaque over one second, and the lock and particles are hidden under it.
        // The white is then cleared instantly and the explosion plays.
        colorChangingSequence.Append(white_Image.DOColor(new UnityEngine.Color(1, 1, 1, 1), 1))
        .AppendCallback(() =>
        {
            lock_Obj.SetActive(false);
            particle_obj.SetActive(false);
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_sh_un01");
        })
        .Append(white_Image.DOColor(new UnityEngine.Color(1, 1, 1, 0), 0))
        .AppendCallback(()=> { explosion_Particle.Play(); })
        .AppendInterval(1.5f)
        .AppendCallback(() => {
            yellow_Image.gameObject.SetActive(false); 
            // After 1.5 seconds, the fragments used for the merge are deducted from local data and
            // the select panel switches this unit to the owned page.
            MonoBehaviourSingleton<DataManager>.Instance.DeductCharacterFrag(m_ID, MonoBehaviourSingleton<DataManager>.Instance.GetCharacterData(m_ID).frag_replace);
            MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<PartyUnitSelect_Main>(ENUM.GamePanelType.PartyUnitSelect).turnToGetPage(m_ID);
            whiteBack_Image.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Unity calls this when a renderer on this object becomes visible to a camera. It cancels the
    /// pending cleanup and loads textures only if they are not already set.
    /// </summary>
    private void OnBecameVisible()
    {
        startCountInvisible = false;
        countTime = 0;

        if (!isAlreadySet && m_ID.StringCheck())
        {
            SetUnitTexture(m_ID);
        }
    }

    private void OnBecameInvisible()
    {
        // Starts the countdown, so textures are freed only if the card stays off screen for
        // cleanTime seconds.
        startCountInvisible = true;
    }
}
