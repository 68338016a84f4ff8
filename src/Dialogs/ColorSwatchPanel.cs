/*
 * Holds a top-to-bottom, auto-sizing stack of SketchCanvas items and keeps the items list and the
 * panel's Controls collection in the same order, so one index addresses both. The constructor
 * applies the light theme and adds a first item. Each later item copies the first item's width and
 * the current theme colors. Pointer input on an item makes it the selected one, which the undo,
 * clear and remove operations act on. Any change to an item is passed on, with its index, to
 * handlers registered through ItemResized.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Dialogs
{
	internal class ColorSwatchPanel : FlowLayoutPanel
	{
		#region styles

		//colors of items row
		private static Color
			accentColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.AccentColorHtml()),
			whiteColor = Color.White,
			lightBackColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.CachedText352()),
			lightBorderColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.BorderColorHtml()),
			darkBorderColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.BorderColorHtml());
		#endregion

		#region fields
		/// <summary>
		/// Kept parallel to Controls: AddItem appends to both and the remove methods drop the same
		/// index from both, so the two orders must never diverge.
		/// </summary>
		private List<SketchCanvas> items = new List<SketchCanvas>();

		private Color
			itemBackColor = accentColor,
			hoverBackColor = whiteColor,
			borderColor = darkBorderColor;

		/// <summary>
		/// Gap in pixels; SetItemWidth subtracts it from both sides and AddItem uses it as each
		/// item's bottom margin.
		/// </summary>
		private int spacing = 2;
		#endregion

		#region properties

		public List<SketchCanvas> Items() { return items; }

		//main
		//background color
		public Color ItemBackColor() { return itemBackColor; }
		public void ItemBackColor(Color value) { itemBackColor = value; }

		public Color HoverBackColor() { return hoverBackColor; }
		public void HoverBackColor(Color value) { hoverBackColor = value; }

		public Color BorderColor() { return borderColor; }
		public void BorderColor(Color value) { borderColor = value; }

		private int itemHeight = 100;
		//height of items row
		public int ItemHeight() { return itemHeight; }
		public void ItemHeight(int value) { itemHeight = value; }
		private event Action<SketchCanvas, int> itemResized;

		public void ItemResized(Action<SketchCanvas, int> handler)
		{
			itemResized += handler;
		}

		public void ItemResized2(Action<SketchCanvas, int> handler)
		{
			itemResized -= handler;
		}
		#endregion

		#region handl

		public ColorSwatchPanel()
		{
			//initializiačka třída
			InitializeSwatch();
		}

		//initial
		protected void InitializeSwatch()
		{
			this.Padding = new Padding(spacing);
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			//control style
			this.FlowDirection = FlowDirection.TopDown;
			this.Padding = new Padding(0, 0, 0, 20);
			//light mode
			SetTheme(true);
			//add one row control to start
			AddItem();
		}

		//update size of items
		public void SetItemWidth(int width)
		{
			width -= spacing * 2;
			foreach (var item in items)
			{
				item.Width = width;
			}
		}

		//delete item
		public bool RemoveItemAt(int index)
		{
			// Negative indexes are not checked here; removing the selected item clears the selection.
			if (index >= items.Count) return false;
			// Cleared before removal so the selection never points at an item that is no longer in
			// the list.
			if (items[index] == selectedItem) selectedItem = null;

			//delete from list
			items.RemoveAt(index);
			//delete graphic
			this.Controls.RemoveAt(index);

			return true;
		}
		#endregion

		#region functions

		//change light or dark presentation
		public void SetTheme(bool isLight)
		{
			// Dark mode (false) fills items with the accent color and strokes them in white; light
			// mode swaps the two, so true gives white backgrounds with accent strokes.
			if (!isLight) {
				ItemBackColor(accentColor);
				HoverBackColor(whiteColor);
				BorderColor(darkBorderColor);
			}
			else {
				ItemBackColor(whiteColor);
				HoverBackColor(accentColor);
				BorderColor(lightBorderColor);
			}
			// Existing items are repainted at once; items added later pick up the same colors in
			// AddItem.
			foreach (var item in items)
			{
				item.BackgroundColor = ItemBackColor();
				item.StrokeColor = HoverBackColor();
				item.GridColor = BorderColor();
				item.Render(true);
			}
		}

		public int UndoSelected()
		{
			// Returns the selected item's index so callers can update data kept at that index, or
			// -1 when nothing is selected.
			if (selectedItem != null) { selectedItem.Undo(); return items.IndexOf(selectedItem); }
			return -1;
		}

		public int ClearSelected()
		{
			if (selectedItem != null) { selectedItem.Clear2(); return items.IndexOf(selectedItem); }
			return -1;
		}

		//delete item
		public int RemoveSelected()
		{
			//be on limit 1 inside always
			if (selectedItem != null && items.Count > 1)
			{
				//choose items to delete
				var index = items.IndexOf(selectedItem);

				//delete from display
				this.Controls.RemoveAt(index);
				//delete from list
				items.RemoveAt(index);

				// The removed index is returned so the caller can drop its matching entry; when
				// one item is left or nothing is selected, nothing is removed and -1 comes back.
				selectedItem = null;
				return index;
			}
			return -1;
		}

		//create items to initial
		public List<SketchCanvas> CreateItems(int count)
		{
			var list = new List<SketchCanvas>();
			for (int i = 0; i < count; i++)
			{
				list.Add(AddItem());
			}
			return list;
		}
		#endregion

		#region control items

		//add one item
		public SketchCanvas AddItem()
		{
			var item = new SketchCanvas();
			item.Height = itemHeight;
			// New items match the first item's width so the column stays even; the very first item
			// keeps the control's default width until SetItemWidth runs.
			if (ItemCount() > 0) item.Width = items[0].Width;
			item.BackgroundColor = ItemBackColor();
			item.StrokeColor = HoverBackColor();
			item.GridColor = BorderColor();
			item.Margin = new Padding(0, 0, 0, spacing);
			item.Padding = new Padding(0);

			this.Controls.Add(item);
			items.Add(item);

			item.Render(true);

			// Pointer input selects the item, and any modification raises the panel's change event
			// with the item's index.
			item.AddPointAdded(this.selectItem);//mouse down
			item.AddModified(this.item_Modified);//change

			return item;
		}

		//get selected item or null
		public SketchCanvas GetSelected()
		{
			if (selectedItem != null) return selectedItem;
			return null;
		}
		//get sequence of selected item
		public int GetSelectedIndex()
		{
			if (selectedItem != null) return items.IndexOf(selectedItem);
			return -1;
		}

		public int ItemCount()
		{
			return items.Count;
		}

		#endregion
		SketchCanvas selectedItem = null;
		private void selectItem(SketchCanvas item)
		{
			// Reselecting the current item does nothing; otherwise the previous item loses its
			// grid and is redrawn, and the new one gets the grid flag.
			if (selectedItem == item) return;
			if (selectedItem != null)
			{
				selectedItem.ShowGrid = false;
				selectedItem.Render(true);
			}
			item.ShowGrid = true;//selected
			selectedItem = item;
		}
		//------------
		private void item_Modified(SketchCanvas item)
		{
			//notify with the item and its index
			itemResized?.Invoke(item, items.IndexOf(item));
		}
	}
}
