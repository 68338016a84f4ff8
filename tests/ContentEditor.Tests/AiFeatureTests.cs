using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Adapters;
using App.Search;
using App.Validation;
using Dialogs;
using Editor;
using Expressions;
using Localization;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The AI features against the vendor service stand-in, each started as its panel starts it and
	/// sending through ApiClient.SendUsageReport; each test waits for the feature's own end event.
	/// Each test starts signed in, with the settings file and the open project in a temporary
	/// folder.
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
		public void GenerationAddsTheRequestedSingleAnswerQuestionsToTheSet()
		{
			QuestionSet set = NewSet();
			// As the generate dialog starts it on a choice notebook with one answer.
			var generator = new QuestionGenerator(set, 2, 1, "Maths", "ALGEBRA", "", "Linear equations have one unknown.");
			generator.BatchSize = AppSettings.pageLimit;
			Call<bool>(done => { generator.Finished += () => done(true); generator.Restart(); });

			Assert.Equal(new[] { "Question 1 on ALGEBRA (Maths)", "Question 2 on ALGEBRA (Maths)" }, set.Questions().Select(q => q.Question));
			QuizQuestion question = set.Questions()[0];
			// The answer became the first option, which the default mark names.
			Assert.Equal("ALGEBRA: statement 1.2", Assert.Single(question.Options));
			Assert.True(question.IsAnswerValid());
			Assert.Equal("ALGEBRA: statement 1.2", question.GetCorrectOption());
			Assert.Equal("ALGEBRA", question.Topic);
		}

		[Fact]
		public void SolvingGivesEachQuestionTheAnswerAndExplanationOfTheReply()
		{
			QuestionSet set = TwoQuestions();
			var solver = new SolutionGenerator(true);
			solver.Questions.AddRange(set.Questions());
			solver.BatchSize = AppSettings.pageLimit;
			Call<List<QuizQuestion>>(done => { solver.Finished += done; solver.Restart(); });

			Assert.Equal(new[] { "2", "3" }, set.Questions().Select(q => q.AIAnswer));
			Assert.Equal(new[] { true, false }, set.Questions().Select(q => q.AgreesWithAI()));
			Assert.All(set.Questions(), q => Assert.True(q.HasAIExplanation()));
		}

		[Fact]
		public void TaggingGivesEachQuestionTheTopicItNames()
		{
			QuestionSet set = TwoQuestions();
			var tagger = new QuestionTagger();
			tagger.Load(set.Questions(), set.Workspace.GetTags(), 1);
			tagger.BatchSize = AppSettings.pageLimit;
			Call<List<QuizQuestion>>(done => { tagger.Completed += done; tagger.Restart(); });

			Assert.Equal(new[] { "COLOURS", "NUMBERS" }, set.Questions().Select(q => q.AITopic));
			Assert.All(set.Questions(), q => Assert.True(q.HasAILevel()));
		}

		[Fact]
		public void TaggingAndSolvingStartAgainAfterAStop()
		{
			QuestionSet set = TwoQuestions();
			// The review panels' buttons stop a run with these flags and start it again with Restart.
			var tagger = new QuestionTagger { AutoAdvance = true };
			tagger.Load(set.Questions(), set.Workspace.GetTags(), 1);
			var solver = new SolutionGenerator(true) { StopRequested = true };
			solver.Questions.AddRange(set.Questions());

			Assert.True(Call<bool>(done => { tagger.Completed += q => done(true); tagger.Stopped += () => done(false); tagger.Restart(); }));
			Assert.True(Call<bool>(done => { solver.Finished += q => done(true); solver.Stopped += () => done(false); solver.Restart(); }));
		}

		[Fact]
		public void TheGeneratorsStatusItemGoesWhenItFinishes()
		{
			QuestionSet set = TwoQuestions();
			System.Windows.Forms.Control bar = StatusPanel.GetInstance().ItemGroup.GetControl();
			int items = bar.Controls.Count;
			// The set's generate dialog: a topic and a source typed, then Generate.
			using (ProjectTests.WhenDialogOpens(dialog =>
			{
				List<System.Windows.Forms.Control> controls = ProjectTests.AllControls(dialog).ToList();
				controls.OfType<System.Windows.Forms.ComboBox>().Single().Text = "COLOURS";
				controls.OfType<System.Windows.Forms.TextBox>().Last().Text = "Red is a colour.";
				controls.OfType<NiceViews.RoundButton>().Single(b => b.Text == StringTable.GenerateButton()).PerformClick();
			}))
			{
				new TextImportController(set, null).Show();
			}
			DateTime end = DateTime.Now + Timeout;
			while (bar.Controls.Count > items && DateTime.Now < end)
			{
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}

			Assert.Equal(items, bar.Controls.Count);
			Assert.Equal(3, set.QuestionCount());
		}

		[Fact]
		public void ExplanationReviewFindsTheExplanationThatSupportsAnotherOption()
		{
			QuestionSet set = TwoQuestions();
			// As ItemExportJob starts it.
			var reviewer = new ExplanationReviewer();
			reviewer.BatchSize = AppSettings.pageLimit;
			reviewer.Load(set.Questions());
			List<Dictionary<string, object>> results = Call<List<Dictionary<string, object>>>(done => { reviewer.AddCompleted(done); reviewer.SendBatch(); });

			Assert.Equal(2, results.Count);
			Assert.Equal(1, reviewer.CountMismatches());
			Assert.Same(set.Questions()[1], results.Single(r => !Convert.ToBoolean(r[StringTable.oab()]))[StringTable.mne()]);
		}

		[Fact]
		public void TestsFromLectureMaterialAreTheAnswerTemplatesOfTheReply()
		{
			var module = new CourseTopic("Physics", new CourseModule(Path.Combine(folder, "course")));
			string source = Path.Combine(folder, "Optics.txt");
			File.WriteAllText(source, "Light bends when it enters glass.\n\nA convex lens focuses light.\n");
			var lecture = new LectureItem("Optics", "Light", StringTable.mlb(), module);
			lecture.LoadFile(source);
			// As the import dialog's run builds it for the chosen text file.
			var validator = new AnswerValidator
			{
				Questions = new List<string> { lecture.GetTextContent() },
				Answers = new List<string> { lecture.GetFullPath() },
				ExtraNote = "Two short questions",
			};
			List<string> templates = Call<List<string>>(done => { validator.Completed += done; validator.Restart(); });

			Assert.Equal(new[] { "Light bends when it enters glass.", "A convex lens focuses light." }, templates);
		}

		[Fact]
		public void LectureTestsFromAFileThatCannotBeReadReportTheFailureAndEndTheRun()
		{
			var module = new CourseTopic("Physics", new CourseModule(Path.Combine(folder, "course")));
			var lecture = new LectureItem("Optics", "Light", StringTable.mlb(), module);
			lecture.LoadFile(LectureFileTests.WritePdf(Path.Combine(folder, "Optics.pdf"), "Light bends when it enters glass."));
			// The copy in the course's content folder is damaged after it was loaded.
			File.WriteAllText(lecture.GetFilePath(), "damaged");
			var target = new LectureItem("Tests", "Light", StringTable.mlc(), module);
			System.Windows.Forms.Control bar = StatusPanel.GetInstance().ItemGroup.GetControl();
			int items = bar.Controls.Count;
			ModalDialog config = ShowImportDialog(lecture, target, null);
			bool reported = false;

			// The run's message dialog, closed once it shows.
			using (ProjectTests.WhenFormOpens(f => f is ModalDialog && f != config, f => { reported = true; f.Close(); }))
			{
				Click(config, StringTable.mth());
				ProjectTests.PumpUntil(() => reported);
			}

			Assert.True(reported);
			Assert.Equal(items, bar.Controls.Count);
			Assert.Empty(target.GetAnswers());
			config.Close();
		}

		[Fact]
		public void LectureTestsCancelledWhileTheFilesAreReadLeaveTheTargetAsItWas()
		{
			string source = Path.Combine(folder, "Optics.txt");
			File.WriteAllText(source, "Light bends when it enters glass.\n\nA convex lens focuses light.\n");
			var module = new CourseTopic("Physics", new CourseModule(Path.Combine(folder, "course")));
			var lecture = new LectureItem("Optics", "Light", StringTable.mlb(), module);
			lecture.LoadFile(source);
			var target = new LectureItem("Tests", "Light", StringTable.mlc(), module);
			target.GetAnswers().Add("An earlier test");
			System.Windows.Forms.Control bar = StatusPanel.GetInstance().ItemGroup.GetControl();
			int items = bar.Controls.Count;
			bool completed = false;
			ModalDialog config = ShowImportDialog(lecture, target, () => completed = true);

			// OK, then cancel before the read files come back to the dialog.
			Click(config, StringTable.mth());
			Click(config, StringTable.CachedText207());
			ProjectTests.PumpUntil(() => bar.Controls.Count == items);

			Assert.Equal(items, bar.Controls.Count);
			Assert.False(completed);
			Assert.Equal(new[] { "An earlier test" }, target.GetAnswers());
		}

		[Fact]
		public void TutorChatKeepsTheConversationAndSendsItBack()
		{
			ChatSession chat = NewChat();
			var answers = new List<string>();
			foreach (string text in new[] { "What is refraction?", "And a focal length?" })
			{
				chat.AddUserEntry(text);
				answers.Add(Call<string>(done => { chat.AddAnswered(done); chat.Send(); }));
			}

			Assert.Contains("\"What is refraction?\" (1 message(s)", answers[0]);
			Assert.Contains("\"And a focal length?\" (3 message(s)", answers[1]);
			Assert.Equal(4, chat.Entries().Count);
			Assert.Equal(answers[1], chat.LastEntry().Text());
		}

		[Fact]
		public void AFailedChatReplyDropsTheUnansweredTurnAndReportsTheFailure()
		{
			ChatSession chat = NewChat();
			chat.AddUserEntry("What is refraction?");
			server.Dispose();
			string failure = Call<string>(done => { chat.AddFailed(done); chat.Send(); });

			Assert.Equal(StringTable.mvu(), failure);
			Assert.Empty(chat.Entries());
		}

		/// <summary>
		/// An empty set in a notebook of the objective (multiple-choice) bank.
		/// </summary>
		QuestionSet NewSet()
		{
			return new UserLibrary(Path.Combine(folder, "data")).AddItem("Maths").AddCategory("Set1");
		}

		/// <summary>
		/// The material tree's import dialog for tests from lecture material, on one lecture's file.
		/// </summary>
		static ModalDialog ShowImportDialog(LectureItem lecture, LectureItem target, Action complete)
		{
			new DocumentImporter(new List<LectureItem> { lecture }, target, complete).ShowImportDialog();
			return System.Windows.Forms.Application.OpenForms.OfType<ModalDialog>().Last();
		}

		static void Click(ModalDialog dialog, string text)
		{
			ProjectTests.AllControls(dialog).OfType<NiceViews.RoundButton>().Single(b => b.Text == text).PerformClick();
		}

		/// <summary>
		/// Two choice questions with topics COLOURS and NUMBERS; the second one's key is not the
		/// option its explanation names.
		/// </summary>
		QuestionSet TwoQuestions()
		{
			QuestionSet set = NewSet();
			set.Workspace.AddTags(new[] { "COLOURS", "NUMBERS" });
			AddQuestion(set, "Which word names a colour, as colours go?", new[] { "a dog", "red is a colour", "a car" }, "2", "Red is a colour.");
			AddQuestion(set, "Which of these numbers is prime?", new[] { "4", "6", "7 is prime" }, "1", "7 is prime.");
			return set;
		}

		static void AddQuestion(QuestionSet set, string text, string[] options, string answer, string explanation)
		{
			QuizQuestion question = set.AddQuestion();
			question.Question = text;
			question.Options = options.ToList();
			question.Answer = answer;
			question.Explanation = explanation;
		}

		/// <summary>
		/// A chat as the chat panel opens it on a lecture.
		/// </summary>
		ChatSession NewChat()
		{
			var lecture = new LectureItem("Lenses", "Optics", StringTable.mlb(), new CourseTopic("Module", new CourseModule(Path.Combine(folder, "course"))));
			return new ChatSession(PromptBuilder.BuildQuestionPrompt(lecture));
		}
	}
}
