/*
 * Declares methods that return a display name, description, category and a context-based integer
 * rank.
 */
namespace Adapters
{
    internal interface IPropertyAccessor
    {
        string GetDisplayName();
        string GetDescription();
        string GetCategory();
        int ComputeRank(Editor.CommandContext context);
    }
}
