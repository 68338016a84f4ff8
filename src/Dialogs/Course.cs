using System.Collections.Generic;

namespace Dialogs
{
    /// <summary>
    /// A container of named entries: the question libraries (ContentFolder) and the lecture course
    /// (CourseModule).
    /// </summary>
    abstract class Course
    {
        public abstract bool ContainsName(string name);

        public abstract List<string> GetItemNames();

        public abstract IAppGateway FindEntry(string name);

        public abstract IAppGateway AddNamedItem(string name);
    }
}
