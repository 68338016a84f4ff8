/*
 * Holds the paragraphs of one table cell and joins their rendered markup for TableBlock.ToHtml.
 */
using DocumentFormat.OpenXml.Wordprocessing;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Document = DocumentFormat.OpenXml.Wordprocessing.Document;

namespace App.Search
{
    internal class TableCellContent
    {
        public List<ParagraphContent> Paragraphs { get; set; } = new List<ParagraphContent>();

        public TableCellContent(Document file, TableCell cell)
        {
            this.LoadParagraphs(file, cell);

        }

        public string GetCellText()
        {
            string info = Localization.StringTable.CachedText54();
            int index = 0;

            foreach (ParagraphContent para in this.Paragraphs)
            {
                index++;
                // The separator goes only between paragraphs. One paragraph yields its markup
                // alone, and a cell with no paragraphs yields the starting string-table value.
                if (index > 1)
                {
                    info += Localization.StringTable.lvo();
                }
                info += para.ToHtml();
            }

            return info;
        }

        /// <summary>
        /// Descendants finds paragraphs at any depth. Paragraphs of a table nested in this cell are
        /// therefore added here as well, in document order.
        /// </summary>
        private void LoadParagraphs(Document file, TableCell cell)
        {
            // 在单元格里最后一个段落会被认为是段落, 即使是空行也算(在word里可以看到空行), 这个空行本质上不会在段落后面添加"\r\n"
            foreach (Paragraph item in cell.Descendants<Paragraph>())
            {
                this.Paragraphs.Add(new ParagraphContent(file, item));
            }

        }

        /// <summary>
        /// The argument is forwarded to SaveImages on every paragraph.
        /// </summary>
        public void ApplyStyle(string url)
        {
            foreach (ParagraphContent part in this.Paragraphs)
            {
                // 给段落添加设置
                part.SaveImages(url);
            }
        }
    }
}
