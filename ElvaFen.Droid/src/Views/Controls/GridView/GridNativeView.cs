using System;
using Android.Content;
using Android.Support.V7.Widget;
using ElvaFen.Droid.Common;

namespace ElvaFen.Droid.Views.Controls.GridView
{
    /// <summary>
    /// RecyclerView that lays the GridView's items out in columns; the column count follows the Forms width,
    /// the minimum item size and the spacing.
    /// </summary>
    public class GridNativeView : RecyclerView
    {
        readonly GridLayoutManager _layoutManager;
        int _padding;

        public GridNativeView(Context context) : base(context)
        {
            _layoutManager = new GridLayoutManager(context, 1);
            SetLayoutManager(_layoutManager);
        }

        /// <summary>
        /// Spacing between items and padding around them, in dp.
        /// </summary>
        public void SetRendererSpace(int hSpacing, int vSpacing, int padding)
        {
            _padding = padding;
            var px = UIUtils.DpToPixels(padding);
            SetPadding(px, px, px, px);
        }

        /// <summary>
        /// As many columns as items of at least the minimum size fit into the Forms width (dp), with the spacing
        /// between them; at least one. Nothing changes before the view has a width.
        /// </summary>
        public void SetRendererSpanCount(Context context, double formsWidth, double minItemSize, int spacing)
        {
            var width = formsWidth - _padding * 2;
            if (width <= 0 || minItemSize <= 0)
            {
                return;
            }
            _layoutManager.SpanCount = Math.Max(1, (int)((width + spacing) / (minItemSize + spacing)));
        }
    }
}
