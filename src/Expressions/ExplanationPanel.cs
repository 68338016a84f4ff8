/*
 * Edits the explanation text of the workspace's current item through an EditorPanel.
 * OverriddenLoadQuestion, handed to the workspace with ShowActionPrompt, copies the item's
 * explanation into the editor. Every TextChanged writes the editor text back to the item and shows
 * a status message.
 */
using Editor;
using Localization;
using System;
using System.Windows.Forms;

namespace Expressions {
    class ExplanationPanel : ViewBase {
        private const string overrideLabel = "explanation_container_load_question";

        private readonly EditorPanel explanation;
        private readonly IWorkspaceView form;
        public ExplanationPanel(IWorkspaceView form) {
            this.form = form;
            this.explanation = new EditorPanel(StringTable.mrd(),
                new Func<string, string, bool>(_check));

            form.ShowActionPrompt(OverriddenLoadQuestion, StringTable.oks());
            this.explanation.TextChanged += (new System.Action<string>(
                SaveExplanation));
        }

        /// <summary>
        /// Given to the EditorPanel as its path-and-type callback. Returns false when the active
        /// panel has no current item data, and otherwise whatever CopyFileTo reports.
        /// </summary>
        private bool _check(string path, string type) {
            var m = form.GetActivePanel().CurrentItemData();
            if (m == null) {
                return false;
            }
            return m.CopyFileTo(path, type);
        }

        #region Delegates

        public Control GetControl() => this.explanation.GetPanel();

        public void ResizeLayout(int width, int height) {
            this.explanation.Resize(width, height);
        }

        private void OverriddenLoadQuestion() {
            var q = this.form.GetActivePanel().CurrentItemContent();
            if (q == null) {
                return;
            }
            this.explanation.SetText(q.Explanation);
        }

        /// <summary>
        /// Stores the edited text as the question's explanation.
        /// </summary>
        private void SaveExplanation(string explanation) {
            // Without a current item, the edit is not stored and no message is shown.
            var q = this.form.GetActivePanel().CurrentItemContent();
            if (q == null) {
                return;
            }
            q.Explanation = explanation;
            form.ShowMessage(StringTable.olm());
        }

        #endregion
    }
}
