// Part of the WebView2 stand-in: prints the page's text to a PDF file through PdfPig.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace Microsoft.Web.WebView2.Core
{
    internal static class PdfPrinter
    {
        private const double FontSize = 11;
        private const double Margin = 50;
        private const double LineHeight = FontSize * 1.4;

        public static void Print(string text, bool portrait, string path)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            PdfPageBuilder page = null;
            double y = 0;
            foreach (string line in Wrap(text, portrait ? 90 : 130))
            {
                if (page == null || y < Margin)
                {
                    page = builder.AddPage(PageSize.A4, portrait);
                    y = page.PageSize.Height - Margin;
                }
                if (line.Length > 0)
                    page.AddText(line, FontSize, new PdfPoint(Margin, y), font);
                y -= LineHeight;
            }
            if (page == null)
                builder.AddPage(PageSize.A4, portrait);
            File.WriteAllBytes(path, builder.Build());
        }

        /// <summary>
        /// Splits at line ends and wraps long lines at spaces. Characters outside ASCII, which the
        /// standard font's encoding cannot carry, become '?'.
        /// </summary>
        private static IEnumerable<string> Wrap(string text, int width)
        {
            foreach (string raw in Printable(text).Split('\n'))
            {
                string line = raw;
                while (line.Length > width)
                {
                    int cut = line.LastIndexOf(' ', width);
                    if (cut <= 0)
                        cut = width;
                    yield return line.Substring(0, cut);
                    line = line.Substring(cut).TrimStart();
                }
                yield return line;
            }
        }

        private static string Printable(string text)
        {
            var sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c == '\n' || (c >= ' ' && c <= '~'))
                    sb.Append(c);
                else if (c == '\t')
                    sb.Append(' ');
                else
                    sb.Append('?');
            }
            return sb.ToString();
        }
    }
}
