/*
 * Edits a course topic's image, folder name, subtitle and home-page visibility in a modal dialog.
 * Show rebuilds the dialog from the topic's current values on every call. The save handler then
 * checks the inputs, stores any newly picked image, copies the field values back to the topic and
 * closes.
 */
using Content;
using Localization;
using App.Search;
using Dialogs;
using Expressions;
using NiceViews;
using System.Drawing;
using System.Windows.Forms;

namespace Editor
{
	class MaterialPropertiesDialog
	{
		CourseTopic module;
		ModalDialog dialog;
		Image defaultImage;
		ImagePicker imagePicker;

		public MaterialPropertiesDialog(CourseTopic source)
		{
			module = source;
			defaultImage = ContentEditor.Properties.Resources.content.Clone() as Image;
		}

		private void BuildDialog()
		{
			dialog = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);
			dialog.SetTitle(StringTable.npc());
			// Starts from the topic's own image when it has one, otherwise from a built-in
			// resource picture.
			imagePicker = new ImagePicker(module.GetImagePath(), module.HasImage() ? module.LoadImage() : ContentEditor.Properties.Resources.school);
			dialog.AddControl(imagePicker.Container);
			dialog.AddTextField(StringTable.npd(), 0.5F, module.FolderName, false, StringTable.npe(), ValidationRules.TextWithOptions(StringTable.npd(), null, 0));
			// The subtitle must be 1 to 30 characters long, or saving is refused.
			dialog.AddTextField(StringTable.ncr(), 0.5F, module.Subtitle, false, StringTable.mmg(), ValidationRules.CreateLengthRule(StringTable.ncr(), 1, 30));
			var showOnHome = ControlFactory.CreateCheckBox(StringTable.npf(), 30, 0, 0, module.IsVisible);
			dialog.AddControl(showOnHome, 0.5F);
			dialog.SetTitle(module.Name + StringTable.npg());
			dialog.SetCancelText(StringTable.ltr());
			dialog.AddButton(StringTable.mwm(), null, (x, e) =>
			{
				// Returning here leaves the dialog open and the topic untouched, since nothing is
				// written before validation passes.
				if (!dialog.ValidateInputs())
				{
					return;
				}
				if (imagePicker.HasFile)
				{
					int width = 502;
					Image image = CustomGraphics.ImageFromFile(imagePicker.FileName);
					// A resize happens when either side exceeds 502 pixels: 800×400 is resized,
					// while 502×300 is saved straight from the picked file.
					if (image.Width > width || image.Height > width)
					{
						image = CustomGraphics.ResizeImage(image, new Size(width, width), true);
						// The resized copy is written to a temporary path that keeps the picked
						// file's extension, handed to SaveImage, then deleted.
						string filename = System.IO.Path.GetTempFileName() + System.IO.Path.GetExtension(imagePicker.FileName);
						image.Save(filename);
						module.SaveImage(filename);
						image.Dispose();
						System.IO.File.Delete(filename);
					}
					else
					{
						module.SaveImage(imagePicker.FileName);
					}
				}
				var values = dialog.GetValues();
				// Values are read by the field keys passed to AddTextField in BuildDialog, so both must
				// stay the same.
				module.FolderName = values[StringTable.npe()];
				module.Subtitle = values[StringTable.mmg()];
				module.IsVisible = showOnHome.Checked;
				dialog.CloseDialog();
			});
		}

		public void Show()
		{
			BuildDialog();
			dialog.ShowDialog();
		}
	}
}
