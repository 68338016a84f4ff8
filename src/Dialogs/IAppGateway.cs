using System.Collections.Generic;

namespace Dialogs
{
    /// <summary>
    /// Abstracts the application so that dialogs can reset state and read the current Course
    /// without a concrete type.
    /// </summary>
    internal interface IAppGateway
    {

        void ResetState();

        Course GetCourse();

        /// <summary>
        /// True for a lecture topic (CourseTopic), false for a notebook.
        /// </summary>
        bool IsCourseModule();

        string GetName();

        void Rename(string name);

        /// <summary>
        /// Copies this entry's content into the target entry.
        /// </summary>
        void CopyFrom(IAppGateway target);

        Dictionary<string, object> ToJsonDictionary();

        bool IsLocked();

        /// <summary>
        /// The entry's folder on disk.
        /// </summary>
        string GetFullPath();

        Dictionary<string, object> ToSummary();

        /// <summary>
        /// Applies the metadata fields present in the dictionary.
        /// </summary>
        void ApplySettings(Dictionary<string, object> settings);
    }
}
