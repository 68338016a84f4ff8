/*
 * Reads an input path, a version, a configuration value, a list of items and an owner from the
 * options and validates them. Load replaces the initial empty item list with whatever the items
 * option gives, and Validate reads only the stored fields. Every check runs and adds its own
 * message, and a non-empty message list becomes one failure.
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
    class ListSettingsValidator : ICommandRequest
    {
        private string _inputPath;
        private string _version;
        private string _configuration;
        private List<string> _items = new List<string>();
        private string _owner;
        public ListSettingsValidator()
        {
        }

        public string InputPath() => _inputPath;

        private void InputPath(string value) => _inputPath = value;
        public string Version() => _version;

        private void Version(string value) => _version = value;
        public string Configuration() => _configuration;

        private void Configuration(string value) => _configuration = value;
        public List<string> Items() => _items;

        private void Items(List<string> value) => _items = value;
        public string Owner() => _owner;

        private void Owner(string value) => _owner = value;

        public void Load(CommandContext context)
        {
            InputPath(context.Options().GetLastValue(new string[]{StringTable.InputOption(), StringTable.InputOptionLong()}));
            Version(context.Options().GetLastValue(new string[]{StringTable.VersionOption(), StringTable.VersionOptionLong()}));
            Configuration(context.Options().GetLastValue(new string[]{StringTable.PlatformOption(), StringTable.PlatformOptionLong()}));
            // Each value of the items option becomes one item. The new list replaces the one
            // created with the object rather than adding to it.
            Items(context.Options().GetValues(new string[]{StringTable.ItemsOption()}).ToList());
            // The owner is read from the alias option.
            Owner(context.Options().GetLastValue(new string[]{StringTable.AliasOption()}));
        }

        public OperationResult Validate()
        {
            var valMessage = new List<string>();
            if (string.IsNullOrWhiteSpace(InputPath()))
            {
                valMessage.Add(StringTable.InputRequiredMessage());
            }

            if (!File.Exists(InputPath()))
            {
                valMessage.Add(StringTable.InputNotFoundMessage());
            }

            if (string.IsNullOrWhiteSpace(Version()))
            {
                valMessage.Add(StringTable.VersionRequiredMessage());
            }

            BindingSource versionRule = ValidationRules.TextWithOptions(StringTable.VersionRuleTitle(), null, 0);
            if (!versionRule.IsValid(Version()))
            {
                valMessage.Add(StringTable.VersionInvalidMessage() + versionRule.Description());
            }

            if (string.IsNullOrWhiteSpace(Configuration()))
            {
                valMessage.Add(StringTable.PlatformRequiredMessage());
            }

            // The configuration must match one of two table values by ordinal, case-sensitive
            // equality. A whitespace-only value passes the guard and gets this message as well as
            // the required one.
            if (!string.IsNullOrEmpty(Configuration()) && !Configuration().Equals(StringTable.mie()) && !Configuration().Equals(StringTable.mif()))
            {
                valMessage.Add(StringTable.PlatformInvalidPrefix() + Configuration() + StringTable.PlatformInvalidSuffix());
            }

            // The owner is checked with the CreateTopicField rule titled by IdentifierRuleTitle,
            // not with the version rule used above.
            BindingSource ownerRule = ValidationRules.CreateTopicField(StringTable.IdentifierRuleTitle(), null);
            // Items are only counted, not checked one by one, so any non-empty list passes.
            if (Items() == null || Items().Count == 0)
            {
                valMessage.Add(StringTable.ItemsRequiredMessage());
            }

            if (string.IsNullOrWhiteSpace(Owner()))
            {
                valMessage.Add(StringTable.OwnerRequiredMessage());
            }
            else if (!ownerRule.IsValid(Owner()))
            {
                valMessage.Add(StringTable.OwnerInvalidMessage());
            }

            if (valMessage.Count > 0)
            {
                return OperationResult.CreateFailureFromList(valMessage);
            }
            return OperationResult.CreateSuccess();
        }
    }
}
