/*
 * Pairs questions picked by topic with cards from another notebook of the same workspace.
 * ShowTopicPicker collects the distinct topics of the given questions and the other notebooks that
 * carry tags. It then lets the user pick topics, a notebook, one of its tags and whether to
 * shuffle. AssignTopics takes the questions that have any picked topic and gathers the notebook's
 * cards whose Topic equals the picked tag. It pairs them by position through CopyTo before
 * normalizing the workspace's tags.
 */
using ContentEditor;
using App.Search;
using Editor;
using Expressions;
using Localization;
using NiceViews;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Dialogs
{
    class TopicAssigner
    {
        public static void ShowTopicPicker(List<QuizQuestion> questions)
        {
            // An empty list is rejected first, since questions[0] below supplies the workspace.
            if (questions.Count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.nar(), StringTable.nas(), StringTable.CachedText54());
                return;
            }
            List<string> topics = new List<string>();
            foreach (QuizQuestion Q in questions)
            {
                if (Q.HasTopic())
                {
                    topics.Add(Q.Topic);
                }
            }
            // Topics are de-duplicated and sorted for the checklist.
            topics = topics.Distinct().ToList();
            topics.Sort();
            List<string> codes = new List<string>();
            // The first question's notebook name is excluded below, so only other notebooks with
            // at least one tag become choices.
            string defaultCode = questions[0].GetDocument().Workspace.GetName();
            ContentFolder lessons = questions[0].GetDocument().Workspace.Workspace;
            lessons.ForEachItem(delegate (Notebook l)
            {
                if (!l.GetName().Equals(defaultCode) && l.GetTags().Count > 0)
                {
                    codes.Add(l.GetName());
                }
            });
            // Both lists must be non-empty, because codes[0] and that notebook's first tag are
            // used as the combo defaults.
            if (topics.Count == 0 || codes.Count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.nat(), StringTable.nas(), StringTable.CachedText54());
                return;
            }
            ModalDialog window = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);
            window.SetTitle(StringTable.nas());
            window.AddLabel(StringTable.nau(), false, ContentAlignment.TopLeft, 0f, 1f, false, StringTable.CachedText54(), default(Color?));
            CheckedListBox cl = new CheckedListBox
            {
                MultiColumn = false,
                Font = AppFonts.BodyFont,
                Height = 100
            };
            cl.Items.AddRange(topics.ToArray());
            window.AddControl(cl, 1f, false, StringTable.CachedText54());
            ComboBox cb_code = window.AddComboField(StringTable.nav(), codes, 1f, codes[0], false, StringTable.CachedText54()).GetComboBox();
            Notebook lesson = lessons.FindItem(codes[0]);
            ComboBox cb_unit = window.AddComboField(StringTable.naw(), lesson.GetTags(), 1f, lesson.GetTags()[0], false, StringTable.CachedText54()).GetComboBox();
            // Reloads the tag list for the newly picked notebook and selects index 0; every
            // notebook offered was listed only if it had at least one tag.
            cb_code.SelectedIndexChanged += delegate
            {
                cb_unit.Items.Clear();
                cb_unit.Items.AddRange(lessons.FindItem(cb_code.Text).GetTags().ToArray());
                cb_unit.SelectedIndex = 0;
            };
            CheckBox shuffleOption = ControlFactory.CreateCheckBox(StringTable.nax(), 30, 0, 0, false);
            window.AddControl(shuffleOption, 0.5f, false, StringTable.CachedText54());
            window.SetCancelText(StringTable.CachedText207());
            window.SetResizable(false);
            window.AddButton(StringTable.nay(), null, delegate
            {
                // With no topic checked, the click is ignored and the dialog stays open.
                if (cl.CheckedItems.Count == 0)
                {
                    return;
                }
                List<string> selectedTopics = new List<string>();
                foreach (object item in cl.CheckedItems)
                {
                    selectedTopics.Add(item.ToString());
                }
                // The notebook, tag and shuffle choice are read before the dialog closes.
                Notebook l = lessons.FindItem(cb_code.Text);
                string u = cb_unit.Text;
                bool shuffle = shuffleOption.Checked;

                window.CloseDialog();
                AssignTopics(questions, selectedTopics, l, u, shuffle);
            }, StringTable.CachedText54(), StringTable.CachedText54());
            window.ShowDialog();
        }

        private static void AssignTopics(List<QuizQuestion> questions, List<string> vs, Notebook l, string u, bool shuffle = true)
        {
            //Get accord questions
            List<QuizQuestion> Q1 = new List<QuizQuestion>();
            foreach (QuizQuestion Q in questions)
            {
                // A question qualifies when it has any of the checked topics.
                if (Q.HasAnyTopic(vs))
                {
                    Q1.Add(Q);
                }
            }
            if (Q1.Count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.naz(), StringTable.nas(), StringTable.CachedText54());
                return;
            }

            List<QuizQuestion> all = new List<QuizQuestion>();
            // The pool is the chosen notebook's cards whose Topic equals the chosen tag; u is the
            // receiver of Equals, so a null Topic simply fails to match.
            l.ForEachCard(delegate (QuizQuestion Q)
            {
                if (u.Equals(Q.Topic))
                {
                    all.Add(Q);
                }
            });

            // Each qualifying question needs its own card, so having fewer cards than questions
            // aborts with both counts shown.
            if (Q1.Count > all.Count)
            {
                ControlFactory.ShowMessageDialog(string.Format(StringTable.nba(), Q1.Count, all.Count), StringTable.nas(), StringTable.CachedText54());
                return;
            }

            if (shuffle)
            {
                // Optional shuffle of the pool before pairing.
                all = ShuffleClass.ShuffleByFY(all, 0).ToList();
            }

            // Pairs by position and leaves any surplus cards unused: with 3 questions and a pool
            // of 5, CopyTo runs only for pool cards 0 to 2.
            for (int i =0;i<Q1.Count; i++)
            {
                all[i].CopyTo(Q1[i]);
            }

            // Tags of the first question's workspace are normalized after the copies, then the
            // number of paired questions is reported.
            questions[0].GetDocument().Workspace.NormalizeTags();
            ControlFactory.ShowMessageDialog(string.Format(StringTable.nbb(), Q1.Count), StringTable.nas(), StringTable.CachedText54());
        }
    }
}
