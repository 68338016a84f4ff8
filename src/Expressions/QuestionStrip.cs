/*
 * Supplies a page of numbered question tiles for the active question set, plus a right-click menu
 * that duplicates, previews, moves, inserts or deletes the clicked question. Tile controls are
 * reused per slot of the page, and each call to CreateItemControl refreshes a tile's number,
 * selection, completion and display options from the workspace. The right-click handler stores the
 * clicked tile in the menu's Tag, which GetMenuQuestion turns back into a question for the menu
 * actions. Editing actions run only while the workspace reports pending changes, and each
 * completed change ends with SaveChanges on the workspace.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.Search;
using Dialogs;
using Editor;
using Localization;

namespace Expressions
{
    internal class QuestionStrip : IPageSource
    {
        private static readonly Color accentColor;
        /// <summary>
        /// Tiles per page; the constructor replaces this initial value.
        /// </summary>
        private readonly int pageSize = 20;
        private readonly List<ChecklistItem> tiles;
        private readonly IWorkspaceView workspace;
        /// <summary>
        /// Number of items reported to the pager, set through SetSelectedIndex.
        /// </summary>
        private int itemCount;
        private ActionMenu menu;

        static QuestionStrip()
        {
            // The accent colour is parsed once, from its HTML colour string, for all instances.
            accentColor = ColorTranslator.FromHtml(StringTable.StripAccentColor());
        }

        public QuestionStrip(int pPageSize, IWorkspaceView pWorkspace)
        {
            tiles = new List<ChecklistItem>();
            pageSize = pPageSize;
            // Filling the list with nulls gives one slot per page position, so CreateItemControl
            // can index by slot and create tiles lazily.
            for (int i = 0; i < pPageSize; i++)
            {
                tiles.Add(null);
            }
            workspace = pWorkspace;
            CreateMenu();
        }

        private QuizQuestion GetMenuQuestion()
        {
            var tile = menu.Tag as ChecklistItem;
            if (tile == null)
            {
                return null;
            }
            QuestionSet questionSet = workspace.GetActivePanel().CurrentItemData();
            if (questionSet == null)
            {
                return null;
            }
            // Tile numbers are 1-based, so tile 1 maps to question index 0.
            return questionSet.Questions()[tile.GetNumber() - 1];
        }

        private void CreateMenu()
        {
            menu = new ActionMenu();
            menu.AddItem(StringTable.CachedText184(), ContentEditor.Properties.Resources.clone, new Action(DuplicateQuestion), Keys.None);
            menu.AddItem(StringTable.PreviewQuestionText(), ContentEditor.Properties.Resources.file_preview, new Action(PreviewQuestion), Keys.None);
            AddMoveMenu();
            AddInsertMenu();
            menu.AddSeparator();
            menu.AddItem(StringTable.DeleteQuestionText(), ContentEditor.Properties.Resources.delete, new Action(DeleteQuestion), Keys.None);
        }

        private void AddInsertMenu()
        {
            var items = new Dictionary<string, Image>();
            items[StringTable.InsertBeforeText()] = ContentEditor.Properties.Resources.insert_left;
            items[StringTable.InsertAfterText()] = ContentEditor.Properties.Resources.insert_right;
            menu.AddItemWithSubmenu(StringTable.InsertQuestionText(), ContentEditor.Properties.Resources.move, items, new Action<string>(OnInsertSelected));
        }

        private void InsertQuestion(string pCommand)
        {
            // Edits are refused while the workspace reports no pending changes.
            if (!workspace.HasPendingChanges())
            {
                return;
            }
            var question = GetMenuQuestion();
            if (question == null)
            {
                return;
            }
            QuestionSet questionSet = question.GetDocument();
            int position = question.GetPosition();
            // The new question is added and then moved into place. With the clicked question at
            // position 3, insert-before moves the new one to 3 and pushes the clicked one to 4,
            // while insert-after moves the new one to 4.
            var newQuestion = questionSet.AddQuestion();
            if (pCommand.Equals(StringTable.InsertBeforeText()))
            {
                questionSet.MoveQuestionTo(newQuestion, position);
            }
            else
            {
                questionSet.MoveQuestionTo(newQuestion, position + 1);
            }
            // The new question becomes the current one before saving.
            questionSet.CurrentIndex(newQuestion.GetPosition());
            workspace.SaveChanges();
        }

        private void AddMoveMenu()
        {
            var items = new Dictionary<string, Image>();
            items[StringTable.CachedText173()] = ContentEditor.Properties.Resources.move_left;
            items[StringTable.MoveRightText()] = ContentEditor.Properties.Resources.move_right;
            items[StringTable.MoveToFirstText()] = ContentEditor.Properties.Resources.move_top;
            items[StringTable.MoveToLastText()] = ContentEditor.Properties.Resources.move_bottom;
            items[StringTable.MoveToPositionText()] = ContentEditor.Properties.Resources.drag_and_drop;
            menu.AddItemWithSubmenu(StringTable.MoveQuestionText(), ContentEditor.Properties.Resources.move, items, new Action<string>(OnMoveSelected));
        }

        private void MoveQuestion(string pCommand)
        {
            if (!workspace.HasPendingChanges())
            {
                return;
            }
            var question = GetMenuQuestion();
            if (question == null)
            {
                return;
            }
            QuestionSet questionSet = question.GetDocument();
            // With one question or none there is nowhere to move.
            if (questionSet.QuestionCount() <= 1)
            {
                return;
            }
            int position = question.GetPosition();
            if (pCommand.Equals(StringTable.CachedText173()))
            {
                // Left and first are refused at position 0, and right and last at the final
                // question, so no move runs past either end.
                if (position == 0)
                {
                    return;
                }
                questionSet.MoveQuestion(question, -1);
            }
            else if (pCommand.Equals(StringTable.MoveRightText()))
            {
                if (question.IsLastInDocument())
                {
                    return;
                }
                questionSet.MoveQuestion(question, 1);
            }
            else if (pCommand.Equals(StringTable.MoveToFirstText()))
            {
                if (position == 0)
                {
                    return;
                }
                questionSet.MoveQuestionTo(question, 0);
            }
            else if (pCommand.Equals(StringTable.MoveToLastText()))
            {
                if (question.IsLastInDocument())
                {
                    return;
                }
                questionSet.MoveToEnd(question);
            }
            else
            {
                // Any other command opens a dialog asking for a 1-based position limited to 1
                // through the question count; the dialog title shows the current 1-based position.
                var dialog = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.SMALL);
                var positionRule = ValidationRules.CreateIntegerField(StringTable.PositionFieldName(), 1, questionSet.QuestionCount());
                var positionInput = dialog.AddTextField(StringTable.PositionLabel(), 1f, StringTable.CachedText54(), false, StringTable.CachedText54(), positionRule);
                dialog.SetTitle(string.Format(StringTable.CurrentPositionFormat(), position + 1));
                dialog.SetCancelText(StringTable.CachedText207());
                dialog.AddButton(StringTable.MoveQuestionText(), null, new EventHandler((sender, args) =>
                {
                    if (!dialog.ValidateInputs())
                    {
                        return;
                    }
                    dialog.CloseDialog();
                    int target = Convert.ToInt32(positionInput.GetValue());
                    // Entering the current position, for example 3 for position 2, changes
                    // nothing; otherwise the 1-based entry is converted to a 0-based index.
                    if (target == position + 1)
                    {
                        return;
                    }
                    questionSet.MoveQuestionTo(question, target - 1);
                    workspace.SaveChanges();
                }), StringTable.CachedText54(), StringTable.CachedText54());
                dialog.ShowDialog();
            }
            // Runs after every branch that did not return, including the dialog branch, whose
            // button also saves after moving.
            workspace.SaveChanges();
        }

        public override int GetItemCount()
        {
            return itemCount;
        }

        public override Control CreateItemControl(int pIndex)
        {
            // The slot is the index within the page: with a page size of 20, index 45 reuses slot
            // 5 and shows number 46.
            int slot = pIndex % pageSize;
            ChecklistItem tile = tiles[slot];
            // Styling and handlers are set only when a slot's tile is first created, so reuse
            // never attaches handlers twice. The click handler reads the tile's current number,
            // which changes on reuse.
            if (tile == null)
            {
                tile = new ChecklistItem();
                tile.SetNumber(pIndex + 1);
                tile.Width = 60;
                tile.Height = 50;
                tile.SetFillColor(ThemeColors.FooterColor);
                tile.SetBorderColor(ThemeColors.LightBorderColor);
                tile.SetHighlightColor(ThemeColors.TabColor);
                tile.SetCornerRadius(6);
                tile.Margin = new Padding(4, 4, 0, 0);
                tile.Cursor = Cursors.Hand;
                tile.SetLabelFont(AppFonts.TinyFont);
                tile.Font = AppFonts.SmallFont;
                tile.MouseUp += OnTileMouseUp;
                tile.Click += (sender, args) => SelectTile(tile);
                tiles[slot] = tile;
            }
            // Number, selection, completion and the workspace's display options are refreshed on
            // every call, because the tile may now stand for a different question.
            tile.SetNumber(pIndex + 1);
            QuestionSet questionSet = workspace.GetActivePanel().CurrentItemData();
            QuizQuestion question = questionSet.Questions()[pIndex];
            tile.SetSelected(pIndex == questionSet.CurrentIndex());
            tile.SetComplete(question.IsComplete());
            DisplayOptions options = workspace.GetItemAt(pIndex);
            tile.SetShowHints(options.ShowHints());
            tile.SetLabel(options.Label());
            tile.SetShowAnswers(options.ShowAnswers());
            return tile;
        }

        private void OnTileMouseUp(object sender, MouseEventArgs e)
        {
            // Only right clicks open the menu, and the whole menu is disabled while the workspace
            // reports no pending changes.
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            menu.Menu().Enabled = workspace.HasPendingChanges();
            var tile = sender as ChecklistItem;
            // The clicked tile is kept in Tag so the menu actions know which question they act on.
            menu.Tag = tile;
            menu.ShowAt(tile, e.Location);
        }

        private void SelectTile(ChecklistItem pTile)
        {
            int index = pTile.GetNumber() - 1;
            // A tile numbered 0 or less maps to no question.
            if (index < 0)
            {
                return;
            }
            QuestionSet questionSet = workspace.GetActivePanel().CurrentItemData();
            if (questionSet == null)
            {
                return;
            }
            // Clicking the tile that is already current does not save again.
            if (questionSet.CurrentIndex() == index)
            {
                return;
            }
            questionSet.CurrentIndex(index);
            workspace.SaveChanges();
        }

        public void SetSelectedIndex(int pCount)
        {
            // Stores the item count that the pager reads through GetItemCount and signals the
            // change.
            itemCount = pCount;
            NotifyChanged();
        }

        public List<ChecklistItem> GetTiles()
        {
            return tiles;
        }

        private void DuplicateQuestion()
        {
            // GetMenuQuestion can return null, in which case nothing is duplicated.
            var question = GetMenuQuestion();
            if (question == null)
            {
                return;
            }
            question.Duplicate(true, true);
            workspace.SaveChanges();
        }

        private void PreviewQuestion()
        {
            // Preview hands the clicked question to the workspace's SelectItem.
            workspace.SelectItem(GetMenuQuestion());
        }

        private void DeleteQuestion()
        {
            var question = GetMenuQuestion();
            // Deletion is handed to the workspace through SetItemVisibility with the clicked
            // question.
            workspace.SetItemVisibility(question, true);
        }

        private void OnInsertSelected(string pCommand)
        {
            InsertQuestion(pCommand);
        }

        private void OnMoveSelected(string pCommand)
        {
            MoveQuestion(pCommand);
        }
    }
}
