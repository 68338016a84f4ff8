/*
 * Groups quiz questions whose word lists overlap and shows the groups for review. The constructor
 * splits each question's text into words once and keeps only questions with three or more words.
 * FindClusters groups those questions by SimilarityMeasure.Similarity against a threshold, sorts
 * the groups and records which group numbers have breaks. ShowClusterDialog asks for the threshold
 * and passes it to ShowClustersAsync, which runs FindClusters on a worker thread and then shows
 * one group at a time as HTML. The similars and hightlights lists are shared state that every
 * FindClusters call rebuilds, and BuildClusterReport turns a group list into nested dictionaries.
 */
using App.Search;
using Editor;
using Localization;
using NiceViews;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Dialogs
{
    /// <summary>
    /// 試題重複性審查器
    /// 利用中/英文斷詞後，比較是否大量重複
    /// </summary>
    class CardClusterer
    {
        List<QuizQuestion> questions;

        /// <summary>
        /// Word list for each question, built once by the constructor; its keys are the only
        /// questions FindClusters considers.
        /// </summary>
        Dictionary<QuizQuestion, List<string>> list2Q = new Dictionary<QuizQuestion, List<string>>();
        /// <summary>
        /// Result of the last FindClusters call, which ShowClustersAsync reads to build the group
        /// labels and pages.
        /// </summary>
        List<QuestionGroup> similars = new List<QuestionGroup>();
        /// <summary>
        /// 1-based numbers of the groups in similars for which HasBreaks is true, matching the i +
        /// 1 group labels shown in the picker.
        /// </summary>
        List<int> hightlights = new List<int>();

        public CardClusterer(List<QuizQuestion> questionList)
        {
            questions = questionList;
            list2Q.Clear();
            foreach (QuizQuestion question in questionList)
            {
                List<string> words = SimilarityMeasure.SplitWords(question.Question);
                // Questions with fewer than three words are left out, so they never appear in any
                // group; a two-word question, for example, is skipped entirely.
                if (words.Count >= 3)
                list2Q[question] = words;
            }
        }

        public void ShowClusterDialog()
        {
            ModalDialog window = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.SMALL);
            List<string> values = new List<string>() { "0.1", "0.2", "0.3", "0.4", "0.5", "0.6", "0.7" };
            ComboBox thresholdBox = window.AddComboField(StringTable.nbi(), values, 1f, "0.3", false, StringTable.CachedText54()).GetComboBox();
            window.SetTitle(StringTable.nbj());
            window.SetCancelText(StringTable.CachedText207());
            window.SetResizable(false);
            window.AddButton(StringTable.mrk(), null, delegate
            {
                // Parsed with the invariant culture so that the dot in values such as 0.3 reads as
                // a decimal point under any system locale.
                double threshold = Convert.ToDouble(thresholdBox.Text, CultureInfo.InvariantCulture);
                window.CloseDialog();
                // The returned task is not awaited, so the click handler returns at once and the
                // results dialog appears when clustering finishes.
                ShowClustersAsync(threshold);
            }, StringTable.CachedText54(), StringTable.CachedText54());
            window.Show();
        }
        /// <summary>
        /// 取得重複耦合
        /// </summary>
        /// <param name="threshold">字詞耦合參考值(0~1)</param>
        public async Task ShowClustersAsync(double threshold)
        {
            string statusId = StatusPanel.GetInstance().AddItem(StringTable.oih(), ContentEditor.Properties.Resources.find, Lib.ItemAlignment.Center, null);

            // Clustering runs on a thread-pool thread so the UI stays responsive; the await
            // resumes on the calling context before the status item is removed and the controls
            // are built.
            await Task.Run(delegate
            {
                FindClusters(threshold);
            });

            StatusPanel.GetInstance().RemoveItem(statusId);

            // With no groups, a message is shown and no dialog is built, which also keeps
            // groupLabels[0] below from indexing an empty list.
            if (similars.Count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.oii(), StringTable.nbj(), StringTable.CachedText54());
                return;
            }

            List<string> groupLabels = new List<string>();
            for (int i = 0; i < similars.Count; i++)
            {
                groupLabels.Add(string.Format(StringTable.oij(), i + 1));
            }

            ModalDialog resultWindow = ControlFactory.CreateModal(ModalSize.LARGE, ModalSize.LARGE);

            if (hightlights.Count > 0)
            {
                int count = hightlights.Count;
                string text = string.Format(StringTable.oik(), count);
                // A single highlighted group uses its own text rather than the counted format.
                if (count == 1)
                    text = StringTable.oil();

                resultWindow.AddLabel(text, false, ContentAlignment.TopLeft, 0f, 1f, false, StringTable.CachedText54(), default(Color?)).BackColor = ThemeColors.TabColor;
            }
            RoundButton btn_prev = ControlFactory.CreateRoundButton(StringTable.CachedText360(), 120, 40, 0, 0, null, null);
            RoundButton btn_next = ControlFactory.CreateRoundButton(StringTable.CachedText361(), 120, 40, 0, 0, null, null);
            resultWindow.AddControl(btn_prev, 0.2f, false, StringTable.CachedText54());
            ComboBox groupPicker = resultWindow.AddComboField(StringTable.oim(), groupLabels, 0.6f, groupLabels[0], false, StringTable.CachedText54()).GetComboBox();
            resultWindow.AddControl(btn_next, 0.2f, false, StringTable.CachedText54());
            btn_prev.Click += delegate
            {
                // Clamped to 0, so Previous on the first group leaves the selection where it is;
                // Next is clamped to the last index in the same way.
                groupPicker.SelectedIndex = Math.Max(groupPicker.SelectedIndex - 1, 0);
            };
            btn_next.Click += delegate
            {
                groupPicker.SelectedIndex = Math.Min(groupPicker.SelectedIndex + 1, groupPicker.Items.Count - 1);
            };

            WebBrowser browser = ControlFactory.CreateWebBrowser(0, 0, 100, 50);
            browser.ScrollBarsEnabled = true;
            resultWindow.AddControl(browser, 1f, 0.7f, false, StringTable.CachedText54());

            resultWindow.SetTitle(StringTable.nbj());
            resultWindow.SetCancelText(StringTable.ltr());


            // Renders the selected group into the browser; it runs once for the first group and
            // again whenever the picker's selection changes, including changes made by the
            // Previous and Next buttons.
            var action = new Action(delegate
            {
                string t = StringTable.ohk();
                string css = StringTable.ohl() + t + StringTable.ohm() + t + StringTable.oho() + t + StringTable.ohp() + t + StringTable.oic() + t + StringTable.oid() + t + StringTable.oie();
                // The picker holds one item for each entry of similars, so SelectedIndex maps
                // straight to a group.
                QuestionGroup similar = similars[groupPicker.SelectedIndex];
                int i = 0;
                foreach (QuizQuestion similarQ in similar.Questions)
                {
                    i++;
                    string answer = similarQ.GetCorrectOption();
                    string options = StringTable.CachedText54();
                    if (similarQ.IsMultipleChoice())
                    {
                        for (int j = 0; j < similarQ.Options.Count; j++)
                        {
                            // Option letters come from code point 65 + j, giving A for the first
                            // option, B for the second and so on.
                            options += StringTable.oif() + char.ConvertFromUtf32(j + 65) + StringTable.odj() + similarQ.Options[j] + StringTable.nea();
                        }
                    }

                    // Each question adds one row with its running 1-based number, document name,
                    // path or number, question text, correct option and option list; t is passed
                    // again before each of these values for the format string's placeholders.
                    css += string.Format(StringTable.oig(), t, i, t, similarQ.GetDocument().Name(), t, similarQ.GetPathOrNumber(), t, similarQ.Question, t, answer, t, options);
                }

                css = StringTable.oht() + css + StringTable.lvu();

                var html = QuestionFormatter.WrapWithClass(css, StringTable.CachedText54());

                browser.DocumentText = html;
            });

            groupPicker.SelectedIndexChanged += delegate
            {
                action.Invoke();
            };

            action.Invoke();

            resultWindow.Show(Form.ActiveForm);
        }



        /// <summary>
        /// 取得重複耦合
        /// </summary>
        /// <param name="threshold">字詞耦合參考值(0~1)</param>
        public List<QuestionGroup> FindClusters(double threshold)
        {
            // Greedy grouping. The first remaining question is the seed, and every later question
            // scoring at least threshold against the seed joins it and leaves the pool. Each
            // question lands in at most one group, members are compared only to the seed and not
            // to each other, and only groups of two or more are kept.
            similars.Clear();
            // Only questions the constructor accepted are pooled; the loop stops once fewer than
            // two remain, since a lone question cannot form a group.
            List<QuizQuestion> pool = list2Q.Keys.ToList();
            while (pool.Count > 1)
            {
                QuizQuestion seed = pool[0];
                pool.RemoveAt(0);
                List<QuizQuestion> members = new List<QuizQuestion>();
                // Walking the pool backwards lets RemoveAt(i) drop a match without shifting the
                // indices still to be visited.
                for (int i = pool.Count - 1; i >= 0; i--)
                {
                    QuizQuestion candidate = pool[i];
                    //兩者耦合度超過參考值
                    if (SimilarityMeasure.Similarity(list2Q[seed], list2Q[candidate]) >= threshold)
                    {
                        if (members.Count == 0)
                        {
                            members.Add(candidate);
                        }
                        else
                        {
                            // Because the scan runs from the end, inserting later matches at the
                            // front keeps members in pool order: with pool [A, B, C] and matches A
                            // and C, C is added first and A is then inserted before it, giving [A,
                            // C].
                            members.Insert(0, candidate);
                        }
                        pool.RemoveAt(i);
                    }
                }
                if (members.Count > 0)
                {
                    // The seed goes first, so every group starts with the question the others were
                    // compared to.
                    members.Insert(0, seed);
                    similars.Add(new QuestionGroup(members));
                }
            }

            similars.Sort(delegate (QuestionGroup first, QuestionGroup second)
            {
                // Negating CompareTo reverses QuestionGroup's own ordering.
                return -first.CompareTo(second);
            });

            // Recomputed after sorting so that the numbers refer to the final group positions.
            hightlights.Clear();
            int groupNumber = 0;
            foreach (QuestionGroup group in similars)
            {
                groupNumber++;
                if (group.HasBreaks())
                    hightlights.Add(groupNumber);
            }
            return similars;
        }

        /// <summary>
        /// Builds one dictionary for each group with more than one question, keyed by each
        /// question's full path. Each entry holds the rendered plain text and, for multiple-choice
        /// questions only, the options and correct option. When two questions share a full path,
        /// only the later entry is kept.
        /// </summary>
        public static List<Dictionary<string, object>> BuildClusterReport(List<QuestionGroup> similars)
        {

            List<Dictionary<string, object>> report = new List<Dictionary<string, object>>();
            foreach (QuestionGroup similar in similars)
            {
                if (similar.Questions.Count > 1)
                {
                    Dictionary<string, object> cluster = new Dictionary<string, object>();
                    foreach (QuizQuestion question in similar.Questions)
                    {
                        Dictionary<string, object> entry = new Dictionary<string, object>();
                        entry[StringTable.mne()] = question.RenderPlainText(StringTable.CachedText148());
                        string answer = question.GetCorrectOption();

                        if (question.IsMultipleChoice())
                        {
                            entry[StringTable.mnf()] = question.Options;
                            entry[StringTable.nbk()] = answer;
                        }
                        cluster[question.GetFullPath()] = entry;
                    }
                    report.Add(cluster);
                }
            }
            return report;
        }
    }
}
