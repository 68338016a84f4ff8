/*
 * Gathers an input path, a version, a platform and a list of entry strings from the command
 * options, then validates them all at once. Entries can come from three options: a JSON array, a
 * separated list or a file. Load applies them in that order, so a later source replaces an earlier
 * one. Validate reads only the fields Load stored and adds one message per failed check, including
 * one per bad entry, before returning a single success or failure.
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
    class DependencyListValidator : ICommandRequest
    {
        private string _listPath;
        private string _version;
        private string _platform;
        /// <summary>
        /// Stays null until one of the entry sources in Load is present; Validate treats null and
        /// empty alike.
        /// </summary>
        private List<string> _entries;
        public DependencyListValidator()
        {
        }

        public string ListPath() => _listPath;

        private void ListPath(string value) => _listPath = value;
        public string Version() => _version;

        private void Version(string value) => _version = value;
        public string Platform() => _platform;

        private void Platform(string value) => _platform = value;
        public List<string> Entries() => _entries;

        private void Entries(List<string> value) => _entries = value;

        public void Load(CommandContext context)
        {
            ListPath(context.Options().GetLastValue(new string[]{StringTable.InputOption(), StringTable.InputOptionLong()}));
            Version(context.Options().GetLastValue(new string[]{StringTable.VersionOption(), StringTable.VersionOptionLong()}));
            Platform(context.Options().GetLastValue(new string[]{StringTable.PlatformOption(), StringTable.PlatformOptionLong()}));
            if (context.Options().HasAny(new string[]{StringTable.ValueOption()}))
            {
                // Malformed JSON makes the deserializer throw, and nothing in Load catches the
                // exception.
                Entries(Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(context.Options().GetLastValue(new string[]{StringTable.ValueOption()})));
            }
            if (context.Options().HasAny(new string[]{StringTable.ListOption()}))
            {
                // The whole value is trimmed once, then split on two separators with empty pieces
                // dropped; the pieces themselves are not trimmed. When Semicolon() yields ';',
                // "a;b;;c " gives the three entries a, b and c.
                Entries(context.Options().GetLastValue(new string[]{StringTable.ListOption()}).Trim().Split(new string[]{StringTable.Semicolon(), StringTable.CachedText148()}, StringSplitOptions.RemoveEmptyEntries).ToList());
            }
            if (context.Options().HasAny(new string[]{StringTable.FileOption()}))
            {
                var filePath = context.Options().GetLastValue(new string[]{StringTable.FileOption()});
                // A path that does not exist leaves Entries as the value or list option set it,
                // and Load reports nothing.
                if (File.Exists(filePath))
                {
                    var contents = File.ReadAllText(filePath).Trim();
                    // Contents that begin and end with the two marker strings are parsed as a JSON
                    // array; anything else falls through to the separator split. The return only
                    // skips that split, because this is the last step of Load.
                    if (contents.StartsWith(StringTable.CachedText234()) && contents.EndsWith(StringTable.CachedText235()))
                    {
                        Entries(Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(contents));
                        return;
                    }
                    Entries(contents.Split(new string[]{StringTable.Semicolon(), StringTable.CachedText148()}, StringSplitOptions.RemoveEmptyEntries).ToList());
                }
            }
        }

        public OperationResult Validate()
        {
            var valMessage = new List<string>();
            if (string.IsNullOrWhiteSpace(ListPath()))
            {
                valMessage.Add(StringTable.InputRequiredMessage());
            }

            if (!File.Exists(ListPath()))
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

            if (string.IsNullOrWhiteSpace(Platform()))
            {
                valMessage.Add(StringTable.PlatformRequiredMessage());
            }

            // The platform must equal one of two table values by ordinal, case-sensitive equality,
            // so a differently cased value is reported; a whitespace-only value reaches this
            // message too.
            if (!string.IsNullOrEmpty(Platform()) && !Platform().Equals(StringTable.mie()) && !Platform().Equals(StringTable.mif()))
            {
                valMessage.Add(StringTable.PlatformInvalidPrefix() + Platform() + StringTable.PlatformInvalidSuffix());
            }

            if (Entries() == null || Entries().Count == 0)
            {
                valMessage.Add(StringTable.EntriesRequiredMessage());
            }
            else
            {
                // Each entry is tested on its own, so a list with three bad entries adds three
                // messages, each quoting its entry.
                BindingSource entryRule = ValidationRules.CreateTopicField(StringTable.IdentifierRuleTitle(), null);
                foreach (var entry in Entries())
                {
                    if (!entryRule.IsValid(entry))
                    {
                        valMessage.Add(StringTable.Quote() + entry + StringTable.EntryInvalidSuffix());
                    }
                }
            }

            if (valMessage.Count > 0)
            {
                return OperationResult.CreateFailureFromList(valMessage);
            }
            return OperationResult.CreateSuccess();
        }
    }
}
