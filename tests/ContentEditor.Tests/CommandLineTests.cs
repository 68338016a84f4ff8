using System;
using Localization;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// How a typed command line is split into mode switch, names and options, and the exit codes
	/// of its outcomes.
	/// </summary>
	[Collection("AppEnvironment")]
	public class CommandLineTests : PackageFixture
	{
		[Theory]
		[InlineData("nxt nxw -oua {F}", 0)]
		[InlineData("nxt nxw -oua={F}", 0)]
		[InlineData("NXT NXW -OUA {F}", 0)]
		[InlineData("nxt nxw -oua {R}/none -oua {F}", 0)]
		[InlineData("nxt -oty nxw -otz -oua {F}", 0)]
		[InlineData("nxt nxw -oua {F} -oua {R}/none", 4)]
		[InlineData("nxt nxw -oua -pax {F}", 4)]
		[InlineData("nxt nxw -oua=", 4)]
		[InlineData("nxt nxw", 4)]
		[InlineData("nxt nosuch -oua {F}", 3)]
		[InlineData("nxt", 2)]
		[InlineData("mlk PageItemsAction -oua {F} -ovw mie -oup nb -pbc abc", 2)]
		public void TypedLineExitsWith(string line, int code)
		{
			Assert.Equal(code, Run(line, out _));
		}

		[Fact]
		public void TextModeWritesTheMessageOrTheFailureToTheErrorStream()
		{
			Assert.Equal(0, RunTyped(new[] { "-oty", "nxt", "nxw", "-oua", file, "-otx" }, out string output, out string error));
			Assert.Equal(StringTable.CachedText1793() + Environment.NewLine, output);
			Assert.Equal(4, RunTyped(new[] { "-oty", "nxt", "nxw", "-otx" }, out output, out error));
			Assert.Equal("", output);
			Assert.StartsWith(StringTable.nws(), error);
		}
	}
}
