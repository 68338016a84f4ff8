/*
 * Static helpers for a Windows Forms program: path and URL joining, name and file checks, file
 * hashing, clipboard copying, Unix and Windows time conversion, text formatting, recursive folder
 * copying, machine renaming and Roman numerals. Most methods stand alone. PathCombine uses IsUrl
 * to choose between Path.Combine and UrlCombine, and UrlCombine relies on IsFile and
 * EndsWithSlash. FormatTimeSpan uses GetPlural, CopyAllTo calls itself for each subfolder, and
 * every GetRandomCode call draws from one Random that the class shares.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using System.Security.Principal;
using System.Security.Cryptography;

public static class Common
{
    /// <summary>
    /// Created in the static constructor and shared by every GetRandomCode call, so all codes in
    /// one run come from one sequence.
    /// </summary>
    static Random random;
    static Common()
    {
        random = new Random();
        random = new Random();
    }

    public static bool IsUrl(string url)
    {
        // A URL opens with its scheme and "://". The first path alone decides between URL and
        // file-system joining.
        return Regex.IsMatch(url, "^(https?|ftp|mms)://");
    }

    /// <summary>
    /// Only the first path is tested. When it is a URL, the rest are joined as URL segments;
    /// otherwise Path.Combine joins them, and no arguments gives an empty string.
    /// </summary>
    public static string PathCombine(params string[] paths)
    {
        if (paths.Length == 0)
        {
            return "";
        }

        if (!IsUrl(paths[0]))
        {
            return Path.Combine(paths);
        }

        return UrlCombine(paths);
    }

    public static string UrlCombine(params string[] paths)
    {
        if (paths.Length == 0)
        {
            return "";
        }

        string url = paths[0];
        if (paths.Length > 1 && !EndsWithSlash(url))
        {
            url += "/";
        }

        Uri uri = new Uri(url);

        for (int i = 1; i < paths.Length; i++)
        {
            string tmp_uri = paths[i];
            // Parts that IsFile sees as file names keep no slash, so they end the URL. Folder-like
            // parts get a slash so the next part nests under them.
            if (!IsFile(tmp_uri) && !EndsWithSlash(tmp_uri))
            {
                tmp_uri += "/";
            }
            uri = new Uri(uri, tmp_uri);
        }

        return uri.AbsoluteUri;
    }

    /// <summary>
    /// A path counts as a file when its last segment, split on either slash, has a dot with at
    /// least one character on each side. "x/a.txt" gives true, while "x/.git", "x/dir" and any path
    /// ending in a slash give false.
    /// </summary>
    public static bool IsFile(string filePath)
    {
        if (filePath.Length == 0)
        {
            return false;
        }
        if (filePath.EndsWith("/") || filePath.EndsWith("\\"))
        {
            return false;
        }

        var vals = filePath.Split(new char[] { '/', '\\' });
        string lastFolderName = vals[vals.Length - 1];

        if (string.IsNullOrEmpty(lastFolderName))
        {
            return false;
        }

        return Regex.Match(lastFolderName, @"^.+\..+$").Success;
    }

    public static bool EndsWithSlash(string filePath)
    {
        if (filePath.EndsWith("/") || filePath.EndsWith("\\"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 检查是否合法的名字
    /// </summary>
    public static bool IsName(string name)
    {
        if (name.Length == 0)
        {
            return false;
        }

        // Rejects the name if any of \ / : * ? " < > | appears anywhere in it.
        if (Regex.Match(name, @"[\\\/:\*\?\""<>\|]+").Success)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Extension method that puts the text between the tags as it is, so "x".Tag("a") gives
    /// "&lt;a&gt;x&lt;/a&gt;". With addCData, the text sits on its own lines inside a CDATA
    /// section.
    /// </summary>
    public static string Tag(this string text, string tag, bool addCData = false)
    {
        string format = "<{0}>{1}</{0}>";
        if (addCData)
        {
            format = "<{0}><![CDATA[\n{1}\n]]></{0}>";
        }
        return string.Format(format, tag, text);
    }

    public static bool IsInProgramFile(string filepath)
    {
        // Lowercasing makes the prefix match case-insensitive. Only drive C is checked, in both
        // the long folder name and its 8.3 short form.
        filepath = filepath.ToLower();
        return filepath.StartsWith(@"c:\progra~1") || filepath.StartsWith(@"c:\program files");
    }

    public static string GetMD5Hash(string filename)
    {
        using (MD5 md5 = MD5.Create())
        {
            using (var stream = File.OpenRead(filename))
            {
                // Hex pairs separated by hyphens, as GetSha1Hash gives.
                return BitConverter.ToString(md5.ComputeHash(stream));
            }
        }
    }

    public static string GetSha1Hash(string filename)
    {
        // FileShare.ReadWrite lets the hash be read while another process has the file open for
        // writing. The result is upper-case hex pairs, like GetMD5Hash.
        using (var fs = new FileStream(@filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
            using (var bs = new BufferedStream(fs))
            {
                using (var sha1 = new SHA1CryptoServiceProvider())
                {
                    return BitConverter.ToString(sha1.ComputeHash(bs));
                }
            }
        }
    }

    public static bool IsAdministrator()
    {
        var windowsIdentity = WindowsIdentity.GetCurrent();
        var windowsPrincipal = new WindowsPrincipal(windowsIdentity);
        return windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
    }

    public static void CopyToClipboard(string content)
    {
        // The clipboard needs a single-threaded apartment, so the copy runs on a new STA thread.
        // It is a foreground thread, so the process stays alive until the copy finishes, and this
        // method returns without waiting for it.
        Thread thread1 = new Thread(delegate (){
            Clipboard.SetText(content);
        });
        thread1.SetApartmentState(ApartmentState.STA);
        thread1.IsBackground = false;
        thread1.Start();
    }

    public static void CopyToClipboard(Image img)
    {
        // Same STA-thread pattern as the string overload, used for images.
        Thread thread1 = new Thread(delegate () {
            Clipboard.SetImage(img);
        });
        thread1.SetApartmentState(ApartmentState.STA);
        thread1.IsBackground = false;
        thread1.Start();
    }

    public static long PhPToCSharpTime(long phpTimestamp)
    {
        // Adds the Unix seconds to the Unix epoch and returns Windows file-time ticks, the form
        // CSharpToPhPTime reads back.
        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        dt = dt.AddSeconds(phpTimestamp);
        return dt.ToFileTime();
    }

    public static string GetPlural(int num, string suffix = "s")
    {
        // Counts of 1 or less get no suffix, so 0 reads as "0 hour".
        if (num <= 1)
        {
            return "";
        }
        return suffix;
    }

    public static string FormatTimeSpan(TimeSpan span)
    {
        // Each unit prints when it or the next larger unit is nonzero, so a 0 can appear between
        // nonzero units. Traces: exactly 2 days gives "2 days 0 hour"; 1 day 5 minutes gives "1
        // day 0 hour 5 minutes 0 second"; a zero span gives an empty string.
        string result = "";
        if (span.Days > 0)
        {
            result += span.Days.ToString() + " day" + GetPlural(span.Days) + " ";
        }
        if (span.Days > 0 || span.Hours > 0)
        {
            result += span.Hours.ToString() + " hour" + GetPlural(span.Hours) + " ";
        }
        if (span.Hours > 0 || span.Minutes > 0)
        {
            result += span.Minutes.ToString() + " minute" + GetPlural(span.Minutes) + " ";
        }
        if (span.Minutes > 0 || span.Seconds > 0)
        {
            result += span.Seconds.ToString() + " second" + GetPlural(span.Seconds) + " ";
        }
        return result.Trim();
    }

    public static string Join<T>(string sep, T[] data)
    {
        // The separator goes before every element except the first, and each element's ToString
        // supplies its text. An empty array gives an empty string.
        string result = "";
        int cnt = 0;
        foreach (T d in data)
        {
            if (cnt > 0)
            {
                result += sep;
            }
            result += d.ToString();
            cnt++;
        }
        return result;
    }

    public static string Join<T>(string sep, IEnumerable<T> data)
    {
        // Same joining for any sequence; arrays bind to the array overload instead.
        string result = "";
        int cnt = 0;
        foreach (T d in data)
        {
            if (cnt > 0)
            {
                result += sep;
            }
            result += d.ToString();
            cnt++;
        }
        return result;
    }

    public static bool IsNullOrWhiteSpace(String str)
    {
        // Trim strips leading and trailing white space, so a string of only spaces, tabs or
        // newlines counts as blank.
        return (str == null || str.Trim().Length == 0);
    }

    public static long CSharpToPhPTime(long timeStamp)
    {
        // The file-time value of the Unix epoch. Smaller values, such as a count already in Unix
        // seconds, pass through unchanged. Larger ones lose the epoch and are divided by
        // 10,000,000 ticks per second, so the epoch plus 600,000,000 gives 60.
        long unixTimeStampInTicks = 116444736000000000;
        if (timeStamp < unixTimeStampInTicks)
        {
            return timeStamp;
        }
        return (timeStamp - unixTimeStampInTicks) / 10000000;
    }

    public static string GetRandomCode(int length)
    {
        // 36 symbols, digits and lower-case letters. Each position draws independently from the
        // shared Random, and a length of 0 or less gives an empty string.
        var chars = "1234567890qwertyuioplkjhgfdsazxcvbnm";
        var stringChars = chars.ToCharArray();
        var builder = new StringBuilder();
        int charLength = stringChars.Length;
        for (int i = 0; i < length; i++)
        {
            int r = random.Next(0, charLength);
            builder.Append(stringChars[r]);
        }
        return builder.ToString();
    }
    /**
     * This function returns the array containing nigerian states
     */
    public static string[] NigerianStates()
    {
        // The split is on commas only, so entries after the first keep their leading spaces and
        // "FCT -  Abuja" stays one entry, giving 37 entries in all.
        string states = "Abia,  FCT -  Abuja, Adamawa,  Akwa Ibom,  Anambra,  Bauchi,  Bayelsa,  Benue,  Borno,  Cross River,  Delta,  Ebonyi,  Edo,  Ekiti,  Enugu, Gombe,  Imo,  Jigawa,  Kaduna,  Kano,  Katsina,  Kebbi,  Kogi,  Kwara,  Lagos,  Nasarawa,  Niger,  Ogun,  Ondo,  Osun,  Oyo,  Plateau,  Rivers,  Sokoto,  Taraba,  Yobe, Zamfara";
        return states.Split(new char[] { ',' });
    }

    /**
     * This function capitalizes the first letter of every word
     * @param str string A string to be capitalized
     */
    public static String Capitalize(String str)
    {
        // The whole string is lower-cased first, then a word character at the start or after white
        // space is upper-cased. "hELLO wORLD" gives "Hello World", while "jean-luc" gives
        // "Jean-luc".
        return Regex.Replace(str.ToLower(), @"(^\w)|(\s\w)", m => m.Value.ToUpper());
    }

    public static bool CopyAllTo(string sourceFolder, string destFolder)
    {
        var seps = new string[] { "\\", "/" };
        // Both folder strings must be non-empty, since these Substring calls run outside the try
        // and throw on an empty string instead of returning false. A missing trailing separator is
        // added so names can be appended directly.
        string sourceLastStr = sourceFolder.Substring(sourceFolder.Length - 1);
        string destLastStr = destFolder.Substring(destFolder.Length - 1);
        if (!seps.Contains(sourceLastStr))
        {
            sourceFolder += "\\";
        }
        if (!seps.Contains(destLastStr))
        {
            destFolder += "\\";
        }

        // Any failure stops the copy partway and returns false. Files that already exist in the
        // destination are overwritten.
        try
        {
            // destFolder itself must already exist; only subfolders are created below it.
            string[] files = Directory.GetFiles(sourceFolder);
            string[] dirs = Directory.GetDirectories(sourceFolder);
            // 复制文件  
            foreach (string file in files)
            {
                FileInfo fileInfo = new FileInfo(file);
                // 复制文件到destFolder目录下  
                fileInfo.CopyTo(destFolder + Path.GetFileName(file), true);
            }
            // 复制子目录下的文件和文件夹  
            foreach (string dir in dirs)
            {
                // 获取子目录名  
                string name = Path.GetFileName(dir);
                string dest = destFolder + name;
                // Each subfolder is created before recursing so its files have somewhere to go. A
                // false from any child stops the whole walk at once.
                Directory.CreateDirectory(dest);
                // 指定子目录的源目录和目的目录，并在目的目录下创建一个同名子目录  
                if (!CopyAllTo(dir + "\\", dest + "\\"))
                {
                    return false;
                }
            }
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static Process RenamePC(string newName)
    {
        // Runs netdom to rename the current machine. Quotes are removed from the new name so it
        // stays one quoted argument, a null name becomes empty, and the process is returned
        // without waiting for it to finish.
        return Process.Start(new ProcessStartInfo()
        {
            FileName = @"netdom",
            Arguments = @"renamecomputer " + Environment.MachineName + " /NewName:\"" + (newName ?? "").Replace("\"", "") + "\"",
        });
    }

    public static string ToRoman(int number)
    {
        // Accepts 0 through 3999, and 0 yields an empty string, which is also where the recursion
        // ends.
        if ((number < 0) || (number > 3999))
        {
            throw new ArgumentOutOfRangeException("insert value betwheen 1 and 3999");
        }

        if (number < 1)
        {
            return string.Empty;
        }

        // Greedy: each step takes the largest value, subtractive pairs included, and recurses on
        // the rest. Trace 1994: M, then CM for 994, XC for 94 and IV for 4, giving MCMXCIV.
        if (number >= 1000)
        {
            return "M" + ToRoman(number - 1000);
        }

        if (number >= 900)
        {
            return "CM" + ToRoman(number - 900);
        }

        if (number >= 500)
        {
            return "D" + ToRoman(number - 500);
        }

        if (number >= 400)
        {
            return "CD" + ToRoman(number - 400);
        }

        if (number >= 100)
        {
            return "C" + ToRoman(number - 100);
        }

        if (number >= 90)
        {
            return "XC" + ToRoman(number - 90);
        }

        if (number >= 50)
        {
            return "L" + ToRoman(number - 50);
        }

        if (number >= 40)
        {
            return "XL" + ToRoman(number - 40);
        }

        if (number >= 10)
        {
            return "X" + ToRoman(number - 10);
        }

        if (number >= 9)
        {
            return "IX" + ToRoman(number - 9);
        }

        if (number >= 5)
        {
            return "V" + ToRoman(number - 5);
        }

        if (number >= 4)
        {
            return "IV" + ToRoman(number - 4);
        }

        if (number >= 1)
        {
            return "I" + ToRoman(number - 1);
        }

        throw new ArgumentOutOfRangeException("something bad happened");
    }
}
