/*
 * Walks through parallel lists of questions and answers one pair at a time, asks ApiClient for a
 * reply about each pair, and collects the strings each reply contains. Restart resets the position
 * and calls ProcessNext, which either stops, finishes, or builds a two-message request. The reply
 * arrives in OnResponse, which parses a JSON string array, appends it to the shared collected
 * list, raises BatchReceived, advances index and hands ContinueNext to TaskRunner so the cycle
 * repeats. The loop ends by raising Stopped when StopRequested is set, Completed once index passes
 * the last question, or Failed on a bad reply, after which nothing further is scheduled.
 */
namespace Adapters
{
    using Localization;
    using App.Search;
    using Dialogs;
    using Editor;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    
    internal class AnswerValidator
    {
        /// <summary>
        /// Drives the loop: ProcessNext runs until index reaches Questions.Count, so its count sets
        /// how many requests are made.
        /// </summary>
        private List<string> questions = new List<string>();

        /// <summary>
        /// Read at the same index as Questions, so it needs at least as many items; a shorter list
        /// makes ProcessNext throw when it indexes past the end.
        /// </summary>
        private List<string> answers = new List<string>();

        /// <summary>
        /// Appended to the instruction message only when it is neither null nor empty.
        /// </summary>
        private string extraNote = StringTable.CachedText54();

        /// <summary>
        /// Accumulates every parsed string across all replies and is the list handed to Completed;
        /// Restart does not clear it, so a second run adds to what the first run left.
        /// </summary>
        private List<string> collected = new List<string>();

        /// <summary>
        /// Used only when a reply does not start with StringTable.CachedText234(); group 1 of a
        /// match becomes the text to parse. Singleline lets the pattern's dot cross line breaks, so
        /// a block spanning several lines can still match.
        /// </summary>
        private Regex jsonBlockRegex = new Regex(StringTable.nzs(), RegexOptions.Singleline);

        /// <summary>
        /// Backing delegates for the four events; each is copied to a local before being invoked,
        /// so a concurrent unsubscribe cannot null the field between the check and the call.
        /// </summary>
        private Action<List<string>> batchReceived;

        private Action<List<string>> completed;

        private Action stopped;

        private Action<string> failed;

        public const string Empty = "";

        /// <summary>
        /// Value passed to TaskRunner.Run between a successful reply and the next request.
        /// </summary>
        public const int BatchDelayMs = 1000;

        /// <summary>
        /// Set by Restart and cleared on stop or completion; outside code can only read it through
        /// IsRunning.
        /// </summary>
        private bool isRunning;

        /// <summary>
        /// Checked at the top of each ProcessNext, so a request already sent still has its reply
        /// handled and the stop takes effect before the next one. Restart does not reset it.
        /// </summary>
        private bool stopRequested;

        /// <summary>
        /// Position of the current question; it advances only after a reply is parsed successfully.
        /// </summary>
        private int index;

        private ApiClient apiClient;

