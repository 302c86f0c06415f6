/*
 * Drives the title screen from its intro animation through platform authentication, server
 * selection, game login, player creation and the download of changed data tables and asset
 * bundles, ending with the table-loading scene. Control moves almost entirely through callbacks:
 * the animation ends in the authentication request, its success fetches the server list, and a tap
 * on the touch button starts login, version checks and the download check. Pending downloads are
 * held as actions in a queue; each finished download starts the next one, and an empty queue hands
 * off to OnAssetLoaded. Update redraws the progress bar every frame while m_IsUpdating is set,
 * reading sizes that the download callbacks write into shared fields.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRo;
using DG.Tweening;
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using UnityEngine.SceneManagement;
using ENUM;
using System.Text;
using UnityEngine.Events;
using APIClass;
using CLASS;

public class Title_Main : GamePanel
{
    public Transform mask_Transform;
    public Transform logo_Transform;
    public RectTransform temple_Rect, torii_Rect, rope_Rect, background_Rect;
    public GameObject loading_Obj, info_Obj;
    public GameObject buttons_Obj, serverButton_Obj, touchButton_Obj, newsButton_Obj, accountButton_Obj;
    public GameObject creating_Obj, clearSaveButton_Obj;
    public Text creating_Text;
    public Text assetLoading_Text;
    private Sequence textSequence;
    public CloudAnimation cloud_animation;
    public AudioClip bgmClip;
    public Text loading_Text;

    /// <summary>
    /// Deferred download steps; CheckTableSize fills it with table downloads, CheckAssetBundle
    /// appends the bundle download last, and NextQueue runs them one at a time.
    /// </summary>
    private System.Collections.Generic.Queue<QueueInfo> m_QueueInfo = new System.Collections.Generic.Queue<QueueInfo>();

    /// <summary>
    /// Seconds for the backdrop zoom in TitleAnimation; the logo fade waits for it to finish.
    /// </summary>
    private float m_Duration = 3;
    //Loading
    private bool m_IsUpdating, m_IsCreated;
    private string m_TargetServer;
    /// <summary>
    /// Counts the dots added to the creating text, from 0 to 3, before the text resets.
    /// </summary>
    private int count = 0;

    private DownloadType m_DownloadType;
    /// <summary>
    /// Bytes: m_TableSize is the sum of the table downloads queued by CheckTableSize, and
    /// m_AssetSize is the bundle size reported by the update check.
    /// </summary>
    private double m_TableSize, m_AssetSize;
    private double m_CurrentProgress, m_TotalProgress;
    private float m_CurrentDownloadSize;
    /// <summary>
    /// High-water marks of the shown progress, so the bar and its text never move backwards when
    /// the download type or size source changes.
    /// </summary>
    private double m_FakeProgress, m_FakeCurrentSize;
    private float waitTime = 0;
    /// <summary>
    /// m_AssetChecked lets a later login skip the table check; m_CanClick blocks repeated taps on
    /// the touch button.
    /// </summary>
    private bool m_AssetChecked, m_CanClick = true;

    private QueueInfo m_CurrentQueueInfo;

    /// <summary>
    /// Bytes of table downloads already finished; Progress adds the current file's bytes on top of
    /// this.
    /// </summary>
    private double m_Downloaded;
    /// <summary>
    /// Picks how Loading works out the current size; StartProgress is called here with Master,
    /// AssetBundle and Local, and any other value would use the generic total-times-progress
    /// branch.
    /// </summary>
    public enum DownloadType
    {
        Master,
        MasterSometimes,
        MasterMonth,
        MasterDaily,
        MasterIdle,
        MasterChar,
        MasterSeldom,
        Trans,
        AssetBundle,
        Local
    }
    void Start()
    {
        EventListener.Get(serverButton_Obj).onClick = OnClick;
        EventListener.Get(newsButton_Obj).onClick = OnClick;
        EventListener.Get(accountButton_Obj).onClick = OnClick;
        EventListener.Get(clearSaveButton_Obj).onClick = OnClick;
        m_CanClick = true;
    }

    private string tmpBgName;
    /// <summary>
    /// Hides the loading bar once progress stops, so Loading runs only while a tracked step is
    /// active.
    /// </summary>
    void Update()
    {
        if (m_IsUpdating)
        {
            Loading();
        }
        else
        {
            if (loading_Obj.activeSelf)
            {
                loading_Obj.SetActive(false);
            }
            waitTime = 0;
        }
    }

    private double currentSize = 0;
    /// <summary>
    /// Resets the download counters, hides the logo before the intro fades it in and applies any
    /// saved audio switches. The touch handler is cleared so a tap does nothing until SetServerInfo
    /// wires it again after the server list arrives.
    /// </summary>
    public override void In()
    {
        currentSize = 0;
        m_Downloaded = 0;
        logo_Transform.SetAlpha(0);
        if (ObscuredPrefs.HasKey("BGM"))   MonoBehaviourSingleton<AudioManager>.Instance.EnableBGM(ObscuredPrefs.GetBool("BGM"));
        if (ObscuredPrefs.HasKey("Effect"))
            MonoBehaviourSingleton<AudioManager>.Instance.EnableEffect(ObscuredPrefs.GetBool("Effect"));
        EventListener.Get(touchButton_Obj).onClick = null;
        assetLoading_Text.text = Localization.GetString("015000090");
        cloud_animation.Initialize(false);
        base.In();
    }

    protected override void OnIn()
    {
        
        MonoBehaviourSingleton<AudioManager>.Instance.PlayBGMFadeIn(bgmClip);
        // Completing a creating-dots sequence left from an earlier visit stops it from writing
        // into creating_Text.
        textSequence.Kill(true);
        // The account switch and bind button is hidden only on iPhone.
        accountButton_Obj.SetActive(Application.platform != RuntimePlatform.IPhonePlayer);
        TitleAnimation();
    }

    protected override void OnOut()
    {
        textSequence.Kill(false);
        cloud_animation.Reset();
        MonoBehaviourSingleton<PanelManager>.Instance.RemovePanel(GamePanelType.Title);
    }

    /// <summary>
    /// Sums the finished tables with the bytes of the current one; max is ignored because Loading
    /// divides by the whole table-plus-asset size. Example: 400000 bytes finished plus 150000 of
    /// the current file gives 550000.
    /// </summary>
    private void Progress(double downloaded, double max)
    {
        currentSize = m_Downloaded + downloaded;
    }

    /// <summary>
    /// Asks for confirmation, then resets the shown progress, clears the API state and reloads the
    /// logo scene; unlike clear save, stored prefs are kept.
    /// </summary>
    public void RestartDownload()
    {
        StopProgress();
        UnityAction ok = delegate {
            m_FakeCurrentSize = 0;
            m_FakeProgress = 0;
            MonoBehaviourSingleton<GameAPI>.Instance.Clear();
            SceneManager.LoadSceneAsync("GalleTecLogo");
        };
        MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("040000012"), ok, null);
    }

    /// <summary>
    /// Each frame it rebuilds the "current/total" label and the bar width from the active download
    /// type. Example for Master with 3000000 table and 2000000 asset bytes and currentSize 2500000:
    /// ratio 0.5, label "2.50 MB/5.00 MB", bar 735 wide. For Local, 0 of 1 steps shows "0/1    0%".
    /// </summary>
    private void Loading()
    {
        loading_Obj.SetActive(true);
        Text text = loading_Obj.GetComponent<Text>("Info/Texts/Percentage_Text");
        var maskImage = loading_Obj.GetComponent<RectTransform>("Mask/Mask_Image");

        var progress = MonoBehaviourSingleton<DownloadManager>.Instance.SingleProgress;
        var totalSize = m_DownloadType == DownloadType.Local ? m_TotalProgress : m_TableSize + m_AssetSize;
        if (m_DownloadType != DownloadType.Local) m_CurrentProgress = progress;
        // Master uses the byte count from Progress; AssetBundle adds m_TableSize because tables
        // sit ahead of the bundle in the queue; Local counts steps; other types scale the total by
        // the manager's progress ratio.
        currentSize = m_DownloadType == DownloadType.Master ? currentSize : m_DownloadType == DownloadType.AssetBundle ? m_CurrentDownloadSize + m_TableSize : m_DownloadType == DownloadType.Local ? m_CurrentProgress : totalSize * progress;

        double max = totalSize;
        double newProgress = currentSize / max;
        var c = Conversion(currentSize);
        var newSize = m_DownloadType == DownloadType.Local ? currentSize : (double)c[0];
        var newUnitSize = m_DownloadType == DownloadType.Local ? string.Empty : (string)c[1];
        // Only a higher ratio is kept, so the label and bar hold their last peak.
        if (newProgress > m_FakeProgress)
        {
            m_FakeCurrentSize = newSize;
            m_FakeProgress = newProgress;
        }
        var m = Conversion(max);
        var newMax = m_DownloadType == DownloadType.Local ? max : (double)m[0];
        var newUnitMax = m_DownloadType == DownloadType.Local ? string.Format("    {0}%", (m_FakeProgress * 100).ToString("N0")) : (string)m[1];
        var formatString = m_DownloadType == DownloadType.Local ? string.Empty : "N2";
        text.text = string.Format("{0}/{1}", m_FakeCurrentSize.ToString(formatString) + newUnitSize, newMax.ToString(formatString) + newUnitMax);
        // A full bar is 1470 wide and 35 high.
        maskImage.sizeDelta = new Vector2((float)m_FakeProgress * 1470, 35);
    }

    /// <summary>
    /// Every Join runs alongside the first tween, so the mask fades out over 1 second while the
    /// backdrop zooms for m_Duration seconds. After that, a 0.25 second pause and a 0.25 second
    /// logo fade run, and then authentication starts. The shared local alpha has reached 0 by then,
    /// so the second tween fades the logo from 0 to 1.
    /// </summary>
    private void TitleAnimation()
    {
        float alpha = 1;
        Sequence effect = DOTween.Sequence();
        effect.Append(DOTween.To(() => alpha, (x) => alpha = x, 0, 1).OnUpdate(() =>
        {
            mask_Transform.SetAlpha(alpha);
        })).Join(background_Rect.DOAnchorPosY(274, m_Duration).SetEase(Ease.OutSine))
        .Join(background_Rect.DOScale(new Vector3(1.9f, 1.9f, 1), m_Duration).SetEase(Ease.OutSine))
        .Join(temple_Rect.DOAnchorPosY(-161, m_Duration).SetEase(Ease.OutSine))
        .Join(temple_Rect.DOScale(new Vector3(0.33f, 0.33f, 1), m_Duration).SetEase(Ease.OutSine))
        .Join(rope_Rect.DOAnchorPosY(-161, m_Duration).SetEase(Ease.OutSine))
        .Join(rope_Rect.DOScale(new Vector3(0.33f, 0.33f, 1), m_Duration).SetEase(Ease.OutSine))
        .Join(torii_Rect.DOAnchorPosY(65.5f, m_Duration).SetEase(Ease.OutSine))
        .Join(torii_Rect.DOScale(new Vector3(1, 1, 1), m_Duration).SetEase(Ease.OutSine))
        .AppendInterval(0.25f)
        .Append(DOTween.To(() => alpha, (x) => alpha = x, 1, 0.25f).OnUpdate(() =>
        {
            logo_Transform.SetAlpha(alpha);
        })).AppendCallback(() =>
        {
            Galletec();
        });
    }

    /// <summary>
    /// Adds a dot every 0.25 seconds up to three, then resets the text, looping until the sequence
    /// is killed. Once a player has been created it does not start again.
    /// </summary>
    private void CreatingAnimation()
    {
        if (m_IsCreated == false)
        {
            textSequence = DOTween.Sequence();
            textSequence.AppendCallback(() =>
            {
                if (count < 3)
                {
                    count++;
                    creating_Text.text += ".";
                }
                else
                {
                    count = 0;
                    creating_Text.text = Localization.GetString("015000060");
                }
            })
            .AppendInterval(0.25f)
            .SetLoops(-1);
        }
    }

    /// <summary>
    /// The retry count goes along as user data and comes back in OnGalleTecAuth.
    /// </summary>
    private void Galletec(int count = 0)
    {
        MonoBehaviourSingleton<API>.Instance.GalleTecAuth("jp", OnGalleTecAuth, count);
    }

    /// <summary>
    /// On success the platform ID and token are stored before the server list is requested. On
    /// failure it retries every 2 seconds for five attempts in all (counts 0 to 4); after the fifth
    /// failure a message is shown, and its button restarts from count 0.
    /// </summary>
    private void OnGalleTecAuth(bool isSuccess, object userData)
    {
        var nCount = userData.LoadInt();
        if (isSuccess)
        {
            MonoBehaviourSingleton<GameManager>.Instance.SetIOSSwitchCallback();
            var uInfo = MonoBehaviourSingleton<API>.Instance.GetUserInfo();
            MonoBehaviourSingleton<GameAPI>.Instance.SetPlatformID(uInfo.uid);
            MonoBehaviourSingleton<GameAPI>.Instance.SetToken(uInfo.token);
            StartUp();
        }
        else
        {
            nCount++;
            if (nCount < 5)
            {
                DOTween.Sequence().AppendInterval(2).AppendCallback(() =>
                {
                    Galletec(nCount);
                });
            }
            else
            {
                MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("017000065"), () =>
                {
                    Galletec();
                });
            }
        }
    }

    /// <summary>
    /// The server list request is queued with SetStart and sent by Execute; its result arrives in
    /// OnServer_List.
    /// </summary>
    private void StartUp()
    {
        MonoBehaviourSingleton<GameAPI>.Instance.SetStart();
        MonoBehaviourSingleton<GameAPI>.Instance.Server_List(OnServer_List, true);
        MonoBehaviourSingleton<GameAPI>.Instance.Execute();

    }

    /// <summary>
    /// Runs in order: the bundle version is stored, the old bundle folder is deleted, the bundle
    /// manager is set up, then the master version is fetched, and only after that the login is
    /// sent. A failed step stops the chain with no message.
    /// </summary>
    private void CheckABVersion()
    {
        MonoBehaviourSingleton<GameAPI>.Instance.Ab_Version((isSuccess, errorCode, userData) =>
        {
            if (isSuccess)
            {
                int abVersion = MonoBehaviourSingleton<GameAPI>.Instance.GetAb_Version().ab_version;
                MonoBehaviourSingleton<GameAPI>.Instance.SetAssetBundleVersion(abVersion);
                DeleteOldAB();
                MonoBehaviourSingleton<AssetBundleManager>.Instance.Init("YOUR_ASSETBUNDLE_KEY", "YOUR_ASSETBUNDLE_IV", abVersion.ToString());
                MonoBehaviourSingleton<GameAPI>.Instance.Master_Version_V2((isSuccess2, errorCode2, userData2) =>
                {
                    if (isSuccess2)
                    {
                        MonoBehaviourSingleton<GameAPI>.Instance.Login(m_TargetServer, OnLogin);
                    }
                });
            }
        });
    }

    private void DeleteOldAB()
    {
        string deletePath = Application.persistentDataPath + "/AssetBundle/";
        if (Directory.Exists(deletePath) == false)
        {
            return;
        }
        DeleteDirectory(deletePath);
    }


    /// <summary>
    /// Recurses depth first, so by the time the folder itself is removed, its files and subfolders
    /// are already gone, and the non-recursive Directory.Delete succeeds.
    /// </summary>
    private void DeleteDirectory(string dirPath)
    {
        string[] files = Directory.GetFiles(dirPath);
        string[] dirs = Directory.GetDirectories(dirPath);

        // 遍歷所有的文件進行删除
        foreach (string file in files)
        {
            // Resetting the attributes lets File.Delete remove read-only files as well.
            File.SetAttributes(file, FileAttributes.Normal);
            File.Delete(file);
        }

        // 遍歷所有的子文件夾
        foreach (string dir in dirs)
        {
            DeleteDirectory(dir);
        }

        // 刪除已空文件夾
        Directory.Delete(dirPath, false);
    }

    /// <summary>
    /// Returns {value, unit, isMegabytes}; callers cast the elements. Above 1000000 bytes it
    /// divides by 1000000, otherwise by 1000: 1500000 gives 1.5 " MB", 800000 gives 800 " KB", and
    /// exactly 1000000 gives 1000 " KB".
    /// </summary>
    private object[] Conversion(double size)
    {
        var isMegabytes = size / 1000000 > 1;
        size = isMegabytes ? size / 1000000 : size / 1000;
        var unit = isMegabytes ? " MB" : " KB";
        return new object[] { size, unit, isMegabytes };
    }

    /// <summary>
    /// Rebuilds the queue and m_TableSize from scratch. When the server's master version equals the
    /// cached one, nothing is queued and the size stays 0.
    /// </summary>
    private void CheckTableSize()
    {
        m_TableSize = 0;
        ClearQueue();
        Master_Version_V2.Data_Version data_version = MonoBehaviourSingleton<GameAPI>.Instance.GetMaster_Version_V2().data_version;
        var masterVersion = data_version.master_version;

        MonoBehaviourSingleton<GameAPI>.Instance.SetMasterVersion(masterVersion);

        var cacheVersion = ObscuredPrefs.GetString(CONST.MASTER_VERSION);
        cacheVersion = string.IsNullOrEmpty(cacheVersion) ? string.Empty : cacheVersion;
        if (masterVersion.Equals(cacheVersion) == false)
        {
            foreach (string key in data_version.master_data.Keys)
            {
                Master_Version_V2.Master_Data masterData = data_version.master_data[key];

                var localVersion = ObscuredPrefs.GetString(key);
                var localLocalVersion = ObscuredPrefs.GetString(key + "_local");
                // A table is skipped if either its local version or its stored downloaded version
                // already matches the server's.
                if (localLocalVersion.Equals(masterData.version) == false)
                {
                    if (localVersion.Equals(masterData.version) == false)
                    {
                        m_TableSize += masterData.size;
                        // In C# each foreach pass has its own key and masterData, so every queued
                        // action downloads its own table.
                        SetQueue(() =>
                        {
                            StartProgress(DownloadType.Master);
                            MonoBehaviourSingleton<DownloadManager>.Instance.DownLoadMasterDataFromUrl(masterData.download_url, masterData.size, key, () =>
                            {
                                // The version is stored only after a download finishes, so an
                                // interrupted table is fetched again the next time.
                                m_Downloaded += masterData.size;
                                ObscuredPrefs.SetString(key, masterData.version);
                                StartCoroutine(NextQueue());
                            }, Progress);
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// The local-step bar is shown only when system_guard is false; the short wait lets the text
    /// change appear before the update check starts.
    /// </summary>
    private IEnumerator LoadLocalData_Pre()
    {
        assetLoading_Text.text = Localization.GetString("015000064");

        if (MonoBehaviourSingleton<GameAPI>.Instance.GetMaster_Version_V2().system_guard == false)
        {
            StartProgress(DownloadType.Local);
            SetProgress(0, 1);
        }
        yield return new WaitForSeconds(0.25f);
        MonoBehaviourSingleton<AssetBundleManager>.Instance.CheckUpdate(OnUpdateCheck, null);
    }

    private void OnUpdateCheck(float totalSize)
    {
        m_AssetSize = totalSize;
        StartCoroutine(CheckTable());
    }

    /// <summary>
    /// Counts as a one-step Local task: 0 of 1, then the table check, then 1 of 1. The yields give
    /// Loading a frame to draw each state. It marks the check as done so a repeated login goes
    /// straight to CheckAssetBundle.
    /// </summary>
    private IEnumerator CheckTable()
    {
        SetProgress(0, 1);
        yield return null;

        CheckTableSize();

        UpdateProgress();
        yield return null;

        m_AssetChecked = true;
        StopProgress();
        CheckAssetBundle();
    }

    private void StartProgress(Title_Main.DownloadType type)
    {
        m_DownloadType = type;
        m_IsUpdating = true;
    }
    private void StopProgress()
    {
        m_IsUpdating = false;
    }
    private void SetProgress(double current, double total)
    {
        m_CurrentProgress = current;
        m_TotalProgress = total;
    }
    private void UpdateProgress()
    {
        m_CurrentProgress++;
    }

    /// <summary>
    /// If anything needs downloading, the combined size is shown in a confirm dialog. OK appends
    /// the bundle download behind any queued tables and starts the queue; cancel brings back the
    /// title buttons and allows another tap. When nothing is pending, it loads straight on.
    /// </summary>
    private void CheckAssetBundle()
    {
        loading_Text.gameObject.SetActive(false);
        assetLoading_Text.text = Localization.GetString("015000090");
        double tableSize = m_TableSize;
        m_CurrentProgress = 0;
        if (m_AssetSize > 0 || tableSize > 0)
        {
            var title = Localization.GetString("016000012");
            var c = Conversion(m_AssetSize + tableSize);
            var newSize = (double)c[0];
            var content = Localization.GetString("015000089", newSize.ToString("N2") + (string)c[1]);
            UnityAction ok = delegate
            {
                buttons_Obj.SetActive(false);
                if (m_AssetSize > 0)
                {
                    UnityAction func = () =>
                    {
                        StartProgress(DownloadType.AssetBundle);
                        MonoBehaviourSingleton<AssetBundleManager>.Instance.DownloadUpdate(OnProgress);
                    };
                    SetQueue(func);
                }
                // Runs the queue even when only tables are pending; an empty queue goes straight
                // to OnAssetLoaded.
                StartCoroutine(NextQueue());
            };
            UnityAction cancel = delegate
            {
                buttons_Obj.SetActive(true);
                m_CanClick = true;
                info_Obj.SetActive(true);
            };
            MonoBehaviourSingleton<PanelManager>.Instance.ShowAssetMessage(title, content, ok, cancel);
        }
        else
        {
            OnAssetLoaded();
        }
    }

    /// <summary>
    /// Maps the manager's completed ratio onto m_AssetSize for Loading, and moves on to the next
    /// queued step once the ratio reaches 1.
    /// </summary>
    private void OnProgress(float completedSize, float totalSize, float speed)
    {
        var progress = completedSize / totalSize;

        m_CurrentDownloadSize = (float)m_AssetSize * progress;
        if (progress >= 1)
        {
            StartCoroutine(NextQueue());
        }
    }

    /// <summary>
    /// Points the API at the chosen server's URL and sets the chat app ID from the server list
    /// before the version checks and login start.
    /// </summary>
    private void DoLogin()
    {
        MonoBehaviourSingleton<API>.Instance.SetToolListInfo(MonoBehaviourSingleton<GameAPI>.Instance.PlatformID, m_TargetServer);
        MonoBehaviourSingleton<GameAPI>.Instance.SetURL(MonoBehaviourSingleton<GameAPI>.Instance.GetServer_List().server_list_data[m_TargetServer].api_url);
        MonoBehaviourSingleton<ChatManager>.Instance.SetAppID(MonoBehaviourSingleton<GameAPI>.Instance.GetServer_List().server_list_data[m_TargetServer].photon_app_id);
        CheckABVersion();
        
        MonoBehaviourSingleton<GameManager>.Instance.GetServerTime();
    }

    /// <summary>
    /// Sets up the bundle manager with the stored ABVersion, requests event master data and loads
    /// the LoadingTable scene.
    /// </summary>
    private void OnAssetLoaded()
    {
        info_Obj.SetActive(false);
        StopProgress();
        MonoBehaviourSingleton<AssetBundleManager>.Instance.Init("YOUR_ASSETBUNDLE_KEY", "YOUR_ASSETBUNDLE_IV", MonoBehaviourSingleton<GameAPI>.Instance.ABVersion.ToString());
        MonoBehaviourSingleton<EventManager>.Instance.GetEventMasterData();
        MonoBehaviourSingleton<GameManager>.Instance.LoadScenes("LoadingTable");
    }

    /// <summary>
    /// Picks the first key in the last-login list, or if that gives nothing, the first server in
    /// the list. It fills the title labels and wires the touch button, which In left inert.
    /// </summary>
    private void SetServerInfo()
    {
        creating_Text.text = Localization.GetString("015000060");
        loading_Text.gameObject.SetActive(false);
        loading_Obj.SetActive(false);
        info_Obj.SetActive(true);
        string targetServer = string.Empty;
        foreach (string lastLoginServer in MonoBehaviourSingleton<GameAPI>.Instance.GetServer_List().server_last_login.Keys)
        {
            targetServer = lastLoginServer;
            break;
        }
        if (targetServer.StringCheck() == false)
        {
            targetServer = MonoBehaviourSingleton<GameAPI>.Instance.GetServer_List().server_list_data.Keys.First();
        }
        string newServerName = MonoBehaviourSingleton<GameAPI>.Instance.GetServer_List().server_list_data[targetServer].server_name;
        m_TargetServer = targetServer;
        Text serverText = info_Obj.GetComponent<Text>("Server_Button/Texts/Server_Text");
        Text touchText = info_Obj.GetComponent<Text>("Server_Button/Texts/Touch_Text");
        Text newsText = buttons_Obj.GetComponent<Text>("News_Button/News_Text");
        Text accountText = buttons_Obj.GetComponent<Text>("Account_Button/Account_Text");
        Text clearSaveText = clearSaveButton_Obj.GetComponent<Text>("ClearSave_Text");
        Image touch_Image = info_Obj.GetComponent<Image>("Touch_Image");
        touch_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadLocalizeSprite("sign_word");
        touch_Image.SetNativeSize();
        serverText.text = targetServer + " " + Localization.GetString(newServerName);
        touchText.text = Localization.GetString("017000010");
        newsText.text = Localization.GetString("017000012");
        accountText.text = Localization.GetString("017000013");
        clearSaveText.text = Localization.GetString("017000064");
        EventListener.Get(touchButton_Obj).onClick = OnClick;
        buttons_Obj.SetActive(true);
    }

    /// <summary>
    /// Overrides the target server picked by SetServerInfo; the name is shown as given, without
    /// localization.
    /// </summary>
    public void UpdateServerInfo(string _pickServerNum, string _pickServerName)
    {
        Text serverText = info_Obj.GetComponent<Text>("Server_Button/Texts/Server_Text");
        serverText.text = _pickServerNum + " " + _pickServerName;
        m_TargetServer = _pickServerNum;
    }



    private void OnServer_List(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            bool news = false;
            // The default timestamp is far in the past, so the news panel shows on the first
            // launch. After that it shows only once a whole day has passed since it last appeared.
            long lastTime = ObscuredPrefs.GetLong("newsTime", 1500000000L);
            System.DateTime lastNewsTime = lastTime.ReturnTimestamp();
            TimeSpan elapsed = System.DateTime.Now - lastNewsTime;
            // Days counts whole days only, so 23 hours since the last showing does not count.
            if (elapsed.Days >= 1)
            {
                news = true;
                lastTime = System.DateTime.Now.GetTimestamp();
                ObscuredPrefs.SetLong("newsTime", System.DateTime.Now.GetTimestamp());
            }

            if (news)
            {
                MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(PopPanelType.News);
                news = false;
            }
            SetServerInfo();
        }
    }

    /// <summary>
    /// Stores the login session first. A later login after a cancelled download reuses the earlier
    /// table check and the sizes it found.
    /// </summary>
    private void PlayPrologue()
    {
        Login loginInfo = MonoBehaviourSingleton<GameAPI>.Instance.GetLogin();
        MonoBehaviourSingleton<GameAPI>.Instance.SetSession(loginInfo.session);

        if (m_AssetChecked)
        {
            CheckAssetBundle();
        }
        else
        {
            StartCoroutine(LoadLocalData_Pre());
        }
    }

    /// <summary>
    /// The chat is disconnected on every result. Codes 601 and 606 start player creation, and 606
    /// is passed on as a flag; after creation the login is sent again and comes back here.
    /// </summary>
    private void OnLogin(bool isSuccess, int errorCode, object userData)
    {
        MonoBehaviourSingleton<ChatManager>.Instance.ChatDisconnect();
        if (isSuccess)
        {
            MonoBehaviourSingleton<DataManager>.Instance.NowLoginServerId = m_TargetServer;
            API.EventLog("GAME_START", m_TargetServer);
            PlayPrologue();
        }
        else if (errorCode == 601 || errorCode == 606)
        {
            creating_Obj.transform.DOScale(Vector3.one, 0.25f);
            CreatingAnimation();
            API.EventLog("ROLE_CREATE", "0", m_TargetServer);
            MonoBehaviourSingleton<GameAPI>.Instance.Player_Create(m_TargetServer, OnPlayer_Create, true, errorCode == 606);
        }
    }

    private void OnPlayer_Create(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            API.UserInfo uInfo = MonoBehaviourSingleton<API>.Instance.GetUserInfo();
            MonoBehaviourSingleton<API>.Instance.SetToolListInfo(uInfo.uid, m_TargetServer);
            // When user data holds true, an extra ROLE_CREATE "2" event is logged before the "1"
            // event.
            if (userData.LoadBool(false))
            {
                API.EventLog("ROLE_CREATE", "2", m_TargetServer);
            }
            API.EventLog("ROLE_CREATE", "1", m_TargetServer);
            MonoBehaviourSingleton<GameAPI>.Instance.Login(m_TargetServer, OnLogin);
            creating_Obj.transform.DOScale(Vector3.zero, 0.25f);
            // Keeps CreatingAnimation from starting another dots loop later.
            m_IsCreated = true;
        }
    }

    /// <summary>
    /// The result text depends on the type string "Switch" or "Binding"; after success the message
    /// asks for a game restart.
    /// </summary>
    private void OnAccountSwitchAndBind(bool isSuccess, object userData)
    {
        API.SwitchAndBindInfo switchInfo = MonoBehaviourSingleton<API>.Instance.GetSwitchAndBindInfo();
        if (isSuccess)
        {
            string information = string.Empty;
            switch (switchInfo.type)
            {
                case "Switch":
                    information = "015000048";
                    break;
                case "Binding":
                    information = "015000061";
                    break;
            }
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString(information), MessageType.RestartGame);
        }
        else
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("015000049"), MessageType.Confirm);
        }
    }

    private void OnClick(GameObject obj)
    {
        if (obj.GetComponent<AudioSource>() != null)
        {
            // The click sound follows the Effect pref, which defaults to on when it is not set.
            obj.GetComponent<AudioSource>().volume = (ObscuredPrefs.GetBool("Effect", true) ? (1) : (0));
            obj.GetComponent<AudioSource>().Play();
        }
        // m_CanClick is cleared so taps during login do nothing; only a cancel in CheckAssetBundle
        // sets it again.
        if (obj == touchButton_Obj && m_CanClick)
        {
            info_Obj.SetActive(false);
            m_CanClick = false;
            buttons_Obj.SetActive(false);
            DoLogin();
        }
        else if (obj == serverButton_Obj)
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(PopPanelType.ChoiceServer);
        }
        else if (obj == newsButton_Obj)
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(PopPanelType.News);
        }
        else if (obj == accountButton_Obj)
        {
            MonoBehaviourSingleton<API>.Instance.AccountSwitchAndBind(OnAccountSwitchAndBind, null);
        }
        else if (obj == clearSaveButton_Obj)
        {
            // Deletes every stored pref, including the cached table versions, so the next run
            // downloads everything again.
            UnityAction ok = delegate
            {

                ObscuredPrefs.DeleteAll();
                MonoBehaviourSingleton<GameAPI>.Instance.Clear();
                SceneManager.LoadSceneAsync("GalleTecLogo");
            };
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("015000122"), ok, null);
        }
    }

    private void ClearQueue()
    {
        m_QueueInfo.Clear();
    }

    private void SetQueue(UnityAction action)
    {
        m_QueueInfo.Enqueue(new QueueInfo(action, null));
    }

    /// <summary>
    /// Waits one frame so that the completion callback that called it finishes before the next
    /// download begins. With an empty queue it ends the progress and hands off to OnAssetLoaded.
    /// </summary>
    private IEnumerator NextQueue()
    {
        yield return null;
        if (m_QueueInfo.Count <= 0)
        {
            StopProgress();
            OnAssetLoaded();
            yield break;
        }
        m_CurrentQueueInfo = m_QueueInfo.Dequeue();
        m_CurrentQueueInfo.action.Invoke();
    }
}
