// Stand-in: a small working replacement of FFImageLoading.Forms' CachedImage, which no registry serves here. Only
// the members ElvaFen calls. When its Source (a stream image source) is set it loads it through ImageService under
// the key its CacheKeyFactory gives, reads the image's size from the JPEG or PNG header, and raises Success (and
// SuccessCommand) or Error, then Finish, on the main thread. IsLoading is true in between.
using System;
using System.Threading;
using System.Windows.Input;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public interface ICacheKeyFactory
    {
        string GetKey(Xamarin.Forms.ImageSource imageSource, object bindingContext);
    }

    public class CachedImageEvents
    {
        public class SuccessEventArgs : EventArgs
        {
            public SuccessEventArgs(ImageInformation imageInformation)
            {
                ImageInformation = imageInformation;
            }

            public ImageInformation ImageInformation { get; }
        }

        public class ErrorEventArgs : EventArgs
        {
        }

        public class FinishEventArgs : EventArgs
        {
        }
    }

    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(Xamarin.Forms.ImageSource), typeof(CachedImage),
            propertyChanged: (bindable, oldValue, newValue) => ((CachedImage)bindable).Load((Xamarin.Forms.ImageSource)newValue));

        public static readonly BindableProperty SuccessCommandProperty = BindableProperty.Create(nameof(SuccessCommand), typeof(ICommand), typeof(CachedImage));

        static readonly BindablePropertyKey IsLoadingPropertyKey = BindableProperty.CreateReadOnly(nameof(IsLoading), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty IsLoadingProperty = IsLoadingPropertyKey.BindableProperty;

        CancellationTokenSource _loading;

        public Xamarin.Forms.ImageSource Source
        {
            get => (Xamarin.Forms.ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public ICommand SuccessCommand
        {
            get => (ICommand)GetValue(SuccessCommandProperty);
            set => SetValue(SuccessCommandProperty, value);
        }

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            private set => SetValue(IsLoadingPropertyKey, value);
        }

        /// <summary>
        /// Ignored in this stub; in FFImageLoading it makes the image decode at the view's size.
        /// </summary>
        public bool DownsampleToViewSize { get; set; }

        public ICacheKeyFactory CacheKeyFactory { get; set; }

        public event EventHandler<CachedImageEvents.SuccessEventArgs> Success;
        public event EventHandler<CachedImageEvents.ErrorEventArgs> Error;
        public event EventHandler<CachedImageEvents.FinishEventArgs> Finish;

        async void Load(Xamarin.Forms.ImageSource source)
        {
            _loading?.Cancel();
            if (source == null)
            {
                IsLoading = false;
                return;
            }
            var loading = _loading = new CancellationTokenSource();
            IsLoading = true;
            byte[] data = null;
            try
            {
                // Only stream sources load in this stub; any other source ends in Error, while
                // FFImageLoading also loads file, URI and embedded sources.
                if (source is StreamImageSource streamSource)
                {
                    data = await ImageService.Instance.LoadStream(streamSource.Stream)
                        .CacheKey(CacheKeyFactory?.GetKey(source, BindingContext))
                        .LoadAsync(loading.Token);
                }
            }
            catch (OperationCanceledException)
            {
            }
            if (loading.IsCancellationRequested)
            {
                return;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;
                var information = data == null ? null : ReadSize(data);
                if (information != null)
                {
                    var args = new CachedImageEvents.SuccessEventArgs(information);
                    Success?.Invoke(this, args);
                    if (SuccessCommand?.CanExecute(args) ?? false)
                    {
                        SuccessCommand.Execute(args);
                    }
                }
                else
                {
                    Error?.Invoke(this, new CachedImageEvents.ErrorEventArgs());
                }
                Finish?.Invoke(this, new CachedImageEvents.FinishEventArgs());
            });
        }

        /// <summary>
        /// The size in a JPEG's frame header or a PNG's IHDR; null when the data is neither.
        /// </summary>
        static ImageInformation ReadSize(byte[] d)
        {
            int Word(int i) => (d[i] << 8) | d[i + 1];
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                return new ImageInformation { CurrentWidth = (Word(16) << 16) | Word(18), CurrentHeight = (Word(20) << 16) | Word(22) };
            }
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
            {
                return null;
            }
            for (var i = 2; i + 9 < d.Length && d[i] == 0xFF; i += 2 + Word(i + 2))
            {
                var marker = d[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    return new ImageInformation { CurrentWidth = Word(i + 7), CurrentHeight = Word(i + 5) };
                }
            }
            return null;
        }
    }
}
