/*
 * Collects readable problems found in a quiz question or a lecture item. Each constructor runs its
 * checks in turn and appends one localized message per problem to Messages, so an empty list means
 * nothing was found. The question checks read an InspectionChecklist and its CompletionChecklist.
 * The lecture checks read the owning course's checklist and look up the test's subject and season
 * in the given ContentFolder. QuestionGroup separately records where consecutive questions switch
 * to a different correct option, and orders groups by those breaks.
 */
using System;
using System.Collections.Generic;
using Content;
using Localization;

namespace Dialogs {
    
    
    class QuestionIssues {
        public List<string> Messages {
            get { return messages; }
            set { messages = value; } }
        public bool HasMessages() {
            return Messages.Count > 0; }
        
        
        private List<string> messages = new List<string>();

        public QuestionIssues() { }
        

        /// <summary>
        /// The checks are independent and run in a fixed order, so one question can yield several
        /// messages, and they appear in that order.
        /// </summary>
        public QuestionIssues(QuizQuestion cont, Content.InspectionChecklist checker) {
            bool isOption = cont.IsMultipleChoice();
            if (string.IsNullOrEmpty(cont.Question))
                Messages.Add(StringTable.mio());
            var relatedMV = cont.GetMissingMediaFiles(false);
            if (relatedMV.Count > 0) {
                Messages.Add(StringTable.mip() + string.Join(StringTable.CachedText367(), relatedMV)); }
            if (cont.IsSecondaryMarkup() && cont.FindPreviousGroupHeader() == null)
                Messages.Add(StringTable.miq());
            var qText = cont.RenderPlainText(StringTable.CachedText148());
            // The image warning needs three things: the switch turned on, a match for
            // ImageReferencePattern in the rendered text, and no match for
            // MissingImageExemptPattern.
            if (checker.CheckMissingImage && QuizKeys.ImageReferencePattern.IsMatch(qText) && !QuizKeys.MissingImageExemptPattern.IsMatch(qText))
                Messages.Add(StringTable.mir());
            if (string.IsNullOrEmpty(cont.Mark))
                Messages.Add(StringTable.mis());
            if (isOption) {
                // check the empty option
                int index = 0;
                foreach (var option in cont.Options) {
                    // index is incremented before it is used, so the messages show the 1-based
                    // position of the current option.
                    index++;
                    if (string.IsNullOrEmpty(option)) {
                        Messages.Add(string.Format(StringTable.mit(), index));
                        // An empty option is reported once and then skipped, so it takes no part
                        // in the repeated-option check.
                        continue; }
                    if (checker.CheckRepeatedOptions) {
                        // check repeated option
                        string cOpt = option.Trim();
                        // Starting j at index scans only the later options, because index is
                        // already one past the current 0-based position. The comparison is exact
                        // and case-sensitive after trimming: "A", "B", "A" give one message for
                        // positions 1 and 3, and three equal options give the pairs 1-2, 1-3 and
                        // 2-3.
                        for (int j = index; j < cont.Options.Count; j++) {
                            string tOpt = (cont.Options[j] ?? string.Empty).Trim();
                            // A null later option is treated as an empty one.
                            if (tOpt.Length == 0) continue; // ignore the empty options
                            if (cOpt.Equals(tOpt)) {
                                Messages.Add(string.Format(StringTable.miu(), index, j + 1)); } } } }
                // With OptionPerQuestion set to 4 and a question holding 3 options, the message
                // carries the number 4 and the hint chosen for counts above 1.
                if (checker.CheckOption() && checker.CompletionChecklist.OptionPerQuestion != cont.Options.Count) {
                    string optHint = checker.CompletionChecklist.OptionPerQuestion > 1 ? StringTable.CachedText101() : StringTable.CachedText54();
                    Messages.Add(string.Format(StringTable.miv(), checker.CompletionChecklist.OptionPerQuestion, optHint)); }
                if (!cont.IsAnswerValid()) // check the missing ans option
                    Messages.Add(StringTable.miw()); } else {
                // A non-choice question's ResponseType is matched against two strings with
                // case-sensitive Equals, and each of the two types requires its own field to be
                // filled.
                if (cont.ResponseType.Equals(StringTable.mix()) && string.IsNullOrEmpty(cont.Answer)) {
                    Messages.Add(StringTable.miy()); }
                if (cont.ResponseType.Equals(StringTable.miz()) && string.IsNullOrEmpty(cont.Explanation)) {
                    Messages.Add(StringTable.mja()); } }
            // A required length of 0 turns this check off. Whitespace-only text gets the empty
            // message; otherwise trimmed text shorter than required reports both lengths, for
            // example 12 and 20.
            if (checker.CompletionChecklist.ExplanationLength > 0) {
                // check the empty explanation
                if (string.IsNullOrWhiteSpace(cont.Explanation)) {
                    Messages.Add(StringTable.mjb()); 
                } else if(cont.Explanation.Trim().Length < checker.CompletionChecklist.ExplanationLength) {
                    Messages.Add(string.Format(StringTable.mjc(), cont.Explanation.Trim().Length, checker.CompletionChecklist.ExplanationLength));
                }
            
            }
            if (checker.CompletionChecklist.CheckTopic && string.IsNullOrEmpty(cont.Topic))
                Messages.Add(StringTable.mjd());
            // A Level of 0 counts as unset.
            if (checker.CompletionChecklist.CheckLevel && cont.Level == 0)
                Messages.Add(StringTable.mje());
            if (checker.CompletionChecklist.Mark > 0) {
                // The comparison is on text: the question's Mark must equal the ToString output of
                // the checklist Mark exactly, so extra spaces or a different number format count
                // as a mismatch.
                if (!checker.CompletionChecklist.Mark.ToString().Equals(cont.Mark)) {
                    Messages.Add(string.Format(StringTable.mjf(), checker.CompletionChecklist.Mark)); } } }

