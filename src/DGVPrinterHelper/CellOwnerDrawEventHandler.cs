/*
 * Delegate type for handlers that take a sender and a DGVCellDrawingEventArgs.
 */
namespace DGVPrinterHelper
{
    public delegate void CellOwnerDrawEventHandler(object sender, DGVCellDrawingEventArgs e);
}
