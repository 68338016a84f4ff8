/*
 * Reads a project path, a target version, a platform value, an enable switch and a label from the
 * options, then validates them together. The label can come from a value option or from a file.
 * The file is read second, so it wins when it exists. Validate requires the label only when the
 * switch was given; every other check runs regardless, and all messages go into one failure.
 */
using App.Search;
using Dialogs;
using Editor;
using OperationResult = Editor.OperationResult;
using Localization;
using System;
using System.Collections.Generic;
using System.IO;

namespace App.Validation
{
    class FlagSettingsValidator : ICommandRequest
    {
        private string _projectFile;
        private string _targetVersion;
        private string _configPath;
        private string _label;
        private bool _isEnabled;
        public FlagSettingsValidator()
        {
        }

        public string ProjectFile() => _projectFile;

        private void ProjectFile(string value) => _projectFile = value;
        public string TargetVersion() => _targetVersion;

        private void TargetVersion(string value) => _targetVersion = value;
        public string ConfigPath() => _configPath;

        private void ConfigPath(string value) => _configPath = value;
        public string Label() => _label;

        private void Label(string value) => _label = value;
        public bool IsEnabled() => _isEnabled;

        private void IsEnabled(bool value) => _isEnabled = value;

        public void Load(CommandContext context)
        {
            ProjectFile(context.Options().GetLastValue(new string[]{StringTable.InputOption(), StringTable.InputOptionLong()}));
            TargetVersion(context.Options().GetLastValue(new string[]{StringTable.VersionOption(), StringTable.VersionOptionLong()}));
            ConfigPath(context.Options().GetLastValue(new string[]{StringTable.PlatformOption(), StringTable.PlatformOptionLong()}));
            // The switch carries no value: it is true when either spelling of the option is
            // present at all.
            IsEnabled(context.Options().HasAny(new string[]{StringTable.EnableOption(), StringTable.EnableOptionLong()}));
            if (context.Options().HasAny(new string[]{StringTable.ValueOption()}))
            {
                Label(context.Options().GetLastValue(new string[]{StringTable.ValueOption()}));
            }
            if (context.Options().HasAny(new string[]{StringTable.FileOption()}))
            {
                var filePath = context.Options().GetLastValue(new string[]{StringTable.FileOption()});
                // If the named file is missing, the label stays as the value option left it, or
                // null, and Load reports nothing.
                if (File.Exists(filePath))
                {
                    // File contents are trimmed, so a file holding only whitespace gives an empty
                    // label, which fails the enabled check.
                    Label(File.ReadAllText(filePath).Trim());
                }
            }
        }

        public OperationResult Validate()
        {
            var valMessage = new List<string>();
            if (string.IsNullOrWhiteSpace(ProjectFile()))
            {
                valMessage.Add(StringTable.InputRequiredMessage());
            }

            if (!File.Exists(ProjectFile()))
            {
                valMessage.Add(StringTable.InputNotFoundMessage());
            }

            if (string.IsNullOrWhiteSpace(TargetVersion()))
            {
                valMessage.Add(StringTable.VersionRequiredMessage());
            }

            BindingSource versionRule = ValidationRules.TextWithOptions(StringTable.VersionRuleTitle(), null, 0);
            if (!versionRule.IsValid(TargetVersion()))
            {
                valMessage.Add(StringTable.VersionInvalidMessage() + versionRule.Description());
            }

            if (string.IsNullOrWhiteSpace(ConfigPath()))
            {
                valMessage.Add(StringTable.PlatformRequiredMessage());
            }

            // Only a non-empty value reaches QuizKeys.IsSpecialValue; a whitespace-only value gets
            // this message besides the required one.
            if (!string.IsNullOrEmpty(ConfigPath()) && !QuizKeys.IsSpecialValue(ConfigPath()))
            {
                valMessage.Add(StringTable.PlatformInvalidPrefix() + ConfigPath() + StringTable.PlatformUnknownSuffix());
            }

            // IsNullOrEmpty is used here, so a label of spaces given through the value option
            // counts as present. Without the switch, no label is needed at all.
            if (IsEnabled() && string.IsNullOrEmpty(Label()))
            {
                valMessage.Add(StringTable.LabelRequiredWhenEnabledMessage());
            }

            if (valMessage.Count > 0)
            {
                return OperationResult.CreateFailureFromList(valMessage);
            }
            return OperationResult.CreateSuccess();
        }
    }
}
