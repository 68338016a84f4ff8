/*
 * Edits one answer option of the current question: a menu button, a numbered chip and a
 * line-numbered text box laid out in one row. The option's slot comes from the position callback
 * given to the constructor and is zero-based, while the chip shows it one-based. Initialize must
 * run before any other member touches the controls, since the constructor creates none. Text is
 * written back into the question's Options list on each key release and on commit through
 * EditorInputBinder. LoadOption reads the text back and marks the chip checked when the option is
 * correct.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Adapters;
using App.Search;
using Dialogs;
using Ionic.WinForms;
using Editor;
using Localization;
using NiceViews;

namespace Expressions {
	class OptionEditor : ViewBase {
		private const int WIDTH = 72;
		private const int HEIGHT = 28;
		
		private Control control;
		private RichTextBoxEx textbox;
		private RoundButton btn;
		private CounterChip counter;
		private Action<OptionEditor> on_enter;
		private Func<OptionEditor, int> position;
		private IWorkspaceView owner;
		private EditorInputBinder panel;
		
		public OptionEditor (IWorkspaceView owner, Func<OptionEditor, int> position) {
			this.owner = owner;
			this.position = position;
		}
		
		public RoundButton NumberButton {
			get { return btn; }
		}
		
		public CounterChip Chip {
			get { return counter; }
		}
		
		public void AddClickedHandler (Action<OptionEditor> cb) {
			on_enter += cb;
		}
		
		public void RemoveClickedHandler (Action<OptionEditor> cb) {
			on_enter -= cb;
		}
		
		private void init_control () {
			var margin = 8;
			var padd = new Padding(0, 0, margin, 0);
			control = new FlowLayoutPanel {
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				FlowDirection = FlowDirection.LeftToRight,
				// One line: ResizeLayout gives the text box the rest of it, from where it stands.
				WrapContents = false
			};
			btn = ControlFactory.CreateAnchoredArrowButton(0, 0);
			btn.Margin = padd;
			counter = new CounterChip {
				Width = WIDTH,
				Height = HEIGHT
			};
			counter.SetBackColor(ThemeColors.AccentLightColor);
			counter.SetForeColor(Color.White);
			counter.SetBorderColor(ThemeColors.ActiveColor);
			counter.SetHoverColor(ThemeColors.TooltipColor);
			counter.SetNumber(GetNumber());
			counter.Margin = padd;
			counter.Font = AppFonts.BodyBoldFont;
			counter.Cursor = Cursors.Hand;
			textbox = ControlFactory.CreateLineNumberedEditor(100, 60, 0, 0);
			textbox.Margin = padd;
			
			control.Controls.Add(btn);
			control.Controls.Add(counter);
			control.Controls.Add(textbox);
			textbox.KeyUp += answer_updated;
			counter.Click += recognize_mouse;
			panel = new EditorInputBinder(textbox, text_committed, update_answer);
		}
		
		/// <summary>
		/// File callback for EditorInputBinder: returns false when the workspace has no current
		/// data, otherwise whatever CopyFileTo reports.
		/// </summary>
		private bool update_answer (string param, string value) {
			var db = owner.GetActivePanel().CurrentItemData();
			if (db == null) return false;
			
			return db.CopyFileTo(param, value);
		}
		
		private void recognize_mouse (Object sender, EventArgs evt) {
			if (on_enter != null)
				on_enter(this);
		}
		
		private void answer_updated (Object sender, EventArgs evt) {
			update_answer();
		}
		
		/// <summary>
		/// Grows the option list when this slot lies past its end, e.g. position 3 with 2 options
		/// calls SetOptionCount(4), so the indexer below stays in range.
		/// </summary>
		private void update_answer () {
			var db = owner.GetActivePanel().CurrentItemContent();
			if (db == null) return;
			
			var pos = position(this);
			if (pos >= db.Options.Count)
				db.SetOptionCount(pos + 1);
			db.Options[pos] = textbox.Text;
			owner.ShowMessage(StringTable.QuestionUpdated());
		}
		
		public Control GetControl () {
			return control;
		}
		
		public int GetNumber () {
			return position(this) + 1;
		}
		
		public void Reset () {
		}
		
		public void Initialize () {
			init_control ();
		}
		
		public void ResizeLayout (int width, int height) {
			// The text box fills the row from its own left edge, minus its right margin: width 600
			// with Left 160 gives 600 - 160 - 8 = 432.
			textbox.Width = width - textbox.Left - textbox.Margin.Right;
		}
		
		public void RefreshChip () {
			counter.SetNumber(GetNumber());
			counter.Invalidate();
		}
		
		public void Dispose () {
			control.Dispose();
		}
		
		public void LoadOption (QuizQuestion db) {
			var pos = position(this);
			if (pos >= db.Options.Count)
				db.SetOptionCount(pos + 1);
			textbox.Text = db.Options[pos];
			// IsCorrectOption takes the one-based option number, hence pos + 1.
			counter.SetChecked(db.IsCorrectOption(pos + 1));
		}
		
		private void text_committed () {
			update_answer();
		}
	}
}
