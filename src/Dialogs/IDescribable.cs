/*
 * Requires a ToString method, which every class already inherits from object.
 */
namespace Dialogs
{
    interface IDescribable
    {
        string ToString();
    }
}
