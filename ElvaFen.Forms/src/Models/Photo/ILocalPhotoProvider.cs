using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace ElvaFen.Forms.Models.Photo
{
    /// <summary>
    /// The device's photos, and the place layouts are exported to.
    /// </summary>
    public interface ILocalPhotoProvider
    {
        IEnumerable<PhotoAlbum> EnumAlbums(CancellationToken cancelToken);

        /// <summary>
        /// The photos of the album, or of every album when albumId is null.
        /// </summary>
        IEnumerable<IPhoto> Query(string albumId, CancellationToken cancelToken);

        void ExportLayoutImage(Stream stream, CancellationToken cancelToken);
    }
}
