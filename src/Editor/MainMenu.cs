/*
 * Builds the editor's top menu bar and carries out its commands: project creation, opening and
 * import, selective export, inspection and deployment, plus the account, license, settings,
 * template, tutorial and tool entries. Each top-level menu comes from its own Build method, and
 * every item is made by CreateMenuItem, which wires the click to one of the handler methods.
 * Commands that touch the project on disk pause the shared SyncScheduler with StopAll before
 * starting and call ApplySchedule from their completion callback. Inspection and deployment share
 * CollectIssues, which tallies checker messages per key into a dictionary that callers then sort
 * and format for display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using NiceViews;
using Content;
using Lib;
using ContentEditor.Properties;
using Localization;
using App.Search;
using App.Validation;
using Dialogs;
using Expressions;

namespace Editor
{
    /// <summary>
    /// Wraps one MenuStrip, fills it with menus and serves as the menu's entry point through the
    /// static GetInstance accessor.
    /// </summary>
    class MainMenu
    {
        /// <summary>
        /// Set at the end of the constructor, so it stays null until a MainMenu has been built, and
        /// each later construction replaces it.
        /// </summary>
        private static MainMenu instance;

        /// <summary>
        /// The strip that every Build method appends its top-level menu to.
        /// </summary>
        private MenuStrip menuStrip;

        /// <summary>
        /// Kept as public fields so RefreshAccountState can show exactly one of the login and
        /// logout items after account actions.
        /// </summary>
        public ToolStripMenuItem LoginItem;
        public ToolStripMenuItem LogoutItem;

        public MainMenu(MenuStrip strip)
        {
            this.menuStrip = strip;
            // Clearing first means the strip holds only the menus added below, and their call
            // order sets the left-to-right order of the top-level menus.
            strip.Items.Clear();
            this.BuildFileMenu();
            this.BuildInspectionMenu();
            this.BuildSettingsMenu();
            this.BuildToolsMenu();
            this.BuildAccountMenu();
            this.BuildLicenseMenu();
            this.BuildTemplateMenu();
            this.BuildTutorialMenu();
            MainMenu.instance = this;
        }

        /// <summary>
        /// Every menu entry comes from here; top-level menus pass no action, and tutorial entries
        /// pass no image.
        /// </summary>
        private ToolStripMenuItem CreateMenuItem(string text, Image image = null, Action action = null)
        {
            var item = new ToolStripMenuItem(text);
            item.Font = AppFonts.BodyFont;
            if (image != null)
            {
                // The image is tinted with the accent colour and then resized to 20 by 20 pixels.
                item.Image = CustomGraphics.ResizeImage(CustomGraphics.Tint(image, ThemeColors.AccentBackColor), new Size(20, 20), true);
            }
            // Scaling is turned off so the strip shows the 20 by 20 image at that size instead of
            // rescaling it.
            item.ImageScaling = ToolStripItemImageScaling.None;
            if (action != null)
            {
                // A handler is attached only when an action is given, so items without one do
                // nothing on click.
                item.Click += (object sender, EventArgs args) => action();
            }
            return item;
        }

        private void BuildFileMenu()
        {
            var menu = CreateMenuItem(StringTable.neu(), Resources.file);
            menu.DropDownItems.Add(CreateMenuItem(StringTable.nni(), Resources.new_file, () => CreateProject()));
            menu.DropDownItems.Add(CreateMenuItem(StringTable.nfp(), Resources.project1, () => ImportProject()));
            menu.DropDownItems.Add(CreateMenuItem(StringTable.nnj(), Resources.projects, () => OpenProject()));
            menu.DropDownItems.Add(CreateMenuItem(StringTable.nnk(), Resources.project2, () => ImportFile()));
            menu.DropDownItems.Add(CreateMenuItem(StringTable.nnl(), Resources.copy, () => ShowExportDialog()));
            menu.DropDownItems.Add(new ToolStripSeparator());
            menu.DropDownItems.Add(CreateMenuItem(StringTable.nnm(), Resources.deployment, () => DeployProject()));
            menu.DropDownItems.Add(CreateMenuItem(StringTable.nnn(), Resources.deployment, () => DeployDraft()));
            menu.DropDownItems.Add(new ToolStripSeparator());
            menu.DropDownItems.Add(CreateMenuItem(StringTable.nno(), Resources.close, () => ContentEditor.MainForm.GetInstance().Close()));
            this.menuStrip.Items.Add(menu);
        }

        /// <summary>
        /// Asks for a save location and points the current editor document at it; nothing is
        /// written to disk by this method itself.
        /// </summary>
        private void CreateProject()
        {
            var dialog = new SaveFileDialog();
            dialog.Title = StringTable.nnp();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string path = dialog.FileName;
                string fileName = System.IO.Path.GetFileName(path);
                var validator = ValidationRules.CreateShortTitle();
                // Only the file-name part of the chosen path is checked against the short-title
                // rule, not its directory; on failure the rule's description is shown and the
                // document keeps its old path.
                if (!validator.IsValid(fileName))
                {
                    ControlFactory.ShowMessageDialog(validator.Description(), StringTable.nni(), StringTable.CachedText54());
                    return;
                }
                // The path is applied before the document is read back, so the active profile and
                // the window title both come from the document after its path has changed.
                EditorView.Current().ApplyDocumentPath(path);
                AppEnvironment.ActiveProfile = EditorView.Current().GetDocument();
                ContentEditor.MainForm.GetInstance().Text = AppEnvironment.ActiveProfile.ProjectFilePath;
            }
        }

        public void OpenProject()
        {
            var dialog = new OpenFileDialog();
            dialog.Filter = string.Format(StringTable.nnq(), StringTable.mms());
            dialog.Title = StringTable.nnr();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string path = dialog.FileName;
                // Syncing is paused before the file loads; the callback resumes it and then
                // reports the result message, whether the open succeeded or not.
                SyncScheduler.GetSharedInstance().StopAll();
                EditorView.Current().OpenPath(path, result =>
                {
                    SyncScheduler.GetSharedInstance().ApplySchedule();
                    NotificationHelper.ShowNotification(StringTable.nnj(), result.Message());
                });
            }
        }

        /// <summary>
        /// Unlike OpenProject, this path replaces the active profile and window title, but only
        /// when the load reports success.
        /// </summary>
        public void ImportProject()
        {
            var dialog = new OpenFileDialog();
            dialog.Filter = string.Format(StringTable.nnq(), StringTable.mms());
            dialog.Title = StringTable.nns();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string path = dialog.FileName;
                SyncScheduler.GetSharedInstance().StopAll();
                EditorView.Current().OpenFile(path, result =>
                {
                    if (!result.Success())
                    {
                        NotificationHelper.ShowNotification(StringTable.nnj(), result.Message());
                    }
                    else
                    {
                        AppEnvironment.ActiveProfile = EditorView.Current().GetDocument();
                        ContentEditor.MainForm.GetInstance().Text = AppEnvironment.ActiveProfile.ProjectFilePath;
                    }
                    // Runs on both branches, so syncing resumes after a failed import as well.
                    SyncScheduler.GetSharedInstance().ApplySchedule();
                });
            }
        }

        /// <summary>
        /// Adds a caption label and then a multi-column checklist (250-pixel columns, 200 pixels
        /// high) to the dialog in that order, and returns the list so the caller can read its
        /// checked items later.
        /// </summary>
        private static CheckedListBox AddCheckList(string caption, ModalDialog dialog, List<string> items)
        {
            var list = new CheckedListBox()
            {
                Font = AppFonts.BodyFont,
                MultiColumn = true,
                ColumnWidth = 250,
                Height = 200
            };
            list.Items.AddRange(items.ToArray());
            dialog.AddLabel(caption, false, ContentAlignment.TopLeft, 0f, 1f, false, StringTable.CachedText54(), null);
            dialog.AddControl(list, 1f, false, StringTable.CachedText54());
            return list;
        }

        /// <summary>
        /// Builds an export dialog with one checklist per content kind that has items, and hands
        /// the checked names, grouped by kind, to ExportSelection.
        /// </summary>
        public void ShowExportDialog()
        {
            var dialog = ControlFactory.CreateModal(ModalSize.LARGE, ModalSize.LARGE);
            var view = EditorView.Current();
            // Maps each export kind key to its checklist; the same keys become the keys of the
            // selection passed on to SaveAs.
            var listsByType = new Dictionary<string, CheckedListBox>();
            var testFolder = view.GetTestChecklist(true);
            var practiceFolder = view.GetTestChecklist(false);
            var material = view.GetMaterialChecklist();
            if (testFolder.ItemCount() > 0)
            {
                listsByType[StringTable.mie()] = AddCheckList(StringTable.mqq(), dialog, testFolder.GetItemNames());
            }
            if (practiceFolder.ItemCount() > 0)
            {
                listsByType[StringTable.mif()] = AddCheckList(StringTable.mqp(), dialog, practiceFolder.GetItemNames());
            }
            // The material list is added when the material has topics, and its entries come from
            // GetItemNames.
            if (material.TopicCount() > 0)
            {
                listsByType[StringTable.mig()] = AddCheckList(StringTable.nnt(), dialog, material.GetItemNames());
            }
            // With no list added there is nothing to export, so the modal is closed unshown and a
            // message is displayed instead.
            if (listsByType.Count == 0)
            {
                dialog.Close();
                ControlFactory.ShowMessageDialog(StringTable.nnu(), StringTable.nnv(), StringTable.CachedText54());
                return;
            }
            dialog.SetTitle(StringTable.nnv());
            dialog.SetCancelText(StringTable.CachedText207());
            dialog.SetResizable(false);
            dialog.AddButton(StringTable.mrk(), null, delegate (object sender, EventArgs args)
            {
                int checkedCount = 0;
                var selection = new Dictionary<string, List<string>>();
                // Every kind with a list gets an entry, even with nothing checked; for example, 2
                // checked tests, 0 practice items and 1 material item give a checkedCount of 3 and
                // three entries holding 2, 0 and 1 names.
                foreach (string type in listsByType.Keys)
                {
                    var names = new List<string>();
                    foreach (object checkedItem in listsByType[type].CheckedItems)
                    {
                        names.Add(checkedItem.ToString());
                        checkedCount++;
                    }
                    selection[type] = names;
                }
                // When nothing is checked anywhere the handler returns without closing, so the
                // dialog stays open for another try.
                if (checkedCount == 0)
                {
                    return;
                }
                // The modal is closed before the save dialog opens, so the two dialogs are never
                // shown together.
                dialog.CloseDialog();
                ExportSelection(selection);
            }, StringTable.CachedText54(), StringTable.CachedText54());
            dialog.ShowDialog();
        }

        /// <summary>
        /// Asks for a target file, applies the same short-title check to its name as CreateProject,
        /// then saves the chosen items with syncing paused until SaveAs reports back.
        /// </summary>
        private void ExportSelection(Dictionary<string, List<string>> selection)
        {
            var dialog = new SaveFileDialog();
            dialog.Title = StringTable.nnw();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string path = dialog.FileName;
                string fileName = System.IO.Path.GetFileName(path);
                var validator = ValidationRules.CreateShortTitle();
                if (!validator.IsValid(fileName))
                {
                    ControlFactory.ShowMessageDialog(validator.Description(), StringTable.nnv(), StringTable.CachedText54());
                    return;
                }
                SyncScheduler.GetSharedInstance().StopAll();
                EditorView.Current().SaveAs(selection, path, delegate (App.Search.OperationResult result)
                {
                    SyncScheduler.GetSharedInstance().ApplySchedule();
                    NotificationHelper.ShowNotification(StringTable.nnj(), result.Message());
                });
            }
        }

        /// <summary>
        /// Same pause, run and resume sequence as OpenProject, but with its own file filter and
        /// title, and the path goes to the view's ImportFile.
        /// </summary>
        public void ImportFile()
        {
            var dialog = new OpenFileDialog();
            dialog.Filter = string.Format(StringTable.nnx(), StringTable.nny());
            dialog.Title = StringTable.nnz();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string path = dialog.FileName;
                SyncScheduler.GetSharedInstance().StopAll();
                EditorView.Current().ImportFile(path, result =>
                {
                    SyncScheduler.GetSharedInstance().ApplySchedule();
                    NotificationHelper.ShowNotification(StringTable.nnj(), result.Message());
                });
            }
        }

        /// <summary>
        /// Passes useDraft true, useTest false and includeLogs true; the returned task is not
        /// awaited, so this returns once InspectAndDeploy reaches its first await.
        /// </summary>
        public void DeployProject()
        {
            this.InspectAndDeploy(true, false, true);
        }

        /// <summary>
        /// Differs from DeployProject only in passing includeLogs as false.
        /// </summary>
        public void DeployDraft()
        {
            this.InspectAndDeploy(true, false, false);
        }

        /// <summary>
        /// Lets the user choose the first two deploy flags; the first box starts checked and the
        /// second unchecked, while includeLogs is always true on this path.
        /// </summary>
        public void ShowDeployOptions()
        {
            var dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
            var includeOptionCheck = ControlFactory.CreateCheckBox(StringTable.noa(), 30, 0, 0, true);
            dialog.AddControl(includeOptionCheck, 0.5f, false, StringTable.CachedText54());
            var secondOptionCheck = ControlFactory.CreateCheckBox(StringTable.nob(), 30, 0, 0, false);
            dialog.AddControl(secondOptionCheck, 0.5f, false, StringTable.CachedText54());
            dialog.SetTitle(StringTable.noc());
            dialog.SetCancelText(StringTable.CachedText207());
            dialog.AddButton(StringTable.nod(), null, delegate (object sender, EventArgs args)
            {
                // The options modal is closed before inspection starts, so the inspection and
                // deploy dialogs open on their own.
                dialog.CloseDialog();
                this.InspectAndDeploy(includeOptionCheck.Checked, secondOptionCheck.Checked, true);
            }, StringTable.CachedText54(), StringTable.CachedText54());
            dialog.ShowDialog();
        }

        /// <summary>
        /// Optionally asks about pending material, collects issues in the background, shows any
        /// issues, and then hands off to Deploy.
        /// </summary>
        private async Task InspectAndDeploy(bool useDraft, bool useTest, bool includeLogs)
        {
            var material = EditorView.Current().GetMaterialChecklist();
            // Stays false unless the first button of the pending-items dialog is pressed; closing
            // that dialog another way leaves it false.
            bool proceedAnyway = false;
            // The answer does not stop deployment; it only becomes the skipChecks argument that
            // Deploy passes to the package writer's Flattened call.
            if (material.HasPendingItems())
            {
                var dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
                dialog.SetTitle(StringTable.onv());
                dialog.AddLabel(StringTable.onw(), false, ContentAlignment.MiddleCenter, 1f, 1f, false, StringTable.CachedText54(), null);
                dialog.AddSecondaryButton(StringTable.onx(), null, delegate (object sender, EventArgs args)
                {
                    proceedAnyway = true;
                    dialog.CloseDialog();
                }, StringTable.CachedText54(), StringTable.CachedText54());
                dialog.AddSecondaryButton(StringTable.ony(), null, delegate (object sender, EventArgs args)
                {
                    proceedAnyway = false;
                    dialog.CloseDialog();
                }, StringTable.CachedText54(), StringTable.CachedText54());
                dialog.ShowDialog();
            }
            string statusItem = StatusPanel.GetInstance().AddItem(StringTable.noe(), Resources.deployment, ItemAlignment.Center);
            var issueCounts = new Dictionary<string, int>();
            // Issues are collected on a thread-pool thread with a fresh checklist, and the status
            // item stays visible until that work finishes.
            await Task.Run(() => CollectIssues(new Content.InspectionChecklist(), issueCounts));
            StatusPanel.GetInstance().RemoveItem(statusItem);
            bool dialogClosed = false;
            if (issueCounts.Count > 0)
            {
                List<string> keys = issueCounts.Keys.ToList();
                // Keys are sorted with the default string comparer, so the report lists them
                // alphabetically rather than in collection order.
                keys.Sort();
                string text = StringTable.CachedText54();
                foreach (string key in keys)
                {
                    // The alternative suffix is chosen only for counts above 1; for example, a key
                    // with 3 messages gets CachedText101 and a key with 1 gets CachedText54.
                    string suffix = issueCounts[key] > 1 ? StringTable.CachedText101() : StringTable.CachedText54();
                    // The format string receives the key, the count and the suffix as arguments 0,
                    // 1 and 2.
                    text += string.Format(StringTable.onz(), key, issueCounts[key], suffix);
                }
                // Deployment continues only if this close callback has run by the time
                // ShowMessageDialog returns; with no issues the flag is set directly below.
                ControlFactory.ShowMessageDialog(text, StringTable.ooa(), StringTable.ohj(), closed => { dialogClosed = true; }, null);
            }
            else
            {
                dialogClosed = true;
            }
            if (!dialogClosed)
            {
                return;
            }
            Deploy(useDraft, useTest, includeLogs, proceedAnyway);
        }

        /// <summary>
        /// Captures the view's checklists and the active profile on the calling thread, then writes
        /// the package in the background with syncing paused.
        /// </summary>
        private void Deploy(bool useDraft, bool useTest, bool includeLogs, bool skipChecks)
        {
            var view = EditorView.Current();
            var passedChecks = view.GetTestChecklist(true);
            var failedChecks = view.GetTestChecklist(false);
            var checkSet = view.GetMaterialChecklist();
            ContentPackage project = AppEnvironment.ActiveProfile;
            string statusItem = StatusPanel.GetInstance().AddItem(StringTable.noe(), Resources.deployment, ItemAlignment.Center);
            SyncScheduler.GetSharedInstance().StopAll();
            TaskRunner.Run(() =>
            {
                try
                {
                    var writer = new QuizPackageWriter(project, useDraft, useTest, includeLogs);
                    // skipChecks carries the proceedAnyway answer from InspectAndDeploy into the
                    // writer before the package is written.
                    writer.Flattened(skipChecks);
                    writer.WritePackage(passedChecks, failedChecks, checkSet);
                    return new App.Search.OperationResult(true, StringTable.nrr(), null);
                }
                catch (Exception ex)
                {
                    // Any exception from the writer becomes a failed result whose message is a
                    // fixed prefix followed by the exception text, so the completion callback
                    // always runs.
                    return new App.Search.OperationResult(false, StringTable.onm() + ex.Message, null);
                }
            }, delegate (App.Search.OperationResult result)
            {
                // Syncing resumes and the status item is removed on both outcomes; success shows a
                // notification, failure a message dialog with the error text.
                SyncScheduler.GetSharedInstance().ApplySchedule();
                string title = StringTable.onn();
                StatusPanel.GetInstance().RemoveItem(statusItem);
                if (result.Success())
                {
                    NotificationHelper.ShowNotification(title, StringTable.nrr());
                    return;
                }
                ControlFactory.ShowMessageDialog(result.Message(), title, StringTable.CachedText54());
            });
        }

        private void BuildInspectionMenu()
        {
            var menu = CreateMenuItem(StringTable.nof(), Resources.check_file);
            menu.DropDownItems.Add(CreateMenuItem(StringTable.nog(), Resources.new_file, () => InspectWithChecklist()));
            menu.DropDownItems.Add(CreateMenuItem(StringTable.noh(), Resources.challenge, () => ShowTestPlanner()));
            this.menuStrip.Items.Add(menu);
        }

        /// <summary>
        /// Opens the planner on the first test checklist and the active profile's directory, so it
        /// needs ActiveProfile to be set.
        /// </summary>
        private void ShowTestPlanner()
        {
            var planner = new TestPlanner(EditorView.Current().GetTestChecklist(true), AppEnvironment.ActiveProfile.DirectoryPath());
            planner.Show();
        }

        /// <summary>
        /// The checklist object is shown to the user first, and the same instance is then passed to
        /// CollectIssues once the checklist dialog's callback runs.
        /// </summary>
        private void InspectWithChecklist()
        {
            var checklist = new Content.InspectionChecklist();
            ChecklistView.ShowChecklistDialog(checklist, delegate
            {
                var issueCounts = new Dictionary<string, int>();
                string statusItem = StatusPanel.GetInstance().AddItem(StringTable.ono(), Resources.check_file, ItemAlignment.Center);
                // issueCounts is filled on the background thread and read only in the completion
                // callback, after CollectIssues has returned.
                TaskRunner.Run(delegate ()
                {
                    CollectIssues(checklist, issueCounts);
                }, delegate ()
                {
                    StatusPanel.GetInstance().RemoveItem(statusItem);
                    string title = StringTable.onp();
                    if (issueCounts.Count > 0)
                    {
                        List<string> keys = issueCounts.Keys.ToList();
                        keys.Sort();
                        string text = StringTable.CachedText54();
                        foreach (string key in keys)
                        {
                            string suffix = issueCounts[key] > 1 ? StringTable.CachedText101() : StringTable.CachedText54();
                            text += string.Format(StringTable.onq(), key, issueCounts[key], suffix);
                        }
                        // Issues appear in an HTML dialog built from the sorted, formatted lines;
                        // with none, a plain message dialog is shown instead.
                        ControlFactory.ShowHtmlDialog(QuestionFormatter.WrapWithClass(text, StringTable.CachedText54()), title, ModalSize.MEDIUM, ModalSize.LARGE, StringTable.CachedText54());
                        return;
                    }
                    ControlFactory.ShowMessageDialog(StringTable.onr(), title, StringTable.CachedText54());
                });
            });
        }

        /// <summary>
        /// Runs the question checker over every card of both test sets and every lecture of the
        /// material, adding the message counts per key into issueCounts.
        /// </summary>
        private void CollectIssues(Content.InspectionChecklist checklist, Dictionary<string, int> issueCounts)
        {
            var view = EditorView.Current();
            var passedSet = view.GetTestChecklist(true);
            var failedSet = view.GetTestChecklist(false);
            var material = view.GetMaterialChecklist();
            // Checks with no messages are skipped, so a key is present only with a count of at
            // least 1, and callers can treat any entry as a real issue.
            Action<QuestionIssues, string> recordCallback = delegate (QuestionIssues issues, string key)
            {
                if (!issues.HasMessages())
                {
                    return;
                }
                if (!issueCounts.ContainsKey(key))
                {
                    issueCounts[key] = 0;
                }
                // Counts add up across checks that produce the same key; for example, two cards
                // with the same document name in one notebook, with 2 and 1 messages, give that
                // key a count of 3.
                issueCounts[key] += issues.Messages.Count;
            };
            passedSet.ForEachItem(delegate (Notebook notebook)
            {
                // The shared checklist's completion list is replaced for each notebook before its
                // cards are checked, so each card is judged against its own workspace; after the
                // call the checklist keeps the last notebook's list.
                checklist.CompletionChecklist = notebook.Workspace.Checklist();
                notebook.ForEachCard(delegate (QuizQuestion question)
                {
                    var issues = new QuestionIssues(question, checklist);
                    // The key joins a set-specific prefix, the notebook name, a separator and the
                    // question's document name, so the two test sets never share a key.
                    string key = StringTable.ons() + notebook.GetName() + StringTable.mld() + question.GetDocument().Name();
                    recordCallback(issues, key);
                });
            });
            failedSet.ForEachItem(delegate (Notebook notebook)
            {
                checklist.CompletionChecklist = notebook.Workspace.Checklist();
                notebook.ForEachCard(delegate (QuizQuestion question)
                {
                    var issues = new QuestionIssues(question, checklist);
                    string key = StringTable.ont() + notebook.GetName() + StringTable.mld() + question.GetDocument().Name();
                    recordCallback(issues, key);
                });
            });
            material.ForEachTopic(delegate (CourseTopic module)
            {
                module.ForEachLecture(delegate (LectureItem lecture)
                {
                    // Lectures are checked against the first test set, except test lectures whose
                    // test is not objective, which are checked against the second.
                    ContentFolder folder = passedSet;
                    if (lecture.IsTest() && !lecture.GetTest().IsObjective)
                    {
                        folder = failedSet;
                    }
                    var issues = new QuestionIssues(lecture, folder);
                    // The key uses only the topic name, so all lectures in a topic add up under
                    // one entry; for example, messages of 2 and 1 in two lectures of one topic
                    // give that topic a count of 3.
                    string key = StringTable.onu() + module.Name;
                    recordCallback(issues, key);
                });
            });
        }

        private void BuildSettingsMenu()
        {
            var menu = CreateMenuItem(StringTable.noi(), Resources.settings);
            menu.DropDownItems.Add(CreateMenuItem(StringTable.nof(), Resources.project1, () => ShowSettings()));
            menu.DropDownItems.Add(CreateMenuItem(StringTable.noj(), Resources.data_backup, () => ShowBackup()));
            this.menuStrip.Items.Add(menu);
        }

        private void BuildAccountMenu()
        {
            var menu = CreateMenuItem(StringTable.nok(), Resources.account);
            this.LoginItem = CreateMenuItem(StringTable.mti(), Resources.add, () => ShowAccountSettings());
            this.LogoutItem = CreateMenuItem(StringTable.nol(), Resources.add, () => ShowLogout());
            // Logout starts hidden; RefreshAccountState decides the visibility of both items after
            // any account action.
            this.LogoutItem.Visible = false;
            menu.DropDownItems.Add(this.LoginItem);
            menu.DropDownItems.Add(this.LogoutItem);
            menu.DropDownItems.Add(CreateMenuItem(StringTable.mtl(), Resources.add, () => ShowSignUp()));
            menu.DropDownItems.Add(CreateMenuItem(StringTable.mtr(), Resources.password_reset, () => ShowPasswordReset()));
            this.menuStrip.Items.Add(menu);
        }

        /// <summary>
        /// Passed to every AccountActions as its callback; exactly one of login and logout is
        /// visible depending on AppSettings.HasAllFields, and the toolbar profile button text is
        /// refreshed too.
        /// </summary>
        private void RefreshAccountState()
        {
            this.LogoutItem.Visible = AppSettings.HasAllFields();
            this.LoginItem.Visible = !AppSettings.HasAllFields();
            MainToolbar.GetInstance().ProfileButton.SetText(AppSettings.GetTruncatedCountry());
        }

        /// <summary>
        /// Each account command builds a new AccountActions bound to the main form and this refresh
        /// callback, then calls a single method on it.
        /// </summary>
        public void ShowLogin()
        {
            var actions = new AccountActions(ContentEditor.MainForm.GetInstance(), () => RefreshAccountState());
            actions.ShowProfile();
        }

        public void ShowSignUp()
        {
            var actions = new AccountActions(ContentEditor.MainForm.GetInstance(), () => RefreshAccountState());
            actions.ShowCreditForm();
        }

        public void ShowAccountSettings()
        {
            var actions = new AccountActions(ContentEditor.MainForm.GetInstance(), () => RefreshAccountState());
            actions.ShowLinkForm();
        }

        public void ShowLogout()
        {
            var actions = new AccountActions(ContentEditor.MainForm.GetInstance(), () => RefreshAccountState());
            actions.ClearAndNotify();
        }

        public void ShowPasswordReset()
        {
            var actions = new AccountActions(ContentEditor.MainForm.GetInstance(), () => RefreshAccountState());
            // The value of AppSettings.currency is passed to the password form.
            actions.ShowPasswordForm(AppSettings.currency);
        }

        public void BuildLicenseMenu()
        {
            var menu = CreateMenuItem(StringTable.nom(), Resources.license);
            menu.DropDownItems.Add(CreateMenuItem(StringTable.non(), Resources.buy, () => ShowBuy()));
            menu.DropDownItems.Add(CreateMenuItem(StringTable.noo(), Resources.transfer, () => ShowTransfer()));
            menu.DropDownItems.Add(CreateMenuItem(StringTable.nop(), Resources.history, () => ShowHistory()));
            this.menuStrip.Items.Add(menu);
        }

        public void BuildTutorialMenu()
        {
            var menu = CreateMenuItem(StringTable.noq(), Resources.tutorial);
            // The tutorial list is read from an embedded JSON resource as a list of string
            // dictionaries; an entry missing either looked-up key makes the indexer throw
            // KeyNotFoundException while the menu is built.
            var tutorials = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(Resources.tutorials);
            foreach (var tutorial in tutorials)
            {
                string title = tutorial[StringTable.lwq()];
                string link = tutorial[StringTable.lyb()];
                // link is declared inside the loop, so each item's click passes its own entry's
                // link string to Process.Start.
                menu.DropDownItems.Add(CreateMenuItem(title, null, () => System.Diagnostics.Process.Start(link)));
            }
            this.menuStrip.Items.Add(menu);
        }

        public void BuildTemplateMenu()
        {
            var menu = CreateMenuItem(StringTable.mwn(), Resources.template);
            menu.DropDownItems.Add(CreateMenuItem(StringTable.nor(), Resources.doc_file, () => TemplateSaver.SaveWordTemplate()));
            menu.DropDownItems.Add(CreateMenuItem(StringTable.nos(), Resources.xls_file, () => TemplateSaver.SaveExcelTemplate()));
            this.menuStrip.Items.Add(menu);
        }

        /// <summary>
        /// Each license command builds a new controller for the main form with a null second
        /// argument and opens one dialog.
        /// </summary>
        public void ShowHistory()
        {
            var controller = new LicenseController(ContentEditor.MainForm.GetInstance(), null);
            controller.ShowLicenseList();
        }

        public void ShowBuy()
        {
            var controller = new LicenseController(ContentEditor.MainForm.GetInstance(), null);
            controller.ShowBuyDialog();
        }

        public void ShowTransfer()
        {
            var controller = new LicenseController(ContentEditor.MainForm.GetInstance(), null);
            controller.ShowTransferDialog();
        }

        public void ShowSettings()
        {
            var dialog = new ExamSettingsDialog();
            dialog.ShowExamSettings();
        }

        public void ShowBackup()
        {
            var dialog = new ExportSettingsDialog();
            dialog.ShowExportSettings();
        }

        /// <summary>
        /// Returns the most recently constructed menu, or null before any has been built.
        /// </summary>
        public static MainMenu GetInstance()
        {
            return MainMenu.instance;
        }

        private void BuildToolsMenu()
        {
            var menu = CreateMenuItem(StringTable.nou(), Resources.tools);
            menu.DropDownItems.Add(CreateMenuItem(StringTable.nov(), Resources.file, () => DialogHelpers.OpenFileAndImport()));
            menu.DropDownItems.Add(CreateMenuItem(StringTable.now(), Resources.file, () => DialogHelpers.ExportFolderDialog()));
            this.menuStrip.Items.Add(menu);
        }
    }
}
