using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Search;
using App.Validation;
using Dialogs;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Expressions;
using Localization;
using MiniExcelLibs;
using Newtonsoft.Json;
using Xunit;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using M = DocumentFormat.OpenXml.Math;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using WPS = DocumentFormat.OpenXml.Office2010.Word.DrawingShape;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The question bank's imports (Word, spreadsheet, JSON) and exports (Excel, CSV, JSON), with
	/// the rules they rest on.
	/// </summary>
	public class ImportExportTests : IDisposable
	{
		readonly string root = Path.Combine(Path.GetTempPath(), "ce-bank-" + Guid.NewGuid().ToString("N"));

		public ImportExportTests()
		{
			Directory.CreateDirectory(root);
		}

		public void Dispose()
		{
			try { Directory.Delete(root, true); } catch (IOException) { }
		}

		/// <summary>An empty set in a notebook of the objective (multiple-choice) or theory bank.</summary>
		QuestionSet NewSet(bool multipleChoice, string notebook = "Algebra")
		{
			string data = Path.Combine(root, "data");
			ContentFolder library = multipleChoice ? (ContentFolder)new UserLibrary(data) : new SystemLibrary(data);
			return library.AddItem(notebook).AddCategory("Set1");
		}

		static QuizQuestion Add(QuestionSet set, string text, string answer, params string[] options)
		{
			QuizQuestion question = set.AddQuestion();
			question.Question = text;
			question.Answer = answer;
			question.Options = options.ToList();
			question.Explanation = "because";
			question.Mark = "2";
			question.Topic = "ALGEBRA";
			question.Level = 3;
			return question;
		}

		static Paragraph Text(string text, bool bold = false, int indent = 0)
		{
			var run = new Run(new Text(text));
			if (bold) run.PrependChild(new RunProperties(new Bold()));
			var paragraph = new Paragraph(run);
			if (indent > 0) paragraph.PrependChild(new ParagraphProperties(new Indentation { Left = indent.ToString() }));
			return paragraph;
		}

		static TableCell Cell(string text)
		{
			return new TableCell(new Paragraph(new Run(new Text(text))));
		}

		string WriteDocx(params OpenXmlElement[] blocks)
		{
			return WriteDocx(part => blocks);
		}

		string WriteDocx(Func<MainDocumentPart, OpenXmlElement[]> blocks)
		{
			string path = Path.Combine(root, "questions.docx");
			using (WordprocessingDocument document = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
			{
				MainDocumentPart part = document.AddMainDocumentPart();
				part.Document = new Document(new Body(blocks(part)));
			}
			return path;
		}

		/// <summary>A paragraph holding one embedded picture, as Word writes it.</summary>
		static Paragraph Picture(MainDocumentPart part)
		{
			ImagePart image = part.AddImagePart(ImagePartType.Png);
			using (var bitmap = new System.Drawing.Bitmap(2, 2))
			using (var stream = new MemoryStream())
			{
				bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
				stream.Position = 0;
				image.FeedData(stream);
			}
			var picture = new PIC.Picture(
				new PIC.NonVisualPictureProperties(new PIC.NonVisualDrawingProperties { Id = 0U, Name = "graph.png" }, new PIC.NonVisualPictureDrawingProperties()),
				new PIC.BlipFill(new A.Blip { Embed = part.GetIdOfPart(image) }, new A.Stretch(new A.FillRectangle())),
				new PIC.ShapeProperties());
			var inline = new DW.Inline(new DW.Extent { Cx = 19050, Cy = 19050 }, new DW.DocProperties { Id = 1U, Name = "graph" },
				new A.Graphic(new A.GraphicData(picture) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }));
			return new Paragraph(new Run(new Drawing(inline)));
		}

		static M.OfficeMath Math(params OpenXmlElement[] parts)
		{
			return new M.OfficeMath(parts);
		}

		static M.Run MathText(string text)
		{
			return new M.Run(new M.Text(text));
		}

		[Fact]
		public void WordImportSavesTheDocumentsPicturesIntoTheSetAndLeavesTheFileAsItWas()
		{
			QuestionSet set = NewSet(true);
			string path = WriteDocx(part => new OpenXmlElement[] { Text("Which graph is linear?"), Picture(part) });
			byte[] before = File.ReadAllBytes(path);

			OperationResult result = QuizImporter.ReadQuestionRows(set, path);

			Assert.True(result.Success());
			// The tree's image review (QuestionTreePanel.ShowRelatedPictures) keeps a notebook's
			// content files of the extensions it can show.
			string saved = Assert.Single(set.ContentFiles());
			Assert.Contains(Path.GetExtension(saved), CustomGraphics.IMAGE_EXTENSION_LIST);
			using (var shown = System.Drawing.Image.FromFile(saved)) Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, shown.RawFormat);
			Assert.Equal(before, File.ReadAllBytes(path));
			using (File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
		}

		[Fact]
		public void WordImportOfAnEmptyDocumentFails()
		{
			QuestionSet set = NewSet(true);
			OperationResult result = QuizImporter.ReadQuestionRows(set, WriteDocx());

			Assert.False(result.Success());
			Assert.Equal(StringTable.mrs(), result.Message());
		}

		/// <summary>A paragraph of the list numId, whose numbering part WriteNumberedDocx adds.</summary>
		static Paragraph Numbered(int numId, string text)
		{
			return new Paragraph(new ParagraphProperties(new NumberingProperties(new NumberingLevelReference { Val = 0 }, new NumberingId { Val = numId })), new Run(new Text(text)));
		}

		string WriteNumberedDocx(params OpenXmlElement[] blocks)
		{
			string path = WriteDocx(blocks);
			using (WordprocessingDocument document = WordprocessingDocument.Open(path, true))
			{
				// List 1 numbers the questions (decimal), list 2 letters their options, indented deeper;
				// list 3 letters options at the questions' indent.
				NumberingDefinitionsPart numbering = document.MainDocumentPart.AddNewPart<NumberingDefinitionsPart>();
				numbering.Numbering = new Numbering(
					new AbstractNum(new Level(new NumberingFormat { Val = NumberFormatValues.Decimal }, new PreviousParagraphProperties(new Indentation { Left = "360" })) { LevelIndex = 0 }) { AbstractNumberId = 0 },
					new AbstractNum(new Level(new NumberingFormat { Val = NumberFormatValues.UpperLetter }, new PreviousParagraphProperties(new Indentation { Left = "720" })) { LevelIndex = 0 }) { AbstractNumberId = 1 },
					new AbstractNum(new Level(new NumberingFormat { Val = NumberFormatValues.UpperLetter }, new PreviousParagraphProperties(new Indentation { Left = "360" })) { LevelIndex = 0 }) { AbstractNumberId = 2 },
					new NumberingInstance(new AbstractNumId { Val = 0 }) { NumberID = 1 },
					new NumberingInstance(new AbstractNumId { Val = 1 }) { NumberID = 2 },
					new NumberingInstance(new AbstractNumId { Val = 2 }) { NumberID = 3 });
			}
			return path;
		}

		[Fact]
		public void WordImportReadsNumberedQuestionsLetteredOptionsAndTheirAnswerAndTopicLines()
		{
			QuestionSet set = NewSet(true);
			string path = WriteNumberedDocx(
				Numbered(1, "2 + 2?"), Numbered(2, "3"), Numbered(2, "4"), Text("msk: B"), Text("msl: sums"),
				Numbered(1, "3 + 3?"), Numbered(2, "6"), Numbered(2, "7"), Text("msk: A"));

			OperationResult result = QuizImporter.ReadQuestionRows(set, path);

			Assert.True(result.Success());
			Assert.Equal(new[] { "2 + 2?", "3 + 3?" }, set.Questions().Select(q => q.Question));
			Assert.Equal(new[] { "3", "4" }, set.Questions()[0].Options);
			Assert.True(set.Questions()[0].IsCorrectOption(2));
			Assert.True(set.Questions()[1].IsCorrectOption(1));
			Assert.Equal("SUMS", set.Questions()[0].Topic);

			// Options lettered at the questions' indent run on from question to question: the
			// second question's are C and D, its third and fourth options.
			QuestionSet other = NewSet(true, "Sums");
			path = WriteNumberedDocx(Numbered(1, "2 + 2?"), Numbered(3, "3"), Numbered(3, "4"), Numbered(1, "3 + 3?"), Numbered(3, "6"), Numbered(3, "7"));
			Assert.True(QuizImporter.ReadQuestionRows(other, path).Success());
			Assert.Equal(new[] { "", "", "6", "7" }, other.Questions()[1].Options);
		}

		[Fact]
		public void WordBlocksKeepTextIndentTablesAndMath()
		{
			var table = new Table(
				new TableProperties(new TableIndentation { Width = 360, Type = TableWidthUnitValues.Dxa }),
				new TableRow(Cell("x"), Cell("y")),
				new TableRow(Cell("1"), Cell("2")));
			var math = new Paragraph(Math(new M.Fraction(new M.Numerator(MathText("1")), new M.Denominator(MathText("2")))),
				Math(new M.Superscript(new M.Base(MathText("x")), new M.SuperArgument(MathText("2")))),
				Math(new M.Radical(new M.Degree(MathText("3")), new M.Base(MathText("y")))));
			string path = WriteDocx(Text("Solve:", bold: true), Text("the table below", indent: 720), table, math);

			List<object> blocks = new DocumentReader(path).ExtractBlocks().Blocks;

			Assert.Equal(4, blocks.Count);
			var first = Assert.IsType<ParagraphContent>(blocks[0]);
			Assert.Equal("Solve:", first.ToPlainText());
			Assert.True(first.Items2[0].IsBold);
			var second = Assert.IsType<ParagraphContent>(blocks[1]);
			Assert.Equal(720, second.IndentLevel2);
			// Indents are ranked over the whole document: 0, 360 (the table) and 720.
			Assert.Equal(0, first.NumberingLevel2);
			Assert.Equal(2, second.NumberingLevel2);
			var grid = Assert.IsType<TableBlock>(blocks[2]);
			Assert.Equal(360, grid.Indentation);
			Assert.Equal(1, grid.Margin);
			Assert.Equal(new[] { "x", "y", "1", "2" }, grid.Rows.SelectMany(r => r.Select(c => Assert.Single(c.Paragraphs).ToPlainText())));
			var equations = Assert.IsType<ParagraphContent>(blocks[3]);
			Assert.Equal("[$\\frac{1}{2}$][$x^{2}$][$\\sqrt[3]{y}$]", equations.ToPlainText());
		}

		[Theory]
		[InlineData("Decimal", 2, "3")]
		[InlineData("UpperLetter", 2, "C")]
		[InlineData("LowerLetter", 0, "a")]
		[InlineData("LowerRoman", 3, "iv")]
		[InlineData("UpperRoman", 8, "IX")]
		public void ListLabelsFollowTheNumberFormat(string format, int position, string label)
		{
			string path = WriteDocx(Text("option"));
			var paragraph = (ParagraphContent)new DocumentReader(path).ExtractBlocks().Blocks[0];
			paragraph.NumberFormat2 = format;

			paragraph.SetLabel(position);

			Assert.Equal(label, paragraph.LevelText2);
			// Letter lists are the options of a question; roman lists carry their label inline.
			Assert.Equal(format.EndsWith("Letter"), paragraph.IsLetterFormat());
			Assert.Equal(format.EndsWith("Roman"), paragraph.ToHtml().StartsWith(label + "."));
		}

		[Theory]
		[InlineData("(", ")", "\\left(a\\right)")]
		[InlineData("[", "]", "\\left[a\\right]")]
		[InlineData("{", "}", "\\left\\{a\\right\\}")]
		[InlineData(null, null, "\\left(a\\right)")]
		[InlineData("", "", "\\left.a\\right.")]
		public void WordDelimitersBecomeLeftRightPairs(string begin, string end, string latex)
		{
			var properties = new M.DelimiterProperties();
			if (begin != null) properties.Append(new M.BeginChar { Val = begin });
			if (end != null) properties.Append(new M.EndChar { Val = end });
			var delimiter = new M.Delimiter(properties, new M.Base(MathText("a")));

			Assert.Equal(latex, new MathTextConverter().ConvertMath(Math(delimiter)).Text);
		}

		[Theory]
		[InlineData(null, "\\left(a|b|c\\right)")]
		[InlineData(",", "\\left(a,b,c\\right)")]
		public void WordDelimitersKeepEveryArgumentBetweenTheirSeparators(string separator, string latex)
		{
			var properties = new M.DelimiterProperties();
			if (separator != null) properties.Append(new M.SeparatorChar { Val = separator });
			var delimiter = new M.Delimiter(properties, new M.Base(MathText("a")), new M.Base(MathText("b")), new M.Base(MathText("c")));

			Assert.Equal(latex, new MathTextConverter().ConvertMath(Math(delimiter)).Text);
		}

		[Theory]
		[InlineData("chart")]
		[InlineData("shape")]
		[InlineData("picture")]
		public void WordParagraphsWithAChartShapeOrLinkedPictureKeepTheirTextAndNoPicture(string kind)
		{
			OpenXmlElement content = kind == "chart"
				? new DocumentFormat.OpenXml.Drawing.Charts.ChartReference { Id = "rId9" }
				: kind == "shape"
				? new WPS.WordprocessingShape(new WPS.NonVisualDrawingShapeProperties(), new WPS.ShapeProperties(), new WPS.TextBodyProperties())
				: (OpenXmlElement)new PIC.Picture(new PIC.BlipFill(new A.Blip { Link = "rId9" }));
			var inline = new DW.Inline(new DW.Extent { Cx = 19050, Cy = 19050 }, new DW.DocProperties { Id = 1U, Name = kind },
				new A.Graphic(new A.GraphicData(content) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/" + kind }));
			string path = WriteDocx(new Paragraph(new Run(new Text("Read the graph.")), new Run(new Drawing(inline))));

			var paragraph = Assert.IsType<ParagraphContent>(Assert.Single(new DocumentReader(path).ExtractBlocks().Blocks));

			Assert.Equal("Read the graph.", paragraph.ToPlainText());
			Assert.False(paragraph.HasImages());
		}

		[Fact]
		public void SpreadsheetImportReadsTheColumnsItsHeaderNamesAndRefusesAHeaderAlone()
		{
			QuestionSet set = NewSet(true);
			string header = string.Join(",", StringTable.mne(), StringTable.msq(), StringTable.msq(), StringTable.mnh(), StringTable.mng(), StringTable.mni());
			string path = Path.Combine(root, "bank.csv");
			File.WriteAllText(path, header + "\nCapital of France?,Lyon,Paris,B,It is Paris.,4\n2 + 2?,4,5,A,,1\n");

			OperationResult result = QuizImporter.ImportSpreadsheetAnswers(set, path);

			Assert.True(result.Success());
			Assert.Equal(new[] { "Capital of France?", "2 + 2?" }, set.Questions().Select(q => q.Question));
			QuizQuestion first = set.Questions()[0];
			Assert.Equal(new[] { "Lyon", "Paris" }, first.Options);
			Assert.True(first.IsCorrectOption(2));
			Assert.Equal("It is Paris.", first.Explanation);
			Assert.Equal(4, first.Level);
			File.WriteAllText(path, header + "\n");
			Assert.Equal(StringTable.mrw(), QuizImporter.ImportSpreadsheetAnswers(NewSet(true, "Other"), path).Message());
		}

		[Theory]
		[InlineData("B", 2)]
		[InlineData("b", 2)]
		[InlineData("3", 3)]
		[InlineData("BC", 0)]
		public void SpreadsheetAnswerLettersAndDigitsBecomeOptionNumbers(string cell, int number)
		{
			QuestionSet set = NewSet(true);
			QuizQuestion question = set.AddQuestion();
			question.Options = new List<string> { "a", "b", "c" };

			new QuestionRowParser(set, false).CreateActionMap()[StringTable.mnh()](question, cell);

			Assert.Equal(number > 0 ? new[] { number } : new int[0], question.GetAnswerNumbers().Where(n => n > 0));
		}

		[Fact]
		public void SpreadsheetAnswerOfATheoryQuestionIsKeptAsText()
		{
			QuestionSet set = NewSet(false);
			QuizQuestion question = set.AddQuestion();

			new QuestionRowParser(set, false).CreateActionMap()[StringTable.mnh()](question, "Photosynthesis");

			Assert.Equal("Photosynthesis", question.Answer);
			Assert.Equal(StringTable.mix(), question.ResponseType);
		}

		[Fact]
		public void SavedImportTemplatesImportUnchangedAsOneQuestionEach()
		{
			// As the Template menu writes them: the resource under the chosen name and its extension.
			string word = Path.Combine(root, "template" + StringTable.luk());
			string excel = Path.Combine(root, "template" + StringTable.mkl());
			File.WriteAllBytes(word, ContentEditor.Properties.Resources.word_content_template);
			File.WriteAllBytes(excel, ContentEditor.Properties.Resources.excel_content_template);
			QuestionSet set = NewSet(true);

			Assert.True(QuizImporter.ReadQuestionRows(set, word).Success());
			Assert.True(QuizImporter.ImportSpreadsheetAnswers(set, excel).Success());
			Assert.Equal(2, set.QuestionCount());
		}

		[Fact]
		public void ExcelExportWritesAHeaderRowAndOneRowPerQuestion()
		{
			QuestionSet set = NewSet(true);
			Add(set, "2 + 2?", "2", "3", "4", "5");
			Add(set, "1 + 1?", "1", "2", "3");
			string path = Path.Combine(root, "bank.xlsx");

			Assert.True(DocumentExporter.TryExportSpreadsheet(set, path));

			List<object[]> rows = MiniExcel.Query(path).Cast<IDictionary<string, object>>().Select(r => r.Values.ToArray()).ToList();
			Assert.Equal(3, rows.Count);
			Assert.Equal(new object[] { StringTable.QuestionHeader(), StringTable.OptionHeader(), StringTable.OptionHeader(), StringTable.OptionHeader(), StringTable.AnswerHeader(), StringTable.ExplanationHeader(), StringTable.MarkHeader(), StringTable.TopicHeader(), StringTable.LevelHeader() }, rows[0]);
			Assert.Equal(new object[] { "2 + 2?", "3", "4", "5", "B", "because", "2", "ALGEBRA", 3d }, rows[1]);
			Assert.Equal(new object[] { "1 + 1?", "2", "3", null, "A", "because", "2", "ALGEBRA", 3d }, rows[2]);
		}

		[Fact]
		public void CsvExportWritesCommaSeparatedRows()
		{
			QuestionSet set = NewSet(false);
			Add(set, "Define energy", "The capacity to do work");
			// SaveAsCsv offers this extension, and the exporter picks CSV by it.
			string path = Path.Combine(root, "bank" + StringTable.CsvExtension());

			Assert.True(DocumentExporter.TryExportSpreadsheet(set, path));

			List<object[]> rows = MiniExcel.Query(path, excelType: ExcelType.CSV).Cast<IDictionary<string, object>>().Select(r => r.Values.ToArray()).ToList();
			Assert.Equal(2, rows.Count);
			Assert.Equal(new object[] { StringTable.QuestionHeader(), StringTable.AnswerHeader(), StringTable.ExplanationHeader(), StringTable.MarkHeader(), StringTable.TopicHeader(), StringTable.LevelHeader() }, rows[0]);
			Assert.Equal(new object[] { "Define energy", "The capacity to do work", "because", "2", "ALGEBRA", "3" }, rows[1]);
			Assert.Contains("\"Define energy\",", File.ReadAllText(path));
		}

		[Fact]
		public void CsvExportThatCannotWriteItsFileDoesNotSayItSaved()
		{
			QuestionSet set = NewSet(false);
			Add(set, "Define energy", "The capacity to do work");
			// The set's menu, CSV export, and a name typed in a folder that does not exist.
			string path = Path.Combine(root, "missing", "bank" + StringTable.CsvExtension());

			using (ProjectTests.WhenFileDialogOpens(path))
			{
				DocumentExporter.SaveAsCsv(set);
			}
			// The notification: its title, then its message.
			string[] notice = null;
			ProjectTests.PumpUntil(() => (notice = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Select(f => f.Controls.OfType<System.Windows.Forms.Label>().Select(l => l.Text).ToArray()).LastOrDefault(t => t.FirstOrDefault() == StringTable.ExportTitle())) != null);

			Assert.Equal(new[] { StringTable.ExportTitle(), StringTable.SaveFailed() }, notice);
			Assert.False(File.Exists(path));
		}

		[Theory]
		[InlineData(".xlsx")]
		[InlineData(".csv")]
		public void ExportedSpreadsheetImportsIntoAnotherSetWithTheSameQuestions(string extension)
		{
			QuestionSet set = NewSet(true);
			Add(set, "2 + 2?", "2", "3", "4", "5");
			Add(set, "1 + 1?", "1", "2", "3", "4");
			string path = Path.Combine(root, "bank" + extension);
			Assert.True(DocumentExporter.TryExportSpreadsheet(set, path));

			QuestionSet target = NewSet(true, "Other");
			Assert.True(QuizImporter.ImportSpreadsheetAnswers(target, path).Success());

			Func<QuizQuestion, string> fields = q => JsonConvert.SerializeObject(new object[] { q.Question, q.Options, q.GetAnswerNumbers(), q.Explanation, q.Mark, q.Topic, q.Level });
			Assert.Equal(set.Questions().Select(fields), target.Questions().Select(fields));
		}

		[Theory]
		[InlineData("2", "B")]
		[InlineData("7", "7")]
		[InlineData("x", "x")]
		public void ExportedAnswerIsALetterOnlyForAValidOption(string answer, string cell)
		{
			QuestionSet set = NewSet(true);
			Add(set, "q", answer, "a", "b", "c");

			List<Dictionary<string, object>> rows = DocumentExporter.BuildRows(set);

			Assert.Equal(cell, rows[1].Values.ElementAt(4));
		}

		[Fact]
		public void JsonExportedSetsImportAsNewSetsOfAnotherNotebookButNotOverOneOfTheSameName()
		{
			QuestionSet source = NewSet(true).Workspace.AddCategory("Geometry");
			Add(source, "2 + 2?", "2", "3", "4");
			Add(source, "3 + 3?", "1", "6", "7");
			// QuestionTreePanel.ExportQuestions writes each set's copies under its name.
			string file = Path.Combine(root, "export" + StringTable.JsonExtension());
			File.WriteAllText(file, JsonConvert.SerializeObject(new Dictionary<string, List<QuizQuestion>> { [source.Name()] = source.CloneQuestions() }));
			Notebook target = NewSet(true, "Review").Workspace;

			OperationResult result = QuizImporter.ImportJsonByTopic(target, file);

			Assert.True(result.Success());
			QuestionSet imported = target.FindCategory("Geometry");
			Assert.Equal(new[] { "2 + 2?", "3 + 3?" }, imported.Questions().Select(q => q.Question));
			Assert.True(imported.Questions()[0].IsCorrectOption(2));
			Assert.All(imported.Questions(), q => Assert.Same(imported, q.GetDocument()));
			Assert.Equal("Geometry" + StringTable.msf(), QuizImporter.ImportJsonByTopic(target, file).Message());
			Assert.Equal(2, imported.QuestionCount());
		}

		[Theory]
		[InlineData("[]")]
		[InlineData("{not json")]
		public void JsonImportOfNoQuestionsOrBadJsonFails(string json)
		{
			QuestionSet target = NewSet(true);
			string file = Path.Combine(root, "set.json");
			File.WriteAllText(file, json);

			Assert.False(QuizImporter.ImportJsonQuestions(target, file).Success());
			Assert.Equal(0, target.QuestionCount());
		}
	}
}
