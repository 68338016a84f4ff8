/*
 * Shows a modal form for the application-wide export settings kept in static AppSettings fields,
 * together with a logo picker. Interval choices are shown as labels built in parallel with an
 * integer array: a stored number selects its label, and the chosen label is turned back into a
 * number on save. Saving validates the inputs, writes the fields, persists them with
 * WriteDefaults, copies a newly picked logo, reapplies the sync schedule and closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Search;
using ContentEditor.Properties;
using Editor;
using Localization;
using NiceViews;

namespace Dialogs
{
    internal class ExportSettingsDialog
    {
        public void ShowExportSettings()
        {
            List<string> shortLabels = new List<string> { StringTable.IntervalNoneShort() };
            List<string> longLabels = new List<string> { StringTable.IntervalNoneLong() };
            // Index i of intervals matches index i of both label lists. Entry 0 uses the none
            // labels and the loop formats the rest, so shortLabels[3] stands for 10, and on save
            // IndexOf that label gives 3 and therefore 10.
            int[] intervals = new int[] { 0, 2, 5, 10, 20, 60 };
            for (int i = 1; i < intervals.Length; i++)
            {
                shortLabels.Add(string.Format(StringTable.IntervalFormat(), intervals[i]));
                longLabels.Add(string.Format(StringTable.IntervalFormat(), intervals[i]));
            }

            List<string> pageLimits = new List<string>
            {
                StringTable.PageLimitChoice1(),
                StringTable.PageLimitChoice2(),
                StringTable.PageLimitChoice3(),
                StringTable.PageLimitChoice4(),
                StringTable.PageLimitChoice5(),
                StringTable.PageLimitChoice6(),
                StringTable.PageLimitChoice7(),
                StringTable.PageLimitChoice8(),
                StringTable.PageLimitChoice9(),
                StringTable.CachedText230()
            };
            ImagePicker logoSelector = new ImagePicker(AppSettings.discountFile, Resources.logo, 200);
            List<string> orderLabels = new List<string> { StringTable.PrecisionOption1(), StringTable.PrecisionOption2() };

            ModalDialog dialog = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);
            dialog.AddControl(logoSelector.Container, 1f, false, StringTable.CachedText54());
            dialog.AddTextField(StringTable.CompanyNameLabel(), 1f, AppSettings.companyName, false, StringTable.CompanyNameKey(),
                ValidationRules.CreateNameField(StringTable.GenericFieldName(), 1, 200, StringTable.NameRulePattern()));
            dialog.AddTextField(StringTable.ContactEmailLabel(), 1f, AppSettings.contactEmail, false, StringTable.ContactEmailKey(),
                ValidationRules.CreateNameField(StringTable.GenericFieldName(), 1, 200, StringTable.NameRulePattern()));
            dialog.AddComboField(StringTable.RetryLimitLabel(), shortLabels, 0.5f,
                shortLabels[ShuffleClass.IndexOfThis(intervals, AppSettings.retryLimit)], false, StringTable.RetryLimitKey(), null);
            dialog.AddComboField(StringTable.MinimumLengthLabel(), longLabels, 0.5f,
                longLabels[ShuffleClass.IndexOfThis(intervals, AppSettings.minimumLength)], false, StringTable.MinimumLengthKey(), null);
            dialog.AddComboField(StringTable.PageLimitLabel(), pageLimits, 0.5f, AppSettings.pageLimit.ToString(), false, StringTable.PageLimitKey(), null);
            // Stored precision is 1-based: 1 selects orderLabels[0] and 2 selects orderLabels[1],
            // and any other value makes the indexer throw. The save handler adds the 1 back.
            dialog.AddComboField(StringTable.PrecisionLabel(), orderLabels, 0.5f, orderLabels[AppSettings.precision - 1], false, StringTable.PrecisionKey(), null);
            dialog.SetTitle(StringTable.ExportSettingsNote());
            dialog.SetCancelText(StringTable.CachedText207());

            EventHandler saveSettings = (sender, e) =>
            {
                if (!dialog.ValidateInputs())
                {
                    return;
                }

                Dictionary<string, string> values = dialog.GetValues();
                AppSettings.companyName = values[StringTable.CompanyNameKey()];
                AppSettings.contactEmail = values[StringTable.ContactEmailKey()];
                AppSettings.retryLimit = intervals[shortLabels.IndexOf(values[StringTable.RetryLimitKey()])];
                AppSettings.minimumLength = intervals[longLabels.IndexOf(values[StringTable.MinimumLengthKey()])];
                // Convert.ToInt32 parses the chosen page-limit text, so each choice must read as a
                // whole number or FormatException is thrown.
                AppSettings.pageLimit = Convert.ToInt32(values[StringTable.PageLimitKey()]);
                AppSettings.precision = orderLabels.IndexOf(values[StringTable.PrecisionKey()]) + 1;
                // WriteDefaults runs once all six fields are set, so they are persisted together
                // before the logo copy and schedule update.
                AppSettings.WriteDefaults();

                if (logoSelector.HasFile)
                {
                    FileInfo logoFile = new FileInfo(logoSelector.FileName);
                    // The overwrite flag is true, so the picked file replaces whatever is at
                    // AppSettings.discountFile; if no new logo was picked, the existing file
                    // stays.
                    logoFile.CopyTo(AppSettings.discountFile, true);
                }

                SyncScheduler.GetSharedInstance().ApplySchedule();
                dialog.CloseDialog();
            };

            dialog.AddButton(StringTable.SaveButtonText(), null, saveSettings, StringTable.CachedText54(), StringTable.CachedText54());
            dialog.ShowDialog();
        }
    }
}
