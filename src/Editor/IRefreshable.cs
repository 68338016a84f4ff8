/*
 * Declares a single parameterless Activate method that returns nothing.
 */
namespace Editor
{
    internal interface IRefreshable
    {
        void Activate();
    }
}
