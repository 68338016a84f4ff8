namespace Editor
{
    /// <summary>
    /// A section of the material editor that reloads itself from the selected lecture.
    /// </summary>
    internal interface IEditorSection
    {
        void UpdateInfo();
    }
}
