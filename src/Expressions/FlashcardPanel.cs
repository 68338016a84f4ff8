using Localization;
using Dialogs;
using Editor;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Expressions
{
	/// <summary>
	/// Edits the cards (answers) of the selected flashcard lesson, one box per card, saving on
	/// every key release. A blank box after the last card takes a new card.
	/// </summary>
	class FlashcardPanel : ViewBase, IEditorSection
	{
		Control container;
		FlowLayoutPanel cardsPanel;
		IMainView mainView;
		int boxWidth = 100;

		public FlashcardPanel(IMainView view)
		{
			mainView = view;
			InitializeControls();
		}

		private void InitializeControls()
		{
			container = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
			var label = ControlFactory.CreateLabel(StringTable.mlc(), 0, 0, 0, 0, AppFonts.BodyBoldFont);
			container.Controls.Add(label);
			cardsPanel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
			container.Controls.Add(cardsPanel);
		}

		private TextBox AddCardBox(string text)
		{
			var box = ControlFactory.CreateTextBox(boxWidth, 60, 0, 0);
			box.Multiline = true;
			box.Text = text;
			box.KeyUp += OnCardKeyUp;
			cardsPanel.Controls.Add(box);
			return box;
		}

		private void OnCardKeyUp(object sender, KeyEventArgs e)
		{
			var box = (TextBox)sender;
			List<string> answers = mainView.GetNavigator().GetSelectedLecture().GetAnswers();
			int index = cardsPanel.Controls.IndexOf(box);
			string text = box.Text.Trim();
			if (index < answers.Count)
			{
				answers[index] = text;
			}
			else
			{
				// Typing into the blank box makes it a card; a new blank box follows it.
				if (text.Length == 0)
				{
					return;
				}
				answers.Add(text);
				AddCardBox(string.Empty);
			}
			mainView.ShowMessage(StringTable.oos());
		}

		public void UpdateInfo()
		{
			var lecture = mainView.GetNavigator().GetSelectedLecture();
			// Only flashcard lessons have cards; the panel is hidden for the others.
			if (!lecture.IsFlashcard())
			{
				container.Visible = false;
				return;
			}
			container.Visible = true;
			cardsPanel.Controls.Clear();
			List<string> answers = lecture.GetAnswers();
			foreach (string answer in answers)
			{
				AddCardBox(answer);
			}
			// A trailing blank card already serves as the box for a new card.
			if (answers.Count == 0 || answers[answers.Count - 1].Length > 0)
			{
				AddCardBox(string.Empty);
			}
		}

		public Control GetControl()
		{
			return container;
		}

		/// <summary>
		/// Only the width follows the host; each card box keeps its 60-pixel height.
		/// </summary>
		public void ResizeLayout(int width, int height)
		{
			boxWidth = width;
			foreach (Control box in cardsPanel.Controls)
			{
				box.Width = width;
			}
		}
	}
}
