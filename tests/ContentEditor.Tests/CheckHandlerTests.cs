using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Adapters;
using App.Validation;
using Dialogs;
using Editor;
using Expressions;
using Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static ContentEditor.Tests.PackageFixture;

namespace ContentEditor.Tests
{
	/// <summary>
	/// One test per handler of the collection commands, run as the command line runs it (see
	/// CommandHandlerTests). Where validation can't pass, the handler's Execute runs on the model
	/// loaded from the same options.
	/// </summary>
	public class CheckHandlerTests : IDisposable
	{
		private static readonly string Kind = StringTable.mie();

		// Notebook and category names and topics pass their rules' patterns, which take any text.
		private static readonly string Name = "Tests";

		private static readonly string Topic = "TESTS";

		private readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		private readonly ChecklistSession project;

		private readonly string file;

		/// <summary>
		/// A package made through the program's own classes, in the test collection: locked
		/// notebook "Pool" with category p ("pooled text", topic P); notebook Name with categories
		/// c2 (question "  plain question  ", topic Topic) and c1 ("the quick brown fox" and "the
		/// quick brown dog", topic A) and tags A, B, Z.
		/// </summary>
		public CheckHandlerTests()
		{
			Directory.CreateDirectory(root);
			project = new ChecklistSession(ContentPackage.OpenOrCreate(Path.Combine(root, "proj")));
			var pool = project.TestChecklist.AddItem("Pool");
			pool.SetIsLocked(true);
			AddQuestion(pool.AddCategory("p"), "pooled text", "P");
			var notebook = project.TestChecklist.AddItem(Name);
			AddQuestion(notebook.AddCategory("c2"), "  plain question  ", Topic);
			var c1 = notebook.AddCategory("c1");
			AddQuestion(c1, "the quick brown fox", "A");
			AddQuestion(c1, "the quick brown dog", "A");
			notebook.AddTags(new[] { "A", "B", "Z" });
			project.SaveState();
			file = project.Settings.ProjectFilePath;
		}

		public void Dispose()
		{
			Directory.Delete(root, true);
		}

		private static void AddQuestion(QuestionSet set, string text, string topic)
		{
			var question = set.AddQuestion();
			question.Question = text;
			question.Topic = topic;
		}

		/// <summary>
		/// Runs action of group mlk as the command line runs it.
		/// </summary>
		private static int Mlk(string action, out JObject result, params string[] pairs)
		{
			return CommandHandlerTests.Run(StringTable.mlk(), action, CommandHandlerTests.Options(pairs), out result);
		}

		private static int Nxt(string action, out JObject result, params string[] pairs)
		{
			return CommandHandlerTests.Run(StringTable.nxt(), action, CommandHandlerTests.Options(pairs), out result);
		}

		/// <summary>
		/// Loads the handler's request model from the options and runs its Execute, past a
		/// validation that can't pass.
		/// </summary>
		private static int Execute<TModel>(CommandHandler<TModel> handler, out JObject result, params string[] pairs) where TModel : class, SettingsBase2, new()
		{
			var output = new StringWriter();
			var context = new CommandContext(new string[0], handler.GetDisplayName(), handler.GetDescription(), CommandHandlerTests.Options(pairs), new OutputWriter(output, TextWriter.Null, true), null);
			var model = new TModel();
			model.Load(context);
			MethodInfo execute = handler.GetType().GetMethod("Execute", BindingFlags.NonPublic | BindingFlags.Instance);
			int code = (int)execute.Invoke(handler, new object[] { context, model });
			result = JObject.Parse(output.ToString());
			return code;
		}

		/// <summary>
		/// Package, notebook and kind under the option names most Check handlers read.
		/// </summary>
		private string[] On(string notebook, params string[] pairs)
		{
			return new[] { StringTable.InputOption(), file, StringTable.VersionOption(), notebook, StringTable.PlatformOption(), Kind }.Concat(pairs).ToArray();
		}

