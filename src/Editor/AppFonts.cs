/*
 * Provides shared Font objects in one family at five sizes (8, 10, 12, 16 and 24 points), each in
 * regular and bold. They are created once, when the class is first used, and every caller shares
 * them.
 */
using ContentEditor;
using System.Drawing;
using Localization;

namespace Editor
{
    class AppFonts
    {
        private static string fontName = StringTable.CachedText340();
        private static int bodySize = 12;
        private static int smallSize = 10;
        private static int tinySize = 8;
        private static int largeSize = 16;
        private static int hugeSize = 24;


        /// <summary>
        /// These initializers read the size fields, which must stay declared above them because
        /// static initializers run in text order. Disposing one of these shared fonts would affect
        /// every control that uses it.
        /// </summary>
        public static Font BodyFont = new Font(fontName, bodySize, FontStyle.Regular);
        public static Font BodyBoldFont = new Font(fontName, bodySize, FontStyle.Bold);
        public static Font SmallFont = new Font(fontName, smallSize, FontStyle.Regular);
        public static Font SmallBoldFont = new Font(fontName, smallSize, FontStyle.Bold);
        public static Font TinyFont = new Font(fontName, tinySize, FontStyle.Regular);
        public static Font TinyBoldFont = new Font(fontName, tinySize, FontStyle.Bold);
        public static Font LargeFont = new Font(fontName, largeSize, FontStyle.Regular);
        public static Font LargeBoldFont = new Font(fontName, largeSize, FontStyle.Bold);
        public static Font HugeFont = new Font(fontName, hugeSize, FontStyle.Regular);
        public static Font HugeBoldFont = new Font(fontName, hugeSize, FontStyle.Bold);
    }
}
