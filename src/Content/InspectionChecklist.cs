/*
 * Holds inspection switches: repeated-option checking is on by default, and CheckOption is true
 * only when CompletionChecklist requires a positive number of options per question.
 */
namespace Content {
    internal class InspectionChecklist {
        public bool CheckMissingImage { get; set; }

        public bool CheckOption() {
            return CompletionChecklist.OptionPerQuestion > 0;
        }

        public TestCompletionChecklist CompletionChecklist { get; set; } = new TestCompletionChecklist();

        public bool CheckRepeatedOptions { get; set; } = true;
    }
}
