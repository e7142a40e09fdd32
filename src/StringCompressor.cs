using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace CompressString
{
    /// <summary>
    /// Packs text for the cloud backup: Base64 of the UTF-8 length (4 bytes, little-endian) followed by the
    /// gzip of the UTF-8 text.
    /// </summary>
    public static class StringCompressor
    {
        public static string CompressString(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            using (var output = new MemoryStream())
            {
                byte[] length = new byte[4];
                BinaryPrimitives.WriteInt32LittleEndian(length, bytes.Length);
                output.Write(length, 0, 4);
                using (var gzip = new GZipStream(output, CompressionMode.Compress, true))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string DecompressString(string compressedText)
        {
            byte[] data = Convert.FromBase64String(compressedText);
            int length = BinaryPrimitives.ReadInt32LittleEndian(data);
            byte[] bytes = new byte[length];
            using (var gzip = new GZipStream(new MemoryStream(data, 4, data.Length - 4), CompressionMode.Decompress))
            {
                int read = 0;
                while (read < length)
                {
                    int n = gzip.Read(bytes, read, length - read);
                    if (n == 0)
                    {
                        break;
                    }
                    read += n;
                }
            }
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
