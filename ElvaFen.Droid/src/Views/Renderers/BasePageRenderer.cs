/*
 * Renders a BasePage on Android by subscribing to its events and reflecting them onto native
 * views. OnElementChanged moves the subscriptions from the old page to the new one. Appearing sets
 * _isShown and rebuilds the toolbar from the page's properties. While _isShown is false, title and
 * bar-button changes are ignored, because the toolbar views are looked up by id in the hosting
 * activity rather than in this renderer. The progress dialog does not depend on _isShown, and
 * Dispose dismisses it and removes the subscriptions.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using ElvaFen.Droid.Common;
using ElvaFen.Droid.Views.Renderers;
using ElvaFen.Forms.Models.NavigationItem;
using ElvaFen.Forms.Resources.Localize;
using ElvaFen.Forms.Views.Pages.Base;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Android.Widget.Button;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(BasePage), typeof(BasePageRenderer))]
namespace ElvaFen.Droid.Views.Renderers
{
    /// <summary>
    /// Shows what BasePage asks of the platform: the progress dialog, and while the page is on screen its back
    /// button, left and right bar buttons and title (text or title image) on the activity's toolbar.
    /// </summary>
    public class BasePageRenderer : PageRenderer
    {
        /// <summary>
        /// Bridges a click to a delegate; setting a new listener replaces the previous page's.
        /// </summary>
        class OnClickListener : Java.Lang.Object, View.IOnClickListener
        {
            /// <summary>
            /// May be null, in which case a click does nothing.
            /// </summary>
            readonly Action _clickDelegate;

            public OnClickListener(Action clickDelegate)
            {
                _clickDelegate = clickDelegate;
            }

            public void OnClick(View view)
            {
                _clickDelegate?.Invoke();
            }
        }

        /// <summary>
        /// At most one dialog per renderer; null while none is shown.
        /// </summary>
        ProgressDialog _progressDialog;
        /// <summary>
        /// True from Appearing until Disappearing; gates every toolbar update that comes from a
        /// page event.
        /// </summary>
        bool _isShown;

        public BasePageRenderer(Context context) : base(context)
        {
        }

        BasePage BasePage => Element as BasePage;

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
            // Unsubscribing keeps a replaced page from still driving this renderer's dialog and
            // toolbar.
            if (e.OldElement is BasePage oldPage)
            {
                oldPage.ShowProgressDialogEvent -= OnShowProgressDialog;
                oldPage.DismissProgressDialogEvent -= OnDismissProgressDialog;
                oldPage.BarButtonItemVisibleChenge -= OnBarButtonItemVisibleChenge;
                oldPage.Appearing -= OnAppearing;
                oldPage.Disappearing -= OnDisappearing;
            }
            if (e.NewElement is BasePage page)
            {
                page.ShowProgressDialogEvent += OnShowProgressDialog;
                page.DismissProgressDialogEvent += OnDismissProgressDialog;
                page.BarButtonItemVisibleChenge += OnBarButtonItemVisibleChenge;
                page.Appearing += OnAppearing;
                page.Disappearing += OnDisappearing;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Only a Title change refreshes the toolbar here; other page properties such as
            // ShowBackButton or TitleImageName are read again at the next Appearing.
            if (_isShown && e.PropertyName == Page.TitleProperty.PropertyName)
            {
                UpdateToolbar();
            }
        }

        void OnAppearing(object sender, EventArgs e)
        {
            _isShown = true;
            UpdateToolbar();
        }

        void OnDisappearing(object sender, EventArgs e)
        {
            // The toolbar is left as it is; the next page's Appearing overwrites it.
            _isShown = false;
        }

        void OnShowProgressDialog(object sender, BasePage.ProgressEventArgs e)
        {
            // Dismissing first means a second show replaces the dialog instead of leaving the
            // earlier one open with no reference to it.
            _progressDialog?.Dismiss();
            _progressDialog = new ProgressDialog(Context);
            _progressDialog.SetMessage(e.Message);
            // Back and outside touches cannot close it, so it goes away only through the dismiss
            // event, Dispose, or the Cancel button when there is one.
            _progressDialog.SetCancelable(false);
            if (e.CancelDelegate != null)
            {
                _progressDialog.SetButton(DialogButtonType.Negative, LocalizeStrings.gl_Cancel, (s, args) => e.CancelDelegate());
            }
            _progressDialog.Show();
        }

        void OnDismissProgressDialog(object sender, EventArgs e)
        {
            // Nulling makes a repeated dismiss, and the later one in Dispose, a no-op.
            _progressDialog?.Dismiss();
            _progressDialog = null;
        }

        void OnBarButtonItemVisibleChenge(object sender, EventArgs e)
        {
            if (_isShown)
            {
                UpdateBarButtons();
            }
        }

        T Find<T>(int id) where T : View
        {
            // Null when the context is not an Activity or the id is not in its layout; each caller
            // checks for null and skips that view.
            return (Context as Activity)?.FindViewById<T>(id);
        }

        void UpdateToolbar()
        {
            var page = BasePage;
            var back = Find<Button>(Resource.Id.ctl_navigation_back);
            if (back != null)
            {
                back.Visibility = page.ShowBackButton ? ViewStates.Visible : ViewStates.Gone;
                // A new listener is set on every update, replacing the one the previously shown
                // page left on the button.
                back.SetOnClickListener(new OnClickListener(page.OnBack));
            }

            var titleText = Find<TextView>(Resource.Id.ctl_navigation_text_view);
            var titleImage = Find<ImageView>(Resource.Id.ctl_navigation_image_view);
            // The title image takes priority over the text: a non-empty TitleImageName hides the
            // text and shows the image, while null or empty shows the text and hides the image.
            var hasTitleImage = !string.IsNullOrEmpty(page.TitleImageName);
            if (titleText != null)
            {
                titleText.Text = page.Title;
                titleText.Visibility = hasTitleImage ? ViewStates.Gone : ViewStates.Visible;
            }
            if (titleImage != null)
            {
                if (hasTitleImage)
                {
                    titleImage.SetImageResource(page.TitleImageName.GetResouceId<Resource.Drawable>());
                }
                titleImage.Visibility = hasTitleImage ? ViewStates.Visible : ViewStates.Gone;
            }

            // Part of the toolbar refresh, so a newly appearing page clears or replaces the
            // previous page's bar buttons.
            UpdateBarButtons();
        }

        void UpdateBarButtons()
        {
            UpdateBarButton(Find<Button>(Resource.Id.ctl_navigation_left_text_button), BasePage.LeftBarButtonItem);
            UpdateBarButton(Find<Button>(Resource.Id.ctl_navigation_right_text_button), BasePage.RightBarButtonItem);
        }

        /// <summary>
        /// A text item shows its text; an icon item (the menu) is named by its icon.
        /// </summary>
        void UpdateBarButton(Button button, BarButtonItem item)
        {
            if (button == null)
            {
                return;
            }
            // Visible only when the page has an item for this side and BarButtonItemVisible is
            // true; with an item but the flag false, the button is hidden while its text and
            // listener are still set.
            button.Visibility = item != null && BasePage.BarButtonItemVisible ? ViewStates.Visible : ViewStates.Gone;
            button.Text = item?.TitleText;
            // Only icon items get a content description, taken from the icon's enum name; the text
            // is still TitleText, which may be null.
            button.ContentDescription = item != null && item.Icon != BarButtonItem.IconType.None ? item.Icon.ToString() : null;
            // The lambda captures this item, and a null item or a null Click makes the click do
            // nothing.
            button.SetOnClickListener(new OnClickListener(() => item?.Click?.Invoke()));
        }

        protected override void Dispose(bool disposing)
        {
            // Managed cleanup only when disposing; Element is still set here, so the same handlers
            // added in OnElementChanged can be removed.
            if (disposing)
            {
                _progressDialog?.Dismiss();
                _progressDialog = null;
                if (BasePage != null)
                {
                    BasePage.ShowProgressDialogEvent -= OnShowProgressDialog;
                    BasePage.DismissProgressDialogEvent -= OnDismissProgressDialog;
                    BasePage.BarButtonItemVisibleChenge -= OnBarButtonItemVisibleChenge;
                    BasePage.Appearing -= OnAppearing;
                    BasePage.Disappearing -= OnDisappearing;
                }
            }
            // Called last so that Element is still available for the unsubscribing above.
            base.Dispose(disposing);
        }
    }
}