		/// <summary>
		/// Package, notebook and kind under the option names of the category and mlk handlers.
		/// </summary>
		private string[] At(string notebook, params string[] pairs)
		{
			return new[] { StringTable.oua(), file, StringTable.ovs(), notebook, StringTable.ovw(), Kind }.Concat(pairs).ToArray();
		}

		/// <summary>
		/// Package, notebook (as Language) and kind (as Host) for the *Options request models.
		/// </summary>
		private string[] For(string notebook, params string[] pairs)
		{
			return new[] { StringTable.oua(), file, StringTable.oup(), notebook, StringTable.ovw(), Kind }.Concat(pairs).ToArray();
		}

		private Notebook Saved(string notebook)
		{
			return Reopen(file).TestChecklist.FindItem(notebook);
		}

		private static List<string> Texts(QuestionSet set)
		{
			return set.Questions().Select(q => q.Question).ToList();
		}

		/// <summary>
		/// Adds an empty category Name to notebook Name, for the handlers that check the category name.
		/// </summary>
		private void AddNamedCategory()
		{
			project.TestChecklist.FindItem(Name).AddCategory(Name);
			project.SaveState();
		}

		// ---- notebooks ----

		[Fact]
		public void AddItemAddsANotebook()
		{
			// Name is the one name the rule accepts and the test collection has it, so add it to the other.
			Assert.Equal(0, Mlk(StringTable.AddItemAction(), out _, StringTable.InputOption(), file, StringTable.VersionOption(), Name, StringTable.PlatformOption(), StringTable.mif()));
			Assert.Equal(new[] { Name }, Reopen(file).ContentChecklist.GetItemNames());
		}

		[Fact]
		public void RemoveItemDeletesTheNotebookAndItsFolder()
		{
			string folder = project.TestChecklist.FindItem(Name).GetFolderPath();
			Assert.Equal(0, Mlk(StringTable.RemoveItemAction(), out _, On(Name)));
			Assert.Equal(new[] { "Pool" }, Reopen(file).TestChecklist.GetItemNames());
			Assert.False(Directory.Exists(folder));
		}

		[Fact]
		public void LinkItemsRenamesTheNotebook()
		{
			// Validation can't pass: both names must differ and pass the name rule, whose pattern TextPattern() is hidden.
			Assert.Equal(0, Execute(new CheckRecordingHandler(), out _, On("Pool", StringTable.AliasOption(), "bank")));
			var saved = Reopen(file).TestChecklist;
			Assert.Equal(new[] { "bank", Name }, saved.GetItemNames());
			Assert.Equal(new[] { "pooled text" }, Texts(saved.FindItem("bank").FindCategory("p")));
		}

		[Fact]
		public void MoveItemCopiesTheNotebookIntoANewOne()
		{
			// Validation can't pass: both names must differ and pass the name rule, whose pattern TextPattern() is hidden.
			Assert.Equal(0, Execute(new CheckCodingHandler(), out _, On("Pool", StringTable.AliasOption(), "bank")));
			var saved = Reopen(file).TestChecklist;
			Assert.Equal(new[] { "Pool", Name, "bank" }, saved.GetItemNames());
			Assert.Equal(new[] { "pooled text" }, Texts(saved.FindItem("bank").FindCategory("p")));
		}

		[Fact]
		public void ReadItemSummarisesTheNotebook()
		{
			Assert.Equal(0, Mlk(StringTable.ReadItemAction(), out var result, On(Name)));
			Assert.Equal(new[] { "c2", "c1" }, result["data"][StringTable.CategoryNamesKey()].Select(n => (string)n));
			Assert.Equal(3, (int)result["data"][StringTable.TotalCountKey()]);
		}

		[Fact]
		public void GetItemValueReportsTheLock()
		{
			project.TestChecklist.FindItem(Name).SetIsLocked(true);
			project.SaveState();
			Assert.Equal(0, Mlk(StringTable.GetItemValueAction(), out var result, On(Name)));
			Assert.True((bool)result["data"]);
		}

		[Fact]
		public void GetItemSummaryGivesTheNotebookFolder()
		{
			Assert.Equal(0, Mlk(StringTable.GetItemSummaryAction(), out var result, On(Name)));
			Assert.Equal(project.TestChecklist.FindItem(Name).GetFolderPath(), (string)result["data"]);
		}

