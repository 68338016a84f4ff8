/*
 * Lets the user edit the selected lecture's virtual tutor role and open an AI chat for that
 * lecture. UpdateInfo copies the stored role into a multiline box. Each key release in the box
 * writes the trimmed text back to the lecture and shows a status message, so edits are stored as
 * they are typed.
 */
using Localization;
using Dialogs;
using Editor;
using Adapters;
using App.Validation;
using ContentEditor.Properties;
using NiceViews;
using System.Windows.Forms;

namespace Expressions
{
	class ChatTextPanel : ViewBase, IEditorSection
	{
		Control container;
		TextBox tutorRoleBox;
		IMainView mainView;
		RoundButton chatButton;

		public ChatTextPanel(IMainView view)
		{
			mainView = view;
			InitializeControls();
		}

		private void InitializeControls()
		{
			container = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
			var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.LeftToRight, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
			var label = ControlFactory.CreateLabel(StringTable.opf(), 0, 0, 0, 0, AppFonts.BodyBoldFont);
			panel.Controls.Add(label);
			// The 90×32 round chat button shares a row with the bold label, 10 pixels to its
			// right.
			chatButton = ControlFactory.CreateRoundButton(StringTable.opg(), 90, 32, 0, 0, ThemeColors.ActiveColor, Resources.chat);
			chatButton.Margin = new Padding(10, 0, 0, 0);
			panel.Controls.Add(chatButton);
			container.Controls.Add(panel);
			tutorRoleBox = ControlFactory.CreateTextBox(100, 100, 0, 0);
			tutorRoleBox.Multiline = true;
			container.Controls.Add(tutorRoleBox);
			tutorRoleBox.KeyUp += OnTextKeyUp;
			chatButton.Click += OnChatButtonClick;
		}

		private void OnChatButtonClick(object sender, System.EventArgs e)
		{
			// Opens the chat for whichever lecture is selected at the moment of the click.
			AiChatPanel.OpenAiChat(mainView, mainView.GetNavigator().GetSelectedLecture());
		}

		private void OnTextKeyUp(object sender, KeyEventArgs e)
		{
			// Runs on every key release, arrow keys included; the lecture gets trimmed text while
			// the box keeps what was typed.
			mainView.GetNavigator().GetSelectedLecture().SetVirtualTutorRole(tutorRoleBox.Text.Trim());
			mainView.ShowMessage(StringTable.oos());
		}

		public void UpdateInfo()
		{
			var lecture = mainView.GetNavigator().GetSelectedLecture();
			// Setting Text from code raises no KeyUp, so loading a lecture never writes back to
			// it.
			tutorRoleBox.Text = lecture.GetVirtualTutorRole();
		}

		public Control GetControl()
		{
			return container;
		}

		public void ResizeLayout(int width, int height)
		{
			// Only the width follows the layout; the box height stays as created.
			tutorRoleBox.Width = width;
		}
	}
}
