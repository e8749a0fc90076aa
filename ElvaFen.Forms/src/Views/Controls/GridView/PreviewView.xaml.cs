/*
 * Shows a preview of one grid item in a Xamarin.Forms view, with an optional check mark, Cancel
 * and Action buttons, and a pixel-size label. Assigning PreviewSource drives everything. A source
 * with no image hides the view and shows the navigation bar buttons again. A new image starts the
 * busy indicator, loads through an FFImageLoading CachedImage, sets up the buttons and hides the
 * bar buttons. The CachedImage finish, success and error events then re-enable the buttons and
 * stop the indicator on the main thread. Tap handlers forward to the bound ICommand properties.
 */
using DebugLog = ElvaFen.Models.Log.DebugLog;
using FFImageLoading.Forms;
using System;
using System.Windows.Input;
using ElvaFen.Forms.Common;
using ElvaFen.Models.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElvaFen.Forms.Models.PrintHistory;
using ElvaFen.Forms.Models.Photo;
using System.Drawing;

namespace ElvaFen.Forms.Views.Controls.GridView
{
    public partial class PreviewView : ContentView
    {
        /// <summary>
        /// Two-way bindable source for the preview; its change callback does all of the loading and
        /// setup work.
        /// </summary>
        public static readonly BindableProperty PreviewSourceProperty =
            BindableProperty.Create(
                    nameof(PreviewView.PreviewSource),
                    typeof(GridPreviewInfo),
                    typeof(PreviewView),
                    defaultBindingMode: BindingMode.TwoWay,
                    propertyChanged: OnPreviewSourcePropertyChanged);

        /// <summary>
        /// Registered as "CancelTappedCommand", not "CancelTapped", so PropertyChanged
        /// notifications for this property carry that name.
        /// </summary>
        public static readonly BindableProperty CancelTappedProperty =
            BindableProperty.Create(
                "CancelTappedCommand",
                typeof(ICommand),
                typeof(PreviewView));

        public static readonly BindableProperty ActionTappedProperty =
            BindableProperty.Create(
                "ActionTappedCommand",
                typeof(ICommand),
                typeof(PreviewView));

        public static readonly BindableProperty CheckMarkTappedProperty =
            BindableProperty.Create(
                "CheckMarkTappedCommand",
                typeof(ICommand),
                typeof(PreviewView));


        public static readonly BindableProperty IsProcessingProperty =
            BindableProperty.Create(
                nameof(PreviewView.IsProcessing),
                typeof(bool),
                typeof(PreviewView),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The change callback calls back into the CLR setter, so a value arriving through a
        /// binding also updates the check mark images. The inner SetValue gets an equal value and
        /// raises no second change.
        /// </summary>
        public static readonly BindableProperty SelectedProperty =
            BindableProperty.Create(
                nameof(PreviewView.Selected),
                typeof(bool),
                typeof(PreviewView),
                false,
                BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var previewView = (PreviewView)bindable;
                    previewView.Selected = (bool)newValue;
                });

        public GridPreviewInfo PreviewSource
        {
            get => (GridPreviewInfo)GetValue(PreviewSourceProperty);
            set => SetValue(PreviewSourceProperty, value);
        }

        public ICommand CancelTapped
        {
            get => (ICommand)GetValue(CancelTappedProperty);
            set => SetValue(CancelTappedProperty, value);
        }

        public ICommand ActionTapped
        {
            get => (ICommand)GetValue(ActionTappedProperty);
            set => SetValue(ActionTappedProperty, value);
        }

        public ICommand CheckMarkTapped
        {
            get => (ICommand)GetValue(CheckMarkTappedProperty);
            set => SetValue(CheckMarkTappedProperty, value);
        }

        public bool IsProcessing
        {
            get => (bool)GetValue(IsProcessingProperty);
            set => SetValue(IsProcessingProperty, value);
        }

