using ElvaFen.Models.Common;

namespace ElvaFen.Forms.Common
{
    /// <summary>
    /// Grid preview info.
    /// </summary>
    public class GridPreviewInfo
    {
        /// <summary>
        /// The weak image.
        /// </summary>
        System.WeakReference<IBaseImage> _weakImage;

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>The image.</value>
        public IBaseImage Image
        {
            // Holds the image only weakly, so the getter returns null once the image has been
            // collected. Callers must check the result each time.
            get
            {
                IBaseImage image = null;
                _weakImage?.TryGetTarget(out image);
                return image;
            }
            set
            {
                // Every set creates a new weak reference, including for null, so this info object
                // never keeps the image alive.
                _weakImage = new System.WeakReference<IBaseImage>(value);
            }
        }

        /// <summary>
        /// Gets or sets the checked status.
        /// </summary>
        /// <value>The checked status.</value>
        public bool? CheckedStatus { set; get; }

        /// <summary>
        /// Gets or sets the cancel text.
        /// </summary>
        /// <value>The cancel text.</value>
        public string CancelText { set; get; }

        /// <summary>
        /// Gets or sets the action text.
        /// </summary>
        /// <value>The action text.</value>
        public string ActionText { set; get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ElvaFen.Forms.Common.GridPreviewInfo"/> class.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <param name="cancelText">Cancel text.</param>
        /// <param name="actionText">Action text.</param>
        /// <param name="status">status.</param>
        public GridPreviewInfo (IBaseImage image, string cancelText = null, string actionText = null, bool? status = null)
        {
            Image = image;
            CancelText = cancelText;
            ActionText = actionText;
            // null means the item has no checked state, as opposed to false (unchecked).
            CheckedStatus = status;
        }
    }
}
