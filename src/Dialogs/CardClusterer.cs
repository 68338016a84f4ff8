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

        Dictionary<QuizQuestion, List<string>> list2Q = new Dictionary<QuizQuestion, List<string>>();
        List<QuestionGroup> similars = new List<QuestionGroup>();
        List<int> hightlights = new List<int>();

        /// <summary>
        /// Only questions that split into at least three words are stored, so shorter questions
        /// never appear in any group.
        /// </summary>
        public CardClusterer(List<QuizQuestion> questionList)
        {
            questions = questionList;
            list2Q.Clear();
            foreach (QuizQuestion Q in questionList)
            {
                List<string> Qs = SimilarityMeasure.SplitWords(Q.Question);
                if (Qs.Count >= 3)
                list2Q[Q] = Qs;
            }
        }

        public void ShowClusterDialog()
        {
            ModalDialog window = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.SMALL);
            List<string> values = new List<string>() { "0.1", "0.2", "0.3", "0.4", "0.5", "0.6", "0.7" };
            ComboBox cb_type = window.AddComboField(StringTable.nbi(), values, 1f, "0.3", false, StringTable.CachedText54()).GetComboBox();
            window.SetTitle(StringTable.nbj());
            window.SetCancelText(StringTable.CachedText207());
            window.SetResizable(false);
            window.AddButton(StringTable.mrk(), null, delegate
            {
                double cr = Convert.ToDouble(cb_type.Text, CultureInfo.InvariantCulture);
                window.CloseDialog();
                // Not awaited. The dialog closes at once, and the results window opens when the
                // search ends.
                ShowClustersAsync(cr);
            }, StringTable.CachedText54(), StringTable.CachedText54());
            window.Show();
        }
        /// <summary>
        /// 取得重複耦合
        /// </summary>
        /// <param name="complex">字詞耦合參考值(0~1)</param>
        public async Task ShowClustersAsync(double complex)
        {
            string laID = StatusPanel.GetInstance().AddItem(StringTable.oih(), ContentEditor.Properties.Resources.find, Lib.ItemAlignment.Center, null);

            // Clustering runs off the UI thread. similars and hightlights are filled there and
            // read only after the await.
            await Task.Run(delegate
            {
                FindClusters(complex);
            });

            StatusPanel.GetInstance().RemoveItem(laID);

            if (similars.Count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.oii(), StringTable.nbj(), StringTable.CachedText54());
                return;
            }

            List<string> indexs = new List<string>();
            for (int i = 0; i < similars.Count; i++)
            {
                indexs.Add(string.Format(StringTable.oij(), i + 1));
            }

            ModalDialog rt = ControlFactory.CreateModal(ModalSize.LARGE, ModalSize.LARGE);

            // hightlights holds 1-based group numbers. A separate text is used when exactly one
            // group is flagged.
            if (hightlights.Count > 0)
            {
                int c = hightlights.Count;
                string txt = string.Format(StringTable.oik(), c);
                if (c == 1)
                    txt = StringTable.oil();

                rt.AddLabel(txt, false, ContentAlignment.TopLeft, 0f, 1f, false, StringTable.CachedText54(), default(Color?)).BackColor = ThemeColors.TabColor;
            }
            RoundButton btn_prev = ControlFactory.CreateRoundButton(StringTable.CachedText360(), 120, 40, 0, 0, null, null);
            RoundButton btn_next = ControlFactory.CreateRoundButton(StringTable.CachedText361(), 120, 40, 0, 0, null, null);
            rt.AddControl(btn_prev, 0.2f, false, StringTable.CachedText54());
            ComboBox cb_type = rt.AddComboField(StringTable.oim(), indexs, 0.6f, indexs[0], false, StringTable.CachedText54()).GetComboBox();
            rt.AddControl(btn_next, 0.2f, false, StringTable.CachedText54());
            btn_prev.Click += delegate
            {
                // Clamped so that stepping never leaves the range 0 to Count-1.
                cb_type.SelectedIndex = Math.Max(cb_type.SelectedIndex - 1, 0);
            };
            btn_next.Click += delegate
            {
                cb_type.SelectedIndex = Math.Min(cb_type.SelectedIndex + 1, cb_type.Items.Count - 1);
            };

            WebBrowser wb = ControlFactory.CreateWebBrowser(0, 0, 100, 50);
            wb.ScrollBarsEnabled = true;
            rt.AddControl(wb, 1f, 0.7f, false, StringTable.CachedText54());

            rt.SetTitle(StringTable.nbj());
            rt.SetCancelText(StringTable.ltr());


            // Rebuilds the HTML for the selected group. It runs once now and again on every
            // selection change.
            var action = new Action(delegate
            {
                string t = StringTable.ohk();
                string css = StringTable.ohl() + t + StringTable.ohm() + t + StringTable.oho() + t + StringTable.ohp() + t + StringTable.oic() + t + StringTable.oid() + t + StringTable.oie();
                QuestionGroup similar = similars[cb_type.SelectedIndex];
                int i = 0;
                foreach (QuizQuestion similarQ in similar.Questions)
                {
                    i++;
                    string a = similarQ.GetCorrectOption();
                    string options = StringTable.CachedText54();
                    if (similarQ.IsMultipleChoice())
                    {
                        for (int j = 0; j < similarQ.Options.Count; j++)
                        {
                            // j + 65 turns option indexes 0, 1, 2 into the letters A, B, C.
                            options += StringTable.oif() + char.ConvertFromUtf32(j + 65) + StringTable.odj() + similarQ.Options[j] + StringTable.nea();
                        }
                    }

                    css += string.Format(StringTable.oig(), t, i, t, similarQ.GetDocument().Name(), t, similarQ.GetPathOrNumber(), t, similarQ.Question, t, a, t, options);
                }

                css = StringTable.oht() + css + StringTable.lvu();

                var html = QuestionFormatter.WrapWithClass(css, StringTable.CachedText54());

                wb.DocumentText = html;
            });

            cb_type.SelectedIndexChanged += delegate
            {
                action.Invoke();
            };

            action.Invoke();

            rt.Show(Form.ActiveForm);
        }



        /// <summary>
        /// 取得重複耦合
        /// </summary>
        /// <param name="complex">字詞耦合參考值(0~1)</param>
        public List<QuestionGroup> FindClusters(double complex)
        {
            // Greedy grouping. The first remaining question is the seed, and every later question
            // scoring at least complex against the seed joins it and leaves the pool. Each
            // question lands in at most one group, members are compared only to the seed and not
            // to each other, and only groups of two or more are kept.
            similars.Clear();
            List<QuizQuestion> qs = list2Q.Keys.ToList();
            while (qs.Count > 1)
            {
                QuizQuestion mainQ = qs[0];
                qs.RemoveAt(0);
                List<QuizQuestion> diffs = new List<QuizQuestion>();
                // Scans backwards so that RemoveAt(i) does not shift indexes not yet visited.
                for (int i = qs.Count - 1; i >= 0; i--)
                {
                    QuizQuestion diff = qs[i];
                    //兩者耦合度超過參考值
                    if (SimilarityMeasure.Similarity(list2Q[mainQ], list2Q[diff]) >= complex)
                    {
                        // Because the scan runs backwards, inserting at the front keeps members in
                        // their original list order. The seed is then put first.
                        if (diffs.Count == 0)
                        {
                            diffs.Add(diff);
                        }
                        else
                        {
                            diffs.Insert(0, diff);
                        }
                        qs.RemoveAt(i);
                    }
                }
                if (diffs.Count > 0)
                {
                    diffs.Insert(0, mainQ);
                    similars.Add(new QuestionGroup(diffs));
                }
            }

            similars.Sort(delegate (QuestionGroup s1, QuestionGroup s2)
            {
                // Negated to sort in descending order.
                return -s1.CompareTo(s2);
            });

            hightlights.Clear();
            // Counted from 1 to match the group labels built as i + 1 in ShowClustersAsync.
            int j1 = 0;
            foreach (QuestionGroup s in similars)
            {
                j1++;
                if (s.HasBreaks())
                    hightlights.Add(j1);
            }
            return similars;
        }

        /// <summary>
        /// Includes only groups with more than one question. Each group maps a question's full path
        /// to its plain text, plus options and answer for multiple choice only. Questions sharing a
        /// path overwrite one another.
        /// </summary>
        public static List<Dictionary<string, object>> BuildClusterReport(List<QuestionGroup> similars)
        {

            List<Dictionary<string, object>> rt = new List<Dictionary<string, object>>();
            foreach (QuestionGroup similar in similars)
            {
                if (similar.Questions.Count > 1)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    foreach (QuizQuestion q in similar.Questions)
                    {
                        Dictionary<string, object> d = new Dictionary<string, object>();
                        d[StringTable.mne()] = q.RenderPlainText(StringTable.CachedText148());
                        string answer = q.GetCorrectOption();

                        if (q.IsMultipleChoice())
                        {
                            d[StringTable.mnf()] = q.Options;
                            d[StringTable.nbk()] = answer;
                        }
                        dic[q.GetFullPath()] = d;
                    }
                    rt.Add(dic);
                }
            }
            return rt;
        }
    }
}
