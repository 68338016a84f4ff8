/*
 * Sends questions that already exist to the chat API in batches and writes the returned solutions
 * back into those question objects. The caller fills Questions and calls Restart. SolveNextBatch
 * takes the next slice through TakeNextBatch and its position cursor. It sends the slice as JSON
 * at temperature 0 and applies each reply item by index. It then raises BatchSolved and schedules
 * itself again after NextBatchDelayMs. When no slice is left it raises Finished with the whole
 * list. A set StopRequested makes it raise Stopped instead, and failures raise Failed and move on.
 */
using System;
using App.Search;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Dialogs;
using Localization;

namespace Adapters
{
    internal class SolutionGenerator
    {
        public const string SolverSystemPrompt = "Your task is to provide correct solution to exam-standard questions.";

        public const int NextBatchDelayMs = 1000;

        private Action<List<QuizQuestion>> batchSolved;

        /// <summary>
        /// Receives the whole Questions list, not only the last batch.
        /// </summary>
        private Action<List<QuizQuestion>> finished;

        private Action stopped;

        private Action<string> failed;

        private List<QuizQuestion> questions = new List<QuizQuestion>();

        private bool isRunning = false;

        private bool stopRequested = false;

        /// <summary>
        /// Index of the first question not yet sent. It advances before the reply arrives.
        /// </summary>
        private int position = 0;

        private int batchSize = 5;

        private ApiClient apiClient;

        private string systemPrompt = StringTable.CachedText54();

        private bool choiceMode = true;

        /// <summary>
        /// Singleline lets the pattern's dot match newlines, so group 1 can span a multi-line
        /// block.
        /// </summary>
        private Regex jsonBlockRegex = new Regex(StringTable.nzs(), RegexOptions.Singleline);

        public event Action<List<QuizQuestion>> BatchSolved
        {
            // Compare-and-swap loop: Combine builds a new delegate from a snapshot.
            // CompareExchange stores it only if the field is unchanged; otherwise the loop
            // retries.
            add
            {
                Action<List<QuizQuestion>> action = batchSolved;
                Action<List<QuizQuestion>> action2;
                do
                {
                    action2 = action;
                    Action<List<QuizQuestion>> value2 = (Action<List<QuizQuestion>>)Delegate.Combine(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref batchSolved, value2, action2);
                }
                while ((object)action != action2);
            }
            remove
            {
                Action<List<QuizQuestion>> action = batchSolved;
                Action<List<QuizQuestion>> action2;
                do
                {
                    action2 = action;
                    Action<List<QuizQuestion>> value2 = (Action<List<QuizQuestion>>)Delegate.Remove(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref batchSolved, value2, action2);
                }
                while ((object)action != action2);
            }
        }

        public event Action<List<QuizQuestion>> Finished
        {
            // Same compare-and-swap subscription pattern as BatchSolved.
            add
            {
                Action<List<QuizQuestion>> action = finished;
                Action<List<QuizQuestion>> action2;
                do
                {
                    action2 = action;
                    Action<List<QuizQuestion>> value2 = (Action<List<QuizQuestion>>)Delegate.Combine(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref finished, value2, action2);
                }
                while ((object)action != action2);
            }
            remove
            {
                Action<List<QuizQuestion>> action = finished;
                Action<List<QuizQuestion>> action2;
                do
                {
                    action2 = action;
                    Action<List<QuizQuestion>> value2 = (Action<List<QuizQuestion>>)Delegate.Remove(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref finished, value2, action2);
                }
                while ((object)action != action2);
            }
        }

        public event Action Stopped
        {
            // Same compare-and-swap subscription pattern as BatchSolved.
            add
            {
                Action action = stopped;
                Action action2;
                do
                {
                    action2 = action;
                    Action value2 = (Action)Delegate.Combine(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref stopped, value2, action2);
                }
                while ((object)action != action2);
            }
            remove
            {
                Action action = stopped;
                Action action2;
                do
                {
                    action2 = action;
                    Action value2 = (Action)Delegate.Remove(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref stopped, value2, action2);
                }
                while ((object)action != action2);
            }
        }

        public event Action<string> Failed
        {
            // Same compare-and-swap subscription pattern as BatchSolved.
            add
            {
                Action<string> action = failed;
                Action<string> action2;
                do
                {
                    action2 = action;
                    Action<string> value2 = (Action<string>)Delegate.Combine(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref failed, value2, action2);
                }
                while ((object)action != action2);
            }
            remove
            {
                Action<string> action = failed;
                Action<string> action2;
                do
                {
                    action2 = action;
                    Action<string> value2 = (Action<string>)Delegate.Remove(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref failed, value2, action2);
                }
                while ((object)action != action2);
            }
        }

        public List<QuizQuestion> Questions
        {
            get
            {
                return questions;
            }
            set
            {
                questions = value;
            }
        }

        public bool StopRequested
        {
            get
            {
                return stopRequested;
            }
            set
            {
                stopRequested = value;
            }
        }

        public bool IsRunning => isRunning;

        public int BatchSize
        {
            get
            {
                return batchSize;
            }
            set
            {
                batchSize = value;
            }
        }

