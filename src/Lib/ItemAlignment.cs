/*
 * Three horizontal alignments with explicit values: Left 0, Center 1 and Right 2.
 */
namespace Lib
{
    public enum ItemAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }
}
