/*
 * Builds a horizontal strip holding a menu button and Previous/Next buttons for stepping through
 * the lectures of the current topic. The menu button opens a drop-down to download, load or delete
 * the selected lecture's material. Each action reads the selected lecture from the main view's
 * navigator, changes that lecture or the topic's selected index, and then asks the main view to
 * refresh. A Previous or Next click first runs any outside handlers registered through the
 * Add*Handler methods, then the built-in move. Loading and downloading run on a background task
 * and show a progress item in the status panel until they finish.
 */
using ContentEditor;
using ContentEditor.Properties;
using Lib;
using NiceViews;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using App.Search;
using Adapters;
using Dialogs;
using Expressions;
using Localization;

namespace Editor
{
	class NavigationBar
	{
		private const string CONTAINER = "button_container_load_material";

		//components
		private Control cont; //button container
		private RoundButton loadCtrl;
		private RoundButton prevCtrl;
		private RoundButton nextCtrl;

		//events
		private Action prevEvent;
		/// <summary>
		/// Multicast delegates built up by the add and remove methods below; each is null while no
		/// handler is registered.
		/// </summary>
		private Action nextEvent;

		//components
		private IMainView mainDisplay;
		private ActionMenu _ContextMenuBar;
		public RoundButton MenuButton { get { return loadCtrl; } }

		/// <summary>
		/// Lock-free add: takes a snapshot of the delegate, combines the new handler into it, and
		/// stores the result only if the field still holds that snapshot. If another thread changed
		/// the field in between, the loop retries, so two concurrent adds cannot overwrite each
		/// other.
		/// </summary>
		public void AddPreviousHandler(Action value)
		{
			Action snapshot;
			Action newSnapshot;
			do
			{
				snapshot = prevEvent;
				newSnapshot = (Action)Delegate.Combine(snapshot, value);
			}
			while (snapshot != System.Threading.Interlocked.CompareExchange(ref prevEvent, newSnapshot, snapshot));
		}

		/// <summary>
		/// Same compare-and-swap loop as the add. Removing a handler that was never added leaves
		/// the list unchanged, and removing the last one sets the field back to null.
		/// </summary>
		public void RemovePreviousHandler(Action value)
		{
			Action snapshot;
			Action newSnapshot;
			do
			{
				snapshot = prevEvent;
				newSnapshot = (Action)Delegate.Remove(snapshot, value);
			}
			while (snapshot != System.Threading.Interlocked.CompareExchange(ref prevEvent, newSnapshot, snapshot));
		}

		/// <summary>
		/// Same compare-and-swap pattern as AddPreviousHandler, applied to nextEvent.
		/// </summary>
		public void AddNextHandler(Action value)
		{
			Action snapshot;
			Action newSnapshot;
			do
			{
				snapshot = nextEvent;
				newSnapshot = (Action)Delegate.Combine(snapshot, value);
			}
			while (snapshot != System.Threading.Interlocked.CompareExchange(ref nextEvent, newSnapshot, snapshot));
		}

		/// <summary>
		/// Same compare-and-swap pattern as RemovePreviousHandler, applied to nextEvent.
		/// </summary>
		public void RemoveNextHandler(Action value)
		{
			Action snapshot;
			Action newSnapshot;
			do
			{
				snapshot = nextEvent;
				newSnapshot = (Action)Delegate.Remove(snapshot, value);
			}
			while (snapshot != System.Threading.Interlocked.CompareExchange(ref nextEvent, newSnapshot, snapshot));
		}

		/// <summary>
		/// Margin around the buttons, also counted twice in the container height.
		/// </summary>
		private int padding = 16;
		public NavigationBar(IMainView mainView)
		{
			this.mainDisplay = mainView;

			// The controls must exist before onSelect is handed to the main view, because onSelect
			// enables or disables prevCtrl and nextCtrl.
			setupUI();

			mainView.ShowActionPrompt(new Action(onSelect), StringTable.MaterialInfoKey());
		}

