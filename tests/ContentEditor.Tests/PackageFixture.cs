using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Dialogs;
using Editor;
using Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

// The tests share process-wide state (AppEnvironment's folders, AppSettings, the console), so they
// run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ContentEditor.Tests
{
	/// <summary>
	/// Tests that use or change what is process-wide: the console and AppEnvironment's folders,
	/// which every command line run sets up again. They run one after another.
	/// </summary>
	[CollectionDefinition("AppEnvironment")]
	public class AppEnvironmentCollection
	{
	}

	/// <summary>
	/// A package made through the program's own classes, and the command line typed as a user
	/// types it and run as the program's start runs it.
	/// </summary>
	public abstract class PackageFixture : IDisposable
	{
		protected readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		protected readonly string file;

		/// <summary>
		/// Package "proj": in the test collection locked notebook Pool (category p: "pooled text",
		/// topic P) and notebook nb (c2: "  plain question  " of topic T and a card showing
		/// pic.png, topic B; c1: "the quick brown fox" and "the quick brown dog", topic A; tags A,
		/// B, Z); in the materials topic t with the lectures f/b, g/c, f/a. Beside it the input
		/// files the commands take.
		/// </summary>
		protected PackageFixture()
		{
			Directory.CreateDirectory(root);
			var project = new ChecklistSession(ContentPackage.OpenOrCreate(Path.Combine(root, "proj")));
			var pool = project.TestChecklist.AddItem("Pool");
			pool.SetIsLocked(true);
			AddQuestion(pool.AddCategory("p"), "pooled text", "P");
			var notebook = project.TestChecklist.AddItem("nb");
			var c2 = notebook.AddCategory("c2");
			AddQuestion(c2, "  plain question  ", "T");
			AddQuestion(c2, "see [${pic.png}]", "B");
			var c1 = notebook.AddCategory("c1");
			AddQuestion(c1, "the quick brown fox", "A");
			AddQuestion(c1, "the quick brown dog", "A");
			notebook.AddTags(new[] { "A", "B", "Z" });
			var topic = project.MaterialChecklist.AddTopic("t");
			topic.AddLecture("b", "f", StringTable.mla());
			topic.AddLecture("c", "g", StringTable.mla());
			topic.AddLecture("a", "f", StringTable.mla());
			project.SaveState();
			file = project.Settings.ProjectFilePath;
			File.WriteAllText(Path.Combine(root, "pic.png"), "image");
			File.WriteAllText(Path.Combine(root, "in.json"), "{\"imported\":[{\"Question\":\"imported\",\"Topic\":\"A\"}]}");
			File.WriteAllText(Path.Combine(root, "q.json"), "[{\"Question\":\"added\",\"Topic\":\"A\"}]");
			File.WriteAllText(Path.Combine(root, "names.json"), "[\"R\",\"S\"]");
		}

		public void Dispose()
		{
			Directory.Delete(root, true);
		}

		/// <summary>
		/// The program looks for its setup script beside the running executable, here the test
		/// runner; the formula evaluator reads it once, so it is read first from the program's folder.
		/// </summary>
		internal static void ReadShippedSetupScript()
		{
			string saved = AppEnvironment.dataDirectory;
			AppEnvironment.dataDirectory = Path.Combine(Path.GetDirectoryName(typeof(CliApplication).Assembly.Location), StringTable.nio(), StringTable.nip());
			ScriptEvaluator.GetShared();
			AppEnvironment.dataDirectory = saved;
		}

		private static void AddQuestion(QuestionSet set, string text, string topic)
		{
			var question = set.AddQuestion();
			question.Question = text;
			question.Topic = topic;
		}

		/// <summary>
		/// Runs the typed arguments through CliApplication, which Launcher.Main hands them to,
		/// and returns the exit code with what went to standard output and the error stream.
		/// </summary>
		internal static int RunTyped(string[] args, out string output, out string error)
		{
			var stdout = new ThreadWriter(Console.Out);
			var stderr = new ThreadWriter(Console.Error);
			Console.SetOut(stdout);
			Console.SetError(stderr);
			try
			{
				return new CliApplication(args).Run();
			}
			finally
			{
				Console.SetOut(stdout.Other);
				Console.SetError(stderr.Other);
				output = stdout.ToString();
				error = stderr.ToString();
			}
		}

		/// <summary>
		/// Keeps what this thread writes and hands on what other tests' threads write.
		/// </summary>
		private sealed class ThreadWriter : StringWriter
		{
			private readonly Thread owner = Thread.CurrentThread;

			internal readonly TextWriter Other;

			internal ThreadWriter(TextWriter other)
			{
				Other = other;
			}

			public override void Write(char value)
			{
				if (Thread.CurrentThread == owner) base.Write(value); else Other.Write(value);
			}

			public override void Write(string value)
			{
				if (Thread.CurrentThread == owner) base.Write(value); else Other.Write(value);
			}

			public override void Write(char[] buffer, int index, int count)
			{
				if (Thread.CurrentThread == owner) base.Write(buffer, index, count); else Other.Write(buffer, index, count);
			}
		}

		/// <summary>
		/// Runs "-oty " + line, split at spaces, with {F} standing for the package file and {R}
		/// for the folder around it; the result must have the four keys of every result.
		/// </summary>
		protected int Run(string line, out JObject result)
		{
			string[] args = ("-oty " + line).Split(' ').Select(a => a.Replace("{F}", file).Replace("{R}", root)).ToArray();
			int code = RunTyped(args, out string output, out _);
			result = JObject.Parse(output);
			Assert.Equal(new[] { "success", "message", "data", "hint" }, result.Properties().Select(p => p.Name));
			return code;
		}

		/// <summary>
		/// The tokens at path, as text joined by spaces, in what source names: nothing for the
		/// command's own result, "saved:" and a section for that section of the package as saved,
		/// "file:" and a path for a JSON or text file, else a command read back after it (which
		/// must succeed). A trailing "#" counts the tokens instead.
		/// </summary>
		protected string Read(string source, JObject result, string path)
		{
			JToken json = result;
			if (source.StartsWith("saved:"))
			{
				json = JObject.FromObject(new ContentPackage(file).ReadSettingsFile()[source.Substring(6)]);
			}
			else if (source.StartsWith("file:"))
			{
				string text = File.ReadAllText(source.Substring(5).Replace("{R}", root));
				json = path.Length == 0 ? new JValue(text) : JToken.Parse(text);
			}
			else if (source.Length > 0)
			{
				Assert.Equal(0, Run(source, out var readBack));
				json = readBack;
			}
			if (path.EndsWith("#"))
			{
				return json.SelectTokens(path.TrimEnd('#')).Count().ToString();
			}
			return string.Join(" ", json.SelectTokens(path).Select(t => t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None)));
		}
	}
}
