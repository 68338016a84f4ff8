/*
 * Builds a two-level split layout. The entry list sits in the left panel of the root split. The
 * right panel holds an inner split with the tree view and detail view, and any panes added by
 * OpenPane are stacked on top of it. Every splitter move goes through ResizePanes, which passes
 * the current panel sizes to each child view and each open pane. The entry data lives in
 * pageEntries, and the overrides that return or take dictionaries, load or reset data all pass
 * through to it. RefreshSelection hides the inner split whenever nothing is selected.
 * EditableEntry and ReadOnlyEntry differ only in their data type and in the boolean their override
 * returns.
 */
using a;
using b;
using c;
using d;
using App.Controls;
using App.Shapes;
using App.Rendering;
using App.PageEditor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace App.PageEditor
{
    class WorkspacePane : yn, rz
    {
        public ls Entries
        {
            get => this.pageEntries;
        }
        /// <summary>
        /// Puts an empty action dictionary under the Labels.mya() key of jso before any view mode
        /// registers into it. The factory is kept and called later by the mc-returning method.
        /// </summary>
        public WorkspacePane(string title, Image icon, mb documentType, Func<bool, mc> seedProvider) : base(title, icon, Labels.lkb(), documentType)
        {
            jso[Labels.mya()] = new Dictionary<string, System.Action>();

            this.pageEntries = new ls(documentType.eyw());
            this.entryFactory = seedProvider;
        }

        #region Group: Layout

        /// <summary>
        /// The root splitter distance is the larger of 250 and 20% of the screen width: 384 for
        /// 1920, and 250 for 1000. The inner split keeps Panel2 fixed and gives it the larger of
        /// 250 and 30% of its width, so a width of 1000 puts the splitter at 700.
        /// </summary>
        protected override Control CreateContent()
        {
            SplitContainer rootContainer = UiFactory.jpx();
            int userScreenWidth = si.gxb();
            rootContainer.Width = userScreenWidth;
            rootContainer.SplitterDistance = Math.Max(250, userScreenWidth * 20 / 100);
            rootContainer.Panel2.BackColor = Palette.ibf;

            this.entryList = new wq(this);
            rootContainer.Panel1.Controls.Add(this.entryList.jex());

            this.splitter = new SplitContainer()
            {
                IsSplitterFixed = false,
                SplitterWidth = 8,
                Width = rootContainer.Panel2.Width,
            };
            // This width is read before Dock is set to Fill, so the distance is based on Panel2's
            // width at build time.
            int finer_container_width = this.splitter.Width;
            this.splitter.Panel1.BackColor = Palette.ibe;
            this.splitter.Panel2.BackColor = Palette.ibe;
            this.splitter.FixedPanel = FixedPanel.Panel2;
            this.splitter.SplitterDistance = finer_container_width - Math.Max(250, finer_container_width * 30 / 100);
            rootContainer.Panel2.Controls.Add(this.splitter);
            this.splitter.Dock = DockStyle.Fill;

            this.treeView = new xd(this);
            this.detailView = new wh(this, 50);
            this.splitter.Panel1.Controls.Add(this.treeView.__n52971bcba71a75792dbd36ac());
            this.splitter.Panel2.Controls.Add(this.detailView.__n52971bcba71a75792dbd36ac());

            // The handlers are hooked up only after every child exists, because ResizePanes uses
            // all of them.
            rootContainer.SplitterMoved += this.OnRootSplitterMoved;
            this.splitter.SplitterMoved += this.OnSplitterMoved;

            return rootContainer;
        }

        /// <summary>
        /// Each open pane gets the bounds of the root's right panel, so it covers the same area as
        /// the inner split.
        /// </summary>
        protected override void ResizePanes()
        {
            this.jsw();
            this.jsx();

            SplitContainer rootContainer = this.rootSplit as SplitContainer;
            this.entryList.RefreshLayout(
                rootContainer.Panel1.Width,
                rootContainer.Panel1.Height
            );
            this.treeView.__nabfbd10daf8965c8860b3582(
                this.splitter.Panel1.Width,
                this.splitter.Panel1.Height
            );
            this.detailView.ResizePreview(
                this.splitter.Panel2.Width,
                this.splitter.Panel2.Height
            );
            foreach (object userControl in this.openPanes.Values)
                (userControl as IPane).__nabfbd10daf8965c8860b3582(
                    rootContainer.Panel2.Left,
                    rootContainer.Panel2.Top,
                    rootContainer.Panel2.Width,
                    rootContainer.Panel2.Height
                );
        }

        #endregion

        #region Group: Event Handlers

        /// <summary>
        /// Stores the action for a view mode id, replacing any earlier action with the same id.
        /// </summary>
        public void __nabfbd10daf8965c8860b3582(Action action, String view_mode_id)
        {
            this.jso[Labels.mya()][view_mode_id] = action;
        }

        #region Group: Common Getters

        public ls __nabfbd10daf8965c8860b3582()
        {
            return this.pageEntries;
        }

        public wq GetEntryList()
        {
            return this.entryList;
        }

        #endregion

        /// <summary>
        /// With no selected entry, the inner split is hidden and Labels.kch() is passed to cqu in
        /// place of the entry's ewr() value.
        /// </summary>
        public void RefreshSelection()
        {
            IEntry tmp_SelectedVersion = this.pageEntries.euv();
            if (tmp_SelectedVersion == null)
            {
                this.splitter.Visible = false;
                ys.jue().jtx().cqu(Labels.kch());
                return;
            }

            this.splitter.Visible = true;
            ys.jue().jtx().cqu(tmp_SelectedVersion.ewr());
            this.jsv(Labels.mya());
        }
        /// <summary>
        /// Does nothing for a null entry or one whose ewp() is true. Otherwise the callback given
        /// to jpw refreshes the entry list with this entry and, if restore_text_editor is set, runs
        /// RefreshSelection again.
        /// </summary>
        public void RemoveEntry(IEntry version, bool restore_text_editor)
        {
            if (version == null || version.ewp())
                return;

            UiFactory.jpw(
                String.Format(Labels.myb(), version.ewr()),
                Labels.myc(),
                Labels.lpl(),
                (_) => {
                    this.entryList.RefreshLayout(version);
                    if (restore_text_editor)
                        this.RefreshSelection();
                }
            );
        }
        public override void __n537257adfe56263f50e0da3d()
        {
            base.__n537257adfe56263f50e0da3d();
            this.RefreshSelection();
        }
        public override void OnDeactivated()
        {
        }
        public override Dictionary<string, object> __n648adff0da05c86c04b2700b()
        {
            return this.pageEntries.euo(false);
        }

        public override bool __nabfbd10daf8965c8860b3582(mb documentType, Dictionary<string, object> data)
        {
            return this.pageEntries.euq(documentType.eyw(), data);
        }

        /// <summary>
        /// Stops early when jsu() is false. Otherwise it calls jfb on the entry list and then
        /// updates the selection view.
        /// </summary>
        public override void __nf4e48e664a603543865edc77()
        {
            if (!this.jsu())
                return;
            this.entryList.jfb();
            this.RefreshSelection();
        }

        public override void __nabfbd10daf8965c8860b3582(object data)
        {
            ls view_model = data as ls;
            this.pageEntries.euq(view_model);
        }

        public override void __nabfbd10daf8965c8860b3582(mb documentType)
        {
            this.pageEntries.eus(documentType.eyw());
        }

        /// <summary>
        /// Passes the lazy flag to the factory given to the constructor.
        /// </summary>
        public mc __nabfbd10daf8965c8860b3582(bool lazy)
        {
            return entryFactory(lazy);
        }
        #endregion

        #region Group: Public API

        /// <summary>
        /// Reopening a tab id with the same control does nothing. With a different control, the old
        /// one has __n21c067dc6baf8054608a6d16 called and its dictionary entry is replaced.
        /// BringToFront places the new control above the inner split, and ResizePanes gives it its
        /// size.
        /// </summary>
        public void OpenPane(String tabid, IPane control)
        {
            if (this.openPanes.Contains(tabid))
            {
                IPane loaded_user_control = this.openPanes[tabid] as IPane;
                if (loaded_user_control == control)
                    return;
                loaded_user_control.__n21c067dc6baf8054608a6d16();
            }
            SplitContainer container = this.rootSplit as SplitContainer;
            this.openPanes[tabid] = control;
            container.Panel2.Controls.Add(control.__nabfbd10daf8965c8860b3582());
            control.__nabfbd10daf8965c8860b3582().BringToFront();
            this.ResizePanes();
            // The callback registered on the control removes the tab id and the control, calls the
            // inherited method with tabid, and then restores the selection view.
            control.__nabfbd10daf8965c8860b3582(() => {
                this.openPanes.Remove(tabid);
                container.Panel2.Controls.Remove(control.__nabfbd10daf8965c8860b3582());
                this.__n5b09f1760f9afd982528ff0e(tabid);
                this.RefreshSelection();
            });
        }

        /// <summary>
        /// Calls jsv with Labels.myd() where RefreshSelection uses Labels.mya().
        /// </summary>
        public void ShowEmptyPane()
        {
            this.jsv(Labels.myd());
        }

        #endregion

        private void OnRootSplitterMoved(object _, SplitterEventArgs __)
        {
            this.ResizePanes();
        }

        private void OnSplitterMoved(object _, SplitterEventArgs __)
        {
            this.ResizePanes();
        }

        #region Group: Fields

        readonly ls pageEntries;
        wq entryList;
        SplitContainer splitter;
        xd treeView;
        wh detailView;
        readonly Func<bool, mc> entryFactory;
        #endregion

    }
}

namespace App.Quiz
{
    /// <summary>
    /// Uses ma as its data and returns true from the override.
    /// </summary>
    internal class EditableEntry : EntryBase
    {
        public EditableEntry(string title, Image icon, mb documentType)
            : base(title, icon, Labels.ljz(), documentType)
        {
            this.entryData = new ma(documentType.eyw());
        }

        public override bool __n2c40b6fe0743c77103277e46()
        {
            return true;
        }
    }
    /// <summary>
    /// Uses mv as its data and returns false from the override.
    /// </summary>
    internal class ReadOnlyEntry : EntryBase
    {
        public ReadOnlyEntry(string title, Image icon, mb documentType)
            : base(title, icon, Labels.lka(), documentType)
        {
            this.entryData = new mv(documentType.eyw());
        }

        public override bool __n2c40b6fe0743c77103277e46()
        {
            return false;
        }
    }
}
