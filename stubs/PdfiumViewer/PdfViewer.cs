// Stand-in for PdfiumViewer's PdfViewer control: holds the document it is given and shows its text, so that the program's code runs; not the real page renderer.
using System.Text;
using System.Windows.Forms;

namespace PdfiumViewer
{
    public class PdfViewer : UserControl
    {
        private readonly RichTextBox pages;
        private PdfDocument document;

        public PdfViewer()
        {
            // A rich text box keeps the height it is docked to; Mono's TextBox takes back its
            // one-line height when its handle is made, as the viewer is first shown.
            pages = new RichTextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = RichTextBoxScrollBars.Vertical,
                Dock = DockStyle.Fill
            };
            Controls.Add(pages);
        }

        /// <summary>Kept for the callers; the stand-in has no bookmark pane to show.</summary>
        public bool ShowBookmarks { get; set; }

        public PdfDocument Document
        {
            get { return document; }
            set
            {
                document = value;
                var text = new StringBuilder();
                if (document != null)
                {
                    for (int i = 0; i < document.PageCount; i++)
                    {
                        text.AppendLine(document.GetPdfText(i).Replace("\r\n", "\n").Replace("\n", "\r\n"));
                        text.AppendLine();
                    }
                }
                pages.Text = text.ToString();
            }
        }
    }
}
