/*
 * Reads a project path, a target version, a platform, an output directory, a label and a mode from
 * the options, then checks the path, version, platform, output directory and label. The label and
 * the mode start from table defaults. Load replaces the label only with a non-empty value and the
 * mode only when its option is present. Validate reads the stored fields, runs every check and
 * returns one failure with all messages, or success.
 */
using App.Search;
using Dialogs;
using Editor;
using OperationResult = Editor.OperationResult;
using Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace App.Validation
{
    class ProjectSettingsValidator : ICommandRequest
    {
        private string _projectFile;
        private string _targetVersion;
        private string _platform;
        private string _outputDirectory;
        /// <summary>
        /// Kept when the label option is absent or empty, so the label check fails only if this
        /// default is blank or the option gave whitespace.
        /// </summary>
        private string _label = StringTable.DefaultLabel();
        private string _mode = StringTable.CachedText54();
        public ProjectSettingsValidator()
        {
        }

        public string ProjectFile() => _projectFile;

        private void ProjectFile(string value) => _projectFile = value;
        public string TargetVersion() => _targetVersion;

        private void TargetVersion(string value) => _targetVersion = value;
        public string Platform() => _platform;

        private void Platform(string value) => _platform = value;
        public string OutputDirectory() => _outputDirectory;

        private void OutputDirectory(string value) => _outputDirectory = value;
        public string Label() => _label;

        private void Label(string value) => _label = value;
        public string Mode() => _mode;

        private void Mode(string value) => _mode = value;

        public void Load(CommandContext context)
        {
            ProjectFile(context.Options().GetLastValue(new string[]{StringTable.InputOption(), StringTable.InputOptionLong()}));
            TargetVersion(context.Options().GetLastValue(new string[]{StringTable.VersionOption(), StringTable.VersionOptionLong()}));
            Platform(context.Options().GetLastValue(new string[]{StringTable.PlatformOption(), StringTable.PlatformOptionLong()}));
            OutputDirectory(context.Options().GetLastValue(new string[]{StringTable.OutputDirectoryOption(), StringTable.OutputDirectoryOptionLong()}));
            var label = context.Options().GetLastValue(new string[]{StringTable.LabelOption(), StringTable.LabelOptionLong()});
            // IsNullOrEmpty is used, not IsNullOrWhiteSpace, so a label of "  " replaces the
            // default and then fails the label-required check in Validate.
            if (!string.IsNullOrEmpty(label))
            {
                Label(label);
            }
            // The mode is looked up under ModeOption and SharedOptionLong; when neither is
            // present, the table default stays.
            if (context.Options().HasAny(new string[]{StringTable.ModeOption(), StringTable.SharedOptionLong()}))
            {
                Mode(context.Options().GetLastValue(new string[]{StringTable.ModeOption(), StringTable.SharedOptionLong()}));
            }
        }

        public OperationResult Validate()
        {
            var valMessage = new List<string>();
            if (string.IsNullOrWhiteSpace(ProjectFile()))
            {
                valMessage.Add(StringTable.InputRequiredMessage());
            }

            // File.Exists is false for a null or empty path, so an omitted project path adds both
            // this message and the required one.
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

            // The platform must equal one of two table values by ordinal, case-sensitive equality;
            // whitespace-only values also reach this message.
            if (!string.IsNullOrEmpty(Platform()) && !Platform().Equals(StringTable.mie()) && !Platform().Equals(StringTable.mif()))
            {
                valMessage.Add(StringTable.PlatformInvalidPrefix() + Platform() + StringTable.PlatformInvalidSuffix());
            }

            // Unlike the project file, the output directory only has to be non-blank; nothing here
            // looks for it on disk.
            if (string.IsNullOrWhiteSpace(OutputDirectory()))
            {
                valMessage.Add(StringTable.OutputDirectoryRequiredMessage());
            }

            if (string.IsNullOrWhiteSpace(Label()))
            {
                valMessage.Add(StringTable.LabelRequiredMessage());
            }

            if (valMessage.Count > 0)
            {
                return OperationResult.CreateFailureFromList(valMessage);
            }
            return OperationResult.CreateSuccess();
        }
    }
}