        public QuestionIssues(LectureItem content, Expressions.ContentFolder appProj) {
            // Every requirement below comes from the checklist of the course that owns this item's
            // section.
            Content.MaterialCompletionChecklist checker = content.GetSection().Course.Checklist;
            
            if(content.IsMissingFile())
                Messages.Add(StringTable.mjg());


            if (content.IsTest()) {
                // check whether test has declare
                Content.LectureTestAttribute test = content.GetTest();
                // subject exist
                if(!appProj.ContainsItemNamed(test.Subject, System.StringComparison.Ordinal)){
                    Messages.Add(StringTable.mjh());   
                }else{
                    Expressions.Notebook subj = appProj.FindItem(test.Subject);
                    // season exist
                    if(!subj.HasCategoryNamed(test.Season, System.StringComparison.Ordinal)){
                        Messages.Add(StringTable.mji());  
                    }else{
                        // question number
                        QuestionSet sn = subj.FindCategory(test.Season);
                        // A fixed count must not exceed the number of questions in the season, and
                        // it must equal the checklist count when one is set. With ALL, only the
                        // season's size is checked against the checklist count: a required 20 and
                        // a season of 15 give a message.
                        if (!test.IsQuestionNumberAll()) {
                            int qn = Convert.ToInt32(test.QuestionNumber);
                            if(qn>sn.QuestionCount()){
                                Messages.Add(StringTable.mjj());  
                            }
                            if (checker.QuestionNumber > 0) {
                                if (qn != checker.QuestionNumber) {
                                    Messages.Add(string.Format(StringTable.mjk(), checker.QuestionNumber));
                                }
                                // no checking if equal the question number                               
                            }
                        } else // ALL option
                        if(checker.QuestionNumber > 0) { 
                            if(sn.QuestionCount()<checker.QuestionNumber){
                                Messages.Add(string.Format(StringTable.mjl(), checker.QuestionNumber));
                            }
                        }
                    }
                }


                // checking
                if (checker.ObtainableMark > 0) {
                    if (test.ObtainableMark != checker.ObtainableMark) {
                        Messages.Add(string.Format(StringTable.mjm(), checker.ObtainableMark));
                    }
                }
                if (checker.PassMark > 0) {
                    if (test.PassMark != checker.PassMark) {
                        Messages.Add(string.Format(StringTable.mjn(), checker.PassMark));
                    }
                }
                // EnableTutor and AllowTestRetake each take three values: 1 requires the feature
                // to be on, 2 requires it to be off, and any other value skips the check.
                if (checker.EnableTutor == 1) {
                    if (!test.EnableChatBot) {
                        Messages.Add(StringTable.mjo());
                    }
                } else if (checker.EnableTutor == 2) {
                    if (test.EnableChatBot) {
                        Messages.Add(StringTable.mjp());
                    }
                }
                if (checker.AllowTestRetake == 1) {
                    if (!test.Retake) {
                        Messages.Add(StringTable.mjq());
                    }
                } else if (checker.AllowTestRetake == 2) {
                    if (test.Retake) {
                        Messages.Add(StringTable.mjr());
                    }
                }
                if (checker.TestDuration > 0) {
                    if (test.Duration != checker.TestDuration) {
                        // The required duration is shown through TimeConverter.ToCountDownHMS
                        // rather than as a raw number.
                        Messages.Add(StringTable.mjs() + TimeConverter.ToCountDownHMS(checker.TestDuration) + StringTable.CachedText128());
                    }
                }
                if (!string.IsNullOrEmpty(checker.TestMode)) {
                    if (!test.Mode.Equals(checker.TestMode)) {
                        Messages.Add(StringTable.mjt() + checker.TestMode + StringTable.CachedText128());
                    }
                }
            }
            if(content.IsFlashcard() && content.IsAnswerBlank()){
                Messages.Add(StringTable.mju());
            }

            // description
            if(checker.CheckDescription && string.IsNullOrEmpty(content.GetDescription().Trim())){
                Messages.Add(StringTable.mjv());
            }

            // tags
            if (checker.CheckTags && string.IsNullOrEmpty(content.GetTags().Trim())){
                Messages.Add(StringTable.mjw());
            }

            // vt role
            if (checker.CheckVirtualTutorRole && string.IsNullOrEmpty(content.GetVirtualTutorRole().Trim())){
                Messages.Add(StringTable.mjx());
            }
        }
    }
    /// <summary>
    /// Questions is the list passed in, not a copy, so RecomputeBreaks must be called again
    /// whenever that list changes.
    /// </summary>
    internal class QuestionGroup : IComparable<QuestionGroup> {
        public List<QuizQuestion> Questions {
            get { return questions; } }

