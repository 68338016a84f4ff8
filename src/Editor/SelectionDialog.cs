/*
 * Shows a modal list of check boxes for choosing strings from an options list and reports the
 * choice through callbacks. ShowOptionsDialog builds the dialog and a ChoiceModalState that keeps
 * the check boxes parallel to the options. Confirming rebuilds the selection and checks it against
 * the count limits. If a check fails, the list closes and an error dialog opens; its Retry reopens
 * the list with the last selection checked. The error dialog's other button and the list's cancel
 * button both run the cancel callback.
 */
using System;
using System.Collections.Generic;
using ContentEditor;
using System.Threading;
using NiceViews;
using System.Drawing;
using System.Windows.Forms;
using App.Search;
using Localization;

namespace Editor
{
    class SelectionDialog
    {
        /// <summary>
        /// The options list is stored by reference, not copied, so changing it before
        /// ShowOptionsDialog changes what is shown.
        /// </summary>
        public SelectionDialog(string widgetInfo, List<string> widgetOptionList, Action<List<string>> promptCallback, Action calloncelAction = null)
        {
            SetTitleText(widgetInfo);
            SetOptions(widgetOptionList);
            SetConfirmCallback(promptCallback);
            SetCancelCallback(calloncelAction);
        }

        private Action<List<string>> confirmCallback = null;
        private Action cancelCallback = null;

        public Action<List<string>> GetConfirmCallback() => confirmCallback;

        public void SetConfirmCallback(Action<List<string>> value) => confirmCallback = value;

        public Action GetCancelCallback() => cancelCallback;

        public void SetCancelCallback(Action value) => cancelCallback = value;

        /// <summary>
        /// Locked items are always part of the result. Each count check applies only when its limit
        /// is above 0, so a minCount or maxCount of 0 and a requiredCount of 0 or below turn those
        /// checks off.
        /// </summary>
        private List<string> options = new List<string>();
        private List<string> lockedItems = new List<string>();
        private List<string> selectedItems = new List<string>();
        private int minCount = 0;
        private int maxCount = 0;
        private int requiredCount = -1;
        private bool allowSelectAll = false;
        private float rowSpacing = 0.333f;
        private string titleText = StringTable.CachedText54();
        private string messageSuffix = StringTable.SelectionSuffixText();
        private Color textColor = Color.Black;
        private Font textFont = new Font(StringTable.CachedText340(), 11f, FontStyle.Regular);

        public List<string> GetOptions() => options;

        public void SetOptions(List<string> value) => options = value;

        public List<string> GetLockedItems() => lockedItems;

        public void SetLockedItems(List<string> value) => lockedItems = value;

        public List<string> GetSelectedItems() => selectedItems;

        public void SetSelectedItems(List<string> value) => selectedItems = value;

        public int GetMinCount() => minCount;

        public void SetMinCount(int value) => minCount = value;

        public int GetMaxCount() => maxCount;

        public void SetMaxCount(int value) => maxCount = value;

        public int GetRequiredCount() => requiredCount;

        public void SetRequiredCount(int value) => requiredCount = value;

        public bool GetAllowSelectAll() => allowSelectAll;

        public void SetAllowSelectAll(bool value) => allowSelectAll = value;

        public float GetRowSpacing() => rowSpacing;

        public void SetRowSpacing(float value) => rowSpacing = value;

        public string GetTitleText() => titleText;

        public void SetTitleText(string value) => titleText = value;

        public string GetMessageSuffix() => messageSuffix;

        public void SetMessageSuffix(string value) => messageSuffix = value;

        public Color GetTextColor() => textColor;

        public void SetTextColor(Color value) => textColor = value;

        public Font GetTextFont() => textFont;

        public void SetTextFont(Font value) => textFont = value;

        public void ShowOptionsDialog(ModalSize width = ModalSize.MEDIUM, ModalSize height = ModalSize.MEDIUM)
        {
            ChoiceModalState state = new ChoiceModalState();
            state.owner = this;
            state.dialog = ControlFactory.CreateModal(width, height);
            state.count = GetOptions().Count;
            int contentBlockHeight = 30;
            // checkBoxes[i] always belongs to options[i]. OnConfirmClicked relies on this index
            // match to map checked boxes back to strings.
            state.checkBoxes = new CheckBox[state.count];

            // Select all sets every option box to its own state, locked ones included. Unchecking
            // it unchecks locked boxes on screen, but confirm still adds every locked item.
            if (GetAllowSelectAll())
            {
                SelectAllState selectAll = new SelectAllState();
                selectAll.state = state;
                selectAll.selectAllBox = new CheckBox() { Text = StringTable.SelectAllText(), Font = GetTextFont(), ForeColor = GetTextColor(), Height = contentBlockHeight };
                selectAll.state.dialog.AddControl(selectAll.selectAllBox, 0.5f, true, StringTable.CachedText54());
                selectAll.selectAllBox.CheckedChanged += selectAll.OnSelectAllChanged;
                LineLabel lineLabel = new LineLabel() { LineThickness = 1, Height = 1, LineColor = Color.Gray }; ;
                selectAll.state.dialog.AddControl(lineLabel, 1f, true, StringTable.CachedText54());
            }
            for (int i = 0; i < state.count; i++)
            {
                string option = GetOptions()[i];
                CheckBox cb = new CheckBox() { Text = option, Font = GetTextFont(), ForeColor = GetTextColor(), Height = contentBlockHeight };
                state.dialog.AddControl(cb, GetRowSpacing(), false, StringTable.CachedText54());
                // Locked options start checked and disabled so the user can't clear them. An
                // option that is both locked and selected stays checked and disabled.
                if (GetLockedItems().Contains(option))
                {
                    cb.Checked = true;
                    cb.Enabled = false;
                }
                if (GetSelectedItems().Contains(option))
                {
                    cb.Checked = true;
                }
                state.checkBoxes[i] = cb;
            }
            state.dialog.SetTitle(GetTitleText());
            state.dialog.AddSecondaryButton(StringTable.CachedText207(), null, state.OnCancelClicked, StringTable.CachedText54(), StringTable.CachedText54());
            state.dialog.AddButton(StringTable.ConfirmText(), null, state.OnConfirmClicked, StringTable.CachedText54(), StringTable.CachedText54());
            state.dialog.SetClosable(false);
            state.dialog.ShowDialog();
        }

