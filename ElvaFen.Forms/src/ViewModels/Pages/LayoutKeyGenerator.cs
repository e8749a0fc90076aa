/*
 * Builds image cache keys for rendered layout pages and records each key it hands out, so Update
 * can drop all of them from the image service's memory and disk caches. A key combines an optional
 * prefix, the page index, the hash code of a per-update object, the renderer's attributes text and
 * the print option's size settings. Update replaces that object, which changes the hash part in
 * the usual case, so keys made afterwards differ from the ones just invalidated.
 */
using System.Collections.Generic;
using System.Text;
using FFImageLoading;
using FFImageLoading.Cache;
using ElvaFen.Models.Layout;
using Xamarin.Forms;

namespace ElvaFen.Forms.ViewModels.Pages
{
    class LayoutKeyGenerator
    {
        public const string PreviewPrefix = "Preview";
        string _prefix;
        object _data;
        /// <summary>
        /// Every key returned by MakeKey since the last Update; a repeated key is stored once
        /// because this is a set.
        /// </summary>
        HashSet<string> _cacheKeys = new HashSet<string>();
        /// <summary>
        /// Initializes a new instance of the <see cref="T:ElvaFen.Forms.ViewModels.Pages.LayoutKeyGenerator"/> class.
        /// </summary>
        /// <param name="prefix">Prefix.</param>
        public LayoutKeyGenerator(string prefix)
        {
            _prefix = prefix;
        }
        /// <summary>
        /// Remove cache and update.
        /// </summary>
        public void Update()
        {
            // Before the first Update _data is null and keys carry 0 in this place.
            _data = new object();

            // The recorded keys are copied and the set is emptied before invalidating, so keys
            // made from now on start a new record; all keys are invalidated in memory, then all on
            // disk, without awaiting either call.
            var cacheKeys = new HashSet<string>(_cacheKeys);
            _cacheKeys.Clear();
            foreach (var key in cacheKeys)
            {
                ImageService.Instance.InvalidateCacheEntryAsync(key, CacheType.Memory, false);
            }
            foreach (var key in cacheKeys)
            {
                ImageService.Instance.InvalidateCacheEntryAsync(key, CacheType.Disk, false);
            }
        }
        /// <summary>
        /// Make the cache key.
        /// </summary>
        /// <returns>The key.</returns>
        /// <param name="renderer">Renderer.</param>
        public string MakeKey(PrintImageRenderer renderer, int pageIndex, PrintImageOption option)
        {
            var keyString = new StringBuilder();
            if (_prefix != null)
            {
                keyString.Append(_prefix);
                keyString.Append(":");
            }
            // Example: with prefix "Preview", page 2, data hash 37, attributes text "A" and an
            // option with IsPaperSize true and a 100 by 200 limit, the key is
            // "Preview:2,37,A,1,[100,200]"; a null prefix or option drops its part, and a null
            // renderer leaves an empty field between commas.
            keyString.Append(pageIndex);
            keyString.Append(",");
            keyString.Append(_data?.GetHashCode() ?? 0);
            keyString.Append(",");
            keyString.Append(renderer?.GetAttributesText() ?? "");
            if (option != null)
            {
                keyString.Append(",");
                keyString.Append(option.IsPaperSize ? 1 : 0);
                keyString.Append(",[");
                keyString.Append(option.LimitSize.Width);
                keyString.Append(",");
                keyString.Append(option.LimitSize.Height);
                keyString.Append("]");
            }
            var key = keyString.ToString();
            _cacheKeys.Add(key);
            return key;
        }
    }

    /// <summary>
    /// A stream image source that also carries a string Key alongside the stream.
    /// </summary>
    public class LayoutStreamImageSource : StreamImageSource
    {
        public string Key { get; set; }
    }
}
