// Replacement for DGVPrinter's DGVCellDrawingEventArgs: what an owner-draw hook gets to draw one cell of a printed grid; not the original library.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DGVPrinterHelper
{
    public class DGVCellDrawingEventArgs : EventArgs
    {
        public Graphics g;
        public RectangleF DrawingBounds;
        public DataGridViewCellStyle CellStyle;
        public int row;
        public int column;
        /// <summary>Set by the hook when it drew the cell itself, so the printer draws nothing more.</summary>
        public bool Handled;
    }
}
