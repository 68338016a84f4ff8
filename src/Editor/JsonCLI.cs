/*
 * Runs one command-line invocation and turns every outcome into a process exit code. Run picks the
 * output mode, drops the CLI-mode tokens, and takes the first two remaining arguments as a source
 * and target name. It parses the rest into options and looks up the handler registered for that
 * name pair. The handler gets a CommandContext bundling arguments, options, output writer and
 * console input, and its return value is returned as the exit code. Failures become a
 * CommandResult written through OutputWriter: 2 for too few arguments, 3 for an unknown pair, the
 * exception's own code for CliException, and 1 for anything else.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Adapters;
using Localization;

namespace Editor
{
	internal sealed class CliApplication
	{
		/// <summary>
		/// Never null; a null array from the caller is replaced by an empty one.
		/// </summary>
		private readonly string[] arguments;

		public CliApplication(string[] args)
		{
			arguments = args ?? Array.Empty<string>();
		}

		public int Run()
		{
			AppEnvironment.Initialize();
			// JSON output is the default and is switched off only when some raw argument equals
			// this table string, ignoring case. The check runs before filtering, so the token
			// counts wherever it appears.
			bool useJson = !arguments.Any((string arg) => arg.Equals(StringTable.otx(), StringComparison.OrdinalIgnoreCase));
			OutputWriter output = new OutputWriter(Console.Out, Console.Error, useJson);
			try
			{
				// The CLI-mode tokens detected by CliHelper.IsCliMode are removed first so they
				// cannot be taken for the source or target name.
				string[] commandArgs = FilterArguments(arguments);
				if (commandArgs.Length < 2)
				{
					// WriteResult returns its failure code for an unsuccessful result, so this
					// path exits with 2.
					return output.WriteResult(new CommandResult(false, StringTable.nvo(), null, StringTable.nvp()), 0, 2);
				}
				string sourceName = commandArgs[0];
				string targetName = commandArgs[1];
				// Everything after the pair goes to ParsedArgs; for example, [src, dst, x] leaves
				// x as the only positional argument.
				ParsedArgs options = ParsedArgs.Parse(commandArgs.Skip(2).ToArray());
				CommandContext context = new CommandContext(arguments, sourceName, targetName, options, output, Console.In);
				CommandRegistry registry = new CommandRegistry();
				if (!registry.TryGetCommand(sourceName, targetName, out var command))
				{
					// The requested pair is echoed back as the result's data, and the run exits
					// with 3.
					return output.WriteResult(new CommandResult(false, StringTable.nvq() + sourceName + StringTable.CachedText71() + targetName, new ValuePair<string, string>(sourceName, targetName), StringTable.nvr()), 0, 3);
				}
				// The notice goes to the error stream only when a force option is present, and it
				// names the matched handler's category.
				context.Output.WriteNoticeIf(context.IsForced, StringTable.nvs() + command.GetCategory());
				// Whatever the handler returns is passed back unchanged as Run's exit code.
				return command.ComputeRank(context);
			}
			catch (CliException ex)
			{
				// CliException carries its own exit code and hint, so handlers and option helpers
				// can choose the exit code without catching anything themselves.
				return output.WriteResult(new CommandResult(false, ex.Message, null, ex.Hint()), 0, ex.ExitCode());
			}
			catch (Exception ex)
			{
				// Full exception text, including the stack trace, is printed only in text mode; in
				// JSON mode only the message reaches the serialized result.
				if (!useJson)
				{
					output.WriteErrorDetail(ex.ToString());
				}
				return output.WriteResult(new CommandResult(false, StringTable.nvt() + ex.Message, null, StringTable.nvu()), 0, 1);
			}
		}

		/// <summary>
		/// Keeps the remaining arguments in their order and compares the two mode tokens ignoring
		/// case.
		/// </summary>
		private static string[] FilterArguments(string[] args)
		{
			return args.Where((string arg) => !arg.Equals(StringTable.oty(), StringComparison.OrdinalIgnoreCase) && !arg.Equals(StringTable.otz(), StringComparison.OrdinalIgnoreCase)).ToArray();
		}
	}

	/// <summary>
	/// Maps each handler's category string to the handler, ignoring case; a fresh instance is built
	/// for every Run.
	/// </summary>
	internal sealed class CommandRegistry
	{
		private readonly Dictionary<string, IPropertyAccessor> commands;

		public CommandRegistry()
		{
			IPropertyAccessor[] handlers = new IPropertyAccessor[]
			{
				new ExtractArchiveHandler(), new BuildArchiveHandler(), new InspectionChecklistHandler(), new CountItemsHandler(), new ValidateJsonHandler(),
				new ApplyJsonSettingsHandler(), new ReadDocumentHandler(), new ToggleOptionHandler(), new RenameSheetHandler(), new ReadSheetHandler(),
				new ConvertLectureFilesHandler(), new CheckOrderingHandler(), new CheckCompletionOnlyHandler(), new CheckAudioHandler(), new CheckRecordingHandler(),
				new CheckLabelingHandler(), new CheckCodingHandler(), new CheckJsonAnswerHandler(), new CheckTimedHandler(), new CheckWithMetadataHandler(),
				new CheckScoreComparisonHandler(), new CheckDragDropHandler(), new CheckImageHandler(), new CheckVideoHandler(), new CheckNumericHandler(),
				new CheckRatingScaleHandler(), new CheckRankingHandler(), new CheckSurveyHandler(), new CheckSpreadsheetHandler(), new CheckTableHandler(),
				new CheckLongAnswerHandler(), new CheckDiagramHandler(), new CheckCodeSnippetHandler(), new CheckInspectionChecklistHandler(), new CheckTrueFalseHandler(),
				new CheckMatchingHandler(), new CheckFillBlankHandler(), new ReplaceItemsHandler(), new CheckMultipleChoiceHandler(), new CheckEssayHandler(),
				new SortItemsHandler(), new MergeItemsHandler(), new FilterItemsHandler(), new SearchItemsHandler(), new FindItemsHandler(),
				new DeleteColumnHandler(), new WriteCellHandler(), new ReadPageHandler(), new UpdateRowHandler(), new WriteRowHandler(),
				new DeleteRowHandler(), new WriteColumnHandler(), new ReadRangeHandler(), new ReadSectionHandler(), new ReadTableHandler(),
				new CheckUploadedFileHandler(), new ApplyResultMappingHandler()
			};
			// ToDictionary throws on duplicate keys, so two handlers whose categories differ only
			// in case make the constructor fail on every run.
			commands = handlers.ToDictionary((IPropertyAccessor handler) => handler.GetCategory(), (IPropertyAccessor handler) => handler, StringComparer.OrdinalIgnoreCase);
		}

		public bool TryGetCommand(string sourceName, string targetName, out IPropertyAccessor command)
		{
			// Null names become empty, and both names are trimmed and joined with the same
			// separator PairName uses. For example, " a " and "b" give "a", separator, "b", so a
			// handler's category must have that joined form to be found.
			string key = (sourceName ?? string.Empty).Trim() + StringTable.CachedText128() + (targetName ?? string.Empty).Trim();
			return commands.TryGetValue(key, out command);
		}

		public IReadOnlyCollection<IPropertyAccessor> GetAll()
		{
			// Returns a new list, so callers cannot alter the registry through it.
			return commands.Values.ToList();
		}
	}

	/// <summary>
	/// Per-invocation state handed to a handler; the option helpers below are thin wrappers over
	/// the ParsedArgs lookups.
	/// </summary>
	internal sealed class CommandContext
	{
		private readonly string[] allArguments;

		private readonly string sourceName;

		private readonly string targetName;

		private readonly ParsedArgs parsedArgs;

		private readonly OutputWriter outputWriter;

		private readonly TextReader inputReader;

		private readonly CancellationToken cancellationToken;

		[CompilerGenerated]
		public string[] Arguments()
		{
			return allArguments;
		}

		[CompilerGenerated]
		public string SourceName()
		{
			return sourceName;
		}

		[CompilerGenerated]
		public string TargetName()
		{
			return targetName;
		}

		[CompilerGenerated]
		public ParsedArgs Options()
		{
			return parsedArgs;
		}

		[CompilerGenerated]
		public OutputWriter Output
		{
			get
			{
				return outputWriter;
			}
		}

		[CompilerGenerated]
		public TextReader Input()
		{
			return inputReader;
		}

		[CompilerGenerated]
		public CancellationToken CancelToken()
		{
			return cancellationToken;
		}

		[CompilerGenerated]
		public string PairName()
		{
			// Returns an empty string unless both names are non-blank; the names were already
			// trimmed by the constructor.
			if (string.IsNullOrWhiteSpace(SourceName()) || string.IsNullOrWhiteSpace(TargetName()))
			{
				return string.Empty;
			}
			return SourceName() + StringTable.CachedText128() + TargetName();
		}

		public CommandContext(string[] arguments, string source, string target, ParsedArgs options, OutputWriter output, TextReader input, CancellationToken token = default(CancellationToken))
		{
			// Options and output are required and throw ArgumentNullException when null. A missing
			// input becomes TextReader.Null, which reads as an immediately ended stream.
			allArguments = arguments ?? Array.Empty<string>();
			sourceName = (string.IsNullOrWhiteSpace(source) ? string.Empty : source.Trim());
			targetName = (string.IsNullOrWhiteSpace(target) ? string.Empty : target.Trim());
			parsedArgs = options ?? throw new ArgumentNullException(StringTable.mnf());
			outputWriter = output ?? throw new ArgumentNullException(StringTable.nvv());
			inputReader = input ?? TextReader.Null;
			cancellationToken = token;
		}

		[CompilerGenerated]
		public bool ShouldPrompt()
		{
			// Prompting is disabled when this option is present at all, whether it was given as a
			// flag or with a value.
			return !Options().HasAny(new string[1] { StringTable.nvw() });
		}

		[CompilerGenerated]
		public bool IsForced
		{
			get
			{
				// Either of the two option names turns forcing on.
				return Options().HasAny(new string[2]
				{
					StringTable.nvx(),
					StringTable.nvy()
				});
			}
		}

		[CompilerGenerated]
		public bool IsQuiet()
		{
			return Options().HasAny(new string[1] { StringTable.nvz() });
		}

		[CompilerGenerated]
		public bool IsDebug()
		{
			return Options().HasAny(new string[2]
			{
				StringTable.nwa(),
				StringTable.nwb()
			});
		}

		[CompilerGenerated]
		public string PrimaryValue()
		{
			// The first name that has values wins and its last value is taken, so the first name
			// beats the second when both are given; the result is never null.
			return Options().GetLastValue(new string[2]
			{
				StringTable.nwc(),
				StringTable.nwd()
			}) ?? string.Empty;
		}

		[CompilerGenerated]
		public bool HasPrimaryValue()
		{
			return !string.IsNullOrWhiteSpace(PrimaryValue());
		}

		public void ThrowIfCancelled()
		{
			CancelToken().ThrowIfCancellationRequested();
		}

		public string ReadAllInput()
		{
			return Input().ReadToEnd();
		}

		public string PromptValue(string prompt, bool required = true)
		{
			Output.WritePrompt(prompt);
			// ReadLine returns null at end of input, for example with TextReader.Null. A required
			// prompt then throws CliException with exit code 2, and an optional one yields an
			// empty string.
			string line = Input().ReadLine();
			if (required && string.IsNullOrWhiteSpace(line))
			{
				throw new CliException(StringTable.nwe(), 2, StringTable.nwf());
			}
			return line ?? string.Empty;
		}

		public bool ConfirmPrompt(string prompt, bool defaultValue = false)
		{
			// The suffix shown depends on which answer a blank reply will choose.
			Output.WritePrompt(prompt + (defaultValue ? StringTable.nwh() : StringTable.nwg()));
			string line = Input().ReadLine();
			// A blank or missing line keeps the default. Otherwise the trimmed reply is compared,
			// ignoring case, with the two accepted strings, and any other reply counts as no.
			if (string.IsNullOrWhiteSpace(line))
			{
				return defaultValue;
			}
			line = line.Trim();
			if (!line.Equals(StringTable.CachedText20(), StringComparison.OrdinalIgnoreCase))
			{
				return line.Equals(StringTable.nwi(), StringComparison.OrdinalIgnoreCase);
			}
			return true;
		}
	}

	/// <summary>
	/// Carries the exit code and hint that Run's catch block copies into the failure result.
	/// </summary>
	internal sealed class CliException : Exception
	{
		private readonly int exitCode;

		private readonly string hint;

		[CompilerGenerated]
		public int ExitCode()
		{
			return exitCode;
		}

		[CompilerGenerated]
		public string Hint()
		{
			return hint;
		}

		public CliException(string message, int code, string hintText)
			: base(message)
		{
			exitCode = code;
			hint = hintText;
		}
	}
}
namespace ContentEditor.CLI
{
	public static class CliHelper
	{
		/// <summary>
		/// True when any argument is one of the two tokens that CliApplication.FilterArguments
		/// removes; a null array gives false.
		/// </summary>
		public static bool IsCliMode(string[] args)
		{
			if (args != null)
			{
				return args.Any((string arg) => arg.Equals(StringTable.oty(), StringComparison.OrdinalIgnoreCase) || arg.Equals(StringTable.otz(), StringComparison.OrdinalIgnoreCase));
			}
			return false;
		}
	}
}
