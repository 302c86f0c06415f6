using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Paging carousel that wraps around: child 0 is the content, whose children are the recycled
/// page objects (previous, visible, next). Each page is named after the page index it shows and is
/// filled through the page callback; dragging sideways or the arrows beside it turn the page.
/// </summary>
public class InfiniteScroll : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// False blocks turning the page.
    /// </summary>
    public bool isCanScrol = true;

    /// <summary>
    /// Width of one page and the drag distance that turns it.
    /// </summary>
    public float pageWidth = 600f;
    public float dragThreshold = 50f;

    private const int PAGE_OBJ_COUNT = 3;
    private const int FRAME_COUNT = 5;
    private UnityAction<int> m_OnPage;
    private int m_PageCount;
    private int m_NowPage;
    private float m_DragX;

    private void Awake()
    {
        // A placeholder holds no pages yet: Find makes the content, its pages and their frames.
        if (transform.childCount == 0)
        {
            for (int page = 1; page <= PAGE_OBJ_COUNT; page++)
            {
                for (int i = 0; i < FRAME_COUNT; i++)
                {
                    transform.Find("Content/party" + page + "/" + i);
                }
            }
        }
    }

    private Transform Content
    {
        get { return transform.childCount > 0 ? transform.GetChild(0) : null; }
    }

    /// <summary>
    /// Starts at startPage of pageCount pages and fills the pages around it with onPage(index).
    /// </summary>
    public void SetInfo(UnityAction<int> onPage, int startPage, int pageCount)
    {
        m_OnPage = onPage;
        m_PageCount = Mathf.Max(1, pageCount);
        m_NowPage = Wrap(startPage);
        FillAllPages();
        AddArrow("left_btn", -1);
        AddArrow("right_btn", 1);
    }

    /// <summary>
    /// The arrow of that name beside the carousel turns one page by step on a click, unless
    /// turning is blocked.
    /// </summary>
    private void AddArrow(string name, int step)
    {
        Transform arrow = transform.parent != null ? transform.parent.Find(name) : null;
        if (arrow != null)
        {
            EventListener.Get(arrow.gameObject).onClick += go => { if (isCanScrol) TurnPage(step); };
        }
    }

    /// <summary>
    /// Forgets the callback and goes back to page 0; with refill the pages are filled again.
    /// </summary>
    public void Reset(bool refill)
    {
        m_NowPage = 0;
        m_DragX = 0f;
        if (refill)
        {
            FillAllPages();
        }
        m_OnPage = null;
        PlacePages();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_DragX = 0f;
    }

    public void OnDrag(PointerEventData eventData)
    {
        m_DragX += eventData.delta.x;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Dragging left shows the next page, dragging right the previous one.
        if (isCanScrol && Mathf.Abs(m_DragX) >= dragThreshold)
        {
            TurnPage(m_DragX < 0 ? 1 : -1);
        }
        m_DragX = 0f;
    }

    /// <summary>
    /// Moves one page on: the page object that falls off one side is recycled on the other side
    /// with the new neighbour page, then the new visible page is reported.
    /// </summary>
    private void TurnPage(int step)
    {
        Transform content = Content;
        if (content == null || content.childCount < PAGE_OBJ_COUNT || m_PageCount < 2)
        {
            return;
        }
        m_NowPage = Wrap(m_NowPage + step);
        Transform recycled = step > 0 ? content.GetChild(0) : content.GetChild(content.childCount - 1);
        recycled.SetSiblingIndex(step > 0 ? content.childCount - 1 : 0);
        int newPage = Wrap(m_NowPage + step);
        recycled.name = newPage.ToString();
        PlacePages();
        InvokePage(newPage);
        InvokePage(m_NowPage);
    }

    private void FillAllPages()
    {
        Transform content = Content;
        if (content == null)
        {
            return;
        }
        // Every page is named first, so the callback finds any page by its index; the visible
        // page (child 1) is filled last.
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).name = Wrap(m_NowPage + i - 1).ToString();
        }
        PlacePages();
        for (int i = 0; i < content.childCount; i++)
        {
            if (i != 1)
            {
                InvokePage(Wrap(m_NowPage + i - 1));
            }
        }
        if (content.childCount > 1)
        {
            InvokePage(m_NowPage);
        }
    }

    private void PlacePages()
    {
        Transform content = Content;
        if (content == null)
        {
            return;
        }
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).localPosition = new Vector3((i - 1) * pageWidth, 0f, 0f);
        }
    }

    private void InvokePage(int page)
    {
        if (m_OnPage != null)
        {
            m_OnPage(page);
        }
    }

    private int Wrap(int page)
    {
        int count = Mathf.Max(1, m_PageCount);
        return ((page % count) + count) % count;
    }
}
