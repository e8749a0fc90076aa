using Android.Content;
using Android.Views;
using Android.Widget;
using FFImageLoading.Views;
using Xamarin.Forms;

namespace ElvaFen.Droid.Views.Controls.GridView
{
    /// <summary>
    /// One grid cell: the thumbnail, and a check mark over it while the item is selected.
    /// </summary>
    public class GridNativeCellLayout : FrameLayout
    {
        readonly ImageView _checkMark;
        Aspect _aspect;

        public GridNativeCellLayout(Context context) : base(context)
        {
            ImageView = new ImageViewAsync(context);
            AddView(ImageView);

            _checkMark = new ImageView(context) { Visibility = ViewStates.Gone };
            _checkMark.SetImageResource(Resource.Drawable.ic_preview_check);
            AddView(_checkMark);
        }

        public ImageViewAsync ImageView { get; }

        /// <summary>
        /// AspectFit shows the whole image; AspectFill (and Fill) fill the cell and crop the rest.
        /// </summary>
        public Aspect Aspect
        {
            get => _aspect;
            set
            {
                _aspect = value;
                ImageView.SetScaleType(value == Aspect.AspectFit ? Android.Widget.ImageView.ScaleType.FitCenter : Android.Widget.ImageView.ScaleType.CenterCrop);
            }
        }

        public bool Checked
        {
            get => _checkMark.Visibility == ViewStates.Visible;
            set => _checkMark.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
