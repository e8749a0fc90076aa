/*
 * Builds one view per item from ItemTemplate inside a horizontal StackLayout. It rebuilds every
 * view whenever ItemsSource, ItemTemplate or an observable source's contents change. A tap writes
 * that view's item to the two-way SelectedItem. Every selection change, layout pass or scroll then
 * recomputes SelectedOriginX from the selected view's position.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace ElvaFen.Forms.Views.Controls
{
    /// <summary>
    /// A horizontally scrolling row of views made from ItemTemplate, one per item. A tap on a view
    /// selects its item; SelectedOriginX is the x of the selected view within this view.
    /// </summary>
    public class HorizontalItemView : ScrollView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(HorizontalItemView),
            propertyChanged: (bindable, oldValue, newValue) => ((HorizontalItemView)bindable).OnItemsSourceChanged(oldValue as INotifyCollectionChanged, newValue as INotifyCollectionChanged));

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(HorizontalItemView), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((HorizontalItemView)bindable).UpdateSelectedOriginX());

        /// <summary>
        /// OneWayToSource means this view writes SelectedOriginX out to the binding source and
        /// never reads a value back from it.
        /// </summary>
        public static readonly BindableProperty SelectedOriginXProperty = BindableProperty.Create(nameof(SelectedOriginX), typeof(double), typeof(HorizontalItemView), 0.0, BindingMode.OneWayToSource);

        readonly StackLayout _items = new StackLayout { Orientation = StackOrientation.Horizontal };
        DataTemplate _itemTemplate;

        public HorizontalItemView()
        {
            Orientation = ScrollOrientation.Horizontal;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            Content = _items;
            // Item X positions are known only after layout, so every layout and scroll pass
            // derives the value again.
            _items.LayoutChanged += (sender, e) => UpdateSelectedOriginX();
            Scrolled += (sender, e) => UpdateSelectedOriginX();
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public double SelectedOriginX
        {
            get => (double)GetValue(SelectedOriginXProperty);
            set => SetValue(SelectedOriginXProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => _itemTemplate;
            // The template is a plain field, not bindable, and assigning it rebuilds all item
            // views at once.
            set { _itemTemplate = value; CreateItemViews(); }
        }

        public double Spacing
        {
            get => _items.Spacing;
            set => _items.Spacing = value;
        }

        /// <summary>
        /// Only sources implementing INotifyCollectionChanged are watched, so with a plain list,
        /// content changes appear only when ItemsSource is replaced. Detaching the old handler
        /// stops a replaced collection from rebuilding this view.
        /// </summary>
        void OnItemsSourceChanged(INotifyCollectionChanged oldItems, INotifyCollectionChanged newItems)
        {
            if (oldItems != null)
            {
                oldItems.CollectionChanged -= OnCollectionChanged;
            }
            if (newItems != null)
            {
                newItems.CollectionChanged += OnCollectionChanged;
            }
            CreateItemViews();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change, even a single added item, rebuilds every view, so per-view state is
            // lost.
            CreateItemViews();
        }

        void CreateItemViews()
        {
            _items.Children.Clear();
            if (ItemTemplate == null || ItemsSource == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                // The template's root must be a View; any other content fails this cast.
                var view = (View)ItemTemplate.CreateContent();
                view.BindingContext = item;
                // Each tap command captures its own item, so a tap selects exactly the item its
                // view was built for.
                view.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedItem = item) });
                _items.Children.Add(view);
            }
            UpdateSelectedOriginX();
        }

        void UpdateSelectedOriginX()
        {
            // Matching uses reference equality on the binding context, so with duplicate items the
            // first view wins. When nothing matches, SelectedOriginX keeps its previous value.
            var selected = _items.Children.FirstOrDefault(v => v.BindingContext == SelectedItem);
            if (selected != null)
            {
                // Example: a view at X = 240 in a row scrolled by ScrollX = 100 gives 140.
                SelectedOriginX = selected.X - ScrollX;
            }
        }
    }
}
