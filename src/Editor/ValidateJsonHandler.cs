/*
 * Imports a JSON template into a session and writes the result to an output path. The output file
 * name is checked against the rule from CreateShortTitle first. The template JSON is then parsed,
 * and only after that is the input session restored and Import called. Failures at either check
 * return status 40 before the session is touched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Editor
{
    internal class ValidateJsonHandler : App.Validation.CommandHandler<Expressions.ReportSettings>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.nxt();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nyh();
        }

        protected override int Execute(CommandContext context, Expressions.ReportSettings typedRequestModel)
        {
            string inputPath = typedRequestModel.InputPath;
            string outputPath = typedRequestModel.OutputPath;
            // Only the final path segment is checked; Path.GetFileName("out/report") gives
            // "report".
            string outputFileName = Path.GetFileName(outputPath);
            App.Search.BindingSource nameRule = Dialogs.ValidationRules.CreateShortTitle();
            if (!nameRule.IsValid(outputFileName))
            {
                return context.Output.WriteResult(new CommandResult(false, nameRule.Description(), null, Localization.StringTable.nwu()), 0, 40);
            }

            Dictionary<string, List<string>> template = new Dictionary<string, List<string>>();
            try
            {
                // The template must be a JSON object whose values are string arrays, such as
                // {"k":["a","b"]}; a bare string or number throws and is reported below.
                template = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(typedRequestModel.TemplateText);
            }
            catch (Exception ex)
            {
                CommandResult errorResult = new CommandResult(false, string.Concat(Localization.StringTable.nyb(), ex.Message), null, Localization.StringTable.nyc());
                return context.Output.WriteResult(errorResult, 0, 40);
            }

            // No IsEmpty check is made, so Import runs on whatever Restore produced from the input
            // path.
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(inputPath));
            session.Restore();
            App.Search.OperationResult result = session.Import(template, outputPath);
            // Only the success flag and the message are kept; any data that Import returns is
            // dropped and replaced with null.
            CommandResult response = new CommandResult(result.Success(), result.Message(), null, Localization.StringTable.CachedText54());
            return context.Output.WriteResult(response, 0, 40);
        }
    }
}
