/*
 * Reads an input path, a version name and a platform value from the command options, then checks
 * them and returns one success or one failure carrying every message found. Load fills the three
 * private fields and Validate reads only them, so Load has to run first. Each check runs whatever
 * the earlier ones found, so a single bad value can add more than one message.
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
    class BasicFileValidator : ICommandRequest
    {
        private string _sourceFile;
        private string _name;
        private string _filter;
        public BasicFileValidator()
        {
        }

        public string SourceFile() => _sourceFile;

        private void SourceFile(string value) => _sourceFile = value;
        public string Name() => _name;

        private void Name(string value) => _name = value;
        public string Filter() => _filter;

        private void Filter(string value) => _filter = value;

        public virtual void Load(CommandContext context)
        {
            SourceFile(context.Options().GetLastValue(new string[]{StringTable.InputOption(), StringTable.InputOptionLong()}));
            Name(context.Options().GetLastValue(new string[]{StringTable.VersionOption(), StringTable.VersionOptionLong()}));
            Filter(context.Options().GetLastValue(new string[]{StringTable.PlatformOption(), StringTable.PlatformOptionLong()}));
        }

        public virtual OperationResult Validate()
        {
            var valMessage = new List<string>();
            if (string.IsNullOrWhiteSpace(SourceFile()))
            {
                valMessage.Add(StringTable.InputRequiredMessage());
            }

            // File.Exists returns false for a null or empty path, so an omitted input adds this
            // message as well as the required message above.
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

            // The guard uses IsNullOrEmpty, not IsNullOrWhiteSpace, so a platform of only spaces
            // gets both the required message and this one, while an absent platform gets only the
            // required one.
            if (!string.IsNullOrEmpty(Filter()) && !QuizKeys.IsSpecialValue(Filter()))
            {
                valMessage.Add(StringTable.PlatformInvalidPrefix() + Filter() + StringTable.PlatformUnknownSuffix());
            }

            // A non-empty list becomes one failure holding all messages in check order; only an
            // empty list yields success.
            if (valMessage.Count > 0)
            {
                return OperationResult.CreateFailureFromList(valMessage);
            }
            return OperationResult.CreateSuccess();
        }
    }
}
