/*
 * Holds the bindable grid settings and the tap and long-press commands, and leaves all drawing to
 * a platform renderer. The renderer's two callbacks both funnel into Execute, so either command
 * receives the position as a boxed int, not the item object.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElvaFen.Forms.Views.Controls.GridView
{
    /// <summary>
    /// A grid of images drawn by a platform renderer. The renderer reports taps and long presses
    /// with the item's position, which runs SingleTapped or LongPressed with that position.
    /// </summary>
    public class GridView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(GridView));
        /// <summary>
        /// These defaults must be double literals because BindableProperty checks the default
        /// against the declared double type, and an int 0 would be rejected.
        /// </summary>
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(GridView), 0.0);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(double), typeof(GridView), 0.0);
        public static readonly BindableProperty MinimumItemSizeProperty = BindableProperty.Create(nameof(MinimumItemSize), typeof(double), typeof(GridView), 0.0);
        public static readonly BindableProperty SingleTappedProperty = BindableProperty.Create(nameof(SingleTapped), typeof(ICommand), typeof(GridView));
        public static readonly BindableProperty LongPressedProperty = BindableProperty.Create(nameof(LongPressed), typeof(ICommand), typeof(GridView));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public double Spacing
        {
            get => (double)GetValue(SpacingProperty);
            set => SetValue(SpacingProperty, value);
        }

        public double Padding
        {
            get => (double)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        public double MinimumItemSize
        {
            get => (double)GetValue(MinimumItemSizeProperty);
            set => SetValue(MinimumItemSizeProperty, value);
        }

        public ICommand SingleTapped
        {
            get => (ICommand)GetValue(SingleTappedProperty);
            set => SetValue(SingleTappedProperty, value);
        }

        public ICommand LongPressed
        {
            get => (ICommand)GetValue(LongPressedProperty);
            set => SetValue(LongPressedProperty, value);
        }

        /// <summary>
        /// IsScrollToBottom and Aspect are plain properties, not bindable ones, so a binding can't
        /// set them; only direct assignment or a XAML literal can.
        /// </summary>
        public bool IsScrollToBottom { get; set; }

        public Aspect Aspect { get; set; }

        /// <summary>
        /// A bound SingleTapped command gets the position, so its CanExecute and Execute must
        /// accept an int parameter.
        /// </summary>
        public void InvokeItemSelectedEvent(object sender, object item, int position)
        {
            Execute(SingleTapped, position);
        }

        public void InvokeItemLongPressedEvent(object sender, object item, int position)
        {
            Execute(LongPressed, position);
        }

        /// <summary>
        /// A null command, or one whose CanExecute returns false for this position, is skipped
        /// without any error.
        /// </summary>
        static void Execute(ICommand command, int position)
        {
            if (command?.CanExecute(position) ?? false)
            {
                command.Execute(position);
            }
        }
    }
}
