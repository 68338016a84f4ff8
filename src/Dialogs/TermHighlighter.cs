/*
 * Finds terms in text using a case-insensitive regex from StringTable, skipping any match whose
 * lower-cased form is in an ignore set. CountMatches counts the remaining matches and passes each
 * one to an optional callback. Highlight replaces each remaining match with
 * QuestionFormatter.WrapHeading's output and leaves ignored matches as they were. Both methods
 * share the pattern and the ignore set, and both can be replaced through their setters.
 */
namespace Dialogs
{
    using Localization;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    internal class TermHighlighter
    {
        private System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(StringTable.TermPattern(), RegexOptions.IgnoreCase);
        /// <summary>
        /// Entries must be lower-case, because lookups use term.ToLower(). The array constructor
        /// builds a default, case-sensitive set, so an entry of "The" would never match anything.
        /// </summary>
        private HashSet<string> ignoredWords = new HashSet<string>();

        public TermHighlighter(HashSet<string> ignoredWords)
        {
            this.IgnoredWords(ignoredWords);
        }

        public TermHighlighter(string[] ignoredWords)
        {
            this.IgnoredWords(new HashSet<string>(ignoredWords));
        }

        /// <summary>
        /// Returns the number of matches that are not ignored. onTerm may be null, and when given
        /// it receives each term in its original case.
        /// </summary>
        public int CountMatches(string text, Action<string> onTerm)
        {
            int count = 0;
            foreach (Match match in this.Pattern().Matches(text))
            {
                string term = match.Value;
                if (!this.IgnoredWords().Contains(term.ToLower()))
                {
                    if (onTerm != null)
                    {
                        onTerm(term);
                    }
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// All matches are replaced in one pass. Ignored matches return their own text, so they
        /// stay unchanged.
        /// </summary>
        public string Highlight(string text)
        {
            text = this.Pattern().Replace(text, match => this.HighlightMatch(match));
            return text;
        }

        private string HighlightMatch(Match match)
        {
            string input = match.Value;
            if (this.IgnoredWords().Contains(input.ToLower()))
            {
                return input;
            }
            return QuestionFormatter.WrapHeading(input);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Regex Pattern() {
            return this.pattern;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Pattern(Regex value) {
            this.pattern = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public HashSet<string> IgnoredWords() {
            return this.ignoredWords;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void IgnoredWords(HashSet<string> value) {
            this.ignoredWords = value;
        }
    }
}
