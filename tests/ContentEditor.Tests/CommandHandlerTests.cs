using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using App.Search;
using Dialogs;
using Editor;
using Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static ContentEditor.Tests.PackageFixture;

namespace ContentEditor.Tests
{
	/// <summary>
	/// One test per command-line handler, run as CliApplication runs it: the registry resolves the
	/// pair and ComputeRank gets a context. Options can't be typed (their prefix is a hidden
	/// string), so the parsed options are built with the names the request models look up.
	/// </summary>
	public class CommandHandlerTests : IDisposable
	{
		private static readonly string Sep = StringTable.CachedText261();

		private readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public CommandHandlerTests()
		{
			Directory.CreateDirectory(root);
		}

		public void Dispose()
		{
			Directory.Delete(root, true);
		}

		/// <summary>
		/// Name/value pairs; a null value makes the name a flag.
		/// </summary>
		internal static ParsedArgs Options(params string[] pairs)
		{
			var values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
			var flags = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			for (int i = 0; i < pairs.Length; i += 2)
			{
				if (pairs[i + 1] == null)
				{
					flags.Add(pairs[i]);
					continue;
				}
				if (!values.TryGetValue(pairs[i], out var list))
				{
					values[pairs[i]] = list = new List<string>();
				}
				list.Add(pairs[i + 1]);
			}
			ConstructorInfo constructor = typeof(ParsedArgs).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance).Single();
			return (ParsedArgs)constructor.Invoke(new object[] { values, flags, new string[0] });
		}

		internal static int Run(string group, string action, ParsedArgs options, out JObject result)
		{
			Assert.True(new CommandRegistry().TryGetCommand(group, action, out var command));
			var output = new StringWriter();
			int code = command.ComputeRank(new CommandContext(new string[0], group, action, options, new OutputWriter(output, TextWriter.Null, true), null));
			result = JObject.Parse(output.ToString());
			return code;
		}

		/// <summary>
		/// A package made through the program's own classes: notebook "nb" in the test collection
		/// and topic "t" with the test lectures f/b, g/c, f/a.
		/// </summary>
		private ChecklistSession NewProject(string name = "proj")
		{
			var session = new ChecklistSession(ContentPackage.OpenOrCreate(Path.Combine(root, name)));
			session.TestChecklist.AddItem("nb");
			var topic = session.MaterialChecklist.AddTopic("t");
			topic.AddLecture("b", "f", StringTable.mla());
			topic.AddLecture("c", "g", StringTable.mla());
			topic.AddLecture("a", "f", StringTable.mla());
			session.SaveState();
			return session;
		}

		private static List<string> SavedNotebooks(string projectFile)
		{
			return ((JArray)Saved(projectFile)[StringTable.mie()][StringTable.mnp()]).Select(n => (string)n[StringTable.lwq()]).ToList();
		}

		/// <summary>
		/// The saved lectures of topic "t" as folder + separator + name.
		/// </summary>
		private static List<string> SavedLectures(string projectFile)
		{
			var topic = ((JArray)Saved(projectFile)[StringTable.mig()]["Materials"])[0];
			return topic[StringTable.mnp()].Select(l => (string)l[StringTable.KeyFolder()] + Sep + (string)l[StringTable.KeyName()]).ToList();
		}

		private int RunOn(ChecklistSession project, string group, string action, out JObject result, params string[] pairs)
		{
			return Run(group, action, Options(new[] { StringTable.oua(), project.Settings.ProjectFilePath }.Concat(pairs).ToArray()), out result);
		}

		// ---- group nxt: the whole package ----

		[Fact]
		public void ExtractArchiveCreatesTheProjectPackage()
		{
			// The project name is checked by a rule whose pattern is a hidden string; its token is
			// the one name that rule accepts here.
			string name = StringTable.ShortTitlePattern();
			int code = Run(StringTable.nxt(), StringTable.nyi(), Options(StringTable.FolderOption(), root, StringTable.ovs(), name), out var result);
			Assert.Equal(0, code);
			Assert.True((bool)result["success"]);
			string projectFile = Path.Combine(root, name, name + StringTable.mms());
			Assert.True(new ChecklistSession(projectFile).Restore().can());
		}

