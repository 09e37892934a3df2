using System;
using System.Collections.Generic;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll;

namespace Garvotor.Fenix.Shared.Presentation
{
    /// <summary>
    /// Paints a long list through the few pooled rows of a RecyclerViewScrollFenix. The rows are
    /// kept in the view's top-to-bottom order, so a row the view recycles is repainted with the
    /// index it moved to; indexes past the count are painted as not visible.
    /// </summary>
    public class RecyclerScrollPresenter<T>
    {
        private const float GoToSeconds = 0.5f;

        private readonly RecyclerViewScrollFenix view;
        private readonly Action<T, int, bool> paint;
        private readonly List<T> rows;
        private int count;

        public RecyclerScrollPresenter(RecyclerViewScrollFenix view, Action<T, int, bool> paint)
        {
            this.view = view;
            this.paint = paint;
            rows = view.Configure<T>();
            view.OnCycleNext += index =>
            {
                rows.Add(rows[0]);
                rows.RemoveAt(0);
                Paint(rows.Count - 1, index);
            };
            view.OnCyclePrevious += index =>
            {
                rows.Insert(0, rows[rows.Count - 1]);
                rows.RemoveAt(rows.Count - 1);
                Paint(0, index);
            };
        }

        /// <summary>
        /// Shows count items with the item at index at the top.
        /// </summary>
        public virtual void Show(int count, int index)
        {
            this.count = count;
            view.gameObject.SetActive(true);
            view.SetScrollSize(count);
            view.ResetScrollPosition();
            for (var row = 0; row < rows.Count; row++)
                Paint(row, row);
            view.SetContentPosition(index * view.tileSize.y, 0);
        }

        /// <summary>
        /// Scrolls so the item at index comes to the top.
        /// </summary>
        public virtual void GoTo(int index)
        {
            view.SetContentPosition(index * view.tileSize.y, GoToSeconds);
        }

        public virtual void Hide()
        {
            view.gameObject.SetActive(false);
        }

        private void Paint(int row, int index)
        {
            paint(rows[row], index, index < count);
        }
    }
}
