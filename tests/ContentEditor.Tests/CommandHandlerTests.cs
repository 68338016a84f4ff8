using System.IO;
using System.IO.Compression;
using System.Linq;
using App.Search;
using Dialogs;
using Editor;
using Localization;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The package commands (group nxt) and the material commands (group mig) typed on the
	/// package of PackageFixture.
	/// </summary>
	[Collection("AppEnvironment")]
	public class CommandHandlerTests : PackageFixture
	{
		private const string Lectures = "saved:mig";

		private const string Names = "Materials[0].mnp[*].KeyName";

		[Fact]
		public void CreateAPackageThenAddAQuestionToIt()
		{
			string made = Path.Combine(root, "made", "made.mms");
			Assert.Equal(0, Run("nxt nyi -FolderOption {R} -ovs made", out _));
			Assert.Equal(0, Run("mlk AddItemAction -InputOption " + made + " -PlatformOption mie -VersionOption bank", out _));
			Assert.Equal(0, Run("mlk RenameEntryAction -oua " + made + " -ovw mie -ovs bank -oup c", out _));
			string add = "mlk ApplyRuleAction -oua " + made + " -ovw mie -ovs bank -oup c";
			Assert.Equal(4, Run(add, out _));
			Assert.Equal(0, Run(add + " -oyu {R}/q.json", out _));
			Assert.Equal(0, Run("mlk SaveItemToFileAction -InputOption " + made + " -PlatformOption mie -VersionOption bank -FileOption {R}/bank.json", out _));
			Assert.Equal("added", Read("file:{R}/bank.json", null, "c[0].Question"));
		}

		[Fact]
		public void BuildArchiveMergesTheInputPackages()
		{
			Assert.Equal(0, Run("nxt nyi -FolderOption {R} -ovs other", out _));
			Assert.Equal(0, Run("mlk AddItemAction -InputOption {R}/other/other.mms -PlatformOption mie -VersionOption other", out _));
			// The later package's nb/c1 question overwrites the first one's.
			Assert.Equal(0, Run("mlk AddItemAction -InputOption {R}/other/other.mms -PlatformOption mie -VersionOption nb", out _));
			Assert.Equal(0, Run("mlk RenameEntryAction -oua {R}/other/other.mms -ovw mie -ovs nb -oup c1", out _));
			Assert.Equal(0, Run("mlk ApplyRuleAction -oua {R}/other/other.mms -ovw mie -ovs nb -oup c1 -oyu {R}/q.json", out _));
			Assert.Equal(0, Run("nxt nyg -oyo {R}/out -ouj {F} -ouj {R}/other/other.mms", out _));
			Assert.Equal("Pool nb other", Read("nxt nxw -oua {R}/out/out.mms", null, "data.mie.CachedText822[*]"));
			Assert.Equal(0, Run("mlk SaveItemToFileAction -InputOption {R}/out/out.mms -PlatformOption mie -VersionOption nb -FileOption {R}/nb.json", out _));
			Assert.Equal("added the quick brown dog", Read("file:{R}/nb.json", null, "c1[*].Question"));
		}

		/// <summary>
		/// Each command answers with its code: the tokens at path in its result.
		/// </summary>
		[Theory]
		[InlineData("nxt nrq -oua {F}", 40, "data.CachedText2358nbCachedText939c1", "2")]
		[InlineData("nxt nrq -oua {F} -pax", 40, "data.CachedText2360t[*]", "mjh mjh mjh")]
		[InlineData("nxt moc -oua {F}", 40, "message", "CachedText1783")]
		[InlineData("nxt nxu -oua {F} -oyu {R}/plan.json", 40, "message", "nb: 4/9")]
		[InlineData("nxt nxw -oua {F}", 0, "data.*.CachedText822[*]", "Pool nb t")]
		[InlineData("mig nxs -oua {F} -ovs t", 0, "data.tFullPathSeparatorfFullPathSeparatora[*]", "mjh")]
		[InlineData("mig nxq -oua {F} -ovs t", 0, "data.CachedText1880.mla", "3")]
		[InlineData("mig nxm -oua {F} -ouj tCachedText261f", 0, "data[*]#", "2")]
		public void CommandAnswers(string command, int code, string path, string expected)
		{
			File.WriteAllText(Path.Combine(root, "plan.json"), "{\"Courses\":[\"nb\"],\"QuestionsPerTest\":9}");
			Assert.Equal(code, Run(command, out var result));
			Assert.Equal(expected, Read("", result, path));
		}

		/// <summary>
		/// Each command succeeds and does its work: the tokens at path in what is read back after
		/// it.
		/// </summary>
		[Theory]
		[InlineData("nxt nyh -oua {F} -oyo {R}/imp -ouc {\"mie\":[\"nb\"]}", "nxt nxw -oua {R}/imp/imp.mms", "data.mie.CachedText822[*]", "nb")]
		[InlineData("nxt nxz -oua {F} -ouc {\"ContentName\":\"Algebra\"}", "nxt nxz -oua {F}", "data.ContentName", "Algebra")]
		[InlineData("mig nxh -oua {F} -oxy t", Lectures, Names, "b a c")]
		[InlineData("mig nxr -oua {F} -ovs t -oxy hCachedText261x -oxy fCachedText261b -oxy gCachedText261c -ouc {\"hCachedText261x\":\"fCachedText261a\",\"fCachedText261b\":\"fCachedText261b\",\"gCachedText261c\":\"gCachedText261c\"}", Lectures, Names, "x b c")]
		[InlineData("mig nxo -oua {F} -ovs t -ouc {\"lwq\":\"new\",\"mlg\":\"k\",\"mlh\":\"mla\"}", Lectures, Names, "b a c new")]
		[InlineData("mig nxn -oua {F} -ovs t -oup ofl -ovp 80", Lectures, "Materials[0].mnp[*].KeyTest.ObtainableMark", "80 80 80")]
		[InlineData("mig nxk -oua {F} -ouj tCachedText261gCachedText261c", Lectures, Names, "b a")]
		[InlineData("mig nxl -oua {F} -ouc {\"tCachedText261fCachedText261a\":{\"KeyTitle\":\"Intro\"}}", Lectures, "Materials[0].mnp[2].KeyTitle", "Intro")]
		public void CommandDoesItsWork(string command, string readBack, string path, string expected)
		{
			Assert.Equal(0, Run(command, out var result));
			Assert.Equal(expected, Read(readBack, result, path));
		}

		[Fact]
		public void DeployWithTotalsWritesTheQuestionsIntoTheDeployablePackage()
		{
			ReadShippedSetupScript();
			Assert.Equal(0, Run("nxt moc -oua {F} -ShowTotalsOption", out _));
			string export = Path.Combine(Path.GetDirectoryName(file), StringTable.ExportFolderName());
			using (ZipArchive zip = ZipFile.OpenRead(export + StringTable.ZipExtension()))
			{
				Assert.Contains(zip.Entries, e => e.Name == StringTable.ManifestFileName());
				Assert.Contains(zip.Entries, e => new StreamReader(e.Open()).ReadToEnd().Contains("the quick brown fox"));
			}
		}

		[Fact]
		public void WriteColumnZipsTheTopicsLectureFiles()
		{
			string notes = Path.Combine(root, "notes.txt");
			File.WriteAllText(notes, "lecture text");
			Assert.Equal(0, Run("mig nxo -oua {F} -ovs t -ouc {\"lwq\":\"doc\",\"mlg\":\"f\",\"mlh\":\"mlb\",\"mnq\":\"" + notes + "\"}", out _));
			Assert.Equal(0, Run("mig nxp -oua {F} -ovs t -OutputDirectoryOption {R}/t", out _));
			using (ZipArchive zip = ZipFile.OpenRead(Directory.GetFiles(root, "t*").Single()))
			using (var reader = new StreamReader(zip.Entries.Single().Open()))
			{
				Assert.Equal("lecture text", reader.ReadToEnd());
			}
		}

		[Fact]
		public void ConvertLectureFilePublishesAnEncryptedCopy()
		{
			string source = Path.Combine(root, "notes.txt");
			File.WriteAllText(source, "lecture text");
			Assert.Equal(0, Run("nxt ConvertLectureFilesAction -FolderOption " + source, out _));
			string link = Directory.GetFiles(root, "*LinkFileExtension").Single();
			var attribute = JObject.Parse(CryptoHelper.Decrypt(File.ReadAllText(link), QuizKeys.ComputeDefaultKey()));
			string published = Directory.GetFiles(root).Except(new[] { source, link }).Single(f => !f.EndsWith(".json") && !f.EndsWith(".png"));
			Assert.Equal("lecture text", CryptoHelper.ReadEncryptedFile(published, (string)attribute["Key"], null));
		}

		[Fact]
		public void ConvertLectureFolderPublishesTheFilesOfTheGivenExtensions()
		{
			string folder = Path.Combine(root, "lectures");
			Directory.CreateDirectory(Path.Combine(folder, "sub"));
			File.WriteAllText(Path.Combine(folder, "a.txt"), "one");
			File.WriteAllText(Path.Combine(folder, "sub", "b.txt"), "two");
			File.WriteAllText(Path.Combine(folder, "c.html"), "three");
			Assert.Equal(0, Run("nxt ConvertLectureFilesAction -FolderOption " + folder + " -ExtensionsOption .txt", out _));
			Assert.Equal(2, Directory.GetFiles(folder, "*LinkFileExtension", SearchOption.AllDirectories).Length);
		}
	}
}
