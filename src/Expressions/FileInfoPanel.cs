/*
 * Shows badges that describe the lecture currently selected in the main view's navigator, inside a
 * self-sizing left-to-right flow panel. UpdateInfo rebuilds the badges each time it is called.
 * Flashcards hide the panel, tests show their kind plus subject and season, and files show name,
 * size, page count and duration where these apply. GetControl hands out the same panel every time,
 * so callers keep one control whose content UpdateInfo replaces.
 */
namespace Expressions
{
    using Dialogs;
    using Editor;
    using Localization;
    using Lib;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Content;

    /// <summary>
    ///
    /// 展示文件信息
    /// </summary>
    internal class FileInfoPanel : ViewBase, IEditorSection
    {
        private Control infoPanel = null;
        private IMainView mainView;

        public FileInfoPanel(IMainView panel)
        {
            mainView = panel;
            Initialize();
        }

        private void Initialize()
        {
            infoPanel = new FlowLayoutPanel() { FlowDirection = FlowDirection.LeftToRight, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
        }
        public void UpdateInfo() 
        {
            // A lecture must be selected, because the result is used without a null check.
            LectureItem source = mainView.GetNavigator().GetSelectedLecture();
            
            // Old badges are cleared before the flashcard check, so a hidden panel holds none.
            infoPanel.Controls.Clear();
            Color c = ThemeColors.TabColor;
            
            if(source.IsFlashcard())
            {
                infoPanel.Visible = false;
                return;
            }
            infoPanel.Visible = true;
            if(source.IsTest())
            {
                LectureTestAttribute lta = source.GetTest();
                infoPanel.Controls.Add(ControlFactory.CreateBadge(lta.IsObjective?StringTable.ObjectiveTitle():StringTable.SubjectiveTitle(), c));
                infoPanel.Controls.Add(ControlFactory.CreateBadge(lta.Subject + StringTable.CachedText152() + lta.Season, c));
            }
            
            else
            {
                LectureFileAttribute lca = source.GetFile();

                infoPanel.Controls.Add(ControlFactory.CreateBadge(StringTable.FileNamePrefix() + lca.Filename, c));
                
                // Text files get no size badge.
                if (!lca.IsText())
                {
                    // Size is shown in kilobytes up to 2000 and in megabytes above that, using
                    // integer division. For example, 5,000,000 bytes gives 4882 KB, which becomes
                    // 4 MB.
                    long fso = lca.FileSize / 1024;
                    string unit = StringTable.KilobyteUnit();
                    if(fso > 2000)
                    {
                        fso /= 1024;
                        unit = StringTable.MegabyteUnit();
                    }

                    infoPanel.Controls.Add(ControlFactory.CreateBadge(string.Format(StringTable.FileSizeFormat(), fso, unit), c));
                }
                if (lca.PageCount > 0)
                    infoPanel.Controls.Add(ControlFactory.CreateBadge(string.Format(StringTable.PageCountFormat(), lca.PageCount), c));
                // Duration is converted to an int and formatted by ToCountDownHMS. A duration of
                // zero or less adds no badge.
                if(lca.Duration > 0)
                {
                    string dur = TimeConverter.ToCountDownHMS(Convert.ToInt32(lca.Duration));
                    infoPanel.Controls.Add(ControlFactory.CreateBadge(StringTable.DurationPrefix() + dur, c));
                }
            }
        }

        public Control GetControl() => infoPanel;

        public void ResizeLayout(int displayType, int contentType)
        {
            
        }
    }
}
