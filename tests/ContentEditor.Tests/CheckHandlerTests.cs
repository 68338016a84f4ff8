using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The collection commands (group mlk) typed on the package of PackageFixture.
	/// </summary>
	[Collection("AppEnvironment")]
	public class CheckHandlerTests : PackageFixture
	{
		// Package, kind and notebook under the option names of the Check handlers, of the
		// category and mlk handlers, and of the *Options request models.
		private const string On = " -InputOption {F} -PlatformOption mie -VersionOption ";

		private const string At = " -oua {F} -ovw mie -ovs ";

		private const string For = " -oua {F} -ovw mie -oup ";

		// Commands that read the package back.
		private const string Books = "nxt nxw -oua {F}";

		private const string Nb = "mlk ReadItemAction" + On + "nb";

		private const string Cards = "mlk nyn" + At + "nb -oxy nb";

		private const string Tags = "mlk ListEntriesAction" + On + "nb";

		/// <summary>
		/// Each command succeeds and does its work: the tokens at path in its result or in what
		/// is read back after it.
		/// </summary>
		[Theory]
		// notebooks
		[InlineData("mlk AddItemAction -InputOption {F} -PlatformOption mif -VersionOption nb2", Books, "data.mif.CachedText822[*]", "nb2")]
		[InlineData("mlk RemoveItemAction" + On + "nb", Books, "data.mie.CachedText822[*]", "Pool")]
		[InlineData("mlk LinkItemsAction" + On + "Pool -AliasOption bank", Books, "data.mie.CachedText822[*]", "bank nb")]
		[InlineData("mlk MoveItemAction" + On + "Pool -AliasOption bank", Books, "data.mie.CachedText822[*]", "Pool nb bank")]
		[InlineData("mlk ReadItemAction" + On + "nb", "", "data.TopicCountsKey", "{\"T\":1,\"B\":1,\"A\":2}")]
		[InlineData("mlk GetItemValueAction" + On + "Pool", "", "data", "true")]
		[InlineData("mlk SetItemDataAction" + On + "nb -ValueOption {\"LockedSettingKey\":true}", "mlk GetItemValueAction" + On + "nb", "data", "true")]
		[InlineData("mlk SaveItemToFileAction" + On + "nb -FileOption {R}/nb.json", "file:{R}/nb.json", "c1[*].Question", "the quick brown fox the quick brown dog")]
		[InlineData("mlk ApplyTransformAction" + On + "nb -FileOption {R}/in.json", Nb, "data.CategoryNamesKey[*]", "c2 c1 imported")]
		// the cards of a notebook
		[InlineData("mlk SetItemFlagAction" + For + "nb -pbb", Nb, "data.CategoryNamesKey[*]", "c1 c2")]
		[InlineData("mlk SearchItemsAction" + On + "nb -OutputDirectoryOption fox -LabelOption PlainTextFilterMode -ModeOption c1", "", "data[*]", "nbDotSeparatorc1DotSeparator1")]
		[InlineData("mlk PageItemsAction" + For + "nb -pbc 0.5 -owd c1", "", "data[0].*.mne", "the quick brown fox the quick brown dog")]
		[InlineData("mlk UpdateItemFieldAction" + At + "nb -oup CachedText1135 -ovp 5", Cards, "data.*.Mark", "5 5 5 5")]
		[InlineData("mlk FindMismatchesAction" + For + "nb", "", "data.nbDotSeparatorc1DotSeparator1[*]", "miw")]
		[InlineData("mlk RemoveTopicItemsAction" + On + "nb -ValueOption [\"T\"]", Nb, "data.TopicCountsKey", "{\"B\":1,\"A\":2}")]
		[InlineData("mlk ChangeTopicsAction" + On + "nb -ValueOption [\"T\"]", Cards, "data.nbDotSeparatorc2DotSeparator1.Question", "plain question")]
		[InlineData("mlk DrawSampleAction" + For + "nb -ozs T -ozn Pool -ozp P -owd c2", Cards, "data.nbDotSeparatorc2DotSeparator1.Question", "pooled text")]
		[InlineData("mlk ComputeDistributionAction" + For + "nb -ozx pat -ozy exam -paa 2 -pac 1 -ouc {\"A\":1}", "mlk ReadItemAction" + On + "exam", "data.CategoryNamesKey[*]", "mmv1 mmv2")]
		[InlineData("mlk ComputeDistributionAction" + For + "nb -ozx ntq -ozy exam -paa 2 -pac 1 -pah [\"A\"] -pag lua", "mlk ReadItemAction" + On + "exam", "data.CategoryNamesKey[*]", "mmvA mmvB")]
		[InlineData("mlk ComputeDistributionAction" + For + "nb -ozx nts -ozy exam -paa 1 -pac 2 -pah [\"A\"]", "mlk ReadItemAction" + On + "exam", "data.CategoryNamesKey[*]", "mmv1")]
		// tags
		[InlineData("mlk SetTopicsAction" + On + "nb -ValueOption [\"q\"]", Tags, "data[*]", "A B Q Z")]
		[InlineData("mlk SetTopicsAction" + On + "nb -FileOption {R}/names.json", Tags, "data[*]", "A B R S Z")]
		[InlineData("mlk AssignTopicsAction" + On + "nb -ItemsOption A -AliasOption R", Nb, "data.TopicCountsKey", "{\"T\":1,\"B\":1,\"R\":2}")]
		[InlineData("mlk ListEntriesAction" + On + "nb -ModeSelectOption AlternateModeValue", "", "data[*]", "T B A")]
		[InlineData("mlk CleanTagsAction" + For + "nb -pax", Tags, "data[*]", "A B")]
		// categories
		[InlineData("mlk RenameEntryAction" + At + "nb -oup new", Nb, "data.CategoryNamesKey[*]", "c2 c1 new")]
		[InlineData("mlk RemoveAnswerAction" + At + "nb -oup c1", Nb, "data.CategoryNamesKey[*]", "c2")]
		[InlineData("mlk RemoveFromGroupAction" + At + "nb -oup c1 -ovp first", Nb, "data.CategoryNamesKey[*]", "c2 first")]
		[InlineData("mlk ApplyRuleAction" + At + "nb -oup c1 -oyu {R}/q.json", Cards, "data.nbDotSeparatorc1DotSeparator3.Question", "added")]
		[InlineData("mlk nyl" + At + "nb -oup c1 -ovp copy", Nb, "data.CategoryNamesKey[*]", "c2 c1 copy")]
		[InlineData("mlk nym" + At + "nb -oup c1 -oyi Pool", Nb, "data.TopicCountsKey.P", "1")]
		[InlineData("mlk nyo" + At + "nb -oup c2 -ouc {\"{R}/pic.png\":\"img.png\"}", "file:{R}/proj/mlw/tv_fileName/nb/c2/FilesFolderName/img.png", "", "image")]
		[InlineData("mlk nyn" + At + "nb -oxy Pool", "", "data.*.Question", "pooled text")]
		[InlineData("mlk nyk" + At + "nb -ouc {\"nbCachedText261c1CachedText2612\":{\"Mark\":\"7\"}}", Cards, "data.nbDotSeparatorc1DotSeparator2.Mark", "7")]
		[InlineData("mlk nyj" + At + "nb -oxy Pool", "mlk ReadItemAction" + On + "Pool", "data.TotalCountKey", "0")]
		// group nxt on the notebooks
		[InlineData("nxt nxy" + At + "nb", Books, "data.mie.CachedText822[*]", "nb Pool")]
		[InlineData("nxt nxx" + At + "nb -oxy Pool -oxy missing", Books, "data.mie.CachedText822[*]", "nb")]
		[InlineData("nxt nxv" + At + "nb -oxy nb -oxy Pool -ouc {\"LockedSettingKey\":false}", "mlk GetItemValueAction" + On + "Pool", "data", "false")]
		public void CommandDoesItsWork(string command, string readBack, string path, string expected)
		{
			Assert.Equal(0, Run(command, out var result));
			Assert.Equal(expected, Read(readBack, result, path));
		}

		[Fact]
		public void FilterItemsTakesThePackageUnderItsSecondNameAndKeepsTheText()
		{
			// A content block (mij), which the plain-text form of a question drops.
			File.WriteAllText(Path.Combine(root, "block.json"), "[{\"Question\":\"mij\",\"Topic\":\"A\"}]");
			Assert.Equal(0, Run("mlk ApplyRuleAction" + At + "nb -oup c1 -oyu {R}/block.json", out _));
			Assert.Equal(0, Run("mlk nyn -oub {F} -ovw mie -oxy nb", out var result));
			Assert.Equal("mij", Read("", result, "data.nbDotSeparatorc1DotSeparator3.Question"));
		}

		[Fact]
		public void AThresholdWithADotIsTheSameFractionWhereTheCultureWritesAComma()
		{
			ProjectTests.InCulture("de-DE", () => Assert.Equal(0, Run("mlk PageItemsAction" + For + "nb -pbc 0.5 -owd c1", out _)));
		}

		[Fact]
		public void GetItemSummaryGivesTheNotebookFolder()
		{
			Assert.Equal(0, Run("mlk GetItemSummaryAction" + On + "nb", out var result));
			Assert.True(Directory.Exists(Path.Combine((string)result["data"], "c1")));
		}

		[Fact]
		public void ListItemsMapsCardsToTheirMedia()
		{
			Assert.Equal(0, Run("mlk ListItemsAction" + On + "nb", out var result));
			string media = (string)result["data"]["nbDotSeparatorc2DotSeparator2"].Single();
			Assert.Equal("pic.png", Path.GetFileName(media));
		}

		[Fact]
		public void ExportItemFileWritesTheCategoryBesideThePackage()
		{
			Assert.Equal(0, Run("mlk ExportItemFileAction" + At + "nb -oup c1 -oyo c1.xlsx", out _));
			var cells = MiniExcelLibs.MiniExcel.Query(Path.Combine(root, "proj", "c1.xlsx")).SelectMany(row => ((IDictionary<string, object>)row).Values);
			Assert.Contains("the quick brown dog", cells);
		}
	}
}