		[Fact]
		public void SetItemDataAppliesTheJsonValues()
		{
			string values = JsonConvert.SerializeObject(new Dictionary<string, object> { [StringTable.TitleKey()] = "Algebra" });
			Assert.Equal(0, Mlk(StringTable.SetItemDataAction(), out _, On(Name, StringTable.ValueOption(), values)));
			Assert.Equal("Algebra", Saved(Name).GetDisplayName());
		}

		[Fact]
		public void SaveItemToFileWritesTheNotebookAsJson()
		{
			string output = Path.Combine(root, "nb.json");
			Assert.Equal(0, Mlk(StringTable.SaveItemToFileAction(), out _, On(Name, StringTable.FileOption(), output)));
			var json = JObject.Parse(File.ReadAllText(output));
			Assert.Equal(new[] { "c2", "c1" }, json.Properties().Select(p => p.Name));
			Assert.Equal(new[] { "the quick brown fox", "the quick brown dog" }, json["c1"].Select(q => (string)q["Question"]));
		}

		[Fact]
		public void ApplyTransformImportsCategoriesFromJson()
		{
			// New category names are checked by the name rule too.
			string input = Path.Combine(root, "in.json");
			File.WriteAllText(input, "{\"" + Name + "\":[{\"Question\":\"imported\"}]}");
			Assert.Equal(0, Mlk(StringTable.ApplyTransformAction(), out _, On(Name, StringTable.FileOption(), input)));
			Assert.Equal(new[] { "imported" }, Texts(Saved(Name).FindCategory(Name)));
		}

		// ---- the cards of a notebook ----

		[Fact]
		public void SetItemFlagSortsTheCategories()
		{
			Assert.Equal(0, Mlk(StringTable.SetItemFlagAction(), out _, For(Name, StringTable.pbb(), null)));
			Assert.Equal(new[] { "c1", "c2" }, Saved(Name).GetCategoryNames());
		}

		[Fact]
		public void SearchItemsFindsTheMatchingCardsInScope()
		{
			Assert.Equal(0, Mlk(StringTable.SearchItemsAction(), out var result, On(Name,
				StringTable.OutputDirectoryOption(), "fox", StringTable.LabelOption(), StringTable.PlainTextFilterMode(), StringTable.ModeOption(), "c1")));
			string dot = StringTable.DotSeparator();
			Assert.Equal(new[] { Name + dot + "c1" + dot + "1" }, result["data"].Select(p => (string)p));
		}

		[Fact]
		public void PageItemsGroupsSimilarCards()
		{
			Assert.Equal(0, Mlk(StringTable.PageItemsAction(), out var result, For(Name, StringTable.pbc(), "0.5", StringTable.owd(), "c1")));
			string dot = StringTable.DotSeparator();
			var cluster = (JObject)((JArray)result["data"]).Single();
			Assert.Equal(new[] { Name + dot + "c1" + dot + "1", Name + dot + "c1" + dot + "2" }, cluster.Properties().Select(p => p.Name));
		}

		[Fact]
		public void ListItemsMapsCardsToTheirMedia()
		{
			// Media references are found by a pattern that is a hidden string; its token is the
			// reference that pattern matches here.
			var set = project.TestChecklist.FindItem(Name).FindCategory("c2");
			AddQuestion(set, "see " + StringTable.mik(), "B");
			project.SaveState();
			Assert.Equal(0, Mlk(StringTable.ListItemsAction(), out var result, On(Name)));
			var media = (JObject)result["data"];
			Assert.Equal(new[] { Path.Combine(set.ContentPath(), StringTable.mik()) }, media.Properties().Single().Value.Select(p => (string)p));
		}

		[Fact]
		public void UpdateItemFieldSetsTheFieldOnEveryCard()
		{
			// Validation can't pass: field and value must differ and pass the name rule, whose pattern TextPattern() is hidden.
			Assert.Equal(0, Execute(new CheckRatingScaleHandler(), out _, At(Name, StringTable.oup(), StringTable.CachedText1135(), StringTable.ovp(), "5")));
			Assert.All(Saved(Name).GetAllCards(), q => Assert.Equal("5", q.Mark));
		}

