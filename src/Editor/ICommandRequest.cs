namespace Editor
{
    /// <summary>
    /// A command's request model: filled from the command options, then checked before the
    /// handler runs.
    /// </summary>
    internal interface ICommandRequest
    {
        void Load(CommandContext context);

        OperationResult Validate();
    }
}