		private void setupUI()
		{
			int p = this.padding;

			loadCtrl = ControlFactory.CreateAnchoredArrowButton(0, 0);

			int s = 120;
			int h = 32;
			// Strip height is the button height plus padding above and below: 32 + 16 * 2 = 64.
			cont = new Panel() { Width = 100, Height = h + (p * 2) };

			loadCtrl.Left = p;
			loadCtrl.Top = p;

			prevCtrl = ControlFactory.CreateRoundButton(StringTable.CachedText360(), s, h, p, p, ThemeColors.ActiveColor, Resources.arrow_left);
			prevCtrl.TextAlign = ContentAlignment.MiddleLeft;
			prevCtrl.AnchorTextToImage = true;
			prevCtrl.ImageAlign = ContentAlignment.MiddleLeft;

			nextCtrl = ControlFactory.CreateRoundButton(StringTable.CachedText361(), s, h, p, p, ThemeColors.SelectionColor, Resources.arrow_right1);
			nextCtrl.TextAlign = ContentAlignment.MiddleCenter;
			nextCtrl.AnchorTextToImage = false;
			nextCtrl.ImageAlign = ContentAlignment.MiddleRight;

			// These handlers are attached before onPrevMove and onNextMove below, so outside
			// subscribers run before the selection moves.
			prevCtrl.Click += onPrevClick;
			nextCtrl.Click += onNextClick;

			cont.Controls.Add(loadCtrl);
			cont.Controls.Add(prevCtrl);
			cont.Controls.Add(nextCtrl);

			ResizeHandler.StackHorizontally(cont, true);

			prevCtrl.Click += onPrevMove;
			nextCtrl.Click += onNextMove;

			// Each menu item calls one private method: download, load or replace, and delete.
			_ContextMenuBar = new ActionMenu();
			_ContextMenuBar.AddItem(StringTable.Download(), Resources.download, saveMaterial, Keys.None);
			_ContextMenuBar.AddItem(StringTable.LoadFile(), Resources.file, loadMaterial, Keys.None);
			_ContextMenuBar.AddSeparator();
			_ContextMenuBar.AddItem(StringTable.Delete(), Resources.delete, removeMaterial, Keys.None);

			loadCtrl.Click += OnLoadClick;
		}

		private void onPrevClick(object sender, EventArgs e)
		{
			// The null-conditional makes a click with no subscribers do nothing.
			prevEvent?.Invoke();
		}

		private void onNextClick(object sender, EventArgs e)
		{
			nextEvent?.Invoke();
		}

		private void onPrevMove(object sender, EventArgs e)
		{
			MoveToPrevious();
		}

		private void onNextMove(object sender, EventArgs e)
		{
			MoveToNext();
		}

		private void saveMaterial()
		{
			this.download();
		}

		/// <summary>
		/// Does nothing when no lecture is selected. A lecture that is already a file has its file
		/// replaced; any other lecture gets a test type chosen through addMaterial.
		/// </summary>
		private void loadMaterial()
		{
			LectureItem cur = mainDisplay.GetNavigator().GetSelectedLecture();
			if(cur == null)
				return;
			if(cur.IsFile())
			{
				this.updateMaterial();
			}else
			{
				this.addMaterial();
			}
		}

		private void removeMaterial()
		{
			LectureItem cur = mainDisplay.GetNavigator().GetSelectedLecture();
			mainDisplay.ApplyFilterState(cur, true);
		}

