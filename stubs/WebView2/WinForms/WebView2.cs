// Stand-in for Microsoft's WebView2 WinForms control: holds the page it is given and raises the events the program waits for, so that the program's code runs; not the real browser.
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    /// <summary>
    /// A plain control in place of the browser. It runs no scripts and lays out no HTML: it shows
    /// the text of the page it holds.
    /// </summary>
    public class WebView2 : Control
    {
        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;

        public CoreWebView2 CoreWebView2 { get; private set; }

        public WebView2()
        {
            BackColor = Color.White;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Completes later on the calling thread's message loop, as the real control does, so a
        /// caller can still store the control before the completion event reaches it.
        /// </summary>
        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            var done = new TaskCompletionSource<bool>();
            var context = SynchronizationContext.Current ?? new SynchronizationContext();
            context.Post(_ =>
            {
                if (CoreWebView2 == null)
                {
                    CoreWebView2 = new CoreWebView2(this, environment ?? new CoreWebView2Environment(null));
                    CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs(true));
                }
                done.SetResult(true);
            }, null);
            return done.Task;
        }

        public Task<string> ExecuteScriptAsync(string script)
        {
            if (CoreWebView2 == null)
                return Task.FromResult("null");
            return CoreWebView2.ExecuteScriptAsync(script);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (CoreWebView2 == null)
                return;
            TextRenderer.DrawText(e.Graphics, PageText.FromHtml(CoreWebView2.Page), Font, ClientRectangle, ForeColor,
                TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPrefix);
        }
    }
}
