/*
 * Runs batch edits and generation dialogs over the notebooks, topics and question sets of a
 * workspace. QuestionBatchActions opens a selection dialog, and its confirm callback rewrites,
 * removes or merges questions, then saves through the view and shows a notification.
 * ExportController builds an export form whose source combo keeps the categories field's rules
 * matched to the chosen notebook, and RunExport reads that form's values by the same keys.
 * TextImportController collects a topic, counts, a prompt and source text, which can be typed or
 * loaded from a file, then starts a QuestionGenerator whose events update a status-bar item and
 * fire a change callback when the set's question count moves. QuizGenerator stores the settings
 * from ShowSettings in fields, and each entry point builds quiz sets only inside that dialog's
 * apply callback, after those fields are filled.
 */
using Adapters;
using App.Search;
using Editor;
using Expressions;
using Lib;
using Localization;
using Newtonsoft.Json;
using NiceViews;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Dialogs
{
    /// <summary>
    /// Has only static methods and keeps no state; each method works on the notebook and questions
    /// passed in, and does its work once the user confirms the dialog.
    /// </summary>
    class QuestionBatchActions
    {
        // convert the questions of the chosen topics to plain text (all of them when there is at most one topic)
        public static void PromptTopicSelection(IWorkspaceView view, Notebook notebook, List<QuizQuestion> questions)
        {
            // When the dialog is skipped, ConvertToPlainText runs before this method returns; in
            // the other branch the conversion runs later, inside the dialog callback.
            if(notebook.GetTags().Count <= 1)
            {
                ConvertToPlainText(view, questions);
                return;
            }
            // The callback filters the questions list captured by the closure, so it sees that
            // list's contents at confirm time, not at the time the dialog opened.
            SelectionDialog dialog = new SelectionDialog(StringTable.SelectTopicsTitle(), notebook.GetTags(), selectedTopics => {
                List<QuizQuestion> matches = new List<QuizQuestion>();
                foreach (QuizQuestion item in questions)
                {
                    // Only questions whose topic is among the chosen names are kept; selectedTopics holds the
                    // dialog selection and has at least one entry because of SetMinCount(1).
                    if (selectedTopics.Contains(item.Topic))
                        matches.Add(item);
                }
                // The filtered list can be empty if no question carries a chosen topic; the
                // conversion then reports a count of zero and still saves.
                ConvertToPlainText(view, matches);
            }, null);
            dialog.SetMessageSuffix(StringTable.TopicLabel());
            dialog.SetAllowSelectAll(true);
            dialog.SetMinCount(1);
            dialog.SetRowSpacing(0.3333f);
            dialog.ShowOptionsDialog(ModalSize.LARGE, ModalSize.LARGE);
        }
        // convert the questions to plain text
        private static void ConvertToPlainText(IWorkspaceView view, List<QuizQuestion> questions)
        {
            List<string> texts = new List<string>();
            foreach (QuizQuestion item in questions)
            {
                // All rendered texts are collected first and written back in a second pass, so
                // every question is rendered from its unchanged state; texts[i] lines up with questions[i]
                // by index.
                texts.Add(item.RenderPlainText(StringTable.CachedText148()).Trim());
            }
            // texts has exactly one entry per question from the loop above, so indexing it by the
            // same i is in range.
            for (int i = 0; i < questions.Count; i++)
            {
                // Overwrites the Question text of the objects the caller passed in, so every
                // holder of these QuizQuestion instances sees the new text.
                questions[i].Question = texts[i];
            }
            int count = questions.Count;
            // The string-table entry depends on the count: 0 or 1 selects CachedText54 and
            // anything above 1 selects CachedText101; e.g. converting 3 questions formats the
            // message with 3 and the CachedText101 entry.
            string noun = count > 1 ? StringTable.CachedText101() : StringTable.CachedText54();
            NotificationHelper.ShowNotification(StringTable.PlainTextTitle(), string.Format(StringTable.PlainTextDoneFormat(), count, noun), null);
            // Saving comes after the notification, so the message is shown before the changes are
            // persisted.
            view.SaveChanges();
        }
        // remove the questions of the chosen topics
        public static void PromptQuestionSelection(IWorkspaceView view, Notebook notebook, List<QuizQuestion> questions)
        {
            string title = StringTable.RemoveQuestionsTitle();
            // A notebook with exactly one tag still gets the dialog here; only a notebook with
            // zero tags stops with a message.
            if(notebook.GetTags().Count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoTopicsMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }
            SelectionDialog dialog = new SelectionDialog(StringTable.SelectTopicsTitle(), notebook.GetTags(), selectedTopics => {
                List<QuizQuestion> matches = new List<QuizQuestion>();
                foreach (QuizQuestion item in questions)
                {
                    if (selectedTopics.Contains(item.Topic))
                        matches.Add(item);
                }
                // Removal loops over the separate matches list, so nothing is removed while
                // questions is being enumerated.
                foreach (QuizQuestion question in matches)
                {
                    // Multiple-choice questions remove themselves through Remove2; every other
                    // question is removed from the summary tree with RemoveNode.
                    if (question.IsMultipleChoice())
                        question.Remove2();
                    else
                        view.GetSummary().RemoveNode(question);
                }
                view.SaveChanges();
                // The reported number is matches.Count, taken from the list built before removal.
                NotificationHelper.ShowNotification(title, string.Format(StringTable.QuestionsRemovedFormat(), matches.Count), null);
            }, null);
            dialog.SetMessageSuffix(StringTable.TopicLabel());
            dialog.SetAllowSelectAll(true);
            dialog.SetMinCount(1);
            dialog.SetRowSpacing(0.3333f);
            dialog.ShowOptionsDialog(ModalSize.LARGE, ModalSize.LARGE);
        }

        // merge chosen categories of the notebook into the question set
        public static void PromptTargetTopic(IWorkspaceView view, Notebook notebook, QuestionSet questionSet)
        {
            string title = StringTable.MergeCategoriesTitle();
            // A merge needs at least one category besides the target, so a notebook with zero or
            // one category stops here.
            if (notebook.GetCategoryCount() <= 1)
            {
                ControlFactory.ShowMessageDialog(StringTable.SingleCategoryMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }
            // The ownership check comes after the category count, so a single-category notebook
            // shows that message even when the workspace does not own it.
            if (!notebook.IsOwnedByWorkspace())
            {
                ControlFactory.ShowMessageDialog(StringTable.NotEditableMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }
            List<string> names = notebook.GetCategoryNames();
            // Removing the target's own name keeps it from being merged into itself; List.Remove
            // drops only the first equal entry and does nothing when none matches.
            names.Remove(questionSet.Name());
            SelectionDialog dialog = new SelectionDialog(StringTable.SelectCategoriesTitle(), names, selectedNames => {
                // Categories merge into questionSet one at a time, in the order the dialog returns
                // their names.
                foreach (string item in selectedNames)
                {
                    QuestionSet category = notebook.FindCategory(item);
                    questionSet.MergeFrom(category);
                }
                view.SaveChanges();
                NotificationHelper.ShowNotification(title, StringTable.MergeDoneMessage(), null);
            }, null);
            dialog.SetMessageSuffix(StringTable.CategoryLabel());
            dialog.SetMinCount(1);
            dialog.SetRowSpacing(0.333f);
            dialog.SetAllowSelectAll(true);
            dialog.ShowOptionsDialog(ModalSize.MEDIUM, ModalSize.LARGE);
        }
        // merge chosen categories of another notebook in the same folder into the question set
        public static void PromptSubtopicChoice(IWorkspaceView view, QuestionSet questionSet)
        {
            // The folder is the owning notebook's Workspace, so only notebooks in that same folder
            // are offered as sources.
            ContentFolder folder = questionSet.Workspace.Workspace;
            Notebook notebook = questionSet.Workspace;
            string title = StringTable.MoveCategoriesTitle();
            // An ItemCount of 1 means the folder holds only this notebook, which leaves no source
            // to pick.
            if (folder.ItemCount() <= 1)
            {
                ControlFactory.ShowMessageDialog(StringTable.SingleNotebookMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }
            if (!notebook.IsOwnedByWorkspace())
            {
                ControlFactory.ShowMessageDialog(StringTable.NotEditableMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }
            List<string> names = folder.GetItemNames();
            names.Remove(notebook.GetName());
            // SetRequiredCount(1) makes the outer dialog return exactly one notebook name, which
            // First() reads; the inner picker is built only after that choice, from that
            // notebook's category names.
            SelectionDialog dialog = new SelectionDialog(StringTable.SelectNotebookTitle(), names, selectedNames => {
                Notebook sourceNotebook = folder.FindItem(selectedNames.First());
                SelectionDialog picker = new SelectionDialog(StringTable.SelectSourceCategoriesTitle(), sourceNotebook.GetCategoryNames(), chosen => {
                    foreach (string item in chosen)
                    {
                        QuestionSet category = sourceNotebook.FindCategory(item);
                        questionSet.MergeFrom(category);
                    }
                    // Tags are normalised once, after every chosen category is merged and before
                    // saving; PromptTargetTopic, which merges within one notebook, does not make
                    // this call.
                    notebook.NormalizeTags();
                    view.SaveChanges();
                    NotificationHelper.ShowNotification(title, StringTable.MergeDoneMessage(), null);
                }, null);
                picker.SetMessageSuffix(StringTable.CategoryLabel());
                picker.SetMinCount(1);
                picker.SetRowSpacing(0.333f);
                picker.SetAllowSelectAll(true);
                picker.ShowOptionsDialog(ModalSize.MEDIUM, ModalSize.LARGE);
            }, null);
            dialog.SetMessageSuffix(StringTable.NotebookLabel());
            // This dialog requires exactly one choice rather than a minimum, and select-all is not
            // enabled on it.
            dialog.SetRequiredCount(1);
            dialog.SetRowSpacing(0.333f);
            dialog.ShowOptionsDialog(ModalSize.MEDIUM, ModalSize.LARGE);
        }
    }
    /// <summary>
    /// Wraps the single folder given at construction; ShowExportDialog builds the form and
    /// RunExport reads its values through the same StringTable keys.
    /// </summary>
    class ExportController
    {
        private ContentFolder folder;
        public ExportController(ContentFolder contentFolder)
        {
            folder = contentFolder;
        }
        public void ShowExportDialog()
        {
            // UI
            ModalDialog modal = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);
            List<string> names = folder.GetItemNames();
            // names[0] needs the folder to hold at least one item; with an empty folder this index
            // throws ArgumentOutOfRangeException.
            string first = names[0];
            // The first category list comes from the first notebook, which is also the combo's
            // initial selection, so the rules match before any change event fires.
            List<string> categories = folder.FindItem(first).GetCategoryNames();
            ComboField sourceField = modal.AddComboField(StringTable.SourceNotebookLabel(), names, 0.5f, first, false, StringTable.SourceNotebookKey(), null);
            // The target name is checked by TextWithOptions with the current notebook names passed
            // in as its options.
            modal.AddTextField(StringTable.TargetNotebookLabel(), 0.5f, StringTable.CachedText54(), false, StringTable.TargetNotebookKey(), ValidationRules.TextWithOptions(StringTable.NotebookLabel(), names.ToArray(), 0));
            // The set count accepts whole numbers from 1 to 50; questions per set, below, accepts
            // 1 to 1000.
            modal.AddTextField(StringTable.SetCountLabel(), 0.5f, StringTable.CachedText54(), false, StringTable.SetCountKey(), ValidationRules.CreateIntegerField(StringTable.NumberLabel(), 1, 50));
            modal.AddTextField(StringTable.SetNameLabel(), 0.5f, StringTable.DefaultSetName(), false, StringTable.SetNameKey(), ValidationRules.TextWithOptions(StringTable.CategoryLabel(), null, 0));
            // The options are listed in the order LevelOption1, LevelOption3, LevelOption2, unlike
            // the 1, 2, 3 order of QuizGenerator's levelOptions.
            modal.AddComboField(StringTable.LevelLabel(), new List<string>() { StringTable.LevelOption1(), StringTable.LevelOption3(), StringTable.LevelOption2() }, 0.5f, StringTable.LevelOption1(), false, StringTable.LevelKey(), null);
            modal.AddTextField(StringTable.QuestionsPerSetLabel(), 0.5f, StringTable.CachedText54(), false, StringTable.QuestionsPerSetKey(), ValidationRules.CreateIntegerField(StringTable.NumberLabel(), 1, 1000));
            TextInput categoriesField = modal.AddTextField(StringTable.CategoriesLabel(), 1f, StringTable.CachedText54(), false, StringTable.CategoriesKey(), ValidationRules.CreateListedField(StringTable.CategoryRuleName(), categories.ToArray(), 0, StringTable.CategoriesHint()));
            // Each change of source notebook reads that notebook's category names again and
            // replaces the categories field's rules, so validation follows the current source;
            // text already typed in the field is left as it is.
            sourceField.GetComboBox().SelectedIndexChanged += (_, __) => {
                categoriesField.SetRules(ValidationRules.CreateListedField(StringTable.CategoryRuleName(), folder.FindItem(sourceField.GetValue()).GetCategoryNames().ToArray(), 0, StringTable.CategoriesHint()));
            };
            modal.SetTitle(StringTable.ExportNote());
            modal.SetCancelText(StringTable.CachedText207());
            modal.AddButton(StringTable.ExportButton(), null, (_, __) => {
                if (!modal.ValidateInputs())
                    return;
                modal.GetValues();
                modal.CloseDialog();
            }, StringTable.CachedText54(), StringTable.CachedText54());
            modal.ShowDialog();
        }
        /// <summary>
        /// Every key must be present in values, or the indexer throws KeyNotFoundException;
        /// Convert.ToInt32 throws FormatException on text that is not a whole number.
        /// </summary>
        public void RunExport(Dictionary<string, string> values, Action<App.Search.OperationResult> callback)
        {
            string sourceName = values[StringTable.SourceNotebookKey()];
            string topic = values[StringTable.TargetNotebookKey()];
            int setCount = Convert.ToInt32(values[StringTable.SetCountKey()]);
            string type = values[StringTable.SetNameKey()];
            string paraType = values[StringTable.LevelKey()];
            int paraSentCount = Convert.ToInt32(values[StringTable.QuestionsPerSetKey()]);
            List<string> categories = new List<string>();
            // Empty text leaves the list empty, because "".Split(',') would give one empty entry;
            // names are not trimmed, so "A, B" gives "A" and " B".
            if (values[StringTable.CategoriesKey()].Length > 0)
                categories = values[StringTable.CategoriesKey()].Split(',').ToList();
            // The new notebook is named from the target notebook field, not the source.
            folder.AddItem(topic);
        }
    }
    /// <summary>
    /// Show builds the form; the Generate button starts a QuestionGenerator, and its events feed
    /// OnBatchReady, OnStopped and OnMessage. lastCount holds the set's question count at the last
    /// report, so onChanged fires only when that count has actually changed.
    /// </summary>
    class TextImportController
    {
        #region Fields
        private QuestionSet questionSet;
        /// <summary>
        /// May be null; every call goes through ?.Invoke.
        /// </summary>
        private Action onChanged;
        /// <summary>
        /// Created anew, with fresh event subscriptions, each time Generate passes validation.
        /// </summary>
        private QuestionGenerator generator;
        private ModalDialog dialog;
        /// <summary>
        /// Kept as a field so SetSourceText, which runs after a file is read, can fill it.
        /// </summary>
        private TextBox sourceBox;

        /// <summary>
        /// Starts at the set's question count from the constructor and is updated whenever a
        /// handler sees a different count.
        /// </summary>
        private int lastCount;
        /// <summary>
        /// Holds the key returned by StatusPanel.AddItem, which FindItem and RemoveItem use later.
        /// </summary>
        private string statusKey = StringTable.CachedText54();           // The notification message holder
        /// <summary>
        /// Running total of questions received through BatchReady, shown against requestedCount in
        /// the status item.
        /// </summary>
        private int generatedCount;
        private int requestedCount;

        /// <summary>
        /// These are character limits for the prompt and source boxes and a byte limit for loaded
        /// files; the box heights are derived from them, 10000 / 100 = 100 for the prompt and
        /// 200000 / 1000 = 200 for the source.
        /// </summary>
        private const int MaxPromptLength = 10000;
        private const int MaxSourceLength = 200000;
        private const int MaxFileSize = 20000000;
        #endregion
        #region Constructors and Destructors
        public TextImportController(QuestionSet targetSet, Action onQuestionsAdded)
        {
            questionSet = targetSet;
            // Seeded with the current count, so a batch that adds nothing does not trigger
            // onChanged.
            lastCount = targetSet.QuestionCount();
            onChanged = onQuestionsAdded;
        }
        #endregion
        #region Methods
        private void BuildDialog()
        {
            dialog = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);
            dialog.AddTextField(StringTable.NotebookLabel(), 1.0f, questionSet.Workspace.GetName(), false, StringTable.NotebookKey(), null);
            // The combo lists the notebook's existing tags, and the DropDown style set below also
            // lets a new topic be typed.
            ComboField trees = dialog.AddComboField(StringTable.TopicLabel(), questionSet.Workspace.GetTags(), 1.0f, StringTable.CachedText54(), false, StringTable.TopicKey(), ValidationRules.CreateTopicField(StringTable.TopicLabel(), null));
            trees.GetComboBox().DropDownStyle = ComboBoxStyle.DropDown;
            trees.GetComboBox().AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            trees.GetComboBox().AutoCompleteSource = AutoCompleteSource.ListItems;
            dialog.AddTextField(StringTable.GenerateCountLabel(), 0.5f, StringTable.DefaultGenerateCount(), false, StringTable.GenerateCountKey(), ValidationRules.CreateIntegerField(StringTable.NumberLabel(), 1, 20));
            // The option-count field exists only when the folder IsLocked; the same check before
            // reading its value keeps the lookup from asking for a key that was never added.
            if (questionSet.Workspace.Workspace.IsLocked())
            {
                dialog.AddTextField(StringTable.OptionCountLabel(), 0.5f, StringTable.DefaultOptionCount(), false, StringTable.OptionCountKey(), ValidationRules.CreateIntegerField(StringTable.NumberLabel(), 1, 7));
            }
            TextBox promptBox = ControlFactory.CreateTextBox(100, 50, 0, 0);
            promptBox.Multiline = true;
            promptBox.Height = MaxPromptLength / 100;
            promptBox.ScrollBars = ScrollBars.Vertical;
            // MaxLength limits what the user types or pastes.
            promptBox.MaxLength = MaxPromptLength;

            dialog.AddLabel(string.Format(StringTable.PromptLabelFormat(), MaxPromptLength), false, ContentAlignment.TopLeft, 0f, 1f, false, StringTable.CachedText54(), null);
            dialog.AddControl(promptBox, 1.0f, true, StringTable.PromptKey());

            dialog.AddLabel(string.Format(StringTable.SourceLabelFormat(), MaxSourceLength), false, ContentAlignment.TopLeft, 0f, 0.5f, false, StringTable.CachedText54(), null);
            sourceBox = ControlFactory.CreateTextBox(100, 50, 0, 0);
            sourceBox.Multiline = true;
            sourceBox.Height = MaxSourceLength / 1000;
            sourceBox.ScrollBars = ScrollBars.Vertical;
            sourceBox.MaxLength = MaxSourceLength;

            // Clicking this button runs BrowseFile, which fills sourceBox once the file has been
            // read.
            RoundButton importButton = ControlFactory.CreateRoundButton(StringTable.ImportFileButton(), 120, 32, 0, 0, null, ContentEditor.Properties.Resources.Import_file);

            dialog.AddControl(importButton, 0.0f, false, StringTable.CachedText54());
            dialog.AddControl(sourceBox, 1.0f, true, StringTable.SourceKey());

            Label lblStatus = dialog.AddLabel(StringTable.CharacterCountLabel(), false, ContentAlignment.TopLeft, 0f, 0.5f, false, StringTable.CachedText54(), null);

            // Updates the label on every change, text set by SetSourceText included.
            sourceBox.TextChanged += (_, __) => {
                lblStatus.Text = StringTable.CharacterCountPrefix() + sourceBox.Text.Length.ToString();
            };

            importButton.Click += (_, __) => {
                BrowseFile();
            };

            dialog.SetTitle(StringTable.GenerateNote());
            dialog.SetCancelText(StringTable.CachedText207());
            dialog.AddButton(StringTable.GenerateButton(), null, (_, __) => {
                if (!dialog.ValidateInputs())
                    return;
                Dictionary<string, string> dictionary = dialog.GetValues();
                string project = dictionary[StringTable.NotebookKey()];
                // The topic is trimmed and upper-cased, e.g. " history " becomes "HISTORY", and it
                // is added to the notebook's tags in that form before generation starts.
                string topic = dictionary[StringTable.TopicKey()].Trim().ToUpper();
                requestedCount = Convert.ToInt32(dictionary[StringTable.GenerateCountKey()]);
                int optionCount = 0;
                if (questionSet.Workspace.Workspace.IsLocked())
                {
                    optionCount = Convert.ToInt32(dictionary[StringTable.OptionCountKey()]);
                }
                questionSet.Workspace.AddTags(new string[]
                {
                    topic
                });
                string prompt = dictionary[StringTable.PromptKey()].Trim();
                string source = dictionary[StringTable.SourceKey()].Trim();
                // The values read above are handed to the generator here, along with questionSet.
                generator = new QuestionGenerator(questionSet, requestedCount, optionCount, project, topic, prompt, source);
                generator.BatchReady += OnBatchReady;
                generator.Stopped += OnStopped;
                // Finished and Stopped share one handler, so either way the status item is removed
                // and a final count check runs.
                generator.Finished += OnStopped;
                generator.Failed += OnMessage;
                // The status item is added before Restart, so the first BatchReady can find it by
                // statusKey.
                statusKey = StatusPanel.GetInstance().AddItem(string.Format(StringTable.GenerationProgressFormat(), generatedCount, requestedCount), ContentEditor.Properties.Resources.ai, ItemAlignment.Center, null);
                // BatchSize is set before Restart so the run uses it from the start.
                generator.BatchSize = AppSettings.pageLimit;
                generator.Restart();
                // The dialog closes once the run has started; generator events arrive after this.
                dialog.CloseDialog();
            }, StringTable.CachedText54(), StringTable.CachedText54());
        }

        private void BrowseFile()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = StringTable.SourceFileFilter();
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                string path = fileDialog.FileName;

                // The file is read inside TaskRunner.Run, and the returned string, whether file
                // text or the size message, is handed to SetSourceText.
                TaskRunner.Run(() => {
                    // Max file to process < 20mb
                    FileInfo fileInfo = new FileInfo(path);
                    // Files of 20000000 bytes or more are not read; the formatted too-large
                    // message becomes the source text itself.
                    if (fileInfo.Length >= MaxFileSize)
                        return string.Format(StringTable.FileTooLargeFormat(), 20);
                    else if (path.EndsWith(StringTable.TextFileExtension()))
                        return File.ReadAllText(path);
                    else 
                    {
                        // Any file whose name does not end with the text extension is opened with
                        // PdfiumViewer.
                        var document = PdfiumViewer.PdfDocument.Load(path);
                        string buf = StringTable.CachedText54();
                        // Pages are read by index from 0 to PageCount - 1, and CachedText148 is
                        // appended after each page's text.
                        for (var i = 0; i < document.PageCount; i++)
                        {
                            buf += document.GetPdfText(i) + StringTable.CachedText148();
                        }
                        return buf;
                    }
                }, SetSourceText);
            }
        }

        /// <summary>
        /// Adds the batch size to the running total and updates the status item if it is still
        /// there; FindItem can return null, for example once OnStopped has removed the item.
        /// </summary>
        private void OnBatchReady(List<QuizQuestion> batch)
        {
            generatedCount += batch.Count;
            BarItem item = StatusPanel.GetInstance().FindItem(statusKey);
            if (item != null)
            {
                item.SetText(string.Format(StringTable.GenerationProgressFormat(), generatedCount, requestedCount));
                item.Redraw();
            }
            // The set's real question count is compared, not the batch size, so a batch that
            // leaves the count unchanged does not call onChanged.
            if (lastCount == questionSet.QuestionCount())
                return;

            // e.g. lastCount 10 and a count of 15 after a batch: lastCount becomes 15 and
            // onChanged runs once; a later batch that leaves 15 returns early.
            lastCount = questionSet.QuestionCount();
            onChanged?.Invoke();
        }

        private void OnStopped()
        {
            // The status item is removed first, then the same count check as in OnBatchReady runs.
            StatusPanel.GetInstance().RemoveItem(statusKey);
            if (lastCount == questionSet.QuestionCount())
                return;

            lastCount = questionSet.QuestionCount();
            onChanged?.Invoke();

        }

        /// <summary>
        /// Failures are shown as a notification titled with the generator message title.
        /// </summary>
        private void OnMessage(string message)
        {
            NotificationHelper.ShowNotification(StringTable.GeneratorMessageTitle(), message, null);
        }
        #endregion

        #region Interface
        /// <summary>
        /// Each call builds a new dialog, which replaces the dialog and sourceBox fields.
        /// </summary>
        public void Show()
        {
            BuildDialog();
            dialog.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Text set from code is not limited by TextBox.MaxLength, so it is cut here; e.g. 250000
        /// characters of PDF text keep only the first 200000.
        /// </summary>
        private void SetSourceText(String text)
        {
            if (text.Length > MaxSourceLength)
                text = text.Substring(0, MaxSourceLength);
            sourceBox.Text = text;
        }
    }

    /// <summary>
    /// Each public entry point checks the notebook, then opens ShowSettings; its Create button
    /// stores the chosen values in fields and calls the apply callback, which samples question
    /// groups, adds a new notebook to the folder and adds summary nodes for it and its sets.
    /// </summary>
    class QuizGenerator
    {
        #region Constructors And Destructors
        public QuizGenerator(IWorkspaceView workspaceView, Notebook sourceNotebook)
        {
            view = workspaceView;
            notebook = sourceNotebook;
        }
        #endregion

        #region Fields
        private IWorkspaceView view;
        private Notebook notebook;

        /// <summary>
        /// Levels offered in the settings combo, in the order 1, 2, 3.
        /// </summary>
        private readonly string[] levelOptions = new string[] { StringTable.LevelOption1(), StringTable.LevelOption2(), StringTable.LevelOption3() };
        private string targetName = StringTable.CachedText54();
        private int setCount;
        private int questionsPerSet;
        /// <summary>
        /// Filled from the set-name field with CachedText71 appended, and used as the name prefix
        /// for the created sets.
        /// </summary>
        private string setPrefix = StringTable.CachedText54();
        private string setLevel = StringTable.CachedText54();
        /// <summary>
        /// Title used for every message dialog and notification this class shows.
        /// </summary>
        private string title = StringTable.QuizTitle();
        #endregion
        #region Methods
        private void ShowSettings(Action onApplied)
        {
            ContentFolder folder = notebook.Workspace;
            ModalDialog modal = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.MEDIUM);
            // The default name is the source notebook's name plus QuizNameSuffix, checked by
            // TextWithOptions against the folder's current notebook names.
            modal.AddTextField(StringTable.TargetNotebookLabel(), 0.5f, notebook.GetName() + StringTable.QuizNameSuffix(), false, StringTable.NotebookKey(), ValidationRules.TextWithOptions(StringTable.NotebookLabel(), folder.GetItemNames().ToArray(), 0));
            modal.AddTextField(StringTable.SetCountLabel(), 0.5f, StringTable.CachedText54(), false, StringTable.SetCountKey(), ValidationRules.CreateIntegerField(StringTable.NumberLabel(), 1, 50));
            // The upper bound is the notebook's total card count when the dialog opens; e.g. 120
            // cards allow 1 to 120 questions per set.
            modal.AddTextField(StringTable.QuestionsPerSetLabel(), 0.5f, StringTable.CachedText54(), false, StringTable.QuestionsPerSetKey(), ValidationRules.CreateIntegerField(StringTable.NumberLabel(), 1, notebook.GetTotalCardCount()));
            modal.AddTextField(StringTable.QuizSetNameLabel(), 0.5f, StringTable.DefaultSetName(), false, StringTable.SetNameKey(), ValidationRules.TextWithOptions(StringTable.CategoryLabel(), null, 0));
            modal.AddComboField(StringTable.QuizLevelLabel(), levelOptions.ToList(), 0.5f, StringTable.LevelOption1(), false, StringTable.QuizLevelKey(), null);
            modal.SetTitle(title);
            modal.SetCancelText(StringTable.CachedText207());
            modal.AddButton(StringTable.CreateButton(), null, (_, __) => {
                if (!modal.ValidateInputs())
                    return;
                Dictionary<string, string> dictionary = modal.GetValues();
                // The fields are written only after validation passes; cancelling leaves them as
                // they were and never calls onApplied.
                targetName = dictionary[StringTable.NotebookKey()];
                setCount = Convert.ToInt32(dictionary[StringTable.SetCountKey()]);
                questionsPerSet = Convert.ToInt32(dictionary[StringTable.QuestionsPerSetKey()]);
                setPrefix = dictionary[StringTable.SetNameKey()] + StringTable.CachedText71();
                setLevel = dictionary[StringTable.QuizLevelKey()];
                modal.CloseDialog();
                // The callback runs after the dialog closes, with every settings field already
                // filled.
                onApplied?.Invoke();
            }, StringTable.CachedText54(), StringTable.CachedText54());
            modal.ShowDialog();
        }

        private void SelectTopicCounts(Action<Dictionary<string, int>> onCounts)
        {
            SelectionDialog dialog = new SelectionDialog(StringTable.SelectTopicsForCountTitle(), notebook.GetAllTags(false), topics => {

                ModalDialog modal = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.MEDIUM);
                // One validator object is shared by every count field, each taking a whole number
                // from 1 to 1000.
                App.Search.BindingSource validator = ValidationRules.CreateIntegerField(StringTable.NumberLabel(), 1, 1000);
                foreach (string item in topics)
                {
                    // Each topic name is both the label and the key, so GetValues maps topic to
                    // text; e.g. topics A and B entered as 5 and 3 become {A: 5, B: 3}.
                    modal.AddTextField(item, 1.0f, StringTable.CachedText54(), true, item, validator);
                }
                modal.SetTitle(StringTable.TopicCountNote());
                modal.SetCancelText(StringTable.CachedText207());
                modal.SetResizable(false);
                modal.AddButton(StringTable.OkButton(), null, (_, __) => {
                    if (!modal.ValidateInputs())
                        return;
                    Dictionary<string, string> dictionary = modal.GetValues();
                    
                    Dictionary<string, int> counts = new Dictionary<string, int>();
                    foreach (string item in dictionary.Keys)
                    {
                        counts[item] = Convert.ToInt32(dictionary[item]);
                    }
                    modal.CloseDialog();
                    // The collected counts are passed on only after the dialog closes; cancelling
                    // never calls onCounts.
                    onCounts?.Invoke(counts);
                }, StringTable.CachedText54(), StringTable.CachedText54());
                modal.ShowDialog();
            }, null);
            dialog.SetRowSpacing(1.0f);
            dialog.SetMinCount(1);
            dialog.SetMessageSuffix(StringTable.TopicLabel());
            dialog.ShowOptionsDialog(ModalSize.MEDIUM, ModalSize.LARGE);
        }
        
        /// <summary>
        /// Checks for cards, then samples across all card groups once settings are applied.
        /// </summary>
        public void GenerateQuiz()
        {
            if(notebook.GetTotalCardCount() == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoQuestionsMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }
            ShowSettings(() => {
                // questionsPerSet and setCount are read here, after ShowSettings has written them.
                List<List<QuizQuestion>> groups = QuizHelpers.SampleGroups(notebook.GetCardGroups(null), questionsPerSet, setCount);
                // The new notebook is added to the same folder as the source notebook; the sets
                // built from the groups go into it.
                Notebook lesson = notebook.Workspace.AddItem(targetName);
                List<QuestionSet> lessons = lesson.AddCategoriesFromGroups(groups, setPrefix, setLevel);
                // A summary node is created for the new notebook, and each set is added as a
                // sibling of that node.
                PathTreeNode parentNode = view.GetSummary().CreateNode(lesson.GetName());
                foreach (QuestionSet item in lessons)
                {
                    view.GetSummary().AddSiblingNode(parentNode, item.Name());
                }
                NotificationHelper.ShowNotification(title, string.Format(StringTable.QuizCreatedFormat(), lessons.Count, lesson.GetName()), null);
            });
        }
        /// <summary>
        /// Shared by the three count-based entry points; counts maps topic names to numbers of
        /// questions.
        /// </summary>
        private void GenerateFromCounts(Dictionary<string, int> counts)
        {
            List<string> tags = notebook.GetAllTags(false);
            // Groups are built from cards grouped by topic, the counts, every tag and setCount;
            // questionsPerSet is not passed here.
            List<List<QuizQuestion>> groups = QuizHelpers.MergeSubjectGroups(notebook.GetCardGroupsByTopic(null), counts, tags, setCount);
            Notebook lesson = notebook.Workspace.AddItem(targetName);
            List<QuestionSet> lessons = lesson.AddCategoriesFromGroups(groups, setPrefix, setLevel);
            PathTreeNode parentNode = view.GetSummary().CreateNode(lesson.GetName());
            foreach (QuestionSet item in lessons)
            {
                view.GetSummary().AddSiblingNode(parentNode, item.Name());
            }
            NotificationHelper.ShowNotification(title, string.Format(StringTable.QuizCreatedFormat(), lessons.Count, lesson.GetName()), null);
        }
        /// <summary>
        /// The counts are collected first; the settings dialog opens second and generation runs in
        /// its callback.
        /// </summary>
        private void GenerateWithCounts(Dictionary<string, int> counts)
        {
            ShowSettings(() => {
                GenerateFromCounts(counts);
            });
        }

        /// <summary>
        /// Derives the counts itself instead of asking the user for them.
        /// </summary>
        public void GenerateByTopic()
        {
            if (notebook.GetTotalCardCount() == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoQuestionsMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }
            ShowSettings(() => {
                // The topic keys are read inside the callback, so they reflect the notebook after
                // the settings dialog closes.
                List<string> keys = notebook.GetCardGroupsByTopic(null).Keys.ToList();
                // GetTopicAllocation spreads questionsPerSet over the topic keys, and the result
                // is used like user-entered counts.
                GenerateFromCounts(notebook.GetTopicAllocation(questionsPerSet, keys));
            });
        }
        public void StartCountBased()
        {
            if (notebook.GetTotalCardCount() == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoQuestionsMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }

            // Counts per topic need at least two tags to choose from.
            if(notebook.GetAllTags(false).Count <= 1)
            {
                ControlFactory.ShowMessageDialog(StringTable.SingleTopicMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }
            // Order of steps: topic choice and counts, then settings, then generation.
            SelectTopicCounts(t => {
                GenerateWithCounts(t);
            });
        }

        public void ImportFromJson()
        {
            if (notebook.GetTotalCardCount() == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoQuestionsMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }

            if (notebook.GetAllTags(false).Count <= 1)
            {
                ControlFactory.ShowMessageDialog(StringTable.SingleTopicMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }
            // The dialog takes counts as JSON text, and generation runs after a settings dialog,
            // like StartCountBased.
            ModalDialog modal = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.MEDIUM);
            TextBox jsonBox = ControlFactory.CreateTextBox(100, 50, 0, 0);
            jsonBox.Multiline = true;
            jsonBox.ScrollBars = ScrollBars.Vertical;
            modal.AddControl(jsonBox, 1.0f, 1.0f, true, StringTable.CachedText54());
            string heading = StringTable.JsonCountsNote();
            modal.SetTitle(heading);
            modal.SetCancelText(StringTable.CachedText207());
            modal.SetResizable(false);
            modal.AddButton(StringTable.OkButton(), null, (_, __) => {
                // The text is read before the dialog closes.
                string raw = jsonBox.Text;
                modal.CloseDialog();
                try
                {
                    // Expects an object mapping topic names to whole numbers, e.g. {"Algebra": 4,
                    // "Geometry": 2}; the text null deserializes to a null dictionary.
                    Dictionary<string, int> counts = JsonConvert.DeserializeObject<Dictionary<string, int>>(raw);
                    // A literal null or an empty object {} gets the same message as text that
                    // fails to parse.
                    if (counts == null || counts.Count == 0)
                    {
                        ControlFactory.ShowMessageDialog(StringTable.InvalidJsonMessage(), heading, StringTable.CachedText54(), null, null);
                        return;
                    }
                    ShowSettings(() => {
                        GenerateFromCounts(counts);
                    });
                }
                catch
                {
                    // Any exception raised in the try block, deserialization included, shows this
                    // message and stops.
                    ControlFactory.ShowMessageDialog(StringTable.InvalidJsonMessage(), heading, StringTable.CachedText54(), null, null);
                }
            }, StringTable.CachedText54(), StringTable.CachedText54());
            modal.ShowDialog();
        }
        #endregion
    }
}