		private void addMaterial()
		{
			//where are we loading files to?
			LectureItem lecture = mainDisplay.GetNavigator().GetSelectedLecture();
			// Repeats the routing check from loadMaterial, so a direct call on a file lecture
			// shows a message instead of opening the dialog.
			if (lecture.IsFile())
			{
				ControlFactory.ShowMessageDialog(StringTable.LibraryNoItem(), StringTable.LoadFileLocation(), StringTable.CachedText54(), null, null);
				return;
			}

			string loc = StringTable.LoadFileLocation();
			string lt = StringTable.FileType();
			// The folder is chosen by whether the lecture's current test is objective.
			ContentFolder questionSet = mainDisplay.GetPanel(lecture.GetTest().IsObjective);

			// The fallback to Items[0] below needs at least one item, so an empty folder stops
			// here with a message.
			if (questionSet.ItemCount() == 0)
			{
				ControlFactory.ShowMessageDialog(StringTable.NoPropertiesAvailable(), lt + StringTable.CachedText71() + loc, StringTable.CachedText54(), null, null);
				return;
			}

			CourseTopic section = lecture.GetSection();
			ModalDialog dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
			// Preselects the notebook named after the lecture's section and falls back to the
			// first notebook when no name matches.
			Notebook material = questionSet.FindItem(section.Name);

			if(material== null)
			{
				material = questionSet.Items[0];
			}

			ComboField chapterBox = dialog.AddComboField(StringTable.ContentTypeLabel(), questionSet.GetItemNames(), 1f, material.GetName(), false, StringTable.CachedText54(), null);
			ComboField sectionBox = dialog.AddComboField(StringTable.ModeLabel(), material.GetCategoryNames(), 1f, StringTable.CachedText54(), false, StringTable.CachedText54(), null);

			// Changing the first combo rebuilds the second combo's list from the categories of the
			// newly chosen notebook.
			chapterBox.GetComboBox().SelectedIndexChanged += (sender, args) =>
			{
				var typename = chapterBox.GetComboBox().Text;
				var mat = questionSet.FindItem(typename);
				sectionBox.GetComboBox().Items.Clear();
				sectionBox.GetComboBox().Items.AddRange(mat.GetCategoryNames().ToArray());
			};

			dialog.SetTitle(lt + StringTable.CachedText71() + loc);
			dialog.SetCancelText(StringTable.CachedText207());
			dialog.AddButton(lt, null, (sender, args) =>
			{
				if (!dialog.ValidateInputs())
				{
					return;
				}

				string ftype = chapterBox.GetValue();
				string fmode = sectionBox.GetValue();

				// When either value is empty the handler returns and the dialog stays open.
				if (ftype.Length==0 || fmode.Length==0)
				{
					return;
				}

				// InitTest replaces the test attributes, so the old object is kept to copy marks,
				// duration, mode and the chat bot setting across. IsObjective is taken from the
				// folder's lock state instead of the old value.
				Content.LectureTestAttribute oldAttrs = lecture.GetTest();
				lecture.InitTest(ftype, fmode);
				lecture.GetTest().IsObjective = questionSet.IsLocked();
				lecture.GetTest().ObtainableMark = oldAttrs.ObtainableMark;
				lecture.GetTest().PassMark = oldAttrs.PassMark;
				lecture.GetTest().Duration = oldAttrs.Duration;
				lecture.GetTest().Mode = oldAttrs.Mode;
				lecture.GetTest().EnableChatBot = oldAttrs.EnableChatBot;
				this.mainDisplay.RefreshView();
				dialog.CloseDialog();
			}, StringTable.CachedText54(), StringTable.CachedText54());
			dialog.ShowDialog();
		}

		private void updateMaterial()
		{
			//where are we loading files to?
			LectureItem lecture = mainDisplay.GetNavigator().GetSelectedLecture();
			// Only lectures with a local file can have that file replaced.
			if (!lecture.HasLocalFile())
			{
				ControlFactory.ShowMessageDialog(StringTable.OnlyLectureFileMaterialsUpdate(), StringTable.LoadMaterial(), StringTable.CachedText54(), null, null);
				return;
			}

			string path = lecture.GetFilePath();
			// The picker's filter is built from the current file's extension, so a lecture stored
			// as ".pdf" offers ".pdf" files.
			string extensions = Path.GetExtension(path);

			System.Windows.Forms.OpenFileDialog fd = new System.Windows.Forms.OpenFileDialog();
			fd.Filter = StringTable.FileFilter() + extensions + StringTable.AnyFileFilter() + extensions;

			string errorTitle = StringTable.LoadMaterial();

			if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				string selectedPath = fd.FileName;
				// Choosing the file already in use ends here without clearing the selection or
				// starting a task.
				if (selectedPath.Equals(path))
				{
					return;
				}

				mainDisplay.ClearSelection();

				string progressItem = StatusPanel.GetInstance().AddItem(StringTable.LoadingMaterials(),
					Resources.file, ItemAlignment.Center, null);

				// The first lambda runs in the background. It turns any exception from ReplaceFile
				// into a failed result, so the completion lambda still runs, removes the progress
				// item and refreshes on both outcomes.
				TaskRunner.Run<App.Search.OperationResult>(
					() =>
					{
						try
						{
							lecture.ReplaceFile(selectedPath);
							return new App.Search.OperationResult(true, StringTable.Success(), null);
						}
						catch (Exception exc)
						{
							return new App.Search.OperationResult(false, StringTable.LoadMaterialError() + exc.Message, null);
						}
					},
					r =>
					{
						StatusPanel.GetInstance().RemoveItem(progressItem);
						mainDisplay.RefreshView();

						if (!r.Success())
						{
							ControlFactory.ShowMessageDialog(r.Message(), errorTitle, StringTable.CachedText54(), null, null);
							return;
						}

						// errorTitle also serves as the title of the success notification.
						NotificationHelper.ShowNotification(errorTitle, r.Message(), null);
					});
			}
		}	

