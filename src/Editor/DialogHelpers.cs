/*
 * Static helpers that open dialogs to name, rename, copy, move, import, export, search and
 * bulk-assign course content, then apply the result to the model object passed in and report back
 * through a callback. Most naming flows go through ShowNameInputDialog, which builds a one-field
 * modal checked against a list of taken names, trims the input and hands it to a delegate; the
 * public methods differ mainly in labels, the taken-name list, the initial text and what that
 * delegate does to the model. Longer work such as loading or converting files runs through
 * TaskRunner.Run, which takes a worker function and a completion callback. A StatusPanel item is
 * shown while that work runs and is removed by the completion callback. The model calls sit inside
 * the confirm delegates, so closing a dialog with its cancel button makes none of them.
 */
using App.Search;
using Dialogs;
using Adapters;
using Expressions;
using Newtonsoft.Json;
using NiceViews;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Localization;
using ContentEditor;
using ContentEditor.Properties;
using BindingSource = App.Search.BindingSource;
 
namespace Editor
{
    /// <summary>
    /// Has only static methods and no fields; each dialog's state lives in locals captured by its
    /// delegates, so two open dialogs share nothing held by this class.
    /// </summary>
    internal class DialogHelpers
    {
        /// <summary>
        /// Asks for a new item name that must differ from every name in course.GetItemNames(), adds
        /// that item to the course, then reports the name. doSpace is left false, so the
        /// TextWithOptions validator is used.
        /// </summary>
        public static void PickProjectNode(Course course, Action<string> onAdded)
        {
            string itemLabel = StringTable.mrj();
            string actionLabel = StringTable.mal();
            ShowNameInputDialog(itemLabel, actionLabel, course.GetItemNames(), StringTable.CachedText54(), delegate (string name)
            {
            // The item is added before onAdded runs, so a callback that looks the name up in the
            // course finds it.
            course.AddNamedItem(name);
                onAdded?.Invoke(name);
            });
        }
        /// <summary>
        /// Same flow as PickProjectNode but checked against the notebook's category names;
        /// confirmation adds a category instead of a course item.
        /// </summary>
        public static void PickColumnSet(Notebook notebook, Action<string> onAdded)
        {
            string itemLabel = StringTable.mse();
            string actionLabel = StringTable.mal();
            ShowNameInputDialog(itemLabel, actionLabel, notebook.GetCategoryNames(), StringTable.CachedText54(), delegate (string name)
            {
            notebook.AddCategory(name);
                onAdded?.Invoke(name);
            });
        }
        /// <summary>
        /// Changes no model object: it only checks the name against takenNames with the
        /// CreateTopicField validator (doSpace true) and passes the trimmed name to onPicked, which
        /// decides what to create.
        /// </summary>
        public static void PickStringList(List<string> takenNames, Action<string> onPicked)
        {
            string itemLabel = StringTable.mrf();
            string actionLabel = StringTable.mal();
            ShowNameInputDialog(itemLabel, actionLabel, takenNames, StringTable.CachedText54(), delegate (string name)
            {
                onPicked?.Invoke(name);
            }, doSpace: true);
        }
        /// <summary>
        /// Names a node beneath parentPath in a question set. On confirmation it either points the
        /// given question at the new path or, when question is null, creates one in questionSet
        /// first. onAdded receives the bare typed name, not the joined path.
        /// </summary>
        public static void RunNodePathTask(QuestionSet questionSet, string parentPath, List<string> takenNames, QuizQuestion question, Action<string> onAdded)
        {
            string itemLabel = StringTable.mnj();
            string actionLabel = StringTable.mal();
            ShowNameInputDialog(itemLabel, actionLabel, takenNames, StringTable.CachedText54(), delegate (string name)
            {
                // The stored path is the parent path joined with the typed name by QuizKeys, not
                // the bare name.
                string path = QuizKeys.JoinWithSeparator(parentPath, name);
                // Without an existing question, a new one is added to the set here, so each
                // confirmation with question null adds exactly one question.
                if (question == null)
                {
                    question = questionSet.AddQuestion();
                }
                // NodePath is assigned, not appended to, so an existing question's previous path
                // is replaced by the new one.
                question.NodePath = path;
                onAdded?.Invoke(name);
            });
        }
        /// <summary>
        /// Lets the user pick a file matching filter and passes its path to RunSourceFileTask; if
        /// the file dialog is not confirmed with OK, no name prompt appears.
        /// </summary>
        public static void OpenSourceFileDialog(CourseTopic module, string folderPath, List<string> takenNames, Action<string> onAdded, string filter)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = StringTable.nks();
            dialog.Filter = filter;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                RunSourceFileTask(dialog.FileName, module, folderPath, takenNames, onAdded);
            }
        }
        /// <summary>
        /// After a name is confirmed, the lecture is added to module at once and its file is loaded
        /// by TaskRunner. onAdded runs only when LoadFile returns without throwing; otherwise a
        /// message dialog is shown instead.
        /// </summary>
        public static void RunSourceFileTask(string filePath, CourseTopic module, string folderPath, List<string> takenNames, Action<string> onAdded)
        {
            string itemLabel = StringTable.nkt();
            string actionLabel = StringTable.mal();
            ShowNameInputDialog(itemLabel, actionLabel, takenNames, StringTable.CachedText54(), delegate (string name)
            {
                LectureItem lecture = module.AddLecture(name, folderPath, StringTable.mlb());
                // The returned id is kept so the completion callback removes exactly this status
                // item and no other.
                string statusId = StatusPanel.GetInstance().AddItem(StringTable.oko(), Resources.file, Lib.ItemAlignment.Center, null);
                TaskRunner.Run<bool>(() =>
                {
                    // Any exception from LoadFile is turned into false here, so the failure is
                    // reported by the completion callback rather than escaping the worker
                    // function.
                    try
                    {
                    lecture.LoadFile(filePath);

                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }, ok =>
                {
                    // The status item is removed first on both outcomes, so it does not outlive
                    // the task.
                    StatusPanel.GetInstance().RemoveItem(statusId);

                    if (!ok)
                    {
                        // Returning here means a failed load never reaches onAdded.
                        ControlFactory.ShowMessageDialog(StringTable.okp(), StringTable.okq());
                        return;
                    }
                    onAdded?.Invoke(name);
                });
            }, doSpace: true);
        }
        /// <summary>
        /// Adds a lecture right away, with no file to load, and seeds its answer list with a single
        /// entry before reporting the name. The third argument to AddLecture differs from the one
        /// RunSourceFileTask and ShowTableEditor pass.
        /// </summary>
        public static void RunSourceListTask(CourseTopic module, string folderPath, List<string> takenNames, Action<string> onAdded)
        {
            string itemLabel = StringTable.nkt();
            string actionLabel = StringTable.mal();
            ShowNameInputDialog(itemLabel, actionLabel, takenNames, StringTable.CachedText54(), delegate (string name)
            {
                LectureItem lecture = module.AddLecture(name, folderPath, StringTable.mlc());
            lecture.GetAnswers().Add(StringTable.CachedText54());
                onAdded?.Invoke(name);
            }, doSpace: true);
        }
        /// <summary>
        /// Builds its own modal instead of using ShowNameInputDialog because it needs a notebook
        /// and a category combo besides the name field. With no notebooks in folders, it shows a
        /// message and returns before any modal is built.
        /// </summary>
        public static void ShowTableEditor(ContentFolder folders, CourseTopic module, string folderPath, List<string> takenNames, Action<string> onAdded)
        {
            string itemLabel = StringTable.nku();
            string actionLabel = StringTable.mal();
            if (folders.ItemCount() == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.nkv(), actionLabel + StringTable.CachedText71() + itemLabel);
                return;
            }
            // validator is built from a copy of takenNames taken by ToArray, so later changes to
            // the caller's list do not affect this dialog.
            ModalDialog modal = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.MEDIUM);
            BindingSource validator = ValidationRules.CreateTopicField(itemLabel, takenNames.ToArray());
            // The notebook named like the module is preselected; if there is none, the first
            // notebook is used, which relies on the non-empty check above.
            Notebook notebook = folders.FindItem(module.Name);
            if (notebook == null)
            {
                notebook = folders.Items[0];
            }
            TextInput nameInput = modal.AddTextField(StringTable.lrs(), 1f, StringTable.CachedText54(), false, StringTable.CachedText54(), validator);
            ComboField notebookField = modal.AddComboField(StringTable.nkw(), folders.GetItemNames(), 1f, notebook.GetName(), false, StringTable.CachedText54(), null);
            // The category combo starts with the categories of the preselected notebook; its
            // initial text is not taken from that list.
            ComboField categoryField = modal.AddComboField(StringTable.nkx(), notebook.GetCategoryNames(), 1f, StringTable.CachedText54(), false, StringTable.CachedText54(), null);
            // Picking another notebook clears and refills the category list, so the categories
            // offered follow the notebook currently chosen.
            notebookField.GetComboBox().SelectedIndexChanged += delegate (object sender, EventArgs e)
            {
            string notebookName = notebookField.GetComboBox().Text;
                categoryField.GetComboBox().Items.Clear();
                categoryField.GetComboBox().Items.AddRange(folders.FindItem(notebookName).GetCategoryNames().ToArray());
            };
            modal.SetTitle(actionLabel + StringTable.CachedText71() + itemLabel);
            modal.SetCancelText(StringTable.CachedText207());
            modal.AddButton(actionLabel, null, delegate
            {
            // A failed validation returns and leaves the modal open for correction.
            if (!modal.ValidateInputs())
                {
                    return;
                }
            string name = nameInput.GetValue().Trim();
                string notebookName = notebookField.GetValue();
                string categoryName = categoryField.GetValue();
                // Both combo values must be non-empty; if either is empty the button does nothing
                // and the dialog stays open without a message.
                if (notebookName.Length != 0 && !(categoryName.Length == 0))
                {
                LectureItem lecture = module.AddLecture(name, folderPath, StringTable.mla());
                    // The test is set up with the chosen notebook and category, and its
                    // IsObjective flag is copied from folders.IsLocked().
                    lecture.InitTest(notebookName, categoryName);
                lecture.GetTest().IsObjective = folders.IsLocked();
                    onAdded?.Invoke(name);
                    // The modal closes only on this path, after onAdded has run.
                    modal.CloseDialog();
                }
            }, StringTable.CachedText54(), StringTable.CachedText54());
            modal.ShowDialog();
        }
        /// <summary>
        /// Renames a course item. Its current name is removed from the taken list and used as the
        /// initial text, so confirming the name unchanged still passes validation.
        /// </summary>
        public static void RenameEntityWithCallback(IAppGateway entity, Action<string> onRenamed, Action beforeRename = null)
        {
            string itemLabel = StringTable.mrj();
            string actionLabel = StringTable.nky();
            Course course = entity.GetCourse();
            List<string> list = course.GetItemNames();
            list.Remove(entity.GetName());
            ShowNameInputDialog(itemLabel, actionLabel, list, entity.GetName(), delegate (string name)
            {
                // The optional beforeRename callback runs before the rename is applied, so it still sees the
                // old name.
                beforeRename?.Invoke();
                entity.Rename(name);
                onRenamed?.Invoke(name);
            });
        }
        /// <summary>
        /// Renames a question set among its notebook's categories; as above, its own name is
        /// dropped from the taken list so keeping it passes validation.
        /// </summary>
        public static void RenameNodeInContainer(QuestionSet questionSet, Action<string> onRenamed)
        {
            string itemLabel = StringTable.mse();
            string actionLabel = StringTable.nky();
            Notebook notebook = questionSet.Workspace;
            List<string> list = notebook.GetCategoryNames();
            list.Remove(questionSet.Name());
            ShowNameInputDialog(itemLabel, actionLabel, list, questionSet.Name(), delegate (string name)
            {
                questionSet.Rename(name);
                onRenamed?.Invoke(name);
            });
        }
        /// <summary>
        /// Renames a node in a question set by rewriting the paths of the questions below it.
        /// Remove acts on the caller's takenNames list itself, before the dialog is shown. The
        /// field starts from CachedText54 rather than from oldName.
        /// </summary>
        public static void MoveNodeTask(QuestionSet questionSet, string parentPath, string oldName, List<string> takenNames, Action<string> onRenamed)
        {
            string itemLabel = StringTable.mnj();
            string actionLabel = StringTable.nky();
            takenNames.Remove(oldName);
            ShowNameInputDialog(itemLabel, actionLabel, takenNames, StringTable.CachedText54(), delegate (string name)
            {
                // Both paths are built inside the delegate, once the new name is known. For
                // parentPath P, oldName X and new name Y, each question FindQuestions returns for
                // Join(P, X) has Join(P, X) replaced by Join(P, Y) in its path.
                string oldPath = QuizKeys.JoinWithSeparator(parentPath, oldName);
                List<QuizQuestion> list = questionSet.FindQuestions(oldPath);
                string newPath = QuizKeys.JoinWithSeparator(parentPath, name);
                foreach (QuizQuestion question in list)
                {
                    question.ReplaceInPath(oldPath, newPath);
                }

                // onRenamed gets the new bare name even when FindQuestions returned no questions.
                onRenamed?.Invoke(name);
            });
        }
        /// <summary>
        /// Renames a lecture folder under parentPath. oldName is removed from the caller's
        /// takenNames and used as the initial text, and the CreateTopicField validator applies
        /// because doSpace is true.
        /// </summary>
        public static void MoveSourceItemTask(CourseTopic module, string parentPath, string oldName, List<string> takenNames, Action<string> onRenamed)
        {
            string itemLabel = StringTable.mrf();
            string actionLabel = StringTable.nky();
            takenNames.Remove(oldName);
            ShowNameInputDialog(itemLabel, actionLabel, takenNames, oldName, delegate (string name)
            {
                // newPath is the new full path and oldPath the old one; the lectures under the old folder are
                // rewritten to the new folder.
                string newPath = QuizKeys.JoinWithSeparator(parentPath, name);
                string oldPath = QuizKeys.JoinWithSeparator(parentPath, oldName);
                // Each lecture returned for oldPath is moved to newPath through ReplaceFolder; the
                // second argument narrows the search in a way this code does not show.
                foreach (LectureItem item in module.FindLectures(oldPath, StringTable.CachedText54()))
                {
                    item.ReplaceFolder(oldPath, newPath);
                }

                onRenamed?.Invoke(name);
            }, doSpace: true);
        }
        /// <summary>
        /// Renames one lecture. Its current name is read before it is removed from the caller's
        /// takenNames, so it can still seed the field.
        /// </summary>
        public static void RenameItemTask(LectureItem lecture, List<string> takenNames, Action<string> onRenamed)
        {
            string currentName = lecture.GetName();
            string itemLabel = StringTable.nkt();
            string actionLabel = StringTable.nky();
            takenNames.Remove(currentName);
            ShowNameInputDialog(itemLabel, actionLabel, takenNames, lecture.GetName(), delegate (string name)
            {
                lecture.SetName(name);
                onRenamed?.Invoke(name);
            }, doSpace: true);
        }
        /// <summary>
        /// Copies a course item under a new name. The suggested name is the source name, a
        /// separator text and the action label joined together. The full taken list is used, so the
        /// source's own name is rejected.
        /// </summary>
        public static void CopyEntityTask(IAppGateway entity, Action<string> onCopied)
        {
            string itemLabel = StringTable.mrj();
            string actionLabel = StringTable.CachedText184();
            Course course = entity.GetCourse();
            List<string> list = course.GetItemNames();
            ShowNameInputDialog(itemLabel, actionLabel, list, entity.GetName() + StringTable.CachedText71() + actionLabel, delegate (string name)
            {
                // The new item is created first and then passed to entity.CopyFrom; onCopied fires
                // only after both calls return.
                IAppGateway copy = course.AddNamedItem(name);
                entity.CopyFrom(copy);
                onCopied?.Invoke(name);
            });
        }
        /// <summary>
        /// Adds a new category to the question set's notebook and copies this set's questions into
        /// it. The suggestion is built the same way as in CopyEntityTask, and the set's own name
        /// stays in the taken list.
        /// </summary>
        public static void RenameNodeDialog(QuestionSet questionSet, Action<string> onCopied)
        {
            string itemLabel = StringTable.mse();
            string actionLabel = StringTable.CachedText184();
            Notebook notebook = questionSet.Workspace;
            List<string> list = notebook.GetCategoryNames();
            ShowNameInputDialog(itemLabel, actionLabel, list, questionSet.Name() + StringTable.CachedText71() + actionLabel, delegate (string name)
            {
                QuestionSet copy = notebook.AddCategory(name);
                questionSet.CopyQuestionsTo(copy);
                onCopied?.Invoke(name);
            });
        }
        /// <summary>
        /// Prompts for one value to apply to count items. count above 1 selects CachedText101 as
        /// suffix, any other count (1, 0 or negative) selects CachedText54. For example, count 3
        /// gives the CachedText101 suffix in both the label and the title.
        /// </summary>
        public static void ShowCountMessage(string fieldLabel, int count, BindingSource validator, Action<string> onConfirm)
        {
            string suffix = ((count > 1) ? StringTable.CachedText101() : StringTable.CachedText54());
            ModalDialog modal = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.SMALL);
            modal.AddLabel(string.Format(StringTable.nkz(), count, suffix), multiLine: false, ContentAlignment.TopLeft, 0f);
            TextInput valueInput = modal.AddTextField(fieldLabel, 1f, StringTable.CachedText54(), false, StringTable.CachedText54(), validator);
            modal.SetTitle(StringTable.nla() + fieldLabel + StringTable.nlb() + suffix);
            modal.SetCancelText(StringTable.CachedText207());
            modal.AddButton(StringTable.mrk(), null, delegate
            {
            if (!modal.ValidateInputs())
                {
                    return;
                }
                // The modal closes before onConfirm runs, and the value is passed without
                // trimming, unlike in ShowNameInputDialog.
                modal.CloseDialog();
            string text = valueInput.GetValue();
                onConfirm?.Invoke(text);
            }, StringTable.CachedText54(), StringTable.CachedText54());
            modal.ShowDialog();
        }
        /// <summary>
        /// Same as ShowCountMessage except for the label format and title text it uses.
        /// </summary>
        public static void ShowCountMessageAlt(string fieldLabel, int count, BindingSource validator, Action<string> onConfirm)
        {
            string suffix = ((count > 1) ? StringTable.CachedText101() : StringTable.CachedText54());
            ModalDialog modal = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.SMALL);
            modal.AddLabel(string.Format(StringTable.nlc(), count, suffix), multiLine: false, ContentAlignment.TopLeft, 0f);
            TextInput valueInput = modal.AddTextField(fieldLabel, 1f, StringTable.CachedText54(), false, StringTable.CachedText54(), validator);
            modal.SetTitle(StringTable.nla() + fieldLabel + StringTable.nld() + suffix);
            modal.SetCancelText(StringTable.CachedText207());
            modal.AddButton(StringTable.mrk(), null, delegate
            {
            if (!modal.ValidateInputs())
                {
                    return;
                }
                modal.CloseDialog();
            string text = valueInput.GetValue();
                onConfirm?.Invoke(text);
            }, StringTable.CachedText54(), StringTable.CachedText54());
            modal.ShowDialog();
        }
        /// <summary>
        /// Like ShowCountMessageAlt, but the value is picked from choices in a combo field, and the
        /// caller's validator is attached to that combo instead of a text field.
        /// </summary>
        public static void ShowListCountMessage(string fieldLabel, int count, List<string> choices, BindingSource validator, Action<string> onConfirm)
        {
            string suffix = ((count > 1) ? StringTable.CachedText101() : StringTable.CachedText54());
            ModalDialog modal = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.SMALL);
            modal.AddLabel(string.Format(StringTable.nlc(), count, suffix), multiLine: false, ContentAlignment.TopLeft, 0f);
            // The first entry is used as the initial choice, so the list choices must not be empty.
            ComboField choiceField = modal.AddComboField(fieldLabel, choices, 1f, choices[0], false, StringTable.CachedText54(), validator);
            modal.SetTitle(StringTable.nla() + fieldLabel + StringTable.nld() + suffix);
            modal.SetCancelText(StringTable.CachedText207());
            modal.AddButton(StringTable.mrk(), null, delegate
            {
            if (!modal.ValidateInputs())
                {
                    return;
                }
                modal.CloseDialog();
            string text = choiceField.GetValue();
                onConfirm?.Invoke(text);
            }, StringTable.CachedText54(), StringTable.CachedText54());
            modal.ShowDialog();
        }
        /// <summary>
        /// Asks for a time with a date picker and returns it as whole seconds since midnight, in
        /// text; the date part is ignored. For example, 01:30:15 gives 3600 + 1800 + 15 = 5415, and
        /// the int cast drops any fraction of a second.
        /// </summary>
        public static void ShowNumberPrompt(string fieldLabel, int count, Action<string> onConfirm)
        {
            string suffix = ((count > 1) ? StringTable.CachedText101() : StringTable.CachedText54());
            ModalDialog modal = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.SMALL);
            modal.AddLabel(string.Format(StringTable.nlc(), count, suffix), multiLine: false, ContentAlignment.TopLeft, 0f);
            DateTimePicker dateTimePicker = ControlFactory.CreateDatePicker(0, 0, 0);
            modal.AddControl(fieldLabel, dateTimePicker, 1f, StringTable.CachedText54(), false, StringTable.CachedText54(), null);
            modal.SetTitle(StringTable.nla() + fieldLabel + StringTable.nld() + suffix);
            modal.SetCancelText(StringTable.CachedText207());
            modal.AddButton(StringTable.mrk(), null, delegate
            {
            if (!modal.ValidateInputs())
                {
                    return;
                }
                modal.CloseDialog();
            // The value is read after CloseDialog, from the picker reference captured by this
            // delegate.
            string seconds = ((int)dateTimePicker.Value.TimeOfDay.TotalSeconds).ToString();
                onConfirm?.Invoke(seconds);
            }, StringTable.CachedText54(), StringTable.CachedText54());
            modal.ShowDialog();
        }
        /// <summary>
        /// Offers the standard labels followed by the module's tags for multi-selection. Tags are
        /// appended without removing any that equal a standard label, and the selected list is
        /// passed straight to onSelected.
        /// </summary>
        public static void EditListValues(CourseModule module, Action<List<string>> onSelected)
        {
            List<string> labels = QuizKeys.StandardLabels();
            labels.AddRange(module.Tags);
            SelectionDialog dialog = new SelectionDialog(StringTable.nle(), labels, delegate (List<string> selected)
            {
                onSelected?.Invoke(selected);
            });
            dialog.SetRowSpacing(1f);
            dialog.ShowOptionsDialog(ModalSize.LARGE, ModalSize.LARGE);
        }
        /// <summary>
        /// Shared name prompt behind most public methods. doSpace picks the CreateTopicField
        /// validator; otherwise TextWithOptions is used with 0 as its last argument. Both get a
        /// copy of takenNames made by ToArray, so removing names from the list after this point has
        /// no effect on validation.
        /// </summary>
        private static void ShowNameInputDialog(string itemLabel, string actionLabel, List<string> takenNames, string initialName, Action<string> onConfirm, bool doSpace = false)
        {
            ModalDialog modal = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.SMALL);
            BindingSource validator = null;
            if (doSpace)
            {
                validator = ValidationRules.CreateTopicField(itemLabel, takenNames.ToArray());
            }
            else
            {
                validator = ValidationRules.TextWithOptions(itemLabel, takenNames.ToArray(), 0);
            }
            // initialName fills the field, so rename flows start from the current name and copy
            // flows from the suggested name.
            TextInput nameInput = modal.AddTextField(StringTable.lrs(), 1f, initialName, false, StringTable.CachedText54(), validator);
            modal.SetTitle(actionLabel + StringTable.CachedText71() + itemLabel);
            modal.SetCancelText(StringTable.CachedText207());
            modal.AddButton(actionLabel, null, delegate
            {
            if (!modal.ValidateInputs())
                {
                    return;
                }
            // Trimming makes " Intro " arrive as "Intro"; onConfirm runs before CloseDialog, so
            // its model changes happen while the modal is still open.
            string name = nameInput.GetValue().Trim();
                onConfirm?.Invoke(name);
                modal.CloseDialog();
            }, StringTable.CachedText54(), StringTable.CachedText54());
            modal.ShowDialog();
        }
        /// <summary>
        /// Picks a file and converts it with TaskRunner. The import local function can be called
        /// above its declaration, as C# allows, and it captures openFileDialog to read the chosen
        /// path.
        /// </summary>
        public static void OpenFileAndImport()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = StringTable.nks();
            openFileDialog.Filter = StringTable.nlf();
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                import();
            }

            void import()
            {
                string path = openFileDialog.FileName;
                // The status item is added only after a file has been chosen, and its id is
                // captured for removal when the conversion finishes.
                string statusId = StatusPanel.GetInstance().AddItem(StringTable.nlg(), Resources.file, Lib.ItemAlignment.Center, null);
                TaskRunner.Run<App.Search.OperationResult>(() =>
                {
                    try
                    {
                        return LectureFileConverter.ConvertLectureFile(path);
                    }
                    catch (Exception ex)
                    {
                        // An exception becomes a failed OperationResult whose message starts with
                        // the okc text, so the completion callback has one result to show either
                        // way.
                        return new App.Search.OperationResult(success: false, StringTable.okc() + ex.Message);
                    }
                }, (App.Search.OperationResult result) =>
                {
                    StatusPanel.GetInstance().RemoveItem(statusId);
                    // Success and failure alike end in one message dialog showing
                    // result.Message().
                    ControlFactory.ShowMessageDialog(result.Message(), StringTable.nov());
                });
            }
        }
        /// <summary>
        /// Lets the user pick a target folder, then choose from a fixed set of options. The
        /// dictionary keys are the texts shown in the selection dialog, and the values are what
        /// ConvertLectureFolder receives for the chosen keys.
        /// </summary>
        public static void ExportFolderDialog()
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                string path = folderBrowserDialog.SelectedPath;
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                keyValues[StringTable.nlh()] = StringTable.mkd();
                keyValues[StringTable.nli()] = StringTable.mke();
                keyValues[StringTable.nlj()] = StringTable.mkg();
                keyValues[StringTable.nlk()] = StringTable.mki();
                keyValues[StringTable.nll()] = StringTable.CachedText141();
                keyValues[StringTable.nlm()] = StringTable.CachedText142();
                keyValues[StringTable.nln()] = StringTable.mkm();
                SelectionDialog dialog = new SelectionDialog(StringTable.nlo(), keyValues.Keys.ToList(), delegate (List<string> selectedKeys)
                {
                    List<string> list = new List<string>();
                    // Each selected key is mapped back to its value, so list holds values in the
                    // order the dialog returned the keys.
                    foreach (string item in selectedKeys)
                    {
                        list.Add(keyValues[item]);
                    }

            // The status item is created only after the selection is confirmed, not when the
            // folder is chosen.
            string statusId = StatusPanel.GetInstance().AddItem(StringTable.nlg(), Resources.file, Lib.ItemAlignment.Center, null);
                    TaskRunner.Run<App.Search.OperationResult>(() =>
                    {
                        try
                        {
                        return LectureFileConverter.ConvertLectureFolder(path, list);
                        }
                        catch (Exception ex)
                        {
                            // As in OpenFileAndImport, an exception becomes a failed result with
                            // the okc prefix, shown by the completion callback.
                            return new App.Search.OperationResult(success: false, StringTable.okc() + ex.Message);
                        }
                    }, (App.Search.OperationResult result) =>
                    {
                        StatusPanel.GetInstance().RemoveItem(statusId);
                        ControlFactory.ShowMessageDialog(result.Message(), StringTable.okd());
                    });
                });
                // Select-all is enabled and a message suffix is set before the selection dialog is
                // shown.
                dialog.SetMessageSuffix(StringTable.nlp());
                dialog.SetAllowSelectAll(true);
                dialog.ShowOptionsDialog(ModalSize.MEDIUM, ModalSize.LARGE);
            }
        }
        /// <summary>
        /// Opens a live search over the lectures' full paths. An empty list shows a message and
        /// returns before any window is built. The results are recomputed on every text change and
        /// rendered as HTML in an embedded browser.
        /// </summary>
        public static void SearchItems(List<LectureItem> lectures)
        {
            if (lectures.Count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.nlq(), StringTable.nlr());
                return;
            }
            ModalDialog modal = ControlFactory.CreateModal(NiceViews.ModalSize.LARGE, NiceViews.ModalSize.LARGE);
            TextBox textBox = modal.AddTextField(StringTable.nls(), 1f, StringTable.CachedText54(), false, StringTable.CachedText54(), null).GetTextBox();
            WebBrowser webBrowser = ControlFactory.CreateWebBrowser(0, 0, 100, 400);
            modal.AddControl(webBrowser, 1f, false, StringTable.CachedText54());
            modal.SetTitle(StringTable.nlt());
            modal.SetCancelText(StringTable.CachedText207());
            textBox.TextChanged += delegate
            {
            // Query and paths are both lowercased with ToLower, which uses the current culture, so
            // the match ignores case under that culture's rules.
            string query = textBox.Text.Trim().ToLower();
                // A blank or whitespace-only query resets the browser instead of listing every
                // lecture.
                if (string.IsNullOrEmpty(query))
                {
                    webBrowser.DocumentText = StringTable.CachedText54();
                }
                else
                {
                    List<int> matches = new List<int>();
                    int index = 0;
                    foreach (LectureItem item in lectures)
                    {
                        string lowerPath = item.GetFullPath().ToLower();
                        // A lecture matches in both directions: path "unit1/intro" matches query
                        // "intro", and also query "unit1/intro/extra", because that query contains
                        // the whole path.
                        if (lowerPath.Contains(query) || query.Contains(lowerPath))
                        {
                            // Indices into lectures are kept so the results keep the list's original
                            // order.
                            matches.Add(index);
                        }

                        index++;
                    }

                    // With no matches a single wrapped message is shown instead of an empty table.
                    if (matches.Count == 0)
                    {
                        webBrowser.DocumentText = QuestionFormatter.WrapWithClass(StringTable.oke(), StringTable.CachedText54());
                        return;
                    }

                    string str2 = StringTable.okf();
                    // str2 is inserted twice into the header, and each row below passes it twice
                    // more to the okj format.
                    string html = StringTable.okg() + str2 + StringTable.okh() + str2 + StringTable.oki();
                    int number = 0;
                    foreach (int matchIndex in matches)
                    {
                        // Results are numbered from 1 in match order, not by their index in lectures.
                        number++;
                        string path = lectures[matchIndex].GetFullPath();
                        html += string.Format(StringTable.okj(), str2, number, str2, path);
                    }

                    // The outer wrapper is added only after all rows have been appended.
                    html = StringTable.okk() + html + StringTable.okl();
                    webBrowser.DocumentText = html;
                }
            };
            // Opened with Show and MainForm as owner, where the other dialogs here use ShowDialog.
            modal.Show(MainForm.GetInstance());
        }
        /// <summary>
        /// Takes two JSON texts: a list of strings and a string-to-string map. A blank box makes
        /// the button do nothing; a parse error shows a notification and keeps the dialog open.
        /// Once both parse, the dialog closes and validation plus assignment run through
        /// TaskRunner; onAssigned fires only on success.
        /// </summary>
        public static void EditTwoTextsDialog(CourseTopic module, Action onAssigned)
        {
            module.GetCourse();
            string title = StringTable.nlu();
            ModalDialog modal = ControlFactory.CreateModal(NiceViews.ModalSize.MEDIUM, NiceViews.ModalSize.LARGE);
            TextBox textBox = ControlFactory.CreateTextBox(100, 50, 0, 0);
            modal.AddLabel(StringTable.nlv(), multiLine: false, ContentAlignment.TopLeft, 0f);
            textBox.Multiline = true;
            textBox.Height = 200;
            modal.AddControl(textBox, 1f, false, StringTable.CachedText54());
            TextBox textBox2 = ControlFactory.CreateTextBox(100, 50, 0, 0);
            modal.AddLabel(StringTable.nlw(), multiLine: false, ContentAlignment.TopLeft, 0f);
            textBox2.Multiline = true;
            textBox2.Height = 200;
            modal.AddControl(textBox2, 1f, false, StringTable.CachedText54());
            modal.SetCancelText(StringTable.CachedText207());
            modal.SetResizable(value: false);
            modal.AddButton(StringTable.nlx(), null, delegate
            {
            if (!modal.ValidateInputs())
                {
                    return;
                }
            string topicsJson = textBox.Text.Trim();
                string namesJson = textBox2.Text.Trim();
                // Either box blank ends the handler silently, leaving the dialog open for input.
                if (string.IsNullOrEmpty(topicsJson) || string.IsNullOrEmpty(namesJson))
                {
                    return;
                }

                List<string> list = new List<string>();
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                try
                {
                    // Each text is parsed on its own, so the notification tells which of the two
                    // failed.
                    list = JsonConvert.DeserializeObject<List<string>>(topicsJson);
                }
                catch
                {
                    NotificationHelper.ShowNotification(title, StringTable.okm());
                    return;
                }

                try
                {
                    dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(namesJson);
                }
                catch
                {
                    NotificationHelper.ShowNotification(title, StringTable.okn());
                    return;
                }

                // The dialog closes before the background work starts, so a later failure is
                // reported in a separate message dialog rather than in this modal.
                modal.CloseDialog();
                Func<App.Search.OperationResult> function = delegate
            {
            // A failed ValidateTopicList result is returned as it is, and AssignSubjects is never
            // called for that input.
            App.Search.OperationResult check = ValidationRules.ValidateTopicList(list);
                    if (!check.Success())
                    {
                        return check;
                    }

                    return module.AssignSubjects(list, dictionary);
                };
                TaskRunner.Run(function, delegate (App.Search.OperationResult result)
            {
                    if (!result.Success())
                    {
                        // On failure the result message is shown under the dialog title and
                        // onAssigned is skipped.
                        ControlFactory.ShowMessageDialog(result.Message(), title);
                        return;
                    }

                    onAssigned?.Invoke();
                });
            }, StringTable.CachedText54(), StringTable.CachedText54());
            // The title is set after the button is added; the same title text is used for the
            // notifications and the failure message.
            modal.SetTitle(title);
            modal.ShowDialog();
        }
    }
}
