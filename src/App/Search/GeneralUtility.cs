using System.Text.RegularExpressions;
using System.Web;

namespace App.Search
{
    static class GeneralUtility
    {
        /// <summary>
        /// Line breaks and block ends become new lines, other tags are dropped and entities are
        /// decoded.
        /// </summary>
        public static string HtmlToPlainText(string html)
        {
            string text = Regex.Replace(html, @"<\s*br\s*/?\s*>|<\s*/\s*(p|div|li|tr|h[1-6])\s*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", string.Empty);
            return HttpUtility.HtmlDecode(text).Trim();
        }
    }
}
