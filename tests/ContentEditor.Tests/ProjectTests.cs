using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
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
	/// The project file and its data folder: create, open, save and read back, merge, the legacy
	/// settings import, export of chosen items, deploy, the backup export and the settings; and the
	/// main window's question editors and file viewer on a project. The active project and the setup
	/// folder are process-wide, so these run with the other tests that change them.
	/// </summary>
	[Collection("AppEnvironment")]
	public class ProjectTests : IDisposable
	{
		readonly string root = Path.Combine(Path.GetTempPath(), "ce-project-" + Guid.NewGuid().ToString("N"));

		public ProjectTests()
		{
			Directory.CreateDirectory(root);
		}

		public void Dispose()
		{
			try { Directory.Delete(root, true); } catch (IOException) { }
		}

		ContentPackage NewProject(string name)
		{
			return ContentPackage.OpenOrCreate(Path.Combine(root, name + ".zip"));
		}

		/// <summary>A notebook with one set holding one multiple-choice question (answer 2).</summary>
		static Notebook AddNotebook(ContentFolder library, string name)
		{
			Notebook notebook = library.AddItem(name);
			QuestionSet set = notebook.AddCategory("Set1");
			QuizQuestion question = set.AddQuestion();
			question.Question = "What is two plus two?";
			question.Options = new List<string> { "3", "4", "5" };
			question.Answer = "2";
			return notebook;
		}

		/// <summary>The main window's view over a project, with its three pages, as MainForm builds it.</summary>
		static EditorView Open(ContentPackage package)
		{
			return EditorView.Create(package);
		}

		/// <summary>Runs a job of the view and waits for the result it hands to its callback, which
		/// comes back through the message loop of the thread that made the window.</summary>
		static App.Search.OperationResult Run(Action<Action<App.Search.OperationResult>> job)
		{
			var done = new TaskCompletionSource<App.Search.OperationResult>();
			job(r => done.SetResult(r));
			PumpUntil(() => done.Task.IsCompleted);
			Assert.True(done.Task.IsCompleted);
			return done.Task.Result;
		}

		/// <summary>Runs the message loop until the condition holds, for ten seconds at most.</summary>
		internal static void PumpUntil(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!condition() && DateTime.Now < end)
			{
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}

		/// <summary>Runs the action on a machine of the given culture; the fields take a point as the
		/// decimal mark in every one.</summary>
		internal static void InCulture(string culture, Action act)
		{
			System.Globalization.CultureInfo machine = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
			try { act(); }
			finally { System.Threading.Thread.CurrentThread.CurrentCulture = machine; }
		}

		/// <summary>The toolbar's save.</summary>
		static void Save(EditorView view)
		{
			App.Search.OperationResult result = Run(view.Save);
			Assert.True(result.Success(), result.Message());
		}

		/// <summary>The saved project opened again in a new window (MainForm's first refresh).</summary>
		static EditorView Reopen(ContentPackage package)
		{
			EditorView view = Open(new ContentPackage(package.ProjectFilePath));
			Assert.True(Run(view.Refresh).Success());
			return view;
		}

		/// <summary>The saved project opened in a shown window, laid out and refreshed as MainForm
		/// does when it loads.</summary>
		static System.Windows.Forms.Form ShowWindow(ContentPackage package)
		{
			EditorView view = Open(new ContentPackage(package.ProjectFilePath));
			var window = new System.Windows.Forms.Form { Width = 1200, Height = 800 };
			window.Controls.Add(view.GetHostPanel());
			window.Show();
			view.SelectTab(0);
			view.Resize(0, 0, window.ClientSize.Width, window.ClientSize.Height);
			Assert.True(Run(view.Refresh).Success());
			// The window resized once, which lays out the question editor that was laid out hidden.
			view.Resize(0, 0, window.ClientSize.Width, window.ClientSize.Height - 1);
			return window;
		}

		/// <summary>The text box of a page that shows the given text.</summary>
		static System.Windows.Forms.RichTextBox Box(PanelBase page, string text)
		{
			return AllControls(page.RootControl).OfType<System.Windows.Forms.RichTextBox>().Single(b => b.Text == text);
		}

		[Fact]
		public void NewProjectIsAFolderWithTheProjectFileAndADataFolder()
		{
			ContentPackage package = NewProject("course");

			string folder = Path.Combine(root, "course");
			Assert.Equal(Path.Combine(folder, "course" + StringTable.mms()), package.ProjectFilePath);
			Assert.Equal(folder, package.DirectoryPath());
			Assert.Equal(Path.Combine(folder, StringTable.mlw()), package.DataDirectory());
			Assert.True(Directory.Exists(package.DataDirectory()));
		}

		[Fact]
		public void OpeningAProjectFileMakesItsDataFolder()
		{
			string file = Path.Combine(root, "old" + StringTable.mms());
			File.WriteAllText(file, "");

			ContentPackage package = new ContentPackage(file);

			Assert.True(Directory.Exists(Path.Combine(root, StringTable.mlw())));
			// An empty or unreadable project file reads as no sections.
			Assert.Empty(package.ReadSettingsFile());
			Assert.Empty(package.LoadContentSections());
		}

		[Fact]
		public void ADamagedProjectFileReadsAsNoSections()
		{
			ContentPackage package = NewProject("damaged");
			Save(Open(package));
			string stored = File.ReadAllText(package.ProjectFilePath);
			File.WriteAllText(package.ProjectFilePath, stored.Substring(0, stored.Length / 2));

			Assert.Empty(new ContentPackage(package.ProjectFilePath).LoadContentSections());
		}

		[Fact]
		public void SavedProjectIsEncryptedAndReadsBackIntoThePages()
		{
			ContentPackage package = NewProject("course");
			package.DeploySettings.ContentName = "Physics";
			package.DeploySettings.EnableExamTime = false;
			EditorView view = Open(package);
			view.GetTestChecklist(true).Checklist().ExplanationLength = 7;
			view.GetTestChecklist(true).Checklist().CheckTopic = true;

			Save(view);

			string stored = File.ReadAllText(package.ProjectFilePath);
			Assert.DoesNotContain("Physics", stored);
			Assert.DoesNotContain(view.TestPage(true).Key(), stored);

			EditorView reopenedView = Reopen(package);

			ContentPackage reopened = reopenedView.GetDocument();
			Assert.Equal("Physics", reopened.DeploySettings.ContentName);
			Assert.False(reopened.DeploySettings.EnableExamTime);
			Content.TestCompletionChecklist checklist = reopenedView.GetTestChecklist(true).Checklist();
			Assert.Equal(7, checklist.ExplanationLength);
			Assert.True(checklist.CheckTopic);
		}

		[Fact]
		public void ASavedProjectReopensWithTheSameNotebooksSetsQuestionsAndLectures()
		{
			ContentPackage package = NewProject("course");
			EditorView view = Open(package);
			AddNotebook(view.GetTestChecklist(true), "Algebra");
			view.GetMaterialChecklist().AddTopic("Week 1").AddLecture("lesson", "notes", StringTable.mla());

			Save(view);
			EditorView reopened = Reopen(package);

			Notebook notebook = Assert.Single(reopened.GetTestChecklist(true).Items);
			Assert.Equal("Algebra", notebook.GetName());
			QuestionSet set = Assert.Single(notebook.GetCategories());
			Assert.Equal("Set1", set.Name());
			QuizQuestion question = Assert.Single(set.Questions());
			Assert.Equal("What is two plus two?", question.Question);
			Assert.Equal(new[] { "3", "4", "5" }, question.Options);
			Assert.Equal("2", question.Answer);
			LectureItem lecture = Assert.Single(reopened.GetMaterialChecklist().FindTopic("Week 1").Lectures);
			Assert.Equal(new[] { "notes", "lesson", StringTable.mla() }, new[] { lecture.GetFolder(), lecture.GetName(), lecture.GetKind() });
			Assert.Equal(1L, new ContentPackage(package.ProjectFilePath).ReadSettingsFile()[StringTable.StatisticsKey()][StringTable.TeacherTestCountKey()]);
		}

		[Fact]
		public void RenamingLecturesByPathsRefusesTwoPathsForOneLectureAndKeepsTheOther()
		{
			CourseTopic topic = new CourseModule(Path.Combine(root, "course")).AddTopic("Week 1");
			LectureItem first = topic.AddLecture("one", "notes", StringTable.mla());
			LectureItem second = topic.AddLecture("two", "notes", StringTable.mla());
			// The materials tab's rename by paths: both new paths name the first lecture.
			string separator = StringTable.CachedText261();
			var paths = new List<string> { "unit" + separator + "a", "unit" + separator + "b" };
			var names = new Dictionary<string, string> { [paths[0]] = first.GetRelativePath(), [paths[1]] = first.GetRelativePath() };

			Assert.False(topic.AssignSubjects(paths, names).Success());
			Assert.Equal(new[] { first, second }, topic.Lectures);
		}

		[Fact]
		public void MergingAProjectLoadsItsSectionsAndHandsThemToThePages()
		{
			ContentPackage source = NewProject("other");
			EditorView sourceView = Open(source);
			AddNotebook(sourceView.GetTestChecklist(true), "Geometry");
			sourceView.GetMaterialChecklist().AddTopic("Week 1");
			Save(sourceView);

			// File, merge: the chosen project's sections go to the pages of the open one.
			EditorView view = Open(NewProject("course"));
			Notebook kept = AddNotebook(view.GetTestChecklist(true), "Algebra");
			Assert.True(Run(r => view.OpenPath(source.ProjectFilePath, r)).Success());

			List<Notebook> merged = view.GetTestChecklist(true).Items;
			Assert.Same(kept, merged[0]);
			Assert.Equal("What is two plus two?", Assert.Single(merged[1].FindCategory("Set1").Questions()).Question);
			Assert.NotNull(view.GetMaterialChecklist().FindTopic("Week 1"));
		}

		[Fact]
		public void AWindowSavedProjectThatTheCommandLineEditsSwitchesInWithItsSections()
		{
			ContentPackage package = NewProject("course");
			EditorView saved = Open(package);
			saved.SelectPage(StringTable.mig());
			Save(saved);
			Assert.Equal(0, PackageFixture.RunTyped(new[] { "-oty", "mlk", "AddItemAction", "-InputOption", package.ProjectFilePath, "-PlatformOption", "mie", "-VersionOption", "bank" }, out _, out _));
			Dictionary<string, object> hidden = new ContentPackage(package.ProjectFilePath).ReadSettingsFile()[StringTable.HiddenFieldsKey()];
			Assert.Contains(StringTable.CustomWordsKey(), hidden.Keys);
			// The page the window saved on stays the one the project reopens on.
			Assert.Equal(StringTable.mig(), hidden[StringTable.CurrentPageKey()]);

			// File, switch project: from the open project to the one the command line saved.
			EditorView view = Open(NewProject("other"));
			Assert.True(Run(r => view.OpenFile(package.ProjectFilePath, r)).Success());
			Assert.Equal("bank", Assert.Single(view.GetTestChecklist(true).Items).GetName());
		}

		/// <summary>A settings file of the older format, encrypted with the key its reader uses.</summary>
		string WriteLegacySettings(string folder, Dictionary<string, string> extra = null)
		{
			File.WriteAllText(Path.Combine(folder, "set1.json"), JsonConvert.SerializeObject(new Dictionary<string, string>
			{
				[StringTable.NodesKey()] = JsonConvert.SerializeObject(new[]
				{
					JsonConvert.SerializeObject(new Dictionary<string, string>
					{
						[StringTable.QuestionKey()] = "Capital of France?",
						[StringTable.OptionsKey()] = JsonConvert.SerializeObject(new[] { "Lyon", "Paris" }),
						[StringTable.TopicKey()] = "GEOGRAPHY",
						[StringTable.CachedText101()] = "Paris is the capital.",
						[StringTable.CachedText129()] = "2",
						[StringTable.CachedText72()] = "2",
					}),
				}),
			}));
			Directory.CreateDirectory(Path.Combine(folder, "set1-files"));
			File.WriteAllText(Path.Combine(folder, "set1-files", "map.png"), "image");

			string notebook = JsonConvert.SerializeObject(new Dictionary<string, string>
			{
				[StringTable.lwq()] = "Geography",
				[StringTable.TagListKey()] = JsonConvert.SerializeObject(new[] { "GEOGRAPHY" }),
				[StringTable.LockedCategoriesKey()] = JsonConvert.SerializeObject(new[]
				{
					JsonConvert.SerializeObject(new Dictionary<string, string>
					{
						[StringTable.NameKey()] = "Capitals",
						[StringTable.ReferenceQuestionPathKey()] = "set1.json",
						[StringTable.ReferenceFilesPathKey()] = "set1-files",
					}),
				}),
				[StringTable.LockedFlagKey()] = "false",
				[StringTable.SequenceKey()] = "[10,20]",
				[StringTable.LimitKey()] = "20",
				[StringTable.TitleKey()] = "Geography",
				[StringTable.IndexKey()] = "0",
				[StringTable.ThemeKey()] = "blue",
			});
			var settings = new Dictionary<string, string>
			{
				[StringTable.mie()] = JsonConvert.SerializeObject(new Dictionary<string, string>
				{
					[StringTable.oga()] = JsonConvert.SerializeObject(new[] { notebook }),
					[StringTable.ogb()] = "0",
				}),
				[StringTable.mif()] = JsonConvert.SerializeObject(new Dictionary<string, string>()),
				[StringTable.mmb()] = "Geography course",
				[StringTable.mmc()] = "3",
				[StringTable.mmd()] = "GEO1",
				[StringTable.mme()] = "School",
				[StringTable.mmf()] = "A1",
				[StringTable.mmg()] = "4",
				[StringTable.mmh()] = "Exam",
				[StringTable.mmi()] = "60",
				[StringTable.mmj()] = "false",
				[StringTable.mmk()] = "True",
				[StringTable.mml()] = "true",
				[StringTable.mmm()] = "false",
				[StringTable.mmn()] = "true",
				[StringTable.mmo()] = "false",
				[StringTable.mmp()] = "guest",
			};
			if (extra != null)
			{
				foreach (var pair in extra) settings[pair.Key] = pair.Value;
			}
			string file = Path.Combine(folder, "legacy.dat");
			File.WriteAllText(file, JsonConvert.SerializeObject(settings));
			CryptoHelper.EncryptFile(file, StringTable.CachedText54(), null);
			return file;
		}

		[Fact]
		public void ImportingASettingsFileFillsTheDeploySettingsAndThePages()
		{
			ContentPackage package = NewProject("course");
			string file = WriteLegacySettings(root, new Dictionary<string, string> { [StringTable.mmr()] = "WAEC" });

			// File, import a file.
			EditorView view = Open(package);
			Assert.True(Run(r => view.ImportFile(file, r)).Success());

			Content.DeployProjectSettings deploy = package.DeploySettings;
			Assert.Equal("Geography course", deploy.ContentName);
			Assert.Equal("GEO1", deploy.ContentID);
			Assert.False(deploy.DefaultShuffleQuestion);
			Assert.True(deploy.DefaultShuffleOption);
			Assert.Equal("WAEC", deploy.Syllabus);
			Assert.Equal("Spring", deploy.SeasonName);

			Notebook notebook = Assert.Single(view.GetTestChecklist(true).Items);
			Assert.Equal("Geography", notebook.GetName());
			Assert.Equal(new[] { "10", "20" }, notebook.GetSequence().Split(new[] { StringTable.CachedText80() }, StringSplitOptions.None));
			Assert.Equal(20, notebook.GetDailyLimit());
			QuestionSet set = Assert.Single(notebook.GetCategories());
			Assert.Equal("Capitals", set.Name());
			QuizQuestion question = Assert.Single(set.Questions());
			Assert.Equal("Capital of France?", question.Question);
			Assert.Equal(new[] { "Lyon", "Paris" }, question.Options);
			Assert.Equal("2", question.Answer);
			Assert.Equal("Paris is the capital.", question.Explanation);
			Assert.True(File.Exists(Path.Combine(set.ContentPath(), "map.png")));
		}

		[Fact]
		public void ASettingsFileThatIsEmptyOrIncompleteImportsNothing()
		{
			ContentPackage package = NewProject("course");
			string empty = Path.Combine(root, "empty.dat");
			File.WriteAllText(empty, "");
			Assert.Empty(package.LoadSettingsFile(empty));

			string file = WriteLegacySettings(root);
			string text = CryptoHelper.ReadEncryptedFile(file, StringTable.CachedText54(), null);
			var settings = JsonConvert.DeserializeObject<Dictionary<string, string>>(text);
			settings.Remove(StringTable.mmp());
			File.WriteAllText(file, JsonConvert.SerializeObject(settings));
			CryptoHelper.EncryptFile(file, StringTable.CachedText54(), null);
			Assert.Throws<KeyNotFoundException>(() => package.LoadSettingsFile(file));
		}

		[Fact]
		public void ExportingChosenItemsCopiesTheirQuestionsAndFilesIntoTheNewProject()
		{
			EditorView view = Open(NewProject("course"));
			Notebook source = AddNotebook(view.GetTestChecklist(true), "Algebra");
			AddNotebook(view.GetTestChecklist(true), "Geometry");
			File.WriteAllText(Path.Combine(source.FindCategory("Set1").ContentPath(), "graph.png"), "image");

			// File, export items: "Algebra" chosen from the objective list.
			string path = Path.Combine(root, "part");
			var chosen = new Dictionary<string, List<string>> { [StringTable.mie()] = new List<string> { "Algebra" } };
			Assert.True(Run(r => view.SaveAs(chosen, path, r)).Success());

			ContentPackage target = ContentPackage.OpenOrCreate(path);
			var chapter = new UserLibrary(target.DataDirectory());
			chapter.LoadFromSettings(target.DataDirectory(), target.ReadSettingsFile()[StringTable.mie()]);
			QuestionSet copied = Assert.Single(chapter.Items).FindCategory("Set1");
			Assert.StartsWith(target.DataDirectory(), copied.FolderPath());
			Assert.Equal("What is two plus two?", Assert.Single(copied.Questions()).Question);
			Assert.True(File.Exists(Path.Combine(copied.ContentPath(), "graph.png")));
		}

		/// <summary>MainMenu.Deploy: the writer over the three checklists of the open project
		/// (deploy and draft both encrypt; the draft uses the plain template).</summary>
		ContentPackage Deploy(bool richFormat)
		{
			ContentPackage package = NewProject("course");
			package.DeploySettings.ContentName = "Physics";
			package.DeploySettings.ContentVersion = "3";
			package.DeploySettings.AuthorID = "A7";
			package.DeploySettings.CompanyName = "School";
			package.DeploySettings.LicensedServer = "server1";
			package.DeploySettings.Syllabus = "WAEC";
			var objective = new UserLibrary(package.DataDirectory());
			AddNotebook(objective, "Algebra");
			var theory = new SystemLibrary(package.DataDirectory());
			var lectures = new Expressions.CourseModule(package.DataDirectory());
			lectures.AddTopic("Week 1").AddLecture("lesson", "notes", StringTable.mla());

			// Question texts go through the formula evaluator, which runs the installed setup script.
			PackageFixture.ReadShippedSetupScript();
			var writer = new QuizPackageWriter(package, true, false, richFormat);
			writer.Flattened(false);
			writer.WritePackage(objective, theory, lectures);
			return package;
		}

		[Fact]
		public void DeployWritesTheSectionsAndTheEncryptedInfoFileIntoTheWorkFolder()
		{
			ContentPackage package = Deploy(true);

			string workFolder = Path.Combine(package.DirectoryPath(), StringTable.WorkFolderName());
			string set = Path.Combine(workFolder, StringTable.ObjectiveSectionName(), "Algebra", "Set1" + QuizKeys.DefaultTitle);
			Assert.Contains(StringTable.RichTemplateVariant(), CryptoHelper.ReadEncryptedFile(set, package.ShortHash(), null));
			Assert.True(Directory.Exists(Path.Combine(workFolder, StringTable.ObjectiveSectionName(), "Algebra", StringTable.ResourcesFolderName(), "Set1")));
			Assert.False(Directory.Exists(Path.Combine(workFolder, StringTable.TheorySectionName())));

			string infoFile = Path.Combine(workFolder, QuizKeys.FallbackLabelText);
			Assert.DoesNotContain("Physics", File.ReadAllText(infoFile));
			var info = JsonConvert.DeserializeObject<Dictionary<string, string>>(CryptoHelper.ReadEncryptedFile(infoFile, package.ShortHash(), null));
			Assert.Equal("Physics", info["contentname"]);
			Assert.Equal("server1", info["licensedserver"]);
			Assert.Equal("1", info[StringTable.TotalQuestionsKey()]);
			Assert.Equal("1", info[StringTable.ObjectiveCountKey()]);
			Assert.Equal("0", info[StringTable.TheoryCountKey()]);
			Assert.Equal("school3a7", info[StringTable.IdentityKey()]);
			// The lecture section sums each topic's statistics under the info file's count keys.
			var group = JsonConvert.DeserializeObject<Dictionary<string, object>>(info[StringTable.LectureSectionKey()]);
			foreach (string key in new[] { StringTable.ItemCountKey(), StringTable.FileCountKey(), StringTable.AttachmentCountKey() })
			{
				Assert.Equal(info[key], group[key].ToString());
			}

			// The export folder holds a copy of the work folder as its one part, and the
			// manifest, encrypted with the empty key; the zip holds the export folder.
			string exportFolder = Path.Combine(package.DirectoryPath(), StringTable.ExportFolderName());
			string part = Path.Combine(exportFolder, StringTable.DataKey(), StringTable.PartPrefix() + "1");
			Assert.Equal(File.ReadAllBytes(infoFile), File.ReadAllBytes(Path.Combine(part, QuizKeys.FallbackLabelText)));
			Assert.True(File.Exists(Path.Combine(part, StringTable.ObjectiveSectionName(), "Algebra", "Set1" + QuizKeys.DefaultTitle)));
			var manifest = JsonConvert.DeserializeObject<Dictionary<string, string>>(CryptoHelper.ReadEncryptedFile(Path.Combine(exportFolder, StringTable.ManifestFileName()), StringTable.CachedText54(), null));
			Assert.Equal("Physics", manifest[StringTable.ContentNameKey()]);
			Assert.Equal("WAEC", manifest[StringTable.SyllabusKey()]);
			using (var zip = System.IO.Compression.ZipFile.OpenRead(exportFolder + StringTable.ZipExtension()))
			{
				Assert.Contains(zip.Entries, e => e.FullName.Replace('\\', '/').EndsWith(StringTable.ManifestFileName()));
			}
		}

		[Fact]
		public void DeployDraftWritesEachSetWithThePlainTemplateAndEncryptsIt()
		{
			ContentPackage package = Deploy(false);

			string set = Path.Combine(package.DirectoryPath(), StringTable.WorkFolderName(), StringTable.ObjectiveSectionName(), "Algebra", "Set1" + QuizKeys.DefaultTitle);
			string text = CryptoHelper.ReadEncryptedFile(set, package.ShortHash(), null);
			Assert.Contains(StringTable.PlainTemplateVariant(), text);
			Assert.DoesNotContain(StringTable.RichTemplateVariant(), text);
			Assert.DoesNotContain(StringTable.PlainTemplateVariant(), File.ReadAllText(set));
		}

		[Fact]
		public void AutoExportWritesTheItemFilesAndAReadableBackupOfTheProject()
		{
			ContentPackage package = NewProject("course");
			package.DeploySettings.ContentName = "Physics";
			EditorView view = Open(package);
			AddNotebook(view.GetTestChecklist(true), "Algebra");

			Assert.True(Run(view.ExportDocument).Success());

			string dir = package.ContentDirectory;
			string setFile = Path.Combine(dir, StringTable.tv_fileName(), QuizHelpers.NormalizeText("Algebra"), QuizHelpers.NormalizeText("Set1") + StringTable.BankFileExtension());
			Assert.Contains("What is two plus two?", File.ReadAllText(setFile));
			Assert.True(Directory.Exists(Path.Combine(dir, StringTable.AITableData_fileName())));

			ContentPackage backup = new ContentPackage(package.ContentSubDirectory);
			Dictionary<string, Dictionary<string, object>> sections = backup.ReadSettingsFile();
			Assert.Equal(new[] { StringTable.mie(), StringTable.mif(), StringTable.mig(), StringTable.HiddenFieldsKey(), StringTable.mlz() }.OrderBy(k => k), sections.Keys.OrderBy(k => k));
			Assert.Equal("Physics", backup.DeploySettings.ContentName);
		}

		internal static IEnumerable<System.Windows.Forms.Control> AllControls(System.Windows.Forms.Control parent)
		{
			foreach (System.Windows.Forms.Control child in parent.Controls)
			{
				yield return child;
				foreach (System.Windows.Forms.Control inner in AllControls(child)) yield return inner;
			}
		}

		/// <summary>Acts on the first modal dialog once it is open, as a user would, then closes it if
		/// it is still open.</summary>
		internal static System.Windows.Forms.Timer WhenDialogOpens(Action<ModalDialog> act)
		{
			return WhenFormOpens(f => f is ModalDialog, f =>
			{
				try
				{
					act((ModalDialog)f);
				}
				finally
				{
					if (f.Visible) f.Close();
				}
			});
		}

		/// <summary>Types the path into the file dialog once it is open and presses its accept button.</summary>
		internal static System.Windows.Forms.Timer WhenFileDialogOpens(string path)
		{
			return WhenFormOpens(f => f.GetType().DeclaringType == typeof(System.Windows.Forms.CommonDialog), dialog =>
			{
				AllControls(dialog).OfType<System.Windows.Forms.ComboBox>().First(c => c.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDown).Text = path;
				((System.Windows.Forms.Button)dialog.AcceptButton).PerformClick();
			});
		}

		/// <summary>Acts on the first open form that matches, once it is open.</summary>
		internal static System.Windows.Forms.Timer WhenFormOpens(Func<System.Windows.Forms.Form, bool> match, Action<System.Windows.Forms.Form> act)
		{
			var timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += (o, e) =>
			{
				System.Windows.Forms.Form dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(match);
				if (dialog == null) return;
				timer.Stop();
				act(dialog);
			};
			timer.Start();
			return timer;
		}

		[Fact]
		public void SubjectiveTabsTextExportWritesTheNotebooksQuestionTextsEncrypted()
		{
			PackageFixture.ReadShippedSetupScript();
			EditorView view = Open(NewProject("course"));
			AddNotebook(view.GetTestChecklist(false), "Essays");
			SplitPanel page = view.TestPage(false);
			page.EnsureControl();
			page.Refresh();
			QuestionTreePanel tree = page.GetSummary();
			string file = Path.Combine(root, "texts");

			// The notebook's menu, text export, and the name typed into the save dialog.
			using (WhenFileDialogOpens(file))
			{
				tree.ExportQuestionTexts((PathTreeNode)tree.questionTree.Nodes[0]);
			}

			string json = CryptoHelper.ReadEncryptedFile(file + StringTable.JsonExtension(), StringTable.CachedText54(), null);
			Assert.Contains("What is two plus two?", JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(json)["Set1"].Values.Single());
		}

		[Fact]
		public void ExamSettingsRefuseAnEmptyNameAndAreKeptInTheProject()
		{
			ContentPackage package = NewProject("course");
			ContentPackage active = AppEnvironment.ActiveProfile;
			bool refused = false;
			// Settings, exam settings: the dialog opens on the active project; Save is pressed with
			// the empty name, then with the content fields typed and an exam mode chosen.
			System.Windows.Forms.Timer timer = null;
			try
			{
				AppEnvironment.ActiveProfile = package;
				timer = WhenDialogOpens(dialog =>
				{
					var save = AllControls(dialog).OfType<NiceViews.RoundButton>().Single(b => b.Text == StringTable.SaveButtonText());
					save.PerformClick();
					refused = dialog.Visible;
					string[] typed = { "Chemistry", "v2", "c1", "School", "au", "3", "Autumn", "WAEC" };
					List<System.Windows.Forms.TextBox> boxes = AllControls(dialog).OfType<System.Windows.Forms.TextBox>().ToList();
					for (int i = 0; i < typed.Length; i++) boxes[i].Text = typed[i];
					AllControls(dialog).OfType<System.Windows.Forms.ComboBox>().Single().SelectedIndex = 1;
					save.PerformClick();
				});
				new ExamSettingsDialog().ShowExamSettings();
			}
			finally
			{
				AppEnvironment.ActiveProfile = active;
				timer?.Dispose();
			}
			Assert.True(refused);
			Save(Open(package));

			var reopened = new ContentPackage(package.ProjectFilePath);
			reopened.ReadSettingsFile();
			Content.DeployProjectSettings settings = reopened.DeploySettings;
			Assert.Equal(new[] { "Chemistry", "v2", "c1", "School", "au", "3", "Autumn", "WAEC" },
				new[] { settings.ContentName, settings.ContentVersion, settings.ContentID, settings.CompanyName, settings.AuthorID, settings.Revision, settings.SeasonName, settings.Syllabus });
			// The exam time picker gives back the stored time it was set to.
			Assert.Equal("0", settings.DefaultExamTime);
			Assert.Equal(ContentPackage.ManagedFileNames[1], settings.DefaultExamMode);
			Assert.True(settings.EnableShuffleOption);
		}

		[Fact]
		public void ClearingThePlannersTestDatesSetsTheTestCountToNought()
		{
			// Inspection, test planner: a test date added, then the dates cleared.
			new TestPlanner(new UserLibrary(root), root).Show();
			System.Windows.Forms.Form planner = System.Windows.Forms.Application.OpenForms.OfType<System.Windows.Forms.Form>().Single(f => f.Text == StringTable.PlannerTitle());
			List<System.Windows.Forms.Control> controls = AllControls(planner).ToList();
			using (WhenDialogOpens(dialog => AllControls(dialog).OfType<NiceViews.RoundButton>().Single(b => b.Text == StringTable.AddButtonText()).PerformClick()))
			{
				controls.OfType<NiceViews.RoundButton>().Single(b => b.Text == StringTable.AddButtonText()).PerformClick();
			}
			StatusIcon count = controls.OfType<StatusIcon>().Single(i => i.Text == "1");
			controls.OfType<NiceViews.RoundButton>().Single(b => b.Text == StringTable.ClearButtonText()).PerformClick();
			planner.Close();

			Assert.Equal("0", count.Text);
		}

		[Fact]
		public void ThePlannerRefusesAnEmptyNumberWithoutSaving()
		{
			// Inspection, test planner, on a plan with a course: the questions-per-test field
			// emptied, then Save.
			string planPath = Path.Combine(root, StringTable.PlanFileName());
			File.WriteAllText(planPath, new StudyPlan { Courses = { "Algebra" } }.ToJson());
			new TestPlanner(new UserLibrary(root), root).Show();
			using (System.Windows.Forms.Form planner = System.Windows.Forms.Application.OpenForms.OfType<System.Windows.Forms.Form>().Single(f => f.Text == StringTable.PlannerTitle()))
			{
				List<System.Windows.Forms.Control> controls = AllControls(planner).ToList();
				((Adapters.TextInput)controls.OfType<System.Windows.Forms.Label>().Single(l => l.Text == StringTable.QuestionsPerTestLabel()).Parent).GetTextBox().Text = "";
				controls.OfType<NiceViews.RoundButton>().Single(b => b.Text == StringTable.SaveText()).PerformClick();
			}

			Assert.False(File.Exists(Path.Combine(root, StringTable.ExportFileName())));
		}

		[Theory]
		[InlineData("en-US")]
		[InlineData("de-DE")]
		public void TheQuickViewsChecklistTakesADecimalMarkAsAWholeNumber(string culture)
		{
			EditorView view = Open(NewProject("course"));
			// The question page's quick view, as its host builds it, and its menu's checklist item.
			var quick = new QuickView(view.TestPage(true));
			var menu = (ActionMenu)typeof(QuickView).GetField("clist_mgr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(quick);
			using (WhenDialogOpens(dialog =>
			{
				AllControls(dialog).OfType<System.Windows.Forms.TextBox>().Last().Text = "2.5";
				AllControls(dialog).OfType<NiceViews.RoundButton>().Single(b => b.Text == StringTable.ApplyLabel()).PerformClick();
			}))
			{
				InCulture(culture, () => menu.Menu().Items.OfType<System.Windows.Forms.ToolStripMenuItem>().Single(i => i.Text == StringTable.ShowChecklist()).PerformClick());
			}

			Assert.Equal(2, view.GetTestChecklist(true).Checklist().Mark);
		}

		[Fact]
		public void TheCheckPanelsTotalFollowsItsChangedSettings()
		{
			ContentPackage package = NewProject("course");
			EditorView view = Open(package);
			QuizQuestion second = AddNotebook(view.GetTestChecklist(true), "Algebra").FindCategory("Set1").AddQuestion();
			second.Question = "What is three plus three?";
			second.Options = new List<string> { "6", "6", "7" };
			second.Answer = "1";
			Save(view);

			using (System.Windows.Forms.Form window = ShowWindow(package))
			{
				// The question page's check panel: two questions, the second with a repeated option.
				SplitPanel page = EditorView.Current().TestPage(true);
				ChecklistView.Show(page);
				PumpUntil(() => page.IsSectionVisible(StringTable.ChecklistSection()));
				ControlBase panel = page.FindSection(StringTable.ChecklistSection());
				var status = (System.Windows.Forms.Control)typeof(ChecklistView).GetField("statusLabel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
				PumpUntil(() => status.Text == string.Format(StringTable.IssueCountFormat(), 1));
				Assert.Equal(string.Format(StringTable.IssueCountFormat(), 1), status.Text);
				// Its settings, with the repeated-option check turned off and confirmed.
				var menu = (ActionMenu)typeof(ChecklistView).GetField("toolbar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
				using (WhenDialogOpens(dialog =>
				{
					AllControls(dialog).OfType<System.Windows.Forms.CheckBox>().Single(b => b.Text == StringTable.CheckRepeatedOptionsText()).Checked = false;
					AllControls(dialog).OfType<NiceViews.RoundButton>().Single(b => b.Text == StringTable.OkText()).PerformClick();
				}))
				{
					menu.Menu().Items.OfType<System.Windows.Forms.ToolStripMenuItem>().Single(i => i.Text == StringTable.ChecklistSettingsText()).PerformClick();
				}
				PumpUntil(() => status.Text == string.Format(StringTable.IssueCountFormat(), 0));

				Assert.Equal(string.Format(StringTable.IssueCountFormat(), 0), status.Text);
			}
		}

		[Theory]
		[InlineData("en-US")]
		[InlineData("de-DE")]
		public void TheTreesDailyLimitSettingTakesADecimalAsAWholeNumber(string culture)
		{
			EditorView view = Open(NewProject("course"));
			Notebook notebook = AddNotebook(view.GetTestChecklist(true), "Algebra");
			SplitPanel page = view.TestPage(true);
			page.EnsureControl();
			// The tree's menu, settings, daily limit: for the one notebook, 2.5 typed and confirmed.
			var menu = (ActionMenu)typeof(QuestionTreePanel).GetField("sortMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page.GetSummary());
			var settings = menu.Menu().Items.OfType<System.Windows.Forms.ToolStripMenuItem>().Single(i => i.Text == StringTable.SettingsMenuText());
			using (WhenDialogOpens(dialog =>
			{
				AllControls(dialog).OfType<System.Windows.Forms.TextBox>().Single().Text = "2.5";
				AllControls(dialog).OfType<NiceViews.RoundButton>().Single(b => b.Text == StringTable.ConfirmText()).PerformClick();
			}))
			{
				InCulture(culture, () => settings.DropDownItems.OfType<System.Windows.Forms.ToolStripMenuItem>().Single(i => i.Text == StringTable.DailyLimitSettingText()).PerformClick());
			}

			Assert.Equal(2, notebook.GetDailyLimit());
		}

		[Fact]
		public void AQuizTabBoxClickedAfterAFirstTabBoxTakesTheKeys()
		{
			ContentPackage package = NewProject("course");
			EditorView view = Open(package);
			AddNotebook(view.GetTestChecklist(true), "Algebra");
			AddNotebook(view.GetTestChecklist(false), "Essays").FindCategory("Set1").Questions()[0].Question = "Explain gravity.";
			Save(view);

			using (System.Windows.Forms.Form window = ShowWindow(package))
			{
				// A click selects the box it lands on: one in the first tab, then one in the quiz tab.
				Box(EditorView.Current().TestPage(true), "What is two plus two?").Select();
				EditorView.Current().SelectTab(1);
				System.Windows.Forms.RichTextBox quiz = Box(EditorView.Current().TestPage(false), "Explain gravity.");
				quiz.Select();

				Assert.True(quiz.Focused);
			}
		}

		[Fact]
		public void TheQuestionEditorShowsAnEditorForEachOption()
		{
			ContentPackage package = NewProject("course");
			EditorView view = Open(package);
			AddNotebook(view.GetTestChecklist(true), "Algebra").FindCategory("Set1").Questions()[0].Options.Add("6");
			Save(view);

			using (System.Windows.Forms.Form window = ShowWindow(package))
			{
				List<System.Windows.Forms.Control> rows = new[] { "3", "4", "5", "6" }.Select(o => Box(EditorView.Current().TestPage(true), o).Parent).ToList();

				// One under the other in the option list, each whole within it.
				Assert.Single(rows.Select(r => r.Left).Distinct());
				Assert.All(rows, r => Assert.True(r.Bottom <= r.Parent.Height));
			}
		}

		[Fact]
		public void APdfLectureFillsTheFileViewerAtItsFirstShowing()
		{
			ContentPackage package = NewProject("course");
			EditorView view = Open(package);
			string pdf = LectureFileTests.WritePdf(Path.Combine(root, "physics.pdf"), "Newton described universal gravitation");
			view.GetMaterialChecklist().AddTopic("Week 1").AddLecture("physics", "notes", StringTable.mlb()).LoadFile(pdf);
			Save(view);

			using (System.Windows.Forms.Form window = ShowWindow(package))
			{
				EditorView.Current().SelectTab(2);
				PdfiumViewer.PdfViewer viewer = AllControls(window).OfType<PdfiumViewer.PdfViewer>().Single();

				Assert.Contains("universal gravitation", viewer.Controls[0].Text);
				Assert.Equal(viewer.ClientSize, viewer.Controls[0].Size);
			}
		}

		[Fact]
		public void TheTutorChatOpenedAgainShowsTheLectureThenSelected()
		{
			ContentPackage package = NewProject("course");
			EditorView view = Open(package);
			AddNotebook(view.GetTestChecklist(true), "Algebra");
			CourseTopic topic = view.GetMaterialChecklist().AddTopic("Week 1");
			topic.AddLecture("first", "quiz", StringTable.mla()).InitTest("Algebra", "Set1");
			topic.AddLecture("second", "quiz", StringTable.mla()).InitTest("Algebra", "Set1");
			Save(view);

			using (System.Windows.Forms.Form window = ShowWindow(package))
			{
				EditorView.Current().SelectTab(2);
				QuestionPage page = EditorView.Current().MaterialPage();
				// The lecture page's chat button, pressed on the first lecture and then on the second.
				foreach (int index in new[] { 0, 1 })
				{
					page.GetNavigator().CurrentTopic().SelectedIndex = index;
					AllControls(window).OfType<NiceViews.RoundButton>().Single(b => b.Text == StringTable.opg()).PerformClick();
					PumpUntil(() => page.IsSectionVisible(StringTable.AiChatSectionKey()));
				}

				Assert.EndsWith(page.GetNavigator().CurrentTopic().Lectures[1].GetRelativePath(), page.FindSection(StringTable.AiChatSectionKey()).GetControl().Text);
			}
		}
	}

	/// <summary>
	/// The application settings and the timers they drive; AppSettings is process-wide, so these
	/// run in one collection with the other tests that change it.
	/// </summary>
	[Collection("AppSettings")]
	public class ApplicationSettingsTests : IDisposable
	{
		readonly string root = Path.Combine(Path.GetTempPath(), "ce-settings-" + Guid.NewGuid().ToString("N"));

		public ApplicationSettingsTests()
		{
			Directory.CreateDirectory(root);
		}

		public void Dispose()
		{
			try { Directory.Delete(root, true); } catch (IOException) { }
		}

		[Theory]
		[InlineData(5, 0)]
		[InlineData(0, 10)]
		public void AutosaveAndAutoExportRunOnlyWhenTheirIntervalIsSet(int saveMinutes, int exportMinutes)
		{
			int minimum = AppSettings.minimumLength, retry = AppSettings.retryLimit;
			var scheduler = new SyncScheduler();
			try
			{
				AppSettings.minimumLength = saveMinutes;
				AppSettings.retryLimit = exportMinutes;

				scheduler.ApplySchedule();

				Assert.Equal(saveMinutes > 0, scheduler.PollEnabled);
				Assert.Equal(exportMinutes > 0, scheduler.SyncEnabled);
				scheduler.StopAll();
				Assert.False(scheduler.PollEnabled || scheduler.SyncEnabled);
			}
			finally
			{
				scheduler.ReleaseTimers();
				AppSettings.minimumLength = minimum;
				AppSettings.retryLimit = retry;
			}
		}

		[Fact]
		public void ApplicationSettingsDialogWritesTheSettingsThatAreReadBack()
		{
			string file = AppSettings.settingsFile;
			string company = AppSettings.companyName, email = AppSettings.contactEmail, currency = AppSettings.currency, country = AppSettings.country;
			int retry = AppSettings.retryLimit, minimum = AppSettings.minimumLength, pages = AppSettings.pageLimit, precision = AppSettings.precision;
			// Settings, application settings: the fields typed and chosen, then Save.
			System.Windows.Forms.Timer timer = null;
			try
			{
				AppSettings.settingsFile = Path.Combine(root, "settings.json");
				timer = ProjectTests.WhenDialogOpens(dialog =>
				{
					List<System.Windows.Forms.Control> controls = ProjectTests.AllControls(dialog).ToList();
					List<System.Windows.Forms.TextBox> boxes = controls.OfType<System.Windows.Forms.TextBox>().ToList();
					boxes[0].Text = "Acme School";
					boxes[1].Text = "office@example.org";
					List<System.Windows.Forms.ComboBox> lists = controls.OfType<System.Windows.Forms.ComboBox>().ToList();
					lists[0].SelectedIndex = 4;
					lists[1].SelectedIndex = 2;
					lists[2].SelectedIndex = 7;
					lists[3].SelectedIndex = 0;
					controls.OfType<NiceViews.RoundButton>().Single(b => b.Text == StringTable.SaveButtonText()).PerformClick();
				});
				new ExportSettingsDialog().ShowExportSettings();

				AppSettings.companyName = "other";
				AppSettings.retryLimit = 1;
				AppSettings.pageLimit = 2;
				AppSettings.LoadSettings();

				Assert.Equal("Acme School", AppSettings.companyName);
				Assert.Equal("office@example.org", AppSettings.contactEmail);
				Assert.Equal(20, AppSettings.retryLimit);
				Assert.Equal(5, AppSettings.minimumLength);
				Assert.Equal(8, AppSettings.pageLimit);
				Assert.Equal(1, AppSettings.precision);
			}
			finally
			{
				timer?.Dispose();
				SyncScheduler.GetSharedInstance().StopAll();
				AppSettings.settingsFile = file;
				AppSettings.companyName = company; AppSettings.contactEmail = email; AppSettings.currency = currency; AppSettings.country = country;
				AppSettings.retryLimit = retry; AppSettings.minimumLength = minimum; AppSettings.pageLimit = pages; AppSettings.precision = precision;
			}
		}
	}
}
