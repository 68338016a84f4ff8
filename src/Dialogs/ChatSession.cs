/*
 * Keeps a chat history behind a fixed prompt, sends it through ApiClient, and then either appends
 * the reply or rolls back the turn. AddUserEntry appends a user turn. Send builds a list made of
 * the prompt entry followed by at most MaxEntries of the newest entries, remembers the entry that
 * was last, and hands ApiClient a callback. That callback, OnResponse, appends a bot entry and
 * raises the answered handlers with the reply text. On failure it removes the remembered entry and
 * raises the failed handlers instead. Adding the user entry before Send matters, because a failed
 * turn drops whatever entry was last at send time.
 */
namespace Dialogs
{
    using Expressions;
    using Localization;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    internal class ChatSession
    {
        private ApiClient apiClient;
        private List<ChatMessage> entries = new List<ChatMessage>();
        private string prompt = StringTable.CachedText54();
        /// <summary>
        /// Window size for BuildMessages. With the default 10 and a history of 14 entries, only
        /// entries 4 to 13 are sent. The prompt entry is always added and does not count toward the
        /// limit.
        /// </summary>
        private int maxEntries = 10;
        /// <summary>
        /// Sent unchanged with every request, and no member here changes it.
        /// </summary>
        private float temperature = 0.2f;
        private Action<string> failed;
        private Action<string> answered;

        public ChatSession(string prompt)
        {
            this.Prompt(prompt);
            this.apiClient = new ApiClient();
        }

        public void AddUserEntry(string text)
        {
            ChatMessage item = new ChatMessage(text, false);
            this.Entries().Add(item);
        }

        /// <summary>
        /// The start index is clamped at 0, so a short history is sent whole. For example, with 3
        /// entries and a window of 10, Math.Max(-7, 0) gives 0. A window of 0 or less leaves only
        /// the prompt entry in the list.
        /// </summary>
        private List<Dictionary<string, string>> BuildMessages()
        {
            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
            list.Add(new Dictionary<string, string> { 
                { 
                    StringTable.CachedText289(),
                    StringTable.CachedText301()
                },
                { 
                    StringTable.CachedText290(),
                    this.Prompt()
                }
            });
            for (int i = Math.Max(this.Entries().Count - this.MaxEntries(), 0); i < this.Entries().Count; i++)
            {
                list.Add(this.Entries()[i].ToDictionary());
            }
            return list;
        }

        /// <summary>
        /// Returns null for an empty history instead of throwing.
        /// </summary>
        public ChatMessage LastEntry()
        {
            if (this.Entries().Count == 0)
            {
                return null;
            }
            return this.Entries()[this.Entries().Count - 1];
        }

        /// <summary>
        /// Clears the same list object in place, so any caller still holding the list from
        /// Entries() sees it emptied.
        /// </summary>
        public void ResetWithPrompt(string prompt)
        {
            this.Entries().Clear();
            this.Prompt(prompt);
        }

        /// <summary>
        /// The message list is fixed before the call, so entries added while a request is pending
        /// are not sent. The captured entry lets OnResponse remove exactly that entry even after
        /// others have been appended.
        /// </summary>
        public void Send()
        {
            List<Dictionary<string, string>> messages = this.BuildMessages();
            ChatMessage sent = this.LastEntry();
            this.apiClient.SendUsageReport(messages, this.temperature, new Action<ApiResponse>(r => this.OnResponse(r, sent)));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public List<ChatMessage> Entries() {
            return this.entries;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Entries(List<ChatMessage> value) {
            this.entries = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string Prompt() {
            return this.prompt;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Prompt(string value) {
            this.prompt = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int MaxEntries() {
            return this.maxEntries;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void MaxEntries(int value) {
            this.maxEntries = value;
        }

        /// <summary>
        /// Lock-free add: combine the handler with the value just read, and store the result only
        /// if the field still holds that value. If another thread changed the field in between,
        /// CompareExchange returns the newer value and the loop retries with it, so concurrent
        /// changes are not lost.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void AddFailed(Action<string> handler) {
            Action<string> previous;
            Action<string> current = this.failed;
            do
            {
                previous = current;
                Action<string> combined = (Action<string>) Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange<Action<string>>(ref this.failed, combined, previous);
            }
            while (current != previous);
            return;
        }

        /// <summary>
        /// Uses the same retry loop as AddFailed. Delegate.Remove drops the last occurrence of the
        /// handler and leaves the list unchanged if the handler is absent.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void RemoveFailed(Action<string> handler) {
            Action<string> previous;
            Action<string> current = this.failed;
            do
            {
                previous = current;
                Action<string> combined = (Action<string>) Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange<Action<string>>(ref this.failed, combined, previous);
            }
            while (current != previous);
        }

        private void OnResponse(ApiResponse response, ChatMessage sent) {
            if (!response.IsSuccess())
            {
                // Drops the entry that was last when sent, assumed to be the user entry, so a failed
                // turn is not resent; nothing is removed if it is no longer in the history.
                this.Entries().Remove(sent);
                if ((this.failed != null) && true)
                {
                    this.failed(response.GetMessage());
                }
            }
            else
            {
                // The reply text is read in three steps: the dictionary under StringTable.mnv(),
                // then the path StringTable.mny() inside it, then the same text key that
                // ChatMessage uses. A missing key, a wrong type or a null at any step throws and
                // lands in the catch.
                try
                {
                    string str = App.Search.JsonHelper.GetByPath<Dictionary<string, object>>(response.GetValue<Dictionary<string, object>>(StringTable.mnv()), StringTable.mny())[StringTable.CachedText290()].ToString();
                    this.Entries().Add(new ChatMessage(str, true));
                    if ((this.answered != null) && true)
                    {
                        this.answered(str);
                    }
                }
                catch
                {
                    // This catch also receives exceptions thrown by the answered handlers. In
                    // every case it reports the fixed chat error text rather than the exception's
                    // message.
                    this.Entries().Remove(sent);
                    if ((this.failed != null) && true)
                    {
                        this.failed(StringTable.ChatErrorText());
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap loop as AddFailed, applied to the answered handlers.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void AddAnswered(Action<string> handler) {
            Action<string> previous;
            Action<string> current = this.answered;
            do
            {
                previous = current;
                Action<string> combined = (Action<string>) Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange<Action<string>>(ref this.answered, combined, previous);
            }
            while (current != previous);
            return;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void RemoveAnswered(Action<string> handler) {
            Action<string> previous;
            Action<string> current = this.answered;
            do
            {
                previous = current;
                Action<string> combined = (Action<string>) Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange<Action<string>>(ref this.answered, combined, previous);
            }
            while (current != previous);
        }
    }
}
