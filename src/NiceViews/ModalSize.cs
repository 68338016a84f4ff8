/*
 * Modal size choices numbered 0 to 6, from TINY through CUSTOM.
 */
namespace NiceViews
{
    public enum ModalSize
    {
        TINY = 0,
        SMALL = 1,
        MEDIUM = 2,
        LARGE = 3,
        FULL = 4,
        Flex = 5,
        CUSTOM = 6,
    }
}
