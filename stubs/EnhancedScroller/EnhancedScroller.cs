// Stand-in for the EnhancedScroller package: a list that asks its delegate for cells and lays their views out in a column.
using System.Collections.Generic;
using UnityEngine;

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
                view.transform.localPosition = new Vector3(0f, -offset, 0f);
                view.gameObject.SetActive(true);
                views.Add(view);
                offset += size;
                sizes.Add(size.ToString());
            }
            Debug.Log(string.Format("scroller {0}: {1} cells, sizes {2}", name, n, string.Join(",", sizes)));
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            return Instantiate(cellPrefab);
        }
    }
}
