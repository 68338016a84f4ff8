/*
 * Asks the chat API for quiz questions in batches until a requested total is reached. The
 * constructor fixes the mode from the workspace lock state (multiple choice with several answers,
 * multiple choice with one answer, or open), then builds the system prompt, a JSON field guide and
 * a JSON sample reply once. Restart calls RequestNextBatch, which sends a request whose callback
 * is HandleResponse. HandleResponse parses the reply into questions taken from the QuestionSet,
 * raises BatchReady, and after NextBatchDelayMs calls RequestNextBatch again. The loop ends with
 * Finished once generatedCount reaches totalCount, or with Stopped when StopRequested is set. A
 * failed or unparsable reply raises Failed, and the loop moves on to the next batch.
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
    internal class QuestionGenerator
    {
        public const string GeneratorSystemPrompt = "Your task is to generate exam-standard questions with solutions from a given topic.";

        public const int NextBatchDelayMs = 1000;

        /// <summary>
        /// Supplies the question objects. GetFirstOrAddQuestion is called once per item in a reply.
        /// </summary>
        private QuestionSet questionSet;

        private Action<List<QuizQuestion>> batchReady;

        private Action finished;

        private Action stopped;

        private Action<string> failed;

        /// <summary>
        /// Holds every question produced since the last Reset. Each one is also added to
        /// questionSet.
        /// </summary>
        private List<QuizQuestion> questions = new List<QuizQuestion>();

        /// <summary>
        /// Holds the text of every question produced, and later prompts include it. Reset does not
        /// clear this list, so texts from before a Reset still appear in later prompts.
        /// </summary>
        private List<string> previousQuestions = new List<string>();

        private bool isRunning = false;

        private bool stopRequested = false;

        private string topic;

        private int totalCount = 0;

        private int answerCount = 0;

        /// <summary>
        /// Number of questions requested so far, not received. It grows when a request is sent.
        /// </summary>
        private int generatedCount = 0;

        private int currentBatchCount = 0;

        /// <summary>
        /// Upper limit per request. The last batch can be smaller.
        /// </summary>
        private int batchSize = 5;

        private ApiClient apiClient;

        private string systemPrompt = StringTable.CachedText54();

        /// <summary>
        /// True when the workspace is locked. It selects the multiple-choice field guide, sample
        /// and prompts.
        /// </summary>
        private bool choiceMode = true;

        private string sampleOutput = StringTable.CachedText54();

        private string fieldGuide = StringTable.CachedText54();

        /// <summary>
        /// Group 1 of a match is taken as the JSON payload when a reply does not start with
        /// CachedText234().
        /// </summary>
        private Regex jsonBlockRegex = new Regex(StringTable.oai());

        public event Action<List<QuizQuestion>> BatchReady
        {
            // Compare-and-swap loop: Combine builds a new delegate from a snapshot.
            // CompareExchange stores it only if the field still holds that snapshot; otherwise the
            // loop retries with the value another thread stored.
            add
            {
                Action<List<QuizQuestion>> action = batchReady;
                Action<List<QuizQuestion>> action2;
                do
                {
                    action2 = action;
                    Action<List<QuizQuestion>> value2 = (Action<List<QuizQuestion>>)Delegate.Combine(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref batchReady, value2, action2);
                }
                while ((object)action != action2);
            }
            // Same loop as add, using Delegate.Remove.
            remove
            {
                Action<List<QuizQuestion>> action = batchReady;
                Action<List<QuizQuestion>> action2;
                do
                {
                    action2 = action;
                    Action<List<QuizQuestion>> value2 = (Action<List<QuizQuestion>>)Delegate.Remove(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref batchReady, value2, action2);
                }
                while ((object)action != action2);
            }
        }

        public event Action Finished
        {
            // Same compare-and-swap subscription pattern as BatchReady.
            add
            {
                Action action = finished;
                Action action2;
                do
                {
                    action2 = action;
                    Action value2 = (Action)Delegate.Combine(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref finished, value2, action2);
                }
                while ((object)action != action2);
            }
            remove
            {
                Action action = finished;
                Action action2;
                do
                {
                    action2 = action;
                    Action value2 = (Action)Delegate.Remove(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref finished, value2, action2);
                }
                while ((object)action != action2);
            }
        }

        public event Action Stopped
        {
            // Same compare-and-swap subscription pattern as BatchReady.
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
            // Same compare-and-swap subscription pattern as BatchReady.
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

        /// <summary>
        /// Replacing this list leaves questionSet and previousQuestions unchanged.
        /// </summary>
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

        /// <summary>
        /// Checked only at the start of each RequestNextBatch, so a request already sent still
        /// completes and is processed before Stopped is raised.
        /// </summary>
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
        /// count becomes totalCount and answers becomes answerCount. Both notes and context are
        /// added to the system prompt only when non-empty. set.Workspace.Workspace must be
        /// non-null.
        /// </summary>
        public QuestionGenerator(QuestionSet set, int count, int answers, string subject, string topicName, string notes = "", string context = "")
        {
            choiceMode = set.Workspace.Workspace.IsLocked();
            questionSet = set;
            totalCount = count;
            answerCount = answers;
            topic = topicName;
            systemPrompt = StringTable.oaj();
            List<Dictionary<string, string>> fields = new List<Dictionary<string, string>>();
            // Every field entry is a two-key dictionary under oak and oam. Multi-answer and
            // single-answer each get six entries; they share the first two and the oak key of the
            // third. Open mode gets nine entries.
            if (choiceMode)
            {
                if (answers > 1)
                {
                    fields.Add(new Dictionary<string, string>
                    {
                        { StringTable.oak(), StringTable.oal() },
                        { StringTable.oam(), StringTable.oan() }
                    });
                    fields.Add(new Dictionary<string, string>
                    {
                        { StringTable.oak(), StringTable.oao() },
                        { StringTable.oam(), StringTable.oap() }
                    });
                    fields.Add(new Dictionary<string, string>
                    {
                        { StringTable.oak(), StringTable.oaq() },
                        { StringTable.oam(), StringTable.oar() }
                    });
                    fields.Add(new Dictionary<string, string>
                    {
                        { StringTable.oak(), StringTable.oas() },
                        { StringTable.oam(), StringTable.oat() }
                    });
                    fields.Add(new Dictionary<string, string>
                    {
                        { StringTable.oak(), StringTable.oau() },
                        { StringTable.oam(), StringTable.oav() }
                    });
                    fields.Add(new Dictionary<string, string>
                    {
                        { StringTable.oak(), StringTable.oaw() },
                        { StringTable.oam(), StringTable.oax() }
                    });
                }
                else
                {
                    fields.Add(new Dictionary<string, string>
                    {
                        { StringTable.oak(), StringTable.oal() },
                        { StringTable.oam(), StringTable.oan() }
                    });
                    fields.Add(new Dictionary<string, string>
                    {
                        { StringTable.oak(), StringTable.oao() },
                        { StringTable.oam(), StringTable.oap() }
                    });
                    fields.Add(new Dictionary<string, string>
                    {
                        { StringTable.oak(), StringTable.oaq() },
                        { StringTable.oam(), StringTable.oay() }
                    });
                    fields.Add(new Dictionary<string, string>
                    {
                        { StringTable.oak(), StringTable.oaz() },
                        { StringTable.oam(), StringTable.oba() }
                    });
                    fields.Add(new Dictionary<string, string>
                    {
                        { StringTable.oak(), StringTable.obb() },
                        { StringTable.oam(), StringTable.obc() }
                    });
                    fields.Add(new Dictionary<string, string>
                    {
                        { StringTable.oak(), StringTable.obd() },
                        { StringTable.oam(), StringTable.obe() }
                    });
                }
            }
            else
            {
                fields.Add(new Dictionary<string, string>
                {
                    { StringTable.oak(), StringTable.obf() },
                    { StringTable.oam(), StringTable.obg() }
                });
                fields.Add(new Dictionary<string, string>
                {
                    { StringTable.oak(), StringTable.obh() },
                    { StringTable.oam(), StringTable.obi() }
                });
                fields.Add(new Dictionary<string, string>
                {
                    { StringTable.oak(), StringTable.obk() },
                    { StringTable.oam(), StringTable.obl() }
                });
                fields.Add(new Dictionary<string, string>
                {
                    { StringTable.oak(), StringTable.obm() },
                    { StringTable.oam(), StringTable.obn() }
                });
                fields.Add(new Dictionary<string, string>
                {
                    { StringTable.oak(), StringTable.obo() },
                    { StringTable.oam(), StringTable.obp() }
                });
                fields.Add(new Dictionary<string, string>
                {
                    { StringTable.oak(), StringTable.obq() },
                    { StringTable.oam(), StringTable.obr() }
                });
                fields.Add(new Dictionary<string, string>
                {
                    { StringTable.oak(), StringTable.obs() },
                    { StringTable.oam(), StringTable.obt() }
                });
                fields.Add(new Dictionary<string, string>
                {
                    { StringTable.oak(), StringTable.obu() },
                    { StringTable.oam(), StringTable.obv() }
                });
                fields.Add(new Dictionary<string, string>
                {
                    { StringTable.oak(), StringTable.nrm() },
                    { StringTable.oam(), StringTable.obw() }
                });
            }
            // The field list is serialized to a JSON array and wrapped between obx and oby. It is
            // built once and reused in every batch prompt.
            fieldGuide = StringTable.obx() + JsonConvert.SerializeObject(fields) + StringTable.oby();
            // subject and topicName are always appended, each followed by CachedText128().
            systemPrompt = systemPrompt + StringTable.obz() + subject + StringTable.CachedText128();
            systemPrompt = systemPrompt + StringTable.oca() + topicName + StringTable.CachedText128();
            if (!string.IsNullOrEmpty(notes))
            {
                systemPrompt = systemPrompt + StringTable.ocb() + notes + StringTable.CachedText128();
            }
            if (!string.IsNullOrEmpty(context))
            {
                systemPrompt = systemPrompt + StringTable.occ() + context + StringTable.oby();
            }
            // Created before the sample branches because the choice branches return early.
            apiClient = new ApiClient();
            List<Dictionary<string, dynamic>> sampleItems = new List<Dictionary<string, dynamic>>();
            Dictionary<string, dynamic> sampleItem = new Dictionary<string, dynamic>();
            // Sample reply: one item for both choice modes, with the multi-answer one adding a
            // 4-string array under mnf. Open mode gets two items numbered 1 and 2 under mni.
            if (choiceMode)
            {
                if (answers > 1)
                {
                    sampleItem[StringTable.mne()] = StringTable.ocd();
                    sampleItem[StringTable.mnf()] = new string[4]
                    {
                        StringTable.oce(),
                        StringTable.ocf(),
                        StringTable.ocg(),
                        StringTable.och()
                    };
                    sampleItem[StringTable.mnh()] = StringTable.nbr();
                    sampleItem[StringTable.mng()] = StringTable.oci();
                    sampleItem[StringTable.mni()] = 1;
                    sampleItems.Add(sampleItem);
                    sampleOutput = JsonConvert.SerializeObject(sampleItems);
                    return;
                }
                sampleItem[StringTable.mne()] = StringTable.ocj();
                sampleItem[StringTable.mnh()] = StringTable.ock();
                sampleItem[StringTable.mng()] = StringTable.ocl();
                sampleItem[StringTable.mni()] = 1;
                sampleItems.Add(sampleItem);
                sampleOutput = JsonConvert.SerializeObject(sampleItems);
                return;
            }
            sampleItem[StringTable.mne()] = StringTable.ocm();
            sampleItem[StringTable.mnh()] = StringTable.CachedText54();
            sampleItem[StringTable.mng()] = StringTable.ocn();
            sampleItem[StringTable.mni()] = 1;
            sampleItems.Add(sampleItem);
            Dictionary<string, dynamic> secondSampleItem = new Dictionary<string, dynamic>();
            secondSampleItem[StringTable.mne()] = StringTable.oco();
            secondSampleItem[StringTable.mnh()] = StringTable.ocp();
            secondSampleItem[StringTable.mng()] = StringTable.ocq();
            secondSampleItem[StringTable.mni()] = 2;
            sampleItems.Add(secondSampleItem);
            sampleOutput = JsonConvert.SerializeObject(sampleItems);
        }

        /// <summary>
        /// Clears isRunning before notifying, so Stopped handlers see IsRunning as false.
        /// </summary>
        private void OnStopped()
        {
            isRunning = false;
            stopped?.Invoke();
        }

        /// <summary>
        /// Does not clear StopRequested. After a stop, Restart raises Stopped at once unless the
        /// caller sets StopRequested to false first.
        /// </summary>
        public void Reset()
        {
            generatedCount = 0;
            Questions.Clear();
        }

        public void Restart()
        {
            Reset();
            RequestNextBatch();
        }

        /// <summary>
        /// Sends one batch request, or ends the loop. It is called by Restart, after each handled
        /// reply, and after each failure.
        /// </summary>
        private void RequestNextBatch()
        {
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
            // The system message built above is discarded on this path.
            if (generatedCount >= totalCount)
            {
                isRunning = false;
                finished?.Invoke();
                return;
            }
            // With totalCount 12 and BatchSize 5, the batches are 5, 5 and 2. The fourth call then
            // sees generatedCount 12 and raises Finished.
            currentBatchCount = Math.Min(BatchSize, totalCount - generatedCount);
            // Counted before the reply arrives. A batch that later fails still counts toward
            // totalCount and is not requested again.
            generatedCount += currentBatchCount;
            string prompt = StringTable.CachedText54();
            prompt = ((!choiceMode) ? BuildOpenPrompt(currentBatchCount) : ((answerCount > 1) ? BuildMultiAnswerPrompt(currentBatchCount) : BuildSingleAnswerPrompt(currentBatchCount)));
            // Appends every earlier question text as a JSON array. The plural fragment is
            // CachedText101() only when more than one is listed.
            if (previousQuestions.Count > 0)
            {
                string plural = ((previousQuestions.Count <= 1) ? StringTable.CachedText54() : StringTable.CachedText101());
                prompt = prompt + StringTable.ocr() + plural + StringTable.ocs() + JsonConvert.SerializeObject(previousQuestions);
            }
            messages.Add(new Dictionary<string, string>
            {
                { StringTable.CachedText289(), StringTable.CachedText302() },
                { StringTable.CachedText290(), prompt }
            });
            // Random is seeded from the current timestamp converted to int. NextDouble() is in [0,
            // 1), so the temperature falls in [0, 0.3).
            float temperature = Convert.ToSingle(new Random(Convert.ToInt32(TimeConverter.PhpNowTimestamp())).NextDouble() * 0.3);
            apiClient.SendUsageReport(messages, temperature, HandleResponse);
        }

        private string BuildMultiAnswerPrompt(int count)
        {
            string plural = ((count <= 1) ? StringTable.CachedText54() : StringTable.CachedText101());
            // Format arguments are {0} count, {1} plural fragment, {2} fieldGuide, {3} answerCount
            // and {4} sampleOutput. The oct template must use these indices.
            return string.Format(StringTable.oct(), count, plural, fieldGuide, answerCount, sampleOutput);
        }

        private string BuildSingleAnswerPrompt(int count)
        {
            string plural = ((count <= 1) ? StringTable.CachedText54() : StringTable.CachedText101());
            // The plural fragment fills both {1} and {2}, which moves fieldGuide to {3} and
            // sampleOutput to {4}.
            return string.Format(StringTable.ocu(), count, plural, plural, fieldGuide, sampleOutput);
        }

        private string BuildOpenPrompt(int count)
        {
            string plural = ((count <= 1) ? StringTable.CachedText54() : StringTable.CachedText101());
            // Same order as the multi-answer prompt, without answerCount: {0} count, {1} plural,
            // {2} fieldGuide, {3} sampleOutput.
            return string.Format(StringTable.ocv(), count, plural, fieldGuide, sampleOutput);
        }

        private void HandleResponse(ApiResponse response)
        {
            // A failed call reports the API message and continues with the next batch. The
            // questions of this batch were already counted in generatedCount.
            if (!response.IsSuccess())
            {
                failed?.Invoke(response.GetMessage());
                RequestNextBatch();
                return;
            }
            try
            {
                // Reads the dictionary under mnv, follows path mny, then takes the CachedText290()
                // entry as the reply text. Any missing step throws into the catch below.
                string reply = JsonHelper.GetByPath<Dictionary<string, dynamic>>(response.GetValue<Dictionary<string, dynamic>>(StringTable.mnv()), StringTable.mny())[StringTable.CachedText290()].ToString();
                if (!reply.StartsWith(StringTable.CachedText234()))
                {
                    // If the regex finds no match, the reply is parsed unchanged.
                    Match match = jsonBlockRegex.Match(reply);
                    if (match.Success)
                    {
                        reply = match.Groups[1].Value.Trim();
                    }
                }
                // A reply of JSON null deserializes to null and the foreach throws, so it ends in
                // the catch like any other malformed reply.
                List<Dictionary<string, dynamic>> items = JsonConvert.DeserializeObject<List<Dictionary<string, dynamic>>>(reply);
                List<QuizQuestion> batch = new List<QuizQuestion>();
                foreach (Dictionary<string, dynamic> item in items)
                {
                    QuizQuestion question = questionSet.GetFirstOrAddQuestion();
                    // The flag is true only in choice mode with exactly one answer.
                    question.LoadFromAI(item, choiceMode && answerCount == 1);
                    question.Topic = topic;
                    batch.Add(question);
                    Questions.Add(question);
                    previousQuestions.Add(question.Question);
                }
                batchReady?.Invoke(batch);
                // Next batch after NextBatchDelayMs. It is not called directly here, so the
                // callback can return first.
                TaskRunner.Run(ContinueGenerating, NextBatchDelayMs);
            }
            catch
            {
                failed?.Invoke(StringTable.mnz());
                RequestNextBatch();
            }
        }

        private void ContinueGenerating()
        {
            RequestNextBatch();
        }
    }
}
