using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Search
{
    /// <summary>
    /// Layout handlers shared by panels: stacking children side by side, stretching the last child
    /// of a panel and sizing a browser to its page.
    /// </summary>
    static class ResizeHandler
    {
        /// <summary>
        /// Places the children left to right in their order. With keepGaps each child keeps its
        /// own Left as the gap before it; otherwise they touch.
        /// </summary>
        public static void StackHorizontally(Control parent, bool keepGaps)
        {
            int x = 0;
            foreach (Control child in parent.Controls)
            {
                child.Left = x + (keepGaps ? child.Left : 0);
                x = child.Right;
            }
        }

        /// <summary>
        /// Resize handler of a panel: its last child gets the panel's inner width as its minimum
        /// width.
        /// </summary>
        public static void StretchLastMinWidth_Resize(object sender, EventArgs e)
        {
            Control panel = (Control)sender;
            if (panel.Controls.Count == 0)
            {
                return;
            }
            Control last = panel.Controls[panel.Controls.Count - 1];
            last.MinimumSize = new Size(panel.ClientSize.Width - last.Margin.Horizontal, last.MinimumSize.Height);
        }

        /// <summary>
        /// When a page has loaded, the browser takes the height of the page's content.
        /// </summary>
        public static void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            WebBrowser browser = (WebBrowser)sender;
            if (browser.Document == null || browser.Document.Body == null)
            {
                return;
            }
            browser.Height = browser.Document.Body.ScrollRectangle.Height;
        }
    }
}
