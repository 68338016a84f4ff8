/*
 * Edits the selected lecture's tags in a single-line box. UpdateInfo loads them from the lecture,
 * and each key release stores the trimmed text back and shows a status message.
 */
using Localization;
using Dialogs;
using Editor;
using NiceViews;
using System.Windows.Forms;

namespace Expressions
{
	class ShortTextPanel : ViewBase, IEditorSection
	{
		Control container;
		TextBox tagsBox;
		IMainView mainView;

		public ShortTextPanel(IMainView view)
		{
			mainView = view;
			InitializeControls();
		}

		private void InitializeControls()
		{
			container = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
			var label = ControlFactory.CreateLabel(StringTable.ope(), 0, 0, 0, 0, AppFonts.BodyBoldFont);
			container.Controls.Add(label);
			tagsBox = ControlFactory.CreateTextBox(100, 50, 0, 0);
			container.Controls.Add(tagsBox);
			tagsBox.KeyUp += OnTextKeyUp;
		}

		private void OnTextKeyUp(object sender, KeyEventArgs e)
		{
			// Called after each keystroke, so tags are stored continuously while typing.
			mainView.GetNavigator().GetSelectedLecture().SetTags(tagsBox.Text.Trim());
			mainView.ShowMessage(StringTable.oos());
		}

		public void UpdateInfo()
		{
			var lecture = mainView.GetNavigator().GetSelectedLecture();
			// Setting Text raises no KeyUp, so loading does not store anything back.
			tagsBox.Text = lecture.GetTags();
		}

		public Control GetControl()
		{
			return container;
		}

		public void ResizeLayout(int width, int height)
		{
			tagsBox.Width = width;
		}
	}
}