		[Fact]
		public void BuildArchiveMergesTheInputPackages()
		{
			var first = NewProject("a");
			var second = new ChecklistSession(ContentPackage.OpenOrCreate(Path.Combine(root, "b")));
			second.TestChecklist.AddItem("other");
			second.SaveState();
			string output = Path.Combine(root, "out");
			int code = Run(StringTable.nxt(), StringTable.nyg(), Options(StringTable.oyo(), output, StringTable.ouj(), first.Settings.ProjectFilePath, StringTable.ouj(), second.Settings.ProjectFilePath), out _);
			Assert.Equal(0, code);
			Assert.Equal(new[] { "nb", "other" }, SavedNotebooks(Path.Combine(output, "out" + StringTable.mms())));
		}

		[Fact]
		public void InspectionChecklistCountsIssuesPerKey()
		{
			int code = RunOn(NewProject(), StringTable.nxt(), StringTable.nrq(), out var result);
			Assert.Equal(40, code);
			Assert.Equal(3, (int)result["data"][StringTable.CachedText2360() + "t"]);
		}

		[Fact]
		public void CountItemsRefusesToWriteAPackageWithIssues()
		{
			// Writing the deployable package itself stops at hidden strings (see the report);
			// before that, Export refuses a package with issues and returns their counts.
			var project = NewProject();
			int code = RunOn(project, StringTable.nxt(), StringTable.moc(), out var result);
			Assert.Equal(40, code);
			Assert.Equal(StringTable.CachedText1783(), (string)result["message"]);
			Assert.Equal(3, (int)result["data"][StringTable.CachedText2360() + "t"]);
			Assert.False(Directory.Exists(Path.Combine(project.Settings.DirectoryPath(), StringTable.ExportFolderName())));
		}

		[Fact]
		public void ValidateJsonImportsTheNamedGroupsIntoANewPackage()
		{
			var project = NewProject();
			// The output file name is checked by the same hidden-pattern rule as a project name.
			string name = StringTable.ShortTitlePattern();
			string template = JsonConvert.SerializeObject(new Dictionary<string, List<string>> { [StringTable.mie()] = new List<string> { "nb" } });
			int code = RunOn(project, StringTable.nxt(), StringTable.nyh(), out _, StringTable.oyo(), Path.Combine(root, name), StringTable.ouc(), template);
			Assert.Equal(0, code);
			Assert.Equal(new[] { "nb" }, SavedNotebooks(Path.Combine(root, name, name + StringTable.mms())));
		}

		[Fact]
		public void ApplyJsonSettingsSavesTheGivenSettings()
		{
			var project = NewProject();
			int code = RunOn(project, StringTable.nxt(), StringTable.nxz(), out var result, StringTable.ouc(), "{\"ContentName\":\"Algebra\"}");
			Assert.Equal(0, code);
			Assert.Equal("Algebra", (string)result["data"]["ContentName"]);
			var reopened = new ContentPackage(project.Settings.ProjectFilePath);
			reopened.ReadSettingsFile();
			Assert.Equal("Algebra", reopened.DeploySettings.ContentName);
		}

		[Fact]
		public void ReadDocumentListsNamesAndTotals()
		{
			int code = RunOn(NewProject(), StringTable.nxt(), StringTable.nxw(), out var result);
			Assert.Equal(0, code);
			var data = result["data"];
			Assert.Equal(new[] { "nb" }, data[StringTable.mie()][StringTable.CachedText822()].Select(n => (string)n));
			Assert.Equal(new[] { "t" }, data[StringTable.mig()][StringTable.CachedText822()].Select(n => (string)n));
			Assert.Equal(3, (int)data[StringTable.mig()][StringTable.CachedText1022()]);
		}

		[Fact]
		public void ApplyResultMappingReportsAShortfallAgainstThePlan()
		{
			var project = NewProject();
			string plan = Path.Combine(root, "plan.json");
			File.WriteAllText(plan, "{\"Courses\":[\"nb\"],\"QuestionsPerTest\":2}");
			int code = RunOn(project, StringTable.nxt(), StringTable.nxu(), out var result, StringTable.oyu(), plan);
			Assert.Equal(40, code);
			Assert.Equal("nb: 0/2", (string)result["message"]);
		}

		[Fact]
		public void ConvertLectureFilePublishesAnEncryptedCopy()
		{
			string source = Path.Combine(root, "notes.txt");
			File.WriteAllText(source, "lecture text");
			int code = Run(StringTable.nxt(), StringTable.ConvertLectureFilesAction(), Options(StringTable.FolderOption(), source), out _);
			Assert.Equal(0, code);
			string attributeFile = Directory.GetFiles(root).Single(f => f.EndsWith(StringTable.LinkFileExtension()));
			var attribute = JObject.Parse(CryptoHelper.Decrypt(File.ReadAllText(attributeFile), QuizKeys.ComputeDefaultKey()));
			string published = Directory.GetFiles(root).Single(f => f != source && f != attributeFile);
			Assert.Equal("lecture text", CryptoHelper.caw(published, (string)attribute["Key"], null));
		}

