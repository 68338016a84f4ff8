/*
 * Hosts the course-module workspace: a material tree on the left, and on the right a content panel
 * beside a fixed-width quick view. Sections opened through OpenSection are placed over the
 * right-hand area and laid out with it, and closing one removes it and refreshes the view.
 * RefreshView shows or hides the content area depending on whether a lecture is selected, sets the
 * toolbar title, and raises the content-changed event, the key under which ShowActionPrompt stores
 * callbacks by command. Settings, loading, merging and resetting all go to the single
 * CourseModule.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.Search;
using Dialogs;
using Editor;
using Localization;

namespace Expressions
{
    internal class QuestionPage : PanelBase, IMainView
    {
        private readonly CourseModule courseModule;
        private readonly Func<bool, ContentFolder> fetchFolder;
        private MaterialTreeView materialTree;
        private SplitContainer contentSplit;
        private ContentPanel contentPanel;
        private MaterialQuickView quickView;

        [System.Runtime.CompilerServices.SpecialName]
        public CourseModule DeckCollection() => courseModule;

        public QuestionPage(String pModalTitle, Image pModalIcon, ContentPackage pPackage, Func<bool, ContentFolder> pFetchFolder)
            : base(pModalTitle, pModalIcon, StringTable.mig(), pPackage)
        {
            // The content-changed event gets its own action table here, so ShowActionPrompt can
            // add to it before any view registers.
            actionsByEvent[StringTable.ContentChangedEvent()] = new Dictionary<String, Action>();
            courseModule = new CourseModule(pPackage.DataDirectory());
            fetchFolder = pFetchFolder;
        }

        protected override Control CreateControl()
        {
            var split = ControlFactory.CreateSplitContainer();
            var vNavigateWidth = LayoutMetrics.GetScreenWidth();
            split.Width = vNavigateWidth;
            // The navigation pane takes a fifth of the screen width but at least 250: 1920 gives
            // 384, and 1000 gives 250.
            split.SplitterDistance = Math.Max(250, vNavigateWidth * 20 / 100);
            split.Panel2.BackColor = ThemeColors.SecondaryBackColor;
            materialTree = new MaterialTreeView(this);
            split.Panel1.Controls.Add(materialTree.GetPanelView());

            contentSplit = new SplitContainer
            {
                IsSplitterFixed = false,
                SplitterWidth = 8,
                Width = split.Panel2.Width
            };
            var nWidth = contentSplit.Width;
            contentSplit.Panel1.BackColor = ThemeColors.PrimaryBackColor;
            contentSplit.Panel2.BackColor = ThemeColors.PrimaryBackColor;
            // Panel2, holding the quick view, keeps its width when the window is resized.
            contentSplit.FixedPanel = FixedPanel.Panel2;
            // The quick view gets 30 percent of the width, at least 250, and the splitter sits
            // that far from the right: a width of 1500 gives 1500 - 450 = 1050, and 600 gives 600
            // - 250 = 350.
            contentSplit.SplitterDistance = nWidth - Math.Max(250, nWidth * 30 / 100);
            split.Panel2.Controls.Add(contentSplit);
            contentSplit.Dock = DockStyle.Fill;
            contentPanel = new ContentPanel(this);

            quickView = new MaterialQuickView(this, 50);
            contentSplit.Panel1.Controls.Add(contentPanel.GetControl());
            contentSplit.Panel2.Controls.Add(quickView.GetControl());
            split.SplitterMoved += OnSplitterMoved;
            contentSplit.SplitterMoved += OnContentSplitterMoved;
            return split;
        }

        protected override void LayoutControl()
        {
            //打开时布局
            Width();
            Height();
            var split = control as SplitContainer;
            // Each child view is sized to the panel that holds it, so this runs again after any
            // splitter move or section change.
            materialTree.ResizeLayout(split.Panel1.Width, split.Panel1.Height);
            contentPanel.ResizeLayout(contentSplit.Panel1.Width, contentSplit.Panel1.Height);
            quickView.ResizeLayout(contentSplit.Panel2.Width, contentSplit.Panel2.Height);
            // 子容器布局
            foreach (var view in pagesByKey.Values)
            {
                (view as ControlBase).SetBounds(split.Panel2.Left, split.Panel2.Top, split.Panel2.Width, split.Panel2.Height);
            }
        }

        /// <summary>
        /// A later registration under the same command replaces the earlier callback.
        /// </summary>
        public void ShowActionPrompt(Action pAction, String pCommand)
        {
            actionsByEvent[StringTable.ContentChangedEvent()][pCommand] = pAction;
        }

        public CourseModule GetNavigator()
        {
            return courseModule;
        }

        public MaterialTreeView GetListPanel()
        {
            return materialTree;
        }

        public void RefreshView()
        {
            var item = courseModule.GetSelectedLecture();
            // With no selected lecture the content area is hidden and the event is not raised.
            if (item == null)
            {
                contentSplit.Visible = false;
                MainToolbar.GetInstance().TitleItem.SetText(StringTable.CachedText54());
                return;
            }
            contentSplit.Visible = true;
            MainToolbar.GetInstance().TitleItem.SetText(item.GetFullPath());
            ShowMessage(StringTable.ContentChangedEvent());
        }

        public void ApplyFilterState(LectureItem pItem, Boolean refreshContent)
        {
            if (pItem == null || pItem.CanDelete())
                return;

            // The confirm callback removes the node from the tree, and refreshes only when
            // refreshContent is set.
            ControlFactory.ShowMessageDialog(String.Format(StringTable.DeleteItemConfirmFormat(), pItem.GetFullPath()), StringTable.DeleteItemTitle(), StringTable.ConfirmButtonText(), new Action<ModalDialog>(dialog =>
            {
                materialTree.RemoveItemNode(pItem);
                if (refreshContent)
                {
                    RefreshView();
                }
            }), null);
        }

        public override void Activate()
        {
            base.Activate();
            // Activation always refreshes, so the title and content match the current selection.
            RefreshView();
        }

        public override void Commit()
        {
        }

        public override Dictionary<String, Object> GetSettings()
        {
            return courseModule.Serialize(false);
        }

        public override Boolean Load(ContentPackage pPackage, Dictionary<String, Object> pCourseData)
        {
            return courseModule.Deserialize(pPackage.DataDirectory(), pCourseData);
        }

        public override void Refresh()
        {
            // Before CreateControl has run there is no tree to repopulate.
            if (!HasControl())
            {
                return;
            }
            materialTree.PopulateTree();
            RefreshView();
        }

        public override void ApplyObject(Object pModule)
        {
            var targetModule = pModule as CourseModule;
            courseModule.MergeFrom(targetModule);
        }

        public override void ApplyItem(ContentPackage pPackage)
        {
            courseModule.ResetTo(pPackage.DataDirectory());
        }

        public ContentFolder GetPanel(Boolean pIsNew)
        {
            return fetchFolder(pIsNew);
        }

        public void OpenSection(String pKey, ControlBase pView)
        {
            // Reopening the same view under its key does nothing; a different view under that key
            // is closed first, which runs its close handler.
            if (pagesByKey.Contains(pKey))
            {
                var view = pagesByKey[pKey] as ControlBase;
                if (view == pView)
                    return;
                view.Close();
            }
            var container = control as SplitContainer;
            pagesByKey[pKey] = pView;

            // The view's control is added to the right-hand panel and brought to the front so it
            // covers the content split; LayoutControl then gives it that panel's bounds.
            container.Panel2.Controls.Add(pView.GetControl());
            pView.GetControl().BringToFront();
            LayoutControl();
            // On close, the key and control are removed, the status text is updated for the key,
            // and the view is refreshed.
            pView.AddCloseHandler(delegate ()
            {
                this.pagesByKey.Remove(pKey);
                container.Panel2.Controls.Remove(pView.GetControl());
                this.ShowStatusText(pKey);
                this.RefreshView();
            });
        }

        public void ClearSelection()
        {
            ShowMessage(StringTable.SelectionClearedEvent());
        }

        /// <summary>
        /// Both splitters re-run the full layout, because moving either one changes the space of
        /// the panels it divides.
        /// </summary>
        private void OnSplitterMoved(Object pSender, SplitterEventArgs pSplitterEvent)
        {
            this.LayoutControl();
        }

        private void OnContentSplitterMoved(Object pSender, SplitterEventArgs pSplitterEvent)
        {
            this.LayoutControl();
        }
    }
}
