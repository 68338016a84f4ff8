/*
 * Holds two display flags and a label, all set only through the three-argument constructor; the
 * parameterless constructor leaves both flags false and the label empty.
 */
namespace Dialogs
{
    class DisplayOptions
    {
        private bool showHints;
        private bool showAnswers;
        private string label = "";
        public bool ShowHints() => showHints;
        public bool ShowAnswers() => showAnswers;
        public string Label() => label;
        public DisplayOptions() { }
        public DisplayOptions(bool showHints, bool showAnswers, string label)
        {
            this.showHints = showHints;
            this.showAnswers = showAnswers;
            this.label = label;
        }
    }
}
