using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Adapters;
using App.Search;
using App.Validation;
using Dialogs;
using Editor;
using Expressions;
using Localization;
using Newtonsoft.Json;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The AI features against the vendor service stand-in, each driven through its own classes.
	/// Every feature sends through ApiClient.SendUsageReport, which stops at its report id (a Guid
	/// format that is a hidden string) before anything goes out; so each test starts the feature as
	/// its panel does (which stops there), sends the request the feature built in the payload shape
	/// SendUsageReport gives it through the feature's own ApiClient, and hands the reply to the
	/// handler SendUsageReport's callback would have called. Each test starts signed in, with the
	/// settings file and the open project in a temporary folder.
	/// </summary>
	[Collection("AppSettings")]
	public class AiFeatureTests : ServiceFixture
	{
		readonly ContentPackage savedProfile = AppEnvironment.ActiveProfile;

		public AiFeatureTests()
		{
			// The open project, whose syllabus the lecture tests read.
			AppEnvironment.ActiveProfile = new ContentPackage(Path.Combine(folder, "project.json"));
			AppEnvironment.ActiveProfile.DeploySettings.Syllabus = "Year 10 science and maths";
			SignUp("teacher@example.org", "secret1");
		}

		public override void Dispose()
		{
			AppEnvironment.ActiveProfile = savedProfile;
			base.Dispose();
		}

		[Fact]
		public void QuestionGenerationAddsTheAnsweredQuestionToTheSet()
		{
			QuestionSet set = NewSet();
			// As the generate dialog starts it on a choice notebook with four options.
			var generator = new QuestionGenerator(set, 1, 4, "Maths", "ALGEBRA", "", "Linear equations have one unknown.");
			var batches = new List<List<QuizQuestion>>();
			var finished = new TaskCompletionSource<bool>();
			generator.BatchReady += batches.Add;
			generator.Finished += () => finished.TrySetResult(true);
			generator.BatchSize = AppSettings.pageLimit;
			Assert.Throws<FormatException>(() => generator.Restart());

			var request = Messages(Get<string>(generator, "systemPrompt"), (string)Invoke(generator, "BuildMultiAnswerPrompt", 1));
			Reply(generator, "HandleResponse", Send(generator, request, 0f));

			Assert.True(finished.Task.Wait(Timeout), "no end of generation");
			QuizQuestion question = Assert.Single(Assert.Single(batches));
			Assert.Same(question, Assert.Single(set.Questions()));
			Assert.Equal("Question 1 on ALGEBRA (Maths)", question.Question);
			Assert.Equal("ALGEBRA: statement 1.2", question.GetCorrectOption());
			Assert.Equal(4, question.Options.Count);
			Assert.Equal("ALGEBRA", question.Topic);
			Assert.Equal(2, question.Level);
			Assert.Contains("ALGEBRA: statement 1.2", question.Explanation);
		}

		[Fact]
		public void TestsFromLectureMaterialBecomeTheAnswerTemplatesOfTheChosenTest()
		{
			var module = new CourseModule2("Physics", new CourseModule(Path.Combine(folder, "course")));
			string source = Path.Combine(folder, "Optics.txt");
			File.WriteAllText(source, "Light bends when it enters glass.\n\nA convex lens focuses light.\n");
			var lecture = new LectureItem("Optics", "Light", StringTable.mlb(), module);
			lecture.LoadFile(source);
			var test = new LectureItem("Quiz", "Light", StringTable.mla(), module);
			test.GetAnswers().Add("old template");
			var importer = new DocumentImporter(new List<LectureItem> { lecture }, test, null);
			// As the import dialog's run builds it for the chosen text file.
			var validator = new AnswerValidator
			{
				Questions = new List<string> { lecture.GetTextContent() },
				Answers = new List<string> { lecture.GetFullPath() },
				ExtraNote = "Two short questions",
			};
			var completed = new TaskCompletionSource<List<string>>();
			validator.Completed += result => completed.TrySetResult(result);
			Assert.Throws<FormatException>(() => validator.Restart());

			// The messages as ProcessNext builds them.
			string syllabus = StringTable.nzt() + AppEnvironment.ActiveProfile.DeploySettings.Syllabus + StringTable.CachedText128();
			string system = StringTable.nzu() + validator.Questions[0] + StringTable.nzv() + validator.Answers[0] + StringTable.nzw() + syllabus + StringTable.nzx();
			Reply(validator, "OnResponse", Send(validator, Messages(system, StringTable.nzy() + validator.ExtraNote), 0f));

			Assert.True(completed.Task.Wait(Timeout), "no end of the lecture tests");
			// SaveTemplates stores the result, then closes the dialog's status item, whose panel
			// can't be made (its colours are hidden strings).
			Exception stop = Record.Exception(() => Invoke(importer, "SaveTemplates", completed.Task.Result));
			Assert.True(stop == null || stop is TypeInitializationException, stop?.ToString());
			Assert.Equal(new[] { "Light bends when it enters glass.", "A convex lens focuses light." }, test.GetAnswers());
		}

		[Fact]
		public void TutorChatKeepsTheConversationAndSendsItBack()
		{
			var lecture = new LectureItem("Lenses", "Optics", StringTable.mlb(), new CourseModule2("Module", new CourseModule(Path.Combine(folder, "course"))));
			// As the chat panel opens on a lecture and sends what the user typed.
			var chat = new ChatSession(PromptBuilder.BuildQuestionPrompt(lecture));
			var answers = new List<string>();
			chat.AddAnswered(answers.Add);
			foreach (string text in new[] { "What is refraction?", "And a focal length?" })
			{
				chat.AddUserEntry(text);
				Assert.Throws<FormatException>(() => chat.Send());
				var request = (List<Dictionary<string, string>>)Invoke(chat, "BuildMessages");
				Reply(chat, "OnResponse", Send(chat, request, Get<float>(chat, "temperature")));
			}

			Assert.Equal(2, answers.Count);
			Assert.Contains("\"What is refraction?\" (1 message(s)", answers[0]);
			Assert.Contains("\"And a focal length?\" (3 message(s)", answers[1]);
			Assert.Equal(4, chat.Entries().Count);
			Assert.True(chat.LastEntry().IsBot());
			Assert.Equal(answers[1], chat.LastEntry().Text());
		}

		[Fact]
		public void AFailedChatReplyDropsTheUnansweredTurnAndReportsTheFailure()
		{
			var lecture = new LectureItem("Lenses", "Optics", StringTable.mlb(), new CourseModule2("Module", new CourseModule(Path.Combine(folder, "course"))));
			var chat = new ChatSession(PromptBuilder.BuildQuestionPrompt(lecture));
			var failures = new List<string>();
			chat.AddFailed(failures.Add);
			chat.AddUserEntry("What is refraction?");
			server.Dispose();
			Reply(chat, "OnResponse", Send(chat, (List<Dictionary<string, string>>)Invoke(chat, "BuildMessages"), 0.2f));

			Assert.Equal(StringTable.mvu(), Assert.Single(failures));
			Assert.Empty(chat.Entries());
		}

		/// <summary>
		/// An empty set in a notebook of the objective (multiple-choice) bank.
		/// </summary>
		QuestionSet NewSet()
		{
			return new UserLibrary(Path.Combine(folder, "data")).AddItem("Maths").AddCategory("Set1");
		}

		static List<Dictionary<string, string>> Messages(string system, string user)
		{
			return new List<Dictionary<string, string>>
			{
				new Dictionary<string, string> { { StringTable.CachedText289(), StringTable.CachedText301() }, { StringTable.CachedText290(), system } },
				new Dictionary<string, string> { { StringTable.CachedText289(), StringTable.CachedText302() }, { StringTable.CachedText290(), user } },
			};
		}

		/// <summary>
		/// Sends the feature's messages in the payload ApiClient.SendUsageReport builds from them,
		/// through the feature's own ApiClient.
		/// </summary>
		static ApiResponse Send(object feature, List<Dictionary<string, string>> entries, float amount)
		{
			ApiClient client = Get<ApiClient>(feature, "apiClient");
			return Call<ApiResponse>(done => client.SendPayload(UsageReport(entries, amount), done));
		}

		/// <summary>
		/// Hands the reply to the feature's private handler that SendUsageReport's callback is.
		/// </summary>
		static void Reply(object feature, string handler, ApiResponse response)
		{
			Call<bool>(done => { Invoke(feature, handler, response); done(true); });
		}

		static object Invoke(object target, string method, params object[] args)
		{
			MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, args.Select(a => a.GetType()).ToArray(), null);
			return Unwrap(() => info.Invoke(target, args));
		}

		static object Unwrap(Func<object> call)
		{
			try { return call(); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		static T Get<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

	}
}
