namespace Localization
{
	// Accessors of the vendor service and the AI features whose value the program's own code needs
	// in a form that a name can't have: the plainest value of that form, with no words but its own
	// name.
	internal partial class StringTable
	{
		// Guid format of the report id (ApiClient.SendUsageReport): a standard format.
		public static string muz() { return "N"; }

		// Prompt templates filled by string.Format (QuestionGenerator's multi-answer, single-answer
		// and open prompts, QuestionTagger's batch prompt, ExplanationReviewer's batch prompt): the
		// name followed by the slots its caller fills.
		public static string oct() { return "oct {0} {1} {2} {3} {4}"; }
		public static string ocu() { return "ocu {0} {1} {2} {3} {4}"; }
		public static string ocv() { return "ocv {0} {1} {2} {3}"; }
		public static string odx() { return "odx {0} {1} {2} {3} {4} {5} {6} {7}"; }
		public static string oag() { return "oag {0} {1} {2} {3} {4} {5}"; }

		// A new question's mark and a generated single answer's option number, which
		// QuizQuestion.IsAnswerValid parses as a 1-based option number after LoadFromAI fills the
		// first option, and mark checks compare as a number: the first number.
		public static string DefaultMarkText() { return "1"; }
	}
}