        /// <summary>
        /// A non-empty customPrompt replaces the ocw() prompt entirely, with only CachedText71()
        /// put in front. It is not appended.
        /// </summary>
        public SolutionGenerator(bool useChoices, string customPrompt = "")
        {
            choiceMode = useChoices;
            systemPrompt = StringTable.ocw();
            if (!string.IsNullOrEmpty(customPrompt))
            {
                systemPrompt = StringTable.CachedText71() + customPrompt;
            }
            apiClient = new ApiClient();
        }

        private void OnStopped()
        {
            isRunning = false;
            stopped?.Invoke();
        }

        /// <summary>
        /// With 7 questions and BatchSize 5, calls return 5 questions (position 0 to 5), then 2 (5
        /// to 7), then an empty list. GetRange copies the references, so changes to batch items
        /// reach the objects in Questions.
        /// </summary>
        private List<QuizQuestion> TakeNextBatch()
        {
            int count = Questions.Count;
            if (count == 0 || position >= count)
            {
                return new List<QuizQuestion>();
            }
            int count2 = Math.Min(BatchSize, count - position);
            List<QuizQuestion> range = Questions.GetRange(position, count2);
            position += count2;
            return range;
        }

        /// <summary>
        /// Also resets position, so a later Restart with an empty list finishes at once.
        /// </summary>
        public void Reset()
        {
            Questions.Clear();
            position = 0;
        }

        /// <summary>
        /// Only the position and a stop request are reset; the question list is kept, so every
        /// question is solved again.
        /// </summary>
        public void Restart()
        {
            position = 0;
            StopRequested = false;
            SolveNextBatch();
        }

        private void SolveNextBatch()
        {
            // Checked only between batches, so a request in flight still gets applied.
            if (StopRequested)
            {
                OnStopped();
                return;
            }
            isRunning = true;
            List<Dictionary<string, string>> messages = new List<Dictionary<string, string>>();
            messages.Add(new Dictionary<string, string>
            {
                { StringTable.CachedText289(), StringTable.CachedText301() },
                { StringTable.CachedText290(), systemPrompt }
            });
            // An empty slice ends the run, including when Questions was empty from the start.
            List<QuizQuestion> batch = TakeNextBatch();
            if (batch.Count == 0)
            {
                isRunning = false;
                finished?.Invoke(Questions);
                return;
            }
            List<Dictionary<string, dynamic>> questionData = new List<Dictionary<string, dynamic>>();
            int count = batch.Count;
            foreach (QuizQuestion item in batch)
            {
                questionData.Add(item.ToDictionary());
            }
            string questionsJson = JsonConvert.SerializeObject(questionData);
            // The plural fragment in either prompt depends on count.
            string prompt = ((!choiceMode) ? BuildOpenPrompt(questionsJson, count) : BuildChoicePrompt(questionsJson, count));
            messages.Add(new Dictionary<string, string>
            {
                { StringTable.CachedText289(), StringTable.CachedText302() },
                { StringTable.CachedText290(), prompt }
            });
            // Temperature 0 for every solution request.
            apiClient.SendUsageReport(messages, 0f, delegate(ApiResponse response)
            {
                // The failed slice is skipped, because position already moved past it.
                if (!response.IsSuccess())
                {
                    failed?.Invoke(response.GetMessage());
                    SolveNextBatch();
                }
                else
                {
                    try
                    {
                        string reply = JsonHelper.GetByPath<Dictionary<string, dynamic>>(response.GetValue<Dictionary<string, dynamic>>(StringTable.mnv()), StringTable.mny())[StringTable.CachedText290()].ToString();
                        if (!reply.StartsWith(StringTable.CachedText234()))
                        {
                            Match match = jsonBlockRegex.Match(reply);
                            if (match.Success)
                            {
                                reply = match.Groups[1].Value.Trim();
                            }
                        }
                        List<Dictionary<string, dynamic>> answers = JsonConvert.DeserializeObject<List<Dictionary<string, dynamic>>>(reply);
                        // Replies map to questions by order. Fewer items leave later questions
                        // unchanged; more items make batch[i] throw, which lands in the catch.
                        for (int i = 0; i < answers.Count; i++)
                        {
                            batch[i].ApplyAIResponse(answers[i]);
                        }
                        batchSolved?.Invoke(batch);
                        TaskRunner.Run(delegate
                        {
                            SolveNextBatch();
                        }, NextBatchDelayMs);
                    }
                    catch
                    {
                        failed?.Invoke(StringTable.mnz());
                        SolveNextBatch();
                    }
                }
            });
        }

        private string BuildChoicePrompt(string questionsJson, int count)
        {
            string plural = ((count <= 1) ? StringTable.CachedText54() : StringTable.CachedText101());
            // The plural fragment is inserted twice, and the question JSON sits between ocz() and
            // oda().
            return StringTable.ocx() + plural + StringTable.ocy() + plural + StringTable.ocz() + questionsJson + StringTable.oda();
        }

        private string BuildOpenPrompt(string questionsJson, int count)
        {
            string plural = ((count <= 1) ? StringTable.CachedText54() : StringTable.CachedText101());
            // Same layout as BuildChoicePrompt, with odb and odc as the opening fragments.
            return StringTable.odb() + plural + StringTable.odc() + plural + StringTable.ocz() + questionsJson + StringTable.oda();
        }
    }
}
