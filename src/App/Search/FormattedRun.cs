/*
 * Holds one run of text with its formatting flags and turns it into styled output through
 * StyledText.
 */
using Editor;
using System;

namespace App.Search
{
    internal class FormattedRun
    {
        public string Text { get; set; } = String.Empty;

        public bool IsBold { get; set; } = false;

        public bool IsItalic { get; set; } = false;

        public bool IsUnderlined { get; set; } = false;

        public bool IsStrikethrough { get; set; } = false;

        public string PrimaryFont { get; set; } = String.Empty;

        public string SecondaryFont { get; set; } = String.Empty;

        public bool HasOverbar { get; set; } = false;

        public bool HasUnderbar { get; set; } = false;

        public string ToFormattedText()
        {
            string latax = this.Text;

            // Underbar wrapping is applied first and overbar wrapping second. With both set, the
            // overbar pieces enclose the underbar ones.
            if (this.HasUnderbar)
            {
                latax = Localization.StringTable.CachedText245() + latax + Localization.StringTable.CachedText243();
            }

            if (this.HasOverbar)
            {
                latax = Localization.StringTable.CachedText244() + latax + Localization.StringTable.CachedText243();
            }

            StyledText katex = new StyledText(latax);
            katex.Bold = this.IsBold;
            katex.Italic = this.IsItalic;
            katex.Underline = this.IsUnderlined;
            katex.Strikethrough = this.IsStrikethrough;

            // PrimaryFont becomes the foreground color unless it equals one of two string-table
            // values. SecondaryFont is handled the same way for the background.
            if (!this.PrimaryFont.Equals(Localization.StringTable.lvl())
                && !this.PrimaryFont.Equals(Localization.StringTable.CachedText353()))
            {
                katex.ForeColor = this.PrimaryFont;
            }

            if (!this.SecondaryFont.Equals(Localization.StringTable.lvm())
                && !this.SecondaryFont.Equals(Localization.StringTable.lvn()))
            {
                katex.BackColor = this.SecondaryFont;
            }

            // The same wrapped string given to the constructor is passed to Wrap again.
            string oupt = katex.Wrap(latax);

            return oupt;
        }
    }
}
