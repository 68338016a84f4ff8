/*
 * Shows the current topic's lectures as a paged strip of checklist thumbnails under a title
 * counting completed lectures. A menu opens the checklist settings or a summary. The constructor
 * hands Reload and OnLectureChanged to the main view as callbacks. Reload refreshes strip and
 * title for the current topic, and OnLectureChanged aligns one thumbnail's completion mark with
 * the selected lecture. The checklist dialog edits the navigator's shared checklist and reloads
 * afterwards.
 */
using Content;
using Localization;
using App.Search;
using Dialogs;
using Editor;
using Adapters;
using App.Validation;
using NiceViews;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System;

namespace Expressions
{
	class MaterialQuickView : ViewBase
	{
		private const string LoadMaterialHandlerKey = "quick_view_handler_load_material";
		/// <summary>
		/// Slots per page; the constructor replaces this default, and it also maps a lecture index
		/// to its slot.
		/// </summary>
		int pageSize = 50;
		Control container;
		Label titleLabel;
		string materialName = StringTable.ooq();
		FlowPanel pagePanel;
		ThumbnailStrip thumbnails;
		IMainView mainView;
		RoundButton menuButton;
		ActionMenu actionMenu;

		public string MaterialName
		{
			get
			{
				return materialName;
			}
			// Also updates the title label, so it works only after InitializeControls has created
			// it.
			set
			{
				materialName = value;
				titleLabel.Text = value;
			}
		}

		public MaterialQuickView(IMainView view, int size = 50)
		{
			mainView = view;
			pageSize = size;
			InitializeControls();
			view.ShowActionPrompt(()=>Reload(), StringTable.oor());
			view.ShowConfirmation(StringTable.oos(), ()=>OnLectureChanged(), StringTable.oor());
		}

		private void InitializeControls()
		{
			int margin = 16;
			container = new Panel() { Width = 100, Height = 40 };
			menuButton = ControlFactory.CreateAnchoredArrowButton(margin, margin);
			container.Controls.Add(menuButton);
			// The title starts to the right of the menu button.
			titleLabel = ControlFactory.CreateLabel(materialName, margin, margin + menuButton.Right, 0, 0, AppFonts.BodyBoldFont);
			container.Controls.Add(titleLabel);
			// Placed just below the title; ResizeLayout later uses this Top and Left to size the panel.
			pagePanel = new FlowPanel() { Width = 100, Height = 50, Top = titleLabel.Bottom + 8, Left = 0 };
			pagePanel.SetDirection(FlowDirection.LeftToRight);
			thumbnails = new ThumbnailStrip(pageSize, mainView);
			pagePanel.SetPageSize(pageSize);
			pagePanel.SetSource(thumbnails);
			container.Controls.Add(pagePanel);
			actionMenu = new ActionMenu();
			actionMenu.AddItem(StringTable.omk(), ContentEditor.Properties.Resources.checklist, OnChecklistClick);
			actionMenu.AddItem(StringTable.nog(), ContentEditor.Properties.Resources.check_file, ()=>SummaryPanel.OpenSummary(mainView));
			menuButton.Click += OnMenuButtonClick;
		}

		public Control GetControl()
		{
			return container;
		}

		public void ResizeLayout(int width, int height)
		{
			container.Width = width;
			container.Height = height;
			pagePanel.Width = width - pagePanel.Left * 2;
			// Leaves a 16-pixel bottom margin: with a height of 400 and a Top of 40 the page panel
			// is 344 tall.
			pagePanel.Height = height - pagePanel.Top - 16;
			titleLabel.Width = width - titleLabel.Left;
		}

		public void SetPage(int page)
		{
			thumbnails.SetSelectedIndex(page);
		}

		private void Reload()
		{
			var module = mainView.GetNavigator().CurrentTopic();
			// With no topic selected, nothing is refreshed.
			if (module == null)
			{
				return;
			}
			// Integer division: SelectedIndex 120 with pageSize 50 gives 120 / 50 + 1 = 3.
			int page = module.SelectedIndex / pageSize + 1;
			thumbnails.SetSelectedIndex(module.LectureCount);
			pagePanel.SetPageCount(page);
			UpdateProgress(module);
		}

		private void UpdateProgress(CourseTopic module)
		{
			// The title is filled from a format string with the completed count and the lecture
			// total.
			MaterialName = String.Format(StringTable.oml(), module.CountCompleted(), module.LectureCount);
		}

