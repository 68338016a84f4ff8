/*
 * Represents one Word table as rows of TableCellContent plus its indent, and renders it as markup.
 * The constructor reads the rows first and then the table's indent width.
 * DocumentBlocks.RenumberIds later reads Indentation and writes its rank into Margin.
 */
using DocumentFormat.OpenXml.Office2010.ExcelAc;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Document = DocumentFormat.OpenXml.Wordprocessing.Document;
using Table = DocumentFormat.OpenXml.Wordprocessing.Table;

namespace App.Search
{
    internal class TableBlock
    {
        public List<List<TableCellContent>> Rows { get; set; } = new List<List<TableCellContent>>();
        /// <summary>
        /// Stays 0 when the table has no properties or no indent set.
        /// </summary>
        public int Indentation { get; set; } = 0;
        public int Margin { get; set; } = 0;

        public TableBlock(Document file, Table table)
        {
            // 获取表格的所有数据
            this.LoadRows(file, table);

            TableProperties tblPr = table.GetFirstChild<TableProperties>();
            if (tblPr != null && tblPr.TableIndentation != null)
            {
                this.Indentation = (int)tblPr.TableIndentation.Width;
            }
        }

        /// <summary>
        /// The string is passed to every cell's ApplyStyle, which hands it to each paragraph's
        /// SaveImages.
        /// </summary>
        public void ApplyStyleToCells(string align)
        {
            foreach (var oneRow in this.Rows)
            {
                foreach (var onCell in oneRow)
                {
                    onCell.ApplyStyle(align);
                }
            }
        }

        public string ToHtml()
        {
            string fullGrid = Localization.StringTable.CachedText54();

            foreach (var oneRow in this.Rows)
            {
                // 一行里的多列数据
                List<string> cellsData = new List<string>();
                foreach (var onCell in oneRow)
                {
                    cellsData.Add(onCell.GetCellText());
                }

                // Each row's cell texts are joined by a string-table separator and wrapped in
                // string-table row pieces. The whole grid is then wrapped once more below.
                fullGrid = fullGrid + Localization.StringTable.CachedText234() + string.Join(Localization.StringTable.CachedText233(), cellsData) + Localization.StringTable.CachedText235();
            }

            return Localization.StringTable.CachedText240() + fullGrid + Localization.StringTable.CachedText241();
        }

        private void LoadRows(Document file, Table table)
        {
            // Only direct rows and their direct cells are read. A row with no cells still adds an
            // empty list.
            foreach (TableRow item in table.Elements<TableRow>())
            {
                List<TableCellContent> oneRow = new List<TableCellContent>();

                foreach (TableCell cell in item.Elements<TableCell>())
                {
                    oneRow.Add(new TableCellContent(file, cell));
                }
                this.Rows.Add(oneRow);
            }
        }
    }
}
