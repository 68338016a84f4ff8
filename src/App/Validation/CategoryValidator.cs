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
    /// Checks a command on one category of a notebook: the package, the collection kind
    /// (OutputMode), the notebook (TargetPath) and the category (CultureName). Options and
    /// messages are those of the other category commands.
    /// </summary>
    internal class CategoryValidator : ICommandRequest
    {
        private string sourcePath;

        private string cultureName;

        private string outputMode;

        private string targetPath;

        public string SourcePath { get { return sourcePath; } private set { sourcePath = value; } }

        public string CultureName { get { return cultureName; } private set { cultureName = value; } }

        public string OutputMode { get { return outputMode; } private set { outputMode = value; } }

        public string TargetPath { get { return targetPath; } private set { targetPath = value; } }

        public void Load(CommandContext context)
        {
            SourcePath = context.Options().GetLastValue(new string[] {
                        StringTable.oua(),
                        StringTable.oub()
                    });
            CultureName = context.Options().GetLastValue(new string[] {
                        StringTable.oup(),
                        StringTable.ouq()
                    });
            OutputMode = context.Options().GetLastValue(new string[] {
                        StringTable.ovw(),
                        StringTable.otz()
                    });
            TargetPath = context.Options().GetLastValue(new string[] {
                        StringTable.ovs(),
                        StringTable.ova()
                    });
        }

        public OperationResult Validate()
        {
            List<string> errors = new List<string>();
            if (string.IsNullOrWhiteSpace(SourcePath))
            {
                errors.Add(StringTable.oug());
            }

            if (!File.Exists(SourcePath))
            {
                errors.Add(StringTable.ouh());
            }

            BindingSource rule = ValidationRules.TextWithOptions(StringTable.mse(), null, 0);
            if (string.IsNullOrWhiteSpace(CultureName))
            {
                errors.Add(StringTable.oyj());
            }

            else if (!rule.IsValid(CultureName))
            {
                errors.Add(StringTable.ous() + CultureName + StringTable.ouu() + rule.Description());
            }

            if (string.IsNullOrWhiteSpace(OutputMode))
            {
                errors.Add(StringTable.oye());
            }

            if (!string.IsNullOrEmpty(OutputMode) && !OutputMode.Equals(StringTable.mie()) && !OutputMode.Equals(StringTable.mif()))
            {
                errors.Add(StringTable.oyf() + OutputMode + StringTable.oyg());
            }

            // As in the other category validators, the rule changes between the category and the
            // notebook checks.
            rule.SetName(StringTable.mrj());
            if (string.IsNullOrWhiteSpace(TargetPath))
            {
                errors.Add(StringTable.oyk());
            }

            else if (!rule.IsValid(TargetPath))
            {
                errors.Add(StringTable.nue() + TargetPath + StringTable.ouu() + rule.Description());
            }

            if (errors.Count > 0)
            {
                return OperationResult.CreateFailureFromList(errors);
            }

            return OperationResult.CreateSuccess();
        }
    }
}
