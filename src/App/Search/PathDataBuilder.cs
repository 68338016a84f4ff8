/*
 * Builds path text and shifts parsed path segments. An instance starts from a formatted start
 * point and grows one string as each Append call adds a closing, move, horizontal, vertical or
 * line command; ToString returns the accumulated text. The static TranslatePathSegments works
 * separately on lists of command and value pairs and returns offset copies. GlyphTextLayout uses
 * it twice: once to move each glyph outline so its left edge is at x = 0, and again to place that
 * outline at its pen position.
 */
using System.Collections.Generic;
using System.Globalization;
using Localization;

namespace App.Search ;
class PathDataBuilder //path缓冲器
{
    /// <summary>
    /// The only constructor overwrites this value, so ToString never returns it.
    /// </summary>
    private string pathData = StringTable.CachedText54();
    public PathDataBuilder (SkiaSharp.SKPoint start)
    {
        // The invariant culture writes a dot as the decimal separator whatever the user's locale,
        // so 1.5 never comes out as 1,5.
        pathData = string.Format(CultureInfo.InvariantCulture, StringTable.StartPointFormat(),(start.X),(start.Y));
    }
    public void AppendClosePath()
    {
        // Each append concatenates onto the same string and creates a new string per call.
        // Commands appear in the output in the order the calls are made.
        pathData += StringTable.ClosePathCommand();
    }
    public void AppendMove (SkiaSharp.SKPoint point, bool relative = true)
    {
        // relative defaults to true, so a caller must pass false to get the second command string.
        string command = relative ? StringTable.CachedText118() : StringTable.CachedText130();
        pathData += string.Format(CultureInfo.InvariantCulture, StringTable.PointCommandFormat(),command, (point.X), (point.Y));
    }

    public void AppendHorizontal (float value, bool relative = true)
    {
        string command = relative ? StringTable.HorizontalRelativeCommand() : StringTable.HorizontalAbsoluteCommand();
        // Horizontal and vertical appends share one single-value format; only the command string
        // differs.
        pathData += string.Format(CultureInfo.InvariantCulture, StringTable.ValueCommandFormat(),command, value);
    }
    public void AppendVertical (float value, bool relative = true)
    {
        string command = relative ? StringTable.CachedText122() : StringTable.VerticalAbsoluteCommand();
        pathData += string.Format(CultureInfo.InvariantCulture, StringTable.ValueCommandFormat(),command, value);
    }
    public void AppendLine (SkiaSharp.SKPoint point, bool relative = true)
    {
        string command = relative ? StringTable.CachedText112() : StringTable.CachedText129();
        pathData += string.Format(CultureInfo.InvariantCulture, StringTable.PointCommandFormat(),command, (point.X), (point.Y));
    }
    public override string ToString ()
    {
        return pathData;
    }

