using Editor;
using Localization;
using Xunit;

namespace ContentEditor.Tests
{
	public class CommandLineTests
	{
		[Fact]
		public void TooFewNamesExitWithTwo()
		{
			Assert.Equal(2, new CliApplication(new[] { StringTable.oty() }).Run());
		}

		[Fact]
		public void UnknownPairExitsWithThree()
		{
			Assert.Equal(3, new CliApplication(new[] { StringTable.oty(), "group", "action" }).Run());
		}
	}
}
