/*
 * Shows the selected lecture's file material in a media player, PDF viewer, line-numbered text
 * editor or picture box, or shows a placeholder message for remote and URL sources. UpdateInfo
 * clears the panel, releases the previous PDF and media, and adds only the viewer that matches the
 * file type. Text edits are written back to the lecture on every key release and through
 * EditorInputBinder. PDF and media resources are released again when the panel is hidden and when
 * the selection moves to a lecture with a local file.
 */
using ContentEditor;
using ContentEditor.Properties;
using Lib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using App.Search;
using Dialogs;
using Editor;
using Localization;

namespace Expressions
{
    internal class FilePanel : ViewBase, IEditorSection
    {
        private const string FILE_MATERIAL_CONTAINER = "file_material_container";
        //controls
        private IMainView mainDisplay;
        private Control cont;
        private Ionic.WinForms.RichTextBoxEx materialTextContent;
        private PictureBox materialImageContent;
        private PdfiumViewer.PdfViewer materialPDFContent;
        private AxWMPLib.AxWindowsMediaPlayer materialMediaContent;
        private EditorInputBinder TextFormatter;

        private Label placeholderMessage;

        /// <summary>
        /// All viewers are listed here so ResizeLayout can set one width on each, including those
        /// not shown.
        /// </summary>
        private List<Control> controls;

        public FilePanel(IMainView mainView)
        {
            this.controls = new List<Control>();

            mainDisplay = mainView;

            mainView.ShowConfirmation(StringTable.LocalFile(), new Action(onSelect), StringTable.LoadFileMaterials());

            setupUI();
        }

        private void setupUI()
        {
            // s1 is the PDF viewer height; s2 is the text editor and picture box height.
            int s1 = 600;
            int s2 = 300;

            cont = new FlowLayoutPanel() { FlowDirection = FlowDirection.TopDown, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };

            materialTextContent = ControlFactory.CreateLineNumberedEditor(100, s2, 0, 0);
            materialImageContent = new PictureBox() { SizeMode = PictureBoxSizeMode.Zoom, Height=s2 };

            materialMediaContent = new AxWMPLib.AxWindowsMediaPlayer();
            materialMediaContent.Height = 500;

            materialPDFContent = new PdfiumViewer.PdfViewer() { Height = s1, ShowBookmarks = false };
            placeholderMessage = ControlFactory.CreateLabel(StringTable.LoadingFileMaterial(), 0, 0, 100, 100, null);
            placeholderMessage.Font = AppFonts.LargeFont;
            placeholderMessage.TextAlign = ContentAlignment.MiddleCenter;

            controls.Add(materialMediaContent);
            controls.Add(materialImageContent);
            controls.Add(materialTextContent);
            controls.Add(materialPDFContent);
            controls.Add(placeholderMessage);

            // Each key release writes the whole text back to the lecture and posts a change
            // message.
            materialTextContent.KeyUp += TextChange;
            // The binder gets the same write-back callback plus the copy check below.
            TextFormatter = new EditorInputBinder(materialTextContent, this.doDataUpdate, this.checkFormatError);

            // Hiding the panel releases the PDF document and clears the player's URL.
            cont.VisibleChanged += resetMedia;
        }

        private void resetMedia(object sender, EventArgs e)
        {
            if (!cont.Visible)
            {
                resetMediaContainer();
            }
        }

        private void TextChange(object sender, KeyEventArgs e)
        {
            doDataUpdate();
        }

        private void doDataUpdate()
        {
            this.mainDisplay.GetNavigator().GetSelectedLecture().SetTextContent(materialTextContent.Text);
            this.mainDisplay.ShowMessage(StringTable.TextContentChanged());
        }

        /// <summary>
        /// Returns false when there is no current topic; otherwise it returns the topic's
        /// TryCopyContent result for the two texts.
        /// </summary>
        private bool checkFormatError(string initialText, string finalText)
        {
            CourseTopic kt = this.mainDisplay.GetNavigator().CurrentTopic();
            if (kt == null)
            {
                return false;
            }
            return kt.TryCopyContent(initialText, finalText);
        }