        public bool Selected
        {
            get => (bool)GetValue(SelectedProperty);
            // Toggles opacity between the two overlaid check mark images rather than their
            // visibility. Visibility is set only when a source with CheckedStatus arrives.
            set
            {
                SetValue(SelectedProperty, value);

                if (value)
                {
                    PreviewCheckMarkImageOn.Opacity = 1;
                    PreviewCheckMarkImageOff.Opacity = 0;
                }
                else
                {
                    PreviewCheckMarkImageOn.Opacity = 0;
                    PreviewCheckMarkImageOff.Opacity = 1;
                }
            }
        }

        /// <summary>
        /// Plain property, not bindable. It is read only while a new source is applied, so changing
        /// it later does not update the label.
        /// </summary>
        public bool IsDisplayPixelLabel { get; set; }

        public PreviewView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Async void, so any exception must be caught here. Everything after the null check is
        /// inside try/catch for that reason.
        /// </summary>
        static async void OnPreviewSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var previewView = bindable as PreviewView;
            var targetImage = (newValue as GridPreviewInfo)?.Image;
            if (previewView == null)
            {
                return;
            }
            // An absent image, whether from a null source or a source without one, closes the
            // preview and gives the bar buttons back.
            if (targetImage == null)
            {
                previewView.IsVisible = false;
                previewView.PreviewCachedImage.Source = null;
                Common.NavigationService.NavigationService.Instance.BarButtonVisible = true;
                return;
            }
            // Skips reloading when only other fields of the source changed. For example, two
            // sources whose images share an Id leave the current picture, buttons and label
            // untouched.
            if ((oldValue as GridPreviewInfo)?.Image?.Id == targetImage.Id)
            {
                return;
            }
            try
            {
                // IsProcessing stays true until OnFinishPreviewCachedImage clears it after the
                // CachedImage finishes loading.
                previewView.IsProcessing = true;
                previewView.PreviewIndicator.IsRunning = true;
                previewView.PreviewIndicator.IsVisible = true;

                // Cancel processing
                previewView.PreviewCachedImage.Source = null;

                // Recapture
                var taskUtils = new AsyncTaskUtils<ImageSource>();
                var cachedImage = previewView.PreviewCachedImage;
                // The task only builds a StreamImageSource. Its stream delegate runs later, when
                // the CachedImage asks for the stream, so the actual decoding happens during the
                // image load and not inside this task.
                var source = await taskUtils.RunTaskAsync((token) =>
                {
                    var imageSource = ImageSource.FromStream(() =>
                    {
                        try
                        {
                            // The size is read when the stream is requested, so it reflects the
                            // view's layout at load time.
                            var size = new System.Drawing.Size((int)previewView.Width, (int)previewView.Height);
                            // An IPhoto gets a thumbnail sized to the view, and a HistoryImage
                            // loads its whole image. Any other type yields a null stream.
                            if (targetImage is IPhoto photo)
                            {
                                return photo.LoadThumbnailPreview(size);
                            }
                            if (targetImage is HistoryImage history)
                            {
                                return history.LoadImage();
                            }
                            return null;
                        }
                        catch (Exception e)
                        {
                            DebugLog.Error(null, e);
                            // Rethrown after logging so the image loader sees the failure instead
                            // of receiving a stream.
                            throw;
                        }
                    });
                    return imageSource;
                });
                cachedImage.Source = source;

                // Initialize view
                if (newValue is GridPreviewInfo gridPreviewInfo && gridPreviewInfo.CheckedStatus != null)
                {
                    // CheckedStatus is a nullable bool. When it is null, the check mark images
                    // keep whatever visibility they had from an earlier source.
                    previewView.Selected = (bool)(newValue as GridPreviewInfo)?.CheckedStatus;
                    previewView.PreviewCheckMarkImageOn.IsVisible = true;
                    previewView.PreviewCheckMarkImageOff.IsVisible = true;
                }
                // A null CancelText or ActionText leaves that button's text and visibility as an
                // earlier source left them.
                if ((newValue as GridPreviewInfo)?.CancelText != null)
                {
                    previewView.PreviewCancelButton.Text = (newValue as GridPreviewInfo).CancelText;
                    previewView.PreviewCancelButton.IsVisible = true;
                }
                if ((newValue as GridPreviewInfo)?.ActionText != null)
                {
                    previewView.PreviewActionButton.Text = (newValue as GridPreviewInfo).ActionText;
                    previewView.PreviewActionButton.IsVisible = true;
                }

                // Timing initializing of Cancel and Action button
                previewView.PreviewCancelButton.IsEnabled = false;
                // Both buttons start disabled. Cancel is enabled once loading finishes, whether it
                // succeeds or fails. Action is enabled only on success.
                previewView.PreviewActionButton.IsEnabled = false;

                // Set image size label
                if (previewView.IsDisplayPixelLabel)
                {
                    // Width and height are swapped for quarter-turn orientations. For example, a
                    // 4000x3000 image with a 90-degree EXIF rotation is labelled 3000x4000.
                    var width = targetImage.Width;
                    var height = targetImage.Height;
                    var angle = ExifOrientationUtils.RotateAngle(targetImage.Orientation);
                    if (angle % 180 != 0)
                    {
                        width = targetImage.Height;
                        height = targetImage.Width;
                    }
                    previewView.PreviewPixelLabel.Text = string.Format(ElvaFen.Forms.Resources.Localize.LocalizeStrings.gl_SelectPhoto_Image_Size, width, height);
                }
                previewView.PreviewPixelLabel.IsVisible = previewView.IsDisplayPixelLabel;

                previewView.IsVisible = true;

                // The bar buttons stay hidden while the preview is open. They return only when a
                // source without an image arrives.
                Common.NavigationService.NavigationService.Instance.BarButtonVisible = false;
            }
            catch (Exception e)
            {
                DebugLog.Error(null, e);
            }
        }