        public List<int> GroupBreaks {
            get { return breaks; } }

        private List<QuizQuestion> questions = new List<QuizQuestion>();
        private List<int> breaks = new List<int>();
        public QuestionGroup() { }
        public QuestionGroup(List<QuizQuestion> list) {
            questions = list;
            RecomputeBreaks(); }
        /// <summary>
        /// Each question's correct option is normalized by a StringTable replacement and
        /// lowercasing, then compared with the one before it; the index i is recorded wherever they
        /// differ. When any break exists, 0 is put in front so that every run has a start index:
        /// correct options A, A, B, B, C give 0, 2, 4. Fewer than two questions, or all-equal
        /// options, give no breaks.
        /// </summary>
        public void RecomputeBreaks() {
            breaks.Clear();
            if (questions.Count < 2) return;
            QuizQuestion fir = questions[0];
            for (int i = 1; i < questions.Count; i++) {
                QuizQuestion cur = questions[i];
                string fiText = fir.GetCorrectOption().Replace(StringTable.CachedText71(), StringTable.CachedText54()).ToLower();
                string texText = cur.GetCorrectOption().Replace(StringTable.CachedText71(), StringTable.CachedText54()).ToLower();
                if (!fiText.Equals(texText)) breaks.Add(i);
                fir = cur; }
            if (breaks.Count > 0) breaks.Insert(0, 0); }
        public bool HasBreaks() { return breaks.Count > 0; }
        /// <summary>
        /// Groups without breaks sort before groups with them; among groups of the same kind, fewer
        /// break indices sort first, so [0, 2] comes before [0, 2, 4].
        /// </summary>
        public int CompareTo(QuestionGroup other) {
            if (this.HasBreaks() == other.HasBreaks()) return this.breaks.Count.CompareTo(other.GroupBreaks.Count);
            if (this.HasBreaks()) return 1;
            return -1; } }
    class PlaceholderHelper {
        public void Reset() {
        }
    }
}
