/*
 * Declares workspace operations: reading the active ContentFolder, pending-change and read-only
 * state, prompting with Action callbacks, saving, showing status text and dialogs, showing,
 * selecting and opening quiz items, and opening, finding and titling ControlBase sections by name.
 */
#region

using System;
using Dialogs;
using Expressions;

#endregion

namespace Editor
{
    internal interface IWorkspaceView
    {
        ContentFolder GetActivePanel();

        bool HasPendingChanges();

        bool IsReadOnly();


        /// <summary>
        /// ShowActionPrompt and ShowDeferredAction share one signature, an Action then a title, so
        /// only the method name tells them apart at a call site.
        /// </summary>
        void ShowActionPrompt(Action action, string title);
        void ShowDeferredAction(Action action, string title);
        void SaveChanges();
        void ShowStatusText(string text);
        /// <summary>
        /// ShowConfirmation registers an action under an event type and an id; ShowMessage runs
        /// every action registered under the type.
        /// </summary>
        void ShowConfirmation(string type, Action action, string id);
        void ShowMessage(string type);
        DisplayOptions GetItemAt(int index);
        void SetItemVisibility(QuizQuestion item, bool visible);
        void SelectItem(QuizQuestion item);
        void OpenItem(QuestionSet item);
        void OpenSection(string name, ControlBase section);
        bool IsSectionVisible(string name);
        ControlBase FindSection(string name);
        void ShowDialog(string title, string message, string caption);
        QuestionTreePanel GetSummary();
        void SetSectionTitle(string name, string title);
    }
}