		[Fact]
		public void FindMismatchesListsTheCardsWithIssues()
		{
			Assert.Equal(0, Mlk(StringTable.FindMismatchesAction(), out var result, For(Name)));
			string dot = StringTable.DotSeparator();
			Assert.Contains(Name + dot + "c1" + dot + "1", ((JObject)result["data"]).Properties().Select(p => p.Name));
		}

		[Fact]
		public void RemoveTopicItemsDeletesTheCardsOfTheTopics()
		{
			Assert.Equal(0, Mlk(StringTable.RemoveTopicItemsAction(), out _, On(Name, StringTable.ValueOption(), JsonConvert.SerializeObject(new[] { Topic }))));
			var saved = Saved(Name);
			Assert.Equal(0, saved.FindCategory("c2").QuestionCount());
			Assert.Equal(2, saved.FindCategory("c1").QuestionCount());
		}

		[Fact]
		public void ChangeTopicsRewritesTheCardsAsPlainText()
		{
			Assert.Equal(0, Mlk(StringTable.ChangeTopicsAction(), out _, On(Name, StringTable.ValueOption(), JsonConvert.SerializeObject(new[] { Topic }))));
			Assert.Equal(new[] { "plain question" }, Texts(Saved(Name).FindCategory("c2")));
		}

		[Fact]
		public void DrawSampleFillsTheCardsOfTheTopicsFromThePool()
		{
			// The cards of Name with topic Topic take the content of the pool's cards whose topic is P.
			Assert.Equal(0, Mlk(StringTable.DrawSampleAction(), out _, For(Name,
				StringTable.ozs(), Topic, StringTable.ozn(), "Pool", StringTable.ozp(), "P", StringTable.owd(), "c2")));
			Assert.Equal(new[] { "pooled text" }, Texts(Saved(Name).FindCategory("c2")));
		}

		[Fact]
		public void ComputeDistributionBuildsSetsFromTheGivenDistribution()
		{
			// Two sets with one question of topic A each; the set names are the default prefix
			// and the set number.
			// Validation can't pass: source and new notebook must differ and pass the name rule, whose pattern TextPattern() is hidden.
			Assert.Equal(0, Execute(new CheckNumericHandler(), out var result, For(Name,
				StringTable.ozx(), StringTable.pat(), StringTable.ozy(), "exam", StringTable.paa(), "2", StringTable.pac(), "1", StringTable.ouc(), "{\"A\":1}")));
			string prefix = StringTable.mmv();
			Assert.Equal(1, (int)result["data"][prefix + "1"]);
			var exam = Saved("exam");
			Assert.Equal(new[] { prefix + "1", prefix + "2" }, exam.GetCategoryNames());
			Assert.All(exam.GetAllCards(), q => Assert.Equal("A", q.Topic));
		}

		// ---- tags ----

		[Fact]
		public void SetTopicsAddsTheTags()
		{
			Assert.Equal(0, Mlk(StringTable.SetTopicsAction(), out _, On(Name, StringTable.ValueOption(), JsonConvert.SerializeObject(new[] { Topic }))));
			Assert.Contains(QuizHelpers.CollapseUpperText(Topic), Saved(Name).GetTags());
		}

		[Fact]
		public void AssignTopicsRenamesTheTagOnTheCards()
		{
			Assert.Equal(0, Mlk(StringTable.AssignTopicsAction(), out _, On(Name, StringTable.ItemsOption(), "A", StringTable.AliasOption(), Topic)));
			string tag = QuizHelpers.CollapseUpperText(Topic);
			var saved = Saved(Name);
			Assert.All(saved.FindCategory("c1").Questions(), q => Assert.Equal(tag, q.Topic));
			Assert.Contains(tag, saved.GetTags());
		}

