/*
 * Holds named integer constants in clusters: 0 to 4, 10 to 12, 20 and 21, 30 to 32, and 40 and 41.
 * Each name spells its own value. Because they are const, each value is compiled into every place
 * that uses it.
 */
namespace Editor
{
    internal static class ActionCodes
    {
        public const int ActionCodeZero = 0;
        public const int ActionCodeOne = 1;
        public const int ActionCodeTwo = 2;
        public const int ActionCodeThree = 3;
        public const int ActionCodeFour = 4;
        public const int ActionCodeTen = 10;
        public const int ActionCodeEleven = 11;
        public const int ActionCodeTwelve = 12;
        public const int ActionCodeTwenty = 20;
        public const int ActionCodeTwentyOne = 21;
        public const int ActionCodeThirty = 30;
        public const int ActionCodeThirtyOne = 31;
        public const int ActionCodeThirtyTwo = 32;
        public const int ActionCodeForty = 40;
        public const int ActionCodeFortyOne = 41;
    }
}
