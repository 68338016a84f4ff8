// Stand-ins for the small WebView2 types the program uses (settings, kinds, event arguments, the missing-runtime exception); not the real ones.
using System;

namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2HostResourceAccessKind
    {
        Allow
    }

    public enum CoreWebView2PrintOrientation
    {
        Portrait
    }

    public class CoreWebView2PrintSettings
    {
        public CoreWebView2PrintOrientation Orientation { get; set; }
    }

    public class CoreWebView2InitializationCompletedEventArgs : EventArgs
    {
        public bool IsSuccess { get; }

        internal CoreWebView2InitializationCompletedEventArgs(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
    }

    public class WebView2RuntimeNotFoundException : Exception
    {
    }
}
