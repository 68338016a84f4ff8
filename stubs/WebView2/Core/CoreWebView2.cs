// Stand-in for Microsoft's CoreWebView2: holds the page and the host mappings it is given, so that the program's code runs; not the real browser.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        private readonly Control owner;
        private readonly SynchronizationContext context;
        private readonly Dictionary<string, string> hostFolders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public CoreWebView2Environment Environment { get; }

        /// <summary>The HTML of the last page navigated to.</summary>
        internal string Page { get; private set; } = "";

        internal CoreWebView2(Control owner, CoreWebView2Environment environment)
        {
            this.owner = owner;
            Environment = environment;
            context = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        public void SetVirtualHostNameToFolderMapping(string hostName, string folderPath, CoreWebView2HostResourceAccessKind accessKind)
        {
            hostFolders[hostName] = folderPath;
        }

        /// <summary>
        /// Takes the page at once and reports the navigation as done later, on the message loop.
        /// </summary>
        public void NavigateToString(string htmlContent)
        {
            Page = htmlContent ?? "";
            owner.Invalidate();
            context.Post(_ => NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs()), null);
        }

        /// <summary>
        /// No script engine runs here: the page stays as it is and the result is the JSON null
        /// a script without a value gives.
        /// </summary>
        public Task<string> ExecuteScriptAsync(string javaScript)
        {
            return Task.FromResult("null");
        }

        /// <summary>Writes the text of the page to a PDF; false when the file cannot be written.</summary>
        public Task<bool> PrintToPdfAsync(string resultFilePath, CoreWebView2PrintSettings printSettings = null)
        {
            string text = PageText.FromHtml(Page);
            bool portrait = printSettings == null || printSettings.Orientation == CoreWebView2PrintOrientation.Portrait;
            return Task.Run(() =>
            {
                try
                {
                    PdfPrinter.Print(text, portrait, resultFilePath);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }
    }
}
