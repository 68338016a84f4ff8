/*
 * Creates or resets a project package under a root directory. The project name must first pass the
 * rule returned by CreateShortTitle. The package at the combined path is then opened or created,
 * its checklists are reset, and the result is saved. A name the rule rejects returns the rule's
 * own description with status 40.
 */
using System.IO;

namespace Editor
{
    internal class ExtractArchiveHandler : App.Validation.CommandHandler<Expressions.WorkspaceSettings>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.nxt();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nyi();
        }

        protected override int Execute(CommandContext context, Expressions.WorkspaceSettings typedRequestModel)
        {
            string rootDirectory = typedRequestModel.RootDirectory;
            string projectName = typedRequestModel.ProjectName;
            // Path.Combine returns the second part alone when it is rooted, so root "data" with
            // name "/x" gives "/x"; only the name, not the combined path, goes through the rule.
            string projectPath = Path.Combine(rootDirectory, projectName);
            App.Search.BindingSource nameRule = Dialogs.ValidationRules.CreateShortTitle();
            if (!nameRule.IsValid(projectName))
            {
                return context.Output.WriteResult(new CommandResult(false, nameRule.Description(), null, Localization.StringTable.nwu()), 0, 40);
            }

            // OpenOrCreate lets this command work on a project that does not exist yet.
            // ResetChecklists runs before SaveState, so whatever the package held before is saved
            // in its reset form.
            ChecklistSession session = new ChecklistSession(Dialogs.ContentPackage.OpenOrCreate(projectPath));
            session.ResetChecklists();
            session.SaveState();
            CommandResult response = new CommandResult(true, Localization.StringTable.nwv(), null, Localization.StringTable.nww());
            return context.Output.WriteResult(response, 0, 40);
        }
    }
}
