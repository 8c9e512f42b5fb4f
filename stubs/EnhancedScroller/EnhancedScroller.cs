// Stand-in for the EnhancedScroller package: a list that asks its delegate for cells and lays their views out in a row, as the game's horizontal lineup.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public IEnhancedScrollerDelegate Delegate { get; set; }
        readonly List<EnhancedScrollerCellView> views = new List<EnhancedScrollerCellView>();

        void Start()
        {
            if (Delegate != null)
                ReloadData();
        }

        public void ReloadData(float scrollPositionFactor = 0)
        {
            foreach (var v in views)
                if (v != null)
                    Destroy(v.gameObject);
            views.Clear();
            int n = Delegate.GetNumberOfCells(this);
            var sizes = new List<string>();
            float offset = 0f;
            for (int i = 0; i < n; i++)
            {
                float size = Delegate.GetCellViewSize(this, i);
                var view = Delegate.GetCellView(this, i, i);
                view.transform.SetParent(transform, false);
                view.transform.localPosition = new Vector3(offset, 0f, 0f);
                view.gameObject.SetActive(true);
                views.Add(view);
                offset += size;
                sizes.Add(size.ToString());
            }
            Debug.Log(string.Format("scroller {0}: {1} cells, sizes {2}", name, n, string.Join(",", sizes)));
            // The scroller owns its ScrollRect: the factor puts it from the start (0) to the end (1) of the list.
            var scrollRect = GetComponent<ScrollRect>();
            if (scrollRect != null)
                scrollRect.horizontalNormalizedPosition = scrollPositionFactor;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            return Instantiate(cellPrefab);
        }
    }
}
