// Stand-in for Microsoft's CoreWebView2Environment: holds the user data folder, so that the program's code runs; not the real browser runtime.
using System.Threading.Tasks;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2Environment
    {
        private readonly string userDataFolder;

        internal CoreWebView2Environment(string userDataFolder)
        {
            this.userDataFolder = userDataFolder;
        }

        /// <summary>The stand-in is always there, so its own version is reported.</summary>
        public static string GetAvailableBrowserVersionString()
        {
            return typeof(CoreWebView2Environment).Assembly.GetName().Version.ToString();
        }

        public static Task<CoreWebView2Environment> CreateAsync(string userDataFolder = null)
        {
            return Task.FromResult(new CoreWebView2Environment(userDataFolder));
        }

        public CoreWebView2PrintSettings CreatePrintSettings()
        {
            return new CoreWebView2PrintSettings();
        }
    }
}
