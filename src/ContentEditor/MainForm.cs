/*
 * Builds the main window and keeps its layout: a menu strip at the top, the main toolbar beneath
 * it, the editor's host panel beneath that, and the status panel at the bottom. The constructor
 * stacks these controls once. Load sets the title, selects the first tab and runs the layout pass,
 * and Resize reruns that pass. Closing releases the sync scheduler's timers, and a static field
 * holds the form for GetInstance.
 */
using System;
using System.Windows.Forms;
using Editor;
using Dialogs;
using App.Search;
using Localization;
using ContentEditor.Properties;

namespace ContentEditor
{
    public class MainForm : Form
    {
        /// <summary>
        /// Set in the constructor, so GetInstance returns null until a MainForm has been built and
        /// the most recently built one after that.
        /// </summary>
        private static MainForm self;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip mnsMain;
        private System.Windows.Forms.ToolStripMenuItem tsmiLoadFile;

        #region General Method
        public MainForm()
        {
            EditorView contents = EditorView.Create(AppEnvironment.ActiveProfile);
            InitializeComponent();
            self = this;

            Text = AppEnvironment.BuildFullPath();
            Icon = AppImages.GetLogoIcon();

            BackColor = System.Drawing.Color.White;

            StatusPanel fnavbar = StatusPanel.GetInstance();
            MainToolbar toolbarSection = MainToolbar.GetInstance();

            // The order matters because each control's Top is read from the Bottom of the control
            // above it, so the menu strip must already exist, which InitializeComponent ensures.
            toolbarSection.Toolbar.GetControl().Top = mnsMain.Bottom;
            Controls.Add(toolbarSection.Toolbar.GetControl());

            contents.GetHostPanel().Top = toolbarSection.Toolbar.GetControl().Bottom;
            Controls.Add(contents.GetHostPanel());

            Controls.Add(fnavbar.ItemGroup.GetControl());
            new Editor.MainMenu(mnsMain);
        }

        public static MainForm GetInstance()
        {
            return self;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void ConfigControls(object sender, EventArgs e)
        {
            // Initial for all control(s)
            //--------------------------------------------
            this.Text = AppEnvironment.ActiveProfile.ProjectFilePath;
            EditorView.Current().SelectTab(0);
            RefreshLayout(this, null);
            EditorView.Current().Refresh(rd => {
                SyncScheduler.GetSharedInstance().ApplySchedule();
            });
        }

        private void RefreshLayout(object sender, EventArgs e)
        {
            // The pass is skipped when either client dimension is zero, so controls are not
            // stretched to zero width and the editor is not given a negative height.
            if (this.ClientSize.Height == 0 || this.ClientSize.Width == 0)
            {
                return;
            }

            foreach (Control control in this.Controls)
            {
                control.Width = this.ClientSize.Width;
            }

            StatusPanel fnavbar = StatusPanel.GetInstance();
            // With a client height of 744 and a status panel 30 high, the panel's Top becomes 714;
            // if the toolbar ends at 60, the editor gets the 654 pixels in between.
            fnavbar.ItemGroup.GetControl().Top = this.ClientSize.Height - fnavbar.ItemGroup.GetControl().Height;

            int toolbarSectionBottom = MainToolbar.GetInstance().GetControl().Bottom;
            int height = fnavbar.ItemGroup.GetControl().Top - toolbarSectionBottom;

            EditorView.Current().Resize(0, toolbarSectionBottom, ClientSize.Width, height);
        }
        #endregion

        private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            SyncScheduler.GetSharedInstance().ReleaseTimers();
        }

        private void InitializeComponent()
        {
            this.mnsMain = new System.Windows.Forms.MenuStrip();
            this.tsmiLoadFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnsMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnsMain
            // 
            this.mnsMain.GripMargin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.mnsMain.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.mnsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiLoadFile});
            this.mnsMain.Location = new System.Drawing.Point(0, 0);
            this.mnsMain.Name = StringTable.MenuStripName();
            this.mnsMain.Size = new System.Drawing.Size(1178, 33);
            this.mnsMain.TabIndex = 0;
            this.mnsMain.Text = StringTable.MenuStripName();
            // 
            // tsmiLoadFile
            // 
            this.tsmiLoadFile.Name = StringTable.LoadFileItemName();
            this.tsmiLoadFile.Size = new System.Drawing.Size(54, 29);
            this.tsmiLoadFile.Text = StringTable.LoadFileItemText();
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1178, 744);
            this.Controls.Add(this.mnsMain);
            this.MainMenuStrip = this.mnsMain;
            this.MinimumSize = new System.Drawing.Size(1200, 800);
            this.Name = StringTable.MainFormName();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.ConfigControls);
            this.Resize += new System.EventHandler(this.RefreshLayout);
            this.mnsMain.ResumeLayout(false);
            this.mnsMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
