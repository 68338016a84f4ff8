/*
 * Sends quiz questions to ApiClient in batches and collects one result dictionary per qualifying
 * question, which CountMismatches later tallies. Load replaces the question list, and Restart
 * rewinds position and calls SendBatch. SendBatch slices the next batch with TakeNextBatch, keeps
 * only multiple-choice questions with a valid answer and an explanation, serializes them into a
 * prompt and sends it. The reply callback either appends the parsed results to Results, raises the
 * batch handlers and schedules the next SendBatch, or rewinds position so RetryLater can repeat
 * the batch. Stopping, finishing and failing are reported through the handlers registered by the
 * Add methods.
 */
namespace Adapters
{
    using Localization;
    using App.Search;
    using Dialogs;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    
    internal class ExplanationReviewer
    {
        /// <summary>
        /// Holds CachedText54() until Load sets it to oae(); it is sent as the first message of
        /// every batch.
        /// </summary>
        private string systemMessage = StringTable.CachedText54();

        /// <summary>
        /// JSON of a one-item sample list built in the constructor and embedded in each prompt to
        /// show the expected reply shape.
        /// </summary>
        private string responseFormat = StringTable.CachedText54();

        private Regex jsonBlockRegex = new Regex(StringTable.nzs(), RegexOptions.Singleline);

        private List<QuizQuestion> questions = new List<QuizQuestion>();

        /// <summary>
        /// Number of delayed retries allowed after consecutive failures before Failed is raised;
        /// with 4, a batch is attempted at most five times in a row.
        /// </summary>
        private int maxRetries = 4;

        /// <summary>
        /// Grows across batches and runs; Load, Reset and Restart do not clear it, and Finish hands
        /// this same list object to the completed handlers.
        /// </summary>
        public List<Dictionary<string, object>> Results = new List<Dictionary<string, object>>();

        public const string SystemPrompt = "You will be provided some multi-choice exam/test questions. These contents were provided by examiners. The problem is that during the content creation using a custom tool, the examiners sometimes mistakenly select the wrong option while providing a correct explanation/solution that supports a different option in the list. Your task is to read the questions, options, selected options and explanations. Figure out if the explanation points to the selected option or a different option in the list. The goal is to point out questions where the examiners might have mistaken checked the wrong option during data entry. ";

        /// <summary>
        /// Pause value passed to TaskRunner after a successful batch.
        /// </summary>
        public const int ShortDelayMs = 1000;

        /// <summary>
        /// Pause value passed to TaskRunner before a failed batch is retried.
        /// </summary>
        public const int RetryDelayMs = 10000;

        /// <summary>
        /// Consecutive failures since the last successful batch; only a success resets it to zero.
        /// </summary>
        private int retryCount;

        /// <summary>
        /// Index of the first question not yet taken; TakeNextBatch advances it and the failure
        /// paths move it back.
        /// </summary>
        private int position;

        /// <summary>
        /// Upper bound on questions per request; the last batch may be smaller.
        /// </summary>
        private int batchSize = 10;

        private ApiClient apiClient;

        private Action<List<Dictionary<string, object>>> batchReceived;

        private Action<List<Dictionary<string, object>>> completed;

        private Action stopped;

        private Action<string> failed;

        private bool isRunning;

        private bool stopRequested;

        /// <summary>
        /// Registers a handler on the batch-results delegate, which is raised with each batch's
        /// parsed results. It uses the same compare-and-swap loop as the other registration
        /// methods, so concurrent calls do not lose handlers.
        /// </summary>
        public void AddFailed(Action<List<Dictionary<string, object>>> handler)
        {
            Action<List<Dictionary<string, object>>> current = this.batchReceived;
            Action<List<Dictionary<string, object>>> previous;
            do
            {
                previous = current;
                Action<List<Dictionary<string, object>>> combined = (Action<List<Dictionary<string, object>>>)System.Delegate.Combine(previous, handler);
                current = System.Threading.Interlocked.CompareExchange<Action<List<Dictionary<string, object>>>>(ref this.batchReceived, combined, previous);
            }
            while ((object)current != (object)previous);
        }

        /// <summary>
        /// Unregisters a handler from the batch-results delegate.
        /// </summary>
        public void RemoveFailed(Action<List<Dictionary<string, object>>> handler)
        {
            Action<List<Dictionary<string, object>>> current = this.batchReceived;
            Action<List<Dictionary<string, object>>> previous;
            do
            {
                previous = current;
                Action<List<Dictionary<string, object>>> combined = (Action<List<Dictionary<string, object>>>)System.Delegate.Remove(previous, handler);
                current = System.Threading.Interlocked.CompareExchange<Action<List<Dictionary<string, object>>>>(ref this.batchReceived, combined, previous);
            }
            while ((object)current != (object)previous);
        }

