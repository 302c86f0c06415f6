using System.Collections;
using System.Collections.Generic;
using ENUM;
using ElneRo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MasterClass;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Shows today's banners one at a time; each can be ticked to hide it for the rest of the day, and
/// the choices are saved once the last banner is dismissed.
/// </summary>
public class Popup_BigBanner : GamePanel
{
    public GameObject showNextBannerBtnObj;
    public Text showNextBannerText;
    public Image loadingImage;
    public Text loadingText;
    public GameObject skipShowThisBannerTodayBtnObj;
    public Text skipShowThisBannerTodayText;
    public Image tickImage;
    public Image bannerImage;

    private int bannerIndex;
    private bool skipShowThisBannerToday;
    private List<string> bannerIdList = new List<string>();
    private List<string> skipBannerIdList = new List<string>();
    private bool isSkiping;
    /// <summary>
    /// True while a banner is downloading; clicks are ignored until the download callback clears
    /// it.
    /// </summary>
    private bool lockBtn;
    private int dotCount;

    void Awake()
    {
        RegisterBtnEvent();
        SetUILocalizationLabel();
    }

    public override void In()
    {
        // Reset clears bannerIdList before it is replaced, so the list is always refetched from
        // DataManager on open.
        Reset();
        bannerIdList = MonoBehaviourSingleton<DataManager>.Instance.GetTodayNeedToShowbigBannerIdList();
        SetShowNextBannerText();
        DownloadAndShowBanner();
        base.In();
    }

    void Update()
    {
        if (loadingImage.gameObject.activeSelf)
        {
            // Spins 5 degrees per frame, so the speed depends on frame rate.
            loadingImage.transform.Rotate(new Vector3(0, 0, -1), 5);
        }
    }

    protected override void OnOut()
    {
        MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<GameLobby_Main>(ENUM.GamePanelType.GameLobby, PanelType.Main).CheckNextPopupQueue();
        // Cleared on close so a later open starts without a pending skip.
        this.isSkiping = false;
    }

    void Reset()
    {
        dotCount = 0;
        bannerIndex = 0;
        bannerIdList.Clear();
        skipBannerIdList.Clear();
        skipShowThisBannerToday = false;
        tickImage.gameObject.SetActive(false);
        loadingImage.gameObject.SetActive(false);
        loadingText.gameObject.SetActive(false);
        bannerImage.sprite = null;
    }

    void SetUILocalizationLabel()
    {
        skipShowThisBannerTodayText.text = Localization.GetString("003000002");
    }

    void RegisterBtnEvent()
    {
        EventListener.Get(showNextBannerBtnObj).onClick = OnClickFunction;
        EventListener.Get(skipShowThisBannerTodayBtnObj).onClick = OnClickFunction;
    }