		// ---- group mig: material topics and lectures ----

		[Fact]
		public void DeleteColumnListsTheTopicsLectureIssues()
		{
			int code = RunOn(NewProject(), StringTable.mig(), StringTable.nxs(), out var result, StringTable.ovs(), "t");
			Assert.Equal(0, code);
			var data = (JObject)result["data"];
			Assert.Equal(3, data.Count);
			string path = "t" + StringTable.FullPathSeparator() + "f" + StringTable.FullPathSeparator() + "a";
			Assert.NotEmpty(data[path]);
		}

		[Fact]
		public void DeleteRowCountsTheTopicsLecturesByKind()
		{
			int code = RunOn(NewProject(), StringTable.mig(), StringTable.nxq(), out var result, StringTable.ovs(), "t");
			Assert.Equal(0, code);
			Assert.Equal(3, (int)result["data"][StringTable.CachedText1880()][StringTable.mla()]);
		}

		[Fact]
		public void ReadPageGroupsLecturesByFolderAndSaves()
		{
			var project = NewProject();
			int code = RunOn(project, StringTable.mig(), StringTable.nxh(), out _, StringTable.oxy(), "t");
			Assert.Equal(0, code);
			Assert.Equal(new[] { "f" + Sep + "b", "f" + Sep + "a", "g" + Sep + "c" }, SavedLectures(project.Settings.ProjectFilePath));
		}

		[Fact]
		public void UpdateRowRenamesAndReordersLectures()
		{
			var project = NewProject();
			var names = new Dictionary<string, string> { ["h" + Sep + "x"] = "f" + Sep + "a", ["f" + Sep + "b"] = "f" + Sep + "b", ["g" + Sep + "c"] = "g" + Sep + "c" };
			int code = RunOn(project, StringTable.mig(), StringTable.nxr(), out _, StringTable.ovs(), "t",
				StringTable.oxy(), "h" + Sep + "x", StringTable.oxy(), "f" + Sep + "b", StringTable.oxy(), "g" + Sep + "c", StringTable.ouc(), JsonConvert.SerializeObject(names));
			Assert.Equal(0, code);
			Assert.Equal(new[] { "h" + Sep + "x", "f" + Sep + "b", "g" + Sep + "c" }, SavedLectures(project.Settings.ProjectFilePath));
		}

		[Fact]
		public void WriteRowAddsALectureFromData()
		{
			var project = NewProject();
			// Lecture names are checked by a rule whose pattern is a hidden string; its token is the
			// name that rule accepts here.
			string name = StringTable.TopicPattern();
			var data = new Dictionary<string, object> { [StringTable.lwq()] = name, [StringTable.mlg()] = name, [StringTable.mlh()] = StringTable.mla() };
			int code = RunOn(project, StringTable.mig(), StringTable.nxo(), out _, StringTable.ovs(), "t", StringTable.ouc(), JsonConvert.SerializeObject(data));
			Assert.Equal(0, code);
			Assert.Contains(name + Sep + name, SavedLectures(project.Settings.ProjectFilePath));
		}

		[Fact]
		public void ReadRangeFindsTheLecturesUnderAPath()
		{
			int code = RunOn(NewProject(), StringTable.mig(), StringTable.nxm(), out var result, StringTable.ouj(), "t" + Sep + "f");
			Assert.Equal(0, code);
			Assert.Equal(2, ((JArray)result["data"]).Count);
		}

		[Fact]
		public void ReadTableUpdatesTheLecturesAndSaves()
		{
			var project = NewProject();
			var sections = new Dictionary<string, Dictionary<string, object>> { ["t" + Sep + "f" + Sep + "a"] = new Dictionary<string, object> { [StringTable.KeyTitle()] = "Intro" } };
			int code = RunOn(project, StringTable.mig(), StringTable.nxl(), out _, StringTable.ouc(), JsonConvert.SerializeObject(sections));
			Assert.Equal(0, code);
			var lectures = ((JArray)Saved(project.Settings.ProjectFilePath)[StringTable.mig()]["Materials"])[0][StringTable.mnp()];
			Assert.Equal("Intro", (string)lectures.Single(l => (string)l[StringTable.KeyName()] == "a")[StringTable.KeyTitle()]);
		}
	}
}
