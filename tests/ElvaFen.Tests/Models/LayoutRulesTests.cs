/*
 * Checks the layout rules without a device, using FakeImage photos of a fixed 400x300. The first
 * test walks every category's offered and default values and checks that each combination resolves
 * to a layout and a paper. The next tests build a FixedLayouter through MakeLayouter, or a
 * ShuffleLayouter or PrintImageRenderer, and trace page counts, per-page photos and blanks for
 * small counts. The last test checks that shuffle placement stays inside the page and changes
 * after ClearData.
 */
using System;
using System.Drawing;
using System.Linq;
using ElvaFen.Models.Common;
using ElvaFen.Models.Layout;
using ElvaFen.Models.Layout.Information;
using ElvaFen.Models.Layout.Layouter;
using ElvaFen.Models.PrintCapabilities;
using Xunit;
using Settings = ElvaFen.Models.PrintSettings.PrintSettings;

namespace ElvaFen.Tests.Models
{
    public class LayoutRulesTests
    {
        class FakeImage : IBaseImage
        {
            public FakeImage(int n) { Id = "img" + n; }
            public string Id { get; }
            public string Path => null;
            public int Width => 400;
            public int Height => 300;
            public ExifOrientation Orientation => ExifOrientation.Normal;
        }

        // Home shows one tile per category, and every value the preview offers (or falls back to) must have a layout and a paper.
        [Fact]
        public void EveryOfferedCombinationResolves()
        {
            var categories = Settings.GetCategoryList().ToList();
            // The six categories must come in this exact order.
            Assert.Equal(new[] { LayoutCategory.Single, LayoutCategory.Nup, LayoutCategory.Bookmark, LayoutCategory.Shuffle, LayoutCategory.Combination, LayoutCategory.Seal }, categories);
            foreach (var category in categories)
            {
                var settings = new Settings(category);
                var layoutTypes = settings.GetValueList<LayoutType>(AttributeKey.LayoutType).ToList();
                var paperTypes = settings.GetValueList<PaperType>(AttributeKey.PaperType).ToList();
                var borderless = settings.GetValueList<Borderless>(AttributeKey.Borderless).ToList();
                // Each default is added as well, since a default need not be among the offered
                // values. Any duplicates only repeat a check.
                layoutTypes.Add(settings.GetValue<LayoutType>(AttributeKey.LayoutType));
                paperTypes.Add(settings.GetValue<PaperType>(AttributeKey.PaperType));
                borderless.Add(settings.GetValue<Borderless>(AttributeKey.Borderless));
                foreach (var lt in layoutTypes)
                    foreach (var pt in paperTypes)
                        foreach (var bl in borderless)
                        {
                            // Every layout, paper and borderless combination must give image
                            // rects, and its paper must have dot info.
                            var info = LayoutInfoGetterService.Instance.Get(lt, pt, bl);
                            Assert.NotEmpty(info.ImageRects);
                            Assert.NotNull(PaperInfoGetterService.Instance.Get(pt).DotInfo);
                        }
            }
        }

        /// <summary>
        /// Builds a layouter without borders, in Crop fitting, over imageCount fake photos.
        /// </summary>
        static FixedLayouter MakeLayouter(LayoutType layoutType, PaperType paperType, int imageCount)
        {
            var layouter = new FixedLayouter(LayoutInfoGetterService.Instance.Get(layoutType, paperType, Borderless.False), FittingMethod.Crop);
            layouter.SetImageList(Enumerable.Range(0, imageCount).Select(n => new FakeImage(n)).ToList());
            return layouter;
        }

        // Nup_4 places each photo once: the last page holds the rest and leaves blanks, unless the count fills it.
        [Theory]
        [InlineData(10, 3, 2, true)]
        [InlineData(8, 2, 4, false)]
        public void OnceLayoutPagesAndBlanks(int imageCount, int pages, int lastPageImages, bool hasBlank)
        {
            // Four frames per page: 10 photos give 4, 4 and 2 (three pages, blanks), while 8 give
            // 4 and 4 (no blank).
            var layouter = MakeLayouter(LayoutType.Nup_4, PaperType.P, imageCount);
            Assert.Equal(pages, layouter.GetPageCount());
            Assert.Equal(4, layouter.GetPageImageCount(0));
            Assert.Equal(lastPageImages, layouter.GetPageImageCount(pages - 1));
            Assert.Equal(lastPageImages, layouter.GetPageImageLayoutData(pages - 1).Count);
            Assert.Equal(hasBlank, layouter.HasBlank());
            // A page index equal to the page count is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => layouter.GetPageImageCount(pages));
        }

