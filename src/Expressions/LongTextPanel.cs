/*
 * Edits the selected lecture's description in a multiline box. UpdateInfo loads it from the
 * lecture, and every key release stores the trimmed text back and shows a status message.
 */
using Localization;
using Dialogs;
using Editor;
using NiceViews;
using System.Windows.Forms;

namespace Expressions
{
	class LongTextPanel : ViewBase, IEditorSection
	{
		Control container;
		TextBox descriptionBox;
		IMainView mainView;

		public LongTextPanel(IMainView view)
		{
			mainView = view;
			InitializeControls();
		}

		private void InitializeControls()
		{
			container = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
			var label = ControlFactory.CreateLabel(StringTable.mlo(), 0, 0, 0, 0, AppFonts.BodyBoldFont);
			container.Controls.Add(label);
			descriptionBox = ControlFactory.CreateTextBox(100, 100, 0, 0);
			descriptionBox.Multiline = true;
			container.Controls.Add(descriptionBox);
			descriptionBox.KeyUp += OnTextKeyUp;
		}

		private void OnTextKeyUp(object sender, KeyEventArgs e)
		{
			// Fires on any key release, so the description is stored after each keystroke, not on
			// leaving the box.
			mainView.GetNavigator().GetSelectedLecture().SetDescription(descriptionBox.Text.Trim());
			mainView.ShowMessage(StringTable.oos());
		}

		public void UpdateInfo()
		{
			var lecture = mainView.GetNavigator().GetSelectedLecture();
			// Assigning Text here raises no KeyUp, so loading does not write back.
			descriptionBox.Text = lecture.GetDescription();
		}

		public Control GetControl()
		{
			return container;
		}

		public void ResizeLayout(int width, int height)
		{
			descriptionBox.Width = width;
		}
	}
}
