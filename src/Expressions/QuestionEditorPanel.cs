/*
 * Assembles the question editor: a button bar on top and, beneath it, a scrolling panel that
 * stacks the sub-panels from top to bottom. The second sub-panel is an OptionsPanel with four
 * options when form.HasPendingChanges() returns true, and a GradingPanel otherwise. Every
 * sub-panel is built with the same workspace. Resizing fills the given size and hands each
 * sub-panel a width reduced by 40.
 */
using Editor;
using Localization;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Expressions
{
    internal class QuestionEditorPanel : ViewBase
    {
        private const string overrideLabel = "editor_container_load_question";

        private readonly List<ViewBase> controls = new List<ViewBase>();
        private readonly IWorkspaceView form;
        private Control _contains;
        private ButtonBar buttonBar;
        private Panel _incontrols;
        private FlowLayoutPanel _contools;

        public QuestionEditorPanel(IWorkspaceView form)
        {
            this.form = form;
            InitLayout();
            form.ShowActionPrompt(OverriddenLoadQuestion, StringTable.okr());
        }

        private void InitLayout()
        {
            _contains = new Panel { Width = 100, Height = 40 };

            _incontrols = new Panel { Width = 50, Height = 20, AutoScroll = true };
            _contools = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
            _incontrols.Controls.Add(_contools);


            buttonBar = new ButtonBar(form);
            _contains.Controls.Add(buttonBar.GetControl());
            _contains.Controls.Add(_incontrols);

            // Set after the button bar is added so the scrolling area starts at the bar's bottom
            // edge. ResizeLayout relies on this Top to size the area.
            _incontrols.Top = buttonBar.GetControl().Bottom;

            controls.Add(new QuestionPanel(form));
            if (form.HasPendingChanges())
            {
                controls.Add(new OptionsPanel(form, 4));
            }
            else
            {
                controls.Add(new GradingPanel(form));
            }
            controls.Add(new ExplanationPanel(form));
            controls.Add(new MiscPanel(form));
            controls.Add(new TopicContainerPanel(form));

            // Controls are added in list order, which sets their top-to-bottom order on screen.
            foreach (var control in controls)
            {
                _contools.Controls.Add(control.GetControl());
            }
        }

        #region Delegates

        public Control GetControl() => _contains;

        public void ResizeLayout(int width, int height)
        {
            _contains.Width = width;
            _contains.Height = height;
            buttonBar.ResizeLayout(width, height);
            _incontrols.Width = width;
            // The scrolling area takes the height left below the bar: a height of 700 with the bar
            // ending at 60 gives 640.
            _incontrols.Height = height - _incontrols.Top;

            // Twenty pixels come off each side, so 800 becomes 760; each sub-panel then removes
            // its own margins from this width.
            var x2contentWidth = width - 20 * 2;

            foreach (var control in controls)
            {
                control.ResizeLayout(x2contentWidth, height);
            }
        }

        private void OverriddenLoadQuestion()
        {
        }

        #endregion
    }
}
