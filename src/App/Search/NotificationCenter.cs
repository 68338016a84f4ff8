using System;
using System.Drawing;
using System.Windows.Forms;
using Editor;
using Lib;

namespace App.Search
{
    /// <summary>
    /// Shows notifications of a fixed width at the bottom of the screen's working area, on the
    /// side the alignment names. Each closes itself after its duration or when clicked.
    /// </summary>
    class NotificationCenter
    {
        private const int Margin = 12;
        private const int ImageSize = 48;

        private readonly int width;
        private readonly ItemAlignment alignment;

        private NotificationCenter(int width, ItemAlignment alignment)
        {
            this.width = width;
            this.alignment = alignment;
        }

        public static NotificationCenter Create(int width, ItemAlignment alignment)
        {
            return new NotificationCenter(width, alignment);
        }

        public void Show(NotificationBuilder builder)
        {
            // Notifications may be raised from worker threads; the window lives on the UI thread.
            TaskRunner.RunOnUiThread(() => ShowWindow(builder));
        }

        private void ShowWindow(NotificationBuilder builder)
        {
            Form form = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                ShowInTaskbar = false,
                TopMost = true,
                StartPosition = FormStartPosition.Manual,
                BackColor = ThemeColors.PrimaryBackColor,
                ForeColor = ThemeColors.PrimaryForeColor,
                Width = width
            };

            PictureBox picture = new PictureBox
            {
                Image = builder.Image,
                SizeMode = PictureBoxSizeMode.Zoom,
                Left = Margin,
                Top = Margin,
                Width = ImageSize,
                Height = ImageSize
            };
            int textLeft = picture.Right + Margin;
            int textWidth = width - textLeft - Margin;
            Label title = new Label
            {
                Text = builder.Title,
                Font = AppFonts.BodyBoldFont,
                Left = textLeft,
                Top = Margin,
                Width = textWidth,
                AutoSize = false
            };
            title.Height = title.PreferredHeight;
            Label message = new Label
            {
                Text = builder.Message,
                Font = AppFonts.BodyFont,
                Left = textLeft,
                Top = title.Bottom + Margin / 2,
                MaximumSize = new Size(textWidth, 0),
                AutoSize = true
            };
            form.Controls.Add(picture);
            form.Controls.Add(title);
            form.Controls.Add(message);
            form.Height = Math.Max(picture.Bottom, message.Top + message.PreferredSize.Height) + Margin;

            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            int left = area.Right - width - Margin;
            if (alignment == ItemAlignment.Left)
            {
                left = area.Left + Margin;
            }
            else if (alignment == ItemAlignment.Center)
            {
                left = area.Left + (area.Width - width) / 2;
            }
            form.Location = new Point(left, area.Bottom - form.Height - Margin);

            Timer timer = new Timer { Interval = builder.Duration };
            timer.Tick += (s, e) => form.Close();
            form.FormClosed += (s, e) => timer.Dispose();
            EventHandler close = (s, e) => form.Close();
            form.Click += close;
            picture.Click += close;
            title.Click += close;
            message.Click += close;

            form.Show();
            timer.Start();
        }
    }
}