        /// <summary>
        /// Shown when a count check fails. Its secondary button runs the cancel callback. Retry
        /// hides it and reopens the options dialog at medium size, whatever size was first
        /// requested. The dialog is not shown here directly; a 200 ms sleep and ShowDialogAgain are
        /// passed to TaskRunner.Run.
        /// </summary>
        private void ShowError(string err)
        {
            MessageModalState messageState = new MessageModalState();
            messageState.owner = this;
            messageState.dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
            messageState.dialog.AddLabel(err, false, ContentAlignment.MiddleCenter, 1f, 1f, false, StringTable.CachedText54(), null).ForeColor = GetTextColor();
            messageState.dialog.SetTitle(GetTitleText());
            messageState.dialog.AddSecondaryButton(StringTable.CachedText207(), null, messageState.OnOkClicked, StringTable.CachedText54(), StringTable.CachedText54());
            messageState.dialog.AddButton(StringTable.RetryText(), null, messageState.OnRetryClicked, StringTable.CachedText54(), StringTable.CachedText54());
            messageState.dialog.SetResizable(false);
            messageState.dialog.SetClosable(false);
            TaskRunner.Run(() => Thread.Sleep(200), messageState.ShowDialogAgain);
        }

        private class ChoiceModalState
        {
            public CheckBox[] checkBoxes;
            public SelectionDialog owner;
            public ModalDialog dialog;
            public int count;

            internal void OnCancelClicked(object o, EventArgs e)
            {
                owner.GetCancelCallback()?.Invoke();
                dialog.Hide();
            }

            /// <summary>
            /// Builds a new selection list: all locked items first, even ones not among the
            /// options, then each checked, unlocked option in option order. The list is stored
            /// before validation, so a Retry reopens with these boxes checked. Example: options A,
            /// B, C with A locked and B checked gives A, B; with minCount 3, the count of 2
            /// triggers the min-count error.
            /// </summary>
            internal void OnConfirmClicked(object o, EventArgs e)
            {
                owner.SetSelectedItems(new List<string>());
                owner.GetSelectedItems().AddRange(owner.GetLockedItems());
                for (int i = 0; i < count; i++)
                {
                    if (checkBoxes[i].Checked)
                    {
                        string option = owner.GetOptions()[i];
                        if (!owner.GetLockedItems().Contains(option))
                        {
                            owner.GetSelectedItems().Add(option);
                        }
                    }
                }
                // The checks run min, then max, then required, and only the first failure is
                // reported. On a failure the list dialog is closed, not hidden, before the error
                // appears.
                int totalHave = owner.GetSelectedItems().Count;
                if (owner.GetMinCount() > 0 && totalHave < owner.GetMinCount())
                {
                    dialog.Close();
                    owner.ShowError(StringTable.MinCountText() + owner.GetMinCount().ToString() + StringTable.CachedText71() + owner.GetMessageSuffix());
                    return;
                }
                if (owner.GetMaxCount() > 0 && totalHave > owner.GetMaxCount())
                {
                    dialog.Close();
                    owner.ShowError(StringTable.MaxCountText() + owner.GetMaxCount().ToString() + StringTable.CachedText71() + owner.GetMessageSuffix());
                    return;
                }
                if (owner.GetRequiredCount() > 0 && totalHave != owner.GetRequiredCount())
                {
                    dialog.Close();
                    owner.ShowError(StringTable.RequiredCountText() + owner.GetRequiredCount().ToString() + StringTable.CachedText71() + owner.GetMessageSuffix());
                    return;
                }
                // The confirm callback receives the same list instance that GetSelectedItems
                // returns afterwards.
                dialog.Hide();
                owner.GetConfirmCallback()?.Invoke(owner.GetSelectedItems());
            }
        }

        private class SelectAllState
        {
            public CheckBox selectAllBox;
            public ChoiceModalState state;

            internal void OnSelectAllChanged(object o, EventArgs k)
            {
                foreach (CheckBox box in state.checkBoxes)
                {
                    box.Checked = selectAllBox.Checked;
                }
            }
        }

        private class MessageModalState
        {
            public SelectionDialog owner;
            public ModalDialog dialog;
            public Action retryAction;

            /// <summary>
            /// Ends the flow the same way as cancel on the list dialog.
            /// </summary>
            internal void OnOkClicked(object o, EventArgs e)
            {
                owner.GetCancelCallback()?.Invoke();
                dialog.Hide();
            }

            internal void OnRetryClicked(object o, EventArgs e)
            {
                dialog.Hide();
                // The retry action is created on first use and reused. The sleep and the reopen
                // are passed to TaskRunner.
                TaskRunner.Run(() => Thread.Sleep(200), retryAction ?? (retryAction = new Action(RetryOptions)));
            }

            internal void RetryOptions() => owner.ShowOptionsDialog(ModalSize.MEDIUM, ModalSize.MEDIUM);

            internal void ShowDialogAgain() => dialog.Show();
        }
    }
}