        public Control GetControl()
        {
            return cont;
        }

        /// <summary>
        /// Sets the width on every viewer, including those not attached to the panel, so the next
        /// one shown already fits. Heights stay as set in setupUI.
        /// </summary>
        public void ResizeLayout(int width, int height)
        {
            foreach (Control control in controls)
            {
                control.Width = width;
            }            
        }

        public void UpdateInfo()
        {
            LectureItem lecture = mainDisplay.GetNavigator().GetSelectedLecture();

            // Lectures that are not files only hide the panel; its contents are left as they are.
            if (!lecture.IsFile())
            {
                cont.Visible = false;
                return;
            }


            // Clearing and then resetting ensures that only one viewer is attached and that the
            // previous PDF and media are released first.
            this.cont.Controls.Clear();
            resetMediaContainer();
            Content.LectureFileAttribute attrs = lecture.GetFile();
            // A missing file leaves the panel visible but empty and shows a notification.
            if (lecture.IsMissingFile())
            {
                cont.Visible = true;
                NotificationHelper.ShowNotification(StringTable.LoadingFileMaterials(), StringTable.FileLoadingMaterialMessage(), null);
                return;
            }

            if (attrs.IsRemoteSource())
            {
                placeholderMessage.Text = StringTable.FileMaterialFromRemoteServer();
                cont.Controls.Add(placeholderMessage);
            }
            else if (attrs.IsUrlSource())
            {
                placeholderMessage.Text = StringTable.FileMaterialFromUrlAddr();
                cont.Controls.Add(placeholderMessage);
            }
            else if (attrs.IsMedia())
            {
                cont.Controls.Add(materialMediaContent);
                TaskRunner.Run(() =>
                {
                    materialMediaContent.settings.autoStart = false;
                    materialMediaContent.URL = lecture.GetFilePath();
                }, 500);
            }
            else if (attrs.IsPDF())
            {
                cont.Controls.Add(materialPDFContent);
                // Opens the file read-only; the previous document was disposed by
                // resetMediaContainer above.
                materialPDFContent.Document = PdfiumViewer.PdfDocument.Load(new FileStream(lecture.GetFilePath(), FileMode.Open, FileAccess.Read));
            }
            else if (attrs.IsText())
            {
                cont.Controls.Add(materialTextContent);
                materialTextContent.Text = lecture.GetTextContent();
            }
            else if (attrs.IsImage())
            {
                cont.Controls.Add(materialImageContent);
                materialImageContent.Image = CustomGraphics.ImageFromFile(lecture.GetFilePath());
            }else if (attrs.IsSpreadsheet())
            {
                cont.Controls.Add(materialImageContent);
                materialImageContent.Image = Resources.spreadsheet_file;
            }
            else if (attrs.IsZip())
            {
                cont.Controls.Add(materialImageContent);
                materialImageContent.Image = Resources.zip_file;
            }

            cont.Visible = true;
            System.GC.Collect();
        }

        /// <summary>
        /// Disposes the current PDF document if there is one, then resets the player's URL. Any
        /// exception the player throws is swallowed so the reset still completes.
        /// </summary>
        private void resetMediaContainer()
        {
            materialPDFContent.Document?.Dispose();

            try
            {
                materialMediaContent.URL = StringTable.CachedText54();
            }
            catch
            {

            }
            System.GC.Collect();
        }

        private void onSelect()
        {
            LectureItem keyValue = mainDisplay.GetNavigator().GetSelectedLecture();
            if(keyValue == null)
            {
                return;
            }
            
            // Resetting is needed only when the new selection has a local file.
            if (!keyValue.HasLocalFile())
            {
                return;
            }

            resetMediaContainer();
        }
    }
}
