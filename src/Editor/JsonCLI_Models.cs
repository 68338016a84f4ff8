/*
 * Splits option tokens into flags, valued options and positional arguments, and writes command
 * results to console streams as JSON or plain text. ParsedArgs is built once by Parse and then
 * only read; its lookup helpers throw CliException with exit code 2 for missing or malformed
 * values. OutputWriter keeps prompts, notices and error detail on the error stream so that
 * standard output carries results. CommandResult defines the four-key shape that WriteResult
 * serializes or prints.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Localization;

namespace Editor
{
	internal sealed class ParsedArgs
	{
		/// <summary>
		/// Each option name, prefix included, maps to every value given for it in command-line
		/// order; lookups ignore case.
		/// </summary>
		private readonly Dictionary<string, List<string>> values;

		/// <summary>
		/// Option names that appeared without a value.
		/// </summary>
		private readonly HashSet<string> flags;

		private readonly string[] positionalArguments;

		[CompilerGenerated]
		public string[] PositionalArguments()
		{
			return positionalArguments;
		}

		private ParsedArgs(Dictionary<string, List<string>> optionValues, HashSet<string> optionFlags, string[] positional)
		{
			values = optionValues;
			flags = optionFlags;
			positionalArguments = positional ?? Array.Empty<string>();
		}

		public static ParsedArgs Parse(IEnumerable<string> args)
		{
			if (args == null)
			{
				// A null sequence yields empty, case-insensitive collections, so every lookup
				// still works.
				return new ParsedArgs(new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase), new HashSet<string>(StringComparer.OrdinalIgnoreCase), Array.Empty<string>());
			}
			Dictionary<string, List<string>> optionValues = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
			HashSet<string> optionFlags = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			List<string> positional = new List<string>();
			string[] tokens = args.ToArray();
			for (int index = 0; index < tokens.Length; index++)
			{
				string token = tokens[index];
				if (string.IsNullOrWhiteSpace(token))
				{
					continue;
				}
				// Tokens without the option prefix are positional and keep their order.
				if (!token.StartsWith(StringTable.CachedText132(), StringComparison.Ordinal))
				{
					positional.Add(token);
					continue;
				}
				string name;
				string text;
				// With an '=' past the first character, the token splits at the first '='. The
				// name keeps its prefix and the value may contain more '=': with prefix P, the
				// token Pc=1=2 gives name Pc and value "1=2".
				int separatorIndex = token.IndexOf('=');
				if (separatorIndex > 0)
				{
					name = token.Substring(0, separatorIndex);
					text = token.Substring(separatorIndex + 1);
				}
				else
				{
					name = token;
					text = null;
					// Otherwise the next token is taken as the value when it is non-blank and not
					// itself an option. With prefix P, [Pa, x, Pb, Py] gives Pa the value x and
					// makes Pb a flag; a positional argument right after a flag is therefore
					// consumed as that flag's value.
					if (index + 1 < tokens.Length && !string.IsNullOrWhiteSpace(tokens[index + 1]) && !tokens[index + 1].StartsWith(StringTable.CachedText132(), StringComparison.Ordinal))
					{
						text = tokens[index + 1];
						index++;
					}
				}
				if (string.IsNullOrWhiteSpace(name))
				{
					continue;
				}
				if (text == null)
				{
					// A name with no value becomes a flag; the same name can also hold values, and
					// HasAny checks both collections.
					optionFlags.Add(name);
					continue;
				}
				// Repeated options accumulate values instead of replacing them.
				if (!optionValues.TryGetValue(name, out var value))
				{
					value = new List<string>();
					optionValues[name] = value;
				}
				value.Add(text);
			}
			return new ParsedArgs(optionValues, optionFlags, positional.ToArray());
		}

		public bool HasAny(params string[] names)
		{
			// No names means false rather than an error.
			if (names == null || names.Length == 0)
			{
				return false;
			}
			foreach (string text in names)
			{
				if (flags.Contains(text) || values.ContainsKey(text))
				{
					return true;
				}
			}
			return false;
		}

		public string GetLastValue(params string[] names)
		{
			if (names == null || names.Length == 0)
			{
				return null;
			}
			foreach (string text in names)
			{
				// Names are tried in the order given, and the first one with values returns its
				// last value. Example: names (a, b), a=[1, 2], b=[3] returns "2".
				if (!string.IsNullOrEmpty(text) && values.TryGetValue(text, out var value) && value.Count > 0)
				{
					return value[value.Count - 1];
				}
			}
			return null;
		}

		public string GetRequiredValue(params string[] names)
		{
			string value = GetLastValue(names);
			if (!string.IsNullOrWhiteSpace(value))
			{
				return value;
			}
			// The error message lists every accepted name, joined with the table separator.
			string text = ((names != null && names.Length != 0) ? string.Join(StringTable.nwk(), names) : StringTable.nwj());
			throw new CliException(StringTable.nwl() + text, 2, StringTable.nwm());
		}

		public int GetInt(string name, string alias, int defaultValue)
		{
			string text = GetLastValue(name, alias);
			if (string.IsNullOrWhiteSpace(text))
			{
				return defaultValue;
			}
			// int.TryParse uses the current culture here. The error names only the first name,
			// even when the value came from the alias.
			if (!int.TryParse(text, out var result))
			{
				throw new CliException(StringTable.nwn() + name + StringTable.CachedText152() + text, 2, StringTable.nwo());
			}
			return result;
		}

		public double GetDouble(string name, string alias, double defaultValue)
		{
			string text = GetLastValue(name, alias);
			if (string.IsNullOrWhiteSpace(text))
			{
				return defaultValue;
			}
			// Parsing uses invariant culture with NumberStyles.Float, so "2.5" parses while "2,5"
			// and thousands separators are rejected.
			if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
			{
				throw new CliException(StringTable.nwp() + name + StringTable.CachedText152() + text, 2, StringTable.nwq());
			}
			return result;
		}

		public IReadOnlyList<string> GetValues(params string[] names)
		{
			List<string> list = new List<string>();
			if (names == null)
			{
				return list;
			}
			// Values are concatenated name by name, so those of the first name come before those
			// of the alias.
			foreach (string text in names)
			{
				if (values.TryGetValue(text, out var value))
				{
					list.AddRange(value);
				}
			}
			return list;
		}

		public string ReadFileOption(params string[] names)
		{
			// Returns null when the option is absent, the file does not exist, or reading fails
			// for any reason; callers cannot tell these cases apart.
			try
			{
				string path = GetLastValue(names);
				if (string.IsNullOrEmpty(path))
				{
					return null;
				}
				if (!File.Exists(path))
				{
					return null;
				}
				return File.ReadAllText(path);
			}
			catch
			{
				return null;
			}
		}
	}

	internal sealed class OutputWriter
	{
		private readonly TextWriter standardOutput;

		private readonly TextWriter errorOutput;

		private readonly bool jsonMode;

		public OutputWriter(TextWriter output, TextWriter error, bool useJson)
		{
			standardOutput = output ?? TextWriter.Null;
			errorOutput = error ?? TextWriter.Null;
			jsonMode = useJson;
		}

		public int WriteResult(CommandResult result, int successCode = 0, int failureCode = 40)
		{
			// A null result is replaced by a failure result, so a missing result never counts as
			// success.
			if (result == null)
			{
				result = new CommandResult(false, StringTable.nwr(), 1, StringTable.CachedText54());
			}
			// In JSON mode the whole result, failures included, goes to standard output; text mode
			// sends failures to the error stream and successes to standard output.
			if (jsonMode)
			{
				WriteJson(standardOutput, result);
			}
			else if (!result.Success())
			{
				errorOutput.WriteLine(StringTable.nws() + result.Message());
			}
			else
			{
				standardOutput.WriteLine(result.Message());
			}
			standardOutput.Flush();
			errorOutput.Flush();
			// The exit code depends only on Success; callers that pass no failure code get 40.
			if (!result.Success())
			{
				return failureCode;
			}
			return successCode;
		}

		public void WriteValue(object value)
		{
			if (jsonMode)
			{
				WriteJson(standardOutput, value);
			}
			else
			{
				// A null value prints an empty line in text mode.
				standardOutput.WriteLine((value == null) ? string.Empty : value.ToString());
			}
			standardOutput.Flush();
		}

		public void WriteError(string text)
		{
			errorOutput.WriteLine(text ?? string.Empty);
			errorOutput.Flush();
		}

		public void WriteErrorLine(string text)
		{
			errorOutput.WriteLine(text ?? string.Empty);
			errorOutput.Flush();
		}

		public void WriteNoticeIf(bool condition, string text)
		{
			if (condition)
			{
				// Nothing is written when the condition is false.
				errorOutput.WriteLine(StringTable.nwt() + (text ?? string.Empty));
				errorOutput.Flush();
			}
		}

		public void WritePrompt(string text)
		{
			// Prompts go to the error stream without a newline, and the table suffix is appended
			// unless the text already ends with it.
			errorOutput.Write(text ?? string.Empty);
			if (!string.IsNullOrEmpty(text) && !text.EndsWith(StringTable.CachedText71()))
			{
				errorOutput.Write(StringTable.CachedText71());
			}
			errorOutput.Flush();
		}

		public void WriteErrorDetail(string text)
		{
			// Uses the same prefix that text mode puts before failed results.
			errorOutput.WriteLine(StringTable.nws() + (text ?? string.Empty));
			errorOutput.Flush();
		}

		private static void WriteJson(TextWriter writer, object value)
		{
			// Serialized with Json.NET using indented formatting.
			string json = Newtonsoft.Json.JsonConvert.SerializeObject(value, Newtonsoft.Json.Formatting.Indented);
			writer.WriteLine(json);
			writer.Flush();
		}
	}

	internal sealed class CommandResult
	{
		/// <summary>
		/// The fields are private but carry JsonProperty, so Json.NET writes exactly these four
		/// keys; the accessor methods are not serialized.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("success")]
		private bool success;

		[Newtonsoft.Json.JsonProperty("message")]
		private string message;

		[Newtonsoft.Json.JsonProperty("data")]
		private object data;

		[Newtonsoft.Json.JsonProperty("hint")]
		private string hint;

		[CompilerGenerated]
		public bool Success()
		{
			return success;
		}

		[CompilerGenerated]
		public void SetSuccess(bool value)
		{
			success = value;
		}

		[CompilerGenerated]
		public string Message()
		{
			return message;
		}

		[CompilerGenerated]
		public void SetMessage(string value)
		{
			message = value;
		}

		[CompilerGenerated]
		public object Data()
		{
			return data;
		}

		[CompilerGenerated]
		public void SetData(object value)
		{
			data = value;
		}

		[CompilerGenerated]
		public string Hint()
		{
			return hint;
		}

		[CompilerGenerated]
		public void SetHint(string value)
		{
			hint = value;
		}

		public CommandResult(bool success = false, string message = "", object data = null, string hint = "")
		{
			SetSuccess(success);
			// A null message or hint becomes an empty string, while data may stay null.
			SetMessage(message ?? string.Empty);
			SetData(data);
			SetHint(hint ?? string.Empty);
		}

		public CommandResult(App.Search.OperationResult result, string hint = "")
		{
			// Copies success, message and data from the OperationResult; only the hint is
			// null-normalized.
			SetSuccess(result.Success());
			SetMessage(result.Message());
			SetData(result.Data());
			SetHint(hint ?? string.Empty);
		}
	}
}
