/*
 * A popup that converts universal fragments into the current character's own fragments, either one
 * at a time or up to ten at once. In reads the character id from the forging panel, finds that
 * character's fragment item and the fragment cost of the next star level, and then draws both
 * balances. ChangePiece updates the balances locally, redraws, and sends the conversion request.
 * The server callback reverses the change if the request fails. Closing refreshes the forging
 * panel's fragment display before the popup closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

public class Popup_UniversalFragment : GamePanel
{
    private Forging_Main main;

    public Animation pop_animation;

    public Image universalFragment_image;

    public Image charFragment_image;

    public Image amountBar_image;

    public Text amount_text;

    public Text universalFragment_text;

    public Text charFragment_text;

    public Text universalBtn_text;

    public GameObject close_btn;

    public GameObject change1_btn;

    public GameObject change10_btn;

    private int frag_cost;
    private int charFragment_amount;
    private int universalFragment_amount;
    private string charFragment_name;
    private readonly string universalFragment_name = "universal";

    private void Start()
    {
        EventListener.Get(close_btn).onClick += OnClickFunction;
        EventListener.Get(change1_btn).onClick += OnClickFunction;
        EventListener.Get(change10_btn).onClick += OnClickFunction;
    }

    public override void In ()
    {
        if (main == null)
        {
            main = PanelManager.Instance.GetPanelScript<Forging_Main>(ENUM.GamePanelType.Forging, ENUM.PanelType.Main);
        }

        // char_id is shared with the forging panel. It selects both the fragment item name and the
        // unit whose star level sets the cost.
        charFragment_name = main.master_Character[main.char_id.ToString()].frag;
        // The cost is for the next star: a unit at star_lv 3 looks up rarity key "4".
        frag_cost = main.master_CharRarity[(GameAPI.Instance.GetPlayer_Unit().unit_data[main.char_id].star_lv + 1).ToString()].frag_cost;

        charFragment_amount = DataManager.Instance.GetPlayerItem(charFragment_name);
        universalFragment_amount = DataManager.Instance.GetPlayerItem(universalFragment_name);

        SetInfo();

        base.In();
    }

    void SetInfo ()
    {
        universalFragment_image.sprite = SpriteManager.Instance.LoadSprite("img_" + universalFragment_name);
        charFragment_image.sprite = SpriteManager.Instance.LoadSprite("img_" + charFragment_name);

        amount_text.text = charFragment_amount.ToString() + "/" + frag_cost.ToString();

        // The button label shows the capped batch size. For example, 7 owned gives 7, and 23 owned
        // gives 10.
        int can_count = (universalFragment_amount >= 10) ? 10 : universalFragment_amount;

        universalBtn_text.text = string.Format("轉化{0}次", can_count);
        universalFragment_text.text = string.Format("{0:00}", universalFragment_amount);
        charFragment_text.text = string.Format("{0:00}", charFragment_amount);

        // The bar fills by owned/cost. For example, 30 of 60 gives 0.5. Unity clamps fillAmount to
        // 0..1, so a surplus shows a full bar.
        if (charFragment_amount == 0)
        {
            amountBar_image.fillAmount = 0;
        }
        else
        {
            amountBar_image.fillAmount = (float)charFragment_amount / (float)frag_cost;
        }

    }

    void ChangePiece(int count)
    {
        // Only an empty balance is rejected here. The ten-button already caps count at the
        // balance, and the one-button needs at least 1.
        if (universalFragment_amount <= 0)
        {
            PanelManager.Instance.ShowToastMessage(Localization.GetString("030000036"), 1.5f);
            return;
        }

        // Local balances are changed before the server call, so the UI updates at once.
        // OnPlayerUniversalFragment reverses them on failure.
        GameAPI.Instance.GetPlayer_Item().item_data[universalFragment_name] -= count;
        GameAPI.Instance.GetPlayer_Item().item_data[charFragment_name] += count;

        universalFragment_amount = GameAPI.Instance.GetPlayer_Item().item_data[universalFragment_name];
        charFragment_amount = GameAPI.Instance.GetPlayer_Item().item_data[charFragment_name];

        SetInfo();

        // The request maps the character id, not the fragment name, to the number of conversions.
        Dictionary<string, int> convert = new Dictionary<string, int>();
        convert.Add(main.char_id.ToString(), count);

        // count is passed as userData so the callback knows exactly how much to roll back.
        GameAPI.Instance.Player_Universal_Fragment(convert, OnPlayerUniversalFragment, true, count);
    }

    void OnClickFunction (GameObject btn)
    {
        if (!pop_animation.enabled)
            pop_animation.enabled = true;

        string _SE_Type = (btn == close_btn) ? CONST.SE_Close : CONST.SE_Common;
        AudioManager.Instance.PlayEffect(_SE_Type);

        if (btn == change1_btn)
        {
            ChangePiece(1);
        }
        else if (btn == change10_btn)
        {
            // Uses the same cap as the button label, so the batch never exceeds the universal
            // balance.
            int can_count = (universalFragment_amount >= 10) ? 10 : universalFragment_amount;
            ChangePiece(can_count);
        }
        else if (btn == close_btn)
        {
            // Refreshes the star-up view with the converted balances before closing.
            main.charStarUp.SetFragmentInfo();
            GamePanelManager.Instance.ClosePopup(ENUM.PopPanelType.UniversalFragment);
        }
    }

    private void OnPlayerUniversalFragment (bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            return;
        }
        // Reverses exactly the amount that ChangePiece applied, then redraws from the restored
        // item data.
        int count = (int)userData;
        GameAPI.Instance.GetPlayer_Item().item_data[universalFragment_name] += count;
        GameAPI.Instance.GetPlayer_Item().item_data[charFragment_name] -= count;

        universalFragment_amount = GameAPI.Instance.GetPlayer_Item().item_data[universalFragment_name];
        charFragment_amount = GameAPI.Instance.GetPlayer_Item().item_data[charFragment_name];

        SetInfo();
    }
}
