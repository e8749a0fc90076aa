using System;
using System.IO;
using ElvaFen.Models.Common;

namespace ElvaFen.Forms.Models.Photo
{
    /// <summary>
    /// A photo on the device. The download actions are raised while the platform fetches a photo
    /// that is not stored locally.
    /// </summary>
    public interface IPhoto : IBaseImage
    {
        Action<IPhoto> DownloadStartAction { get; set; }
        Action<IPhoto> DownloadCompleteAction { get; set; }
        bool Exists();
        Stream LoadThumbnailPreview(System.Drawing.Size size);
    }
}
