/*
 * Turns a Word document into a DocumentBlocks list of its top-level paragraphs and tables. The
 * source is first copied to a randomly named file in the system temp folder, and only that copy is
 * opened, read-only. After all blocks are built and RenumberIds has run, the package is closed and
 * the copy is deleted.
 */
using DocumentFormat.OpenXml.Office2013.Drawing.Chart;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Document = DocumentFormat.OpenXml.Wordprocessing.Document;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;
using Table = DocumentFormat.OpenXml.Wordprocessing.Table;

namespace App.Search
{
    /// <summary>
    /// 把word转成产品的结构
    /// </summary>
    internal class DocumentReader
    {
        public static XNamespace XmlNamespace = Localization.StringTable.lul();
        public const string RelationshipsNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        public const string PictureNamespace = "http://schemas.openxmlformats.org/drawingml/2006/picture";

        private string sourceFile = String.Empty;
        private string tempFile = Localization.StringTable.CachedText54();

        /// <summary>
        /// Only builds the temp path; nothing is copied until ExtractBlocks runs.
        /// </summary>
        public DocumentReader(string filePath)
        {
            sourceFile = filePath;

            //产生一个随机名字的并带有docx扩展名的复制文件
            tempFile = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + Localization.StringTable.luk());
        }

        public DocumentBlocks ExtractBlocks()
        {
            DocumentBlocks output = new DocumentBlocks();

            // The third argument overwrites any file already at the temp path.
            File.Copy(sourceFile, tempFile, true);

            using (WordprocessingDocument wordDocument = WordprocessingDocument.Open(tempFile, isEditable: false)) // Open the file as read-only
            {
                //遍历顶层的段落和表格
                Document body = wordDocument.MainDocumentPart.Document;

                // Only direct children of the body are read. Paragraphs inside tables reach the
                // output only through TableBlock, and other element kinds are skipped.
                foreach (DocumentFormat.OpenXml.OpenXmlElement item in body.Body.Elements())
                {

                    if (item is Paragraph)
                    {
                        if ((item as Paragraph) is Paragraph para)
                        {
                            ParagraphContent part = new ParagraphContent(body, para);

                            output.Blocks.Add(part);
                        }
                    }
                    else if (item is Table)
                    {
                        // 表格
                        TableBlock tbl = new TableBlock(body, item as Table);
                        output.Blocks.Add(tbl);
                    }
                }

                output.RenumberIds();
            }

            // Deletion comes after the using block, so the package no longer holds the file open.
            File.Delete(tempFile);
            return output;
        }

    }
}
