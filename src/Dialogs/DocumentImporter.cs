/*
 * Lets the user tick lecture items and enter a note, reads the ticked items' text and passes it to
 * an AnswerValidator whose result replaces the answers of one chosen item. The confirm handler
 * gathers the ticked items into selecteds and awaits RunImportAsync. RunImportAsync reads text
 * files directly and PDF files page by page on a worker thread, then starts the validator. The
 * validator's Completed, Failed and Stopped events end the run through SaveTemplates,
 * FaildTempletCreate and StopTempletCreate. processId, which holds the status-panel item, keeps a
 * second run from starting while one is under way.
 */
using ContentEditor;
using Adapters;
using App.Search;
using Editor;
using Localization;
using NiceViews;
using PdfiumViewer;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Dialogs
{
    /// <summary>
    /// 自動IAR 模板
    /// </summary>
    class DocumentImporter
    {
        /// <summary>
        /// usedIAR is the item whose answers are replaced on success, and complete runs after that
        /// replacement.
        /// </summary>
        public DocumentImporter(List<LectureItem> IARs, LectureItem usedIAR, Action complete)
        {
            this.IARs = IARs;
            selectedIAR = usedIAR;
            onTempletCompelte = complete;
        }

        List<LectureItem> IARs = new List<LectureItem>();
        LectureItem selectedIAR;
        ModalDialog config;
        string templetTitle = StringTable.CachedText54();
        /// <summary>
        /// Created for each run in RunImportAsync and kept so that the cancel button can ask it to
        /// stop.
        /// </summary>
        AnswerValidator IARai;

        

        List<LectureItem> selecteds = new List<LectureItem>();
        private Action onTempletCompelte;
        /// <summary>
        /// Status-panel id of the running import; while it holds a non-empty id the confirm button
        /// does nothing, and ResetProcess puts back its starting value.
        /// </summary>
        string processId = StringTable.CachedText54();
        /// <summary>
        /// Set by the cancel button and checked once the files have been read.
        /// </summary>
        bool stopRequested;

        public void ShowImportDialog()
        {
            config = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);
            config.SetTitle(StringTable.nbl());
            config.AddControl(ControlFactory.CreateLineLabel(StringTable.nbm(), 100, 0, 0), 1f, false, StringTable.CachedText54());
            // One checkbox for each entry of IARs at the same index, so the confirm handler can
            // map each ticked box back to its item.
            CheckBox[] iARBoxs = new CheckBox[IARs.Count];
            
            for (int i = 0; i < iARBoxs.Length; i++)
            {
                iARBoxs[i] = ControlFactory.CreateCheckBox(IARs[i].GetName(), 30, 0, 0, true);
                config.AddControl(iARBoxs[i], 1f, false, StringTable.CachedText54());
            }
            config.AddControl(ControlFactory.CreateLineLabel(StringTable.nbn(), 100, 0, 0), 1f, false, StringTable.CachedText54());
            TextBox txt_title = ControlFactory.CreateTextBox(100, 200, 0, 0);
            txt_title.Multiline = true;
            txt_title.ScrollBars = ScrollBars.Vertical;
            config.AddControl(txt_title, 1f, false, StringTable.CachedText54());

            config.SetResizable(false);

            config.AddButton(StringTable.mth(), null, async delegate
            {
                if (!string.IsNullOrEmpty(processId))    //如果正在執行，就略過。
                {
                    return;
                }
                selecteds.Clear();
                // Collects the ticked items in the order of IARs.
                for (int j = IARs.Count, i =0; i < j; i++)
                {
                    if (iARBoxs[i].Checked)
                        selecteds.Add(IARs[i]);
                }
                // With nothing ticked, a notification is shown and the dialog stays open.
                if (selecteds.Count == 0)
                {
                    NotificationHelper.ShowNotification(StringTable.nbl(), StringTable.oin(), null);
                    return;
                }

                this.templetTitle = txt_title.Text.Trim();

                // The click handler returns while the files are still read; a failure to read one
                // ends the run as a failed request does.
                try
                {
                    await RunImportAsync();
                }
                catch (Exception ex)
                {
                    FaildTempletCreate(ex.Message);
                }

            }, StringTable.CachedText54(), StringTable.CachedText54());

            config.AddSecondaryButton(StringTable.CachedText207(), null, delegate
            {
                // Both flags are set because cancel may come while files are being read, before
                // IARai exists, or while the validator runs.
                stopRequested = true;
                if (IARai != null)
                    IARai.StopRequested = true;
                config.CloseDialog();
            }, StringTable.CachedText54(), StringTable.CachedText54());

            config.Show(MainForm.GetInstance());
        }

        async Task RunImportAsync()
        {
             // Taking the id here, before the first await, makes the confirm guard reject further
             // clicks as soon as the run begins.
             processId = StatusPanel.GetInstance().AddItem(StringTable.oio(), ContentEditor.Properties.Resources.cards, Lib.ItemAlignment.Center, null);

            // texts and mds are filled in step: each item read adds its text to one list and its
            // full path to the other at the same index, and items that are neither text nor PDF
            // are skipped in both.
            List<string> texts = new List<string>();
            List<string> mds = new List<string>();

            await Task.Run(delegate
            {
                for (int i = selecteds.Count, j = 0; j < i; j++)
                {
                    LectureItem one = selecteds[j];
                    if (one.GetFile().IsText())
                    {
                        texts.Add(one.GetTextContent());
                        mds.Add(one.GetFullPath());
                    }
                    else if (one.GetFile().IsPDF())
                    {
                        PdfDocument pdf = PdfDocument.Load(one.GetFilePath());
                        string text = StringTable.CachedText54();
                        // Page texts are joined with a separator added after every page, including
                        // the last.
                        for (int p = 0; p < pdf.PageCount; p++)
                        {
                            text += pdf.GetPdfText(p) + StringTable.CachedText71();
                        }
                        texts.Add(text);

                        mds.Add(one.GetFullPath());
                    }
                }
            });
            // A cancel pressed while the files were read stops the run before the validator starts.
            if (stopRequested)
            {
                StopTempletCreate();
                return;
            }
            // Each text goes in as a question, with the matching path as its answer and the title
            // as ExtraNote.
            this.IARai = new AnswerValidator
            {
                Questions = texts,
                Answers = mds,
                ExtraNote = templetTitle
            };
            // Handlers are attached before Restart, since an outcome raised earlier would reach no
            // handler.
            this.IARai.Completed += SaveTemplates;
            this.IARai.Failed += FaildTempletCreate;
            this.IARai.Stopped += StopTempletCreate;
            this.IARai.Restart();
        }

        private void SaveTemplates(List<string> result)
        {
            // The existing answers are cleared and replaced wholesale by the validator's result
            // list.
            this.selectedIAR.GetAnswers().Clear();
            this.selectedIAR.GetAnswers().AddRange(result);
            
            CloseWIndow();
            this.onTempletCompelte?.Invoke();
        }

        /// <summary>
        /// Also called by the confirm handler when reading a file throws, so the message shown is
        /// then the exception's message.
        /// </summary>
        private void FaildTempletCreate(string errorMsg)
        {
            ResetProcess();
            ControlFactory.ShowMessageDialog(errorMsg, StringTable.nbl(), StringTable.CachedText54());
        }

        private void StopTempletCreate()
        {
            ResetProcess();
        }

        /// <summary>
        /// Closes the dialog only if it still exists, then removes the status item.
        /// </summary>
        private void CloseWIndow()
        { 
            if (config != null && !config.IsDisposed)
            {
                config.CloseDialog();
            }
            StatusPanel.GetInstance().RemoveItem(processId);
        }

        /// <summary>
        /// Removing the status item and restoring processId lets the confirm button start a new
        /// run.
        /// </summary>
        private void ResetProcess()
        {
            StatusPanel.GetInstance().RemoveItem(processId);
            processId = StringTable.CachedText54();
        }
    }
}