        /// <summary>
        /// Registers a handler that Finish raises with the full Results list.
        /// </summary>
        public void AddCompleted(Action<List<Dictionary<string, object>>> handler)
        {
            Action<List<Dictionary<string, object>>> current = this.completed;
            Action<List<Dictionary<string, object>>> previous;
            do
            {
                previous = current;
                Action<List<Dictionary<string, object>>> combined = (Action<List<Dictionary<string, object>>>)System.Delegate.Combine(previous, handler);
                current = System.Threading.Interlocked.CompareExchange<Action<List<Dictionary<string, object>>>>(ref this.completed, combined, previous);
            }
            while ((object)current != (object)previous);
        }

        public void RemoveCompleted(Action<List<Dictionary<string, object>>> handler)
        {
            Action<List<Dictionary<string, object>>> current = this.completed;
            Action<List<Dictionary<string, object>>> previous;
            do
            {
                previous = current;
                Action<List<Dictionary<string, object>>> combined = (Action<List<Dictionary<string, object>>>)System.Delegate.Remove(previous, handler);
                current = System.Threading.Interlocked.CompareExchange<Action<List<Dictionary<string, object>>>>(ref this.completed, combined, previous);
            }
            while ((object)current != (object)previous);
        }

        /// <summary>
        /// Registers a parameterless handler on the stop delegate, which HandleStop raises.
        /// </summary>
        public void AddFailed(Action handler)
        {
            Action current = this.stopped;
            Action previous;
            do
            {
                previous = current;
                Action combined = (Action)System.Delegate.Combine(previous, handler);
                current = System.Threading.Interlocked.CompareExchange<Action>(ref this.stopped, combined, previous);
            }
            while ((object)current != (object)previous);
        }

        /// <summary>
        /// Unregisters a handler from the stop delegate.
        /// </summary>
        public void RemoveFailed(Action handler)
        {
            Action current = this.stopped;
            Action previous;
            do
            {
                previous = current;
                Action combined = (Action)System.Delegate.Remove(previous, handler);
                current = System.Threading.Interlocked.CompareExchange<Action>(ref this.stopped, combined, previous);
            }
            while ((object)current != (object)previous);
        }

        /// <summary>
        /// Registers a handler on the failure delegate, which receives a formatted message.
        /// </summary>
        public void AddFailed(Action<string> handler)
        {
            Action<string> current = this.failed;
            Action<string> previous;
            do
            {
                previous = current;
                Action<string> combined = (Action<string>)System.Delegate.Combine(previous, handler);
                current = System.Threading.Interlocked.CompareExchange<Action<string>>(ref this.failed, combined, previous);
            }
            while ((object)current != (object)previous);
        }

        public void RemoveFailed(Action<string> handler)
        {
            Action<string> current = this.failed;
            Action<string> previous;
            do
            {
                previous = current;
                Action<string> combined = (Action<string>)System.Delegate.Remove(previous, handler);
                current = System.Threading.Interlocked.CompareExchange<Action<string>>(ref this.failed, combined, previous);
            }
            while ((object)current != (object)previous);
        }

        /// <summary>
        /// The setter swaps the list object itself, so a later Reset or Load clears and refills
        /// whatever list was assigned, including a caller's own list.
        /// </summary>
        public List<QuizQuestion> Questions
        {
            get { return this.questions; }
            set { this.questions = value; }
        }

        public bool StopRequested
        {
            get { return this.stopRequested; }
            set { this.stopRequested = value; }
        }

        public int MaxRetries
        {
            get { return this.maxRetries; }
            set { this.maxRetries = value; }
        }

        public bool IsRunning
        {
            get { return this.isRunning; }
        }

        public int BatchSize
        {
            get { return this.batchSize; }
            set { this.batchSize = value; }
        }

        /// <summary>
        /// The sample entries map nzz() to oaa(), oab() to true and oac() to oad(). CountMismatches
        /// later reads the oab() key from each result as a boolean, so replies must carry that key.
        /// </summary>
        public ExplanationReviewer()
        {
            List<Dictionary<string, object>> sample = new List<Dictionary<string, object>>();
            sample.Add(new Dictionary<string, object>() { { StringTable.nzz(), StringTable.oaa() }, { StringTable.oab(), true }, { StringTable.oac(), StringTable.oad() } });
            this.responseFormat = JsonConvert.SerializeObject(sample);
            this.apiClient = new ApiClient();
        }

