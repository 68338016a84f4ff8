/*
 * Runs a modal window that pages through a list of image files, showing each original beside a
 * black-and-white version of it and the file size of both. ShowImage is the central path: it loads
 * the file, binarizes it on a background task, writes the result to one temp file, and then a UI
 * callback swaps both pictures, updates the labels and buttons, and records currentIndex. The
 * Save, Replace and Copy actions work on the file at currentIndex, and Save and Replace reload it
 * through ShowImage. The size filter rebuilds imagePaths from the distinct full list. Callers
 * construct the object and then call ShowReview.
 */
using System.Linq;

namespace Editor {
  internal class ImageReviewer {
    System.Drawing.Image originalImage;
    System.Drawing.Bitmap processedImage;
    /// <summary>
    /// The constructor replaces this with the caller's own list object, so clearing and refilling
    /// it during filtering also changes the caller's list.
    /// </summary>
    private System.Collections.Generic.List<string> imagePaths = new System.Collections.Generic.List<string>();
    /// <summary>
    /// Distinct copy of the starting paths; filtering always searches this list, not the current,
    /// possibly already filtered, imagePaths.
    /// </summary>
    private System.Collections.Generic.List<string> allImagePaths = new System.Collections.Generic.List<string>();
    private System.Windows.Forms.Form form;
    private System.Windows.Forms.Label originalSizeLabel;
    private System.Windows.Forms.Label processedSizeLabel;
    System.Windows.Forms.PictureBox originalPictureBox, processedPictureBox;
    NiceViews.RoundButton previousButton, nextButton, saveButton, filterButton, replaceButton, copyButton;
    System.Windows.Forms.ComboBox pageComboBox;
    System.Windows.Forms.FlowLayoutPanel buttonPanel;
    string tempOutputPath;
    /// <summary>
    /// Stays -1 until the first ShowImage callback finishes, so actions that read it before then
    /// must guard against -1.
    /// </summary>
    int currentIndex = -1;
    public ImageReviewer(System.Collections.Generic.List<string> paths) {
      imagePaths = paths;
      allImagePaths = new System.Collections.Generic.List<string>(paths).Distinct().ToList();
      // A single temp file shared by every page; each binarization overwrites it, and only its
      // size is read back.
      tempOutputPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName() + Localization.StringTable.CachedText141());
      BuildForm();
    }
    private void BuildForm() {
      // The window is three quarters of the screen width and four fifths of its height; a
      // 1920x1080 screen gives 1440x864.
      int width = 3 * LayoutMetrics.GetScreenWidth() / 4, height = 4 * LayoutMetrics.GetScreenHeight() / 5;
      form = new System.Windows.Forms.Form {
        MinimizeBox = false,
        MaximizeBox = false,
        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen,
        Text = Localization.StringTable.nqx(),
        Width = width,
        Height = height,
        BackColor = System.Drawing.Color.White,
        Icon = AppImages.GetLogoIcon(),
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle
      };
      int spacing = 20;
      originalSizeLabel = ControlFactory.CreateLabel(Localization.StringTable.nqy(), spacing, spacing, 250, 0, AppFonts.BodyBoldFont);
      form.Controls.Add(originalSizeLabel);
      processedSizeLabel = ControlFactory.CreateLabel(Localization.StringTable.nqz(), spacing, spacing + width / 2, 250, 0, AppFonts.BodyBoldFont);
      form.Controls.Add(processedSizeLabel);
      int buttonAreaHeight = 120;
      // Each picture gets half the window minus three spacings: 1440 / 2 - 60 = 660 pixels wide.
      // The height leaves room for the labels, the 120-pixel button area and two spacings.
      int imageWidth = width / 2 - spacing * 3, imageHeight = height - processedSizeLabel.Bottom - buttonAreaHeight - spacing * 2;
      originalPictureBox = new System.Windows.Forms.PictureBox {
        Width = imageWidth,
        Height = imageHeight,
        SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom,
        Left = spacing,
        Top = processedSizeLabel.Bottom + spacing
      };
      form.Controls.Add(originalPictureBox);
      processedPictureBox = new System.Windows.Forms.PictureBox {
        Width = imageWidth,
        Height = imageHeight,
        SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom,
        Left = spacing * 2 + imageWidth,
        Top = processedSizeLabel.Bottom + spacing
      };
      form.Controls.Add(processedPictureBox);
      buttonPanel = CreateButtonPanel();
      buttonPanel.Left = spacing;
      buttonPanel.Top = originalPictureBox.Bottom + spacing * 2;
      form.Controls.Add(buttonPanel);
    }
    private System.Windows.Forms.FlowLayoutPanel CreateButtonPanel() {
      System.Windows.Forms.FlowLayoutPanel panel = new System.Windows.Forms.FlowLayoutPanel {
        FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight,
        AutoSize = true,
        AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink
      };
      System.Windows.Forms.Padding margin = new System.Windows.Forms.Padding(8);
      previousButton = ControlFactory.CreateRoundButton(Localization.StringTable.CachedText360(), 0, 40, 0, 0, ThemeColors.HighlightBaseColor, ContentEditor.Properties.Resources.arrow_left);
      previousButton.Width = 120;
      previousButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      previousButton.AnchorTextToImage = false;
      previousButton.Margin = margin;
      nextButton = ControlFactory.CreateRoundButton(Localization.StringTable.CachedText361(), 0, 40, 0, 0, ThemeColors.HighlightBaseColor, ContentEditor.Properties.Resources.arrow_right1);
      nextButton.Width = 120;
      nextButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      nextButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      nextButton.AnchorTextToImage = false;
      nextButton.Margin = margin;
      panel.Controls.Add(previousButton);
      pageComboBox = ControlFactory.CreateComboBox(100, 0, 0, null);
      pageComboBox.Margin = margin;
      panel.Controls.Add(pageComboBox);
      panel.Controls.Add(nextButton);
      saveButton = ControlFactory.CreateRoundButton(Localization.StringTable.mwm(), 0, 40, 0, 0, ThemeColors.SelectionColor, null);
      saveButton.Margin = margin;
      saveButton.Width = 90;
      panel.Controls.Add(saveButton);
      // The combo box gets one entry per starting path, at the same index as the path in
      // imagePaths.
      for (int i = 0; i < imagePaths.Count; i++) {
        pageComboBox.Items.Add(string.Format(Localization.StringTable.mbh(), i + 1, imagePaths.Count));
      }
      previousButton.Click += OnPreviousClick;
      nextButton.Click += OnNextClick;
      saveButton.Click += OnSaveClick;
      pageComboBox.SelectedIndexChanged += OnPageSelected;
      filterButton = ControlFactory.CreateRoundButton(Localization.StringTable.nra(), 0, 40, 0, 0, ThemeColors.GridLineColor, null);
      filterButton.Margin = margin;
      filterButton.Width = 90;
      panel.Controls.Add(filterButton);
      filterButton.Click += OnFilterClick;
      replaceButton = ControlFactory.CreateRoundButton(Localization.StringTable.nay(), 0, 40, 0, 0, ThemeColors.GridLineColor, null);
      replaceButton.Margin = margin;
      replaceButton.Width = 90;
      panel.Controls.Add(replaceButton);
      replaceButton.Click += OnReplaceClick;
      copyButton = ControlFactory.CreateRoundButton(Localization.StringTable.nma(), 0, 40, 0, 0, ThemeColors.ActiveColor, null);
      copyButton.Margin = margin;
      copyButton.Width = 90;
      panel.Controls.Add(copyButton);
      copyButton.Click += OnCopyClick;
      return panel;
    }
    private void OnPageSelected(object sender, System.EventArgs e) {
      // ShowImage sets SelectedIndex itself after loading, which raises this event again; because
      // currentIndex is already updated by then, this check stops a second load.
      if (pageComboBox.SelectedIndex < 0 || pageComboBox.SelectedIndex == currentIndex) {
        return;
      }
      ShowImage(pageComboBox.SelectedIndex);
    }
    public void ShowReview(System.Windows.Forms.Form owner) {
      // An empty list shows a message and the window is never opened.
      if (imagePaths.Count == 0) {
        ControlFactory.ShowMessageDialog(Localization.StringTable.nrb(), Localization.StringTable.nqx(), Localization.StringTable.CachedText54(), null, null);
        return;
      }
      // The first image is queued before the dialog opens; the buttons stay disabled until its
      // background work completes.
      ShowImage(0);
      form.ShowDialog(owner);
    }
    private void ShowImage(int index) {
      // Only the upper bound is checked; the Previous button is disabled at index 0, so
      // currentIndex - 1 is not reached from there.
      if (imagePaths.Count <= index) {
        return;
      }
      // Disabling the whole panel blocks a second page change or save while a binarization is
      // still running.
      buttonPanel.Enabled = false;
      var image = CustomGraphics.ImageFromFile(imagePaths[index]);
      App.Search.TaskRunner.Run<System.Drawing.Bitmap>(() => {
        System.Drawing.Bitmap result = Dialogs.ImageBinarizer.Binarize(image, 0.03, 20);
        // Saving to disk here lets the callback report the real encoded size of the processed
        // image.
        result.Save(tempOutputPath);
        return result;
      }, result => {
        form.Text = imagePaths[index];
        if (originalPictureBox.Image != null) {
          originalPictureBox.Image.Dispose();
        }
        originalPictureBox.Image = image;
        System.IO.FileInfo sourceInfo = new System.IO.FileInfo(imagePaths[index]);
        System.IO.FileInfo outputInfo = new System.IO.FileInfo(tempOutputPath);
        originalSizeLabel.Text = Localization.StringTable.otu() + FormatFileSize(sourceInfo);
        processedSizeLabel.Text = Localization.StringTable.otv() + FormatFileSize(outputInfo);
        if (processedPictureBox.Image != null) {
          processedPictureBox.Image.Dispose();
        }
        processedPictureBox.Image = result;
        previousButton.Enabled = index > 0;
        nextButton.Enabled = index < imagePaths.Count - 1;
        // currentIndex must be set before SelectedIndex so that OnPageSelected sees no change and
        // returns.
        currentIndex = index;
        pageComboBox.SelectedIndex = index;
        originalImage = image;
        processedImage = result;
        buttonPanel.Enabled = true;
      });
    }
    /// <summary>
    /// Sizes of at least 1 MiB are shown in MiB with two decimals, smaller ones in KiB with one.
    /// For example, 1,572,864 bytes gives 1.5 and 512 bytes gives 0.5.
    /// </summary>
    private static string FormatFileSize(System.IO.FileInfo file) {
      long length = file.Length;
      if (length >= System.Math.Pow(2, 20)) {
        return System.Math.Round(length / (double) System.Math.Pow(2, 20), 2) + Localization.StringTable.nrc();
      }
      return System.Math.Round(length / (double) System.Math.Pow(2, 10), 1) + Localization.StringTable.nrd();
    }
    /// <summary>
    /// Converts each pixel to gray with 0.3/0.59/0.11 weights and stretches it between the two
    /// statistics scaled to 0–255. It then thresholds at 180. For example, with low 50, high 200
    /// and gray 170: (120 * 255) / 150 = 204, which becomes white. When high is not above low, the
    /// stretch is skipped.
    /// </summary>
    private System.Drawing.Bitmap BinarizeImage(System.Drawing.Image image) {
      System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image);
      System.Collections.Generic.Dictionary<string, double> statistics = Dialogs.ImageModelConfig.ComputeImageStatistics(bitmap);
      int low = System.Convert.ToInt32(statistics[Localization.StringTable.CachedText283()] * 255);
      int high = System.Convert.ToInt32(statistics[Localization.StringTable.mbr()] * 255);
      int width = bitmap.Width;
      int height = bitmap.Height;
      int range = high - low;
      for (int y = 0; y < height; y++) {
        for (int x = 0; x < width; x++) {
          System.Drawing.Color pixel = bitmap.GetPixel(x, y);
          int gray = (int) (pixel.R * 0.3 + pixel.G * 0.59 + pixel.B * 0.11);
          if (range > 0) {
            gray = (gray - low) * 255 / range;
          }
          if (gray > 180) {
            gray = 255;
          } else {
            gray = 0;
          }
          bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(gray, gray, gray));
        }
      }
      return bitmap;
    }
    private void SaveProcessedImage() {
      // Overwrites the source file with the black-and-white bitmap, then reloads it so both
      // pictures and sizes reflect the new file.
      processedImage.Save(imagePaths[currentIndex]);
      ShowImage(currentIndex);
    }
    private void ShowSizeFilterDialog() {
      App.Search.BindingSource binding = new App.Search.BindingSource(Localization.StringTable.nre(), false, true);
      // Accepts whole numbers from 1 to one billion, entered in kilobytes.
      binding.AddRule(new App.Controls.RangeValidator(1, 1000 * 1000 * 1000, Localization.StringTable.CachedText54()));
      binding.AddRule(new App.Controls.RegexValidator(Localization.StringTable.nrf(), Localization.StringTable.CachedText54()));
      App.Search.ModalDialog dialog = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.MEDIUM);
      dialog.SetTitle(Localization.StringTable.nrg());
      var intervalTextBox = dialog.AddTextField(Localization.StringTable.nrh(), 1f, Localization.StringTable.CachedText54(), false, Localization.StringTable.CachedText54(), binding).GetTextBox();
      dialog.SetCancelText(Localization.StringTable.CachedText207());
      dialog.SetResizable(false);
      dialog.AddButton(Localization.StringTable.nra(), null, (sender, e) => {
        if (!dialog.ValidateInputs()) {
          return;
        }
        // Runs only after validation passes, so the trimmed text is taken as an integer. It is
        // multiplied by 1000 to get bytes, so 250 means 250,000.
        int sizeInKb = System.Convert.ToInt32(intervalTextBox.Text.Trim());
        dialog.CloseDialog();
        FilterBySize(sizeInKb * 1000);
      }, Localization.StringTable.CachedText54(), Localization.StringTable.CachedText54());
      dialog.ShowDialog();
    }
    /// <summary>
    /// File lengths are read on a thread-pool task; the UI is touched only after the await. If no
    /// file matches, a message is shown and the current list and page stay as they were.
    /// </summary>
    private async void FilterBySize(int minSize) {
      System.Collections.Generic.List<string> matches = new System.Collections.Generic.List<string>();
      await System.Threading.Tasks.Task.Run(() => {
        foreach (string path in allImagePaths) {
          System.IO.FileInfo info = new System.IO.FileInfo(path);
          if (info.Length >= minSize) {
            matches.Add(path);
          }
        }
      });
      if (matches.Count == 0) {
        ControlFactory.ShowMessageDialog(Localization.StringTable.nrb(), Localization.StringTable.nra(), Localization.StringTable.CachedText54(), null, null);
        return;
      }
      imagePaths.Clear();
      pageComboBox.Items.Clear();
      // After filtering, entries are plain position numbers, unlike the "position of count" text
      // built for the starting list.
      for (int i = 0; i < matches.Count; i++) {
        pageComboBox.Items.Add((i + 1)+"");
      }
      imagePaths.AddRange(matches);
      // currentIndex still holds the old value here; ShowImage resets it and the combo selection
      // when loading completes.
      ShowImage(0);
    }
    private void ReplaceFromFile() {
      // The chosen image is written over the file at the current path, keeping that path. The page
      // is then reloaded so both views and sizes refresh.
      string path = imagePaths[currentIndex];
      System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog {
        Filter = CustomGraphics.COMMON_IMAGE_EXTENSIONS
      };
      if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
        (CustomGraphics.ImageFromFile(dialog.FileName)).Save(path);
        ShowImage(currentIndex);
        NotificationHelper.ShowNotification(Localization.StringTable.nri(), Localization.StringTable.nrj() + path + Localization.StringTable.CachedText128(), null);
      }
    }
    private void OnPreviousClick(object sender, System.EventArgs e) {
      ShowImage(currentIndex - 1);
    }
    private void OnNextClick(object sender, System.EventArgs e) {
      ShowImage(currentIndex + 1);
    }
    private void OnSaveClick(object sender, System.EventArgs e) {
      SaveProcessedImage();
    }
    private void OnFilterClick(object sender, System.EventArgs e) {
      ShowSizeFilterDialog();
    }
    private void OnReplaceClick(object sender, System.EventArgs e) {
      ReplaceFromFile();
    }
    private void OnCopyClick(object sender, System.EventArgs e) {
      // Guards against copying before the first image has loaded or after the list has shrunk.
      if (currentIndex < 0 || currentIndex >= imagePaths.Count) {
        return;
      }
      Common.CopyToClipboard(CustomGraphics.ImageFromFile(imagePaths[currentIndex]));
    }
  }
}