        /// <summary>
        /// Fires after either success or error, and is marshalled to the main thread before
        /// touching controls.
        /// </summary>
        void OnFinishPreviewCachedImage(Object sender, CachedImageEvents.FinishEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // End treating of Cancel button
                PreviewCancelButton.IsEnabled = true;

                // Result treating of indicator
                PreviewIndicator.IsRunning = false;
                PreviewIndicator.IsVisible = false;

                IsProcessing = false;
            });
        }

        /// <summary>
        /// Only a successful load enables Action and hides any error image from an earlier failed
        /// load.
        /// </summary>
        void OnSuccessPreviewCachedImage(Object sender, CachedImageEvents.SuccessEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // End treating of Action button
                PreviewActionButton.IsEnabled = true;
                ErrorImage.IsVisible = false;
            });
        }

        /// <summary>
        /// On failure the error image is shown and Action stays disabled, because only the success
        /// handler enables it.
        /// </summary>
        void OnErrorPreviewCachedImage(Object sender, CachedImageEvents.ErrorEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ErrorImage.IsVisible = true;
            });
        }

        /// <summary>
        /// A null command makes the check false, so nothing runs. Cancel passes no parameter.
        /// </summary>
        void InvokeCancelTappedEvent(object sender, EventArgs e)
        {
            if (CancelTapped?.CanExecute(null) ?? false)
            {
                CancelTapped?.Execute(null);
            }
        }

        void InvokeActionTappedEvent(object sender, EventArgs e)
        {
            // Passes the previewed image, or null if PreviewSource is null or has no image, to
            // both CanExecute and Execute.
            var targetPhoto = PreviewSource?.Image;
            if (ActionTapped?.CanExecute(targetPhoto) ?? false)
            {
                ActionTapped?.Execute(targetPhoto);
            }
        }

        void InvokeCheckMarkTappedEvent(object sender, EventArgs e)
        {
            // Only forwards the image to the command. The check mark itself changes only when
            // Selected is set, through a binding or directly.
            var targetPhoto = PreviewSource?.Image;
            if (CheckMarkTapped?.CanExecute(targetPhoto) ?? false)
            {
                CheckMarkTapped?.Execute(targetPhoto);
            }
        }
    }
}
