/*
 * Holds one chat turn: its text and whether the bot or the user sent it. It converts itself into
 * the two-entry string dictionary that ChatSession puts into each request.
 */
namespace Dialogs
{
    using Localization;
    using System.Collections.Generic;

    internal class ChatMessage
    {
        private string text = StringTable.CachedText54();
        private bool isBot;

        public ChatMessage(string text, bool isBot)
        {
            this.Text(text);
            this.IsBot(isBot);
        }

        /// <summary>
        /// Builds a new dictionary on every call, using the same two keys as
        /// ChatSession.BuildMessages' prompt entry. The text goes under one key, and one of two
        /// fixed strings chosen by IsBot goes under the other.
        /// </summary>
        public Dictionary<string, string> ToDictionary()
        {
            return new Dictionary<string, string> { 
                { 
                    StringTable.CachedText290(),
                    this.Text()
                },
                { 
                    StringTable.CachedText289(),
                    this.IsBot() ? StringTable.CachedText303() : StringTable.CachedText302()
                }
            };
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string Text() {
            return this.text;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Text(string value) {
            this.text = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsBot() {
            return this.isBot;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void IsBot(bool value) {
            this.isBot = value;
        }

        /// <summary>
        /// Always the negation of IsBot, so every message is either the bot's or the user's.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsUser() {
            return !this.IsBot();
        }
    }
}
