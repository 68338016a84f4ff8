/*
 * Holds one quiz question with its options, answer, topics, explanation and AI suggestions, and
 * reads most of its context from the owning QuestionSet given to the constructor or SetDocument.
 * Answers and topics are stored as text joined by StringTable.ListSeparator, so the answer and
 * topic methods split, edit and rejoin that text, and option edits renumber the stored answer
 * numbers to match. Whether a question is multiple choice comes from the owner's workspace lock
 * state, and that choice steers validation, completeness checks and AI loading. The markup and
 * render methods use QuizKeys patterns to number grouped questions, where a question with
 * secondary markup takes its number from the nearest earlier question with primary markup. AI
 * methods stage suggested answer, explanation, topic and level in the AI properties, and separate
 * Apply methods copy them into the real fields.
 */
using App.Search;
using Localization;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Dialogs
{
    class QuizQuestion
    {
        /// <summary>
        /// Backing field for AILevel; zero means no AI level, since HasAILevel looks for a value
        /// above zero.
        /// </summary>
        int _AILevel = 0;

        /// <summary>
        /// For multiple choice this holds one or more 1-based option numbers joined by
        /// StringTable.ListSeparator; GetAnswerParts and GetAnswerNumbers split it back.
        /// </summary>
        public string Answer { get; set; } = StringTable.CachedText54();

        /// <summary>
        /// Option texts in display order; answer numbers are positions in this list plus one, so
        /// RemoveOption and MoveOption rewrite Answer whenever the list changes.
        /// </summary>
        public List<string> Options { get; set; } = new List<string>();

        public string Explanation { get; set; } = StringTable.CachedText54();

        /// <summary>
        /// Topics joined by StringTable.ListSeparator; GetTopics, SetTopics and ReplaceTopic split
        /// and rejoin this text.
        /// </summary>
        public string Topic { get; set; } = StringTable.CachedText54();

        /// <summary>
        /// IsComplete compares this text with the checklist mark written as an integer, so it must
        /// hold plain number text to pass that check.
        /// </summary>
        public string Mark { get; set; } = StringTable.DefaultMarkText();

        /// <summary>
        /// For questions that are not multiple choice, IsComplete reads this: the mix value demands
        /// an answer and the miz value demands an explanation.
        /// </summary>
        public string ResponseType { get; set; } = StringTable.CachedText54();

        /// <summary>
        /// Zero means no level; HasLevel and the checklist CheckLevel rule treat only a non-zero
        /// value as set.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// The AI properties hold suggestions staged by ApplyAIResponse, LoadFromAI and
        /// ApplyAITopics; they reach Explanation, Answer, Topic and Level only through
        /// ApplyAIExplanation and ApplyAIValue.
        /// </summary>
        public string AIExplanation { get; set; } = StringTable.CachedText54();

        public string AIAnswer { get; set; } = StringTable.CachedText54();

        public string AITopic { get; set; } = StringTable.CachedText54();

        public int AILevel
        {
            get { return _AILevel; }
            set { _AILevel = value; }
        }

        /// <summary>
        /// Optional path; when empty, GetPathOrNumber falls back to the 1-based position in the
        /// owner's list.
        /// </summary>
        string _NodePath = StringTable.CachedText54();

        string _Question = StringTable.CachedText54();

        public string NodePath { get => _NodePath; set => _NodePath = value; }

        public string Question { get => _Question; set => _Question = value; }

        /// <summary>
        /// Owning set; most members dereference it without a null check, so a question built with
        /// the parameterless constructor needs SetDocument before use. Describe is the one member
        /// that tests it for null.
        /// </summary>
        QuestionSet _OwnerNodes = null;

        public QuizQuestion()
        {
        }

        public QuizQuestion(QuestionSet Nodes)
        {
            _OwnerNodes = Nodes;
        }

        public QuestionSet GetDocument()
        {
            return _OwnerNodes;
        }

        public void SetDocument(QuestionSet Nodes)
        {
            _OwnerNodes = Nodes;
        }

        /// <summary>
        /// Builds the prefix for the question kind, then the workspace name, set name and path or
        /// number, each preceded by StringTable.CachedText261.
        /// </summary>
        public string Describe()
        {
            if (_OwnerNodes == null)
                return StringTable.CachedText54();

            string text = IsMultipleChoice()
                ? StringTable.MultipleChoicePrefix()
                : StringTable.DescriptivePrefix();

            text += StringTable.CachedText261() + _OwnerNodes.Workspace.GetName() + StringTable.CachedText261() + _OwnerNodes.Name() + StringTable.CachedText261() + GetPathOrNumber();

            return text;
        }

        /// <summary>
        /// For multiple choice the whole Answer must parse as one integer from 1 to Options.Count;
        /// an answer with several parts does not parse, gives 0 and is rejected. With four options,
        /// "3" passes and "5" fails. Any non-empty answer passes for other questions.
        /// </summary>
        public bool IsAnswerValid()
        {
            if (string.IsNullOrEmpty(Answer))
                return false;

            if (IsMultipleChoice())
            {
                int cur = GetAnswerNumber();
                if (cur < 1 || cur > Options.Count)
                    return false;
                else
                    return true;
            }
            else
                return true;
        }

        public bool HasTopic()
        {
            return !string.IsNullOrEmpty(Topic);
        }

        public bool HasExplanation()
        {
            return !string.IsNullOrEmpty(Explanation);
        }

        public bool HasLevel()
        {
            return Level > 0;
        }

        /// <summary>
        /// Returns the option text for a single valid answer number, which is 1-based: answer "2"
        /// with options A, B, C gives B. Anything that fails the kind or validity checks gives
        /// StringTable.CachedText54.
        /// </summary>
        public string GetCorrectOption()
        {
            if (!IsMultipleChoice())
                return StringTable.CachedText54();

            if (!IsAnswerValid())
                return StringTable.CachedText54();

            int index = GetAnswerNumbers()[0];
            if (Options.Count < index)
                return StringTable.CachedText54();
            else
                return Options[index - 1];
        }
        public bool HasMultipleAnswers()
        {
            return GetAnswerParts().Length > 1;
        }

        /// <summary>
        /// Empty entries are dropped, so a stray or trailing separator does not produce a blank
        /// answer part.
        /// </summary>
        public string[] GetAnswerParts()
        {
            return Answer.Split(new string[] { StringTable.ListSeparator() }, StringSplitOptions.RemoveEmptyEntries);
        }
        /// <summary>
        /// Parses the whole Answer as one integer and gives 0 on failure, so a multi-part answer
        /// yields 0.
        /// </summary>
        public int GetAnswerNumber()
        {
            if (int.TryParse(Answer, out int result))
                return result;
            else
                return 0;
        }

        /// <summary>
        /// Parts that are not integers become 0, which keeps the array the same length as
        /// GetAnswerParts.
        /// </summary>
        public int[] GetAnswerNumbers()
        {
            string[] strings = GetAnswerParts();

            int[] ints = new int[strings.Length];

            for (int i = 0; i < strings.Length; i++)
                ints[i] = int.TryParse(strings[i], out int value) ? value : 0;

            return ints;
        }

        /// <summary>
        /// With KeepEmpty set, empty entries between separators are returned as empty strings
        /// instead of being dropped.
        /// </summary>
        public string[] GetTopics(bool KeepEmpty = false)
        {
            return Topic.Split(new string[] { StringTable.ListSeparator() }, KeepEmpty ? StringSplitOptions.None : StringSplitOptions.RemoveEmptyEntries);
        }
        /// <summary>
        /// Overwrites Topic with the list joined by the list separator, replacing every topic held
        /// before.
        /// </summary>
        public void SetTopics(List<string> topics)
        {
            Topic = string.Join(StringTable.ListSeparator(), topics);
        }

        int _Order = 0;

        public int GetOrder()
        {
            return _Order;
        }

        public void SetOrder(int order)
        {
            _Order = order;
        }

        /// <summary>
        /// Primary markup is any match of QuizKeys.InstructionHeaderPattern in the question text;
        /// such a question acts as the group header that FindPreviousGroupHeader looks for.
        /// </summary>
        public bool IsPrimaryMarkup()
        {
            bool HasMultipleChoice = false;

            if (QuizKeys.InstructionHeaderPattern.Match(Question).Success)
                HasMultipleChoice = true;

            return HasMultipleChoice;
        }

        /// <summary>
        /// Secondary markup needs a QuizKeys.ReferenceCasePattern match and no primary markup, so a
        /// question is never both kinds.
        /// </summary>
        public bool IsSecondaryMarkup()
        {
            bool HasDescriptiveAns = false;

            if (IsPrimaryMarkup())
                return HasDescriptiveAns;

            if (QuizKeys.ReferenceCasePattern.Match(Question).Success)
                HasDescriptiveAns = true;

            return HasDescriptiveAns;
        }


        /// <summary>
        /// Numbers the question for display; a blank or whitespace-only number returns the question
        /// text untouched.
        /// </summary>
        public string RenderWithPrefix(string SubQuestionNumber, string DefaultNumberSplitWith = "")
        {
            if (string.IsNullOrEmpty(SubQuestionNumber) || string.IsNullOrWhiteSpace(SubQuestionNumber))
                return Question;

            string MainQuestion = Question;

            string QuestionNumber = SubQuestionNumber + DefaultNumberSplitWith;

            // Content blocks are swapped for the placeholder first so the header pattern cannot
            // match inside them; the placeholder is replaced with StringTable.CachedText54 at the
            // end.
            string PlaceHolder = QuizKeys.ContentBlockPattern.Replace(Question, StringTable.PlaceholderText());

            if (IsPrimaryMarkup())
            {
                // Every header match is replaced by the number plus split text; SubQuestionNumber
                // "3" with split "." puts "3." where each header was.
                MainQuestion = QuizKeys.InstructionHeaderPatternAlt.Replace(PlaceHolder, m => QuestionNumber);
            }

            else if (IsSecondaryMarkup())
            {
                // A secondary question has no header of its own, so the number is put in front of
                // its text.
                MainQuestion = QuestionNumber + PlaceHolder;
            }

            // When neither markup is present MainQuestion still holds the original question, so
            // its content blocks are kept and only placeholder text already in it is replaced.
            MainQuestion = MainQuestion.Replace(StringTable.PlaceholderText(), StringTable.CachedText54());

            return MainQuestion;
        }

        /// <summary>
        /// Returns the text of the first QuizKeys.InstructionHeaderPatternAlt match in a primary
        /// question; RenderPlainText puts this in front of the secondary questions of its group.
        /// </summary>
        public string GetMarkupValue()
        {
            string QuestionNumber = StringTable.CachedText54();

            if (!IsPrimaryMarkup())
                return QuestionNumber;

            Match match = QuizKeys.InstructionHeaderPatternAlt.Match(Question);
            if (match.Success)
            {
                QuestionNumber = match.Value;
            }

            return QuestionNumber;
        }

        /// <summary>
        /// Walks backwards from this question's own position. Secondary questions are passed over,
        /// the first primary one is returned, and the first question with neither markup ends the
        /// group and gives null. When this question is not in the owner's list the position is -1,
        /// the loop does not run and null is returned.
        /// </summary>
        public QuizQuestion FindPreviousGroupHeader()
        {
            for (int i = this.GetPosition(); i >= 0; i--)
            {
                QuizQuestion CurrentQuestion = _OwnerNodes.Questions()[i];

                if (CurrentQuestion.IsPrimaryMarkup())
                {
                    return CurrentQuestion;
                }
                else if (!CurrentQuestion.IsSecondaryMarkup())
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike RenderWithPrefix, the header text stays and is followed by the split text, and a
        /// secondary question borrows the header text of its group.
        /// </summary>
        public string RenderPlainText(string DefaultNumberSplitWith = "\n")
        {
            string PlaceHolder = QuizKeys.ContentBlockPattern.Replace(Question, StringTable.PlaceholderText());

            if (IsPrimaryMarkup())
            {
                PlaceHolder = QuizKeys.InstructionHeaderPatternAlt.Replace(PlaceHolder, m => m.Value + DefaultNumberSplitWith);
            }

            if (IsSecondaryMarkup())
            {
                // The scan starts at this question, which is secondary and so passed over, and
                // stops at the nearest primary question above it.
                QuizQuestion OwnerQuestion = FindPreviousGroupHeader();
                if (OwnerQuestion != null)
                    PlaceHolder = OwnerQuestion.GetMarkupValue() + PlaceHolder;
            }

            PlaceHolder = PlaceHolder.Replace(StringTable.PlaceholderText(), StringTable.CachedText54());

            return PlaceHolder;
        }

        /// <summary>
        /// Matches each key to a writable public property through the normalized, case-insensitive
        /// name table; unknown keys and a null dictionary are skipped.
        /// </summary>
        public void ApplyValues(Dictionary<string, object> dictionary)
        {
            if (dictionary == null) return;

            foreach (var kvp in dictionary)
            {
                if (!_PropertyPair.TryGetValue(NormalizeName(kvp.Key), out PropertyInfo prop))
                    continue;

                object value = kvp.Value;

                // Assign based on type
                if (prop.PropertyType == typeof(string))
                {
                    // Strings are converted with the invariant culture, so a number value is
                    // written in culture-neutral form.
                    prop.SetValue(this, Convert.ToString(value, CultureInfo.InvariantCulture) ?? StringTable.CachedText54());
                }
                else if (prop.PropertyType == typeof(int))
                {
                    // Null and DBNull become 0; other values go through Convert.ToInt32, which
                    // throws for text that is not an integer and so stops the loop with the
                    // remaining keys unapplied.
                    prop.SetValue(this, value == null || value == DBNull.Value
                        ? 0
                        : Convert.ToInt32(value, CultureInfo.InvariantCulture));
                }
                else if (prop.PropertyType == typeof(List<string>))
                {
                    // Options is the only List<string> property, and it accepts any list, sequence
                    // or single value that ConvertToList handles.
                    prop.SetValue(this, ConvertToList(value));
                }
            }
        }

        /// <summary>
        /// Built once for the type from every writable public instance property, keyed by
        /// NormalizeName with a case-insensitive comparer, so "aiLevel" and "AILevel" reach the
        /// same property. A new property whose normalized name equals an existing one would make
        /// ToDictionary throw when the type initializes.
        /// </summary>
        static readonly Dictionary<string, PropertyInfo> _PropertyPair = typeof(QuizQuestion)
    .GetProperties(BindingFlags.Public | BindingFlags.Instance)
    .Where(p => p.CanWrite)
    .ToDictionary(
        p => NormalizeName(p.Name),
        p => p,
        StringComparer.OrdinalIgnoreCase
    );

        /// <summary>
        /// Removes every occurrence of the StringTable.CachedText71 and StringTable.CachedText348
        /// texts from the name and maps null to StringTable.CachedText54, so keys that differ only
        /// by those texts reach the same property.
        /// </summary>
        static string NormalizeName(string name)
        {
            return name?.Replace(StringTable.CachedText71(), StringTable.CachedText54()).Replace(StringTable.CachedText348(), StringTable.CachedText54()) ?? StringTable.CachedText54();
        }

        /// <summary>
        /// The order of checks matters: a List&lt;string&gt; is returned as the same instance,
        /// other string sequences are copied, and a string is kept out of the general IEnumerable
        /// branch so it becomes one item rather than one per character.
        /// </summary>
        static List<string> ConvertToList(object value)
        {
            if (value == null || value == DBNull.Value)
                return new List<string>();

            if (value is List<string> list)
                return list;

            if (value is IEnumerable<string> enumerable)
                return enumerable.ToList();

            if (value is IEnumerable anyEnumerable && !(value is string))
                return anyEnumerable.Cast<object>().Select(x => Convert.ToString(x, CultureInfo.InvariantCulture) ?? StringTable.CachedText54()).ToList();

            // Any other single value becomes a one-item list in invariant-culture form.
            return new List<string> { Convert.ToString(value, CultureInfo.InvariantCulture) ?? StringTable.CachedText54() };
        }


        public void CopyTo(QuizQuestion QuestionToCopyTo)
        {
            // Every public property is copied; the Options list is copied into a new list, so the
            // copy does not share its option list with the source.
            var sourceProps = this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

            // Private state such as the owner and the order value is not copied, so the target
            // keeps its own set and place.
            foreach (var prop in sourceProps)
            {
                if (prop == null)
                    continue;

                object value = prop.GetValue(this);
                if (value is List<string> list)
                    value = new List<string>(list);

                prop.SetValue(QuestionToCopyTo, value, null);
            }
        }

        /// <summary>
        /// True when Path equals NodePath ignoring case, or when NodePath starts with Path followed
        /// by the CachedText261 separator. The prefix test needs the separator, so a sibling whose
        /// name merely begins with Path does not match, and that test is case-sensitive.
        /// </summary>
        public bool MatchesPath(string Path)
        {
            if (Path.Equals(NodePath, StringComparison.OrdinalIgnoreCase))
                return true;

            return NodePath.StartsWith(Path + StringTable.CachedText261());
        }

        public void ReplaceInPath(string SourcePath, string TargetPath)
        {
            NodePath = MathOperation.ReplaceOnce(NodePath, SourcePath, TargetPath);
        }

        /// <summary>
        /// A question missing from its owner's list counts as orphaned outright; otherwise the
        /// result is whatever the owner's CanDelete reports.
        /// </summary>
        public bool IsOrphaned()
        {
            if (!_OwnerNodes.ContainsQuestion(this))
                return true;
            return _OwnerNodes.CanDelete();
        }

        /// <summary>
        /// Removes this question from the owner's list and only then calls ClampIndex, so the owner
        /// works with the shortened list.
        /// </summary>
        public void Remove2()
        {
            _OwnerNodes.Questions().Remove(this);
            _OwnerNodes.ClampIndex();
        }

        /// <summary>
        /// Returns the workspace name, set name and the path split on CachedText261 with empty
        /// pieces dropped; with no path the last segment is the 1-based number.
        /// </summary>
        public List<string> GetPathSegments()
        {
            List<string> ls = new List<string>() { _OwnerNodes.Workspace.GetName(), _OwnerNodes.Name() };
            ls.AddRange(GetPathOrNumber().Split(new string[] { StringTable.CachedText261() }, StringSplitOptions.RemoveEmptyEntries));
            return ls;
        }

        /// <summary>
        /// IndexOf gives -1 when the question is not in its owner's list, so GetNumber then returns
        /// 0; GetPosition gives the same value.
        /// </summary>
        public int GetIndex()
        {
            return _OwnerNodes.Questions().IndexOf(this);
        }

        public int GetNumber()
        {
            return this.GetIndex() + 1;
        }

        public bool HasPath()
        {
            return !string.IsNullOrEmpty(NodePath);
        }

        public string GetPathOrNumber()
        {
            if (!string.IsNullOrEmpty(NodePath))
                return NodePath;
            else
                return GetNumber().ToString();
        }

        /// <summary>
        /// Same pieces as Describe without the prefix, joined by StringTable.DotSeparator, and the
        /// CachedText261 separators inside the path are turned into the dot separator too.
        /// </summary>
        public string GetFullPath()
        {
            string DotBefore = GetPathOrNumber();
            DotBefore = DotBefore.Replace(StringTable.CachedText261(), StringTable.DotSeparator());
            return _OwnerNodes.Workspace.GetName() + StringTable.DotSeparator() + _OwnerNodes.Name() + StringTable.DotSeparator() + DotBefore;
        }

        /// <summary>
        /// Pads with StringTable.CachedText54 entries or trims from the end. With three options and
        /// count 5, two entries are added; with five options and count 3, the loop bound is
        /// negative and RemoveRange(3, 2) drops the last two. Answer is not renumbered here.
        /// </summary>
        public void SetOptionCount(int count)
        {
            if (Options == null)
                Options = new List<string>();

            int indx = Options.Count;
            for (int i = 0; i < count - indx; i++)
                Options.Add(StringTable.CachedText54());

            if (indx > count)
                Options.RemoveRange(count, indx - count);
        }

        /// <summary>
        /// Looks for the 1-based number among the parsed answer numbers through
        /// ShuffleClass.IndexOfThis; a non-negative index counts as correct.
        /// </summary>
        public bool IsCorrectOption(int Answer)
        {
            return ShuffleClass.IndexOfThis<int>(GetAnswerNumbers(), Answer) >= 0;
        }

        /// <summary>
        /// Without OnlyAdd the answer becomes this single number. With OnlyAdd the number is
        /// appended only when its text is not already a part: parts 1 and 3 plus 2 give 1, 3, 2,
        /// and adding 3 again changes nothing.
        /// </summary>
        public void AddAnswer(int AnswerNumber, bool OnlyAdd = false)
        {
            if (!OnlyAdd)
            {
                Answer = AnswerNumber.ToString();
            }
            else
            {
                List<string> AnswerList = GetAnswerParts().ToList();

                if (!AnswerList.Contains(AnswerNumber.ToString()))
                    AnswerList.Add(AnswerNumber.ToString());

                Answer = string.Join(StringTable.ListSeparator(), AnswerList);
            }
        }

        /// <summary>
        /// Removes the first part whose text equals the number; the match is on text, so a part
        /// written "01" is not removed for 1.
        /// </summary>
        public void RemoveAnswer(int AnswerNumber)
        {
            List<string> AnswerList = GetAnswerParts().ToList();

            AnswerList.Remove(AnswerNumber.ToString());

            Answer = string.Join(StringTable.ListSeparator(), AnswerList);
        }

        /// <summary>
        /// Answers with one part or none are left as they are; otherwise only the first part stays.
        /// </summary>
        public void KeepFirstAnswer()
        {
            string[] Answers = GetAnswerParts();
            if (Answers.Length <= 1)
                return;

            Answer = Answers[0];
        }

        public int GetPosition()
        {
            return _OwnerNodes.Questions().IndexOf(this);
        }

        public bool IsFirst()
        {
            return GetPosition() == 0;
        }

        /// <summary>
        /// Compares the position with the owner's QuestionCount minus one; a question missing from
        /// the list has position -1 and only matches an empty count.
        /// </summary>
        public bool IsLastInDocument()
        {
            return this.GetPosition() == _OwnerNodes.QuestionCount() - 1;
        }

        public void RemoveOption(int OptionIndex)
        {
            if (OptionIndex >= Options.Count)
                return;

            // 1. Adjust the answer numbers
            int[] answerIndices = GetAnswerNumbers();
            int answerCount = answerIndices.Length;

            // Create a list to hold the new indices after adjustment
            List<int> newIndexes = new List<int>();

            // Adjust each index by subtracting 1 if it is greater than the removed option's index
            int removedOptionNumber = OptionIndex + 1;
            // With answer parts 1, 3, 4, removing index 2 (number 3) drops 3, keeps 1 and turns 4
            // into 3, leaving 1 and 3. Parts that did not parse stay as 0.
            for (int i = 0; i < answerCount; i++)
            {
                int Number = answerIndices[i];
                if (Number == removedOptionNumber)
                    continue;

                if (Number > removedOptionNumber)
                    newIndexes.Add(Number - 1);
                else
                    newIndexes.Add(Number);
            }

            // Answer is rewritten before the option goes, so both still describe the same list
            // when this step runs.
            Answer = string.Join(StringTable.ListSeparator(), newIndexes);

            // 2. Remove the option at the specified index
            Options.RemoveAt(OptionIndex);
        }

        /// <summary>
        /// Renumbers answers to follow a move that takes the option at fromIndex out and inserts it
        /// at toIndex, both 0-based. The moved answer gets toIndex + 1 and answers between the two
        /// positions shift one place toward the gap. With four options and answer 2, moving index 0
        /// to index 2 makes the answer 1, because the old second option is now first.
        /// </summary>
        public void MoveOption(int fromIndex, int toIndex)
        {
            if (Options.Count <= 1 || fromIndex == toIndex)
                return;

            int[] answerIndices = GetAnswerNumbers();

            int limit = this.GetAnswerNumbers().Length;
            for (int i = 0; i < limit; i++)
            {
                // index is 0-based while stored values are 1-based, which is why the downward
                // shift stores index and the upward shift stores index + 2.
                int index = answerIndices[i] - 1;
                if (index == fromIndex)
                    answerIndices[i] = toIndex + 1;
                else if (fromIndex < toIndex && index > fromIndex && index <= toIndex)
                    answerIndices[i] = index;
                else if (fromIndex > toIndex && index >= toIndex && index < fromIndex)
                    answerIndices[i] = index + 2;
            }

            Answer = string.Join(StringTable.ListSeparator(), answerIndices);

            // RemoveAt followed by Insert at toIndex is the move the renumbering above was
            // computed for.
            string Text = Options[fromIndex];
            Options.RemoveAt(fromIndex);
            Options.Insert(toIndex, Text);
        }

        /// <summary>
        /// Adds a question to the owner, copies every public property into it and, with
        /// InsertAbove, passes this question's position plus one to MoveQuestionTo. With Focus, the
        /// owner's current index is set to the copy's final position.
        /// </summary>
        public QuizQuestion Duplicate(bool InsertAbove, bool Focus)
        {
            QuizQuestion NewNode = _OwnerNodes.AddQuestion();

            this.CopyTo(NewNode);

            if (InsertAbove)
            {
                int indx = this.GetPosition();
                _OwnerNodes.MoveQuestionTo(NewNode, indx + 1);
            }

            if (Focus)
                _OwnerNodes.CurrentIndex(NewNode.GetPosition());

            return NewNode;
        }

        /// <summary>
        /// Decided only by the lock state of the owner's workspace, not by this question's options,
        /// so questions whose owners share that workspace all get the same result.
        /// </summary>
        public bool IsMultipleChoice()
        {
            return _OwnerNodes.Workspace.Workspace.IsLocked();
        }

        /// <summary>
        /// Checks run in order and the first failure returns false: question and mark text, no
        /// empty option, the answer rule for the question kind, then the workspace checklist.
        /// </summary>
        public bool IsComplete()
        {
            bool UsersNeedAnswer = IsMultipleChoice();

            if (string.IsNullOrEmpty(Question))
                return false;

            if (string.IsNullOrEmpty(Mark))
                return false;

            foreach (string option in Options)
            {
                if (string.IsNullOrEmpty(option))
                    return false;
            }

            if (UsersNeedAnswer)
            {
                if (!IsAnswerValid())
                    return false;
            }
            else
            {
                // Response types other than mix and miz need neither an answer nor an explanation
                // here.
                if (ResponseType.Equals(StringTable.mix()) && string.IsNullOrEmpty(Answer))
                    return false;

                if (ResponseType.Equals(StringTable.miz()) && string.IsNullOrEmpty(Explanation))
                    return false;
            }

            Content.TestCompletionChecklist checkList = _OwnerNodes.Workspace.Workspace.Checklist();

            if (checkList.ExplanationLength > 0)
            {
                // The explanation is trimmed before its length is compared, so a checklist length
                // of 10 needs at least 10 characters besides leading and trailing spaces.
                if (string.IsNullOrWhiteSpace(Explanation) || Explanation.Trim().Length < checkList.ExplanationLength)
                    return false;
            }

            if (checkList.CheckTopic && string.IsNullOrEmpty(Topic))
                return false;

            if (checkList.CheckLevel && Level == 0)
                return false;

            // The option count rule applies only to multiple choice and needs an exact count, not
            // a minimum.
            if (checkList.OptionPerQuestion > 0 && UsersNeedAnswer && Options.Count != checkList.OptionPerQuestion)
                return false;

            if (checkList.Mark > 0)
            {
                // Mark must equal the checklist mark as plain integer text; with checklist mark 5,
                // "5" passes and "05" fails.
                if (!checkList.Mark.ToString().Equals(Mark))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Only acts when the current topic is present; it removes that entry and appends the
        /// replacement unless already there. Topics a, b, c with a replaced by c give b, c.
        /// </summary>
        public void ReplaceTopic(string currentTopic, string replaceWith)
        {
            if (currentTopic.Equals(replaceWith))
                return;

            List<string> topics = GetTopics().ToList(); ;
            if (topics.Contains(currentTopic))
            {
                topics.Remove(currentTopic);

                if (!topics.Contains(replaceWith))
                    topics.Add(replaceWith);

                Topic = string.Join(StringTable.ListSeparator(), topics);
            }
        }

        /// <summary>
        /// Copies only fields empty here, or Level when it is 0; question, options, mark and the AI
        /// fields are never taken from the other question.
        /// </summary>
        public void FillMissingFrom(QuizQuestion QuestionToCopyFrom)
        {
            if (string.IsNullOrEmpty(Explanation))
                Explanation = QuestionToCopyFrom.Explanation;

            if (string.IsNullOrEmpty(Answer))
                Answer = QuestionToCopyFrom.Answer;

            if (string.IsNullOrEmpty(Topic))
                Topic = QuestionToCopyFrom.Topic;

            if (string.IsNullOrEmpty(ResponseType))
                ResponseType = QuestionToCopyFrom.ResponseType;

            if (Level == 0)
                Level = QuestionToCopyFrom.Level;
        }

        /// <summary>
        /// The question, topic, CachedText101, CachedText129 and CachedText72 keys are read with
        /// the indexer, which throws KeyNotFoundException when one is missing, leaving earlier
        /// assignments in place; options and response type are optional.
        /// </summary>
        public void ApplyValues(Dictionary<string, string> values)
        {
            Question = values[StringTable.QuestionKey()];

            if (values.ContainsKey(StringTable.OptionsKey()))
                Options = JsonConvert.DeserializeObject<List<string>>(values[StringTable.OptionsKey()]);

            Topic = values[StringTable.TopicKey()];
            Explanation = values[StringTable.CachedText101()];
            Mark = values[StringTable.CachedText129()];
            Answer = values[StringTable.CachedText72()];

            if (values.ContainsKey(StringTable.ResponseTypeKey()))
            {
                // The pass-through value is kept, the alias becomes mix, and every other value
                // becomes miz.
                string RT = values[StringTable.ResponseTypeKey()];

                if (RT.Equals(StringTable.PassThroughResponseType()))
                {
                    ResponseType = StringTable.PassThroughResponseType();
                }
                else if (RT.Equals(StringTable.AnswerResponseAlias()))
                {
                    ResponseType = StringTable.mix();
                }
                else
                {
                    ResponseType = StringTable.miz();
                }
            }
        }

        /// <summary>
        /// Joins the question, or its plain rendering with CachedText148 as split text, with each
        /// option and the explanation, each preceded by CachedText71; the media and validity
        /// methods scan this text.
        /// </summary>
        public string GetFullText(bool UseSharpTages = false)
        {
            string text = UseSharpTages ? this.RenderPlainText(StringTable.CachedText148()) : Question;

            foreach (string option in Options)
                text += StringTable.CachedText71() + option;

            text += StringTable.CachedText71() + Explanation;

            return text;
        }

        /// <summary>
        /// Each QuizKeys.MissingImageExemptPattern match in the full text is trimmed and combined
        /// with the owner's content folder; whether the file exists is not checked here.
        /// </summary>
        public List<string> GetAbsoluteMediaPaths(bool UseSharpTages = false)
        {
            List<string> Paths = new List<string>();

            string text = GetFullText(UseSharpTages);

            MatchCollection matches = QuizKeys.MissingImageExemptPattern.Matches(text);

            string RootFolder = _OwnerNodes.ContentPath();
            foreach (Match m in matches)
            {
                string FileCode = m.Value.Trim();
                string FilePath = Path.Combine(RootFolder, FileCode);

                Paths.Add(FilePath);
            }

            return Paths;
        }

        /// <summary>
        /// Same matches as GetAbsoluteMediaPaths, returned as trimmed match text without the
        /// folder.
        /// </summary>
        public List<string> GetMediaReferences(bool UseSharpTages = false)
        {
            List<string> Paths = new List<string>();

            string text = GetFullText(UseSharpTages);

            foreach (Match m in QuizKeys.MissingImageExemptPattern.Matches(text))
            {
                string FileCode = m.Value.Trim();
                Paths.Add(FileCode);
            }

            return Paths;
        }

        /// <summary>
        /// Keeps only references whose file is absent from the owner's content folder, checked with
        /// File.Exists at call time.
        /// </summary>
        public List<string> GetMissingMediaFiles(bool UseSharpTages = false)
        {
            List<string> Results = new List<string>();

            string text = GetFullText(UseSharpTages);

            MatchCollection matches = QuizKeys.MissingImageExemptPattern.Matches(text);

            string RootFolder = _OwnerNodes.ContentPath();
            foreach (Match m in matches)
            {
                string FileCode = m.Value.Trim();
                if (!File.Exists(Path.Combine(RootFolder, FileCode)))
                {
                    Results.Add(FileCode);
                }
            }

            return Results;
        }

        public string ResolvePath(string SourcePath)
        {
            return _OwnerNodes.ResolvePaths(SourcePath);
        }

        public string ResolveLink(string SourcePath, string webPath = "http://")
        {
            return _OwnerNodes.MakeLinks(SourcePath, webPath);
        }

        /// <summary>
        /// Builds a regex from StringTable.CachedText77 on each call and tests the question and
        /// each option; the explanation is not tested.
        /// </summary>
        public bool ContainsSpecialMarkup()
        {
            Regex regex = new Regex(StringTable.CachedText77());

            if (regex.IsMatch(Question))
                return true;

            foreach (var item in Options)
            {
                if (regex.IsMatch(item))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Topic, mark, level and the AI fields do not count, so a question holding only those is
        /// still empty.
        /// </summary>
        public bool IsEmpty()
        {
            if (!string.IsNullOrEmpty(Question))
                return false;

            if (!string.IsNullOrEmpty(Explanation))
                return false;

            if (!string.IsNullOrEmpty(Answer))
                return false;

            foreach (string item in Options)
            {
                if (!string.IsNullOrEmpty(item))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A lighter test than IsComplete: only the question text and, for multiple choice, at
        /// least one option with none empty.
        /// </summary>
        public bool IsIncomplete()
        {
            if (string.IsNullOrEmpty(Question))
                return true;

            if (IsMultipleChoice())
            {
                foreach (string option in Options)
                {
                    if (string.IsNullOrEmpty(option))
                        return true;
                }

                if (Options.Count == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Convert.ToInt32 on a string gives 0 for null and throws FormatException for text that is
        /// not an integer.
        /// </summary>
        public int GetAIAnswerNumber()
        {
            return Convert.ToInt32(AIAnswer);
        }

        public bool HasAIExplanation()
        {
            return !string.IsNullOrEmpty(AIExplanation);
        }

        public bool HasAIAnswer()
        {
            // HasAIAnswer and HasUnknownAIAnswer split non-empty AI answers on the
            // StringTable.UnknownAnswerMarker value; an empty one makes both false.
            return !string.IsNullOrEmpty(AIAnswer) && !AIAnswer.Equals(StringTable.UnknownAnswerMarker());
        }

        public bool HasUnknownAIAnswer()
        {
            return !string.IsNullOrEmpty(AIAnswer) && AIAnswer.Equals(StringTable.UnknownAnswerMarker());
        }

        /// <summary>
        /// Any media reference found in the plain-rendered text makes the question invalid, whether
        /// or not the file exists; special markup fails it only when IgnoreAditionalText is true.
        /// </summary>
        public bool IsValid(bool IgnoreAditionalText = true)
        {
            if (IsIncomplete())
                return false;

            if (GetMediaReferences(true).Count > 0)
                return false;

            if (IgnoreAditionalText)
            {
                if (ContainsSpecialMarkup())
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the request for the AI: description, plain-rendered question and, for multiple
        /// choice, the Options list itself rather than a copy.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();

            values[StringTable.CachedText291()] = this.Describe();

            values[StringTable.AIQuestionKey()] = this.RenderPlainText(StringTable.CachedText148());

            if (IsMultipleChoice())
                values[StringTable.AIOptionsKey()] = Options;

            return values;
        }

        /// <summary>
        /// The explanation key is read first with the indexer; if that or anything else throws, the
        /// exception is caught and the method returns, leaving AIAnswer as it was.
        /// </summary>
        public void ApplyAIResponse(Dictionary<string, object> values)
        {
            try
            {
                AIExplanation = values[StringTable.AIExplanationKey()].ToString();

                if (values.ContainsKey(StringTable.AIAnswerKey()))
                    AIAnswer = values[StringTable.AIAnswerKey()].ToString();
            }
            catch { }
        }

        /// <summary>
        /// With no AI explanation there is nothing to compare, so it returns true; otherwise Answer
        /// and AIAnswer must match exactly and case-sensitively.
        /// </summary>
        public bool AgreesWithAI()
        {
            if (!HasAIExplanation())
                return true;

            return Answer.Equals(AIAnswer);
        }

        /// <summary>
        /// The explanation is copied only when the AI gave one, and the answer only when it is also
        /// known rather than the unknown marker.
        /// </summary>
        public void ApplyAIExplanation()
        {
            if (!HasAIExplanation())
                return;

            this.Explanation = AIExplanation;

            if (this.HasAIAnswer())
                this.Answer = AIAnswer;
        }

        public void ClearAI()
        {
            AIExplanation = StringTable.CachedText54();
            AIAnswer = StringTable.CachedText54();
        }

        /// <summary>
        /// The AI question key is read with the indexer and throws when missing; options, answer,
        /// explanation and level are each optional.
        /// </summary>
        public void LoadFromAI(Dictionary<string, object> values, bool FillFirstOption)
        {
            this.Question = values[StringTable.AIQuestionKey()].ToString();

            if (values.ContainsKey(StringTable.AIOptionsKey()))
                Options = JsonHelper.GetList<string>(values, StringTable.AIOptionsKey());

            if (values.ContainsKey(StringTable.AIAnswerKey()))
            {
                if (FillFirstOption)
                {
                    // With FillFirstOption the AI answer text is appended as a new option and
                    // Answer becomes StringTable.DefaultMarkText, so AIAnswer below receives that
                    // value rather than the AI text.
                    Options.Add(values[StringTable.AIAnswerKey()].ToString());
                    Answer = StringTable.DefaultMarkText();
                }
                else
                    Answer = values[StringTable.AIAnswerKey()].ToString();
                AIAnswer = Answer;

                // A question that is not multiple choice and has any answer gets the mix response
                // type; a multiple choice answer that is not a valid option number is cleared
                // below, while AIAnswer keeps it.
                if (!IsMultipleChoice())
                {
                    if (IsAnswerValid())
                        ResponseType = StringTable.mix();
                }

                if (IsMultipleChoice() && !IsAnswerValid())
                    Answer = StringTable.CachedText54();
            }

            if (values.ContainsKey(StringTable.AIExplanationKey()))
            {
                Explanation = values[StringTable.AIExplanationKey()].ToString();
                AIExplanation = Explanation;
            }

            if (values.ContainsKey(StringTable.AILevelKey()))
                this.Level = Convert.ToInt32(values[StringTable.AILevelKey()]);
        }

        public bool HasAITopic()
        {
            return !string.IsNullOrEmpty(AITopic);
        }

        public bool HasAILevel()
        {
            return AILevel > 0;
        }

        public bool HasAIValue(bool Level)
        {
            return Level ? HasAILevel() : HasAITopic();
        }

        /// <summary>
        /// Each suggested topic goes through QuizHelpers.CollapseUpperText and is kept only if the
        /// workspace's tags contain the result, so topics outside that tag list are dropped.
        /// </summary>
        public void ApplyAITopics(Dictionary<string, object> values)
        {
            try
            {
                List<string> topics = JsonHelper.GetList<string>(values, StringTable.AITopicsKey());
                List<string> validTopics = new List<string>();
                foreach (var topic in topics)
                {
                    string val = QuizHelpers.CollapseUpperText(topic);

                    if (_OwnerNodes.Workspace.GetTags().Contains(val))
                        validTopics.Add(val);
                }

                // AITopic is set before the level is read, so a missing or bad level key leaves
                // the filtered topics in place and AILevel unchanged, as the exception is caught.
                AITopic = string.Join(StringTable.ListSeparator(), validTopics);
                this.AILevel = Convert.ToInt32(values[StringTable.AILevelKey()]);
            }
            catch { }
        }

        /// <summary>
        /// The flag picks level or topic; the staged AI value is copied only when present, so a
        /// zero AI level or empty AI topic leaves the field alone.
        /// </summary>
        public void ApplyAIValue(bool level)
        {
            if (level)
            {
                if (HasAILevel())
                    this.Level = AILevel;
            }
            else
            {
                if (HasAITopic())
                    this.Topic = AITopic;
            }
        }

        public void ClearAIValue(bool level)
        {
            if (level)
                AILevel = 0;
            else
                AITopic = StringTable.CachedText54();
        }

        public string[] GetAITopics()
        {
            if (string.IsNullOrEmpty(AITopic))
                return new string[] { };

            return AITopic.Split(new string[] { StringTable.ListSeparator() }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Every own topic must appear among the AI topics and the two counts must be equal; two
        /// empty topic lists match.
        /// </summary>
        public bool AITopicsMatch()
        {
            var topics = GetTopics();
            var aiTopics = GetAITopics();

            foreach (var topic in topics)
            {
                if (!aiTopics.Contains(topic))
                    return false;
            }

            return topics.Length == aiTopics.Length;
        }

        /// <summary>
        /// Labels options with letters from char.ConvertFromUtf32(i + 65), where 65 is the code of
        /// A, so the first option gets A and the second B; each label and option text is followed
        /// by the split text.
        /// </summary>
        public string ToTextBlock(string DefaultNumberSplitWith = "\n")
        {
            string result = this.RenderPlainText(DefaultNumberSplitWith) + DefaultNumberSplitWith;

            int QcCount = Options.Count;
            for (int i = 0; i < QcCount; i++)
            {
                result += StringTable.OptionLabelPrefix() + char.ConvertFromUtf32(i + 65) + DefaultNumberSplitWith;
                result += Options[i] + DefaultNumberSplitWith;
            }

            return result;
        }

        /// <summary>
        /// Uses List.Contains, so a topic matches only with exactly the same text and case.
        /// </summary>
        public bool HasAnyTopic(List<string> topics)
        {
            if (string.IsNullOrEmpty(Topic))
                return false;

            foreach (var topicItem in GetTopics())
            {
                if (topics.Contains(topicItem))
                    return true;
            }

            return false;
        }
    }
}
