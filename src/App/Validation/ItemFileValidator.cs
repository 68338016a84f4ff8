using Editor;
using OperationResult = Editor.OperationResult;
using Localization;
using System.Collections.Generic;

namespace App.Validation
{
    /// <summary>
    /// Validates what BasicFileValidator does, and the path of a file the command reads or writes.
    /// </summary>
    class ItemFileValidator : BasicFileValidator
    {
        private string _filePath;

        public string FilePath() => _filePath;

        public override void Load(CommandContext context)
        {
            base.Load(context);
            _filePath = context.Options().GetLastValue(new string[]{StringTable.FileOption()});
        }

        public override OperationResult Validate()
        {
            OperationResult result = base.Validate();
            // Whether the file must exist depends on the command; reading a missing file fails
            // in the session with its own message.
            if (!string.IsNullOrWhiteSpace(FilePath()))
            {
                return result;
            }
            List<string> valMessage = result.Errors;
            valMessage.Add(StringTable.oyx());
            return OperationResult.CreateFailureFromList(valMessage);
        }
    }
}
