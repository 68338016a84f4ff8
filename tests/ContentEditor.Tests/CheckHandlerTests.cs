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
	/// One test per handler of the collection commands. The model is loaded from the options as the
	/// handler loads it, and the handler's Execute runs on it: the options can't be typed, and
	/// several validators check names against patterns that are hidden strings.
	/// </summary>
	public class CheckHandlerTests : IDisposable
	{
		private static readonly string Kind = StringTable.mie();

		private readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		private readonly ChecklistSession project;

		private readonly string file;

		/// <summary>
		/// A package made through the program's own classes, in the test collection: notebook
		/// "nb" with categories c2 (question "  plain question  ", topic B) and c1 ("the quick
		/// brown fox" and "the quick brown dog", topic A) and tags A, B, Z; locked notebook "pool"
		/// with category p ("pooled text", topic P).
		/// </summary>
		public CheckHandlerTests()
		{
			Directory.CreateDirectory(root);
			project = new ChecklistSession(ContentPackage.OpenOrCreate(Path.Combine(root, "proj")));
			var notebook = project.TestChecklist.AddItem("nb");
			AddQuestion(notebook.AddCategory("c2"), "  plain question  ", "B");
			var c1 = notebook.AddCategory("c1");
			AddQuestion(c1, "the quick brown fox", "A");
			AddQuestion(c1, "the quick brown dog", "A");
			notebook.AddTags(new[] { "A", "B", "Z" });
			var pool = project.TestChecklist.AddItem("pool");
			pool.SetIsLocked(true);
			AddQuestion(pool.AddCategory("p"), "pooled text", "P");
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
		/// Loads the handler's request model from the options and runs its Execute, past the
		/// validation that rejects the session's kind token.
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

		// ---- notebooks ----

		[Fact]
		public void AddItemAddsANotebook()
		{
			Assert.Equal(0, Execute(new CheckCompletionOnlyHandler(), out _, On("new")));
			Assert.Equal(new[] { "nb", "pool", "new" }, Reopen(file).TestChecklist.GetItemNames());
		}

		[Fact]
		public void RemoveItemDeletesTheNotebookAndItsFolder()
		{
			string folder = project.TestChecklist.FindItem("pool").GetFolderPath();
			Assert.Equal(0, Execute(new CheckAudioHandler(), out _, On("pool")));
			Assert.Equal(new[] { "nb" }, Reopen(file).TestChecklist.GetItemNames());
			Assert.False(Directory.Exists(folder));
		}

		[Fact]
		public void LinkItemsRenamesTheNotebook()
		{
			Assert.Equal(0, Execute(new CheckRecordingHandler(), out _, On("pool", StringTable.AliasOption(), "bank")));
			var saved = Reopen(file).TestChecklist;
			Assert.Equal(new[] { "nb", "bank" }, saved.GetItemNames());
			Assert.Equal(new[] { "pooled text" }, Texts(saved.FindItem("bank").FindCategory("p")));
		}

		[Fact]
		public void MoveItemCopiesTheNotebookIntoANewOne()
		{
			Assert.Equal(0, Execute(new CheckCodingHandler(), out _, On("pool", StringTable.AliasOption(), "bank")));
			var saved = Reopen(file).TestChecklist;
			Assert.Equal(new[] { "nb", "pool", "bank" }, saved.GetItemNames());
			Assert.Equal(new[] { "pooled text" }, Texts(saved.FindItem("bank").FindCategory("p")));
		}

		[Fact]
		public void ReadItemSummarisesTheNotebook()
		{
			Assert.Equal(0, Execute(new CheckTimedHandler(), out var result, On("nb")));
			Assert.Equal(new[] { "c2", "c1" }, result["data"][StringTable.CategoryNamesKey()].Select(n => (string)n));
			Assert.Equal(3, (int)result["data"][StringTable.TotalCountKey()]);
		}

		[Fact]
		public void GetItemValueReportsTheLock()
		{
			Assert.Equal(0, Execute(new CheckDragDropHandler(), out var result, On("pool")));
			Assert.True((bool)result["data"]);
		}

		[Fact]
		public void GetItemSummaryGivesTheNotebookFolder()
		{
			Assert.Equal(0, Execute(new CheckVideoHandler(), out var result, On("nb")));
			Assert.Equal(project.TestChecklist.FindItem("nb").GetFolderPath(), (string)result["data"]);
		}

		[Fact]
		public void SetItemDataAppliesTheJsonValues()
		{
			string values = JsonConvert.SerializeObject(new Dictionary<string, object> { [StringTable.TitleKey()] = "Algebra" });
			Assert.Equal(0, Execute(new CheckWithMetadataHandler(), out _, On("nb", StringTable.ValueOption(), values)));
			Assert.Equal("Algebra", Saved("nb").GetDisplayName());
		}

		[Fact]
		public void SaveItemToFileWritesTheNotebookAsJson()
		{
			string output = Path.Combine(root, "nb.json");
			Assert.Equal(0, Execute(new CheckCodeSnippetHandler(), out _, On("nb", StringTable.FileOption(), output)));
			var json = JObject.Parse(File.ReadAllText(output));
			Assert.Equal(new[] { "c2", "c1" }, json.Properties().Select(p => p.Name));
			Assert.Equal(new[] { "the quick brown fox", "the quick brown dog" }, json["c1"].Select(q => (string)q["Question"]));
		}

		[Fact]
		public void ApplyTransformImportsCategoriesFromJson()
		{
			// New category names are checked by a rule whose pattern is a hidden string; its token
			// is the name that rule accepts here.
			string category = StringTable.TextPattern();
			string input = Path.Combine(root, "in.json");
			File.WriteAllText(input, "{\"" + category + "\":[{\"Question\":\"imported\"}]}");
			Assert.Equal(0, Execute(new CheckJsonAnswerHandler(), out _, On("nb", StringTable.FileOption(), input)));
			Assert.Equal(new[] { "imported" }, Texts(Saved("nb").FindCategory(category)));
		}

		// ---- the cards of a notebook ----

		[Fact]
		public void SetItemFlagSortsTheCategories()
		{
			Assert.Equal(0, Execute(new CheckOrderingHandler(), out _, For("nb", StringTable.pbb(), null)));
			Assert.Equal(new[] { "c1", "c2" }, Saved("nb").GetCategoryNames());
		}

		[Fact]
		public void SearchItemsFindsTheMatchingCardsInScope()
		{
			Assert.Equal(0, Execute(new CheckRankingHandler(), out var result, On("nb",
				StringTable.OutputDirectoryOption(), "fox", StringTable.LabelOption(), StringTable.PlainTextFilterMode(), StringTable.ModeOption(), "c1")));
			string dot = StringTable.DotSeparator();
			Assert.Equal(new[] { "nb" + dot + "c1" + dot + "1" }, result["data"].Select(p => (string)p));
		}

		[Fact]
		public void PageItemsGroupsSimilarCards()
		{
			Assert.Equal(0, Execute(new CheckScoreComparisonHandler(), out var result, For("nb", StringTable.pbc(), "0.5", StringTable.owd(), "c1")));
			string dot = StringTable.DotSeparator();
			var cluster = (JObject)((JArray)result["data"]).Single();
			Assert.Equal(new[] { "nb" + dot + "c1" + dot + "1", "nb" + dot + "c1" + dot + "2" }, cluster.Properties().Select(p => p.Name));
		}

		[Fact]
		public void ListItemsMapsCardsToTheirMedia()
		{
			// Media references are found by a pattern that is a hidden string; its token is the
			// reference that pattern matches here.
			var set = project.TestChecklist.FindItem("nb").FindCategory("c2");
			AddQuestion(set, "see " + StringTable.mik(), "B");
			project.SaveState();
			Assert.Equal(0, Execute(new CheckImageHandler(), out var result, On("nb")));
			var media = (JObject)result["data"];
			Assert.Equal(new[] { Path.Combine(set.ContentPath(), StringTable.mik()) }, media.Properties().Single().Value.Select(p => (string)p));
		}

		[Fact]
		public void UpdateItemFieldSetsTheFieldOnEveryCard()
		{
			Assert.Equal(0, Execute(new CheckRatingScaleHandler(), out _, At("nb", StringTable.oup(), StringTable.CachedText1135(), StringTable.ovp(), "5")));
			Assert.All(Saved("nb").GetAllCards(), q => Assert.Equal("5", q.Mark));
		}

		[Fact]
		public void FindMismatchesListsTheCardsWithIssues()
		{
			Assert.Equal(0, Execute(new CheckInspectionChecklistHandler(), out var result, For("nb")));
			string dot = StringTable.DotSeparator();
			Assert.Contains("nb" + dot + "c1" + dot + "1", ((JObject)result["data"]).Properties().Select(p => p.Name));
		}

		[Fact]
		public void RemoveTopicItemsDeletesTheCardsOfTheTopics()
		{
			Assert.Equal(0, Execute(new CheckDiagramHandler(), out _, On("nb", StringTable.ValueOption(), "[\"B\"]")));
			var saved = Saved("nb");
			Assert.Equal(0, saved.FindCategory("c2").QuestionCount());
			Assert.Equal(2, saved.FindCategory("c1").QuestionCount());
		}

		[Fact]
		public void ChangeTopicsRewritesTheCardsAsPlainText()
		{
			Assert.Equal(0, Execute(new CheckLongAnswerHandler(), out _, On("nb", StringTable.ValueOption(), "[\"B\"]")));
			Assert.Equal(new[] { "plain question" }, Texts(Saved("nb").FindCategory("c2")));
		}

		[Fact]
		public void DrawSampleFillsTheCardsOfTheTopicsFromThePool()
		{
			// The cards of nb with topic B take the content of the pool's cards whose topic is P.
			Assert.Equal(0, Execute(new CheckSurveyHandler(), out _, For("nb",
				StringTable.ozs(), "B", StringTable.ozn(), "pool", StringTable.ozp(), "P", StringTable.owd(), "c2")));
			Assert.Equal(new[] { "pooled text" }, Texts(Saved("nb").FindCategory("c2")));
		}

		[Fact]
		public void ComputeDistributionBuildsSetsFromTheGivenDistribution()
		{
			// Two sets with one question of topic A each; the set names are the default prefix
			// and the set number.
			Assert.Equal(0, Execute(new CheckNumericHandler(), out var result, For("nb",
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
			Assert.Equal(0, Execute(new CheckLabelingHandler(), out _, On("nb", StringTable.ValueOption(), "[\"new\"]")));
			Assert.Contains(QuizHelpers.CollapseUpperText("new"), Saved("nb").GetTags());
		}

		[Fact]
		public void AssignTopicsRenamesTheTagOnTheCards()
		{
			Assert.Equal(0, Execute(new CheckTableHandler(), out _, On("nb", StringTable.ItemsOption(), "A", StringTable.AliasOption(), "X")));
			var saved = Saved("nb");
			Assert.All(saved.FindCategory("c1").Questions(), q => Assert.Equal("X", q.Topic));
			Assert.Contains("X", saved.GetTags());
		}

		[Fact]
		public void ListEntriesListsTheNotebooksTags()
		{
			Assert.Equal(0, Execute(new CheckTrueFalseHandler(), out var result, On("nb", StringTable.ModeSelectOption(), StringTable.DefaultModeValue())));
			Assert.Equal(new[] { "A", "B", "Z" }, result["data"].Select(t => (string)t));
		}

		[Fact]
		public void CleanTagsRemovesTheUnusedTags()
		{
			Assert.Equal(0, Execute(new CheckMatchingHandler(), out _, For("nb", StringTable.pax(), null)));
			Assert.Equal(new[] { "A", "B" }, Saved("nb").GetTags());
		}

		// ---- categories ----

		[Fact]
		public void RenameEntryAddsAnEmptyCategory()
		{
			Assert.Equal(0, Execute(new CheckFillBlankHandler(), out _, At("nb", StringTable.oup(), "c3")));
			Assert.Equal(new[] { "c2", "c1", "c3" }, Saved("nb").GetCategoryNames());
		}

		[Fact]
		public void RemoveAnswerDeletesTheCategory()
		{
			Assert.Equal(0, Execute(new CheckEssayHandler(), out _, At("nb", StringTable.oup(), "c2")));
			Assert.Equal(new[] { "c1" }, Saved("nb").GetCategoryNames());
		}

		[Fact]
		public void RemoveFromGroupRenamesTheCategory()
		{
			Assert.Equal(0, Execute(new CheckMultipleChoiceHandler(), out _, At("nb", StringTable.oup(), "c1", StringTable.ovp(), "first")));
			var saved = Saved("nb");
			Assert.Equal(new[] { "c2", "first" }, saved.GetCategoryNames());
			Assert.Equal(2, saved.FindCategory("first").QuestionCount());
		}

		[Fact]
		public void ApplyRuleImportsJsonQuestionsIntoTheCategory()
		{
			// The importer is chosen by the file suffix, a hidden string; the file carries the
			// suffix's token.
			string input = Path.Combine(root, "in" + StringTable.CachedText1859());
			File.WriteAllText(input, "[{\"Question\":\"added\"}]");
			Assert.Equal(0, Execute(new CheckUploadedFileHandler(), out _, At("nb", StringTable.oup(), "c2", StringTable.oyu(), input)));
			Assert.Equal(new[] { "  plain question  ", "added" }, Texts(Saved("nb").FindCategory("c2")));
		}

		[Fact]
		public void ExportItemFileWritesTheCategoryBesideThePackage()
		{
			Assert.Equal(0, Execute(new CheckSpreadsheetHandler(), out _, At("nb", StringTable.oup(), "c1", StringTable.oyo(), "c1.xlsx")));
			string output = Path.Combine(project.Settings.DirectoryPath(), "c1.xlsx");
			var cells = MiniExcelLibs.MiniExcel.Query(output).SelectMany(row => ((IDictionary<string, object>)row).Values).Select(v => v?.ToString());
			Assert.Contains("the quick brown dog", cells);
		}

		// ---- group mlk ----

		[Fact]
		public void ReplaceItemsCopiesACategoryIntoANewOne()
		{
			Assert.Equal(0, Execute(new ReplaceItemsHandler(), out _, At("nb", StringTable.oup(), "c1", StringTable.ovp(), "copy")));
			var saved = Saved("nb");
			Assert.Equal(Texts(saved.FindCategory("c1")), Texts(saved.FindCategory("copy")));
			Assert.Equal(2, saved.FindCategory("copy").QuestionCount());
		}

		[Fact]
		public void SortItemsCopiesTheCardsUnderAPathIntoTheCategory()
		{
			Assert.Equal(0, Execute(new SortItemsHandler(), out _, At("nb", StringTable.oup(), "c2", StringTable.oyi(), "pool")));
			Assert.Equal(new[] { "  plain question  ", "pooled text" }, Texts(Saved("nb").FindCategory("c2")));
		}

		[Fact]
		public void MergeItemsCopiesFilesIntoTheCategory()
		{
			string source = Path.Combine(root, "picture.png");
			File.WriteAllText(source, "image");
			string files = JsonConvert.SerializeObject(new Dictionary<string, string> { [source] = "img.png" });
			Assert.Equal(0, Execute(new MergeItemsHandler(), out _, At("nb", StringTable.oup(), "c1", StringTable.ouc(), files)));
			Assert.Equal("image", File.ReadAllText(Path.Combine(project.TestChecklist.FindItem("nb").FindCategory("c1").ContentPath(), "img.png")));
		}

		[Fact]
		public void FilterItemsCollectsTheCardsUnderAPath()
		{
			Assert.Equal(0, Execute(new FilterItemsHandler(), out var result, At("nb", StringTable.oxy(), "pool")));
			string dot = StringTable.DotSeparator();
			var entries = (JObject)result["data"];
			Assert.Equal(new[] { "pool" + dot + "p" + dot + "1" }, entries.Properties().Select(p => p.Name));
			Assert.Equal("pooled text", (string)entries.Properties().Single().Value["Question"]);
		}

		[Fact]
		public void SearchItemsUpdatesTheCardsByPath()
		{
			// Card paths are split by a pattern made of the separator and a hidden padding; the
			// path joins its parts with the tokens of both, which that pattern splits here.
			string sep = StringTable.ogc() + StringTable.CachedText261() + StringTable.ogc();
			var table = new Dictionary<string, Dictionary<string, object>> { ["nb" + sep + "c1" + sep + "2"] = new Dictionary<string, object> { ["Mark"] = "7" } };
			Assert.Equal(0, Execute(new SearchItemsHandler(), out _, At("nb", StringTable.ouc(), JsonConvert.SerializeObject(table))));
			Assert.Equal(new[] { StringTable.DefaultMarkText(), "7" }, Saved("nb").FindCategory("c1").Questions().Select(q => q.Mark));
		}

		[Fact]
		public void FindItemsDeletesTheCardsUnderAPath()
		{
			Assert.Equal(0, Execute(new FindItemsHandler(), out _, At("nb", StringTable.oxy(), "pool")));
			Assert.Equal(0, Saved("pool").GetTotalCardCount());
		}

		// ---- group nxt ----

		[Fact]
		public void ToggleOptionSortsTheNotebooksDescendingWhenFlagged()
		{
			Assert.Equal(0, Execute(new ToggleOptionHandler(), out _, At("nb", StringTable.pav(), null)));
			Assert.Equal(new[] { "pool", "nb" }, Reopen(file).TestChecklist.GetItemNames());
		}

		[Fact]
		public void RenameSheetResetsTheNamedEntries()
		{
			Assert.Equal(0, Execute(new RenameSheetHandler(), out _, At("nb", StringTable.oxy(), "pool", StringTable.oxy(), "missing")));
			Assert.Equal(new[] { "nb" }, Reopen(file).TestChecklist.GetItemNames());
		}

		[Fact]
		public void ReadSheetAppliesTheValuesToTheNamedEntries()
		{
			string values = JsonConvert.SerializeObject(new Dictionary<string, object> { [StringTable.ThemeKey()] = "dark" });
			Assert.Equal(0, Execute(new ReadSheetHandler(), out _, At("nb", StringTable.oxy(), "nb", StringTable.oxy(), "pool", StringTable.ouc(), values)));
			var saved = Reopen(file).TestChecklist;
			Assert.Equal("dark", saved.FindItem("nb").GetTheme());
			Assert.Equal("dark", saved.FindItem("pool").GetTheme());
		}
	}
}
