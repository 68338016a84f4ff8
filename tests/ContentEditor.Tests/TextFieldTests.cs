using System.Linq;
using System.Windows.Forms;
using Editor;
using Localization;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The text-field tools of EditorInputBinder's context menu, clicked as a user clicks them.
	/// </summary>
	public class TextFieldTests
	{
		private static ToolStripMenuItem Item(RichTextBox box, params string[] path)
		{
			ToolStripItemCollection items = box.ContextMenuStrip.Items;
			ToolStripMenuItem item = null;
			foreach (string text in path)
			{
				item = items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
				items = item.DropDownItems;
			}
			return item;
		}

		[Fact]
		public void MenuToolsWrapTheSelectionAndInsertAFile()
		{
			var box = new RichTextBox { Text = "let a b be" };
			string stored = null;
			new EditorInputBinder(box, null, (path, name) => { stored = name; return true; });

			box.Select(4, 3);
			Item(box, StringTable.SelectedTextMenuText(), StringTable.MathText()).PerformClick();
			Assert.Equal("let " + StringTable.MathOpenTag() + "a" + StringTable.CachedText233() + "b" + StringTable.MathCloseTag() + " be", box.Text);

			box.Select(0, 3);
			Item(box, StringTable.SuperscriptMenuText()).PerformClick();
			Assert.StartsWith(StringTable.CachedText244() + "let" + StringTable.CachedText243() + " ", box.Text);

			box.Select(box.Text.Length, 0);
			Assert.True(new EditorInputBinder(box, null, (path, name) => { stored = name; return true; }).TryInsertFile("notes.TXT"));
			Assert.EndsWith(".txt", stored);
			Assert.EndsWith(StringTable.FileReferenceDelimiter() + stored + StringTable.FileReferenceDelimiter(), box.Text);
			// The question's media references (image review, the missing-media check) find it.
			Assert.Equal(new[] { stored }, Dialogs.QuizKeys.MissingImageExemptPattern.Matches(box.Text).Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value));
		}
	}
}