		private void OnLectureChanged()
		{
			var module = mainView.GetNavigator().CurrentTopic();
			if (module == null)
			{
				return;
			}
			LectureItem lecture = module.GetSelectedLecture();
			int index = lecture.GetIndex();
			// The slot within the current page: index 123 with pageSize 50 gives slot 23.
			ChecklistItem item = thumbnails.GetSlots()[index % pageSize];
			if (item == null)
			{
				return;
			}
			// The mark and title are touched only when the completion state really differs.
			if (item.IsComplete() != lecture.IsComplete())
			{
				item.SetComplete(lecture.IsComplete());
				UpdateProgress(module);
			}
		}

		private void ShowChecklistDialog()
		{
			var dialog = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.MEDIUM);

			List<string> options = new List<string>
			{
				StringTable.oot(),
				StringTable.oou(),
				StringTable.oov()
			};

			var checklist = mainView.GetNavigator().Checklist;
			var checkDescription = AddCheckBox(dialog, StringTable.oow(), checklist.CheckDescription);
			var checkTags = AddCheckBox(dialog, StringTable.oox(), checklist.CheckTags);
			var checkVirtualTutorRole = AddCheckBox(dialog, StringTable.ooy(), checklist.CheckVirtualTutorRole);
			// The combo lists one fixed entry ahead of the available test modes.
			var testMode = dialog.AddComboField(StringTable.ooz(), (new List<string> { StringTable.CachedText54() }).Concat(Content.LectureTestAttribute.GetTestModes()).ToList(), 1, checklist.TestMode);
			// Question number and obtainable mark accept 0 to 1000; the pass mark below accepts 0
			// to 100.
			var questionNumber = dialog.AddTextField(StringTable.opa(), 1, checklist.QuestionNumber.ToString(), true, StringTable.CachedText54(), ValidationRules.CreateIntegerField(StringTable.msp(), 0, 1000));
			var obtainableMark = dialog.AddTextField(StringTable.olo(), 1, checklist.ObtainableMark.ToString(), true, StringTable.CachedText54(), ValidationRules.CreateIntegerField(StringTable.msp(), 0, 1000));
			var passMark = dialog.AddTextField(StringTable.opb(), 1, checklist.PassMark.ToString(), true, StringTable.CachedText54(), ValidationRules.CreateIntegerField(StringTable.msp(), 0, 100));
			// The stored number is reduced modulo the three options, so 4 selects 4 % 3 = 1, the
			// second option; saving stores SelectedIndex, which is always 0 to 2.
			var enableTutor = dialog.AddComboField(StringTable.opc(), options, 1, options[checklist.EnableTutor % options.Count]);
			var allowTestRetake = dialog.AddComboField(StringTable.opd(), options, 1, options[checklist.AllowTestRetake % options.Count]);
			var testDuration = ControlFactory.CreateDatePicker(0,0,0);
			dialog.AddControl(StringTable.mwx(), testDuration, 1);
			// The duration in seconds is shown as a time value in the picker.
			testDuration.Value = TimeConverter.SecondsToDateTime(checklist.TestDuration);
			dialog.SetTitle(StringTable.omk());
			dialog.SetCancelText(StringTable.CachedText207());
			dialog.AddButton(StringTable.mwm(), null, (x, e) =>
			{
				if (!dialog.ValidateInputs())
				{
					return;
				}
				// The dialog closes first, but its controls are still read afterwards to fill the
				// checklist.
				dialog.CloseDialog();
				checklist.CheckDescription = checkDescription.Checked;
				checklist.CheckTags = checkTags.Checked;
				checklist.CheckVirtualTutorRole = checkVirtualTutorRole.Checked;
				checklist.TestMode = testMode.GetValue();
				// These conversions run only after the integer rules above have passed.
				checklist.QuestionNumber = Convert.ToInt32(questionNumber.GetValue());
				checklist.ObtainableMark = Convert.ToInt32(obtainableMark.GetValue());
				checklist.PassMark = Convert.ToInt32(passMark.GetValue());
				checklist.EnableTutor = enableTutor.GetComboBox().SelectedIndex;
				checklist.AllowTestRetake = allowTestRetake.GetComboBox().SelectedIndex;
				// Only the time-of-day part is kept, so 01:30:00 is stored as 5400 seconds.
				checklist.TestDuration = (int)testDuration.Value.TimeOfDay.TotalSeconds;
				// Reloading refreshes the strip and title with the new settings.
				Reload();
			});
			dialog.ShowDialog();
		}

		private CheckBox AddCheckBox(ModalDialog dialog, string text, bool isChecked)
		{
			CheckBox checkBox = ControlFactory.CreateCheckBox(text, 200, 0, 0, isChecked);
			dialog.AddControl(checkBox, 1, false, StringTable.CachedText54());
			return checkBox;
		}

		private void OnChecklistClick()
		{
			ShowChecklistDialog();
		}

		private void OnMenuButtonClick(object sender, EventArgs e)
		{
			actionMenu.ShowBelow(menuButton, true);
		}
	}
}