        public event Action<List<string>> BatchReceived
        {
            // Lock-free subscribe: combine with a snapshot, then CompareExchange installs the
            // result only if the field still holds that snapshot; if another thread changed it in
            // between, the loop retries with the new value so no handler is lost.
            add
            {
                Action<List<string>> current = this.batchReceived;
                Action<List<string>> previous;
                do
                {
                    previous = current;
                    Action<List<string>> combined = (Action<List<string>>)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<Action<List<string>>>(ref this.batchReceived, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            // Same compare-and-swap loop as add, using Delegate.Remove; the other three events
            // follow this pattern.
            remove
            {
                Action<List<string>> current = this.batchReceived;
                Action<List<string>> previous;
                do
                {
                    previous = current;
                    Action<List<string>> combined = (Action<List<string>>)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<Action<List<string>>>(ref this.batchReceived, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        public event Action<List<string>> Completed
        {
            add
            {
                Action<List<string>> current = this.completed;
                Action<List<string>> previous;
                do
                {
                    previous = current;
                    Action<List<string>> combined = (Action<List<string>>)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<Action<List<string>>>(ref this.completed, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                Action<List<string>> current = this.completed;
                Action<List<string>> previous;
                do
                {
                    previous = current;
                    Action<List<string>> combined = (Action<List<string>>)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<Action<List<string>>>(ref this.completed, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        public event Action Stopped
        {
            add
            {
                Action current = this.stopped;
                Action previous;
                do
                {
                    previous = current;
                    Action combined = (Action)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<Action>(ref this.stopped, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                Action current = this.stopped;
                Action previous;
                do
                {
                    previous = current;
                    Action combined = (Action)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<Action>(ref this.stopped, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        public event Action<string> Failed
        {
            add
            {
                Action<string> current = this.failed;
                Action<string> previous;
                do
                {
                    previous = current;
                    Action<string> combined = (Action<string>)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<Action<string>>(ref this.failed, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                Action<string> current = this.failed;
                Action<string> previous;
                do
                {
                    previous = current;
                    Action<string> combined = (Action<string>)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<Action<string>>(ref this.failed, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        public List<string> Questions
        {
            get { return this.questions; }
            set { this.questions = value; }
        }

        public List<string> Answers
        {
            get { return this.answers; }
            set { this.answers = value; }
        }

        public string ExtraNote
        {
            get { return this.extraNote; }
            set { this.extraNote = value; }
        }

        public bool StopRequested
        {
            get { return this.stopRequested; }
            set { this.stopRequested = value; }
        }

        public bool IsRunning
        {
            get { return this.isRunning; }
        }

        /// <summary>
        /// Each instance owns its own ApiClient for all of its requests.
        /// </summary>
        public AnswerValidator()
        {
            this.apiClient = new ApiClient();
        }

        /// <summary>
        /// Clears the running flag before raising Stopped, so handlers already see IsRunning as
        /// false.
        /// </summary>
        private void HandleStop()
        {
            this.isRunning = false;
            Action stopped = this.stopped;
            if (stopped != null)
                stopped();
        }

        /// <summary>
        /// Starts or restarts from the first question; collected and StopRequested keep their
        /// current values.
        /// </summary>
        public void Restart()
        {
            this.index = 0;
            this.isRunning = true;
            this.ProcessNext();
        }

        private void ProcessNext()
        {
            if (this.StopRequested)
            {
                this.HandleStop();
                return;
            }
            // With an empty Questions list the first call lands here and raises Completed at once
            // with whatever collected holds.
            if (this.index >= this.Questions.Count)
            {
                this.isRunning = false;
                Action<List<string>> completed = this.completed;
                if (completed != null)
                    completed(this.collected);
                return;
            }
            // Falls back to CachedText54() when the active profile has no syllabus; otherwise the
            // syllabus is wrapped between nzt() and CachedText128().
            string syllabusNote = StringTable.CachedText54();
            string syllabus = AppEnvironment.ActiveProfile.DeploySettings.Syllabus;
            if (!string.IsNullOrEmpty(syllabus))
                syllabusNote = StringTable.nzt() + syllabus + StringTable.CachedText128();
            // The question and answer at the current index are spliced between fixed StringTable
            // fragments, followed by the syllabus note.
            string prompt = StringTable.nzu() + this.Questions[this.index] + StringTable.nzv() + this.Answers[this.index] + StringTable.nzw() + syllabusNote + StringTable.nzx();
            List<Dictionary<string, string>> messages = new List<Dictionary<string, string>>();
            // Each message is a two-entry dictionary; the CachedText290() key holds the text, and
            // the same key is read back from the reply in OnResponse.
            messages.Add(new Dictionary<string, string>() { { StringTable.CachedText289(), StringTable.CachedText301() }, { StringTable.CachedText290(), prompt } });
            string instructions = StringTable.nzy();
            if (!string.IsNullOrEmpty(this.ExtraNote))
                instructions += this.ExtraNote;
            messages.Add(new Dictionary<string, string>() { { StringTable.CachedText289(), StringTable.CachedText302() }, { StringTable.CachedText290(), instructions } });
            // OnResponse receives the reply; ProcessNext returns without waiting, so control
            // continues only through that callback.
            this.apiClient.SendUsageReport(messages, 0.0f, new Action<ApiResponse>(this.OnResponse));
        }

        private void OnResponse(ApiResponse response)
        {
            // On a failed request the message is passed to Failed and nothing is scheduled, so
            // processing halts at the current index.
            if (!response.IsSuccess())
            {
                Action<string> failed = this.failed;
                if (failed != null)
                    failed(response.GetMessage());
            }
            else
            {
                try
                {
                    // Navigates the reply by the paths mnv() and mny() to a dictionary whose
                    // CachedText290() entry holds the text; any missing key or failed cast lands
                    // in the catch.
                    Dictionary<string, object> dictionary = JsonHelper.GetByPath<Dictionary<string, object>>(response.GetValue<Dictionary<string, object>>(StringTable.mnv()), StringTable.mny());
                    string content = dictionary[StringTable.CachedText290()].ToString();
                    // Text that already starts with CachedText234() is parsed as it is; otherwise
                    // the regex extracts the block, and if it does not match, the whole text is
                    // tried.
                    if (!content.StartsWith(StringTable.CachedText234()))
                    {
                        Match match = this.jsonBlockRegex.Match(content);
                        if (match.Success)
                            content = match.Groups[1].Value.Trim();
                    }
                    // Must be a JSON array of strings; a null result makes AddRange throw, and
                    // that exception is caught as well.
                    List<string> stringList = JsonConvert.DeserializeObject<List<string>>(content);
                    this.collected.AddRange(stringList);
                    Action<List<string>> batchReceived = this.batchReceived;
                    if (batchReceived != null)
                        batchReceived(stringList);
                    // Advanced only after the batch is stored and reported, so a failure above
                    // leaves index on the same question.
                    ++this.index;
                    // Schedules the next step through TaskRunner instead of calling ProcessNext
                    // directly from this callback.
                    TaskRunner.Run(new Action(this.ContinueNext), BatchDelayMs);
                }
                catch
                {
                    // Any parsing or lookup exception is reported with the fixed message mnz()
                    // rather than the exception text, and processing stops here.
                    Action<string> failed = this.failed;
                    if (failed != null)
                        failed(StringTable.mnz());
                }
            }
        }

        /// <summary>
        /// Parameterless wrapper so ProcessNext can be handed to TaskRunner as an Action.
        /// </summary>
        private void ContinueNext()
        {
            this.ProcessNext();
        }
    }
}
