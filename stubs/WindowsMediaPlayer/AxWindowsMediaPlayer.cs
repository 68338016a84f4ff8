// Stand-in for Windows Media Player's AxWMPLib.AxWindowsMediaPlayer control: holds the URL and settings it is given, so that the program's code runs; not the real player (it plays nothing).
using System.Drawing;
using System.Windows.Forms;
using WMPLib;

namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : Control
    {
        public AxWindowsMediaPlayer()
        {
            BackColor = Color.Black;
        }

        public WMPSettings settings { get; } = new WMPSettings();

        public string URL { get; set; } = "";
    }
}
