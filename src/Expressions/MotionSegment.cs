/*
 * Moves a point from one endpoint toward another according to the timeline progress of its
 * segment, as a point or as a pre-translated matrix.
 */
using SkiaSharp;
namespace Expressions;
class MotionSegment : Dialogs.TimelineSegment
{
    SKPoint _p1;
    SKPoint _p2;
    public MotionSegment(int begin, int duration, Dialogs.AnimationTimeline timeline, SKPoint p1, SKPoint p2) : base(begin, duration, timeline)
    {
        _p1 = p1;
        _p2 = p2;
    }
    public SKPoint PointAt(int index)
    {
        return ComputePoint(index);
    }
    public SKMatrix TransformAt(SKMatrix matrix ,int index)
    {
        SKPoint point = ComputePoint(index);
        return App.Search.TransformMath.PreTranslate(matrix, point.X, point.Y);
    }
    public SKPoint ComputePoint(int index)
    {
        // The result is an offset from _p1, not an absolute position. Example: p1 (0,0), p2
        // (10,20) and progress 0.5 give (5,10).
        if(index<Begin)
        {
            return new SKPoint(0, 0);
        }
        float bais = GetProgress(index);
        float x=bais * (this._p2.X - this._p1.X);
        float y=bais * (this._p2.Y - this._p1.Y);
        return new SKPoint(x, y);
    }
}