    /// <summary>
    /// Returns a new list of cloned value arrays moved by the offset; the input list and its arrays
    /// are never changed. Only absolute (upper-case) commands and a relative move that opens the
    /// path get the offset, because other relative ones follow the moved point they are relative to.
    /// </summary>
    public static List<KeyValuePair<string, float[]>> TranslatePathSegments (List<KeyValuePair<string, float[]>> list, float offsetX, float offsetY)
    {
        // currentX, currentY track the current point after each segment; x0, y0 hold the subpath start that Z/z
        // return to.
        double currentX = 0, currentY = 0;
        double x0 = 0, y0 = 0;
        double x1 = 0, y1 = 0;
        double x = 0, y = 0;
        List<KeyValuePair<string, float[]>> result = new List<KeyValuePair<string, float[]>>();
        
        foreach (var pair in list)
        {
            string key = pair.Key;
            // The pair is added to result before the switch, so the in-place edits below end up in
            // result. result.Count equals 1 only while the first pair is being handled.
            float[] value = (float[])pair.Value.Clone();
            result.Add(new KeyValuePair<string, float[]>(key,value));
            // A key that matches no case is copied unchanged and leaves the tracked point where it
            // was. Each case reads fixed indices, so value arrays need at least 1 entry (H, V), 2
            // (M, L, T and their lower-case forms), 4 (Q, S and lower-case), 6 (C, c) or 7 (A, a);
            // shorter arrays throw IndexOutOfRangeException. An empty list returns an empty
            // result.
            switch (key)
            {
            case "M":
                x0 = value[0];
                y0 = value[1];
                // The tracked point is kept in output coordinates. Example: M [10,5] with offset
                // (2,1) becomes [12,6], and the current point becomes (12,6).
                currentX = x0 + offsetX;
                currentY = y0 + offsetY;
                value[0] = (float)currentX;
                value[1] = (float)currentY;
                break;
            case "m":
                // Relative move: values are left as they are, only the tracked point and subpath
                // start advance; a move that opens the path has no point before it, so it is
                // absolute and gets the offset.
                if (result.Count == 1)
                {
                    value[0] += offsetX;
                    value[1] += offsetY;
                }
                // For an opening move, currentX and currentY are still 0 and value already holds
                // the offset point. Example: a first m [3,4] with offset (2,1) becomes [5,5], and
                // the current point becomes (5,5).
                x0 = value[0] + currentX;
                y0 = value[1] + currentY;
                currentX = x0;
                currentY = y0;
                break;
            case "Z":
                currentX = x0;
                currentY = y0;
                break;
            case "z":
                // Closing sends the tracked point back to x0, y0 and edits no values. Z and z
                // behave the same.
                currentX = x0;
                currentY = y0;
                break;
            case "L":
                x1 = value[0];
                y1 = value[1];
                currentX = x1 + offsetX;
                currentY = y1 + offsetY;
                value[0] = (float)currentX;
                value[1] = (float)currentY;
                break;
            case "l":
                // Relative values stay as written. Adding them to the tracked point keeps later
                // relative segments chained. Example: after M moves the point to (12,6), l [3,0]
                // stays [3,0] and moves the current point to (15,6).
                x1 = value[0] + currentX;
                y1 = value[1] + currentY;
                currentX = x1;
                currentY = y1;
                break;
            case "H":
                x1 = value[0];
                currentX = x1 + offsetX;
                value[0] = (float)currentX;
                break;
            case "h":
                x1 = value[0] + currentX;
                currentX = x1;
                break;
            case "V":
                y1 = value[0];
                currentY = y1 + offsetY;
                value[0] = (float)currentY;
                break;
            case "v":
                y1 = value[0] + currentY;
                currentY = y1;
                break;
            case "Q":
                // The control point and the end point are both absolute, so both get the offset.
                // The shifted end point then becomes the current point.
                value[0] += offsetX;
                value[1] += offsetY;
                value[2] += offsetX;
                value[3] += offsetY;

                x1 = value[2];
                y1 = value[3];
                currentX = x1;
                currentY = y1;
                break;
            case "q":
                x1 = value[2] + currentX;
                y1 = value[3] + currentY;
                currentX = x1;
                currentY = y1;
                break;
            case "C":
                // All three coordinate pairs shift. Only the last pair, at indices 4 and 5, is the
                // end point that the tracking follows.
                value[0] += offsetX;
                value[1] += offsetY;
                value[2] += offsetX;
                value[3] += offsetY;
                value[4] += offsetX;
                value[5] += offsetY;

                x1 = value[4];
                y1 = value[5];
                currentX = x1;
                currentY = y1;
                break;
            case "c":
                x1 = value[4] + currentX;
                y1 = value[5] + currentY;
                currentX = x1;
                currentY = y1;
                break;
            case "S":
                value[0] += offsetX;
                value[1] += offsetY;
                value[2] += offsetX;
                value[3] += offsetY;

                x1 = value[2];
                y1 = value[3];
                currentX = x1;
                currentY = y1;
                break;
            case "s":
                x1 = value[2] + currentX;
                y1 = value[3] + currentY;
                currentX = x1;
                currentY = y1;
                break;
            case "T":
                value[0] += offsetX;
                value[1] += offsetY;

                x1 = value[0];
                y1 = value[1];
                currentX = x1;
                currentY = y1;
                break;
            case "t":
                x1 = value[0] + currentX;
                y1 = value[1] + currentY;
                currentX = x1;
                currentY = y1;
                break;
            case "A":
                // Only indices 5 and 6, the end point, move. Indices 0 to 4 are left as they are;
                // in SVG arc syntax these are the radii, the rotation and the two flags.
                value[5] += offsetX;
                value[6] += offsetY;

                x1 = value[5];
                y1 = value[6];
                currentX = x1;
                currentY = y1;
                break;
            case "a":
                x1 = value[5] + currentX;
                y1 = value[6] + currentY;
                currentX = x1;
                currentY = y1;
                break;
            }
        }
        return result;
    }

}
