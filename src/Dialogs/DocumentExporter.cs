/*
 * Turns a question set into an HTML preview, a PDF or a spreadsheet. ShowPreview and
 * ShowFilledPreview build their HTML inside a WebView2 readiness callback. They map virtual host
 * names to local folders so the page can load its images, then show it in a large modal whose
 * button passes the same WebView2 to PrintPdfAsync. ShowSettingsDialog collects header values and
 * hands them to ShowFilledPreview, which fills placeholders in a bundled header template.
 * SaveAsExcel and SaveAsCsv go through SaveDocumentAsync, which runs TryExportSpreadsheet on a
 * worker thread to write the rows from BuildRows: a header row, then one row per question.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using MiniExcelLibs;
using MiniExcelLibs.Csv;
using MiniExcelLibs.OpenXml;
using NiceViews;
using System.Linq;
using System.Threading.Tasks;
using ContentEditor.Properties;
using Editor;
using Localization;
namespace Dialogs
{
    class DocumentExporter
    {
        public static void ShowPreview(QuestionSet questionSet)
        {
            var webView = ControlFactory.CreateWebView2((view, ready) =>
            {
                if (!ready)
                    return;

                // Maps a host name derived from the set's name, with one substring replaced, onto
                // the set's content folder, so resource URLs in the generated HTML that use that
                // host resolve to local files; the mapping has to exist before NavigateToString
                // loads the page.
                view.CoreWebView2.SetVirtualHostNameToFolderMapping(questionSet.Name().Replace(StringTable.CachedText71(), StringTable.CachedText54()), questionSet.ContentPath(), CoreWebView2HostResourceAccessKind.Allow);
                string final_html = QuestionFormatter.FormatAllQuestions(questionSet, true, true, true, true);
                // A block holding the workspace name, a separator and the set name is put in front
                // of the questions as a title, and the result is wrapped in an inline span.
                final_html = QuestionFormatter.WrapInlineSpan(QuestionFormatter.WrapBlock(questionSet.Workspace.GetName() + StringTable.CachedText92() + questionSet.Name()) + final_html);
                final_html = QuestionFormatter.WrapWithClass(final_html, QuestionFormatter.GetBlankLine());
                view.CoreWebView2.NavigateToString(final_html);
            });

            var modal = ControlFactory.CreateModal(NiceViews.ModalSize.LARGE, NiceViews.ModalSize.LARGE);
            modal.AddControl(webView, 1f, 1f, false, StringTable.CachedText54());
            modal.SetCancelText(StringTable.PreviewHint());
            modal.SetResizable(false);
            // The print button starts PrintPdfAsync on the WebView2 shown in this modal, so the
            // PDF is rendered from the page currently displayed.
            modal.AddButton(StringTable.CachedText161(), null, (sender, e) => { PrintPdfAsync(webView); }, StringTable.CachedText54(), StringTable.CachedText54());
            modal.SetTitle(StringTable.PreviewTitlePrefix() + questionSet.Workspace.GetName() + StringTable.CachedText92() + questionSet.Name());
            modal.ShowDialog();
        }

        /// <summary>
        /// Asks for a target path, prints the loaded page to that file in portrait using settings
        /// created from the control's own environment, and shows a success or failure notice;
        /// cancelling the dialog ends the method without printing.
        /// </summary>
        private static async Task PrintPdfAsync(WebView2 webView)
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = StringTable.PdfFileName();
            saveFileDialog.Filter = StringTable.PdfFilter();
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            var pdf_file_path = saveFileDialog.FileName;
            var printSettings = webView.CoreWebView2.Environment.CreatePrintSettings();
            printSettings.Orientation = CoreWebView2PrintOrientation.Portrait;
            if (await webView.CoreWebView2.PrintToPdfAsync(pdf_file_path, printSettings))
            {
                NotificationHelper.ShowNotification(StringTable.PdfSaveTitle(), StringTable.PdfSaved(), null);
            }
            else
            {
                NotificationHelper.ShowNotification(StringTable.PdfSaveTitle(), StringTable.PdfNotSaved(), null);
            }
        }

        public static void SaveAsExcel(QuestionSet questionSet)
        {
            SaveDocumentAsync(questionSet, StringTable.ExcelExtension());
        }

        public static void SaveAsCsv(QuestionSet questionSet)
        {
            SaveDocumentAsync(questionSet, StringTable.CsvExtension());
        }
        public static async Task SaveDocumentAsync(QuestionSet questionSet, string extension)
        {
            var saveFileDialog = new SaveFileDialog();

            saveFileDialog.FileName = StringTable.CachedText290() + extension;
            // Both the suggested file name and the single filter entry are built around the
            // extension passed in, so SaveAsCsv and SaveAsExcel differ only in that string.
            saveFileDialog.Filter = StringTable.ExportFilterPrefix() + extension + StringTable.ExportFilterMiddle() + extension + StringTable.ExportFilterSuffix();
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                var filePath = saveFileDialog.FileName;

                // The export runs off the UI thread. Its bool result picks the saved or the failed
                // notice.
                bool saved = await Task.Run(() => TryExportSpreadsheet(questionSet, filePath));
                NotificationHelper.ShowNotification(StringTable.ExportTitle(), saved ? StringTable.ExportSaved() : StringTable.SaveFailed(), null);
            }
        }


        /// <summary>
        /// Every exception from building or writing is caught and turned into false, which the
        /// caller shows as the failed notice; an existing file at filePath is overwritten.
        /// </summary>
        public static bool TryExportSpreadsheet(QuestionSet questionSet, string filePath)
        {
            try
            {
                // The format follows the path finally chosen: a path ending in the CSV extension
                // is written as CSV, anything else as XLSX, whichever dialog produced it.
                var isCSV = filePath.EndsWith(StringTable.CsvExtension());
                var rows = BuildRows(questionSet);


                if (isCSV)
                {
                    var csvConfiguration = new CsvConfiguration()
                    {
                        Seperator = ',',
                    };
                    // printHeader is off because BuildRows already puts the header texts in its
                    // first row.
                    MiniExcel.SaveAs(filePath, rows, printHeader: false, sheetName: StringTable.SheetName(), excelType: ExcelType.CSV, overwriteFile: true, configuration: csvConfiguration);
                }
                else
                {
                    var xlsxConfiguration = new OpenXmlConfiguration()
                    {
                        TableStyles = TableStyles.None,
                    };
                    MiniExcel.SaveAs(filePath, rows, printHeader: false, sheetName: StringTable.SheetName(), excelType: ExcelType.XLSX, overwriteFile: true, configuration: xlsxConfiguration);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Three lists stay aligned by index: columns holds the dictionary keys, cc the header
        /// texts and map one writer per column, while i counts them. With numbering and four
        /// options, i ends at 1 + 4 + 5 = 10: question, four options and five trailing columns.
        /// </summary>
        public static List<Dictionary<string, object>> BuildRows(QuestionSet questionSet)
        {
            var rows = new List<Dictionary<string, object>>();

            List<Action<QuizQuestion, Dictionary<string, object>, string>> map = new List<Action<QuizQuestion, Dictionary<string, object>, string>>();

            var columns = new List<string>();
            columns.Add(StringTable.FirstColumnKey());
            var i = 1;

            var cc = new List<string>();

            cc.Add(StringTable.QuestionHeader());
            map.Add((q, row, col) =>
            {
                row[col] = q.Question;
            });
            // Option columns exist only when the set uses numbering; their count is the largest
            // option count in the set, so questions with fewer options get blank cells.
            if (questionSet.UsesNumbering())
            {
                var optionCount = questionSet.MaxOptionCount();
                for (int j = 0; j < optionCount; j++)
                {
                    cc.Add(StringTable.OptionHeader());
                    columns.Add(StringTable.ColumnKeyPrefix() + (++i));

                    // The loop variable is copied so each writer keeps its own option index rather
                    // than the value j has after the loop.
                    int idx = j;
                    map.Add((q, row, col) =>
                    {
                        if (idx < q.Options.Count)
                            row[col] = q.Options[idx];
                        else
                            row[col] = StringTable.CachedText54();
                    });
                }
            }
            // Only keys and header texts are added here; the five matching writers are appended
            // below in the same order, which keeps map aligned with columns and cc.
            foreach (var h in new[] { StringTable.AnswerHeader(), StringTable.ExplanationHeader(), StringTable.MarkHeader(), StringTable.TopicHeader(), StringTable.LevelHeader() })
            {
                columns.Add(StringTable.ColumnKeyPrefix() + (++i));
                cc.Add(h);
            }
            map.Add((q, row, col) =>
            {
                // Answers that are invalid or not multiple choice are written as stored; the rest
                // are turned into letters.
                if (!q.IsAnswerValid() || !q.IsMultipleChoice())
                {
                    row[col] = q.Answer;
                }
                else
                {
                    var nn = q.GetAnswerNumbers();
                    if (nn == null || nn.Length == 0)
                        row[col] = StringTable.CachedText54();
                    else
                    {
                        // Adding 64 turns number 1 into U+0041 'A', so answer numbers 1 and 3
                        // become A and C, joined by the separator string.
                        row[col] = string.Join(StringTable.CachedText367(), nn.Select(z => char.ConvertFromUtf32(z + 64)));
                    }
                }
            });
            map.Add((q, row, col) =>
            {
                row[col] = q.Explanation;
            });
            map.Add((q, row, col) =>
            {
                row[col] = q.Mark;
            });
            map.Add((q, row, col) =>
            {
                row[col] = q.Topic;
            });
            map.Add((q, row, col) =>
            {
                row[col] = q.Level;
            });

            // This first row maps each column key to its header text, so the sheet's first line
            // carries the headers.
            var dup = new Dictionary<string, object>();
            for (int x = 0; x < i; x++)
            {
                dup[columns[x]] = cc[x];
            }
            rows.Add(dup);

            questionSet.ForEachQuestion((q) =>
            {
                var z = new Dictionary<string, object>();

                for (int x = 0; x < i; x++)
                {
                    map[x].Invoke(q, z, columns[x]);
                }
                rows.Add(z);
            });


            return rows;
        }



        /// <summary>
        /// Prefills the company name from settings and the workspace name; the preview button reads
        /// the edited values, keyed by field key, hides this form and opens the filled preview.
        /// </summary>
        public static void ShowSettingsDialog(QuestionSet questionSet)
        {
            var modal = ControlFactory.CreateModal(NiceViews.ModalSize.MEDIUM, NiceViews.ModalSize.MEDIUM);


            modal.AddTextField(StringTable.CompanyNameLabel(), 1f, AppSettings.companyName, false, StringTable.CompanyNameKey(), (App.Search.BindingSource)null);
            modal.AddTextField(StringTable.WorkspaceNameLabel(), 1f, questionSet.Workspace.GetName(), false, StringTable.WorkspaceNameKey(), (App.Search.BindingSource)null);
            modal.SetCancelText(StringTable.CachedText207());
            modal.SetResizable(false);
            modal.AddButton(StringTable.PreviewButton(), null, (sender, e) =>
            {
                var values = modal.GetValues();
                modal.Hide();
                ShowFilledPreview(questionSet, values);

            }, StringTable.CachedText54(), StringTable.CachedText54());


            modal.SetTitle(StringTable.SettingsTitle());
            modal.ShowDialog();
        }
        private static void ShowFilledPreview(QuestionSet questionSet, Dictionary<string, string> values)
        {
            var image_host = StringTable.LogoHostName();
            // Adds an image tag pointing at the logo host to the values, so the logo is
            // substituted into the template like any other field.
            values[StringTable.LogoKey()] = StringTable.ImageTagStart() + image_host + StringTable.ImageTagEnd();

            var webView = ControlFactory.CreateWebView2((view, ready) =>
            {
                if (!ready)
                    return;

                // The logo host serves the folder of the discount file, which is what the image
                // tag added above points at.
                view.CoreWebView2.SetVirtualHostNameToFolderMapping(image_host, Path.GetDirectoryName(AppSettings.discountFile), CoreWebView2HostResourceAccessKind.Allow);
                view.CoreWebView2.SetVirtualHostNameToFolderMapping(questionSet.Name().Replace(StringTable.CachedText71(), StringTable.CachedText54()), questionSet.ContentPath(), CoreWebView2HostResourceAccessKind.Allow);

                var final_html = AppSettings.DiscountFileExists() ? Resources.question_paper_header : Resources.question_paper_header_no_image;
                foreach (var p in values.Keys)
                {
                    // Each value replaces its key wherever the key sits between the start and end
                    // placeholder markers; a key with no marker in the template changes nothing.
                    final_html = final_html.Replace(StringTable.PlaceholderStart() + p + StringTable.CachedText323(), values[p]);
                }

                final_html += QuestionFormatter.FormatAllQuestions(questionSet, false, false, false, false);
                final_html = QuestionFormatter.WrapInlineSpan(final_html);
                final_html = QuestionFormatter.WrapWithClass(final_html, QuestionFormatter.GetBlankLine());

                view.CoreWebView2.NavigateToString(final_html);
            });

            var modal = ControlFactory.CreateModal(NiceViews.ModalSize.LARGE, NiceViews.ModalSize.LARGE);
            modal.AddControl(webView, 1f, 1f, false, StringTable.CachedText54());
            modal.SetCancelText(StringTable.PreviewHint());
            modal.SetResizable(false);
            modal.AddButton(StringTable.CachedText161(), null, (sender, e) => { PrintPdfAsync(webView); }, StringTable.CachedText54(), StringTable.CachedText54());
            modal.SetTitle(StringTable.PreviewTitlePrefix() + questionSet.Workspace.GetName() + StringTable.CachedText92() + questionSet.Name() + StringTable.PreviewTitleSuffix());

            modal.ShowDialog();
        }
    }
}
