// Stands in for UnityEngine.UI.Extensions.ScrollSnap (Unity UI Extensions): page snapping of a horizontal list, without layout.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Pages through the active children of its own transform (one page each). A horizontal drag of at least
    /// fastSwipeThreshold pixels turns the page (left = next); onPageChange reports the page at start, on
    /// every change and when the page count changes.
    /// </summary>
    public class ScrollSnap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public delegate void PageSnapChange(int page);

        public event PageSnapChange onPageChange;

        public int fastSwipeThreshold = 100;

        private int m_Page;
        private int m_KnownPages = -1;
        private float m_Drag;

        /// <summary>Number of pages (at least 1).</summary>
        public int MaxPage
        {
            get
            {
                int count = 0;
                for (int i = 0; i < transform.childCount; i++)
                {
                    if (transform.GetChild(i).gameObject.activeSelf) count++;
                }
                return Mathf.Max(1, count);
            }
        }

        public void NextScreen()
        {
            ChangePage(m_Page + 1);
        }

        public void PreviousScreen()
        {
            ChangePage(m_Page - 1);
        }

        /// <summary>Goes to the page (clamped) and reports it when it differs.</summary>
        public void ChangePage(int page)
        {
            page = Mathf.Clamp(page, 0, MaxPage - 1);
            if (page == m_Page) return;
            m_Page = page;
            PageChanged();
        }

        void Start()
        {
            m_KnownPages = MaxPage;
            PageChanged();
        }

        void Update()
        {
            int pages = MaxPage;
            if (pages == m_KnownPages) return;
            m_KnownPages = pages;
            m_Page = Mathf.Clamp(m_Page, 0, pages - 1);
            PageChanged();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_Drag = 0f;
        }

        public void OnDrag(PointerEventData eventData)
        {
            m_Drag += eventData.delta.x;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (m_Drag <= -fastSwipeThreshold) NextScreen();
            else if (m_Drag >= fastSwipeThreshold) PreviousScreen();
            m_Drag = 0f;
        }

        private void PageChanged()
        {
            if (onPageChange != null) onPageChange(m_Page);
        }
    }
}
