/*
 * Edits and saves a study plan of tests for a content folder, and shows per-topic question
 * statistics. The TestPlanner constructor loads the plan JSON from the plan directory, or starts
 * an empty plan. Show builds the form, then copies the plan into its controls. Course, topic and
 * date edits change the plan object right away, while the numeric fields are copied into it only
 * by SavePlan. On save, the description template's placeholders are filled from the plan and the
 * plan is validated against the folder and the type's quotas. The JSON is then written to two
 * files, and the export copy is uploaded. TopicStatistics counts questions per topic and shows the
 * counts and percentages in an HTML dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Adapters;
using App.Search;
using Editor;
using Expressions;
using Lib;
using Localization;
using Newtonsoft.Json;

namespace Dialogs
{
	/// <summary>
	/// Holds the loaded plan and the form controls. Every control field is null until BuildForm
	/// runs, so LoadPlanValues and the event handlers must run after it.
	/// </summary>
	class TestPlanner
	{
		const int PanelMargin = 20;
		const string PathSeparator = @"\";

		ContentFolder folder;
		string directory = StringTable.CachedText54();
		StudyPlan plan;
		Form form;
		NiceViews.RoundButton saveButton;
		TextBox descriptionBox;
		ComboBox typeComboBox;
		TextInput questionsPerTestInput;
		FlowLayoutPanel coursesPanel;
		FlowLayoutPanel topicsPanel;
		TextInput nationalTestsInput;
		TextInput attemptsInput;
		TextInput durationInput;
		FlowLayoutPanel testDatesPanel;
		StatusIcon testCountIcon;
		/// <summary>
		/// JSON text that ApplyTemplate parses into the course quota entry when the national test
		/// type is selected.
		/// </summary>
		string defaultCourseQuotas = StringTable.DefaultCourseQuotas();
		string literatureTopics = StringTable.CachedText54();
		/// <summary>
		/// Quota maps passed to plan.Validate. ApplyTemplate fills them for the national test type
		/// and clears them for the standard type.
		/// </summary>
		Dictionary<string, Dictionary<string, int>> topicQuotas = new Dictionary<string, Dictionary<string, int>>();
		Dictionary<string, int> courseLimits = new Dictionary<string, int>();

		public TestPlanner()
		{
			literatureTopics = ContentEditor.Properties.Resources.utme_literature_topics;
		}

		/// <summary>
		/// A plan file that cannot be read or parsed falls back to a new empty plan, so the editor
		/// still opens.
		/// </summary>
		public TestPlanner(ContentFolder contentFolder, string planDirectory)
		{
			folder = contentFolder;
			directory = planDirectory;
			string planPath = GetPlanPath();

			if (File.Exists(planPath))
			{
				try
				{
					string json = File.ReadAllText(planPath);
					plan = new StudyPlan(json);
				}
				catch
				{
					plan = new StudyPlan();
				}
			}
			else
			{
				plan = new StudyPlan();
			}
		}

		#region FILE 

		/// <summary>
		/// Both paths sit in the same directory under fixed file names, and SavePlan writes the
		/// same JSON to each.
		/// </summary>
		public string GetPlanPath()
		{
			return Path.Combine(directory, StringTable.PlanFileName());
		}

		public string GetExportPath()
		{
			return Path.Combine(directory, StringTable.ExportFileName());
		}

		#endregion

		#region DEFAULT DATA

		/// <summary>
		/// Must run after BuildForm, because it writes into the controls that BuildForm creates.
		/// </summary>
		void LoadPlanValues()
		{
			descriptionBox.Text = plan.Description;

			// COURSES
			coursesPanel.Controls.Clear();
			Padding badgeMargin = new Padding(4, 2, 4, 2);

			foreach (string course in plan.Courses)
			{
				StatusIcon badge = ControlFactory.CreateBadge(course, null, null);
				badge.Margin = badgeMargin;
				coursesPanel.Controls.Add(badge);
			}

			// TOPICS
			topicsPanel.Controls.Clear();
			foreach (string topic in plan.Topics)
			{
				StatusIcon badge = ControlFactory.CreateBadge(topic, null, null);
				badge.Margin = badgeMargin;
				topicsPanel.Controls.Add(badge);
			}

			nationalTestsInput.GetTextBox().Text = plan.NationalTestCount.ToString();
			attemptsInput.GetTextBox().Text = plan.AttemptCount.ToString();
			durationInput.GetTextBox().Text = plan.DurationSeconds.ToString();
			questionsPerTestInput.GetTextBox().Text = plan.QuestionsPerTest.ToString();

			// TEST DATES
			testDatesPanel.Controls.Clear();
			// Stored timestamps go through TimeConverter.GetDateTime to build each badge's label
			// from the long date, a separator and the short time.
			foreach (long timestamp in plan.TestDates)
			{
				DateTime date = TimeConverter.GetDateTime(timestamp);
				StatusIcon badge = ControlFactory.CreateBadge(date.ToLongDateString() + StringTable.CachedText71() + date.ToShortTimeString(), null, null);
				badge.Margin = badgeMargin;
				testDatesPanel.Controls.Add(badge);
			}

			// TOTAL TESTS
			testCountIcon.Text = plan.TestDates.Count.ToString();

			// ApplyTemplate runs last and sets the description box to the template of the selected
			// type, which replaces the description loaded just above.
			ApplyTemplate();
		}

		/// <summary>
		/// Replaces a panel's badges with one badge per label, in list order. An empty list leaves
		/// the panel empty.
		/// </summary>
		void FillBadges(List<string> labels, FlowLayoutPanel panel)
		{
			Padding margin = new Padding(4, 2, 4, 2);

			panel.Controls.Clear();
			foreach (string label in labels)
			{
				StatusIcon badge = ControlFactory.CreateBadge(label, null, null);
				badge.Margin = margin;
				panel.Controls.Add(badge);
			}
		}

		#endregion

		#region SHOW EDITOR

		public void Show()
		{
			BuildForm();
			LoadPlanValues();
			form.Show();
		}

		void BuildForm()
		{
			// The size is capped at 900 by 800. On a 1920 by 1080 screen, two-thirds of the width
			// is 1280 and four-fifths of the height is 864, so the caps of 900 and 800 apply.
			int width = Math.Min(900, LayoutMetrics.GetScreenWidth() * 2 / 3);
			int height = Math.Min(800, LayoutMetrics.GetScreenHeight() * 4 / 5);

			form = new Form()
			{
				Width = width,
				Height = height,
				MinimizeBox = false,
				MaximizeBox = false,
				StartPosition = FormStartPosition.CenterScreen,
				Icon = AppImages.GetLogoIcon(),
				FormBorderStyle = FormBorderStyle.FixedSingle,
				Text = StringTable.PlannerTitle()
			};

			saveButton = ControlFactory.CreateRoundButton(StringTable.SaveText(), 120, 32, 0, 0, new Color?(ThemeColors.SelectionColor), ContentEditor.Properties.Resources.save);
			saveButton.Left = PanelMargin;
			saveButton.Top = PanelMargin;
			form.Controls.Add(saveButton);

			// The scroll panel fills the client area below the save button, so the long content
			// scrolls while the save button stays in view.
			Panel scrollPanel = new Panel()
			{
				Top = saveButton.Bottom + 10,
				Width = form.ClientSize.Width,
				Height = form.ClientSize.Height - saveButton.Bottom - 10,
				AutoScroll = true
			};
			form.Controls.Add(scrollPanel);

			FlowLayoutPanel content = new FlowLayoutPanel()
			{
				FlowDirection = FlowDirection.TopDown,
				Padding = new Padding(10),
				Left = PanelMargin,
				Top = PanelMargin,
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink
			};

			// Inner controls are 100 pixels narrower than the form, which leaves room for margins
			// and the scroll bar.
			int width2 = width - 100;
			Padding rowMargin = new Padding(0, 6, 0, 6);
			scrollPanel.Controls.Add(content);

			FlowLayoutPanel typeRow = new FlowLayoutPanel()
			{
				FlowDirection = FlowDirection.LeftToRight,
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				Left = 2 * PanelMargin
			};
			scrollPanel.Controls.Add(typeRow);

			ComboField cbType = ComboFactory.CreateComboField(StringTable.TestTypeLabel(), width2, 80, 4);
			content.Controls.Add(cbType);

			typeComboBox = cbType.GetComboBox();
			typeComboBox.Items.Add(StringTable.StandardTestType());
			typeComboBox.Items.Add(StringTable.NationalTestType());
			// Index 0 is the standard type. Setting it here runs before the handler is attached at
			// the end of BuildForm, so it does not trigger ApplyTemplate.
			typeComboBox.SelectedIndex = 0;
			AddSectionRow(StringTable.DescriptionLabel(), null, content, rowMargin);

			descriptionBox = ControlFactory.CreateTextBox(width2, 120, 0, 0);
			descriptionBox.Multiline = true;
			content.Controls.Add(descriptionBox);

			questionsPerTestInput = ComboFactory.CreateTextInput(StringTable.QuestionsPerTestLabel(), width2, 80, 4);
			questionsPerTestInput.Margin = rowMargin;
			// Each numeric field accepts only integers from 0 to int.MaxValue. SavePlan checks
			// these rules before calling Convert.ToInt32 on the text.
			questionsPerTestInput.SetRules(ValidationRules.CreateIntegerField(StringTable.QuestionsPerTestLabel(), 0, int.MaxValue));
			content.Controls.Add(questionsPerTestInput);

			//COURSES
			NiceViews.RoundButton coursesButton = ControlFactory.CreateRoundButton(StringTable.SelectText(), 120, 32, 0, 0, new Color?(), null);
			AddSectionRow(StringTable.CoursesLabel(), new NiceViews.RoundButton[] { coursesButton }, content, rowMargin);

			coursesPanel = new FlowLayoutPanel()
			{
				FlowDirection = FlowDirection.LeftToRight,
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				MaximumSize = new System.Drawing.Size(width2, 0),
				MinimumSize = new System.Drawing.Size(30, 30)
			};
			content.Controls.Add(coursesPanel);

			//TOPICS
			NiceViews.RoundButton topicsButton = ControlFactory.CreateRoundButton(StringTable.SelectText(), 120, 32, 0, 0, new Color?(), null);
			AddSectionRow(StringTable.TopicsLabel(), new NiceViews.RoundButton[] { topicsButton }, content, rowMargin);

			topicsPanel = new FlowLayoutPanel()
			{
				FlowDirection = FlowDirection.LeftToRight,
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				MaximumSize = new System.Drawing.Size(width2, 0),
				MinimumSize = new System.Drawing.Size(30, 30)
			};
			content.Controls.Add(topicsPanel);

			nationalTestsInput = ComboFactory.CreateTextInput(StringTable.NationalTestCountLabel(), width2, 80, 4);
			nationalTestsInput.SetRules(ValidationRules.CreateIntegerField(StringTable.NationalTestCountLabel(), 0, int.MaxValue));
			content.Controls.Add(nationalTestsInput);

			attemptsInput = ComboFactory.CreateTextInput(StringTable.AttemptCountLabel(), width2, 80, 4);
			attemptsInput.SetRules(ValidationRules.CreateIntegerField(StringTable.AttemptCountLabel(), 0, int.MaxValue));
			content.Controls.Add(attemptsInput);

			durationInput = ComboFactory.CreateTextInput(StringTable.DurationLabel(), width2, 80, 4);
			durationInput.SetRules(ValidationRules.CreateIntegerField(StringTable.DurationLabel(), 0, int.MaxValue));
			content.Controls.Add(durationInput);

			//TEST DATES
			NiceViews.RoundButton addDateButton = ControlFactory.CreateRoundButton(StringTable.AddButtonText(), 120, 32, 0, 0, new Color?(), null);
			NiceViews.RoundButton clearDatesButton = ControlFactory.CreateRoundButton(StringTable.ClearButtonText(), 120, 32, 0, 0, new Color?(), null);
			AddSectionRow(StringTable.TestDatesLabel(), new NiceViews.RoundButton[] { addDateButton, clearDatesButton }, content, rowMargin);

			testCountIcon = ControlFactory.CreateBadge(StringTable.TestCountLabel(), new Color?(), null);
			testCountIcon.Margin = rowMargin;
			content.Controls.Add(testCountIcon);

			testDatesPanel = new FlowLayoutPanel()
			{
				FlowDirection = FlowDirection.LeftToRight,
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				MaximumSize = new System.Drawing.Size(width2, 0),
				MinimumSize = new System.Drawing.Size(30, 30)
			};
			content.Controls.Add(testDatesPanel);

			// Handlers are attached only after every control exists, since each one can touch
			// several fields.
			coursesButton.Click += OnCoursesClicked;
			topicsButton.Click += OnTopicsClicked;
			addDateButton.Click += OnAddDateClicked;
			clearDatesButton.Click += OnClearDatesClicked;
			typeComboBox.SelectedIndexChanged += OnTypeChanged;
			saveButton.Click += OnSaveClicked;
		}

		/// <summary>
		/// The type is compared without regard to case. The national type sets a course limit of 60
		/// under the course quota key and loads the course and topic quota maps from JSON. Any
		/// other type clears both maps, so validation gets no quotas.
		/// </summary>
		void ApplyTemplate()
		{
			if (typeComboBox.Text.Equals(StringTable.NationalTestType(), StringComparison.OrdinalIgnoreCase))
			{
				descriptionBox.Text = ContentEditor.Properties.Resources.about_template_utme;
				courseLimits[StringTable.CourseQuotaKey()] = 60;
				topicQuotas[StringTable.CourseQuotaKey()] = JsonConvert.DeserializeObject<Dictionary<string, int>>(defaultCourseQuotas);
				topicQuotas[StringTable.TopicQuotaKey()] = JsonConvert.DeserializeObject<Dictionary<string, int>>(ContentEditor.Properties.Resources.utme_literature_topics);
				return;
			}

			descriptionBox.Text = ContentEditor.Properties.Resources.about_template;
			courseLimits.Clear();
			topicQuotas.Clear();
		}

		#endregion

		#region SAVE REVISION

		void SavePlan()
		{
			//KIỂM TRA
			if (plan.Courses.Count == 0)
			{
				// A plan with no courses is rejected before the numeric fields are checked.
				ControlFactory.ShowMessageDialog(StringTable.NoCoursesMessage(), StringTable.PlannerNoticeTitle(), StringTable.CachedText54(), null, null);
				return;
			}

			// An empty or non-numeric field shows its error and stops the save before the fields
			// are copied from the inputs; BuildDescription reads them from plan. The checks are
			// joined with | so that every field is checked and each bad one shows its error.
			if (!attemptsInput.IsValid() | !nationalTestsInput.IsValid() | !questionsPerTestInput.IsValid() | !durationInput.IsValid())
			{
				return;
			}
			// TestCount is set from the number of dates before BuildDescription runs, because that
			// method reads it for both the text and its loop.
			plan.TestCount = plan.TestDates.Count;
			plan.AttemptCount = Convert.ToInt32(attemptsInput.GetValue().Trim());
			plan.NationalTestCount = Convert.ToInt32(nationalTestsInput.GetValue().Trim());
			plan.QuestionsPerTest = Convert.ToInt32(questionsPerTestInput.GetValue().Trim());
			plan.DurationSeconds = Convert.ToInt32(durationInput.GetValue().Trim());

			plan.Description = BuildDescription();

			//KIỂM TRA LỖI
			App.Search.OperationResult result = plan.Validate(folder, courseLimits, topicQuotas);

			// A failed validation shows its message as HTML, with each CachedText148 occurrence
			// replaced by the HTML line break.
			if (!result.Success())
			{
				ControlFactory.ShowHtmlDialog(result.Message().Replace(StringTable.CachedText148(), StringTable.LineBreakHtml()), StringTable.ValidationTitle(), NiceViews.ModalSize.MEDIUM, NiceViews.ModalSize.LARGE, StringTable.CachedText54(), null, null);
			}

			//LƯU FILE
			string json = plan.ToJson();
			// The same JSON goes to both files, and only the export copy is uploaded afterwards.
			File.WriteAllText(GetPlanPath(), json);
			File.WriteAllText(GetExportPath(), json);

			CryptoHelper.UploadFile(GetExportPath(), StringTable.UploadFolderName(), null);

			NotificationHelper.ShowNotification(StringTable.PlannerNoticeTitle(), StringTable.PlanSavedMessage(), null);
		}

		string BuildDescription()
		{
			string text = descriptionBox.Text;

			text = text.Replace(StringTable.TestCountPlaceholder(), plan.TestCount.ToString());
			text = text.Replace(StringTable.AttemptCountPlaceholder(), plan.AttemptCount.ToString());

			// This test matches the exact type text with case sensitivity, unlike the comparison
			// in ApplyTemplate.
			string f_format = typeComboBox.Text.Equals(StringTable.NationalTestType()) ? StringTable.NationalFormatText() : StringTable.StandardFormatText();
			text = text.Replace(StringTable.FormatPlaceholder(), f_format);

			text = text.Replace(StringTable.QuestionsPerTestPlaceholder(), plan.QuestionsPerTest.ToString());
			text = text.Replace(StringTable.NationalTestCountPlaceholder(), plan.NationalTestCount.ToString());

			// The total is questions per test times the national test count; 40 questions and 4
			// tests give 160.
			text = text.Replace(StringTable.TotalQuestionsPlaceholder(), (plan.QuestionsPerTest * plan.NationalTestCount).ToString());

			int time_int = Convert.ToInt32(plan.DurationSeconds);
			// The duration in seconds is formatted as hours, minutes and seconds in lower case;
			// 5400 seconds gives 1 hour 30 minutes.
			string time_s = TimeConverter.ToHMS(time_int.ToString()).ToLower();
			text = text.Replace(StringTable.DurationPlaceholder(), time_s);

			string beautify_string = StringTable.CachedText54();
			int count_test = plan.TestCount;
			// Multiplication runs left to right before the division. With 3 tests and 2 attempts
			// this is 3 * 2 = 6, then 6 * 300 = 1800, then 1800 / 2 = 900.
			int estimate_count = count_test * plan.AttemptCount * (100 + plan.AttemptCount * 100) / 2;
			text = text.Replace(StringTable.EstimatePlaceholder(), StringTable.EstimatePrefix() + string.Format(StringTable.EstimateFormat(), estimate_count));

			// One schedule line is built for each of the first TestCount dates, numbered from 1 in
			// list order.
			for (int c = 0; c < count_test; c++)
			{
				DateTime delta = DateTime.FromFileTime(Common.PhPToCSharpTime(plan.TestDates[c]));
				// The end time is the start plus the duration, so a 9:00 start with 3600 seconds
				// ends at 10:00.
				DateTime s_delta = delta.AddSeconds(time_int);

				string day = delta.ToString(StringTable.DayFormat());
				string s = delta.ToString(StringTable.DateFormat());
				string pr_s = delta.ToString(StringTable.AltDateFormat());
				string s_str = delta.ToString(StringTable.TimeFormat());
				string es = s_delta.ToString(StringTable.TimeFormat());

				beautify_string += string.Format(string.Format(StringTable.ScheduleLineFormat(), c + 1, day, pr_s, s, s_str, es));
			}

			// Trim removes leading and trailing whitespace from the joined lines before they
			// replace the schedule placeholder.
			beautify_string = beautify_string.Trim();
			text = text.Replace(StringTable.SchedulePlaceholder(), beautify_string);
			return text;
		}

		#endregion

		#region DANH SÁCH CÁC SỰ KIỆN CLICK

		void OnCoursesClicked(object sender, EventArgs e)
		{
			//MỞ DANH SÁCH CÁC KHÓA HỌC
			ShowSelection(1, plan.Courses, SetCourses);
		}

		/// <summary>
		/// The selection replaces the plan's course list at once, before any save, and the badges
		/// are redrawn from the same list.
		/// </summary>
		void SetCourses(List<string> x)
		{
			//CẬP NHẬT DANH SÁCH KHÓA HỌC
			plan.Courses = x;
			FillBadges(x, coursesPanel);
		}

		void OnTopicsClicked(object sender, EventArgs e)
		{
			ShowSelection(1, plan.Topics, SetTopics);
		}

		void SetTopics(List<string> x)
		{
			//CẬP NHẬT DANH SÁCH TOPIC
			plan.Topics = x;
			FillBadges(x, topicsPanel);
		}

		void OnAddDateClicked(object sender, EventArgs e)
		{	
			//MỞ THÊM LỊCH THI 
			AddTestDate();
		}

		void OnClearDatesClicked(object sender, EventArgs e)
		{
			// Clearing dates empties the plan and the badges, and the count badge follows the plan.
			plan.TestDates.Clear();
			testDatesPanel.Controls.Clear();
			testCountIcon.Text = plan.TestDates.Count.ToString();
		}

		void OnTypeChanged(object sender, EventArgs e)
		{
			//LOAD MẪU 
			ApplyTemplate();
		}

		void OnSaveClicked(object sender, EventArgs e)
		{
			SavePlan();
		}

		//LỊCH THI MỚI
		void AddTestDate()
		{
			ModalDialog dialog = ControlFactory.CreateModal(NiceViews.ModalSize.MEDIUM, NiceViews.ModalSize.SMALL);

			// The new date's number is one more than the stored count. With 2 dates stored, the
			// number is 3, and the last stored date at index 1 becomes the base.
			int number = plan.TestDates.Count + 1;
			long t = DateTime.Now.ToFileTime();

			if (number > 1)
			{
				t = Common.PhPToCSharpTime(plan.TestDates[number - 2]);
			}

			// The picker opens 7 days after its base: after now for the first date, or after the
			// previous date for later ones.
			int delta = 7;

			DateTimePicker[] pickers = AddDateTimePickers(string.Format(StringTable.TestDateLabelFormat(), number), dialog, t, delta);
			DateTimePicker datePicker = pickers[0];
			DateTimePicker timePicker = pickers[1];
			dialog.SetTitle(string.Format(StringTable.NewTestDateTitleFormat(), number));
			dialog.SetCancelText(StringTable.CachedText207());
			dialog.AddButton(StringTable.AddButtonText(), null, OnDateConfirmed, StringTable.CachedText54(), StringTable.CachedText54());
			dialog.ShowDialog();

			void OnDateConfirmed(object sender, EventArgs e)
			{
				// Test dates are stored as PHP-style seconds of the picked local date and time, as
				// Common.PhPToCSharpTime reads them back; the day rounding below works on that value.
				long x = Common.CSharpToPhPTime(DateTime.SpecifyKind(datePicker.Value, DateTimeKind.Utc).ToFileTimeUtc());

				// Division by 86400 truncates to the start of the day, and the picker's time of
				// day is then added in seconds. A value of 90000 becomes 86400, and a 9:00 time
				// adds 32400, giving 118800.
				x = (x / 86400) * 86400 + (int)timePicker.Value.TimeOfDay.TotalSeconds;

				// Dates are appended in the order they are confirmed, and BuildDescription numbers
				// them in that same order.
				plan.TestDates.Add(x);

				var y = TimeConverter.GetDateTime(x);
				StatusIcon badge = ControlFactory.CreateBadge(y.ToLongDateString() + StringTable.CachedText71() + y.ToShortTimeString(), null, null);
				badge.Margin = new Padding(4, 2, 4, 2);
				testDatesPanel.Controls.Add(badge);

				testCountIcon.Text = plan.TestDates.Count.ToString();
				dialog.CloseDialog();
			}
		}

		DateTimePicker[] AddDateTimePickers(string label, ModalDialog dialog, long fileTime, int days)
		{
			DateTimePicker f1 = ControlFactory.CreateTimePicker(100, 0, 0);
			// The date picker starts at the base file time, then moves forward the given number of
			// days.
			f1.Value = DateTime.FromFileTime(fileTime);
			f1.Value = f1.Value.AddDays(days);

			DateTimePicker f2 = ControlFactory.CreateTimePicker(100, 0, 0);
			f2.Format = DateTimePickerFormat.Time;
			// The time picker shows only time with up-down arrows and starts from the default test
			// time text.
			f2.Text = StringTable.DefaultTestTime();
			f2.ShowUpDown = true;

			dialog.AddLabel(label, false, ContentAlignment.TopLeft, 0f, 1f, false, StringTable.CachedText54(), null);
			dialog.AddControl(f1, 0.75f, false, StringTable.CachedText54());
			dialog.AddControl(f2, 0.25f, false, StringTable.CachedText54());
			return new DateTimePicker[] { f1, f2 };
		}

		/// <summary>
		/// The choices are the folder's item names, and the current list is preselected. The chosen
		/// list goes to the callback, which is skipped when the callback is null.
		/// </summary>
		void ShowSelection(int minCount, List<string> selected, Action<List<string>> onSelected)
		{
			SelectionDialog x = new SelectionDialog(StringTable.SelectItemsTitle(), folder.GetItemNames(), y =>
			{
				onSelected?.Invoke(y);
			}, null);

			x.SetSelectedItems(selected);
			x.SetMessageSuffix(StringTable.SelectItemsTitle());
			x.SetMinCount(minCount);
			x.SetRowSpacing(0.333f);
			x.SetAllowSelectAll(true);
			x.ShowOptionsDialog(NiceViews.ModalSize.LARGE, NiceViews.ModalSize.LARGE);
		}

		#endregion

		#region TẠO GIAO DIỆN 

		/// <summary>
		/// Adds a left-to-right row holding a bold label, followed by any buttons. A null button
		/// array gives a row with only the label.
		/// </summary>
		void AddSectionRow(string labelText, NiceViews.RoundButton[] roundButtons, FlowLayoutPanel location, Padding padding)
		{
			Label label = ControlFactory.CreateLabel(labelText, 0, 0, 0, 0, AppFonts.BodyBoldFont);
			Padding margin = new Padding(4);
			label.Margin = margin;

			FlowLayoutPanel row = new FlowLayoutPanel()
			{
				FlowDirection = FlowDirection.LeftToRight,
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				Margin = padding
			};

			row.Controls.Add(label);
			if (roundButtons != null)
			{
				foreach (NiceViews.RoundButton roundButton in roundButtons)
				{
					roundButton.Margin = margin;
					row.Controls.Add(roundButton);
				}
			}
			location.Controls.Add(row);
		}

		#endregion
	};

	#region THỐNG KÊ

	// THỐNG KÊ
	class TopicStatistics
	{
		/// <summary>
		/// Counts questions per topic, then lists the topics from highest count to lowest, each
		/// with its share of all questions and a total row.
		/// </summary>
		public static void ShowTopicSummary(Notebook notebook, List<QuizQuestion> questions)
		{
			Dictionary<string, int> counts = new Dictionary<string, int>();

			//TÍNH SỐ CÂU HỎI MỖI TOPIC
			foreach (QuizQuestion question in questions)
			{
				string topic = question.Topic;
				// A topic seen for the first time starts at 1, and later questions on it add 1.
				if (counts.ContainsKey(topic))
				{
					counts[topic] += 1; //TĂNG 1 CÂU HỎI
				}
				else
				{
					counts[topic] = 1; //THÊM MỚI
				}
			}

			Dictionary<string, float> percentages = new Dictionary<string, float>();
			List<string> topics = counts.Keys.ToList();
			foreach (string topic in topics)
			{
				// The share is the topic's count over the full list; 3 of 4 questions gives 75. An
				// empty list gives no topics, so no division takes place.
				percentages[topic] = counts[topic] * 100f / questions.Count;
			}

			//SẮP XẾP DANH SÁCH TOPIC
			topics.Sort((c, e) =>
			{
				// Comparing the second count to the first sorts the topics in descending order of
				// count.
				return counts[e].CompareTo(counts[c]);
			});

			//TẠO CHUỖi XUẤT RA
			string style = StringTable.StatsTableStyle();
			string rows = StringTable.CachedText54();

			foreach (string topic in topics)
			{
				rows += string.Format(StringTable.StatsRowFormat(), topic, counts[topic], percentages[topic].ToString(StringTable.PercentFormat()));
			}

			// The total row uses the full number of questions, which equals the sum of the
			// per-topic counts.
			rows += string.Format(StringTable.StatsTotalFormat(), questions.Count);
			string html = StringTable.StatsHtmlStart() + style + StringTable.StatsHtmlMiddle() + rows + StringTable.StatsHtmlEnd();
			ControlFactory.ShowHtmlDialog(QuestionFormatter.WrapWithClass(StringTable.StatsHeaderStart() + notebook.GetName() + StringTable.StatsHeaderEnd() + html, StringTable.CachedText54()), notebook.GetName() + StringTable.StatsTitleSuffix(), NiceViews.ModalSize.LARGE, NiceViews.ModalSize.LARGE, StringTable.CachedText54(), null, null);
		}
	}

	#endregion
}
