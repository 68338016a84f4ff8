/*
 * Builds a modal editor window with a button bar on top, a scrolling column of sketch items on the
 * left and a WebView2 preview on the right. itemTexts holds one encoded string per sketch item, in
 * the same order as the panel's items, and every add or remove changes both lists together. When
 * an item changes, its drawing is encoded off the UI thread into that item's slot, and the preview
 * script is run again with all non-blank texts. Insert hands the non-empty texts to
 * ColorsSubmitted and closes the form.
 */
using System.Collections.Generic;
using System.Drawing;
using System;
using System.Web;
using System.Windows.Forms;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;

namespace Dialogs
{
	internal class EditorForm
	{
		#region fields

		private Form form;
		private App.Search.ButtonBar buttonBar;
		private SplitContainer splitContainer;
		private ColorSwatchPanel swatchPanel;
		private WebView2 webView;
		private Adapters.ButtonItem themeButton;

		private IImageEncoder encoder;
		/// <summary>
		/// Index-aligned with swatchPanel.Items(); handleOnLoad fills one entry per item, and the
		/// add and remove handlers change both lists together.
		/// </summary>
		private List<string> itemTexts = new List<string>();

		private string htmlCode = Localization.StringTable.CachedText54(); //htmlCode
		private Dictionary<string, string> virtualPathMapping = new Dictionary<string, string>(); // web virtualPath and localPathMapping

		private int itemMargin = 20;

		public Action<List<string>> ColorsSubmitted;
		#endregion

		#region properties

		public Form Form() { return form; }
		#endregion

		#region handl

		public EditorForm(
			IImageEncoder tageditor
			, string htmlCode
			, Dictionary<string, string> virtualPathAndLocalPathMapping
			)
		{
			this.encoder = tageditor;
			this.htmlCode = htmlCode;
			this.virtualPathMapping = virtualPathAndLocalPathMapping;
			handleOnLoad();
		}

		private void handleOnLoad()
		{
			// The minimum size is four fifths of the screen width by three fifths of its height;
			// for example, a 1920-pixel width gives 1920 * 4 / 5 = 1536.
			form = new Form()
			{
				StartPosition = FormStartPosition.CenterScreen,
				Width = 1100,
				Height = 700,
				WindowState = FormWindowState.Maximized,
				MinimumSize = new Size(Editor.LayoutMetrics.GetScreenWidth() * 4 / 5, 3 * Editor.LayoutMetrics.GetScreenHeight() / 5),
			};
			// Must run before splitContainer is positioned, because it creates buttonBar, whose
			// bottom edge becomes the split container's top.
			drawPreImage();
			splitContainer = new SplitContainer()
			{
				Width = 1000,
				SplitterDistance = 600,
			};

			splitContainer.Panel1.AutoScroll = true;

			swatchPanel = new ColorSwatchPanel()
			{
				Left = itemMargin,
				Top = itemMargin,
			};
			splitContainer.Panel1.Controls.Add(swatchPanel);
			splitContainer.Top = buttonBar.GetControl().Bottom;
			// The view is added to Panel2 only in onWebViewReady, and only after it reports
			// success.
			webView = Editor.ControlFactory.CreateWebView2(
				this.onWebViewReady
			);
			// The panel already made one item in its constructor, so three more give four items,
			// and the loop below adds four texts.
			swatchPanel.CreateItems(3);
			form.Controls.Add(splitContainer); form.Resize += this.form_Resize;
			splitContainer.Panel1.Resize += this.panel1_Resize;

			//add text for each item
			for (int i = 0; i < swatchPanel.ItemCount(); i++)
			{
				itemTexts.Add(Localization.StringTable.CachedText54());
			}

			// Subscribed after the texts exist, so changes reported from here on find a matching
			// text slot.
			swatchPanel.ItemResized(this.item_Resized);
		}

		private void updateSizeOfItems()
		{
			// Example: a 600-pixel Panel1 gives 600 - 40 - 4 = 556, and SetItemWidth then
			// subtracts its spacing on both sides to leave 552.
			swatchPanel.SetItemWidth(splitContainer.Panel1.Width - itemMargin * 2 - 4);
		}

