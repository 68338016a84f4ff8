/*
 * The nine anchor positions take 0 to 8 and Fit is 9. Each NoScale variant sits exactly 10 above
 * its scaled counterpart, so BottomCenter 0 pairs with BottomCenterNoScale 10.
 */
namespace Welnora.SVGraphics
{
    public enum SVGContentAlignment
    {
        BottomCenter = 0,
        BottomLeft = 1,
        BottomRight = 2,
        MiddleCenter = 3,
        MiddleLeft = 4,
        MiddleRight = 5,
        TopCenter = 6,
        TopLeft = 7,
        TopRight = 8,
        Fit = 9,
        BottomCenterNoScale = 10,
        BottomLeftNoScale = 11,
        BottomRightNoScale = 12,
        MiddleCenterNoScale = 13,
        MiddleLeftNoScale = 14,
        MiddleRightNoScale = 15,
        TopCenterNoScale = 16,
        TopLeftNoScale = 17,
        TopRightNoScale = 18,
    }
}
