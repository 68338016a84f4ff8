using System.Windows.Forms;

namespace App.Search
{
    /// <summary>
    /// A DataGridView that paints through a back buffer, so scrolling a large grid does not
    /// flicker.
    /// </summary>
    class DataGridViewEx : DataGridView
    {
        public DataGridViewEx()
        {
            DoubleBuffered = true;
        }
    }
}
