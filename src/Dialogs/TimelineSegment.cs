/*
 * Holds a span of frame indices on a shared AnimationTimeline and converts absolute indices into
 * indices local to that span. Subclasses compute their values from its progress.
 */
using Welnora.SVGraphics;
using Expressions;
using SkiaSharp;
using System;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using App.Search;
namespace Dialogs;
abstract class TimelineSegment
{
    public int Begin;
    public int Duration;
    public int End;
    public AnimationTimeline Timeline;
    public TimelineSegment(int begin, int duration, AnimationTimeline timeline)
    {
        Begin = begin;
        Duration = duration;
        Timeline = timeline;
        End = begin + duration;
    }
    public float GetProgress(int index)
    {
        return Timeline.GetActualParameters(index - Begin);
    }
    public void SetEnd(int end, int repeatCount)
    {
        End = end;
        // End is kept as given, but Duration is at least 1, so an end at or before Begin still
        // gives a one-frame span before the timeline is recomputed.
        Duration = Math.Max(1,end - Begin);
        Timeline.GetActualParameters(Duration, repeatCount, Timeline.GetFromValue(), Timeline.GetToValue());
    }
    public void Render(int repeatCount)
    {
        Timeline.GetActualParameters(Duration, repeatCount, Timeline.GetFromValue(), Timeline.GetToValue());
    }
    public bool HasStarted(int index)
    {
        return index >= Begin;
    }
}
