using SkiaSharp;

namespace App.Search
{
    /// <summary>
    /// Matrix steps for SVG transforms. A Pre step applies before the matrix (in the element's own
    /// coordinates), a Post step after it (in the output coordinates); the steps of a transform
    /// attribute are all Pre steps, in the order they are written.
    /// </summary>
    internal static class TransformMath
    {
        public static SKMatrix PreTranslate(SKMatrix matrix, float dx, float dy)
        {
            return matrix.PreConcat(SKMatrix.CreateTranslation(dx, dy));
        }

        public static SKMatrix PostTranslate(SKMatrix matrix, float dx, float dy)
        {
            return matrix.PostConcat(SKMatrix.CreateTranslation(dx, dy));
        }

        public static SKMatrix PostScale(SKMatrix matrix, float sx, float sy)
        {
            return matrix.PostConcat(SKMatrix.CreateScale(sx, sy));
        }

        /// <summary>
        /// Rotation by degrees around the given center.
        /// </summary>
        public static SKMatrix Rotate(SKMatrix matrix, float degrees, float centerX, float centerY)
        {
            return matrix.PreConcat(SKMatrix.CreateRotationDegrees(degrees, centerX, centerY));
        }

        public static SKMatrix Scale(SKMatrix matrix, float sx, float sy)
        {
            return matrix.PreConcat(SKMatrix.CreateScale(sx, sy));
        }

        /// <summary>
        /// Skew by angles in degrees along X and Y.
        /// </summary>
        public static SKMatrix Skew(SKMatrix matrix, float degreesX, float degreesY)
        {
            float kx = (float)System.Math.Tan(degreesX * System.Math.PI / 180.0);
            float ky = (float)System.Math.Tan(degreesY * System.Math.PI / 180.0);
            return matrix.PreConcat(SKMatrix.CreateSkew(kx, ky));
        }
    }
}
