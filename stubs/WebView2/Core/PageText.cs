// Part of the WebView2 stand-in: turns the HTML it holds into plain text for showing and printing.
using System.Net;
using System.Text.RegularExpressions;

namespace Microsoft.Web.WebView2.Core
{
    internal static class PageText
    {
        private static readonly Regex Hidden = new Regex(@"<(script|style|head)\b.*?</\1\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Breaks = new Regex(@"<\s*(br|/p|/div|/li|/tr|/h[1-6]|hr)\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex Tags = new Regex(@"<[^>]*>");
        private static readonly Regex Spaces = new Regex(@"[ \t\r\f\v]+");
        private static readonly Regex BlankLines = new Regex(@"\n\s*\n(\s*\n)+");

        public static string FromHtml(string html)
        {
            if (string.IsNullOrEmpty(html))
                return "";
            string text = Hidden.Replace(html, "");
            text = text.Replace("\r", "").Replace("\n", " ");
            text = Breaks.Replace(text, "\n");
            text = Tags.Replace(text, "");
            text = WebUtility.HtmlDecode(text);
            text = Spaces.Replace(text, " ");
            text = BlankLines.Replace(text, "\n\n");
            return text.Trim();
        }
    }
}
