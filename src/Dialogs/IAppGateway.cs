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
    }
}
