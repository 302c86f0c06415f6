/*
 * Shows the bonuses for star levels past five as five horizontally scrolling pages, each with ten
 * status rows and a dot indicator. SetUI builds the pages and dots through IOne_Slot. It fills
 * each row from the unit's rarity skill list and opens on the page matching the unit's current
 * star count. CheckScrollPos moves one page per call with a DOTween sequence and uses isDraging to
 * ignore input while a move is running. UpdateUI moves the lit dot from nowPage to tempPage.
 * startStarLv is a running counter that only Reset restores, so SetUI continues numbering from the
 * last value if called again without Reset.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ElneRo;
using DG.Tweening;

public class SixStarInfoView : MonoBehaviour
{
    public GameObject page_oneSlot;
    public GameObject point_oneSlot;
    public GameObject left_btn;
    public GameObject right_btn;
    public GameObject close_btn;

    private IOne_Slot pageOneSlot_class;
    private IOne_Slot pointOneSlot_class;

    public ScrollRect status_scroll;
    public RectTransform scrollContent_trans;
    public Text title_text;

    public bool isDraging;

    private int nowPage;
    private int tempPage;
    /// <summary>
    /// Skill key of the next row to fill. It rises by one per row across all pages, so the 50 rows
    /// use keys 6 to 55.
    /// </summary>
    private int startStarLv = 6;
    private int nowStarLv;

    private readonly string pointLightON = "point_icon1";
    private readonly string pointLightOFF = "point_icon2";
    /// <summary>
    /// Width of one page in content units. Page n sits at x = -n × 706.
    /// </summary>
    private readonly float pageWidth = 706f;

    private Dictionary<string, MasterClass.Char_Rarity_Skill_Data.Star_Level_List_Data> char_rarity_skill_list = new Dictionary<string, MasterClass.Char_Rarity_Skill_Data.Star_Level_List_Data>();

    public void SetUI (string unit_id, int _starLv)
    {
        pageOneSlot_class = new IOne_Slot("PAGE_ITEM_TAG", page_oneSlot);
        pointOneSlot_class = new IOne_Slot("PAGEPOINT_ITEM_TAG", point_oneSlot);

        char_rarity_skill_list = DataManager.Instance.GetCharRaritySkillList(unit_id);
        int starOffset = (_starLv >= 5) ? 5 : 0;
        nowStarLv = DataManager.Instance.GetUnitStarCount(_starLv) + starOffset;

        for (int page = 0; page < 5; ++page)
        {
            pageOneSlot_class.OnCreate(true, () =>
            {
                pageOneSlot_class.GetOneSlotGameObject(page).name = page.ToString();
            });

            GameObject page_go = pageOneSlot_class.GetOneSlotGameObject(page);

            for (int StatusIndex = 1; StatusIndex < 10 + 1; StatusIndex++)
            {
                // Rows 1 to 9 are labelled with the page's star and their index, and row 10 rolls
                // over to the next star with 0. For example, page 0 gives 5-1 … 5-9, then 6-0.
                int tenPlus = StatusIndex == 10 ? 0 : StatusIndex;
                int star = StatusIndex == 10 ? 5 + (page + 1) : 5 + page;

                // Child objects are named StatusOneSlot_0 to StatusOneSlot_9.
                string stringIndex = (StatusIndex - 1).ToString();
                // A row is lit when its skill key is at or below the unit's level. For example,
                // _starLv 8 lights keys 6, 7 and 8.
                string lightColor = startStarLv <= _starLv ? "65f1ff" : "b4b4b4";
                string lightStatus = startStarLv <= _starLv ? "vip_icon_important" : "vip_icon_important0";

                Utility.GetComponent<Image>(page_go, "StatusOneSlot_" + stringIndex + "/Icon_Image").sprite = SpriteManager.Instance.LoadSprite(lightStatus);
                // GetValue indexes the skill list directly, so a missing key for any of the 50
                // rows throws.
                Utility.GetComponent<Text>(page_go, "StatusOneSlot_" + stringIndex + "/Status_Text").text = Localization.GetString("036000162", star, tenPlus) + GetValue(startStarLv);
                Utility.GetComponent<Text>(page_go, "StatusOneSlot_" + stringIndex + "/Status_Text").color = Utility.HexToColor(lightColor);

                startStarLv++;
            }

            pointOneSlot_class.OnCreate(true, () =>
            {
                // The page whose number (page + 1) equals the unit's star count gets the lit dot
                // and becomes the starting page. If no page matches, nowPage keeps its earlier
                // value.
                string pointLight = page + 1 == DataManager.Instance.GetUnitStarCount(_starLv) ? pointLightON : pointLightOFF;

                if (page + 1 == DataManager.Instance.GetUnitStarCount(_starLv))
                {
                    nowPage = page;
                    tempPage = page;
                }

                pointOneSlot_class.GetOneSlotComponent<Image>(page).sprite = SpriteManager.Instance.LoadSprite(pointLight);
            });
        }

        status_scroll.horizontalNormalizedPosition = 0f;
        // Places the content on the starting page. For example, page 2 gives x = -1412.
        scrollContent_trans.anchoredPosition = new Vector3(-nowPage * pageWidth, 0, 0);

        UpdateUI(nowPage);
    }

    public void UpdateUI (int _targetPage)
    {
        // Page 0 is titled 5 and page 4 is titled 9.
        int displayLv = _targetPage + 5;

        title_text.text = Localization.GetString("036000161", displayLv);

        // The old dot is turned off before the new one is lit, so when both indexes are equal, as
        // in SetUI, the dot stays lit.
        pointOneSlot_class.GetOneSlotComponent<Image>(nowPage).sprite = SpriteManager.Instance.LoadSprite(pointLightOFF);
        pointOneSlot_class.GetOneSlotComponent<Image>(tempPage).sprite = SpriteManager.Instance.LoadSprite(pointLightON);

        nowPage = tempPage;
    }

    public string GetValue (int _starLv)
    {
        string value_type = DataManager.Instance.GetValueTypeString(char_rarity_skill_list[_starLv.ToString()].rarity_skill_type);

        string value = DataManager.Instance.GetValueString(char_rarity_skill_list[_starLv.ToString()].rarity_skill_type, char_rarity_skill_list[_starLv.ToString()].rarity_skill_value, false);

        return value_type + "+" + value;
    }

    //===================< Slide >
    public void CheckScrollPos (int _dir)
    {
        // A negative _dir advances to the next page by shifting content left by one width. Any
        // other value goes back one page. Movement stays within pages 0 to 4.
        int targetPosition = 0;

        if (!isDraging)
        {
            if (_dir < 0)
            {
                if (nowPage < 4)
                {
                    targetPosition = (int)(scrollContent_trans.anchoredPosition.x - pageWidth);
                    nowStarLv += 1;
                    tempPage = nowPage + 1;
                    // The dot and title update before the animation starts, and nowPage already
                    // points at the new page.
                    UpdateUI(tempPage);
                    ScrollMove(targetPosition);
                }
            }
            else
            {
                if (nowPage > 0)
                {
                    targetPosition = (int)(scrollContent_trans.anchoredPosition.x + pageWidth);
                    nowStarLv -= 1;
                    tempPage = nowPage - 1;
                    UpdateUI(tempPage);
                    ScrollMove(targetPosition);
                }
            }
        }
    }

    private void ScrollMove (float _endValue)
    {
        // The first callback sets isDraging so clicks during the 0.5 s move are ignored. The last
        // callback snaps anchoredPosition to the exact target and clears the flag.
        Sequence scrollSequence = DOTween.Sequence();

        scrollSequence.PrependCallback(() =>
        {
            isDraging = true;
        })
        .Append(scrollContent_trans.DOLocalMoveX(_endValue, 0.5f))
        .AppendCallback(() =>
        {
            scrollContent_trans.anchoredPosition = new Vector3(_endValue, 0, 0);
            isDraging = false;
        });
    }

    public void Reset ()
    {
        startStarLv = 6;
        nowPage = 0;
        tempPage = 0;
        // The slot containers are destroyed and cleared here. SetUI builds new ones on its next
        // call.
        pageOneSlot_class.OnDestroy();
        pointOneSlot_class.OnDestroy();
        pageOneSlot_class = null;
        pointOneSlot_class = null;
    }
}
