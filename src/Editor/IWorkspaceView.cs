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
        /// ShowActionPrompt runs its action on confirmation, while ShowDeferredAction takes the
        /// same arguments and schedules the action instead.
        /// </summary>
        void ShowActionPrompt(Action action, string title);
        void ShowDeferredAction(Action action, string title);
        void SaveChanges();
        void ShowStatusText(string text);
        void SetItemVisibility(QuizQuestion item, bool visible);
        void SelectItem(QuizQuestion item);
        void OpenItem(QuestionSet item);
        void OpenSection(string name, ControlBase section);
        /// <summary>
        /// Sections are looked up by name, so the same name must be used for OpenSection,
        /// FindSection, IsSectionVisible and SetSectionTitle.
        /// </summary>
        bool IsSectionVisible(string name);
        ControlBase FindSection(string name);
        void ShowDialog(string title, string message, string caption);
        QuestionTreePanel GetSummary();
        void SetSectionTitle(string name, string title);
    }
}
