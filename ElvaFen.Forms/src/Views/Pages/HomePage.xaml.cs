/*
 * Builds the home page's grid of category tiles from a bound list and sizes each tile from the
 * width of a reference view. Setting LayoutCategoryItemsSource rebuilds layoutGrid with one
 * templated Grid per item, filled left to right. There is one column on phones and two on tablets.
 * The rebuild then clears the cached width, so the next size allocation reapplies row heights,
 * font sizes and the bottom margin to every tile. Header and footer heights scale with
 * TmpBaseView.Width, and font sizes are capped. Scroll drag events release and disable tile
 * touches while dragging, then restore them.
 */
using ElvaFen.Forms.Views.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections;
using ElvaFen.Forms.Common;
using ElvaFen.Forms.ViewModels.Pages;
using ElvaFen.Forms.Views.Pages.Base;
using CarouselView.FormsPlugin.Abstractions;
using ElvaFen.Forms.Common.NavigationService;
using ElvaFen.Forms.Models.Layout;

namespace ElvaFen.Forms.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : BasePage, INavigationView<HomeViewModel>
    {
        /// <summary>
        /// The propertyChanged callback writes the new value back through the CLR setter, so a
        /// value arriving by binding also reaches the rebuild in that setter.
        /// </summary>
        public static readonly BindableProperty LayoutCategoryItemsSourceProperty =
            BindableProperty.Create(
                propertyName: "LayoutCategoryItemsSource",
                returnType: typeof(IList),
                declaringType: typeof(HomePage),
                defaultValue: default,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: (bindable, oldValue, newValue) => { ((HomePage)bindable).LayoutCategoryItemsSource = (IList)newValue; });

        public IList LayoutCategoryItemsSource
        {
            get { return (IList)GetValue(LayoutCategoryItemsSourceProperty); }
            set
            {
                SetValue(LayoutCategoryItemsSourceProperty, value);

                // A null list leaves the current tiles as they are; only a non-null list clears
                // and rebuilds the grid.
                if (value != null)
                {
                    initLayoutGridChildren();
                }
            }
        }

        private static int GridColomn_Phone = 1;    // スマートフォンの列数
        private static int GridColomn_Pad = 2;      // タブレットの列数

        private static double HeaderImageRatio = 0.4;   // ヘッダー画像のImageRatioに対する比
        private static double FooterImageRatio = 0.25;  // フッター画像のImageRatioに対する比

        // タイトルの大きさ
        private static double TitleFontSizeRatio_iOS = 0.2;
        private static double TitleFontSizeRatio_Android = 0.19;
        private static double TitleFontSizeMax = 22;    // 上限22

        // 説明の大きさ
        private static double DescriptionFontSizeRatio_iOS = 0.135;
        private static double DescriptionFontSizeRatio_Android = 0.13;
        private static double DescriptionFontSizeMax = 14;   // 上限14

        // 印刷筒アイコンのボトムマージン 18/119 ＊画像サイズ
        private static double FooterBottomMarginRatio = 0.15;

        /// <summary>
        /// These start at the phone and iOS values; the constructor replaces them once the device
        /// type and platform are known.
        /// </summary>
        private int _gridColomn = GridColomn_Phone;
        private double _titleFontSizeRatio = TitleFontSizeRatio_iOS;
        private double _descriptionFontSizeRatio = DescriptionFontSizeRatio_iOS;

        /// <summary>
        /// The page size last applied to the tiles; initLayoutGridChildren sets _width to 0 so the
        /// next allocation counts as a change.
        /// </summary>
        private double _width;
        private double _height;

        public HomePage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, " ");

            if (UIUtils.IsTablet())
            {
                _gridColomn = GridColomn_Pad;
            }
            else
            {
                _gridColomn = GridColomn_Phone;
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                _titleFontSizeRatio = TitleFontSizeRatio_Android;
                _descriptionFontSizeRatio = DescriptionFontSizeRatio_Android;
            }
            else
            {
                _titleFontSizeRatio = TitleFontSizeRatio_iOS;
                _descriptionFontSizeRatio = DescriptionFontSizeRatio_iOS;
            }

            // タップ中にスクロールされたらOutsideを入れておく
            HomeScrollView.DraggingStarted += (sender, args) =>
            {
                // Each item runs TouchUpOutside, so a tile pressed when the drag began leaves its
                // pressed state rather than firing as a tap.
                foreach (LayoutCategoryItem item in LayoutCategoryItemsSource)
                {
                    item.TouchUpOutside.Execute();
                    item.TouchEnabled = false;
                }
            };

            // ドラッグが終了したらTouchEnabledを復活させる
            HomeScrollView.WillEndDragging += (sender, args) =>
            {
                foreach (LayoutCategoryItem item in LayoutCategoryItemsSource)
                {
                    // TouchUpOutside runs again here, so any state left from the drag is released
                    // before touches are re-enabled.
                    item.TouchUpOutside.Execute();
                    item.TouchEnabled = true;
                }
            };
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // All sizes derive from TmpBaseView.Width, so nothing is applied until that view has
            // been measured.
            if (TmpBaseView.Width <= 0)
            {
                return;
            }

            // A page size change triggers the recalculation, and so do tiles added later by
            // initLayoutGridChildren (it clears _width).
            if (width != _width || height != _height)
            {
                _width = width;
                _height = height;

                // Example at width 320: header 128, footer 80, iOS title 80 × 0.2 = 16 (under the
                // cap of 22), description 10.8, bottom margin 12. At width 600 the footer is 150,
                // the title 30 is capped to 22 and the description 20.25 is capped to 14.
                var layoutWidth = TmpBaseView.Width;
                var headerHeight = layoutWidth * HeaderImageRatio;
                var footerHeight = layoutWidth * FooterImageRatio;

                var titleFontSize = footerHeight * _titleFontSizeRatio;
                titleFontSize = TitleFontSizeMax < titleFontSize ? TitleFontSizeMax : titleFontSize;

                var descriptionFontSize = footerHeight * _descriptionFontSizeRatio;
                descriptionFontSize = DescriptionFontSizeMax < descriptionFontSize ? DescriptionFontSizeMax : descriptionFontSize;

                var footerBottomMargin = footerHeight * FooterBottomMarginRatio;

                // Only Grid children are resized; any other child of layoutGrid is skipped.
                foreach (View v in layoutGrid.Children)
                {
                    var grid = v as Grid;

                    if (grid != null)
                    {

                        // Each tile gets two fixed rows, header then footer, plus a star column
                        // and an auto-sized column. Clearing the definitions first stops repeated
                        // allocations from stacking extra rows.
                        grid.RowDefinitions.Clear();
                        grid.ColumnDefinitions.Clear();
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(headerHeight, GridUnitType.Absolute) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(footerHeight, GridUnitType.Absolute) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

                        // The labels are looked up by the names given in the tile template.
                        var titleLabel = grid.FindByName<Label>("TitleLabel");
                        titleLabel.FontSize = titleFontSize;
                        var descriptionLabel = grid.FindByName<Label>("DescriptionLabel");
                        descriptionLabel.FontSize = descriptionFontSize;

                        var paperImagesLayout = grid.FindByName<StackLayout>("PaperImagesLayout");
                        // Only the bottom margin changes; the left, top and right values set in
                        // the template are kept.
                        paperImagesLayout.Margin = new Thickness(
                            paperImagesLayout.Margin.Left, paperImagesLayout.Margin.Top, paperImagesLayout.Margin.Right, footerBottomMargin);

                        var footerContents = grid.FindByName<Grid>("FooterContents");

                        // The footer holds two auto-height rows and a star row that takes the
                        // remaining footer height.
                        footerContents.RowDefinitions.Clear();
                        footerContents.ColumnDefinitions.Clear();

                        footerContents.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        footerContents.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        footerContents.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                        footerContents.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    }
                }
            }
        }

        /// <summary>
        /// レイアウトグリッドの初期化.
        /// </summary>
        private void initLayoutGridChildren()
        {

            // Children and definitions are cleared so that setting a new list replaces the tiles
            // instead of adding to them.
            layoutGrid.Children.Clear();
            layoutGrid.RowDefinitions.Clear();
            layoutGrid.ColumnDefinitions.Clear();

            int colIndex = 0;
            int rowIndex = 0;

            for (int i = 0; i < _gridColomn; i++)
            {
                layoutGrid.ColumnDefinitions.Add(
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }

            // Example: 5 items in 2 columns gives ceil(2.5) = 3 rows; on a phone with 1 column it
            // gives 5 rows.
            int rowCount = (int)Math.Ceiling((double)LayoutCategoryItemsSource.Count / _gridColomn);

            for (int i = 0; i < rowCount; i++)
            {
                layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            // TmpBaseView is added back without a position, so it sits in row 0, column 0
            // alongside the first tile. Its measured width drives OnSizeAllocated.
            layoutGrid.Children.Add(TmpBaseView);

            foreach (LayoutCategoryItem layoutCategoryItem in LayoutCategoryItemsSource)
            {
                // Each item gets its own instance of the page-resource template, whose root is
                // cast to Grid, with the item as its binding context.
                Grid child = (Grid)((DataTemplate)Resources["homeButtonGridTemplate"]).CreateContent();
                child.BindingContext = layoutCategoryItem;

                layoutGrid.Children.Add(child, colIndex, rowIndex);

                // Placement wraps by column count. With 2 columns, items land at (0,0), (1,0),
                // (0,1), (1,1) and so on.
                colIndex++;
                if (_gridColomn <= colIndex)
                {
                    colIndex = 0;
                    rowIndex++;
                }
            }

            // 既にレイアウト済みなら新しいタイルにも大きさを当てる
            _width = 0;
            // ForceLayout requests a layout pass at the current size. Because _width is now 0,
            // OnSizeAllocated treats that size as new and sizes the freshly added tiles.
            ForceLayout();
        }
    }
}
