/*
 * Shows a modal form for editing the active content package's deployment and exam settings. Each
 * control is registered under a key with its starting value from DeploySettings, and text fields
 * also get a validation rule. The save button validates the inputs, collects every key/value pair
 * and passes them to ApplyObjectSettings before closing. Nothing is written to the package unless
 * a save succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.Search;
using Editor;
using Localization;
using NiceViews;

namespace Dialogs
{
    internal class ExamSettingsDialog
    {
        public void ShowExamSettings()
        {
            ModalDialog dialog = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);
            // The save handler below captures this package, so values are applied to whichever
            // package was active when the dialog opened.
            ContentPackage examSettings = AppEnvironment.ActiveProfile;

            // The 1f width fraction gives each section heading a full row, compared with 0.5f for
            // the fields.
            dialog.AddControl(ControlFactory.CreateLineLabel(StringTable.ContentSectionTitle(), 200, 0, 0), 1f, false, StringTable.CachedText54());
            dialog.AddTextField(StringTable.ContentNameLabel(), 0.5f, examSettings.DeploySettings.ContentName, false, StringTable.ContentNameKey(),
                ValidationRules.CreateNameField(StringTable.ContentNameLabel(), 2, 200, StringTable.TextRulePattern()));
            dialog.AddTextField(StringTable.ContentVersionLabel(), 0.5f, examSettings.DeploySettings.ContentVersion, false, StringTable.ContentVersionKey(),
                ValidationRules.CreateNameField(StringTable.ContentVersionLabel(), 2, 50, StringTable.TextRulePattern()));
            dialog.AddTextField(StringTable.ContentIdLabel(), 0.5f, examSettings.DeploySettings.ContentID, false, StringTable.ContentIdKey(),
                ValidationRules.CreateNameField(StringTable.ContentIdLabel(), 2, 20, StringTable.TextRulePattern()));
            // The company and syllabus rules are named with GenericFieldName rather than their own
            // label, unlike most fields here.
            dialog.AddTextField(StringTable.CompanyLabel(), 0.5f, examSettings.DeploySettings.CompanyName, false, StringTable.CompanyKey(),
                ValidationRules.CreateNameField(StringTable.GenericFieldName(), 2, 100, StringTable.TextRulePattern()));
            dialog.AddTextField(StringTable.AuthorIdLabel(), 0.5f, examSettings.DeploySettings.AuthorID, false, StringTable.AuthorIdKey(),
                ValidationRules.CreateNameField(StringTable.AuthorIdLabel(), 2, 20, StringTable.TextRulePattern()));
            // Revision is checked with CreateLengthRule and no text pattern, unlike the
            // pattern-based name fields around it.
            dialog.AddTextField(StringTable.RevisionLabel(), 0.5f, examSettings.DeploySettings.Revision, false, StringTable.RevisionKey(),
                ValidationRules.CreateLengthRule(StringTable.RevisionLabel(), 1, 20));
            dialog.AddTextField(StringTable.SeasonNameLabel(), 0.5f, examSettings.DeploySettings.SeasonName, false, StringTable.SeasonNameKey(),
                ValidationRules.CreateNameField(StringTable.SeasonNameLabel(), 2, 50, StringTable.TextRulePattern()));
            dialog.AddTextField(StringTable.SyllabusLabel(), 0.5f, examSettings.DeploySettings.Syllabus, false, StringTable.SyllabusKey(),
                ValidationRules.CreateNameField(StringTable.GenericFieldName(), 1, 50, StringTable.TextRulePattern()));

            // This rule is built separately so SetCanEmpty(true) can be called on it before it is
            // attached to the field.
            var licensedServerRule = ValidationRules.CreateWordField(StringTable.LicensedServerLabel(), 1, 100, StringTable.LicensedServerPattern());
            licensedServerRule.SetCanEmpty(true);
            dialog.AddTextField(StringTable.LicensedServerLabel(), 0.5f, examSettings.DeploySettings.LicensedServer, false, StringTable.LicensedServerKey(), licensedServerRule);

            dialog.AddControl(ControlFactory.CreateLineLabel(StringTable.ExamSectionTitle(), 200, 0, 0), 1f, false, StringTable.CachedText54());
            // The choices come from ContentPackage.ManagedFileNames, and the key comes from
            // QuizKeys rather than StringTable. GetValues reports each value under the key its
            // control was given.
            dialog.AddComboField(StringTable.ExamModeLabel(), ContentPackage.ManagedFileNames.ToList(), 0.5f, examSettings.DeploySettings.DefaultExamMode, false, QuizKeys.DefaultExamModeKey, null);
            dialog.AddTextField(StringTable.ExampleUsernameLabel(), 0.5f, examSettings.DeploySettings.DefaultExampleUsername, false, StringTable.ExampleUsernameKey(),
                ValidationRules.CreateNameField(StringTable.GenericFieldName(), 2, 50, StringTable.TextRulePattern()));

            // The picker starts from the stored exam-time text and is added under ExamTimeKey, so
            // GetValues returns it with the other fields.
            DateTimePicker examTimePicker = ControlFactory.CreateDatePicker(0, 0, 0);
            examTimePicker.Text = examSettings.DeploySettings.DefaultExamTime;
            dialog.AddControl(examTimePicker, 0.5f, true, StringTable.ExamTimeKey());

            AddCheckBox(dialog, StringTable.EnableExamModeLabel(), examSettings.DeploySettings.EnableExamMode, StringTable.EnableExamModeKey());
            AddCheckBox(dialog, StringTable.EnableExamTimeLabel(), examSettings.DeploySettings.EnableExamTime, StringTable.EnableExamTimeKey());
            AddCheckBox(dialog, StringTable.EnableShuffleQuestionLabel(), examSettings.DeploySettings.EnableShuffleQuestion, StringTable.EnableShuffleQuestionKey());
            AddCheckBox(dialog, StringTable.EnableShuffleOptionLabel(), examSettings.DeploySettings.EnableShuffleOption, StringTable.EnableShuffleOptionKey());
            AddCheckBox(dialog, StringTable.DefaultShuffleQuestionLabel(), examSettings.DeploySettings.DefaultShuffleQuestion, StringTable.DefaultShuffleQuestionKey());
            AddCheckBox(dialog, StringTable.DefaultShuffleOptionLabel(), examSettings.DeploySettings.DefaultShuffleOption, StringTable.DefaultShuffleOptionKey());

            dialog.SetTitle(StringTable.ExamSettingsNote());
            dialog.SetCancelText(StringTable.CachedText207());

            // Returning early when validation fails keeps the dialog open with what the user
            // entered. Only a valid form is applied and closed.
            EventHandler saveExamSettings = (sender, e) =>
            {
                if (!dialog.ValidateInputs())
                {
                    return;
                }

                Dictionary<string, string> values = dialog.GetValues();
                // The dictionary is keyed by the keys given to each control above and is passed
                // whole to ApplyObjectSettings.
                examSettings.ApplyObjectSettings(values);
                dialog.CloseDialog();
            };

            dialog.AddButton(StringTable.SaveButtonText(), null, saveExamSettings, StringTable.CachedText54(), StringTable.CachedText54());
            dialog.ShowDialog();
        }

        /// <summary>
        /// Every check box gets the same size and position arguments and a half-row width; only its
        /// text, checked state and key differ.
        /// </summary>
        private void AddCheckBox(ModalDialog dialog, string text, bool isChecked, string key)
        {
            CheckBox checkBox = ControlFactory.CreateCheckBox(text, 30, 0, 0, isChecked);
            dialog.AddControl(checkBox, 0.5f, false, key);
        }
    }
}
