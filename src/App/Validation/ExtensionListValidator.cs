/*
 * Reads a folder path and any number of comma-separated extension lists from the options, then
 * checks that the path exists and that each extension is in the set LectureFileAttribute reports
 * as valid. Load appends to a list created with the object, so calling Load twice doubles the
 * extensions. Validate returns one failure with every message, or success.
 */
using Content;
using Editor;
using Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace App.Validation
{
    class ExtensionListValidator : ICommandRequest
    {
        private string _folder;
        private List<string> _extensions = new List<string>();

        public ExtensionListValidator()
        {
        }

        public string Folder() => _folder;

        private void Folder(string value) => _folder = value;
        public List<string> Extensions() => _extensions;

        private void Extensions(List<string> value) => _extensions = value;

        public void Load(CommandContext context)
        {
            Folder(context.Options().GetLastValue(new string[]{StringTable.FolderOption(), StringTable.FolderOptionLong()}));
            foreach (var value in context.Options().GetValues(new string[]{StringTable.ExtensionsOption(), StringTable.ExtensionsOptionLong()}))
            {
                // Every occurrence of the option adds its pieces. Split keeps empty pieces, so
                // "pdf,,txt" adds an empty string that Validate then reports as invalid.
                Extensions().AddRange(value.Split(new char[]{','}));
            }
        }

        public OperationResult Validate()
        {
            List<string> valMessages = new List<string>();
            if (string.IsNullOrWhiteSpace(Folder())) {
                valMessages.Add(StringTable.FolderRequiredMessage());
            } else if (!File.Exists(Folder()) && !Directory.Exists(Folder())) {
                valMessages.Add(StringTable.FolderNotFoundPrefix() + Folder() + StringTable.FolderNotFoundSuffix());
            }

            if (Extensions().Count > 0) {
                List<string> validExtensions = LectureFileAttribute.AllValidFileExtensions();
                foreach (var extension in Extensions()) {
                    // List.Contains uses default string equality, which is case-sensitive. The
                    // message lists all valid extensions joined by a table separator.
                    if (!validExtensions.Contains(extension)) {
                        valMessages.Add(StringTable.Quote() + extension + StringTable.ExtensionInvalidSuffix() + string.Join(StringTable.CachedText367(), validExtensions));
                    }
                }
            }

            if (valMessages.Count > 0) {
                return OperationResult.CreateFailureFromList(valMessages);
            }
            else {
                return OperationResult.CreateSuccess();
            }
        }
    }
}
