namespace Dialogs
{
    /// <summary>
    /// Options for how an item is displayed: hints, answers and a label.
    /// </summary>
    class DisplayOptions
    {
        public bool ShowHints { get; set; }
        public bool ShowAnswers { get; set; }
        public string Label { get; set; } = "";
        public DisplayOptions() { }
        public DisplayOptions(bool showHints, bool showAnswers, string label)
        {
            ShowHints = showHints;
            ShowAnswers = showAnswers;
            Label = label;
        }
    }
}
