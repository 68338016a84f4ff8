/*
 * Shows a borderless start window with a home-made title bar and two clickable tiles. One tile
 * opens an existing content file and the other creates a project through a save dialog. The
 * constructor builds the controls and applies settings, theme, icon and title text. The Load
 * handler then adds the tiles and wires the close button and title-bar dragging. Choosing a tile
 * sets AppEnvironment.ActiveProfile, shows a MainForm and hides this form. Closing that MainForm
 * closes this form too.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dialogs;
using Editor;
using Localization;

namespace ContentEditor
{
    public class StartForm : Form
    {
        /// <summary>
        /// 标题栏拖动
        /// </summary>
        private TouchGestureHandler _mouseMonitor;

        #region 窗体

        private System.ComponentModel.IContainer components = null;
        private Panel title;
        private Label lbClose;
        private Label lbTitle;
        private PictureBox pb;
        
        public StartForm()
        {
            InitializeForm();
        }

        private void InitializeForm()
        {
            // Must come first, because every line below reads controls that InitializeComponent
            // creates.
            InitializeComponent();
            // Runs before the AppFonts and ThemeColors values are read below.
            AppSettings.Initialize();
            this.Icon = AppImages.GetLogoIcon();

            lbTitle.Font = AppFonts.BodyBoldFont;
            lbTitle.Text = AppEnvironment.BuildFullPath();
            lbTitle.TextAlign = ContentAlignment.MiddleCenter;
            // AutoSize is turned on before centering, so Width and Height reflect the measured
            // text. For example, a 435x37 label in the 1080x66 panel gets Left = (1080-435)/2 =
            // 322 and Top = (66-37)/2 = 14.
            lbTitle.AutoSize = true;
            lbTitle.Left = (title.Width - lbTitle.Width) / 2;
            lbTitle.Top = (title.Height - lbTitle.Height) / 2;
            lbTitle.ForeColor = ThemeColors.AccentForeColor;

            int margin = 4;
            // With margin 4 and a 66-high title panel, the logo becomes a 58x58 square at (4,4).
            pb.Height = title.Height - 2 * margin;
            pb.Width = pb.Height;
            pb.Left = margin;
            pb.Top = margin;
            pb.Image = CustomGraphics.Tint(AppImages.GetLogoImage(), ThemeColors.AccentForeColor);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartForm));
            title = new Panel();
            lbClose = new Label();
            lbTitle = new Label();
            pb = new PictureBox();
            this.title.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb)).BeginInit();
            this.SuspendLayout();

            title.Controls.Add(pb);
            title.Controls.Add(lbTitle);
            title.Controls.Add(lbClose);
            title.Location = new System.Drawing.Point(0, 1);
            title.Name = StringTable.TitlePanelName();
            title.Size = new System.Drawing.Size(1080, 66);
            title.TabIndex = 0;

            lbClose.BackColor = System.Drawing.Color.Maroon;
            lbClose.Cursor = System.Windows.Forms.Cursors.Hand;
            lbClose.Font = new System.Drawing.Font(StringTable.EditorFontName(), 26F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lbClose.ForeColor = System.Drawing.Color.White;
            lbClose.Location = new System.Drawing.Point(1003, 3);
            lbClose.Name = StringTable.CloseLabelName();
            lbClose.Size = new System.Drawing.Size(76, 58);
            lbClose.TabIndex = 0;
            lbClose.Text = StringTable.CachedText120();
            lbClose.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lbClose.Click += LbClose_Click;

            lbTitle.Location = new System.Drawing.Point(303, 3);
            lbTitle.Name = StringTable.TitleLabelName();
            lbTitle.Size = new System.Drawing.Size(435, 37);
            lbTitle.TabIndex = 1;
            lbTitle.Text = StringTable.MainTitleText();

            pb.Location = new System.Drawing.Point(11, 8);
            pb.Name = StringTable.LogoPictureName();
            pb.Size = new System.Drawing.Size(100, 50);
            pb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pb.TabIndex = 2;
            pb.TabStop = false;

            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1083, 682);
            this.Controls.Add(title);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.IconResourceKey())));
            this.Name = StringTable.StartFormName();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.StartFormName();
            this.Load += StartForm_Load;
            this.title.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pb)).EndInit();
            this.ResumeLayout(false);
        }
        
        #endregion 窗体

        /// <summary>
        /// Tiles and event wiring are added here, after the designer layout is complete.
        /// </summary>
        private void StartForm_Load(object sender, EventArgs e)
        {
            // 界面更新
            UpdateUI();

            // 关闭窗口
            lbClose.Click += CloseForm;

            // 标题栏拖动
            _mouseMonitor = new TouchGestureHandler();
            _mouseMonitor.Dragged += MoveForm;
            _mouseMonitor.DoubleTapEnabled = false;

            // Child controls take their own mouse events, so the panel and the title label both
            // forward to the gesture handler. The logo PictureBox is not wired, so a press on it
            // does not start a drag.
            title.MouseUp += StartForm_MouseUp;
            title.MouseDown += StartForm_MouseDown;
            title.MouseMove += StartForm_MouseMove;

            lbTitle.MouseUp += StartForm_MouseUp;
            lbTitle.MouseDown += StartForm_MouseDown;
            lbTitle.MouseMove += StartForm_MouseMove;
        }

        private void StartForm_MouseUp(object sender, MouseEventArgs e)
        {
            _mouseMonitor.HandleMotion(e, TouchGestureHandler.MotionEventAction.Up);
        }

        private void StartForm_MouseDown(object sender, MouseEventArgs e)
        {
            _mouseMonitor.HandleMotion(e, TouchGestureHandler.MotionEventAction.Down);
        }

        private void StartForm_MouseMove(object sender, MouseEventArgs e)
        {
            _mouseMonitor.HandleMotion(e, TouchGestureHandler.MotionEventAction.Move);
        }

        /// <summary>
        /// Builds the two tiles inside an auto-sized horizontal FlowLayoutPanel and centers it on
        /// the form.
        /// </summary>
        private void UpdateUI()
        {
            this.Text = AppEnvironment.BuildFullPath();

            title.BackColor = ThemeColors.TertiaryBackColor;
            this.BackColor = ThemeColors.AccentBackColor;

            Panel lbOpenFile = AddCore(StringTable.OpenFileText(), ContentEditor.Properties.Resources.open_file);
            Panel lbOpenProject = AddCore(StringTable.OpenProjectText(), ContentEditor.Properties.Resources.project);

            FlowLayoutPanel panel = new FlowLayoutPanel()
            {
                FlowDirection = FlowDirection.LeftToRight,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            };

            panel.Controls.Add(lbOpenFile);
            panel.Controls.Add(lbOpenProject);

            this.Controls.Add(panel);

            // Centering follows Controls.Add, so the panel already has its auto-sized size. If the
            // tiles make it 520 wide on the 1083-wide form, Left = (1083-520)/2 = 281.
            panel.Left = (this.Width - panel.Width) / 2;
            panel.Top = (this.Height - panel.Height) / 2;

            // Wiring comes after the tiles are filled, because AddClickEvents only reaches
            // children that exist when it runs.
            AddClickEvents(lbOpenFile, OpenContent);
            AddClickEvents(lbOpenProject, NewProject);
        }

        /// <summary>
        /// Builds one tile: a vertical flow panel holding a 200x200 zoomed picture and a 200-wide
        /// centered label. The panel and both children show the hand cursor.
        /// </summary>
        private Panel AddCore(string tip, Image resource)
        {
            int left = 10;

            FlowLayoutPanel panel = new FlowLayoutPanel()
            {
                FlowDirection = FlowDirection.TopDown,
                Margin = new Padding(left),
                BackColor = ThemeColors.TertiaryBackColor,
                Padding = new Padding(10),
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Cursor = Cursors.Hand
            };

            int size = 200;
            Padding padding = new Padding(left, left, left, left);
            PictureBox pb = new PictureBox()
            {
                Width = size,
                Height = size,
                Image = resource,
                SizeMode = PictureBoxSizeMode.Zoom,
                Margin = padding,
                Cursor = Cursors.Hand
            };

            panel.Controls.Add(pb);

            Label label = ControlFactory.CreateLabel(tip, 0, 0, size, 0, AppFonts.LargeBoldFont);
            label.Margin = padding;
            label.ForeColor = ThemeColors.TertiaryForeColor;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Cursor = Cursors.Hand;

            panel.Controls.Add(label);
            return panel;
        }

        /// <summary>
        /// Recurses so a click on the picture or the label inside a tile runs the same action. Each
        /// call adds new handlers, so wiring one control twice would run the action twice.
        /// </summary>
        private void AddClickEvents(Control control, Action action)
        {
            control.Click += (sender, e) => { action?.Invoke(); };

            foreach (Control c in control.Controls)
            {
                AddClickEvents(c, action);
            }
        }

        private void LbClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void CloseForm(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The x and y arguments are not used. The shift comes from the handler's CurrentX-StartX
        /// and CurrentY-StartY, so StartX 100 and CurrentX 130 move the form 30 pixels right.
        /// Convert.ToInt32 rounds a float to the nearest integer.
        /// </summary>
        private void MoveForm(float x, float y)
        {
            this.Left += Convert.ToInt32(_mouseMonitor.CurrentX - _mouseMonitor.StartX);
            this.Top += Convert.ToInt32(_mouseMonitor.CurrentY - _mouseMonitor.StartY);
        }

        private void OpenContent()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = StringTable.ContentFileFilter();
            dialog.Title = StringTable.SelectContentFileTitle();

            // Cancelling the dialog leaves the start form as it is.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string path = dialog.FileName;
                CreateMainForm(path);
            }
        }

        private void CreateMainForm(string path)
        {
            // ActiveProfile is assigned before the MainForm is constructed.
            AppEnvironment.ActiveProfile = new ContentPackage(path);
            MainForm mainForm = new MainForm();
            mainForm.FormClosed += MainForm_FormClosed;
            mainForm.Show();
            // The form is hidden rather than closed; its Close waits for MainForm_FormClosed.
            this.Hide();
        }

        // 新建项目
        private void NewProject()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = StringTable.NewProjectTitle();

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Same flow as CreateMainForm, except the package comes from
                // ContentPackage.OpenOrCreate instead of the constructor.
                AppEnvironment.ActiveProfile = ContentPackage.OpenOrCreate(dialog.FileName);
                MainForm mainForm = new MainForm();
                mainForm.FormClosed += MainForm_FormClosed1;
                mainForm.Show();
                this.Hide();
            }
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Close();
        }

        private void MainForm_FormClosed1(object sender, FormClosedEventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so in practice only base.Dispose does
            // work.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
