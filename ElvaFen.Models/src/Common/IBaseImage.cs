/*
 * Describes a source image by id, path, pixel size and EXIF orientation.
 */
namespace ElvaFen.Models.Common
{
    public interface IBaseImage
    {
        string Id { get; }
        string Path { get; }
        int Width { get; }
        int Height { get; }
        ExifOrientation Orientation { get; }
    }
}
