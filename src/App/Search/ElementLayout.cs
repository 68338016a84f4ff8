using SkiaSharp;

namespace App.Search
{
    /// <summary>
    /// Placement of one SVG element: its own matrix, the total matrix resolved from its parents,
    /// and the size of the coordinate system it defines.
    /// </summary>
    internal class ElementLayout
    {
        private SvgElement owner;

        /// <summary>
        /// The element's own transform, relative to its parent.
        /// </summary>
        public SKMatrix Matrix = SKMatrix.CreateIdentity();

        /// <summary>
        /// Parent transforms followed by the own transform, as set by ResolveTransform.
        /// </summary>
        public SKMatrix TotalMatrix = SKMatrix.CreateIdentity();

        /// <summary>
        /// Origin and size of the coordinate system the element defines (its view box, else 0, 0
        /// and its width and height).
        /// </summary>
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public ElementLayout(SvgElement owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Applies the matrix on top of the own transform and resolves the element at once.
        /// </summary>
        public void ApplyMatrix(SKMatrix matrix)
        {
            Matrix = Matrix.PostConcat(matrix);
            owner.ResolveTransform();
        }
    }
}
