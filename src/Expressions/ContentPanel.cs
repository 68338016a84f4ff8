/*
 * Hosts the navigation bar above a scrolling column of section editors for the selected lecture.
 * setupUI creates each editor once and adds its control to a top-down flow panel. The callback
 * registered in the constructor calls UpdateInfo on every editor, so each section refreshes
 * itself. ResizeLayout passes sizes down: the scroll area takes the height left below the button
 * strip, and each editor gets the width minus 40.
 */
using ContentEditor;
using Lib;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dialogs;
using Editor;
using Localization;

namespace Expressions
{
	internal class ContentPanel : ViewBase
	{
		private const string CONTAINER = "editor_container_load_material";
		//components
		private IMainView mainDisplay;
		private Control cont; //button container

		private NavigationBar loadContainer;

		private System.Windows.Forms.Panel mainCont;
		private System.Windows.Forms.FlowLayoutPanel editFlp; //inner panel

		//sub editors
		private List<ViewBase> editors = new List<ViewBase>();
		/// <summary>
		/// Editors that receive UpdateInfo on each callback; setupUI fills it with the same eight
		/// editors as the editors list.
		/// </summary>
		private List<IEditorSection> onChanges = new List<IEditorSection>();

		//sub editors - singletons
		private FilePanel fileEditor;
		private LectureTestPanel testEditor;
		private ImportExportPanel importEditor;

		public ContentPanel(IMainView mainView)
		{
			this.mainDisplay = mainView;
			this.setupUI();
			mainView.ShowActionPrompt(new Action(this.loadData), StringTable.EditorContainerKey());
		}

		private void setupUI()
		{
			cont = new Panel() { Width = 100, Height = 40};
			mainCont = new Panel() { Width = 50, Height = 20, AutoScroll=true};
			editFlp = new FlowLayoutPanel() { FlowDirection = FlowDirection.TopDown, AutoSize = true, AutoSizeMode= AutoSizeMode.GrowAndShrink };
			mainCont.Controls.Add(editFlp);

			//setup containers
			loadContainer = new NavigationBar(this.mainDisplay);
			cont.Controls.Add(loadContainer.ButtonPanel());

			//setup main container
			cont.Controls.Add(mainCont);
			// The scroll area starts directly below the button strip, and its height in
			// ResizeLayout is measured from this Top.
			mainCont.Top = loadContainer.ButtonPanel().Bottom;

			//create sub editors

			FileInfoPanel infoEditor = new FileInfoPanel(mainDisplay);
			editors.Add(infoEditor);

			fileEditor = new FilePanel(mainDisplay);
			testEditor = new LectureTestPanel(mainDisplay);
			importEditor = new ImportExportPanel(mainDisplay);

			editors.Add(fileEditor);
			editors.Add(testEditor);
			editors.Add(importEditor);

			LongTextPanel longTextEditor = new LongTextPanel(mainDisplay);
			editors.Add(longTextEditor);

			ShortTextPanel shortTextEditor = new ShortTextPanel(mainDisplay);
			editors.Add(shortTextEditor);

			ChatTextPanel chatEditor = new ChatTextPanel(mainDisplay);
			editors.Add(chatEditor);

			FlashcardPanel listEditor = new FlashcardPanel(mainDisplay);
			editors.Add(listEditor);

			// The order here sets the order in which loadData refreshes the editors.
			onChanges.Add(infoEditor);
			onChanges.Add(fileEditor);
			onChanges.Add(testEditor);
			onChanges.Add(importEditor);
			onChanges.Add(longTextEditor);
			onChanges.Add(shortTextEditor);
			onChanges.Add(chatEditor);
			onChanges.Add(listEditor);

			//render sub editors
			foreach (ViewBase edr in editors)
			{
				editFlp.Controls.Add(edr.GetControl());
			}			
		}

		public Control GetControl()
		{
			return cont;
		}

		public void ResizeLayout(int w, int h)
		{
			cont.Width = w;
			cont.Height = h;
			loadContainer.ResizeWidth(w, h);
			mainCont.Width = w;
			// Height left under the strip: with h = 600 and the 64-pixel strip starting at the
			// top, the scroll area is 536 high.
			mainCont.Height = h - mainCont.Top;
			
			int newW = w - 40;

			foreach(ViewBase edr in editors)
			{
				edr.ResizeLayout(newW, h);
			}
		}

		private void loadData()
		{
			LectureItem cur = mainDisplay.GetNavigator().GetSelectedLecture();

			// Each editor looks up the selection itself, so nothing is passed to UpdateInfo.
			foreach (IEditorSection edr in onChanges)
			{
				edr.UpdateInfo();
			}
		}
	}
}
