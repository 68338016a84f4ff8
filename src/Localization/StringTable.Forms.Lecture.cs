namespace Localization
{
	// Accessors of the materials tab, its lecture files and the deployable package whose value the
	// program's own code needs in a form that a name can't have: the plainest value of that form
	// which lets all their callers work, one value per accessor.
	internal partial class StringTable
	{
		// File-dialog filter of a topic's lecture files export (MaterialTreeView.LoadNodeAsync),
		// which adds the zip extension mkm to the chosen name: that extension.
		public static string pgy() { return "pgy|*.mkm"; }

		// string.Format templates of the deployable package's sections (QuizPackageWriter: a set
		// of a locked notebook, RenderQuestionGroup, ends in QuizTemplateEnd and a tree set,
		// RenderQuestionTree, in TreeTemplateEnd after QuizTemplateStart and the variant;
		// RenderQuestion, RenderAnswerKey, RenderNode, RenderPart and RenderSectionIndex with their
		// entries): the name and its slots.
		public static string QuizTemplateEnd() { return "QuizTemplateEnd {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10}"; }
		public static string TreeTemplateEnd() { return "TreeTemplateEnd {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11}"; }
		public static string QuestionTemplate() { return "QuestionTemplate {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12} {13} {14} {15} {16} {17} {18} {19}"; }
		public static string AnswerKeyTemplate() { return "AnswerKeyTemplate {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12} {13} {14} {15} {16} {17} {18}"; }
		public static string NodeTemplate() { return "NodeTemplate {0} {1} {2} {3} {4} {5} {6} {7}"; }
		public static string NotebookTemplate() { return "NotebookTemplate {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11}"; }
		public static string SectionTemplate() { return "SectionTemplate {0} {1} {2} {3} {4} {5}"; }
		public static string IndexTemplate() { return "IndexTemplate {0} {1} {2} {3} {4}"; }
		public static string CachedText96() { return "CachedText96 {0} {1}"; }
		public static string CachedText97() { return "CachedText97 {0} {1}"; }
	}
}
