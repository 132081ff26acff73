// Stand-in for the ReuseScroller list-view package: one cell per item under the ScrollRect's content, paging at the list's ends.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ReuseScroller
{
    public abstract class BaseCell<T> : MonoBehaviour
    {
        public abstract void UpdateContent(T item);
    }

    // Lives on the object with the ScrollRect; its cells are copies of cellTemplate, a GameObject with a BaseCell<T>.
    public class BaseController<T> : MonoBehaviour
    {
        public GameObject cellTemplate;

        readonly List<BaseCell<T>> cells = new List<BaseCell<T>>();
        List<T> cellData = new List<T>();
        int shown;
        float lastPosition = 1f;
        ScrollRect scrollRect;

        ScrollRect Scroll
        {
            get
            {
                if (scrollRect == null)
                {
                    scrollRect = GetComponent<ScrollRect>();
                }
                return scrollRect;
            }
        }

        // Setting the list shows it from its top.
        public List<T> CellData
        {
            get { return cellData; }
            set
            {
                cellData = value ?? new List<T>();
                shown = 0;
                Scroll.verticalNormalizedPosition = 1f;
                lastPosition = 1f;
                UpdateData();
            }
        }

        protected virtual void Start()
        {
            lastPosition = Scroll.verticalNormalizedPosition;
        }

        // Fills a cell per item, reusing the cells made before and hiding those left over.
        public void UpdateData()
        {
            for (int i = 0; i < cellData.Count; i++)
            {
                if (i == cells.Count)
                {
                    cells.Add(Instantiate(cellTemplate, Scroll.content).GetComponent<BaseCell<T>>());
                }
                cells[i].gameObject.SetActive(true);
                cells[i].UpdateContent(cellData[i]);
            }
            for (int i = cellData.Count; i < cells.Count; i++)
            {
                cells[i].gameObject.SetActive(false);
            }
            // Rows added below leave the rows in view where they were, so the list is no longer scrolled to its end.
            if (shown > 0 && cellData.Count > shown)
            {
                lastPosition = 1f - (1f - Scroll.verticalNormalizedPosition) * shown / cellData.Count;
                Scroll.verticalNormalizedPosition = lastPosition;
            }
            shown = cellData.Count;
        }

        protected virtual void SetEmptyItemPrev()
        {
        }

        protected virtual void SetEmptyItemNext()
        {
        }

        // Scrolled to the end (0) asks for the next items, to the top (1) for the previous ones.
        void Update()
        {
            float position = Scroll.verticalNormalizedPosition;
            if (position == lastPosition)
            {
                return;
            }
            lastPosition = position;
            if (position <= 0f)
            {
                SetEmptyItemNext();
            }
            else if (position >= 1f)
            {
                SetEmptyItemPrev();
            }
        }
    }
}
