// Stand-in: a small working replacement of FFImageLoading's TaskParameter and its companion types, which no
// registry serves here. Only the members ElvaFen calls. The fluent calls record what was asked; the platform's Into
// reads them back and runs the load with LoadAsync, which does what the library does behind Into: the cached image
// under CacheKey, else the stream delegate, tried again Retry times, the result stored under CacheKey, and a failure
// reported to the Error action.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace FFImageLoading.Work
{
    public enum ImageSource
    {
        CompiledResource,
    }

    /// <summary>
    /// What Into returns; the callers only hold it.
    /// </summary>
    public interface IScheduledWork
    {
    }

    public class ImageInformation
    {
        public int CurrentWidth { get; set; }
        public int CurrentHeight { get; set; }
    }

    public class TaskParameter
    {
        readonly ImageService _service;

        internal TaskParameter(ImageService service, Func<CancellationToken, Task<Stream>> stream)
        {
            _service = service;
            Stream = stream;
        }

        public Func<CancellationToken, Task<Stream>> Stream { get; }
        public int RetryCount { get; private set; }
        public int RetryDelayInMs { get; private set; }
        public string ErrorPlaceholderPath { get; private set; }
        public ImageSource ErrorPlaceholderSource { get; private set; }
        public Action<Exception> OnError { get; private set; }
        public string CustomCacheKey { get; private set; }
        public int DownSampleWidth { get; private set; }
        public int DownSampleHeight { get; private set; }
        public bool? AllowUpscale { get; private set; }

        public TaskParameter Retry(int retryCount = 0, int millisecondDelay = 0)
        {
            RetryCount = retryCount;
            RetryDelayInMs = millisecondDelay;
            return this;
        }

        public TaskParameter ErrorPlaceholder(string filepath, ImageSource source)
        {
            ErrorPlaceholderPath = filepath;
            ErrorPlaceholderSource = source;
            return this;
        }

        public TaskParameter Error(Action<Exception> action)
        {
            OnError = action;
            return this;
        }

        public TaskParameter CacheKey(string key)
        {
            CustomCacheKey = key;
            return this;
        }

        public TaskParameter DownSample(int width = 0, int height = 0, bool? allowUpscale = null)
        {
            DownSampleWidth = width;
            DownSampleHeight = height;
            AllowUpscale = allowUpscale;
            return this;
        }

        /// <summary>
        /// The image's bytes, or null after a failure (OnError has then been called). Cancellation throws.
        /// </summary>
        public async Task<byte[]> LoadAsync(CancellationToken token)
        {
            if (_service.TryGet(CustomCacheKey, out var cached))
            {
                return cached;
            }
            Exception error = null;
            for (var attempt = 0; attempt <= RetryCount; attempt++)
            {
                if (attempt > 0)
                {
                    await Task.Delay(RetryDelayInMs, token).ConfigureAwait(false);
                }
                try
                {
                    using (var stream = await Stream(token).ConfigureAwait(false))
                    {
                        if (stream == null)
                        {
                            throw new InvalidDataException("The stream is null.");
                        }
                        var memory = new MemoryStream();
                        await stream.CopyToAsync(memory, 81920, token).ConfigureAwait(false);
                        var data = memory.ToArray();
                        _service.Add(CustomCacheKey, data);
                        return data;
                    }
                }
                catch (Exception e) when (!token.IsCancellationRequested)
                {
                    error = e;
                }
            }
            OnError?.Invoke(error);
            return null;
        }
    }
}
