/*
 * Renders each table in a Word file as a standalone HTML table string that holds only cell text.
 * Unlike DocumentReader, it opens the given file directly, read-only, without a temp copy.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace WDocument
{
    public class WordToHtmlTable
    {
        private readonly string filePath;

        public WordToHtmlTable(string filePath)
        {
            this.filePath = filePath;
        }

        /// <summary>
        /// Descendants also finds nested tables. Each nested table yields its own entry, in
        /// document order, and its text also appears inside the outer table's cell.
        /// </summary>
        public List<string> Tables()
        {

            List<string> list = new List<string>();
            //文档对象
            using (WordprocessingDocument wordDoc = WordprocessingDocument.Open(this.filePath, false))
            {
                //主文档部份对象
                MainDocumentPart mainPart = wordDoc.MainDocumentPart;
                //文档
                Document document = mainPart.Document;
                //提取表格HTML
                foreach (Table templeTable in document.Descendants<Table>())
                {
                    StringBuilder sb = new StringBuilder();

                    // The inline styles are fixed; no formatting, widths or merged-cell spans from
                    // the document are carried over.
                    sb.Append("<table border=\"1\" cellspacing=\"0\" cellpadding=\"0\" style=\"width:auto;border-collapse:collapse;border:none\">");
                    foreach (TableRow templeTableRow in templeTable.Elements<TableRow>())
                    {
                        sb.Append("<tr>");
                        foreach (TableCell templeTableCell in templeTableRow.Elements<TableCell>())
                        {
                            sb.Append("<td style=\"width:auto;border:none;padding:4.1pt 4.1pt 4.1pt 4.1pt\">");
                            // InnerText joins all text in the cell, across paragraphs, with no
                            // separator. Encoding turns characters such as < and & into entities
                            // so they show as text.
                            sb.Append(WebUtility.HtmlEncode(templeTableCell.InnerText));
                            sb.Append("</td>");
                        }
                        sb.Append("</tr>");
                    }
                    sb.Append("</table>");
                    list.Add(sb.ToString());
                }
            }
            return list;
        }
    }
}
