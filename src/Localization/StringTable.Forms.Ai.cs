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

		// Counts and messages of the AI panels filled by string.Format: the generation dialog's
		// limits and progress (TextImportController), the solving panel's counts and confirmations
		// (AnswerReviewView), the tagging panel's counts, levels and confirmations (ReviewPanel), the
		// explanation review's status, failures and report rows (ItemExportJob, ExplanationReviewer): the name
		// followed by the slots its caller fills.
		public static string PromptLabelFormat() { return "PromptLabelFormat {0}"; }
		public static string SourceLabelFormat() { return "SourceLabelFormat {0}"; }
		public static string FileTooLargeFormat() { return "FileTooLargeFormat {0}"; }
		public static string GenerationProgressFormat() { return "GenerationProgressFormat {0} {1}"; }
		public static string AnsweredCountFormat() { return "AnsweredCountFormat {0} {1}"; }
		public static string PendingCountFormat() { return "PendingCountFormat {0}"; }
		public static string ApplyAllConfirmFormat() { return "ApplyAllConfirmFormat {0} {1} {2}"; }
		public static string ClearAllConfirmFormat() { return "ClearAllConfirmFormat {0} {1} {2}"; }
		public static string rn_applyValue() { return "rn_applyValue {0} {1} {2} {3}"; }
		public static string rn_applyBothValue() { return "rn_applyBothValue {0} {1} {2} {3}"; }
		public static string rn_clearAllValue() { return "rn_clearAllValue {0} {1} {2} {3}"; }
		public static string tv_AILevel() { return "tv_AILevel {0}"; }
		public static string vc_selectedCount() { return "vc_selectedCount {0} {1}"; }
		public static string vc_notMatchTreeVar() { return "vc_notMatchTreeVar {0}"; }
		public static string vc_bodyVarInfo() { return "vc_bodyVarInfo {0} {1}"; }
		public static string ReviewStatusFormat() { return "ReviewStatusFormat {0} {1} {2}"; }
		public static string ReviewProgressFormat() { return "ReviewProgressFormat {0} {1} {2} {3}"; }
		public static string pcd() { return "pcd {0} {1}"; }
		public static string pce() { return "pce {0} {1}"; }
		public static string oah() { return "oah {0} {1}"; }
		public static string ReportRowFormat() { return "ReportRowFormat {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11}"; }

		// A new question's mark and a generated single answer's option number, which
		// QuizQuestion.IsAnswerValid parses as a 1-based option number after LoadFromAI fills the
		// first option, and mark checks compare as a number: the first number.
		public static string DefaultMarkText() { return "1"; }
	}
}
