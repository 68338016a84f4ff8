using Localization;
using Dialogs;
using Editor;
using NiceViews;
using ContentEditor.Properties;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Expressions
{
	/// <summary>
	/// Shows the labels (attachments) of the selected lesson as badges, with a button that picks
	/// them from the course's label list, as the tree's node setting does for a whole folder.
	/// </summary>
	class ImportExportPanel : ViewBase, IEditorSection
	{
		Control container;
		FlowLayoutPanel badgePanel;
		RoundButton editButton;
		IMainView mainView;

		public ImportExportPanel(IMainView view)
		{
			mainView = view;
			InitializeControls();
		}

		private void InitializeControls()
		{
			container = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
			editButton = ControlFactory.CreateRoundButton(StringTable.ojl(), 120, 32, 0, 0, ThemeColors.ActiveColor, Resources.group);
			container.Controls.Add(editButton);
			badgePanel = new FlowLayoutPanel { FlowDirection = FlowDirection.LeftToRight, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
			container.Controls.Add(badgePanel);
			editButton.Click += OnEditButtonClick;
		}

		private void OnEditButtonClick(object sender, System.EventArgs e)
		{
			// The lesson is read at click time; it gets its own copy of the chosen list.
			var lecture = mainView.GetNavigator().GetSelectedLecture();
			DialogHelpers.EditListValues(mainView.GetNavigator(), values =>
			{
				lecture.Attachments = new List<string>(values);
				UpdateInfo();
				mainView.ShowMessage(StringTable.oos());
			});
		}

		public void UpdateInfo()
		{
			var lecture = mainView.GetNavigator().GetSelectedLecture();
			badgePanel.Controls.Clear();
			foreach (string label in lecture.Attachments)
			{
				badgePanel.Controls.Add(ControlFactory.CreateBadge(label, ThemeColors.TabColor));
			}
		}

		public Control GetControl()
		{
			return container;
		}

		/// <summary>
		/// Only the width follows the host, so the badges wrap inside it.
		/// </summary>
		public void ResizeLayout(int width, int height)
		{
			badgePanel.MaximumSize = new System.Drawing.Size(width, 0);
		}
	}
}
