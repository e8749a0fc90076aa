// Stand-in: a small working replacement of FFImageLoading's ImageService, which no registry serves here. Only the
// members ElvaFen calls. It keeps one cache of loaded images: what a LoadStream task loads is stored under its
// CacheKey, later loads with that key are answered from it, and the Invalidate calls remove entries. The cache has
// one tier, so Memory, Disk and All all act on it.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using FFImageLoading.Work;

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
    }
}

namespace FFImageLoading
{
    public interface IImageService
    {
        TaskParameter LoadStream(Func<CancellationToken, Task<Stream>> stream);
        Task InvalidateCacheAsync(CacheType cacheType);
        Task InvalidateCacheEntryAsync(string key, CacheType cacheType, bool removeSimilar = false);
    }

    public class ImageService : IImageService
    {
        public static IImageService Instance { get; } = new ImageService();

        readonly ConcurrentDictionary<string, byte[]> _cache = new ConcurrentDictionary<string, byte[]>();

        public TaskParameter LoadStream(Func<CancellationToken, Task<Stream>> stream)
        {
            return new TaskParameter(this, stream);
        }

        public Task InvalidateCacheAsync(CacheType cacheType)
        {
            _cache.Clear();
            return Task.CompletedTask;
        }

        /// <summary>
        /// removeSimilar also removes the entries whose keys start with the key.
        /// </summary>
        public Task InvalidateCacheEntryAsync(string key, CacheType cacheType, bool removeSimilar = false)
        {
            foreach (var entry in _cache.Keys.Where(k => k == key || (removeSimilar && k.StartsWith(key, StringComparison.Ordinal))))
            {
                _cache.TryRemove(entry, out _);
            }
            return Task.CompletedTask;
        }

        internal bool TryGet(string key, out byte[] data)
        {
            data = null;
            return key != null && _cache.TryGetValue(key, out data);
        }

        internal void Add(string key, byte[] data)
        {
            if (key != null)
            {
                _cache[key] = data;
            }
        }
    }
}
