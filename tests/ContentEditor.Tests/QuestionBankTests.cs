using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Search;
using App.Validation;
using Dialogs;
using Expressions;
using Localization;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// Jobs over a whole question bank: local quiz generation, the inspection checklist and the
	/// test planner's check.
	/// </summary>
	public class QuestionBankTests : IDisposable
	{
		readonly string root = Path.Combine(Path.GetTempPath(), "ce-quiz-" + Guid.NewGuid().ToString("N"));
		readonly UserLibrary library;

		public QuestionBankTests()
		{
			Directory.CreateDirectory(root);
			library = new UserLibrary(root);
		}

		public void Dispose()
		{
			try { Directory.Delete(root, true); } catch (IOException) { }
		}

		static QuizQuestion Add(QuestionSet set, string text, string topic)
		{
			QuizQuestion question = set.AddQuestion();
			question.Question = text;
			question.Options = new List<string> { "yes", "no", "maybe", "never" };
			question.Answer = "1";
			question.Topic = topic;
			question.Mark = "2";
			question.Level = 1;
			question.Explanation = "A long enough explanation.";
			return question;
		}

		/// <summary>A notebook of five questions: three on ALGEBRA, two on GEOMETRY.</summary>
		Notebook Bank()
		{
			Notebook notebook = library.AddItem("Maths");
			QuestionSet set = notebook.AddCategory("Pool");
			for (int i = 1; i <= 5; i++) Add(set, "Question " + i, i <= 3 ? "ALGEBRA" : "GEOMETRY");
			return notebook;
		}

		[Fact]
		public void GeneratedQuizIsANewNotebookWithOneSetPerQuiz()
		{
			Notebook notebook = Bank();

			// QuizGenerator.GenerateQuiz once its settings are given: 2 sets of 3 questions.
			List<List<QuizQuestion>> sets = QuizHelpers.SampleGroups(notebook.GetCardGroups(null), 3, 2);
			Notebook quiz = notebook.Workspace.AddItem("Maths quiz");
			List<QuestionSet> created = quiz.AddCategoriesFromGroups(sets, "Quiz" + StringTable.CachedText71(), StringTable.LevelOption1());

			Assert.Equal(2, created.Count);
			Assert.Same(quiz, library.FindItem("Maths quiz"));
			Assert.EndsWith("1", created[0].Name());
			Assert.EndsWith("2", created[1].Name());
			Assert.All(created, set => Assert.Equal(3, set.QuestionCount()));
			Assert.Equal(3, created[0].Questions().Select(q => q.Question).Distinct().Count());
			Assert.All(created.SelectMany(s => s.Questions()), q => Assert.StartsWith("Question ", q.Question));
			Assert.Equal(new[] { "ALGEBRA", "GEOMETRY" }, quiz.GetTags().OrderBy(t => t));
			Assert.Equal(5, notebook.GetTotalCardCount());
			// An option edited in the quiz stays out of the bank's question.
			created[0].Questions()[0].Options[0] = "always";
			Assert.All(notebook.GetCategories()[0].Questions(), q => Assert.Equal("yes", q.Options[0]));
		}

		[Fact]
		public void QuizByTopicTakesEachTopicsShareInEverySet()
		{
			Notebook notebook = Bank();

			// QuizGenerator.GenerateByTopic: shares of 4 questions per set over the topics.
			Dictionary<string, int> shares = notebook.GetTopicAllocation(4, notebook.GetCardGroupsByTopic(null).Keys.ToList());
			List<List<QuizQuestion>> sets = QuizHelpers.MergeSubjectGroups(notebook.GetCardGroupsByTopic(null), shares, notebook.GetAllTags(false), 2);

			Assert.Equal(new Dictionary<string, int> { ["ALGEBRA"] = 3, ["GEOMETRY"] = 1 }, shares);
			Assert.Equal(2, sets.Count);
			Assert.All(sets, set =>
			{
				Assert.Equal(3, set.Count(q => q.Topic == "ALGEBRA"));
				Assert.Equal(1, set.Count(q => q.Topic == "GEOMETRY"));
			});
		}

		[Theory]
		[InlineData(new[] { 6, 3, 1 }, 5, new[] { 3, 2 })]
		[InlineData(new[] { 10, 1, 1, 1 }, 3, new[] { 1, 1, 1 })]
		[InlineData(new[] { 2, 2 }, 10, new[] { 5, 5 })]
		public void TopicSharesAreRoundedUpLargestTopicFirstAndNeverExceedTheTotal(int[] counts, int total, int[] shares)
		{
			Notebook notebook = library.AddItem("Shares");
			QuestionSet set = notebook.AddCategory("All");
			for (int t = 0; t < counts.Length; t++)
			{
				for (int i = 0; i < counts[t]; i++) Add(set, "q", "T" + t);
			}

			Dictionary<string, int> result = notebook.GetTopicAllocation(total);

			Assert.Equal(shares, Enumerable.Range(0, shares.Length).Select(t => result["T" + t]));
			Assert.Equal(shares.Length, result.Count);
		}

		/// <summary>MainMenu.CollectIssues for one notebook: each card checked against its library's rules.</summary>
		static List<QuestionIssues> Inspect(Notebook notebook)
		{
			var checklist = new Content.InspectionChecklist();
			checklist.CompletionChecklist = notebook.Workspace.Checklist();
			var issues = new List<QuestionIssues>();
			notebook.ForEachCard(question => issues.Add(new QuestionIssues(question, checklist)));
			return issues;
		}

		[Fact]
		public void OpenQuestionsOfTheAnswerTypeCountAsDoneOnlyWithAnAnswer()
		{
			QuestionSet set = new SystemLibrary(root).AddItem("Biology").AddCategory("Set1");
			// The spreadsheet import's answer column gives an open question the answer type.
			var setAnswer = new QuestionRowParser(set, false).CreateActionMap()[StringTable.mnh()];
			foreach (string answer in new[] { "Photosynthesis", "" })
			{
				QuizQuestion question = set.AddQuestion();
				question.Question = "Which process makes sugar from light?";
				setAnswer(question, answer);
			}

			// The quick view's progress count.
			Assert.Equal(1, set.CountAnswered());
		}

		[Fact]
		public void InspectionFindsTheIncompleteQuestionsOnly()
		{
			Notebook notebook = Bank();
			QuestionSet set = notebook.GetCategories()[0];
			set.Questions()[1].Options[2] = "";
			set.Questions()[3].Answer = "9";

			List<QuestionIssues> issues = Inspect(notebook);

			Assert.Equal(new[] { false, true, false, true, false }, issues.Select(i => i.HasMessages()));
			Assert.Equal(new[] { string.Format(StringTable.mit(), 3) }, issues[1].Messages);
			Assert.Equal(new[] { StringTable.miw() }, issues[3].Messages);
		}

		[Theory]
		[InlineData("repeated option")]
		[InlineData("option count")]
		[InlineData("short explanation")]
		[InlineData("no explanation")]
		[InlineData("no topic")]
		[InlineData("no level")]
		[InlineData("other mark")]
		public void InspectionChecksEachRuleOfTheLibrarysChecklist(string defect)
		{
			Content.TestCompletionChecklist rules = library.Checklist();
			rules.OptionPerQuestion = 4;
			rules.ExplanationLength = 10;
			rules.CheckTopic = true;
			rules.CheckLevel = true;
			rules.Mark = 2;
			Notebook notebook = library.AddItem("Rules");
			QuizQuestion question = Add(notebook.AddCategory("Set"), "q", "ALGEBRA");
			string expected = null;
			switch (defect)
			{
				case "repeated option": question.Options[3] = " no "; expected = string.Format(StringTable.miu(), 2, 4); break;
				case "option count": question.Options.RemoveAt(3); expected = string.Format(StringTable.miv(), 4, StringTable.CachedText101()); break;
				case "short explanation": question.Explanation = " short "; expected = string.Format(StringTable.mjc(), 5, 10); break;
				case "no explanation": question.Explanation = "  "; expected = StringTable.mjb(); break;
				case "no topic": question.Topic = ""; expected = StringTable.mjd(); break;
				case "no level": question.Level = 0; expected = StringTable.mje(); break;
				case "other mark": question.Mark = "2.0"; expected = string.Format(StringTable.mjf(), 2); break;
			}

			Assert.Equal(new[] { expected }, Inspect(notebook).Single().Messages);
		}

		[Fact]
		public void PlannerReportsEachCourseThatLacksQuestions()
		{
			Notebook notebook = Bank();
			var plan = new StudyPlan { QuestionsPerTest = 4 };
			plan.Courses.Add("Maths");
			plan.Topics.Add("Physics");

			// TestPlanner for the standard type passes no limits, so each name needs QuestionsPerTest.
			OperationResult standard = plan.Validate(library, new Dictionary<string, int>(), new Dictionary<string, Dictionary<string, int>>());
			Assert.False(standard.Success());
			Assert.Equal("Physics: 0/4", standard.Message());

			// The national type sets a course limit, and a topic quota wins over it.
			var limits = new Dictionary<string, int> { [StringTable.CourseQuotaKey()] = 60 };
			var quotas = new Dictionary<string, Dictionary<string, int>> { [StringTable.TopicQuotaKey()] = new Dictionary<string, int> { ["Physics"] = 1 } };
			OperationResult national = plan.Validate(library, limits, quotas);
			Assert.Equal(new[] { "Maths: 5/60", "Physics: 0/1" }, national.Message().Split(new[] { StringTable.CachedText148() }, StringSplitOptions.None));
		}

		[Fact]
		public void NotebookSettingsSaveAsTheyOpen()
		{
			Notebook notebook = Bank();
			bool saved = false;
			// The tree's notebook settings: Save pressed on the fields as they open.
			using (ProjectTests.WhenDialogOpens(dialog =>
			{
				ProjectTests.AllControls(dialog).OfType<NiceViews.RoundButton>().Single(b => b.Text == StringTable.SaveText()).PerformClick();
				saved = !dialog.Visible;
			}))
			{
				new Editor.SettingsDialog(notebook).Show();
			}
			Assert.True(saved);
		}

		[Fact]
		public void KeywordsAreTheWordsOfAQuestionThatTheDictionaryLacks()
		{
			var found = new List<string>();
			var highlighter = new TermHighlighter(new HashSet<string> { "what", "is" });

			int count = highlighter.CountMatches("What is two plus two", found.Add);

			Assert.Equal(3, count);
			Assert.Equal(new[] { "two", "plus", "two" }, found);
			Assert.Equal("What is " + QuestionFormatter.WrapHeading("two"), highlighter.Highlight("What is two"));
		}
	}
}
