/*
 * Runs an inspection checklist over a restored session and reports the findings either as counts
 * or as full lists. The request's Verbose flag chooses between CountMatches and CollectMatches. No
 * findings gives a successful result with the nye message; any findings give a failed result whose
 * message is the nyf format filled with the number of keys, with the findings as data.
 */
using System.Collections.Generic;

namespace Editor
{
    internal class InspectionChecklistHandler : App.Validation.CommandHandler<Expressions.ExportOptions>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.nxt();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nrq();
        }

        protected override int Execute(CommandContext context, Expressions.ExportOptions typedRequestModel)
        {
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(typedRequestModel.ReportPath));
            session.Restore();
            // CheckMissingImage comes from the request's Compressed field and CheckRepeatedOptions
            // comes from its Overwrite field.
            Content.InspectionChecklist checklist = new Content.InspectionChecklist
            {
                CheckMissingImage = typedRequestModel.Compressed,
                CheckRepeatedOptions = typedRequestModel.Overwrite
            };

            // No IsEmpty check is made here, so the checklist runs on whatever Restore produced.
            if (!typedRequestModel.Verbose)
            {
                Dictionary<string, int> counts = session.CountMatches(checklist, typedRequestModel.Format);
                CommandResult result;
                if (counts.Count == 0)
                {
                    result = new CommandResult(true, Localization.StringTable.nye(), null, Localization.StringTable.CachedText54());
                }
                else
                {
                    // The formatted number is the count of dictionary keys, not the sum of
                    // matches: {"p":3,"q":1} reports 2.
                    result = new CommandResult(false, string.Format(Localization.StringTable.nyf(), counts.Count), counts, Localization.StringTable.CachedText54());
                }
                return context.Output.WriteResult(result, 0, 40);
            }

            else
            {
                // The verbose branch returns the matched strings per key instead of their counts,
                // and applies the same key-count rule to its message.
                Dictionary<string, List<string>> matches = session.CollectMatches(checklist, typedRequestModel.Format);
                CommandResult result;
                if (matches.Count == 0)
                {
                    result = new CommandResult(true, Localization.StringTable.nye(), null, Localization.StringTable.CachedText54());
                }
                else
                {
                    result = new CommandResult(false, string.Format(Localization.StringTable.nyf(), matches.Count), matches, Localization.StringTable.CachedText54());
                }
                return context.Output.WriteResult(result, 0, 40);
            }
        }
    }
}
