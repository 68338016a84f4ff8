using System.Collections.Generic;
using Localization;

namespace App.Search ;
/// <summary>
/// Accumulates SVG path data as one string, starting with the point given to the constructor; each
/// Append call adds to the end, so call order is the order of commands in the output.
/// </summary>
class PathDataBuilder //path缓冲器
{
    private string pathData = StringTable.CachedText54();
    public PathDataBuilder (SkiaSharp.SKPoint a)
    {
        // Replaces the initial text, so every builder starts from the constructor's point.
        pathData = string.Format(StringTable.StartPointFormat(),(a.X),(a.Y));
    }
    public void AppendClosePath()
    {
        pathData += StringTable.ClosePathCommand();
    }
    public void AppendMove (SkiaSharp.SKPoint _sKPoint, bool _isLow = true)
    {
        // The flag picks between two command strings, relative when true by default, matching the
        // horizontal helper's naming.
        string command = _isLow ? StringTable.CachedText118() : StringTable.CachedText130();
        pathData += string.Format(StringTable.PointCommandFormat(),command, (_sKPoint.X), (_sKPoint.Y));
    }

    public void AppendHorizontal (float l, bool _isLow = true)
    {
        string command = _isLow ? StringTable.HorizontalRelativeCommand() : StringTable.HorizontalAbsoluteCommand();
        pathData += string.Format(StringTable.ValueCommandFormat(),command, l);
    }
    public void AppendVertical (float l, bool _isLow = true)
    {
        string command = _isLow ? StringTable.CachedText122() : StringTable.VerticalAbsoluteCommand();
        pathData += string.Format(StringTable.ValueCommandFormat(),command, l);
    }
    public void AppendLine (SkiaSharp.SKPoint _sKPoint, bool _isLow = true)
    {
        string command = _isLow ? StringTable.CachedText112() : StringTable.CachedText129();
        pathData += string.Format(StringTable.PointCommandFormat(),command, (_sKPoint.X), (_sKPoint.Y));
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
    public static List<KeyValuePair<string, float[]>> TranslatePathSegments (List<KeyValuePair<string, float[]>> list, float _offX, float _offY)
    {
        // a, b track the current point after each segment; x0, y0 hold the subpath start that Z/z
        // return to.
        double a = 0, b = 0;
        double x0 = 0, y0 = 0;
        double x1 = 0, y1 = 0;
        double x = 0, y = 0;
        List<KeyValuePair<string, float[]>> _result = new List<KeyValuePair<string, float[]>>();
        
        foreach (var pair in list)
        {
            string key = pair.Key;
            // Cloning before adding lets the edits below change only the result entry, not the
            // caller's arrays.
            float[] value = (float[])pair.Value.Clone();
            _result.Add(new KeyValuePair<string, float[]>(key,value));
            switch (key)
            {
            case "M":
                x0 = value[0];
                y0 = value[1];
                // The current point is stored already offset, so later relative segments build on
                // the shifted position.
                a = x0 + _offX;
                b = y0 + _offY;
                value[0] = (float)a;
                value[1] = (float)b;
                break;
            case "m":
                // Relative move: values are left as they are, only the tracked point and subpath
                // start advance; a move that opens the path has no point before it, so it is
                // absolute and gets the offset.
                if (_result.Count == 1)
                {
                    value[0] += _offX;
                    value[1] += _offY;
                }
                x0 = value[0] + a;
                y0 = value[1] + b;
                a = x0;
                b = y0;
                break;
            // Close path returns the current point to the subpath start, e.g. after M 10 10 l 5 0
            // z the point is back at 10,10.
            case "Z":
                a = x0;
                b = y0;
                break;
            case "z":
                a = x0;
                b = y0;
                break;
            case "L":
                x1 = value[0];
                y1 = value[1];
                a = x1 + _offX;
                b = y1 + _offY;
                value[0] = (float)a;
                value[1] = (float)b;
                break;
            case "l":
                x1 = value[0] + a;
                y1 = value[1] + b;
                a = x1;
                b = y1;
                break;
            // H and V change one coordinate only; the other part of the current point stays.
            case "H":
                x1 = value[0];
                a = x1 + _offX;
                value[0] = (float)a;
                break;
            case "h":
                x1 = value[0] + a;
                a = x1;
                break;
            case "V":
                y1 = value[0];
                b = y1 + _offY;
                value[0] = (float)b;
                break;
            case "v":
                y1 = value[0] + b;
                b = y1;
                break;
            // Control point and end point are both absolute here, so both are shifted; the end
            // point becomes the new current point.
            case "Q":
                value[0] += (float)_offX;
                value[1] += (float)_offY;
                value[2] += (float)_offX;
                value[3] += (float)_offY;

                x1 = value[2];
                y1 = value[3];
                a = x1;
                b = y1;
                break;
            case "q":
                x1 = value[2] + a;
                y1 = value[3] + b;
                a = x1;
                b = y1;
                break;
            case "C":
                value[0] += (float)_offX;
                value[1] += (float)_offY;
                value[2] += (float)_offX;
                value[3] += (float)_offY;
                value[4] += (float)_offX;
                value[5] += (float)_offY;

                x1 = value[4];
                y1 = value[5];
                a = x1;
                b = y1;
                break;
            case "c":
                x1 = value[4] + a;
                y1 = value[5] + b;
                a = x1;
                b = y1;
                break;
            case "S":
                value[0] += (float)_offX;
                value[1] += (float)_offY;
                value[2] += (float)_offX;
                value[3] += (float)_offY;

                x1 = value[2];
                y1 = value[3];
                a = x1;
                b = y1;
                break;
            case "s":
                x1 = value[2] + a;
                y1 = value[3] + b;
                a = x1;
                b = y1;
                break;
            case "T":
                value[0] += (float)_offX;
                value[1] += (float)_offY;

                x1 = value[0];
                y1 = value[1];
                a = x1;
                b = y1;
                break;
            case "t":
                x1 = value[0] + a;
                y1 = value[1] + b;
                a = x1;
                b = y1;
                break;
            // For arcs only indices 5 and 6 are coordinates; the radii, rotation and flags at 0 to
            // 4 stay unchanged.
            case "A":
                value[5] += (float)_offX;
                value[6] += (float)_offY;

                x1 = value[5];
                y1 = value[6];
                a = x1;
                b = y1;
                break;
            case "a":
                x1 = value[5] + a;
                y1 = value[6] + b;
                a = x1;
                b = y1;
                break;
            }
        }
        return _result;
    }

}
