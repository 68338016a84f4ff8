using System;
using System.Windows.Forms;

namespace App.Search
{
    /// <summary>
    /// Supplies the items a FlowPanel shows: how many there are and the control for each index.
    /// NotifyChanged tells the panel to fetch them again.
    /// </summary>
    internal abstract class IPageSource
    {
        public event Action Changed;

        public abstract int GetItemCount();

        public abstract Control CreateItemControl(int index);

        protected void NotifyChanged()
        {
            Changed?.Invoke();
        }
    }

    /// <summary>
    /// Flow layout that shows one page of a page source: with page size 20, page 2 holds items 20
    /// to 39. Pages are numbered from 1.
    /// </summary>
    internal class FlowPanel : FlowLayoutPanel
    {
        private IPageSource source;
        private int pageSize = 20;
        private int page = 1;

        public FlowPanel()
        {
            AutoScroll = true;
        }

        public void SetDirection(FlowDirection direction)
        {
            FlowDirection = direction;
        }

        public void SetPageSize(int size)
        {
            pageSize = size;
            ShowPage();
        }

        public void SetSource(IPageSource pageSource)
        {
            if (source != null)
            {
                source.Changed -= ShowPage;
            }
            source = pageSource;
            source.Changed += ShowPage;
            ShowPage();
        }

        /// <summary>
        /// Shows the given page (from 1).
        /// </summary>
        public void SetPageCount(int pageNumber)
        {
            page = pageNumber;
            ShowPage();
        }

        private void ShowPage()
        {
            if (source == null)
            {
                return;
            }
            SuspendLayout();
            // Sources reuse one control per slot, so the controls are only detached here, never
            // disposed.
            Controls.Clear();
            int first = (page - 1) * pageSize;
            int end = Math.Min(first + pageSize, source.GetItemCount());
            for (int i = first; i < end; i++)
            {
                Controls.Add(source.CreateItemControl(i));
            }
            ResumeLayout();
        }
    }
}
