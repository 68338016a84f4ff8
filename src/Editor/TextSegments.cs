/*
 * Splits a string into prefix, middle and suffix around a selection and edits the parts in place.
 * Surround wraps the middle, Commit moves it into the prefix or suffix, and Append adds text and
 * then commits it to the prefix. Each returns the same instance for chaining, and GetFullText
 * joins the three parts.
 */
using Localization;

namespace Editor
{
    class TextSegments
    {
        private string prefix = StringTable.CachedText54();
        private string middle = StringTable.CachedText54();
        private string suffix = StringTable.CachedText54();

        public string GetPrefix() => prefix;

        public string GetMiddle() => middle;

        public void SetMiddle(string textValue) => middle = textValue;

        public string GetSuffix() => suffix;

        public int GetPrefixLength() => GetPrefix().Length;

        public int GetMiddleLength() => GetMiddle().Length;

        public string GetFullText() => prefix + middle + suffix;

        public TextSegments() { }

        public TextSegments(string text, int selectionStart, int selectionLength) => Assign(text, selectionStart, selectionLength);

        /// <summary>
        /// Example: Assign("abcdef", 2, 2) gives prefix "ab", middle "cd" and suffix "ef". At the
        /// very start or end of the text, the prefix or suffix is set to StringTable.CachedText54()
        /// instead of a substring. A negative start, or a range past the end, throws from
        /// Substring.
        /// </summary>
        public void Assign(string text, int selectionStart, int selectionLength)
        {
            int length = text.Length;

            // before
            if (selectionStart == 0)
            {
                prefix = StringTable.CachedText54();
            }
            else
            {
                prefix = text.Substring(0, selectionStart);
            }

            // middle
            middle = text.Substring(selectionStart, selectionLength);

            // after
            if (selectionStart + selectionLength == length)
            {
                suffix = StringTable.CachedText54();
            }
            else
            {
                suffix = text.Substring(selectionStart + selectionLength);
            }
        }

        /// <summary>
        /// With inside false, the markers go outside the middle. Using the example above,
        /// Surround("[", "]") gives prefix "ab[" and suffix "]ef".
        /// </summary>
        public TextSegments Surround(string before, string after, bool inside = false)
        {
            if (inside)
            {
                middle = before + middle + after;
            }
            else
            {
                prefix += before;
                suffix = after + suffix;
            }
            return this;
        }

        public TextSegments Commit(bool toPrefix)
        {
            if (toPrefix)
            {
                prefix += middle;
            }
            else
            {
                suffix = middle + suffix;
            }
            middle = StringTable.CachedText54();
            return this;
        }

        public TextSegments Append(string text)
        {
            middle += text;
            Commit(true);
            return this;
        }
    }
}
