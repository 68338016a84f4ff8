using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Editor;

namespace App.Search
{
    /// <summary>
    /// AES-256 in CBC mode with PKCS7 padding. The AES key is the SHA-256 of the caller's key text,
    /// so a key of any length (also the empty one) works, and a random IV is written in front of
    /// the cipher text. Encrypted texts are Base64 of IV and cipher text; encrypted files hold the
    /// same bytes raw. The progress callbacks get the percentage done.
    /// </summary>
    static class CryptoHelper
    {
        const int BufferSize = 81920;

        public static string EncryptText(string text, string key)
        {
            var output = new MemoryStream();
            using (var input = new MemoryStream(Encoding.UTF8.GetBytes(text)))
            {
                Encrypt(input, output, key, null);
            }
            return Convert.ToBase64String(output.ToArray());
        }

        public static string Decrypt(string text, string key)
        {
            var input = new MemoryStream(Convert.FromBase64String(text.Trim()));
            using (var reader = new StreamReader(OpenDecrypting(input, key), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Encrypts the file in place.
        /// </summary>
        public static void EncryptFile(string path, string key, Action<int> progress)
        {
            byte[] content = File.ReadAllBytes(path);
            using (var input = new MemoryStream(content))
            using (var output = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                Encrypt(input, output, key, progress);
            }
        }

        public static void EncryptFileTo(string source, string target, string key)
        {
            using (var input = new FileStream(source, FileMode.Open, FileAccess.Read))
            using (var output = new FileStream(target, FileMode.Create, FileAccess.Write))
            {
                Encrypt(input, output, key, null);
            }
        }

        /// <summary>
        /// Reads a file written by EncryptFile or EncryptFileTo back as text.
        /// </summary>
        public static string ReadEncryptedFile(string path, string key, Action<int> progress)
        {
            using (var input = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (var output = new MemoryStream())
            {
                using (Stream decrypted = OpenDecrypting(input, key))
                {
                    Copy(decrypted, output, input.Length, progress);
                }
                return Encoding.UTF8.GetString(output.ToArray());
            }
        }

        /// <summary>
        /// The returned stream decrypts while it is read; disposing it closes the file.
        /// </summary>
        public static Stream OpenDecryptedStream(string path, string key)
        {
            return OpenDecrypting(new FileStream(path, FileMode.Open, FileAccess.Read), key);
        }

        /// <summary>
        /// Copies the file into the named upload folder under the application's base directory,
        /// replacing an earlier upload of the same name.
        /// </summary>
        public static void UploadFile(string path, string folderName, Action<int> progress)
        {
            string folder = Path.Combine(AppEnvironment.baseDirectory, folderName);
            Directory.CreateDirectory(folder);
            using (var input = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (var output = new FileStream(Path.Combine(folder, Path.GetFileName(path)), FileMode.Create, FileAccess.Write))
            {
                Copy(input, output, input.Length, progress);
            }
        }

        /// <summary>
        /// MD5 of the UTF-8 text as 32 lower-case hex digits.
        /// </summary>
        public static string Hash(string text)
        {
            using (var md5 = MD5.Create())
            {
                return HashHelper.ToHex(md5, text);
            }
        }

        /// <summary>
        /// SHA-1 of the UTF-8 text as 40 lower-case hex digits.
        /// </summary>
        public static string Sha1(string text)
        {
            using (var sha1 = SHA1.Create())
            {
                return HashHelper.ToHex(sha1, text);
            }
        }

        static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var sha256 = SHA256.Create())
            {
                aes.Key = sha256.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
            }
            return aes;
        }

        /// <summary>
        /// Writes the IV and the cipher text to output and closes it.
        /// </summary>
        static void Encrypt(Stream input, Stream output, string key, Action<int> progress)
        {
            using (Aes aes = CreateAes(key))
            {
                aes.GenerateIV();
                output.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    Copy(input, crypto, input.Length, progress);
                }
            }
        }

        static Stream OpenDecrypting(Stream input, string key)
        {
            Aes aes = CreateAes(key);
            byte[] iv = new byte[aes.BlockSize / 8];
            input.Read(iv, 0, iv.Length);
            aes.IV = iv;
            return new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read);
        }

        static void Copy(Stream input, Stream output, long total, Action<int> progress)
        {
            byte[] buffer = new byte[BufferSize];
            long done = 0;
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
                done += read;
                if (progress != null && total > 0)
                {
                    progress((int)Math.Min(100, done * 100 / total));
                }
            }
        }
    }
}
