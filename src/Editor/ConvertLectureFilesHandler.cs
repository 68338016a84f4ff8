namespace Editor
{
    /// <summary>
    /// Publishes lecture files as the Tools menu does: one file, or every file of a folder whose
    /// extension is listed.
    /// </summary>
    internal class ConvertLectureFilesHandler : App.Validation.CommandHandler<App.Validation.ExtensionListValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.nxt();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.ConvertLectureFilesAction();
        }

        protected override int Execute(CommandContext context, App.Validation.ExtensionListValidator typedRequestModel)
        {
            string path = typedRequestModel.Folder();
            App.Search.OperationResult result;
            if (System.IO.File.Exists(path))
            {
                result = Dialogs.LectureFileConverter.ConvertLectureFile(path);
            }
            else
            {
                // Without an extension list every valid lecture file extension is taken.
                System.Collections.Generic.List<string> extensions = typedRequestModel.Extensions().Count > 0 ? typedRequestModel.Extensions() : Content.LectureFileAttribute.AllValidFileExtensions();
                result = Dialogs.LectureFileConverter.ConvertLectureFolder(path, extensions);
            }

            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