		[Fact]
		public void ListEntriesListsTheNotebooksTags()
		{
			// Validation can't pass: the mode is lowercased before it is compared with DefaultModeValue(), a hidden string.
			Assert.Equal(0, Execute(new CheckTrueFalseHandler(), out var result, On(Name, StringTable.ModeSelectOption(), StringTable.DefaultModeValue())));
			Assert.Equal(new[] { "A", "B", "Z" }, result["data"].Select(t => (string)t));
		}

		[Fact]
		public void CleanTagsRemovesTheUnusedTags()
		{
			Assert.Equal(0, Mlk(StringTable.CleanTagsAction(), out _, For(Name, StringTable.pax(), null)));
			Assert.Equal(new[] { "A" }, Saved(Name).GetTags());
		}

		// ---- categories ----

		[Fact]
		public void RenameEntryAddsAnEmptyCategory()
		{
			Assert.Equal(0, Mlk(StringTable.RenameEntryAction(), out _, At(Name, StringTable.oup(), Name)));
			Assert.Equal(new[] { "c2", "c1", Name }, Saved(Name).GetCategoryNames());
		}

		[Fact]
		public void RemoveAnswerDeletesTheCategory()
		{
			AddNamedCategory();
			Assert.Equal(0, Mlk(StringTable.RemoveAnswerAction(), out _, At(Name, StringTable.oup(), Name)));
			Assert.Equal(new[] { "c2", "c1" }, Saved(Name).GetCategoryNames());
		}

		[Fact]
		public void RemoveFromGroupRenamesTheCategory()
		{
			// Validation can't pass: old and new name must differ and pass the name rule, whose pattern TextPattern() is hidden.
			Assert.Equal(0, Execute(new CheckMultipleChoiceHandler(), out _, At(Name, StringTable.oup(), "c1", StringTable.ovp(), "first")));
			var saved = Saved(Name);
			Assert.Equal(new[] { "c2", "first" }, saved.GetCategoryNames());
			Assert.Equal(2, saved.FindCategory("first").QuestionCount());
		}

		[Fact]
		public void ApplyRuleImportsJsonQuestionsIntoTheCategory()
		{
			// The importer is chosen by the file suffix, a hidden string; the file carries the
			// suffix's token.
			// Validation can't pass: the suffix must equal luk(), mkk(), mkl() or nun(), hidden strings.
			string input = Path.Combine(root, "in" + StringTable.CachedText1859());
			File.WriteAllText(input, "[{\"Question\":\"added\"}]");
			Assert.Equal(0, Execute(new CheckUploadedFileHandler(), out _, At(Name, StringTable.oup(), "c2", StringTable.oyu(), input)));
			Assert.Equal(new[] { "  plain question  ", "added" }, Texts(Saved(Name).FindCategory("c2")));
		}

		[Fact]
		public void ExportItemFileWritesTheCategoryBesideThePackage()
		{
			// Validation can't pass: the suffix must equal mkk() or mkl(), hidden strings.
			Assert.Equal(0, Execute(new CheckSpreadsheetHandler(), out _, At(Name, StringTable.oup(), "c1", StringTable.oyo(), "c1.xlsx")));
			string output = Path.Combine(project.Settings.DirectoryPath(), "c1.xlsx");
			var cells = MiniExcelLibs.MiniExcel.Query(output).SelectMany(row => ((IDictionary<string, object>)row).Values).Select(v => v?.ToString());
			Assert.Contains("the quick brown dog", cells);
		}

		// ---- group mlk ----

		[Fact]
		public void ReplaceItemsCopiesACategoryIntoANewOne()
		{
			// Validation can't pass: old and new name must differ and pass the name rule, whose pattern TextPattern() is hidden.
			Assert.Equal(0, Execute(new ReplaceItemsHandler(), out _, At(Name, StringTable.oup(), "c1", StringTable.ovp(), "copy")));
			var saved = Saved(Name);
			Assert.Equal(Texts(saved.FindCategory("c1")), Texts(saved.FindCategory("copy")));
			Assert.Equal(2, saved.FindCategory("copy").QuestionCount());
		}

