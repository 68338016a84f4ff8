/*
 * Inspects every item of the current deck against a checklist and shows the selected item's
 * missing entries as an HTML list in an embedded browser, with a total issue count above it. When
 * the browser reports it is ready, GotoLink registers the pane and its redraw listeners and asks
 * the parent to refresh. RefreshView then scans on a background task and renders the result when
 * the task completes. Per-item results are cached in ChecklistItems, which RefreshView and
 * GetRowStatus share under ItemsLock. Saving new options in the checklist dialog empties that
 * cache, so the next refresh rescans every item.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Web.WebView2.Core;

using Content;

namespace App.Rendering {
	/***********************************************************************************************/
	internal class ChecklistPanel : ViewBase {
		IAppContext ParentForm;
		System.Windows.Forms.Panel FormPanel;
		Label AvailableBox;
		WebView2 WebContainer;
		/// <summary>
		/// Title of the deck the cache was built for; a different title forces a full rescan.
		/// </summary>
		string CurrentSection;
		/// <summary>
		/// Sum of missing entries across all cached items, kept in step with ChecklistItems by
		/// RefreshView.
		/// </summary>
		int TotalItems;
		/// <summary>
		/// Refreshing is set while a scan runs. A RefreshView call during the scan only sets
		/// RefreshPending, and the completion handler then calls Redraw once, so overlapping
		/// requests collapse into one follow-up.
		/// </summary>
		bool Refreshing;
		bool RefreshPending;
		/// <summary>
		/// Inspection result for each item of the current deck. The background task in RefreshView
		/// writes it and GetRowStatus reads it, so every access holds ItemsLock.
		/// </summary>
		Dictionary<PageItem, SectionInspection> ChecklistItems;
		readonly object ItemsLock = new object();
		Toolbar OptionsHolder;
		Button SettingsFilter;
		/// <summary>
		/// Options shared by every SectionInspection this panel creates. Its CompletionChecklist is
		/// reloaded from the deck editor's configuration before each inspection.
		/// </summary>
		InspectionChecklist VirtualChecklist;
		/*********************************/
		public ChecklistPanel(IAppContext ParentForm) {
			CurrentSection = Labels.Empty();
			ChecklistItems = new Dictionary<PageItem, SectionInspection>();
			VirtualChecklist = new InspectionChecklist();
			this.ParentForm = ParentForm;
			InitComponents();
		}
		/// <summary>
		/// Places the filter button and the count label side by side with a 4 pixel gap and the
		/// browser below the label. GotoLink runs once the browser has initialised.
		/// </summary>
		void InitComponents() {
			FormPanel = new System.Windows.Forms.Panel();
			int Space = 4;
			SettingsFilter = UiFactory.GetCurrentFormCheck(0, 0);
			SettingsFilter.Left = Space;
			FormPanel.Controls.Add(SettingsFilter);
			AvailableBox = UiFactory.GetLabel(Labels.IssuesPlaceholder(), Palette.DangerTextColor, null);
			AvailableBox.Left = SettingsFilter.Right + Space;
			AvailableBox.Padding = new System.Windows.Forms.Padding(8);
			AvailableBox.AutoSize = true;
			FormPanel.Controls.Add(AvailableBox);
			WebContainer = UiFactory.GetWebContainer(new Action<WebView2, bool>(GotoLink));
			WebContainer.Left = Space;
			WebContainer.Top = AvailableBox.Bottom;
			FormPanel.Controls.Add(WebContainer);
			InitPanel(FormPanel);
			FormPanel.Resize += new EventHandler(Resizing);
			ShowPanel();
			OnClosed(new Action(OnPanelClosed));
			OptionsHolder = new Toolbar();
			OptionsHolder.AddOption(Labels.Checklist(), ContentEditor.Properties.Resources.checklist, new Action(EditChecklistOptions), Keys.None);
			SettingsFilter.Click += new EventHandler(SelectFilter);
		}
		void EditChecklistOptions() {
			ShowChecklistDialog(VirtualChecklist, new Action(SetChecklistItems));
		}
		/// <summary>
		/// Values are copied into the checklist only in the Save handler, so cancelling leaves it
		/// unchanged. Closed runs after the copy, which lets the caller rescan with the new
		/// options.
		/// </summary>
		public static void ShowChecklistDialog(InspectionChecklist Checklist, Action Closed) {
			CustomAlertForm Form = UiFactory.CustomForm(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.MEDIUM);
			CheckField MissingImageOption = UiFactory.GetCheckField(Labels.CheckMissingImage(), 120, 0, 0, Checklist.CheckMissingImage);
			CheckField RepeatedOptions = UiFactory.GetCheckField(Labels.CheckRepeatedOptions(), 120, 0, 0, Checklist.CheckRepeatedOptions);
			Form.AddCustomField(MissingImageOption, 1.0f, false, Labels.Empty());
			Form.AddCustomField(RepeatedOptions, 1.0f, false, Labels.Empty());
			Form.SetCancel(Labels.Cancel());
			Form.SetAutoClose(false);
			Form.AddButton(Labels.Save(), null, (object sender, EventArgs e) => {
				Form.CloseAlert();
				Checklist.CheckMissingImage = MissingImageOption.Checked;
				Checklist.CheckRepeatedOptions = RepeatedOptions.Checked;
				Closed?.Invoke();
			}, Labels.Empty(), Labels.Empty());
			Form.SetTitle(Labels.Checklist());
			Form.ShowDialog();
		}
		/// <summary>
		/// Registers this pane under the checklist key and asks for Redraw both when questions are
		/// requested and when the current section changes.
		/// </summary>
		void AddListeners() {
			ParentForm.OnRequestedQuestions(new Action(Redraw), Labels.ChecklistPaneKey());
			ParentForm.OnCurrentSectionChanged(new Action(Redraw), Labels.ChecklistPaneKey());
			ParentForm.RegisterPane(Labels.ChecklistPaneKey(), this);
		}
		/// <summary>
		/// Shows an inspecting message at once, scans on a background task, and renders the
		/// selected item's result when the task completes.
		/// </summary>
		public override void RefreshView() {
			if (Refreshing) {
				RefreshPending = true;
				return;
			}
			Refreshing = true;
			PageDeck CurrentDeck = ParentForm.GetFormManager().CurrentDeck();
			PageItem CurrentItem = CurrentDeck.SelectedItem();
			WebContainer.CoreWebView2.NavigateToString(TextUtil.WrapHtml(TextUtil.CenteredMessage(Labels.Inspecting(), 24), Labels.Empty()));
			SetStatus(CurrentItem);
			BackgroundWork.Run<string>(() => {
				lock (ItemsLock) {
				VirtualChecklist.CompletionChecklist = CurrentDeck.Document.Editor.GetConfiguration();
				// A full rescan happens when the deck title differs, when the item count differs
				// from the cache, or when the selected item is not cached. Otherwise only the
				// selected item is inspected again.
				if (!CurrentSection.Equals(CurrentDeck.GetTitle()) || ChecklistItems.Count != CurrentDeck.ItemCount() || !ChecklistItems.ContainsKey(CurrentItem)) {
					TotalItems = RefreshItems();
				} else {
					// The total is adjusted by the difference. With a total of 10, the selected
					// item going from 3 missing entries to 1 gives 10 - 3 + 1 = 8.
					TotalItems = TotalItems - ChecklistItems[CurrentItem].GetMissingItems().Count;
					CreateNew(CurrentItem, true);
					TotalItems = TotalItems + ChecklistItems[CurrentItem].GetMissingItems().Count;
				}
				// Recording the title after the scan lets the next refresh of the same deck take
				// the cheaper single-item path.
				CurrentSection = CurrentDeck.GetTitle();
				if (ChecklistItems[CurrentItem].GetMissingItems().Count > 0) {
					return TextUtil.ToHtmlList(ChecklistItems[CurrentItem].GetMissingItems());
				}
				return TextUtil.CenteredMessage(Labels.NoIssues(), 24);
				}
			}, (string Html) => {
				// A panel closed while the scan ran has disposed its browser; nothing is shown then.
				if (WebContainer.IsDisposed) {
					return;
				}
				WebContainer.CoreWebView2.NavigateToString(TextUtil.WrapHtml(Html, Labels.Empty()));
				AvailableBox.Text = String.Format(Labels.IssueCount(), TotalItems);
				SetStatus(CurrentItem);
				// The flag is cleared only after rendering, so a refresh requested during the scan
				// waits until this point.
				Refreshing = false;
				if (RefreshPending) {
					RefreshPending = false;
					Redraw();
				}
			});
		}
		void SetStatus(PageItem CurrentItem) {
			Status.Text = String.Concat(Labels.ChecklistStatusPrefix(), CurrentItem.GetQuestionStatus());
		}
		/// <summary>
		/// Clears the cache, inspects each item of the current deck, and returns the sum of their
		/// missing entries.
		/// </summary>
		int RefreshItems() {
			int CurrentMissing = 0;
			PageDeck CurrentDeck = ParentForm.GetFormManager().CurrentDeck();
			ChecklistItems.Clear();
			foreach (PageItem Question in CurrentDeck.GetItems()) {
				CurrentMissing += CreateNew(Question, true).GetMissingItems().Count;
			}
			return CurrentMissing;
		}
		/// <summary>
		/// With AddList false the result is returned without touching the cache, as GetRowStatus
		/// does for items that have not been scanned yet.
		/// </summary>
		SectionInspection CreateNew(PageItem CurrentSettings, bool AddList = true) {
			SectionInspection Options = new SectionInspection(CurrentSettings, VirtualChecklist);
			if (AddList) {
				ChecklistItems[CurrentSettings] = Options;
			}
			return Options;
		}
		/// <summary>
		/// Builds the row badge for an item. An item with no missing entries gets an empty badge;
		/// otherwise the badge shows its count, or the many-issues label above 999.
		/// </summary>
		public override ItemMetadata GetRowStatus(int Index) {
			PageDeck CurrentDeck = ParentForm.GetFormManager().CurrentDeck();
			PageItem CurrentItem = CurrentDeck.GetItems()[Index];
			SectionInspection SectionItems;
			lock (ItemsLock) {
			if (ChecklistItems.ContainsKey(CurrentItem)) {
				SectionItems = ChecklistItems[CurrentItem];
			} else {
				// An uncached item is inspected on the spot with the current configuration but is
				// not stored, so TotalItems still covers exactly the cached items.
				VirtualChecklist.CompletionChecklist = CurrentDeck.Document.Editor.GetConfiguration();
				SectionItems = CreateNew(CurrentItem, false);
			}
			if (SectionItems.GetMissingItems().Count == 0) {
				return new ItemMetadata();
			}
			string Missing = SectionItems.GetMissingItems().Count > 999 ? Labels.ManyIssues() : SectionItems.GetMissingItems().Count.ToString();
			return new ItemMetadata(true, false, Missing);
			}
		}
		void OnDestroy() {
			WebContainer.Dispose();
			Status.Dispose();
		}
		/// <summary>
		/// An already open checklist pane is refreshed instead of a second one being created.
		/// </summary>
		public static void Open(IAppContext ParentForm) {
			if (ParentForm.FormIsOpen(Labels.ChecklistPaneKey())) {
				ParentForm.GetForm(Labels.ChecklistPaneKey()).RefreshView();
				return;
			}
			new ChecklistPanel(ParentForm);
		}
		/// <summary>
		/// Listeners are added only after a successful browser initialisation. On failure a warning
		/// is shown and the pane gets no redraw listeners.
		/// </summary>
		void GotoLink(WebView2 WebView, bool Success) {
			if (!Success) {
				UiFactory.ShowMessage(Labels.BrowserError(), Labels.Warning(), Labels.Empty(), null, null);
				return;
			}
			AddListeners();
			ParentForm.RefreshView();
		}
		void Resizing(object sender, EventArgs e) {
			// The browser keeps its left margin on both sides and fills the height below its top
			// edge. For example, a 400 by 300 panel with Left 4 and Top 40 gives a 392 by 260
			// browser.
			WebContainer.Width = FormPanel.Width - (WebContainer.Left * 2);
			WebContainer.Height = FormPanel.Height - WebContainer.Top;
		}
		void OnPanelClosed() {
			OnDestroy();
		}
		void SelectFilter(object sender, EventArgs e) {
			OptionsHolder.ShowForControl(SettingsFilter, true);
		}
		void SetChecklistItems() {
			// Inspections kept under the old settings are dropped, so the refresh scans every item.
			lock (ItemsLock) {
				ChecklistItems.Clear();
			}
			ParentForm.RefreshView();
		}
		/***********************************************/
	}
}
