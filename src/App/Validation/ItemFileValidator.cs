using App.Search;
using Dialogs;
using Editor;
using OperationResult = Editor.OperationResult;
using Localization;
using System.Collections.Generic;
using System.IO;

namespace App.Validation
{
    /// <summary>
    /// Validates a source file, a name, a filter and the path of a file the command reads or
    /// writes. Name and filter use the options and messages of BasicFileValidator.
    /// </summary>
    class ItemFileValidator : SettingsBase2
    {
        private string _sourceFile;
        private string _name;
        private string _filter;
        private string _filePath;
        public ItemFileValidator()
        {
        }

        public string SourceFile() => _sourceFile;

        private void SourceFile(string value) => _sourceFile = value;
        public string Name() => _name;

        private void Name(string value) => _name = value;
        public string Filter() => _filter;

        private void Filter(string value) => _filter = value;
        public string FilePath() => _filePath;

        private void FilePath(string value) => _filePath = value;

        public void Load(CommandContext context)
        {
            SourceFile(context.Options().GetLastValue(new string[]{StringTable.InputOption(), StringTable.InputOptionLong()}));
            Name(context.Options().GetLastValue(new string[]{StringTable.VersionOption(), StringTable.VersionOptionLong()}));
            Filter(context.Options().GetLastValue(new string[]{StringTable.PlatformOption(), StringTable.PlatformOptionLong()}));
            FilePath(context.Options().GetLastValue(new string[]{StringTable.FileOption()}));
        }

        public OperationResult Validate()
        {
            var valMessage = new List<string>();
            if (string.IsNullOrWhiteSpace(SourceFile()))
            {
                valMessage.Add(StringTable.InputRequiredMessage());
            }

            if (!File.Exists(SourceFile()))
            {
                valMessage.Add(StringTable.InputNotFoundMessage());
            }

            if (string.IsNullOrWhiteSpace(Name()))
            {
                valMessage.Add(StringTable.VersionRequiredMessage());
            }

            BindingSource nameRule = ValidationRules.TextWithOptions(StringTable.VersionRuleTitle(), null, 0);
            if (!nameRule.IsValid(Name()))
            {
                valMessage.Add(StringTable.VersionInvalidMessage() + nameRule.Description());
            }

            if (string.IsNullOrWhiteSpace(Filter()))
            {
                valMessage.Add(StringTable.PlatformRequiredMessage());
            }

            if (!string.IsNullOrEmpty(Filter()) && !QuizKeys.IsSpecialValue(Filter()))
            {
                valMessage.Add(StringTable.PlatformInvalidPrefix() + Filter() + StringTable.PlatformUnknownSuffix());
            }

            // Whether the file must exist depends on the command; reading a missing file fails
            // in the session with its own message.
            if (string.IsNullOrWhiteSpace(FilePath()))
            {
                valMessage.Add(StringTable.oyx());
            }

            if (valMessage.Count > 0)
            {
                return OperationResult.CreateFailureFromList(valMessage);
            }
            return OperationResult.CreateSuccess();
        }
    }
}
