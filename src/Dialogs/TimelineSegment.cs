using Welnora.SVGraphics;
using Expressions;
using SkiaSharp;
using System;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using App.Search;
namespace Dialogs;
/// <summary>
/// A span on an integer timeline from Begin for Duration steps; End is Begin plus Duration.
/// </summary>
abstract class TimelineSegment
{
    public int Begin;
    public int Duration;
    public int End;
    public AnimationTimeline Timeline;
    public TimelineSegment(int _l, int _r, AnimationTimeline path)
    {
        Begin = _l;
        Duration = _r;
        Timeline = path;
        End = _l + _r;
    }
    /// <summary>
    /// The index is made relative to Begin before the timeline turns it into a progress value.
    /// </summary>
    public float GetProgress(int index)
    {
        return Timeline.GetActualParameters(index - Begin);
    }
    public void SetEnd(int _l, int _r)
    {
        End = _l;
        // Duration is kept at least 1 even when the new end is at or before Begin.
        Duration = Math.Max(1,_l - Begin);
        Timeline.GetActualParameters(Duration, _r, Timeline.GetFromValue(), Timeline.GetToValue());
    }
    public void Render(int _r)
    {
        Timeline.GetActualParameters(Duration, _r, Timeline.GetFromValue(), Timeline.GetToValue());
    }
    public bool HasStarted(int index)
    {
        return index >= Begin;
    }
}