        /// <summary>
        /// Replaces the queued questions and rewinds position; Results and retryCount are left
        /// untouched.
        /// </summary>
        public void Load(List<QuizQuestion> items)
        {
            this.Reset();
            this.Questions.AddRange(items);
            this.systemMessage = StringTable.oae();
        }

        /// <summary>
        /// Clears the running flag, then raises the stop handlers.
        /// </summary>
        private void HandleStop()
        {
            this.isRunning = false;
            Action stopped = this.stopped;
            if (stopped != null)
                stopped();
        }

        /// <summary>
        /// Public, so callers can end a run early and receive the results gathered so far.
        /// </summary>
        public void Finish()
        {
            this.isRunning = false;
            Action<List<Dictionary<string, object>>> completed = this.completed;
            if (completed != null)
                completed(this.Results);
        }

        /// <summary>
        /// Example: with 25 questions, BatchSize 10 and position 20, takeCount is min(10, 5) = 5;
        /// the method returns items 20 to 24 and moves position to 25, so the next call returns an
        /// empty list.
        /// </summary>
        private List<QuizQuestion> TakeNextBatch()
        {
            int count = this.Questions.Count;
            if (count == 0 || this.position >= count)
                return new List<QuizQuestion>();
            int takeCount = Math.Min(this.BatchSize, count - this.position);
            List<QuizQuestion> batch = this.Questions.GetRange(this.position, takeCount);
            this.position += takeCount;
            return batch;
        }

        public void Reset()
        {
            this.Questions.Clear();
            this.position = 0;
        }

        /// <summary>
        /// Does not clear Results or StopRequested, so if StopRequested is still set it stops
        /// immediately.
        /// </summary>
        public void Restart()
        {
            this.position = 0;
            this.SendBatch();
        }

