// Stand-in: a small working replacement of CarouselView.FormsPlugin's CarouselViewControl, which no registry serves
// here. Only the members ElvaFen calls. It shows the item at Position, made from ItemTemplate with the item as its
// binding context, and keeps Position within its items.
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    /// <summary>
    /// Shows one view, built fresh from ItemTemplate with the item at Position as its binding
    /// context, and keeps Position within the items' range.
    /// </summary>
    public enum CarouselViewOrientation
    {
        Horizontal,
        Vertical,
    }

    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl),
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselViewControl)bindable).OnItemsSourceChanged());

        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay,
            coerceValue: (bindable, value) => System.Math.Max(0, System.Math.Min((int)value, ((CarouselViewControl)bindable).ItemsSource.GetCount() - 1)),
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselViewControl)bindable).ShowCurrent());

        DataTemplate _itemTemplate;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => _itemTemplate;
            set { _itemTemplate = value; ShowCurrent(); }
        }

        /// <summary>
        /// These five settings are only stored and change nothing on screen, unlike the plugin,
        /// which draws page indicators and arrows.
        /// </summary>
        public CarouselViewOrientation Orientation { get; set; }
        public int InterPageSpacing { get; set; }
        public bool ShowIndicators { get; set; }
        public bool ShowArrows { get; set; }
        public bool AnimateTransition { get; set; }

        void OnItemsSourceChanged()
        {
            var count = ItemsSource.GetCount();
            if (Position >= count)
            {
                Position = System.Math.Max(0, count - 1);
            }
            ShowCurrent();
        }

        void ShowCurrent()
        {
            var item = ItemsSource?.Cast<object>().ElementAtOrDefault(Position);
            if (item == null || ItemTemplate == null)
            {
                Content = null;
                return;
            }
            var view = (View)ItemTemplate.CreateContent();
            view.BindingContext = item;
            Content = view;
        }
    }

    public static class IEnumerableExtensions
    {
        public static int GetCount(this IEnumerable source)
        {
            return source?.Cast<object>().Count() ?? 0;
        }
    }
}
