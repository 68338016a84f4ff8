using System.IO;
using System.Linq;
using Localization;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The request models' error paths: each rejects a missing or bad value with its own message.
	/// </summary>
	[Collection("AppEnvironment")]
	public class CommandRulesTests : PackageFixture
	{
		// Exit 4 with the errors as data, joined as the message, and the hint nwu.
		[Theory]
		[InlineData("nxt nyi -FolderOption {R}", "oyk")]
		[InlineData("nxt nyg -oyo {R}/out", "oun")]
		[InlineData("nxt nyh -oua {F} -ouc {}", "oyq")]
		[InlineData("nxt nxu -oua {F} -oyu {R}/none.json", "oyy")]
		[InlineData("nxt nxz -oua {F} -oue {R}/none.json", "oui")]
		[InlineData("nxt nxy -oua {F}", "oye")]
		[InlineData("nxt ConvertLectureFilesAction -FolderOption {R} -ExtensionsOption .exe", "Quote")]
		[InlineData("mlk AddItemAction -InputOption {F} -PlatformOption xyz -VersionOption nb2", "PlatformInvalidPrefix")]
		[InlineData("mlk MoveItemAction -InputOption {F} -PlatformOption mie -VersionOption Ab -AliasOption aB", "AliasSameAsNameMessage")]
		[InlineData("mlk PageItemsAction -oua {F} -ovw mie -oup nb -pbc 1.5", "pbd 1.5")]
		[InlineData("mlk SetItemDataAction -InputOption {F} -PlatformOption mie -VersionOption nb -EnableOption", "LabelRequiredWhenEnabledMessage")]
		[InlineData("mlk SetItemDataAction -InputOption {F} -PlatformOption mie -VersionOption nb -EnableOptionLong", "LabelRequiredWhenEnabledMessage")]
		[InlineData("mlk ListEntriesAction -InputOption {F} -PlatformOption mie -VersionOption nb -ModeSelectOption Other", "ModeInvalidPrefix")]
		[InlineData("mlk RemoveAnswerAction -oua {F} -ovw MIE -ovs nb -oup c1", "oyf")]
		[InlineData("mlk ComputeDistributionAction -oua {F} -ovw mie -oup nb -ozx other -ozy exam -paa 1 -pac 1", "pak")]
		[InlineData("mlk ComputeDistributionAction -oua {F} -ovw mie -oup nb -ozx ntq -ozy exam -paa 1 -pac 1 -pah [\"A\"", "WordsInvalidMessage")]
		[InlineData("mlk ComputeDistributionAction -oua {F} -ovw mie -oup nb -ozx ntq -ozy exam -paa 1 -pac 1 -pai {R}/in.json", "WordsInvalidMessage")]
		[InlineData("mlk nyn -oua {F} -ovw mie -oxy nb -oxz [\"nb\"", "EntriesInvalidMessage")]
		[InlineData("mlk nyn -oua {F} -ovw mie -oxy nb -oyb {R}/none.json", "EntriesInvalidMessage")]
		[InlineData("mlk ApplyRuleAction -oua {F} -ovw mie -ovs nb -oup c1 -oyu {R}/pic.png", "oyz")]
		[InlineData("mlk ExportItemFileAction -oua {F} -ovw mie -ovs nb -oup c1 -oyo c1.txt", "oys")]
		[InlineData("mlk RemoveTopicItemsAction -InputOption {F} -PlatformOption mie -VersionOption nb", "EntriesRequiredMessage")]
		[InlineData("mig nxn -oua {F} -ovs t -ovp 80", "oza")]
		[InlineData("mig nxp -oua {F} -ovs t", "OutputDirectoryRequiredMessage")]
		public void ValidationFailureExitsWithFour(string line, string error)
		{
			Assert.Equal(4, Run(line, out var result));
			Assert.Equal(StringTable.nwu(), (string)result["hint"]);
			var errors = result["data"].Select(e => (string)e).ToList();
			Assert.Contains(errors, e => e.StartsWith(error));
			Assert.Equal(string.Join(StringTable.CachedText71(), errors), (string)result["message"]);
		}

		// Exit 40 with the operation's message.
		[Theory]
		[InlineData("mlk RemoveItemAction -InputOption {F} -PlatformOption mie -VersionOption none", "noneCachedText1802")]
		[InlineData("mlk ComputeDistributionAction -oua {F} -ovw mie -oup nb -ozx nts -ozy exam -paa 1 -pac 2", "CachedText1839")]
		[InlineData("mig nxn -oua {F} -ovs t -oup none -ovp 80", "CachedText1870noneCachedText1871")]
		[InlineData("mig nxp -oua {F} -ovs t -OutputDirectoryOption {R}/t", "CachedText1883")]
		public void FailedOperationExitsWithForty(string line, string message)
		{
			Assert.Equal(40, Run(line, out var result));
			Assert.Equal(message, (string)result["message"]);
		}

		[Fact]
		public void ExceptionInsideACommandExitsWithFortyAndItsMessage()
		{
			// The package folder would have to be made under a file.
			Assert.Equal(40, Run("nxt nyi -FolderOption {F} -ovs made", out var result));
			Assert.StartsWith(StringTable.pca(), (string)result["message"]);
			Assert.Equal(StringTable.pcb(), (string)result["hint"]);
		}
	}
}
