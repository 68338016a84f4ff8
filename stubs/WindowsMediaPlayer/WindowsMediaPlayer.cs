// Stand-in for Windows Media Player's WMPLib.WindowsMediaPlayer: answers for a media file without reading it, so that the program's code runs; not the real player.
namespace WMPLib
{
    public class WindowsMediaPlayer
    {
        public WMPMedia newMedia(string bstrURL)
        {
            return new WMPMedia();
        }
    }

    /// <summary>A media item; the stand-in reads no media, so its length is unknown (0 seconds).</summary>
    public class WMPMedia
    {
        internal WMPMedia()
        {
        }

        public double duration => 0;
    }

    public class WMPSettings
    {
        public bool autoStart { get; set; } = true;
    }
}
