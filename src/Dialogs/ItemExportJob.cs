/*
 * Runs a batch review of a question list's explanations and reports answer mismatches. Export
 * keeps only multiple-choice questions that have a valid answer and an explanation. It stops with
 * a notice when no question qualifies or the settings are incomplete. Otherwise it hands the
 * questions to an ExplanationReviewer and registers three callbacks, for progress, error and
 * completion, which share one status-panel entry and a running count. Restart is called only after
 * every callback is registered. The completion callback builds an HTML table of the mismatched
 * questions and shows it in a printable preview.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Adapters;
using App.Search;
using Editor;
using Localization;

namespace Dialogs
{
	/// <summary>
	/// Holds the list passed to the constructor; each call to Export filters it again.
	/// </summary>
	internal class ItemExportJob
	{
		List<QuizQuestion> questions;

		public ItemExportJob(List<QuizQuestion> items)
		{
			questions = items;
		}

		public void Export()
		{
			// A question is sent for review only when all three checks pass, so a multiple-choice
			// question without an explanation is skipped.
			List<QuizQuestion> selectedItems = new List<QuizQuestion>();
			foreach (QuizQuestion question in questions)
			{
				if (question.IsMultipleChoice() && question.IsAnswerValid() && question.HasExplanation())
					selectedItems.Add(question);
			}

			// The empty-selection check comes before the settings check, so an empty selection
			// shows its notice even when settings are also incomplete.
			if (selectedItems.Count == 0)
			{
				ControlFactory.ShowMessageDialog(StringTable.NoReviewableQuestions(), StringTable.NoticeTitle(), StringTable.CachedText54(), null, null);
			}
			else
			if (!AppSettings.HasAllFields())
			{
				ControlFactory.ShowMessageDialog(StringTable.MissingSettingsMessage(), StringTable.NoticeTitle(), StringTable.CachedText54(), null, null);
			}
			else
			{
				ExplanationReviewer worker = new ExplanationReviewer();
				// The batch size comes from AppSettings.pageLimit, which sets how many questions
				// the reviewer handles per batch.
				worker.BatchSize = AppSettings.pageLimit;
				worker.Load(selectedItems);

				// Captured by the progress callback, which raises it by each batch's row count
				// across calls.
				int exported = 0;
				string title = StringTable.ReviewTitle();
				// The key returned by AddItem is kept so that the progress, error and completion
				// callbacks can find or remove this same status entry.
				string outputPath = StatusPanel.GetInstance().AddItem(string.Format(StringTable.ReviewStatusFormat(), title, exported, selectedItems.Count), ContentEditor.Properties.Resources.ai, Lib.ItemAlignment.Center, null);

				worker.AddFailed(new Action<List<Dictionary<string, object>>>(a =>
				{
					// Each reported batch adds its row count. With 25 selected questions and
					// batches of 10, the status shows 10/25, then 20/25, then 25/25, along with
					// the reviewer's current mismatch count.
					exported += a.Count;
					string statusText = string.Format(StringTable.ReviewProgressFormat(), title, exported, selectedItems.Count, worker.CountMismatches());
					// The status text is built outside, and only the control update is posted to
					// the UI thread through TaskRunner.RunOnUiThread.
					TaskRunner.RunOnUiThread(() =>
					{
						StatusPanel.GetInstance().FindItem(outputPath).SetText(statusText);
					});
				}));

				// On a string error the user chooses among three outcomes. Cancel closes the
				// dialog and removes the status entry. Finish ends the review through
				// worker.Finish. Resend retries the current batch through worker.SendBatch.
				worker.AddFailed(new Action<string>(a =>
				{
					ModalDialog dialog = ControlFactory.CreateModal(NiceViews.ModalSize.MEDIUM, NiceViews.ModalSize.MEDIUM);
					// The dialog cannot be closed from its frame, so one of the three buttons must
					// be used.
					dialog.SetClosable(false);
					dialog.SetResizable(false);
					dialog.SetTitle(StringTable.NoticeTitle());
					dialog.AddLabel(StringTable.ReviewErrorPrefix() + a, false, System.Drawing.ContentAlignment.MiddleCenter, 1f, 1f, false, StringTable.CachedText54(), null);
					dialog.AddSecondaryButton(StringTable.CachedText207(), null, new EventHandler((sender, e) =>
					{
						dialog.CloseDialog();
						StatusPanel.GetInstance().RemoveItem(outputPath);
					}), StringTable.CachedText54(), StringTable.CachedText54());
					dialog.AddButton(StringTable.FinishReviewText(), null, new EventHandler((sender, e) =>
					{
						dialog.CloseDialog();
						worker.Finish();
					}), StringTable.CachedText54(), StringTable.CachedText54());
					dialog.AddButton(StringTable.ResendBatchText(), null, new EventHandler((sender, e) =>
					{
						dialog.CloseDialog();
						worker.SendBatch();
					}), StringTable.CachedText54(), StringTable.CachedText54());
					dialog.ShowDialog();
				}));

				worker.AddCompleted(new Action<List<Dictionary<string, object>>>(a =>
				{
					// The status entry is removed first, before the report is built or any dialog
					// is shown.
					StatusPanel.GetInstance().RemoveItem(outputPath);

					int mismatches = 0;
					string separator = StringTable.ReportCellSeparator();
					string report = StringTable.ReportHeaderStart() + separator + StringTable.ReportNotebookHeader() + separator + StringTable.ReportDocumentHeader() + separator + StringTable.ReportQuestionHeader() + separator + StringTable.ReportAnswerHeader() + separator + StringTable.ReportKeyHeader() + separator + StringTable.ReportHeaderEnd();

					foreach (Dictionary<string, object> row in a)
					{
						QuizQuestion question = row[StringTable.mne()] as QuizQuestion;
						bool isCorrect = Convert.ToBoolean(row[StringTable.oab()]);
						string answer = Convert.ToString(row[StringTable.nzz()]);
						// The stored answer number is turned into a letter by adding 64, so 1
						// becomes "A" and 3 becomes "C".
						string expected = Char.ConvertFromUtf32(question.GetAnswerNumber() + 64);

						// A row is reported only when the reviewer marked it incorrect and its
						// returned letter also differs from the key. For a key of "C", a returned
						// "B" marked false is listed, while a returned "C" marked false is not.
						if (!isCorrect && !answer.Equals(expected))
						{
							// The counter is raised before formatting, so report rows are numbered
							// from 1.
							mismatches++;
							report += string.Format(StringTable.ReportRowFormat(), separator, mismatches, separator, question.GetDocument().Workspace.GetName(), separator, question.GetDocument().Name(), separator, question.GetPathOrNumber(), separator, answer, separator, expected);
						}
					}

					// The header and the rows built above are wrapped in the table start and end
					// markup only after the loop.
					report = StringTable.ReportTableStart() + report + StringTable.TableEnd();
					string html = QuestionFormatter.WrapWithClass(report, StringTable.CachedText54());

					// With no mismatches a notice replaces the preview, and the built HTML goes
					// unused.
					if (mismatches == 0)
					{
						ControlFactory.ShowMessageDialog(StringTable.NoMismatchesMessage(), StringTable.NoticeTitle(), StringTable.CachedText54(), null, null);
					}
					else
					{
						WebBrowser browser = ControlFactory.CreateWebBrowser(0, 0, 100, 50);
						browser.ScrollBarsEnabled = true;
						browser.DocumentText = html;

						ModalDialog preview = ControlFactory.CreateModal(NiceViews.ModalSize.LARGE, NiceViews.ModalSize.LARGE);
						preview.AddControl(browser, 1f, 1f, false, StringTable.CachedText54());
						preview.SetCancelText(StringTable.CloseText());
						// This extra button opens the browser's print dialog for the report.
						preview.AddButton(StringTable.CachedText161(), null, new EventHandler((sender, e) =>
						{
							browser.ShowPrintDialog();
						}), StringTable.CachedText54(), StringTable.CachedText54());
						preview.SetTitle(StringTable.NoticeTitle());
						preview.Show(ContentEditor.MainForm.GetInstance());
					}
				}));

				// Called last so that every callback is already attached when the reviewer begins.
				worker.Restart();
			}
		}
	}
}
