using System;
using System.IO;
using System.Linq;
using Editor;
using Localization;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The rules every command rests on: option parsing, exit codes, the result's JSON shape and
	/// the request models' error paths.
	/// </summary>
	public class CommandRulesTests
	{
		/// <summary>
		/// The text of the string-table accessor with the given name.
		/// </summary>
		private static string T(string accessor)
		{
			return (string)typeof(StringTable).GetMethod(accessor, Type.EmptyTypes).Invoke(null, null);
		}

		/// <summary>
		/// "name=value;flag" with accessor names, as the option pairs CommandHandlerTests.Options
		/// takes.
		/// </summary>
		private static ParsedArgs Options(string spec)
		{
			var pairs = spec.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).SelectMany(part =>
			{
				int split = part.IndexOf('=');
				return split < 0 ? new[] { T(part), null } : new[] { T(part.Substring(0, split)), part.Substring(split + 1) };
			});
			return CommandHandlerTests.Options(pairs.ToArray());
		}

		// '-' stands for the option prefix, a hidden string.
		[Theory]
		[InlineData(new[] { "-a=1" }, "-a", "1")]
		[InlineData(new[] { "-a", "1" }, "-a", "1")]
		[InlineData(new[] { "-a=" }, "-a", "")]
		[InlineData(new[] { "-a=x=y" }, "-a", "x=y")]
		[InlineData(new[] { "-a=1", "-A", "2" }, "-a", "2")]
		[InlineData(new[] { "-a", "-b", "1" }, "-a", null)]
		[InlineData(new[] { "-a", " ", "1" }, "-a", null)]
		public void ParseSplitsValuesAndFlags(string[] args, string name, string expected)
		{
			string prefix = StringTable.CachedText132();
			ParsedArgs options = ParsedArgs.Parse(args.Select(a => a.StartsWith("-") ? prefix + a.Substring(1) : a));
			name = prefix + name.Substring(1);
			Assert.True(options.HasAny(name));
			Assert.Equal(expected, options.GetLastValue(name));
		}

		[Fact]
		public void ParseKeepsPositionalsAndAllValuesInOrder()
		{
			string a = StringTable.CachedText132() + "a";
			string b = StringTable.CachedText132() + "b";
			ParsedArgs options = ParsedArgs.Parse(new[] { "x", a + "=1", b, "2", "y", a, "3" });
			Assert.Equal(new[] { "x", "y" }, options.PositionalArguments());
			Assert.Equal(new[] { "1", "3", "2" }, options.GetValues(a, b));
		}

		[Fact]
		public void MissingRequiredValueIsAnExitTwoError()
		{
			var ex = Assert.Throws<CliException>(() => ParsedArgs.Parse(new string[0]).GetRequiredValue("a"));
			Assert.Equal(2, ex.ExitCode());
		}

		// A number option that doesn't parse stops the command with exit code 2.
		[Theory]
		[InlineData(nameof(StringTable.mlk), nameof(StringTable.PageItemsAction), "pbc=abc")]
		[InlineData(nameof(StringTable.mlk), nameof(StringTable.ComputeDistributionAction), "paa=abc")]
		public void BadNumberExitsWithTwo(string group, string action, string spec)
		{
			int code = CommandHandlerTests.Run(T(group), T(action), Options(spec), out var result);
			Assert.Equal(2, code);
			Assert.False((bool)result["success"]);
		}

		// Each request model rejects a bad value with its own message: exit 4, the errors as data,
		// joined as the message.
		[Theory]
		[InlineData(nameof(StringTable.nxt), nameof(StringTable.nyg), "oyo=out", nameof(StringTable.oun))]
		[InlineData(nameof(StringTable.nxt), nameof(StringTable.ConvertLectureFilesAction), "FolderOption=.;ExtensionsOption=.exe", nameof(StringTable.Quote))]
		[InlineData(nameof(StringTable.nxt), nameof(StringTable.nxu), "oyu=missing.json", nameof(StringTable.oyy))]
		[InlineData(nameof(StringTable.nxt), nameof(StringTable.nxz), "oue=missing.json", nameof(StringTable.oui))]
		[InlineData(nameof(StringTable.mlk), nameof(StringTable.MoveItemAction), "VersionOption=Ab;AliasOption=aB", nameof(StringTable.AliasSameAsNameMessage))]
		[InlineData(nameof(StringTable.mlk), nameof(StringTable.PageItemsAction), "pbc=1.5", nameof(StringTable.pbd))]
		[InlineData(nameof(StringTable.mlk), nameof(StringTable.SetItemDataAction), "EnableOption", nameof(StringTable.LabelRequiredWhenEnabledMessage))]
		[InlineData(nameof(StringTable.mlk), nameof(StringTable.ListEntriesAction), "ModeSelectOption=Other", nameof(StringTable.ModeInvalidPrefix))]
		[InlineData(nameof(StringTable.mlk), nameof(StringTable.RemoveAnswerAction), "ovw=MIE", nameof(StringTable.oyf))]
		public void ValidationFailureExitsWithFour(string group, string action, string spec, string error)
		{
			int code = CommandHandlerTests.Run(T(group), T(action), Options(spec), out var result);
			Assert.Equal(4, code);
			Assert.Equal(StringTable.nwu(), (string)result["hint"]);
			var errors = result["data"].Select(e => (string)e).ToList();
			Assert.Contains(errors, e => e.StartsWith(T(error)));
			Assert.Equal(string.Join(StringTable.CachedText71(), errors), (string)result["message"]);
		}

		[Fact]
		public void CommandWithoutItsOptionsExitsWithFour()
		{
			Assert.Equal(4, new CliApplication(new[] { StringTable.oty(), StringTable.nxt(), StringTable.nxw() }).Run());
		}

		[Fact]
		public void ExceptionInsideACommandExitsWithFortyAndItsMessage()
		{
			string file = Path.GetTempFileName();
			try
			{
				// The package folder would have to be made under a file.
				int code = CommandHandlerTests.Run(StringTable.nxt(), StringTable.nyi(), CommandHandlerTests.Options(StringTable.FolderOption(), file, StringTable.ovs(), StringTable.ShortTitlePattern()), out var result);
				Assert.Equal(40, code);
				Assert.StartsWith(StringTable.pca(), (string)result["message"]);
				Assert.Equal(StringTable.pcb(), (string)result["hint"]);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Theory]
		[InlineData(" NXT ", " nxw")]
		[InlineData("Mig", "NXQ")]
		public void RegistryMatchesTrimmedNamesIgnoringCase(string group, string action)
		{
			Assert.True(new CommandRegistry().TryGetCommand(group, action, out var command));
			Assert.Equal(group.Trim() + StringTable.CachedText128() + action.Trim(), command.GetCategory(), StringComparer.OrdinalIgnoreCase);
		}

		[Fact]
		public void JsonResultHasSuccessMessageDataAndHint()
		{
			var output = new StringWriter();
			int code = new OutputWriter(output, TextWriter.Null, true).kba(new CommandResult(true, "done", new[] { 1, 2 }, "next"), 0, 40);
			Assert.Equal(0, code);
			var json = JObject.Parse(output.ToString());
			Assert.Equal(new[] { "success", "message", "data", "hint" }, json.Properties().Select(p => p.Name));
			Assert.True((bool)json["success"]);
			Assert.Equal("done", (string)json["message"]);
			Assert.Equal(new[] { 1, 2 }, json["data"].Select(v => (int)v));
			Assert.Equal("next", (string)json["hint"]);
		}

		[Fact]
		public void TextModeSendsFailuresToTheErrorStream()
		{
			var output = new StringWriter();
			var error = new StringWriter();
			var writer = new OutputWriter(output, error, false);
			Assert.Equal(0, writer.kba(new CommandResult(true, "done"), 0, 40));
			Assert.Equal(40, writer.kba(new CommandResult(false, "failed"), 0, 40));
			Assert.Equal(7, writer.kba(null, 0, 7));
			Assert.Equal("done" + Environment.NewLine, output.ToString());
			Assert.Equal(StringTable.nws() + "failed" + Environment.NewLine + StringTable.nws() + StringTable.nwr() + Environment.NewLine, error.ToString());
		}
	}
}