		private static System.Drawing.Color lightBackColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.CachedText352());
		private static System.Drawing.Color darkBackColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.DarkBackColorHtml());

		//---------------------------------
		#region design sequence image
		//رسم الواجهة للفصل
		private void drawPreImage()
		{
			//mangement actions
			buttonBar = new App.Search.ButtonBar(Editor.ThemeColors.TertiaryBackColor, 36, 8);
			// Each button is docked to the bar and wired to its click handler; Add, Undo, Clear
			// and Remove dock left, Theme is centered and Insert docks right.
			Adapters.ButtonItem strip_play = Editor.ControlFactory.CreateListItem(
				Localization.StringTable.AddCaption(),
				ContentEditor.Properties.Resources.plus,
				Lib.ItemAlignment.Left,
				Localization.StringTable.CachedText54(),
				26);

			buttonBar.AddDock(strip_play);
			form.Controls.Add(buttonBar.GetControl());
			strip_play.OnClick += new EventHandler(this.addButton_Click);

			themeButton = Editor.ControlFactory.CreateSimpleListItem(
				Localization.StringTable.ThemeCaption(),
				Lib.ItemAlignment.Center,
				Localization.StringTable.ThemeTooltip(),
				26);

			buttonBar.AddDock(themeButton);
			themeButton.ToggleOnText(Localization.StringTable.CachedText54());
			themeButton.ToggleOffText(Localization.StringTable.CachedText54());
			themeButton.IsToggleButton(true);
			themeButton.ToggleOffColor(lightBackColor);
			themeButton.ToggleOnColor(darkBackColor);
			themeButton.HighlightColor(Editor.ThemeColors.AccentBackColor);
			themeButton.OnClick += this.themeButton_Click;

			Adapters.ButtonItem strip_marksWrong = Editor.ControlFactory.CreateListItem(
				Localization.StringTable.UndoCaption(),
				ContentEditor.Properties.Resources.undo,
				Lib.ItemAlignment.Left,
				Localization.StringTable.CachedText54(),
				26);

			buttonBar.AddDock(strip_marksWrong);
			strip_marksWrong.OnClick += new EventHandler(this.undoButton_Click);
			Adapters.ButtonItem strip_hot = Editor.ControlFactory.CreateListItem(
				Localization.StringTable.ClearCaption(),
				ContentEditor.Properties.Resources.clear,
				Lib.ItemAlignment.Left,
				Localization.StringTable.CachedText54(),
				26);

			buttonBar.AddDock(strip_hot);
			strip_hot.OnClick += new EventHandler(this.clearButton_Click);
			Adapters.ButtonItem strip_remove = Editor.ControlFactory.CreateListItem(
				Localization.StringTable.RemoveCaption(),
				ContentEditor.Properties.Resources.@remove,
				Lib.ItemAlignment.Left,
				Localization.StringTable.CachedText54(),
				26);

			buttonBar.AddDock(strip_remove);
			strip_remove.OnClick += new EventHandler(this.removeButton_Click);
			Adapters.ButtonItem strip_apply = Editor.ControlFactory.CreateListItem(
				Localization.StringTable.InsertCaption(),
				ContentEditor.Properties.Resources.insert,
				Lib.ItemAlignment.Right,
				Localization.StringTable.CachedText54(),
				26);

			buttonBar.AddDock(strip_apply);
			strip_apply.OnClick += new EventHandler(this.insertButton_Click);
		}

		#endregion

		#endregion

		#region events

		private void submitTexts()
		{
			// Null and empty entries are dropped; if none remain, the event is not raised, but the
			// form still closes.
			var texts = itemTexts.Where(i => !string.IsNullOrEmpty(i)).ToList();
			if (texts.Count > 0) ColorsSubmitted?.Invoke(texts);
			form.Close();
		}
		#endregion

		/// <summary>
		/// عند تغيير وضع الواجهة
		/// </summary>
		/// <param name="isLightMode"></param>
		private void applyTheme(bool isLightMode)
		{
			// The same flag picks the panel background and the swatch theme; the preview script
			// receives the swatch background and a foreground derived from the panel background.
			var backcolor = isLightMode ? lightBackColor : darkBackColor;

			splitContainer.Panel1.BackColor = backcolor;
			swatchPanel.SetTheme(themeButton.IsToggled());

			var backcolorString = System.Drawing.ColorTranslator.ToHtml(this.swatchPanel.ItemBackColor());
			var forecolorString = System.Drawing.ColorTranslator.ToHtml(CustomGraphics.ForeColorFromBackColor(backcolor));

			// The two colors are spliced between fixed script fragments and run in the preview
			// page without waiting for a result.
			var jsCode = Localization.StringTable.ThemeScriptStart() + backcolorString + Localization.StringTable.ThemeScriptMiddle() + forecolorString + Localization.StringTable.ScriptEnd();
			webView.ExecuteScriptAsync(jsCode);
		}

		//-----------------------------
		private void updateLayout()
		{
			var width = form.ClientRectangle.Width;
			var height = form.ClientRectangle.Height;
			buttonBar.GetControl().Width = width;
			splitContainer.Width = width;
			// The split container fills everything below the button bar, since its Top was set to
			// the bar's bottom.
			splitContainer.Height = height - splitContainer.Top;
		}

		//-----------------------------
		//show dialog
		public void ShowEditor()
		{
			updateLayout();
			form.ShowDialog();
		}
		#region المؤقت لفصول الصورة
		/// <summary>
		/// pendingAction holds at most one queued recalculation, and isBusy marks an encode in
		/// progress.
		/// </summary>
		Action pendingAction;
		bool isBusy = false;
		/// <summary>
		/// حساب المقطع من جديد
		/// </summary>
		/// <param name="item"></param>
		/// <param name="i"></param>
		private async void recalculateItem(SketchCanvas item, int i)
		{
			// While an encode runs, a new request replaces any earlier queued one, so only the
			// latest item and index are retried; the queued delegate clears itself before calling
			// back in.
			if (isBusy) { pendingAction = delegate
				{
					pendingAction = null;
					recalculateItem(item, i);
				};
				return;
			}
			isBusy = true;
			// Encoding runs off the UI thread; after the await the code continues on the UI
			// thread, so the text, preview and flags are updated there.
			var content = await Task.Run<string>(delegate
			{
				//إسقاط من الرسم إلى صورة
				//drawing to image
				if (item.HasDrawableStroke()) {
					// Only items with a drawable stroke are rasterized and encoded; the others get
					// the fixed default text.
					var bitmap = item.ExportBitmap(System.Drawing.Color.Black, System.Drawing.Color.White, item.StrokeWidth, 2);

					//setup the image to be written
					return encoder.Encode(bitmap);
				} else return Localization.StringTable.CachedText54();
			});
			// Items removed since the request shift the index, so it is looked up again; a removed
			// item is not written.
			i = swatchPanel.Items().IndexOf(item);
			//write
			if (i >= 0) itemTexts[i] = content;

			updatePreview();
			// The flag is cleared before the queued call runs, so that call is not itself queued
			// again.
			isBusy = false;
			//run the waiting recalculation
			if (pendingAction != null) pendingAction?.Invoke();
		}

		private void updatePreview()
		{
			// Whitespace-only texts are left out, and the rest are serialized as a JSON array and
			// URL-encoded before being placed in the script.
			var json = System.Net.WebUtility.UrlEncode(JsonConvert.SerializeObject(itemTexts.Where(i => !string.IsNullOrWhiteSpace(i)).ToList()));
			var jsCode = Localization.StringTable.TextsScriptStart() + json + Localization.StringTable.ScriptEnd();
			webView.ExecuteScriptAsync(jsCode);
		}
		#endregion
		//--------------------------------
		//عند تشغيل الواجهة
		private void onWebViewReady(WebView2 webview, bool success)
		{
			// On failure the view is never added to the form, so the preview area stays empty.
			if (!success)
				return;
			// Each virtual host name is mapped to its local folder before navigation, so
			// references in the HTML to those hosts resolve to local files.
			foreach (var item in virtualPathMapping.Keys)
				webView.CoreWebView2.SetVirtualHostNameToFolderMapping(
					item, virtualPathMapping[item],
					Microsoft.Web.WebView2.Core.CoreWebView2HostResourceAccessKind.Allow);
			webView.CoreWebView2.NavigateToString(htmlCode);
			splitContainer.Panel2.Controls.Add(webView);
			webView.Dock = DockStyle.Fill;
		}
		private void form_Resize(object sender, EventArgs e)
		{
			updateLayout();
		}

		//--------------------
		//تغيير الجميع عند حساب مقاطع
		private void panel1_Resize(object sender, EventArgs e)
		{
			this.updateSizeOfItems();
		}

		//---------------------------------
		private void item_Resized(SketchCanvas item, int index)
		{
			this.recalculateItem(item, index);
		}

		//-----------------------------
		private void addButton_Click(object sender, EventArgs e)
		{
			//add
			swatchPanel.AddItem(); itemTexts.Add(Localization.StringTable.CachedText54());
		}

		//color actions

		//-----------------------------
		private void themeButton_Click(object sender, EventArgs e)
		{
			this.applyTheme(themeButton.IsToggled());
		}

		//-----------------------------
		//تراجع عن العلامات الخاطئة
		private void undoButton_Click(object sender, EventArgs e)
		{
			swatchPanel.UndoSelected();
		}
		private void clearButton_Click(object sender, EventArgs e)
		{
			swatchPanel.ClearSelected();
		}

		//-----------------------------
		//حذف العنصر
		private void removeButton_Click(object sender, EventArgs e)
		{
			// RemoveSelected returns the removed item's index, or -1 when nothing was removed, so
			// the matching text is deleted only on success.
			var index = swatchPanel.RemoveSelected();
			if (index >= 0)
			{
				//delete it in data
				itemTexts.RemoveAt(index);
				updatePreview();
			}
		}

		//-----------------------------
		private void insertButton_Click(object sender, EventArgs e)
		{
			this.submitTexts();
		}
	}
}
