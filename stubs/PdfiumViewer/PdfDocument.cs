// Replacement for PdfiumViewer's PdfDocument: hands the reading of a PDF's pages and text on to PdfPig; not the real Pdfium.
using System;
using System.IO;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace PdfiumViewer
{
    public class PdfDocument : IDisposable
    {
        private readonly UglyToad.PdfPig.PdfDocument document;

        private PdfDocument(UglyToad.PdfPig.PdfDocument document)
        {
            this.document = document;
        }

        public static PdfDocument Load(string path)
        {
            return new PdfDocument(UglyToad.PdfPig.PdfDocument.Open(path));
        }

        /// <summary>The stream is read when pages are asked for, so it must stay open until Dispose.</summary>
        public static PdfDocument Load(Stream stream)
        {
            return new PdfDocument(UglyToad.PdfPig.PdfDocument.Open(stream));
        }

        public int PageCount => document.NumberOfPages;

        /// <summary>Text of one page (counted from 0) in reading order, one line per text line.</summary>
        public string GetPdfText(int page)
        {
            return ContentOrderTextExtractor.GetText(document.GetPage(page + 1));
        }

        public void Dispose()
        {
            document.Dispose();
        }
    }
}
