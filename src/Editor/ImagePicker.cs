/*
 * Builds a panel that shows an image preview above two round buttons, letting the user pick an
 * image file or go back to a default picture. The constructor stores the starting path and default
 * image, then builds the layout. The preview shows the file at that path if it loads, and
 * otherwise a copy of the default. Edit opens a file dialog, loads the chosen file, swaps it into
 * the preview and records its path in FileName. Clear swaps in a fresh copy of the default, and
 * resizing recenters the preview and buttons.
 */
using System.Drawing;
using System.IO;
using Localization;
using Image = System.Drawing.Image;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using Panel = System.Windows.Forms.Panel;
using PictureBox = System.Windows.Forms.PictureBox;
using PictureBoxSizeMode = System.Windows.Forms.PictureBoxSizeMode;

namespace Editor
{
    internal class ImagePicker
    {
        private int size = 150;
        private string imagePath = StringTable.CachedText54();
        private string fileName = StringTable.CachedText54();
        private string title = StringTable.npu();

        private Image defaultImage;
        private Panel container;
        private PictureBox pictureBox;
        private NiceViews.RoundButton editButton;
        private NiceViews.RoundButton clearButton;

        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public Panel Container
        {
            get { return container; }
        }

        public bool HasFile
        {
            get { return !string.IsNullOrEmpty(FileName); }
        }

        /// <summary>
        /// Size must be set before BuildLayout, because the layout reads it once; changing Size
        /// later does not move or resize existing controls.
        /// </summary>
        public ImagePicker(string path, Image image, int size = 150)
        {
            imagePath = path;
            defaultImage = image;
            Size = size;
            BuildLayout();
        }

        private void BuildLayout()
        {
            container = new Panel()
            {
                Height = Size,
                Width = 300
            };
            int buttonRowHeight = 32;
            // The preview is square and leaves a 32 px row for the buttons, so size 150 gives a
            // 118 by 118 preview.
            pictureBox = new PictureBox()
            {
                Width = Size - buttonRowHeight,
                Height = Size - buttonRowHeight,
                SizeMode = PictureBoxSizeMode.Zoom
            };
            // Any exception while loading falls back to the default picture. After a successful
            // load, FileName keeps its initial value; only a dialog choice sets it to a real path.
            if (File.Exists(imagePath))
            {
                try
                {
                    pictureBox.Image = CustomGraphics.ImageFromFile(imagePath);
                }
                catch
                {
                    ResetToDefault();
                }
            }
            else
            {
                ResetToDefault();
            }
            editButton = ControlFactory.CreateRoundButton(StringTable.CachedText185(), 90, 32, 0, 0, ThemeColors.MenuColor, ContentEditor.Properties.Resources.edit);
            // This puts the buttons on the bottom row: with size 150 and height 32, Top is 118,
            // just under the preview.
            editButton.Top = Size - editButton.Height;
            editButton.Click += OnEditClick;
            clearButton = ControlFactory.CreateRoundButton(StringTable.map(), 90, 32, 0, 0, ThemeColors.HoverColor, ContentEditor.Properties.Resources.clear);
            clearButton.Top = editButton.Top;
            clearButton.Click += OnClearClick;
            container.Controls.Add(pictureBox);
            container.Controls.Add(editButton);
            container.Controls.Add(clearButton);
            container.Resize += OnContainerResize;
            // Called once by hand so the controls are positioned before any real resize event
            // fires.
            OnContainerResize(container, System.EventArgs.Empty);
        }

        private void SelectImage()
        {
            var dlg = new OpenFileDialog();

            dlg.Filter = CustomGraphics.COMMON_IMAGE_EXTENSIONS;
            dlg.Title = Title;
            var result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK || result == System.Windows.Forms.DialogResult.Yes)
            {
                // The file loads before the old image is disposed, so if loading throws, the old
                // preview and FileName stay as they were.
                var loaded = CustomGraphics.ImageFromFile(dlg.FileName);
                if (pictureBox.Image != null)
                    pictureBox.Image.Dispose();
                fileName = dlg.FileName;
                pictureBox.Image = loaded;
            }
        }

        private void ClearImage()
        {
            ResetToDefault();
        }

        private void ResetToDefault()
        {
            // The replaced image is disposed here, and the default is copied into a new Bitmap, so
            // disposing the preview later never disposes defaultImage itself.
            if (pictureBox.Image != null)
                pictureBox.Image.Dispose();
            pictureBox.Image = new Bitmap(defaultImage);
            fileName = StringTable.CachedText54();
        }

        private void OnEditClick(object sender, System.EventArgs e)
        {
            SelectImage();
        }

        private void OnClearClick(object sender, System.EventArgs e)
        {
            ClearImage();
        }

        private void OnContainerResize(object sender, System.EventArgs e)
        {
            // This centers the preview horizontally: width 300 with a 118 px preview gives Left
            // 91.
            pictureBox.Left = (container.Width - pictureBox.Width) / 2;
            var gap = 8;
            // This centers the two buttons with gap pixels between them. For example, width 300
            // gives (300-8-90-90)/2 = 56, so clear sits at 56 and edit at 154.
            var left = (container.Width - gap - editButton.Width - clearButton.Width) / 2;
            clearButton.Left = left;
            editButton.Left = clearButton.Right + gap;
        }
    }
}
