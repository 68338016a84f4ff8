/*
 * Edits a Notebook's settings in a modal that Show rebuilds on every call. With no categories the
 * modal shows only a notice and a close button. Otherwise it offers an icon picker, validated text
 * fields, a category combo, locked and enabled check boxes, and a save button. The save callback
 * validates the inputs and stores a picked icon. It then checks that the daily limit is one of the
 * comma-separated sequence values, writes each field back to the Notebook and closes the modal.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

using Adapters;
using App.Search;
using Dialogs;
using Expressions;
using Lib;
using Localization;
using NiceViews;

namespace Editor
{
    class SettingsDialog
    {
        Notebook _subject = null;
        ModalDialog _modal = null;

        // objects
        Image _image = null;
        ImagePicker _imagePicker = null;

        public SettingsDialog(Notebook s)
        {
            _subject = s;
            _image = ContentEditor.Properties.Resources.content.Clone() as Image;
        }

        void buildModal()
        {
            TextInput txt = null;
            // The lambda captures the variable txt rather than its current null value, so it sees
            // the field assigned further down before any click can run it.
            EventHandler callback = (o, e) =>
            {
                if (!_modal.ValidateInputs())
                {
                    // Failed validation leaves the dialog open with nothing written.
                    return;
                }

                if (_imagePicker.HasFile)
                {
                    // Only images wider or taller than 502 pixels are resized. For example,
                    // 800x300 goes through ResizeImage, while a 502x502 image is saved from the
                    // picked file as is.
                    int maxSize = 502;

                    Image temp = CustomGraphics.ImageFromFile(_imagePicker.FileName);
                    if (temp.Width > maxSize || temp.Height > maxSize)
                    {
                        temp = CustomGraphics.ResizeImage(temp, new Size(maxSize, maxSize), true);
                        // The picked file's extension is appended to the temporary path used for
                        // the resized image.
                        string path = Path.GetTempFileName() + Path.GetExtension(_imagePicker.FileName);
                        
                        temp.Save(path);

                        _subject.SaveIcon(path);

                        // SaveIcon runs before the temporary file is deleted, so it must be done
                        // with the file by the time it returns.
                        temp.Dispose();

                        File.Delete(path);
                    }
                    else
                    {
                        _subject.SaveIcon(_imagePicker.FileName);
                    }
                }

                Dictionary<string, string> value = _modal.GetValues();

                // Split does not trim. With the sequence "5,10,20" a limit of 10 passes, but with
                // "5, 10, 20" the item is " 10" and the same limit fails.
                string[] sequence = value[StringTable.SequenceField()].Split(',');
                string dailyLimit = value[StringTable.DailyLimitField()];
                // This check runs after the icon is saved, so a rejected form still keeps a newly
                // picked icon.
                if (!sequence.Contains(dailyLimit))
                {
                    txt.SetErrorText(StringTable.ValueNotInSequenceText());
                    txt.SetErrorVisible(true);
                    return;
                }

                _subject.SetDisplayName(value[StringTable.DisplayNameField()]);
                _subject.SetTheme(value[StringTable.ThemeField()]);
                _subject.SetSequence(value[StringTable.SequenceField()]);
                _subject.SetDailyLimit(Convert.ToInt32(value[StringTable.DailyLimitField()]));
                // The combo lists GetCategoryNames, so the chosen name is mapped back to its index
                // in that same list.
                _subject.SetCurrentIndex(_subject.GetCategoryNames().IndexOf(value[StringTable.CategoryField()]));
                _subject.SetIsLocked(Convert.ToBoolean(value[StringTable.LockedField()]));
                _subject.SetIsEnabled(Convert.ToBoolean(value[StringTable.EnabledField()]));
                _subject.SetVersion(Convert.ToInt32(value[StringTable.VersionField()]));

                _modal.CloseDialog();
            };

            // This return comes before the picker and the save button are created, so the callback
            // cannot run without them.
            if (_subject.GetCategoryCount() == 0)
            {
                _modal = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
                _modal.AddLabel(StringTable.NoCategoriesText(), false, ContentAlignment.MiddleCenter, 1f, 1f, false, StringTable.CachedText54(), null);
                _modal.SetCancelText(StringTable.CloseText());
                return;
            }

            _modal = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);

            // elements
            _modal.AddLabel(StringTable.ProfileInfoTitle(), false, ContentAlignment.TopLeft, 0f, 1f, false, StringTable.CachedText54(), null);

            _imagePicker = new ImagePicker(_subject.GetIconPath(), _subject.HasIcon() ? _subject.LoadIcon() : ContentEditor.Properties.Resources.school, 150);
            _modal.AddControl(_imagePicker.Container, 1f, false, StringTable.CachedText54());

            _modal.AddTextField(StringTable.DisplayNameLabel(), 0.5f, _subject.GetDisplayName(), false, StringTable.DisplayNameField(), ValidationRules.TextWithOptions(StringTable.DisplayNameLabel(), null, 0));
            _modal.AddTextField(StringTable.ThemeLabel(), 0.5f, _subject.GetTheme(), false, StringTable.ThemeField(), ValidationRules.CreateLengthRule(StringTable.ThemeLabel(), 1, 30));
            _modal.AddTextField(StringTable.SequenceLabel(), 0.5f, _subject.GetSequence(), false, StringTable.SequenceField(), ValidationRules.CreateNumberField(StringTable.NumberFieldName()));
            // txt is kept so the save callback can show the sequence error under this field; the
            // rule allows 1 to 1000.
            txt = this._modal.AddTextField(StringTable.DailyLimitLabel(), 0.5f, _subject.GetDailyLimit().ToString(), false, StringTable.DailyLimitField(), ValidationRules.CreateIntegerField(StringTable.NumberFieldName(), 1, 1000));

            _modal.AddComboField(StringTable.CategoryLabel(), _subject.GetCategoryNames(), 0.5f, _subject.GetCurrentCategoryName(), false, StringTable.CategoryField(), null);

            // Version is limited to 1 through 5 by its integer rule.
            _modal.AddTextField(StringTable.VersionLabel(), 0.5f, _subject.GetVersion().ToString(), false, StringTable.VersionField(), ValidationRules.CreateIntegerField(StringTable.NumberFieldName(), 1, 5));
            _modal.AddControl(ControlFactory.CreateCheckBox(StringTable.LockedLabel(), 30, 0, 0, _subject.GetIsLocked()), 0.5f, false, StringTable.LockedField());
            _modal.AddControl(ControlFactory.CreateCheckBox(StringTable.EnabledLabel(), 30, 0, 0, _subject.GetIsEnabled()), 0.5f, false, StringTable.EnabledField());

            _modal.SetTitle(_subject.GetName() + StringTable.DescriptionSuffix());
            _modal.SetCancelText(StringTable.CloseText());
            _modal.AddButton(StringTable.SaveText(), null, callback, StringTable.CachedText54(), StringTable.CachedText54());
        }

        /// <summary>
        /// Each call replaces _modal and _imagePicker with new ones built from the Notebook's
        /// current values.
        /// </summary>
        public void Show()
        {
            buildModal();
            _modal.ShowDialog();
        }
    }
}
