/*
 * Each getter returns the cached string at a fixed CachedStrings slot. Only when that slot is null
 * does it call DecodeAndCache with the slot number and two further numbers.
 */
namespace Localization
{
    internal partial class StringTable
    {
        #region Methods
        public static string GetCaptionText()
        {
            return CachedStrings[2861] ?? DecodeAndCache(2861, 78004, 30);
        }

        public static string GetSubtitleText()
        {
            return CachedStrings[2862] ?? DecodeAndCache(2862, 78034, 4);
        }

        public static string GetTooltipText()
        {
            return CachedStrings[2863] ?? DecodeAndCache(2863, 78038, 18);
        }
        #endregion
    }
}
