/*
 * Reads a project path, a target version, a platform and a mode from the options, lowercases the
 * mode and validates all four. Validate reads the stored fields, runs every check and returns one
 * failure with all messages, or success.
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
    class ModeSettingsValidator : ICommandRequest
    {
        private string _projectFile;
        private string _targetVersion;
        private string _platform;
        /// <summary>
        /// Load overwrites this default with whatever the mode option gives, even empty, and
        /// Validate then reports that value.
        /// </summary>
        private string _mode = StringTable.DefaultModeValue();
        public ModeSettingsValidator()
        {
        }

        public string ProjectFile() => _projectFile;

        private void ProjectFile(string value) => _projectFile = value;
        public string TargetVersion() => _targetVersion;

        private void TargetVersion(string value) => _targetVersion = value;
        public string Platform() => _platform;

        private void Platform(string value) => _platform = value;
        public string Mode() => _mode;

        private void Mode(string value) => _mode = value;

        public void Load(CommandContext context)
        {
            ProjectFile(context.Options().GetLastValue(new string[]{StringTable.InputOption(), StringTable.InputOptionLong()}));
            TargetVersion(context.Options().GetLastValue(new string[]{StringTable.VersionOption(), StringTable.VersionOptionLong()}));
            Platform(context.Options().GetLastValue(new string[]{StringTable.PlatformOption(), StringTable.PlatformOptionLong()}));
            if (context.Options().HasAny(new string[]{StringTable.ModeSelectOption(), StringTable.ModeSelectOptionLong()}))
            {
                Mode(context.Options().GetLastValue(new string[]{StringTable.ModeSelectOption(), StringTable.ModeSelectOptionLong()}));
            }
            // Lowercasing applies to the default as well as to a given value, and IsNullOrEmpty
            // keeps ToLower off a null value. A given "ALT" becomes "alt" before Validate compares
            // it.
            if (!string.IsNullOrEmpty(Mode()))
            {
                Mode(Mode().ToLower());
            }
        }

        public OperationResult Validate()
        {
            var valMessage = new List<string>();
            if (string.IsNullOrWhiteSpace(ProjectFile()))
            {
                valMessage.Add(StringTable.InputRequiredMessage());
            }

            // File.Exists is false for a null or empty path, so an omitted project path adds two
            // messages.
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

            if (string.IsNullOrWhiteSpace(Platform()))
            {
                valMessage.Add(StringTable.PlatformRequiredMessage());
            }

            // The platform must equal one of two table values exactly; a whitespace-only platform
            // gets this message besides the required one.
            if (!string.IsNullOrEmpty(Platform()) && !Platform().Equals(StringTable.mie()) && !Platform().Equals(StringTable.mif()))
            {
                valMessage.Add(StringTable.PlatformInvalidPrefix() + Platform() + StringTable.PlatformInvalidSuffix());
            }

            // Both comparisons are ordinal and case-sensitive, so the lowercased mode can match
            // only if DefaultModeValue and AlternateModeValue are lowercase too. An empty mode is
            // reported with nothing between the prefix and the suffix.
            if (string.IsNullOrEmpty(Mode()) || (!Mode().Equals(StringTable.DefaultModeValue()) && !Mode().Equals(StringTable.AlternateModeValue())))
            {
                valMessage.Add(StringTable.ModeInvalidPrefix() + Mode() + StringTable.ModeInvalidSuffix());
            }

            if (valMessage.Count > 0)
            {
                return OperationResult.CreateFailureFromList(valMessage);
            }
            return OperationResult.CreateSuccess();
        }
    }
}