        // Seal sheets repeat: the last page's free frames are filled from the start of the list, so nothing is blank.
        [Fact]
        public void RepeatLayoutFillsTheLastPage()
        {
            // Ten photos give two pages. The second holds 9 entries: img9, then img0, img1 and on
            // from the start of the list.
            var layouter = MakeLayouter(LayoutType.Seal_Mini, PaperType.C, 10);
            Assert.Equal(2, layouter.GetPageCount());
            Assert.False(layouter.HasBlank());
            var ids = layouter.GetPageImageLayoutData(1).Select(d => d.Image.Id).ToList();
            Assert.Equal(9, ids.Count);
            Assert.Equal(new[] { "img9", "img0", "img1" }, ids.Take(3));
            // No photos give no pages.
            Assert.Equal(0, MakeLayouter(LayoutType.Seal_Mini, PaperType.C, 0).GetPageCount());
        }

        // The preview and print read pages, blanks and each page's photos from the renderer, for fixed and shuffle layouts alike.
        [Theory]
        [InlineData(LayoutCategory.Nup, 3, true)]
        [InlineData(LayoutCategory.Shuffle, 9, false)]
        public void RendererPagesBlanksAndPageImages(LayoutCategory category, int imageCount, bool hasBlank)
        {
            // The renderer is built from the category's default attributes. A null second argument
            // is enough for these checks.
            var renderer = new PrintImageRenderer(new Settings(category).Attributes, null);
            renderer.SetImageList(Enumerable.Range(0, imageCount).Select(n => (IBaseImage)new FakeImage(n)).ToList());
            Assert.Equal(2, renderer.GetPageCount());
            Assert.Equal(hasBlank, renderer.HasBlank());
            // Nup with 3 photos puts 2 on page one and 1 on page two, leaving a blank. Shuffle
            // with 9 puts 8 and 1, and reports no blank.
            Assert.Equal(imageCount - 1, renderer.EnumPageLayoutImages(0).Count());
            Assert.Equal(new[] { "img" + (imageCount - 1) }, renderer.EnumPageLayoutImages(1).Select(i => i.Id));
        }

        // Layout data without a photo (none set, or the photo has gone) still gives its text.
        [Fact]
        public void LayoutDataTextWithoutAPhoto()
        {
            // A new ImageLayoutData with no photo prints an empty Id and a zero rect.
            Assert.StartsWith("Image=(Id=), BoundRect=(0, 0, 0, 0)", new ImageLayoutData().ToString());
        }

        // Shuffle scatters up to 8 photos a page, each wholly inside the page in either orientation, and a reshuffle moves them.
        [Theory]
        [InlineData(LayoutOrientation.Portrait)]
        [InlineData(LayoutOrientation.Landscape)]
        public void ShuffleLayoutStaysInsideThePageAndReshuffles(LayoutOrientation orientation)
        {
            var info = LayoutInfoGetterService.Instance.Get(LayoutType.Shuffle_8, PaperType.P, Borderless.False);
            var layouter = new ShuffleLayouter(info, orientation);
            layouter.SetImageList(Enumerable.Range(0, 20).Select(n => new FakeImage(n)).ToList());
            // Eight per page: 20 photos give 8, 8 and 4, so three pages with 4 on the last.
            Assert.Equal(3, layouter.GetPageCount());
            Assert.Equal(4, layouter.GetPageImageCount(2));
            var page = info.ImageRects[0].DrawRect;
            var first = layouter.GetPageImageLayoutData(0).ToList();
            Assert.Equal(8, first.Count);
            // Each rect is rounded to whole pixels before the containment check, and its text
            // names the failing entry.
            Assert.All(first, d => Assert.True(page.Contains(Rectangle.Round(d.BoundRect)), d.ToString()));
            // A second read returns the same instances, so placements are kept until ClearData
            // drops them and the next read lays out anew.
            Assert.Same(first[0], layouter.GetPageImageLayoutData(0).First());
            layouter.ClearData();
            var second = layouter.GetPageImageLayoutData(0).ToList();
            Assert.NotEqual(first.Select(d => d.BoundRect), second.Select(d => d.BoundRect));
        }
    }
}