		[Fact]
		public void SortItemsCopiesTheCardsUnderAPathIntoTheCategory()
		{
			AddNamedCategory();
			Assert.Equal(0, Mlk(StringTable.nym(), out _, At(Name, StringTable.oup(), Name, StringTable.oyi(), "Pool")));
			Assert.Equal(new[] { "pooled text" }, Texts(Saved(Name).FindCategory(Name)));
		}

		[Fact]
		public void MergeItemsCopiesFilesIntoTheCategory()
		{
			string source = Path.Combine(root, "picture.png");
			File.WriteAllText(source, "image");
			string files = JsonConvert.SerializeObject(new Dictionary<string, string> { [source] = "img.png" });
			AddNamedCategory();
			Assert.Equal(0, Mlk(StringTable.nyo(), out _, At(Name, StringTable.oup(), Name, StringTable.ouc(), files)));
			Assert.Equal("image", File.ReadAllText(Path.Combine(project.TestChecklist.FindItem(Name).FindCategory(Name).ContentPath(), "img.png")));
		}

		[Fact]
		public void FilterItemsCollectsTheCardsUnderAPath()
		{
			Assert.Equal(0, Mlk(StringTable.nyn(), out var result, At(Name, StringTable.oxy(), "Pool")));
			string dot = StringTable.DotSeparator();
			var entries = (JObject)result["data"];
			Assert.Equal(new[] { "Pool" + dot + "p" + dot + "1" }, entries.Properties().Select(p => p.Name));
			Assert.Equal("pooled text", (string)entries.Properties().Single().Value["Question"]);
		}

		[Fact]
		public void SearchItemsUpdatesTheCardsByPath()
		{
			// Card paths are split by a pattern made of the separator and a hidden padding; the
			// path joins its parts with the tokens of both, which that pattern splits here.
			string sep = StringTable.ogc() + StringTable.CachedText261() + StringTable.ogc();
			var table = new Dictionary<string, Dictionary<string, object>> { [Name + sep + "c1" + sep + "2"] = new Dictionary<string, object> { ["Mark"] = "7" } };
			Assert.Equal(0, Mlk(StringTable.nyk(), out _, At(Name, StringTable.ouc(), JsonConvert.SerializeObject(table))));
			Assert.Equal(new[] { StringTable.DefaultMarkText(), "7" }, Saved(Name).FindCategory("c1").Questions().Select(q => q.Mark));
		}

		[Fact]
		public void FindItemsDeletesTheCardsUnderAPath()
		{
			Assert.Equal(0, Mlk(StringTable.nyj(), out _, At(Name, StringTable.oxy(), "Pool")));
			Assert.Equal(0, Saved("Pool").GetTotalCardCount());
		}

		// ---- group nxt ----

		[Fact]
		public void ToggleOptionSortsTheNotebooksDescendingWhenFlagged()
		{
			Assert.Equal(0, Nxt(StringTable.nxy(), out _, At(Name, StringTable.pav(), null)));
			Assert.Equal(new[] { Name, "Pool" }, Reopen(file).TestChecklist.GetItemNames());
		}

		[Fact]
		public void RenameSheetResetsTheNamedEntries()
		{
			Assert.Equal(0, Nxt(StringTable.nxx(), out _, At(Name, StringTable.oxy(), "Pool", StringTable.oxy(), "missing")));
			Assert.Equal(new[] { Name }, Reopen(file).TestChecklist.GetItemNames());
		}

		[Fact]
		public void ReadSheetAppliesTheValuesToTheNamedEntries()
		{
			string values = JsonConvert.SerializeObject(new Dictionary<string, object> { [StringTable.ThemeKey()] = "dark" });
			Assert.Equal(0, Nxt(StringTable.nxv(), out _, At(Name, StringTable.oxy(), Name, StringTable.oxy(), "Pool", StringTable.ouc(), values)));
			var saved = Reopen(file).TestChecklist;
			Assert.Equal("dark", saved.FindItem(Name).GetTheme());
			Assert.Equal("dark", saved.FindItem("Pool").GetTheme());
		}
	}
}
