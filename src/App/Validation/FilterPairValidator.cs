/*
 * Reads an input path, a name, an alias and a platform from the options and validates them,
 * including a check that the alias differs from the name. Load stores the values, and Validate
 * reads only those and runs every check, collecting all messages before it returns one success or
 * failure. The alias is held to the same rule as the name, through the rule object built once for
 * the name.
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
    class FilterPairValidator : ICommandRequest
    {
        private string _sourceFile;
        private string _name;
        private string _alias;
        private string _filter;
        public FilterPairValidator()
        {
        }

        public string SourceFile() => _sourceFile;

        private void SourceFile(string value) => _sourceFile = value;
        public string Name() => _name;

        private void Name(string value) => _name = value;
        public string Alias() => _alias;

        private void Alias(string value) => _alias = value;
        public string Filter() => _filter;

        private void Filter(string value) => _filter = value;

        public void Load(CommandContext context)
        {
            SourceFile(context.Options().GetLastValue(new string[]{StringTable.InputOption(), StringTable.InputOptionLong()}));
            Name(context.Options().GetLastValue(new string[]{StringTable.VersionOption(), StringTable.VersionOptionLong()}));
            Alias(context.Options().GetLastValue(new string[]{StringTable.AliasOption()}));
            Filter(context.Options().GetLastValue(new string[]{StringTable.PlatformOption(), StringTable.PlatformOptionLong()}));
        }

        public OperationResult Validate()
        {
            var valMessage = new List<string>();
            if (string.IsNullOrWhiteSpace(SourceFile()))
            {
                valMessage.Add(StringTable.InputRequiredMessage());
            }

            // File.Exists is false for a null or empty path, so an omitted input yields both this
            // message and the required one.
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

            if (string.IsNullOrWhiteSpace(Alias()))
            {
                valMessage.Add(StringTable.AliasRequiredMessage());
            }
            else if (!nameRule.IsValid(Alias()))
            {
                valMessage.Add(StringTable.AliasInvalidMessage() + nameRule.Description());
            }

            // Both values are lowercased before comparing, so name "Alpha" and alias "alpha" are
            // reported as the same. The null checks keep ToLower from being called on a missing
            // value.
            if (Alias() != null && Name() != null && Alias().ToLower().Equals(Name().ToLower()))
            {
                valMessage.Add(StringTable.AliasSameAsNameMessage());
            }

            if (string.IsNullOrWhiteSpace(Filter()))
            {
                valMessage.Add(StringTable.PlatformRequiredMessage());
            }

            // A whitespace-only platform passes the IsNullOrEmpty guard, so it gets this message
            // as well as the required one.
            if (!string.IsNullOrEmpty(Filter()) && !QuizKeys.IsSpecialValue(Filter()))
            {
                valMessage.Add(StringTable.PlatformInvalidPrefix() + Filter() + StringTable.PlatformUnknownSuffix());
            }

            if (valMessage.Count > 0)
            {
                return OperationResult.CreateFailureFromList(valMessage);
            }
            return OperationResult.CreateSuccess();
        }
    }
}