    void OnClickFunction(GameObject go)
    {
        // Also blocks the skip button, so a banner can only be ticked after it has finished
        // loading.
        if (lockBtn) return;

        if (go == showNextBannerBtnObj)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Close);
            CheckSaveSkipBanners();
            SetShowNextBannerText();
            DownloadAndShowBanner();
            this.isSkiping = false;
        }
        else if (go == skipShowThisBannerTodayBtnObj)
        {
            // Ticks the current banner and then advances straight to the next one through the
            // next-button path.
            skipShowThisBannerToday = !skipShowThisBannerToday;
            tickImage.gameObject.SetActive(skipShowThisBannerToday);
            this.isSkiping = true;
            OnClickFunction(showNextBannerBtnObj);
        }
    }

    void SetShowNextBannerText()
    {
        // The last banner gets a different button label because the next click closes the popup.
        if (bannerIndex < bannerIdList.Count - 1)
        {
            showNextBannerText.text = Localization.GetString("003000003");
        }
        else
        {
            showNextBannerText.text = Localization.GetString("005000037");
        }
    }

    /// <summary>
    /// Runs before DownloadAndShowBanner, when bannerIndex already points one past the banner on
    /// screen.
    /// </summary>
    void CheckSaveSkipBanners()
    {
        if (skipShowThisBannerToday)
        {
            // bannerIndex - 1 is the banner currently shown, since DownloadAndShowBanner
            // increments after starting it. With 3 banners, showing the first means bannerIndex is
            // 1.
            skipBannerIdList.Add(bannerIdList[bannerIndex - 1]);
        }

        // Saves only after the last banner was shown and only if any was ticked; closing earlier
        // saves nothing.
        if (bannerIndex >= bannerIdList.Count && skipBannerIdList.Count > 0)
        {
            string savedBannerIdList = string.Empty;
            // Existing ids are split and rejoined, so the saved text is rebuilt as a
            // comma-separated list before new ids are appended.
            if (ObscuredPrefs.HasKey(CONST.Player_Perfs_Key_BigBannerIds + CONST.Player_Uid))
            {
                string[] idList = ObscuredPrefs.GetString(CONST.Player_Perfs_Key_BigBannerIds + CONST.Player_Uid).Split(',');
                for (int i = 0; i < idList.Length; i++)
                {
                    savedBannerIdList += (i == 0 ? idList[i] : "," + idList[i]);
                }
            }

            // Stores the date as yyyyMMdd, so only the same day matches it.
            ObscuredPrefs.SetInt(CONST.Player_Perfs_Key_SkipBigBanner + CONST.Player_Uid, int.Parse(System.DateTime.Now.ToString("yyyyMMdd")));
            List<string> todayNeedToShowbigBannerIdList = MonoBehaviourSingleton<DataManager>.Instance.GetTodayNeedToShowbigBannerIdList();
            for (int i = 0; i < skipBannerIdList.Count; i++)
            {
                // The first id gets no leading comma, so empty storage yields "a,b" and not
                // ",a,b".
                savedBannerIdList += savedBannerIdList == string.Empty ? skipBannerIdList[i] : "," + skipBannerIdList[i];
                if (todayNeedToShowbigBannerIdList.Contains(skipBannerIdList[i]))
                {
                    todayNeedToShowbigBannerIdList.Remove(skipBannerIdList[i]);
                }
            }

            // Updates the in-memory list as well, so skipped banners stay hidden without reloading
            // prefs.
            MonoBehaviourSingleton<DataManager>.Instance.SetTodayNeedToShowbigBannerIdList(todayNeedToShowbigBannerIdList);
            ObscuredPrefs.SetString(CONST.Player_Perfs_Key_BigBannerIds + CONST.Player_Uid, savedBannerIdList);
        }
    }

    void DownloadAndShowBanner()
    {
        // Each call shows the banner at bannerIndex and advances; once the index passes the end
        // the popup closes.
        if (bannerIndex < bannerIdList.Count)
        {
            lockBtn = true;

            // The tick resets for every new banner, so a skip choice applies only to the banner it
            // was made on.
            skipShowThisBannerToday = false;
            tickImage.gameObject.SetActive(skipShowThisBannerToday);
            loadingImage.gameObject.SetActive(true);
            loadingText.gameObject.SetActive(true);
            bannerImage.color = Color.black;
            bannerImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite("common_bg_textframe");
            StartCoroutine(DotAnimation());

            UnityAction finishCallback = () =>
            {
                lockBtn = false;
                loadingImage.gameObject.SetActive(false);
                loadingText.gameObject.SetActive(false);
                bannerImage.color = Color.white;
            };

            MonoBehaviourSingleton<DownloadManager>.Instance.DownloadPictureAsSpriteFromUrl(MonoBehaviourSingleton<DataManager>.Instance.GetBigBannerData().banner_data[bannerIdList[bannerIndex]].url, bannerImage, finishCallback);
            // Incremented right after the download starts, not when it finishes.
            bannerIndex++;
        }
        else
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.BigBanner);
        }

        // Releases the previous banner's sprite now that the image points elsewhere.
        Resources.UnloadUnusedAssets();
    }

    IEnumerator DotAnimation()
    {
        string dot = string.Empty;
        string headText = Localization.GetString("016000001");

        // Cycles 1, 2, 3, 1... dots: starting at 0, it gives 1, then 2, then 3, then 3 % 3 + 1 =
        // 1.
        dotCount = (dotCount % 3) + 1;
        for (int i = 0; i < dotCount; i++)
        {
            dot += ".";
        }

        loadingText.text = headText + dot;
        yield return new WaitForSeconds(0.5f);
        // Restarts itself every 0.5 s until the loading text is hidden by the download callback.
        if (loadingText.gameObject.activeSelf)
        {
            StartCoroutine(DotAnimation());
        }
    }

}
