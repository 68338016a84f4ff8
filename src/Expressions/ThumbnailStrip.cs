/*
 * Supplies numbered checklist tiles for the lectures of the navigator's current topic, reusing a
 * fixed pool of itemsPerRow tile controls. CreateItemControl picks a pooled tile by index modulo
 * the pool size and creates it on first use. It then renumbers the tile and refreshes its
 * selection, completion and display options from the main view. Clicking a tile selects that
 * lecture in the topic and asks the main view to refresh. SetSelectedIndex sets the count that
 * GetItemCount reports and notifies listeners.
 */
using App.Search;
using Content;
using Dialogs;
using Editor;
using Lib;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Expressions
{
    internal class ThumbnailStrip : IPageSource
    {
        protected const int ThumbWidth = 60;
        protected const int ThumbHeight = 50;
        /// <summary>
        /// Also the pool size, and the divisor in CreateItemControl, so it must be positive.
        /// </summary>
        private int itemsPerRow = 20;//每行数目
        private int selectedIndex = 0;//上次点击的index
        private List<ChecklistItem> slots = new List<ChecklistItem>();
        private IMainView mainView;

        public ThumbnailStrip(int num, IMainView panel) : base()
        {
            itemsPerRow = num;
            for (int i = 0; i < num; i++)
            {
                slots.Add(null);
            }
            mainView = panel;
        }

        /// <summary>
        /// The count reported is the value last passed to SetSelectedIndex, 0 before any call.
        /// </summary>
        public override int GetItemCount() => selectedIndex;
        public override Control CreateItemControl(int index)
        {
            // Indexes that share a remainder share one control. With 20 per row, index 23 reuses
            // slot 3 and is renumbered to 24.
            int dx = index % itemsPerRow; //每行显示最多itemsPerRow个元素: [0, itemsPerRow - 1]
            ChecklistItem item = slots[dx];
            if (item == null)
            {
                Padding margin = new Padding(4, 4, 0, 0);
                item = new ChecklistItem();
                item.SetNumber(index + 1);
                item.Width = ThumbWidth; item.Height = ThumbHeight;

                item.SetFillColor(ThemeColors.FooterColor); item.SetBorderColor(ThemeColors.LightBorderColor); item.SetHighlightColor(ThemeColors.TabColor); item.SetCornerRadius(6);
                item.Margin = margin;
                item.Cursor = Cursors.Hand;
                // The handler reads the tile's current number when clicked, so a reused tile opens
                // the lecture it was last numbered for.
                item.Click += (o, e) => { OnItemClicked(item); }; //点击副标签页

                slots[dx] = item;
            }
            item.SetNumber(index + 1);

            CourseTopic panel = mainView.GetNavigator().CurrentTopic();
            // index must be within the current topic's lectures, and a topic must be current,
            // because neither is checked.
            LectureItem tg = panel.Lectures[index];
            item.SetSelected(index == panel.SelectedIndex);
            item.SetComplete(tg.IsComplete());
            DisplayOptions info = mainView.GetItemAt(index);
            item.SetShowHints(info.ShowHints());
            item.SetLabel(info.Label());
            item.SetShowAnswers(info.ShowAnswers());
            return item;
        }

        private void OnItemClicked(ChecklistItem sender)
        {
            // Numbers start at 1, so tile 24 selects lecture 23. An index below 0 is ignored.
            int index = sender.GetNumber() - 1;
            if (index < 0) return;
            //打开点击文件
            CourseTopic panel = mainView.GetNavigator().CurrentTopic();
            if (panel == null) return;
            // Clicking the lecture already selected causes no refresh.
            if (panel.SelectedIndex == index) return;

            panel.SelectedIndex = index;
            mainView.RefreshView();
        }

        public void SetSelectedIndex(int i)
        {
            selectedIndex = i;
            NotifyChanged();
        }

        public List<ChecklistItem> GetSlots() => slots;
    }
}
