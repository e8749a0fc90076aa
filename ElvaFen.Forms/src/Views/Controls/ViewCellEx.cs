/*
 * Stores two bindable colours for a cell's normal and pressed backgrounds, both defaulting to
 * Color.Default. No code here applies them, so they take effect only where something reads these
 * properties.
 */
using Xamarin.Forms;

namespace ElvaFen.Forms.Views.Controls
{
    /// <summary>
    /// A ViewCell with the background colours of its normal and pressed states.
    /// </summary>
    public class ViewCellEx : ViewCell
    {
        public static readonly BindableProperty NomalCellColorProperty = BindableProperty.Create(nameof(NomalCellColor), typeof(Color), typeof(ViewCellEx), Color.Default);
        public static readonly BindableProperty PressedCellColorProperty = BindableProperty.Create(nameof(PressedCellColor), typeof(Color), typeof(ViewCellEx), Color.Default);

        public Color NomalCellColor
        {
            get => (Color)GetValue(NomalCellColorProperty);
            set => SetValue(NomalCellColorProperty, value);
        }

        public Color PressedCellColor
        {
            get => (Color)GetValue(PressedCellColorProperty);
            set => SetValue(PressedCellColorProperty, value);
        }
    }
}
