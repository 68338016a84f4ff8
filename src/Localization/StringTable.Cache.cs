namespace Localization
{
	internal partial class StringTable
	{
		// One slot for every entry number up to the highest one read (2863).
		internal static readonly string[] CachedStrings = new string[2864];

		// The texts are not part of this source: an entry decodes to a token that names its number.
		internal static string DecodeAndCache(int index, int start, int length)
		{
			return CachedStrings[index] = "StringEntry" + index;
		}
	}
}
