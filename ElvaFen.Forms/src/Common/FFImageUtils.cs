/*
 * Shared constants for image loading, plus a builder that turns a prefix and an image id into an
 * image cache key.
 */
using ElvaFen.Models.Common;

namespace ElvaFen.Forms.Common
{
    public static class FFImageUtils
    {
        public const int RetryCount = 3;
        public const int MillisecondDelay = 300;
        public const string PrefixPhotoThumbnail = "PhotoThumbnail";
        public const string PrefixPhotoPreview = "PhotoPreview";
        public const string PrefixHistoryThumbnail = "HistoryThumbnail";
        public const string PrefixHistoryPreview = "HistoryPreview";

        /// <summary>
        /// Makes the image cache key.
        /// </summary>
        /// <returns>The image cache key.</returns>
        /// <param name="prefix">Prefix.</param>
        /// <param name="image">Image.</param>
        public static string MakeImageCacheKey(string prefix, IBaseImage image)
        {
            // For example, prefix PhotoThumbnail and an image with Id 42 give "PhotoThumbnail :
            // 42"; a null image leaves the id part empty.
            return $"{prefix} : {image?.Id}";
        }
    }
}
