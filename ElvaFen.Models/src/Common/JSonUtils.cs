/*
 * Reads and writes JSON with DataContractJsonSerializer, from an embedded resource of this
 * assembly or from a file path. For the resource, getBomLength first measures any byte-order mark
 * so that the stream can be positioned past it before deserializing.
 */
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;

namespace ElvaFen.Models.Common
{
    public static class JSonUtils
    {
        /// <summary>
        /// Jsonリソースファイルから、指定した型へのデシリアライズ
        /// </summary>
        public static T DeserializeFromResourceFile<T>(string filePath)
        {
            // 結果値
            var result = default(T);

            // デシリアライザ
            var serializer = new DataContractJsonSerializer(typeof(T));

            // The name must match an embedded manifest resource of the assembly running this code.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(filePath))
            {
                int bomLength = getBomLength(stream);
                // Seeking from Begin assumes that the BOM sits at offset 0. Example: bytes EF BB
                // BF 7B give a length of 3, so reading starts at '{'.
                stream.Seek(bomLength, SeekOrigin.Begin);

                result = (T)serializer.ReadObject(stream);
            }
            return result;
        }

        /// <summary>
        /// Jsonファイルから、指定した型へのデシリアライズ
        /// </summary>
        public static T DeserializeFromFile<T>(string filePath)
        {
            // 結果値
            T result = default(T);

            // デシリアライザ
            var serializer = new DataContractJsonSerializer(typeof(T));

            // No BOM is skipped on this path, and a missing file throws.
            using (var stream = new FileStream(filePath, FileMode.Open))
            {
                result = (T)serializer.ReadObject(stream);
            }
            return result;
        }

        public static void SerializeToFile<T>(string filePath, T data)
        {
            // シリアライザ
            var serializer = new DataContractJsonSerializer(typeof(T));

            // FileMode.Create overwrites an existing file.
            using (var stream = new FileStream(filePath, FileMode.Create))
            {
                serializer.WriteObject(stream, data);
            }
        }

        /// <summary>
        /// Reads up to four bytes and then seeks back by the count actually read, leaving the
        /// position unchanged. The stream must therefore be seekable. Returns 2 for UTF-16, 3 for
        /// UTF-8, 4 for UTF-32, or 0 when no mark is found.
        /// </summary>
        private static int getBomLength(Stream stream)
        {
            // MaxLength(UTF32 BOM 4 bytes)
            var buf = new byte[4]; 
            // read bom
            var readCount = stream.Read(buf, 0, 4);
            // revert
            stream.Seek(-readCount, SeekOrigin.Current);

            Encoding encoding = null;
            if (readCount >= 2 && buf[0] == 0xFE && buf[1] == 0xFF)
            {
                encoding = new UnicodeEncoding(true, true);
            }
            else if (readCount >= 2 && buf[0] == 0xFF && buf[1] == 0xFE)
            {
                // FF FE 00 00 is checked inside the FF FE branch so that a UTF-32 little-endian
                // mark is not taken as UTF-16.
                if (readCount >= 4 && buf[2] == 0 && buf[3] == 0)
                {
                    encoding = new UTF32Encoding(false, true);
                }
                else
                {
                    encoding = new UnicodeEncoding(false, true);
                }
            }
            else if (readCount >= 3 && buf[0] == 0xEF && buf[1] == 0xBB && buf[2] == 0xBF)
            {
                encoding = new UTF8Encoding(true, true);
            }
            else if (readCount >= 4 && buf[0] == 0x00 && buf[1] == 0x00 && buf[2] == 0xFE && buf[3] == 0xFF)
            {
                encoding = new UTF32Encoding(true, true);
            }

            // The preamble length equals the length of the mark matched above.
            return (encoding == null) ? 0 : encoding.GetPreamble().Length;
        }
    }
}
