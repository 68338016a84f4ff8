/*
 * Shows the current question's text in an EditorPanel and keeps the two in step. update_question,
 * handed to the owner under the editing-area key, copies Question into the panel, and each text
 * change writes back into Question and shows a status message. File requests from the panel go to
 * CopyFileTo on the active data, or return false when there is none.
 */
using System.Windows.Forms;
using Editor;
using Localization;

namespace Expressions {
	class QuestionPanel : ViewBase {
		private const string error_load_question = "question_container_load_question";
		private IWorkspaceView owner;
		private EditorPanel panel;
		
		public QuestionPanel (IWorkspaceView owner) {
			this.owner = owner;
			panel = new EditorPanel (StringTable.EditingAreaTitle(), (param, value) => {
				var db = owner.GetActivePanel().CurrentItemData();
				if (db == null) return false;
				
				return db.CopyFileTo(param, value);
			});
			owner.ShowActionPrompt(update_question, StringTable.EditingAreaHandlerKey());
			panel.TextChanged += text => {
				var test = owner.GetActivePanel().CurrentItemContent();
				if (test == null) return;
				
				test.Question = text;
				owner.ShowMessage(StringTable.QuestionUpdated());
			};
		}
		
		public Control GetControl () {
			return panel.GetPanel ();
		}
		
		public void ResizeLayout(int width, int height) {
			panel.Resize(width, height);
		}
		
		private void update_question () {
			var test = owner.GetActivePanel().CurrentItemContent();
			if (test == null) return;
			
			panel.SetText(test.Question);
		}
	}
}
