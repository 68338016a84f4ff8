using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using App.Search;
using Content;
using Dialogs;
using Expressions;
using Localization;
using Newtonsoft.Json;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// Lecture files: the Tools menu's encryption of one file or a folder, the link file read back
	/// by a lecture, and the metadata read from a file (PDF pages and text, media duration,
	/// keywords).
	/// </summary>
	public class LectureFileTests : IDisposable
	{
		readonly string root = Path.Combine(Path.GetTempPath(), "ce-lecture-" + Guid.NewGuid().ToString("N"));

		public LectureFileTests()
		{
			Directory.CreateDirectory(root);
		}

		public void Dispose()
		{
			try { Directory.Delete(root, true); } catch (IOException) { }
		}

		string Write(string name, string text)
		{
			string path = Path.Combine(root, name);
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>A mono 8-bit PCM WAV file of silence, 8000 samples a second.</summary>
		string WriteWav(string name, int samples)
		{
			string path = Path.Combine(root, name);
			using (var writer = new BinaryWriter(File.Create(path)))
			{
				writer.Write(Encoding.ASCII.GetBytes("RIFF"));
				writer.Write(36 + samples);
				writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				writer.Write(16);
				writer.Write((short)1);
				writer.Write((short)1);
				writer.Write(8000);
				writer.Write(8000);
				writer.Write((short)1);
				writer.Write((short)8);
				writer.Write(Encoding.ASCII.GetBytes("data"));
				writer.Write(samples);
				writer.Write(Enumerable.Repeat((byte)128, samples).ToArray());
			}
			return path;
		}

		/// <summary>A PDF file with one line of text on each page.</summary>
		internal static string WritePdf(string path, params string[] pages)
		{
			var builder = new PdfDocumentBuilder();
			PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
			foreach (string text in pages) builder.AddPage(PageSize.A4).AddText(text, 12, new PdfPoint(40, 700), font);
			File.WriteAllBytes(path, builder.Build());
			return path;
		}

		/// <summary>The attribute stored in the link file written next to the source.</summary>
		static LectureFileAttribute ReadLink(string source)
		{
			string link = Path.Combine(Path.GetDirectoryName(source), Path.GetFileNameWithoutExtension(source)) + StringTable.LinkFileExtension();
			return JsonConvert.DeserializeObject<LectureFileAttribute>(CryptoHelper.Decrypt(File.ReadAllText(link), QuizKeys.ComputeDefaultKey()));
		}

		[Fact]
		public void EncryptingALectureFileWritesTheEncryptedCopyAndItsLinkFile()
		{
			string source = Write("Notes.TXT", "Photosynthesis converts light energy into chemical energy.");

			OperationResult result = LectureFileConverter.ConvertLectureFile(source);

			Assert.True(result.Success());
			LectureFileAttribute link = ReadLink(source);
			Assert.Equal(32, link.Key.Length);
			Assert.Matches("^[0-9A-F]{10}\\.txt$", link.Filename);
			Assert.Equal(StringTable.mkw(), link.Source);
			Assert.Equal(LectureFileAttribute.TEXT_TYPE, link.FileType);
			Assert.Contains("photosynthesis", link.Keywords);
			string encrypted = Path.Combine(root, Path.GetFileNameWithoutExtension(link.Filename) + StringTable.mle());
			Assert.NotEqual(File.ReadAllBytes(source), File.ReadAllBytes(encrypted));
			Assert.Equal(File.ReadAllText(source), CryptoHelper.ReadEncryptedFile(encrypted, link.Key, null));

			// The same content always gives the same name and key.
			string copy = Write("Copy.txt", File.ReadAllText(source));
			Assert.True(LectureFileConverter.ConvertLectureFile(copy).Success());
			Assert.Equal(link.Key, ReadLink(copy).Key);
			Assert.Equal(Path.GetFileNameWithoutExtension(link.Filename), Path.GetFileNameWithoutExtension(ReadLink(copy).Filename));
		}

		[Fact]
		public void EncryptedFileDoesNotOpenWithAnotherKey()
		{
			string source = Write("notes.txt", "Cells divide by mitosis.");
			Assert.True(LectureFileConverter.ConvertLectureFile(source).Success());
			LectureFileAttribute link = ReadLink(source);
			string encrypted = Path.Combine(root, Path.GetFileNameWithoutExtension(link.Filename) + StringTable.mle());

			string text = null;
			try { text = CryptoHelper.ReadEncryptedFile(encrypted, link.Key.Substring(1) + "0", null); }
			catch (System.Security.Cryptography.CryptographicException) { }
			Assert.NotEqual(File.ReadAllText(source), text);
		}

		[Fact]
		public void MediaWithoutADurationIsNotEncrypted()
		{
			string source = Write("broken.mp3", "not audio");

			OperationResult result = LectureFileConverter.ConvertLectureFile(source);

			Assert.False(result.Success());
			Assert.Equal(new[] { source }, Directory.GetFiles(root));
		}

		[Fact]
		public void EncryptingAnEmptyFolderFails()
		{
			string folder = Path.Combine(root, "empty");
			Directory.CreateDirectory(folder);

			OperationResult result = LectureFileConverter.ConvertLectureFolder(folder, new List<string> { ".txt" });

			Assert.False(result.Success());
			Assert.Equal(StringTable.mtc(), result.Message());
		}

		/// <summary>A lecture of the kind the materials tab's add-file dialog gives, in a topic of a
		/// course kept in the project's data folder.</summary>
		LectureItem NewLecture()
		{
			var course = new Expressions.CourseModule(Path.Combine(root, "data"));
			return course.AddTopic("Week 1").AddLecture("lesson", "notes", StringTable.mlb());
		}

		[Fact]
		public void LectureReadsTheEncryptedFileThroughItsLinkFile()
		{
			string source = Write("Biology.txt", "Enzymes speed reactions in living cells.");
			Assert.True(LectureFileConverter.ConvertLectureFile(source).Success());
			LectureFileAttribute written = ReadLink(source);
			string link = Path.Combine(root, "Biology" + StringTable.LinkFileExtension());
			LectureItem lecture = NewLecture();
			lecture.SetTags("biology");

			lecture.LoadFile(link);

			Assert.Equal(written.Filename, lecture.GetFile().Filename);
			Assert.Equal(written.Key, lecture.GetFile().Key);
			Assert.Equal(StringTable.LinkSourceValue(), lecture.GetFile().Source);
			Assert.False(lecture.HasLocalFile());
			Assert.Equal(Path.GetFileNameWithoutExtension(written.Filename), lecture.Title);
			Assert.StartsWith("biology", lecture.GetTags());
			Assert.Contains("enzymes speed reactions", lecture.GetTags());
		}

		[Fact]
		public void LinkFileWrittenWithAnotherKeyDoesNotLoad()
		{
			var attribute = new LectureFileAttribute { Filename = "ABCDEF1234.mp4", Key = new string('k', 32) };
			string link = Write("clip" + StringTable.LinkFileExtension(), CryptoHelper.EncryptText(JsonConvert.SerializeObject(attribute), "another key"));

			Assert.ThrowsAny<Exception>(() => NewLecture().LoadFile(link));
		}

		[Fact]
		public void LocalLectureFileIsCopiedIntoTheTopicUnderANewName()
		{
			string source = Write("Chapter.HTML", "<p>Gravity pulls objects toward each other.</p>");
			LectureItem lecture = NewLecture();

			lecture.LoadFile(source);

			Assert.True(lecture.HasLocalFile());
			Assert.Equal(".html", Path.GetExtension(lecture.GetFile().Filename));
			Assert.NotEqual("Chapter.HTML", lecture.GetFile().Filename);
			Assert.Equal(File.ReadAllText(source), File.ReadAllText(lecture.GetFilePath()));
			Assert.Equal(new FileInfo(source).Length, lecture.GetFile().FileSize);

			// Replacing the shown text file, then saving, keeps the new file's text.
			Assert.Equal(File.ReadAllText(source), lecture.GetTextContent());
			lecture.ReplaceFile(Write("Light.html", "<p>Light bends in water.</p>"));
			lecture.ToStorageDictionary();
			Assert.Equal("<p>Light bends in water.</p>", File.ReadAllText(lecture.GetFilePath()));
		}

		[Fact]
		public void PdfMetadataHasThePageCountAndKeywordsFromItsText()
		{
			string path = WritePdf(Path.Combine(root, "physics.pdf"), "Newton described universal gravitation", "Kepler studied planetary orbits");

			var attribute = new LectureFileAttribute(path);

			Assert.Equal(LectureFileAttribute.PDF_TYPE, attribute.FileType);
			Assert.Equal(2, attribute.PageCount);
			Assert.Contains("universal gravitation", attribute.Keywords);
			Assert.Contains("planetary orbits", attribute.Keywords);
		}

		[Fact]
		public void MediaMetadataHasTheDurationInSeconds()
		{
			string path = WriteWav("tone.wav", 12000);

			var attribute = new LectureFileAttribute(path);

			Assert.True(attribute.IsAudio());
			Assert.Equal(1.5, attribute.Duration, 2);
			Assert.Equal(12044, attribute.FileSize);
		}

		[Fact]
		public void KeywordsAreAtMostTwelvePhrasesJoinedByCommas()
		{
			string text = string.Join(". ", Enumerable.Range(0, 20).Select(i => "topic" + (char)('a' + i) + " detail" + (char)('a' + i)));
			var attribute = new LectureFileAttribute(Write("long.txt", text));

			string[] keywords = attribute.Keywords.Split(',');
			Assert.Equal(LectureFileAttribute.MAX_KEYWORDS, keywords.Length);
			Assert.All(keywords, k => Assert.StartsWith("topic", k));
		}

		[Theory]
		[InlineData(".PNG", LectureFileAttribute.IMAGE_TYPE)]
		[InlineData(".mp4", LectureFileAttribute.VIDEO_TYPE)]
		[InlineData(".rtf", LectureFileAttribute.TEXT_TYPE)]
		[InlineData(".xlsx", LectureFileAttribute.SPREADSHEET_TYPE)]
		[InlineData(".docx", "")]
		public void FileTypeFollowsTheExtensionInAnyCase(string extension, string type)
		{
			Assert.Equal(type, new LectureFileAttribute().GetFileTypeFromExtension(extension));
			Assert.Equal(type != "", LectureFileAttribute.IsValidFileExtension(extension));
		}
	}
}
