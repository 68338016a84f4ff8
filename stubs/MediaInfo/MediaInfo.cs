// Replacement for MediaInfoLib.MediaInfo: hands the reading of media information on to the system's libmediainfo (Debian package libmediainfo0v5); not the vendor's wrapper.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace MediaInfoLib
{
    public enum StreamKind
    {
        General = 0
    }

    /// <summary>
    /// libmediainfo takes and gives wchar_t strings, which are 4-byte UTF-32 on Linux, so the
    /// strings are converted here rather than by the marshaller (which knows only UTF-16).
    /// </summary>
    public class MediaInfo
    {
        private const string Library = "libmediainfo.so.0";
        private const int InfoText = 1;   // MediaInfo_Info_Text
        private const int InfoName = 0;   // MediaInfo_Info_Name

        [DllImport(Library)]
        private static extern IntPtr MediaInfo_New();

        [DllImport(Library)]
        private static extern void MediaInfo_Delete(IntPtr handle);

        [DllImport(Library)]
        private static extern UIntPtr MediaInfo_Open(IntPtr handle, byte[] fileName);

        [DllImport(Library)]
        private static extern IntPtr MediaInfo_Get(IntPtr handle, UIntPtr streamKind, UIntPtr streamNumber, byte[] parameter, UIntPtr infoKind, UIntPtr searchKind);

        private static readonly Encoding WideEncoding = new UTF32Encoding(false, false);

        private IntPtr handle;

        public MediaInfo()
        {
            handle = MediaInfo_New();
        }

        ~MediaInfo()
        {
            if (handle != IntPtr.Zero)
                MediaInfo_Delete(handle);
        }

        /// <summary>1 when the file was opened, 0 when not.</summary>
        public int Open(string fileName)
        {
            return (int)MediaInfo_Open(handle, ToWide(fileName)).ToUInt32();
        }

        /// <summary>The value of one parameter of one stream, "" when there is none.</summary>
        public string Get(StreamKind streamKind, int streamNumber, string parameter)
        {
            IntPtr result = MediaInfo_Get(handle, (UIntPtr)(uint)streamKind, (UIntPtr)(uint)streamNumber, ToWide(parameter), (UIntPtr)InfoText, (UIntPtr)InfoName);
            return FromWide(result);
        }

        private static byte[] ToWide(string text)
        {
            return WideEncoding.GetBytes(text + "\0");
        }

        private static string FromWide(IntPtr pointer)
        {
            if (pointer == IntPtr.Zero)
                return "";
            int length = 0;
            while (Marshal.ReadInt32(pointer, length) != 0)
                length += 4;
            var bytes = new byte[length];
            Marshal.Copy(pointer, bytes, 0, length);
            return WideEncoding.GetString(bytes);
        }
    }
}
