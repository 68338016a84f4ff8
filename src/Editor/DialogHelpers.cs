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
    internal class DialogHelpers
    {
        public static void PickProjectNode(Course a, Action<string> e)
        {
            // Builds a name dialog whose validation list is the course's existing names, and only
            // adds the entered name to the course once the user confirms.
            string g = StringTable.mrj();
            string m = StringTable.mal();
            ShowNameInputDialog(g, m, a.GetItemNames(), StringTable.CachedText54(), delegate (string n)
            {
            a.AddNamedItem(n);
                e?.Invoke(n);
            });
        }
        public static void PickColumnSet(Notebook a, Action<string> e)
        {
            string g = StringTable.mse();
            string m = StringTable.mal();
            ShowNameInputDialog(g, m, a.GetCategoryNames(), StringTable.CachedText54(), delegate (string n)
            {
            a.AddCategory(n);
                e?.Invoke(n);
            });
        }
        public static void PickStringList(List<string> a, Action<string> e)
        {
            string g = StringTable.mrf();
            string m = StringTable.mal();
            ShowNameInputDialog(g, m, a, StringTable.CachedText54(), delegate (string n)
            {
                e?.Invoke(n);
            }, doSpace: true);
        }
        public static void RunNodePathTask(QuestionSet a, string e, List<string> g, QuizQuestion m, Action<string> n)
        {
            string x = StringTable.mnj();
            string u = StringTable.mal();
            ShowNameInputDialog(x, u, g, StringTable.CachedText54(), delegate (string p)
            {
                // The stored path is the parent path e joined with the typed name by QuizKeys, not
                // the bare name.
                string z = QuizKeys.JoinWithSeparator(e, p);
                // Without an existing question, a new one is added to the set here, so each
                // confirmation with m null adds exactly one question.
                if (m == null)
                {
                    m = a.AddQuestion();
                }
                m.NodePath = z;
                n?.Invoke(p);
            });
        }
        public static void OpenSourceFileDialog(CourseModule2 a, string e, List<string> g, Action<string> m, string n)
        {
            OpenFileDialog p = new OpenFileDialog();
            p.Title = StringTable.nks();
            p.Filter = n;
            if (p.ShowDialog() == DialogResult.OK)
            {
                RunSourceFileTask(p.FileName, a, e, g, m);
            }
        }
        public static void RunSourceFileTask(string a, CourseModule2 e, string g, List<string> m, Action<string> n)
        {
            string x = StringTable.nkt();
            string u = StringTable.mal();
            ShowNameInputDialog(x, u, m, StringTable.CachedText54(), delegate (string p)
            {
                LectureItem _ = e.AddLecture(p, g, StringTable.mlb());
                string z = StatusPanel.GetInstance().AddItem(StringTable.oko(), Resources.file, Lib.ItemAlignment.Center, null);
                // The file loads on a background task. The second delegate receives its bool
                // result, so any exception from LoadFile becomes false instead of escaping the
                // task.
                TaskRunner.Run<bool>(() =>
                {
                    try
                    {
                    _.LoadFile(a);

                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }, ok =>
                {
                    // The status entry is removed before the outcome is checked, so it disappears
                    // on both success and failure.
                    StatusPanel.GetInstance().RemoveItem(z);

                    if (!ok)
                    {
                        ControlFactory.ShowMessageDialog(StringTable.okp(), StringTable.okq());
                        return;
                    }
                    // The callback runs only after a successful load.
                    n?.Invoke(p);
                });
            }, doSpace: true);
        }
        public static void RunSourceListTask(CourseModule2 a, string e, List<string> g, Action<string> m)
        {
            string n = StringTable.nkt();
            string p = StringTable.mal();
            ShowNameInputDialog(n, p, g, StringTable.CachedText54(), delegate (string x)
            {
                LectureItem _ = a.AddLecture(x, e, StringTable.mlc());
            // A new list-type item starts with one answer already in its answer list.
            _.GetAnswers().Add(StringTable.CachedText54());
                m?.Invoke(x);
            }, doSpace: true);
        }
        public static void ShowTableEditor(ContentFolder a, CourseModule2 e, string g, List<string> m, Action<string> n)
        {
            string p = StringTable.nku();
            string u = StringTable.mal();
            // Without any folder there is nothing to pick a test source from, so this shows a
            // message and opens no dialog.
            if (a.ItemCount() == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.nkv(), u + StringTable.CachedText71() + p);
                return;
            }
            ModalDialog y = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.MEDIUM);
            BindingSource z = ValidationRules.CreateTopicField(p, m.ToArray());
            // Preselects the folder named like the module. It falls back to the first folder, and
            // Items[0] exists because the empty case returned above.
            Notebook w = a.FindItem(e.Name);
            if (w == null)
            {
                w = a.Items[0];
            }
            TextInput n3 = y.AddTextField(StringTable.lrs(), 1f, StringTable.CachedText54(), false, StringTable.CachedText54(), z);
            ComboField i = y.AddComboField(StringTable.nkw(), a.GetItemNames(), 1f, w.GetName(), false, StringTable.CachedText54(), null);
            ComboField j = y.AddComboField(StringTable.nkx(), w.GetCategoryNames(), 1f, StringTable.CachedText54(), false, StringTable.CachedText54(), null);
            // Changing the folder refills the category choices from that folder, so a category
            // always belongs to the selected folder.
            i.GetComboBox().SelectedIndexChanged += delegate (object r, EventArgs s)
            {
            string text = i.GetComboBox().Text;
                j.GetComboBox().Items.Clear();
                j.GetComboBox().Items.AddRange(a.FindItem(text).GetCategoryNames().ToArray());
            };
            y.SetTitle(u + StringTable.CachedText71() + p);
            y.SetCancelText(StringTable.CachedText207());
            y.AddButton(u, null, delegate
            {
            if (!y.ValidateInputs())
                {
                    return;
                }
            string r = n3.GetValue().Trim();
                string s = i.GetValue();
                string text = j.GetValue();
                // A test item is made only when both a folder and a category are chosen; otherwise
                // the dialog stays open.
                if (s.Length != 0 && !(text.Length == 0))
                {
                LectureItem _ = e.AddLecture(r, g, StringTable.mla());
                    _.InitTest(s, text);
                // The test is marked objective exactly when the folder is locked.
                _.GetTest().IsObjective = a.IsLocked();
                    n?.Invoke(r);
                    y.CloseDialog();
                }
            }, StringTable.CachedText54(), StringTable.CachedText54());
            y.ShowDialog();
        }
        public static void RenameEntityWithCallback(IAppGateway a, Action<string> e, Action g = null)
        {
            string m = StringTable.mrj();
            string n = StringTable.nky();
            Course x = a.GetCourse();
            // The current name is removed from the taken-names list so the user can confirm the
            // unchanged name without it counting as a duplicate.
            List<string> list = x.GetItemNames();
            list.Remove(a.GetName());
            ShowNameInputDialog(m, n, list, a.GetName(), delegate (string u)
            {
                // The optional g callback runs before the rename is applied, so it still sees the
                // old name.
                g?.Invoke();
                a.Rename(u);
                e?.Invoke(u);
            });
        }
        public static void RenameNodeInContainer(QuestionSet a, Action<string> e)
        {
            string g = StringTable.mse();
            string m = StringTable.nky();
            Notebook n = a.Workspace;
            List<string> list = n.GetCategoryNames();
            // The category's own name is excluded from the taken names so keeping it is allowed.
            list.Remove(a.Name());
            ShowNameInputDialog(g, m, list, a.Name(), delegate (string p)
            {
                a.Rename(p);
                e?.Invoke(p);
            });
        }
        public static void MoveNodeTask(QuestionSet a, string e, string g, List<string> m, Action<string> n)
        {
            string p = StringTable.mnj();
            string u = StringTable.nky();
            // This removes the old name from the caller's list itself, not from a copy.
            m.Remove(g);
            ShowNameInputDialog(p, u, m, StringTable.CachedText54(), delegate (string x)
            {
                // Questions are found by the old full path and then have that prefix replaced with
                // the new one. Any question under the old node moves with it.
                string z = QuizKeys.JoinWithSeparator(e, g);
                List<QuizQuestion> list = a.FindQuestions(z);
                string z2 = QuizKeys.JoinWithSeparator(e, x);
                foreach (QuizQuestion y in list)
                {
                    y.ReplaceInPath(z, z2);
                }

                n?.Invoke(x);
            });
        }
        public static void MoveSourceItemTask(CourseModule2 a, string e, string g, List<string> m, Action<string> n)
        {
            string p = StringTable.mrf();
            string u = StringTable.nky();
            m.Remove(g);
            ShowNameInputDialog(p, u, m, g, delegate (string x)
            {
                // z is the new full path and z2 the old one; the lectures under the old folder are
                // rewritten to the new folder.
                string z = QuizKeys.JoinWithSeparator(e, x);
                string z2 = QuizKeys.JoinWithSeparator(e, g);
                foreach (LectureItem item in a.FindLectures(z2, StringTable.CachedText54()))
                {
                    item.ReplaceFolder(z2, z);
                }

                n?.Invoke(x);
            }, doSpace: true);
        }
        public static void RenameItemTask(LectureItem a, List<string> e, Action<string> g)
        {
            string m = a.GetName();
            string n = StringTable.nkt();
            string p = StringTable.nky();
            // The item's current name is taken out of the caller's list so re-entering it
            // validates.
            e.Remove(m);
            ShowNameInputDialog(n, p, e, a.GetName(), delegate (string u)
            {
                a.SetName(u);
                g?.Invoke(u);
            }, doSpace: true);
        }
        public static void CopyEntityTask(IAppGateway a, Action<string> e)
        {
            string g = StringTable.mrj();
            string m = StringTable.CachedText184();
            Course p = a.GetCourse();
            List<string> list = p.GetItemNames();
            // The proposed copy name is the current name, a separator and the copy label. The
            // taken-names list still holds the original, so the copy cannot reuse it.
            ShowNameInputDialog(g, m, list, a.GetName() + StringTable.CachedText71() + m, delegate (string u)
            {
                IAppGateway _ = p.AddNamedItem(u);
                a.CopyFrom(_);
                e?.Invoke(u);
            });
        }
        public static void RenameNodeDialog(QuestionSet a, Action<string> e)
        {
            string g = StringTable.mse();
            string m = StringTable.CachedText184();
            Notebook _ = a.Workspace;
            List<string> list = _.GetCategoryNames();
            // The copy goes into a new category in the same workspace, then the questions are
            // copied into it. The source category is left as it is.
            ShowNameInputDialog(g, m, list, a.Name() + StringTable.CachedText71() + m, delegate (string n)
            {
                QuestionSet _2 = _.AddCategory(n);
                a.CopyQuestionsTo(_2);
                e?.Invoke(n);
            });
        }
        public static void ShowCountMessage(string a, int e, BindingSource g, Action<string> m)
        {
            // The suffix becomes CachedText101 only when the count is above one; a count of one or
            // less gets CachedText54.
            string n = ((e > 1) ? StringTable.CachedText101() : StringTable.CachedText54());
            ModalDialog z = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.SMALL);
            z.AddLabel(string.Format(StringTable.nkz(), e, n), multiLine: false, ContentAlignment.TopLeft, 0f);
            TextInput nn = z.AddTextField(a, 1f, StringTable.CachedText54(), false, StringTable.CachedText54(), g);
            z.SetTitle(StringTable.nla() + a + StringTable.nlb() + n);
            z.SetCancelText(StringTable.CachedText207());
            z.AddButton(StringTable.mrk(), null, delegate
            {
            if (!z.ValidateInputs())
                {
                    return;
                }
                // The dialog is closed before the input is read and passed on.
                z.CloseDialog();
            string text = nn.GetValue();
                m?.Invoke(text);
            }, StringTable.CachedText54(), StringTable.CachedText54());
            z.ShowDialog();
        }
        public static void ShowCountMessageAlt(string a, int e, BindingSource g, Action<string> m)
        {
            // Same dialog as ShowCountMessage, but it uses the nlc heading and nld label strings.
            string n = ((e > 1) ? StringTable.CachedText101() : StringTable.CachedText54());
            ModalDialog z = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.SMALL);
            z.AddLabel(string.Format(StringTable.nlc(), e, n), multiLine: false, ContentAlignment.TopLeft, 0f);
            TextInput nn = z.AddTextField(a, 1f, StringTable.CachedText54(), false, StringTable.CachedText54(), g);
            z.SetTitle(StringTable.nla() + a + StringTable.nld() + n);
            z.SetCancelText(StringTable.CachedText207());
            z.AddButton(StringTable.mrk(), null, delegate
            {
            if (!z.ValidateInputs())
                {
                    return;
                }
                z.CloseDialog();
            string text = nn.GetValue();
                m?.Invoke(text);
            }, StringTable.CachedText54(), StringTable.CachedText54());
            z.ShowDialog();
        }
        public static void ShowListCountMessage(string a, int e, List<string> g, BindingSource m, Action<string> n)
        {
            string p = ((e > 1) ? StringTable.CachedText101() : StringTable.CachedText54());
            ModalDialog y = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.SMALL);
            y.AddLabel(string.Format(StringTable.nlc(), e, p), multiLine: false, ContentAlignment.TopLeft, 0f);
            // The first entry is used as the initial choice, so the list g must not be empty.
            ComboField x = y.AddComboField(a, g, 1f, g[0], false, StringTable.CachedText54(), m);
            y.SetTitle(StringTable.nla() + a + StringTable.nld() + p);
            y.SetCancelText(StringTable.CachedText207());
            y.AddButton(StringTable.mrk(), null, delegate
            {
            if (!y.ValidateInputs())
                {
                    return;
                }
                y.CloseDialog();
            string text = x.GetValue();
                n?.Invoke(text);
            }, StringTable.CachedText54(), StringTable.CachedText54());
            y.ShowDialog();
        }
        public static void ShowNumberPrompt(string a, int e, Action<string> g)
        {
            string m = ((e > 1) ? StringTable.CachedText101() : StringTable.CachedText54());
            ModalDialog y = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.SMALL);
            y.AddLabel(string.Format(StringTable.nlc(), e, m), multiLine: false, ContentAlignment.TopLeft, 0f);
            DateTimePicker dateTimePicker = ControlFactory.CreateDatePicker(0, 0, 0);
            y.AddControl(a, dateTimePicker, 1f, StringTable.CachedText54(), false, StringTable.CachedText54(), null);
            y.SetTitle(StringTable.nla() + a + StringTable.nld() + m);
            y.SetCancelText(StringTable.CachedText207());
            y.AddButton(StringTable.mrk(), null, delegate
            {
            if (!y.ValidateInputs())
                {
                    return;
                }
                y.CloseDialog();
            // Only the time of day counts; the date is dropped. For example, 01:02:03 becomes
            // "3723".
            string n2 = ((int)dateTimePicker.Value.TimeOfDay.TotalSeconds).ToString();
                g?.Invoke(n2);
            }, StringTable.CachedText54(), StringTable.CachedText54());
            y.ShowDialog();
        }
        public static void EditListValues(CourseModule a, Action<List<string>> e)
        {
            // The standard labels come first and the module's tags are appended after them.
            // Duplicates between the two are not removed.
            List<string> m = QuizKeys.StandardLabels();
            m.AddRange(a.Tags);
            SelectionDialog rs = new SelectionDialog(StringTable.nle(), m, delegate (List<string> b)
            {
                e?.Invoke(b);
            });
            rs.SetRowSpacing(1f);
            rs.ShowOptionsDialog(ModalSize.LARGE, ModalSize.LARGE);
        }
        private static void ShowNameInputDialog(string a, string e, List<string> g, string m, Action<string> n, bool doSpace = false)
        {
            ModalDialog y = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.SMALL);
            BindingSource z = null;
            // doSpace picks the topic-field validator; otherwise the text validator is used with
            // the taken names.
            if (doSpace)
            {
                z = ValidationRules.CreateTopicField(a, g.ToArray());
            }
            else
            {
                z = ValidationRules.TextWithOptions(a, g.ToArray(), 0);
            }
            TextInput v = y.AddTextField(StringTable.lrs(), 1f, m, false, StringTable.CachedText54(), z);
            y.SetTitle(e + StringTable.CachedText71() + a);
            y.SetCancelText(StringTable.CachedText207());
            y.AddButton(e, null, delegate
            {
            if (!y.ValidateInputs())
                {
                    return;
                }
            // The name is trimmed before validation results are used. The callback runs before the
            // dialog closes, so it can still act while the dialog is showing.
            string obj = v.GetValue().Trim();
                n?.Invoke(obj);
                y.CloseDialog();
            }, StringTable.CachedText54(), StringTable.CachedText54());
            y.ShowDialog();
        }
        public static void OpenFileAndImport()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = StringTable.nks();
            openFileDialog.Filter = StringTable.nlf();
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                import();
            }

            // A local function, so the chosen file name and status entry are captured for the
            // background task and its completion handler.
            void import()
            {
                string path = openFileDialog.FileName;
                string zy = StatusPanel.GetInstance().AddItem(StringTable.nlg(), Resources.file, Lib.ItemAlignment.Center, null);
                // Conversion runs on a background task. Exceptions are turned into a failed
                // OperationResult whose text includes the exception message, so the user always
                // gets a message.
                TaskRunner.Run<App.Search.OperationResult>(() =>
                {
                    try
                    {
                        return LectureFileConverter.ConvertLectureFile(path);
                    }
                    catch (Exception ex)
                    {
                        return new App.Search.OperationResult(success: false, StringTable.okc() + ex.Message);
                    }
                }, (App.Search.OperationResult b) =>
                {
                    // The status entry is cleared before the result is shown, whether or not the
                    // conversion succeeded.
                    StatusPanel.GetInstance().RemoveItem(zy);
                    ControlFactory.ShowMessageDialog(b.Message(), StringTable.nov());
                });
            }
        }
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
                // The dialog lists display keys. Each selected key maps back to its value, which
                // is what the converter receives.
                SelectionDialog rs = new SelectionDialog(StringTable.nlo(), keyValues.Keys.ToList(), delegate (List<string> a)
                {
                    List<string> list = new List<string>();
                    foreach (string item in a)
                    {
                        // Selections come from this dictionary's own keys, so the lookup cannot
                        // miss.
                        list.Add(keyValues[item]);
                    }

            string zy = StatusPanel.GetInstance().AddItem(StringTable.nlg(), Resources.file, Lib.ItemAlignment.Center, null);
                    TaskRunner.Run<App.Search.OperationResult>(() =>
                    {
                        try
                        {
                        // The folder and the mapped list are captured by the task. The status
                        // entry is added only after the user confirms the selection.
                        return LectureFileConverter.ConvertLectureFolder(path, list);
                        }
                        catch (Exception ex)
                        {
                            return new App.Search.OperationResult(success: false, StringTable.okc() + ex.Message);
                        }
                    }, (App.Search.OperationResult b) =>
                    {
                        StatusPanel.GetInstance().RemoveItem(zy);
                        ControlFactory.ShowMessageDialog(b.Message(), StringTable.okd());
                    });
                });
                rs.SetMessageSuffix(StringTable.nlp());
                rs.SetAllowSelectAll(true);
                rs.ShowOptionsDialog(ModalSize.MEDIUM, ModalSize.LARGE);
            }
        }
        public static void SearchItems(List<LectureItem> a)
        {
            // With no lectures there is nothing to search, so a message is shown instead of the
            // dialog.
            if (a.Count == 0)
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
            // The match ignores case. An empty query clears the results instead of listing
            // everything.
            string text = textBox.Text.Trim().ToLower();
                if (string.IsNullOrEmpty(text))
                {
                    webBrowser.DocumentText = StringTable.CachedText54();
                }
                else
                {
                    List<int> list = new List<int>();
                    int num = 0;
                    foreach (LectureItem item in a)
                    {
                        string text2 = item.GetFullPath().ToLower();
                        // The match works both ways: a path inside the query also matches. For
                        // example, path "a/b" matches the query "a/b/c".
                        if (text2.Contains(text) || text.Contains(text2))
                        {
                            // Indices into a are kept so the results keep the list's original
                            // order.
                            list.Add(num);
                        }

                        num++;
                    }

                    if (list.Count == 0)
                    {
                        webBrowser.DocumentText = QuestionFormatter.WrapWithClass(StringTable.oke(), StringTable.CachedText54());
                        return;
                    }

                    string str2 = StringTable.okf();
                    string text3 = StringTable.okg() + str2 + StringTable.okh() + str2 + StringTable.oki();
                    int num2 = 0;
                    foreach (int n in list)
                    {
                        // Results are numbered from 1 in match order, not by their index in a.
                        num2++;
                        string text4 = a[n].GetFullPath();
                        text3 += string.Format(StringTable.okj(), str2, num2, str2, text4);
                    }

                    text3 = StringTable.okk() + text3 + StringTable.okl();
                    webBrowser.DocumentText = text3;
                }
            };
            // Shown without blocking the main form, unlike the other dialogs here.
            modal.Show(MainForm.GetInstance());
        }
        public static void EditTwoTextsDialog(CourseModule2 a, Action e)
        {
            // The return value is discarded.
            a.GetCourse();
            string text = StringTable.nlu();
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
            string text2 = textBox.Text.Trim();
                string text3 = textBox2.Text.Trim();
                // Both fields are required. If either is blank after trimming, confirming does
                // nothing and the dialog stays open.
                if (string.IsNullOrEmpty(text2) || string.IsNullOrEmpty(text3))
                {
                    return;
                }

                List<string> list = new List<string>();
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                try
                {
                    // The first field must be a JSON array of strings and the second a JSON object
                    // of string to string. Each parse failure shows its own notice and keeps the
                    // dialog open.
                    list = JsonConvert.DeserializeObject<List<string>>(text2);
                }
                catch
                {
                    NotificationHelper.ShowNotification(text, StringTable.okm());
                    return;
                }

                try
                {
                    dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(text3);
                }
                catch
                {
                    NotificationHelper.ShowNotification(text, StringTable.okn());
                    return;
                }

                // The dialog closes only after both inputs parse, and before the background work
                // starts.
                modal.CloseDialog();
                Func<App.Search.OperationResult> function = delegate
            {
            // Validation runs inside the task, and subjects are assigned only if the topic list
            // passes.
            App.Search.OperationResult dd = ValidationRules.ValidateTopicList(list);
                    if (!dd.Success())
                    {
                        return dd;
                    }

                    return a.AssignSubjects(list, dictionary);
                };
                TaskRunner.Run(function, delegate (App.Search.OperationResult r)
            {
                    // Failures show their message; the callback runs only on success.
                    if (!r.Success())
                    {
                        ControlFactory.ShowMessageDialog(r.Message(), text);
                        return;
                    }

                    e?.Invoke();
                });
            }, StringTable.CachedText54(), StringTable.CachedText54());
            modal.SetTitle(text);
            modal.ShowDialog();
        }
    }
}
