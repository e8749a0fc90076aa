/*
 * Describes one saved history image by its id, the paths of its JPEG and its settings JSON, and
 * its size and orientation, and opens the JPEG as a stream.
 */
using System;
using System.IO;

using Xamarin.Forms;

using ElvaFen.Forms.Models.FileAccess;
using ElvaFen.Models.Common;
using ElvaFen.Models.Layout;
using ElvaFen.Models.Log;

namespace ElvaFen.Forms.Models.PrintHistory
{
    public class HistoryImage : IBaseImage
    {
        public const int ThumbnailSize = 200;

        public string Id { get; set; }      // タイムスタンプ
        public string Path { get; set; }
        public string JSONPath { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public ExifOrientation Orientation { get; set; }

        /// <summary>
        /// Read errors are logged and then rethrown unchanged, so callers still get the original
        /// exception.
        /// </summary>
        public Stream LoadImage()
        {
            try
            {
                return FileEx.ReadFile(this.Path);
            }
            catch(Exception e)
            {
                DebugLog.Error(null, e);
                throw;
            }
        }
    }
}
