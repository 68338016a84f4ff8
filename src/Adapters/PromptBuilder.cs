/*
 * Builds prompt text for a lecture by joining StringTable fragments around the lecture's section
 * name, folder, optional description and optional tutor role. The solution variant also puts a
 * question's text block at the front and uses different joining fragments. Both methods are static
 * and keep no state.
 */
using Localization;
using Dialogs;

namespace Adapters
{
    internal class PromptBuilder
    {
        public static string BuildQuestionPrompt(LectureItem lecture)
        {
            // Each optional part starts as StringTable.CachedText54() and gets its wrapping
            // fragments only when the lecture value is non-null and non-empty.
            string descriptionPart = StringTable.CachedText54();
            if (!string.IsNullOrEmpty(lecture.GetDescription()))
            {
                descriptionPart = StringTable.odd() + lecture.GetDescription() + StringTable.ode();
            }
            string tutorRolePart = StringTable.CachedText54();
            if (!string.IsNullOrEmpty(lecture.GetVirtualTutorRole()))
            {
                tutorRolePart = StringTable.odf() + lecture.GetVirtualTutorRole() + StringTable.odg();
            }
            // lecture.GetSection() is dereferenced without a check, so every lecture passed here
            // needs a section.
            return StringTable.odh() + lecture.GetSection().GetName() + StringTable.odi() + lecture.GetFolder() + StringTable.odj() + descriptionPart + StringTable.CachedText71() + tutorRolePart + StringTable.odk();
        }

        public static string BuildSolutionPrompt(LectureItem lecture, QuizQuestion question)
        {
            string descriptionPart = StringTable.CachedText54();
            if (!string.IsNullOrEmpty(lecture.GetDescription()))
            {
                // Uses odl as the description prefix where the question prompt uses odd; both
                // close with ode.
                descriptionPart = StringTable.odl() + lecture.GetDescription() + StringTable.ode();
            }
            string tutorRolePart = StringTable.CachedText54();
            if (!string.IsNullOrEmpty(lecture.GetVirtualTutorRole()))
            {
                tutorRolePart = StringTable.odf() + lecture.GetVirtualTutorRole() + StringTable.odg();
            }
            // The question is rendered with ToTextBlock(CachedText148()) and placed before the
            // lecture fields. The odo and odp fragments take the places that CachedText71 and odk
            // hold in the question prompt.
            return StringTable.odm() + question.ToTextBlock(StringTable.CachedText148()) + StringTable.odn() + lecture.GetSection().GetName() + StringTable.odi() + lecture.GetFolder() + StringTable.odj() + descriptionPart + StringTable.odo() + tutorRolePart + StringTable.odp();
        }
    }
}