		private void download()
		{
			LectureItem keyValue = mainDisplay.GetNavigator().GetSelectedLecture();
			// Downloading needs a selected lecture that has a local file.
			if (keyValue == null || !keyValue.HasLocalFile())
			{
				ControlFactory.ShowMessageDialog(StringTable.OnlyLectureFileDownload(), StringTable.AddDownloadMaterial(), StringTable.CachedText54(), null, null);
				return;
			}

			string sourcePath = keyValue.GetFilePath();

			string name = keyValue.GetName();

			SaveFileDialog saveDialog = new SaveFileDialog();
			// Characters matched by the invalid-filename pattern are replaced, so the suggested
			// name can be used as a file name.
			saveDialog.FileName = Regex.Replace(name, StringTable.InvalidFileChars(), StringTable.CachedText348());
			if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				string progressItem = StatusPanel.GetInstance().AddItem(StringTable.DownloadingMaterial(),
					Resources.download, ItemAlignment.Center, null);

				TaskRunner.Run(
				() =>
				{
					// The source extension is appended to the chosen name: "Week1" saved from
					// "a.pdf" becomes "Week1.pdf". An existing file with that name is overwritten.
					string nfname = saveDialog.FileName + Path.GetExtension(sourcePath);
					FileInfo f = new FileInfo(sourcePath);
					f.CopyTo(nfname, true);
				},
				() =>
				{
					StatusPanel.GetInstance().RemoveItem(progressItem);
					NotificationHelper.ShowNotification(StringTable.Download(), StringTable.MaterialDownloadSuccess(), null);
				});
			}
		}

		//Dependency Methods
		public Control ButtonPanel()
		{
			return cont;
		}

		/// <summary>
		/// Only the width is applied; h is not used.
		/// </summary>
		public void ResizeWidth(int w, int h)
		{
			cont.Width = w;
		}

		/// <summary>
		/// Does nothing when no lecture is selected or the selection is already the first.
		/// Otherwise it lowers the topic's selected index by one, for example from 3 to 2, and
		/// refreshes.
		/// </summary>
		public void MoveToPrevious()
		{
			CourseTopic module = mainDisplay.GetNavigator().CurrentTopic();
			LectureItem cur = mainDisplay.GetNavigator().GetSelectedLecture();
			if (cur == null || cur.IsFirst())
				return;

			module.SelectedIndex = module.SelectedIndex - 1;

			this.mainDisplay.RefreshView();
		}

		/// <summary>
		/// Mirror of MoveToPrevious: it stops at the last lecture and otherwise raises the index by
		/// one.
		/// </summary>
		public void MoveToNext()
		{
			CourseTopic module = mainDisplay.GetNavigator().CurrentTopic();
			LectureItem cur = mainDisplay.GetNavigator().GetSelectedLecture();
			if (cur == null)
				return;

			if (cur.IsLast())
				return;

			module.SelectedIndex = module.SelectedIndex + 1;

			this.mainDisplay.RefreshView();
		}

		/// <summary>
		/// kv must not be null. When a topic holds a single lecture, both buttons end up disabled.
		/// </summary>
		public void UpdateButtonStates(LectureItem kv)
		{
			this.prevCtrl.Enabled = !kv.IsFirst();
			this.nextCtrl.Enabled = !kv.IsLast();
		}

		/// <summary>
		/// Callback registered in the constructor. It skips the update when nothing is selected.
		/// </summary>
		private void onSelect()
		{
			LectureItem kv = mainDisplay.GetNavigator().GetSelectedLecture();
			if(kv == null)
			{
				return;
			}
			UpdateButtonStates(kv);
		}

		private void OnLoadClick(object sender, EventArgs e)
		{
			_ContextMenuBar.ShowBelow(loadCtrl, true);
		}
	}
}
