namespace Dialogs
{
    static class MathOperation
    {
        /// <summary>
        /// Replaces only the first occurrence of oldValue; text without it comes back unchanged.
        /// </summary>
        public static string ReplaceOnce(string text, string oldValue, string newValue)
        {
            int index = text.IndexOf(oldValue);
            if (index < 0)
            {
                return text;
            }
            return text.Substring(0, index) + newValue + text.Substring(index + oldValue.Length);
        }
    }
}
