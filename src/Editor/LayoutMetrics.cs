/*
 * Fixed pixel sizes for spacing, widths and heights used to lay out controls. Also gives the
 * primary screen's working-area size, read once and then cached.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Editor
{
    static class LayoutMetrics
    {
        public const int TinySpacing = 2;

        public const int SmallSpacing = 4;

        public const int MediumSpacing = 8;

        public const int LargeSpacing = 16;

        public const int XLargeSpacing = 24;

        public const int IconSize = 32;

        public const int HugeSpacing = 48;

        public const int ButtonWidth = 60;

        public const int PanelWidth = 90;

        public const int SidebarWidth = 120;

        public const int WideColumn = 160;

        public const int HeaderHeight = 32;

        public const int RowHeight = 32;

        public const int FooterHeight = 32;

        public const int TabHeight = 40;

        public const int ToolbarHeight = 40;

        public const int ControlWidth = 140;

        public const int DialogHeight = 60;

        public const int CaptionHeight = 20;

        public const int ListHeight = 250;

        /// <summary>
        /// -1 marks the size as not yet read. Both getters fill both fields together, so the first
        /// call caches the pair, and later changes to the working area are not seen.
        /// </summary>
        private static int screenWidth = -1;

        private static int screenHeight = -1;

        public static int GetScreenWidth()
        {
            if (screenWidth < 0)
            {
                Rectangle rect = Screen.PrimaryScreen.WorkingArea;
                screenWidth = rect.Width;
                screenHeight = rect.Height;
            }
            return screenWidth;
        }

        public static int GetScreenHeight()
        {
            if (screenHeight < 0)
            {
                Rectangle rect = Screen.PrimaryScreen.WorkingArea;
                screenWidth = rect.Width;
                screenHeight = rect.Height;
            }
            return screenHeight;
        }
    }

}