        public void SendBatch()
        {
            // Checked before each batch, so a request already in flight still completes and its
            // reply is processed.
            if (this.StopRequested)
            {
                this.HandleStop();
            }
            else
            {
                // Set before the batch is taken, so an empty batch still goes through Finish,
                // which clears the flag.
                this.isRunning = true;
                List<Dictionary<string, string>> prompts = new List<Dictionary<string, string>>();
                prompts.Add(new Dictionary<string, string>() { { StringTable.CachedText289(), StringTable.CachedText301() }, { StringTable.CachedText290(), this.systemMessage } });
                List<QuizQuestion> batch = this.TakeNextBatch();
                if (batch.Count == 0)
                {
                    this.Finish();
                }
                else
                {
                    List<Dictionary<string, object>> samples = new List<Dictionary<string, object>>();
                    List<QuizQuestion> included = new List<QuizQuestion>();
                    foreach (QuizQuestion question in batch)
                    {
                        // Only questions that pass all four checks are sent; the rest never reach
                        // Results, so Results can hold fewer entries than Questions.
                        if (question.IsMultipleChoice() && question.IsAnswerValid() && question.GetAnswerNumber() >= 1 && question.HasExplanation())
                        {
                            Dictionary<string, object> sample = new Dictionary<string, object>();
                            sample[StringTable.CachedText291()] = question.Describe();
                            sample[StringTable.mne()] = question.RenderPlainText(StringTable.CachedText148());
                            List<string> options = new List<string>();
                            for (int index = 0; index < question.Options.Count; ++index)
                                options.Add(StringTable.lve() + char.ConvertFromUtf32(index + 65) + StringTable.oaf() + question.Options[index]);
                            sample[StringTable.mnf()] = options;
                            // GetAnswerNumber is one-based: an answer number of 3 picks
                            // options[2], the entry labelled C. It must not exceed the option
                            // count.
                            sample[StringTable.nbk()] = options[question.GetAnswerNumber() - 1];
                            sample[StringTable.mng()] = question.Explanation;
                            samples.Add(sample);
                            included.Add(question);
                        }
                    }
                    // When no question in the batch qualifies, position has already advanced, so
                    // this moves straight to the next batch without sending a request.
                    if (samples.Count == 0)
                    {
                        this.SendBatch();
                    }
                    else
                    {
                        int count = samples.Count;
                        // Chooses CachedText101() when more than one sample is sent; count and
                        // this suffix each fill two slots of the oag() format.
                        string plural = count > 1 ? StringTable.CachedText101() : StringTable.CachedText54();
                        string json = JsonConvert.SerializeObject(samples);
                        string prompt = string.Format(StringTable.oag(), count, plural, json, count, plural, this.responseFormat);
                        prompts.Add(new Dictionary<string, string>() { { StringTable.CachedText289(), StringTable.CachedText302() }, { StringTable.CachedText290(), prompt } });
                        this.apiClient.SendUsageReport(prompts, 0.0f, (Action<ApiResponse>)(response =>
                 {
                     if (!response.IsSuccess())
                     {
                         // Moves back by batch.Count, not by the number of samples sent, so the
                         // whole slice is taken again, including skipped questions; Max keeps
                         // position from going below zero.
                         this.position = Math.Max(0, this.position - batch.Count);
                         this.RetryLater();
                     }
                     else
                     {
                         try
                         {
                             string content = JsonHelper.GetByPath<Dictionary<string, object>>(response.GetValue<Dictionary<string, object>>(StringTable.mnv()), StringTable.mny())[StringTable.CachedText290()].ToString();
                             // Backticks are stripped from both ends only when the text starts
                             // with pcc(); the regex fallback then handles text that still does
                             // not start with CachedText234().
                             if (content.StartsWith(StringTable.pcc()))
                                 content = content.Trim('`');
                             if (!content.StartsWith(StringTable.CachedText234()))
                             {
                                 Match match = this.jsonBlockRegex.Match(content);
                                 if (match.Success)
                                     content = match.Groups[1].Value.Trim();
                             }
                             List<Dictionary<string, object>> objectList = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(content);
                             int resultCount = objectList.Count;
                             // On a count mismatch, position is rewound and Failed is raised, but
                             // no retry or continuation is scheduled, so the run halts until it is
                             // restarted.
                             if (resultCount != included.Count)
                             {
                                 this.position = Math.Max(0, this.position - batch.Count);
                                 Action<string> failed = this.failed;
                                 if (failed != null)
                                     failed(string.Format(StringTable.pcd(), resultCount, batch.Count) + string.Format(StringTable.pce(), this.position, this.Questions.Count));
                             }
                             else
                             {
                                 // Results are matched to questions purely by order: the i-th
                                 // reply item gets included[i] stored under mne(), replacing the
                                 // plain-text rendering that key held in the request.
                                 for (int index = 0; index < resultCount; ++index)
                                     objectList[index][StringTable.mne()] = included[index];
                                 this.Results.AddRange(objectList);
                                 // A success restores the full retry budget for the batches that
                                 // follow.
                                 this.retryCount = 0;
                                 Action<List<Dictionary<string, object>>> batchReceived = this.batchReceived;
                                 if (batchReceived != null)
                                     batchReceived(objectList);
                                 TaskRunner.Run(new Action(this.ContinueNext), ShortDelayMs);
                             }
                         }
                         catch (Exception)
                         {
                             // Parse and lookup errors are treated like a failed request: position
                             // is rewound and the batch is retried.
                             this.position = Math.Max(0, this.position - batch.Count);
                             this.RetryLater();
                         }
                     }
                 }));
                    }
                }
            }
        }

        /// <summary>
        /// Counts results whose oab() value converts to false; a result without that key throws
        /// KeyNotFoundException.
        /// </summary>
        public int CountMismatches()
        {
            int mismatches = 0;
            foreach (Dictionary<string, object> result in this.Results)
            {
                if (!Convert.ToBoolean(result[StringTable.oab()]))
                    ++mismatches;
            }
            return mismatches;
        }

        private void RetryLater()
        {
            // Example with MaxRetries 4: failures one to four each schedule a retry and raise
            // retryCount to 4. The fifth consecutive failure is reported through Failed with the
            // current position and total, and nothing more is scheduled.
            if (this.retryCount >= this.MaxRetries)
            {
                Action<string> failed = this.failed;
                if (failed == null)
                    return;
                failed(string.Format(StringTable.oah(), this.position, this.Questions.Count));
            }
            else
            {
                ++this.retryCount;
                TaskRunner.Run(new Action(this.ContinueNext), RetryDelayMs);
            }
        }

        /// <summary>
        /// Parameterless wrapper handed to TaskRunner so SendBatch can run again.
        /// </summary>
        private void ContinueNext()
        {
            this.SendBatch();
        }
    }
}
