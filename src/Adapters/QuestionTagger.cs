/*
 * Tags queued quiz questions with topics and difficulty by sending them to an AI service in
 * batches and applying the parsed JSON reply to each question. Load fills the queue and builds the
 * system prompt, and Restart resets the shared batchOffset and starts a self-continuing chain in
 * TagNextBatch. Each call takes the next slice, sends a system and a user message, and in the
 * callback starts the next batch: after one second on success, immediately after a failure. The
 * chain ends with Completed when the queue is exhausted, or with Stopped when AutoAdvance is set.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using Localization;
using App.Search;
using Dialogs;
using Editor;

namespace Adapters
{
    /// <summary>
    /// Assigns topics and difficulty levels to quiz questions.
    /// Questions are sent in batches to an AI service, and its structured JSON answers are applied to each question.
    /// </summary>
    internal class QuestionTagger
    {
        public const string TaggingPrompt = "Your task is to accurately assign topics and determine how difficult each question in a list of exam questions that will be given to you. The topic you must assign must be present in this list in triple backticks:";

        public const int RetryDelayMs = 1000;

        /// <summary>
        /// Index of the first question not yet sent; reset to 0 by ClearQuestions and Restart and
        /// advanced only by TakeNextBatch.
        /// </summary>
        private int batchOffset;

        private ApiClient apiClient;

        private string systemPrompt = StringTable.CachedText54();

        private string schemaExample = StringTable.CachedText54();

        private int maxTopics = 1;

        /// <summary>
        /// Group 1 supplies the reply body when the reply does not start with the expected marker.
        /// </summary>
        private Regex codeBlockRegex = new Regex(StringTable.nzs(), RegexOptions.Singleline);

        /// <summary>
        /// Initializes a new instance of the <see cref="QuestionTagger"/> class.
        /// </summary>
        public QuestionTagger()
        {
            // One-entry list holding a string list and the number 2; it is serialized once and
            // placed in every user prompt as the reply shape to follow.
            var schemaStyle = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    { StringTable.mlg(), new List<string> { StringTable.odq() } },
                    { StringTable.mni(), 2 }
                }
            };
            this.schemaExample = JsonConvert.SerializeObject(schemaStyle);
            this.apiClient = new ApiClient();
        }

        /// <summary>
        /// Replaces the queue and rebuilds the system prompt but does not send anything; tagging
        /// starts with Restart.
        /// </summary>
        public void Load(List<QuizQuestion> questions, List<string> topics, int maxTopicCount)
        {
            this.ClearQuestions();
            this.maxTopics = maxTopicCount;
            this.Questions.AddRange(questions);
            this.systemPrompt = StringTable.odr() + JsonConvert.SerializeObject(topics) + StringTable.oby();
        }

        private void NotifyStopped()
        {
            // IsBusy is cleared before raising Stopped so handlers see the tagger as idle.
            this.IsBusy = false;
            this.Stopped?.Invoke();
        }

        private List<QuizQuestion> TakeNextBatch()
        {
            int total = this.Questions.Count;
            // An empty result is what TagNextBatch treats as completion.
            if (total == 0 || this.batchOffset >= total)
            {
                return new List<QuizQuestion>();
            }
            // With 25 questions and BatchSize 10, successive calls return 10, 10 and min(10,
            // 25-20)=5 questions, then an empty list.
            int count = Math.Min(this.BatchSize, total - this.batchOffset);
            // GetRange copies the list but not the questions, so tagging the batch updates the
            // same objects held in Questions.
            List<QuizQuestion> result = this.Questions.GetRange(this.batchOffset, count);
            this.batchOffset += count;
            return result;
        }

        public void ClearQuestions()
        {
            this.Questions.Clear();
            this.batchOffset = 0;
        }

        /// <summary>
        /// Restart sends from the first question again and clears AutoAdvance, which a stop set.
        /// </summary>
        public void Restart()
        {
            this.batchOffset = 0;
            // Cleared first, because TagNextBatch would otherwise stop straight away after an
            // earlier stop.
            this.AutoAdvance = false;
            TagNextBatch();
        }

        private void TagNextBatch()
        {
            // Checked before every send; setting AutoAdvance while a request is pending lets that
            // reply be applied, and the chain ends on the following call.
            if (this.AutoAdvance)
            {
                this.NotifyStopped();
                return;
            }
            this.IsBusy = true;
            List<Dictionary<string, string>> messages = new List<Dictionary<string, string>>();
            messages.Add(new Dictionary<string, string>
            {
                { StringTable.CachedText289(), StringTable.CachedText301() },
                { StringTable.CachedText290(), this.systemPrompt }
            });
            // The offset moves past this batch before the request, so a failed batch is not sent
            // again.
            List<QuizQuestion> currentBatch = this.TakeNextBatch();
            if (currentBatch.Count == 0)
            {
                this.IsBusy = false;
                this.Completed?.Invoke(this.Questions);
                return;
            }
            List<string> questionTexts = new List<string>();
            int batchCount = currentBatch.Count;
            foreach (QuizQuestion item in currentBatch)
            {
                string questionText = StringTable.ods() + item.Describe();
                questionText = StringTable.odt() + item.RenderPlainText(StringTable.CachedText148());
                // Options are appended only for multiple-choice questions that have at least one
                // option.
                if (item.IsMultipleChoice() && item.Options.Count > 0)
                {
                    questionText = questionText + StringTable.odu() + string.Join(StringTable.CachedText148(), item.Options);
                }
                questionTexts.Add(questionText);
            }
            // Each suffix switches between two texts depending on whether more than one topic is
            // allowed or more than one question is sent.
            string topicSuffix = ((this.maxTopics > 1) ? StringTable.CachedText101() : StringTable.CachedText54());
            string questionSuffix = ((batchCount > 1) ? StringTable.CachedText101() : StringTable.CachedText54());
            string questionsJson = JsonConvert.SerializeObject(questionTexts);
            string syllabusText = StringTable.CachedText54();
            // The syllabus from the active profile is wrapped and included only when it is
            // non-empty.
            string syllabus = AppEnvironment.ActiveProfile.DeploySettings.Syllabus;
            if (!string.IsNullOrEmpty(syllabus))
            {
                syllabusText = StringTable.odv() + syllabus + StringTable.odw();
            }
            // Arguments are positional, and questionSuffix fills three placeholders, so the order
            // must match the format string.
            string userPrompt = string.Format(StringTable.odx(), questionSuffix, questionSuffix, this.maxTopics, topicSuffix, syllabusText, this.schemaExample, questionSuffix, questionsJson);
            messages.Add(new Dictionary<string, string>
            {
                { StringTable.CachedText289(), StringTable.CachedText302() },
                { StringTable.CachedText290(), userPrompt }
            });
            // The callback continues the chain itself, so tagging proceeds one request at a time.
            this.apiClient.SendUsageReport(messages, 0.0f, delegate (ApiResponse response)
            {
                if (!response.IsSuccess())
                {
                    // A failed request is reported and the next batch follows immediately, without
                    // the one-second pause.
                    this.ErrorReported?.Invoke(response.GetMessage());
                    this.TagNextBatch();
                }
                else
                {
                    try
                    {
                        // The reply text is read by key, then by path, then by the same content
                        // key used when building the messages.
                        string content = JsonHelper.GetByPath<Dictionary<string, object>>(response.GetValue<Dictionary<string, object>>(StringTable.mnv()), StringTable.mny())[StringTable.CachedText290()].ToString();
                        if (!content.StartsWith(StringTable.CachedText234()))
                        {
                            Match match = this.codeBlockRegex.Match(content);
                            if (match.Success)
                            {
                                // If the pattern does not match, the reply is parsed unchanged.
                                content = match.Groups[1].Value.Trim();
                            }
                        }
                        List<Dictionary<string, object>> results = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(content);
                        // Results are matched to questions by position; more results than
                        // questions throws and is reported below, while fewer leave the remaining
                        // questions untouched.
                        for (int i = 0; i < results.Count; i++)
                        {
                            currentBatch[i].ApplyAITopics(results[i]);
                        }
                        this.BatchTagged?.Invoke(currentBatch);
                        // Waits 1000 ms before requesting the next batch.
                        TaskRunner.Run(delegate
                        {
                            this.TagNextBatch();
                        }, 1000);
                    }
                    catch
                    {
                        // Any failure while parsing or applying the reply is reported with a fixed
                        // message, and questions tagged before the failure keep their changes.
                        this.ErrorReported?.Invoke(StringTable.mnz());
                        this.TagNextBatch();
                    }
                }
            });
        }

        /// <summary>
        /// Occurs after each batch of questions has been tagged.
        /// </summary>
        public event Action<List<QuizQuestion>> BatchTagged;

        /// <summary>
        /// Occurs when no questions are left to send.
        /// </summary>
        public event Action<List<QuizQuestion>> Completed;

        /// <summary>
        /// Occurs when tagging ends because <see cref="AutoAdvance"/> is set.
        /// </summary>
        public event Action Stopped;

        /// <summary>
        /// Occurs with a message when a batch could not be tagged.
        /// </summary>
        public event Action<string> ErrorReported;

        /// <summary>
        /// Gets or sets the questions that are queued for tagging.
        /// </summary>
        public List<QuizQuestion> Questions { get; set; } = new List<QuizQuestion>();

        /// <summary>
        /// Gets or sets a value that makes tagging end before the next batch is sent.
        /// </summary>
        public bool AutoAdvance { get; set; }

        /// <summary>
        /// Gets a value indicating whether tagging is currently in progress.
        /// </summary>
        public bool IsBusy { get; private set; }

        /// <summary>
        /// Gets or sets how many questions are sent in one request. Default is 10.
        /// </summary>
        public int BatchSize { get; set; } = 10;
    }
}
