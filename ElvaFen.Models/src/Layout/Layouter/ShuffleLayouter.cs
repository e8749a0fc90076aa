/*
 * Splits the images into pages of the collage's capacity. For each page, a new CollageWrapper
 * places those images on a page sized like the first image rect's draw area, and each placement is
 * converted back to paper coordinates. The capacity is read once in the constructor. BaseLayouter
 * caches each result, so a page's arrangement is rebuilt only after ClearData or SetImageList.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ElvaFen.Models.Layout.Information;
using ElvaFen.Models.PrintCapabilities;

namespace ElvaFen.Models.Layout.Layouter
{
    /// <summary>
    /// コラージュ（シャッフル）レイアウター
    /// 
    /// ページ毎に CollageWrapper で写真をランダムに配置する。配置は ClearData までキャッシュされる。
    /// </summary>
    internal class ShuffleLayouter : BaseLayouter
    {
        /// <summary>
        /// レイアウト情報
        /// </summary>
        private LayoutInfo _layoutInfo;

        /// <summary>
        /// レイアウトの向き
        /// </summary>
        private LayoutOrientation _layoutOrientation;

        /// <summary>
        /// レイアウトできる最大画像枚数
        /// </summary>
        private int _maxImageCount;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="layoutInfo">レイアウト情報（image_rects[0] の描画枠がページ）</param>
        /// <param name="layoutOrientation">レイアウトの向き</param>
        public ShuffleLayouter(LayoutInfo layoutInfo, LayoutOrientation layoutOrientation)
        {
            _layoutInfo = layoutInfo;
            _layoutOrientation = layoutOrientation;
            _maxImageCount = new CollageWrapper(layoutInfo.LayoutType).GetLayoutableImageCount();
        }

        public override int GetPageImageCount(int pageIndex)
        {
            // This also throws when there are no images, since GetPageCount is then 0.
            if (pageIndex >= GetPageCount())
            {
                throw new ArgumentOutOfRangeException("pageIndex");
            }
            // The last page takes the remainder: with a capacity of 5 and 12 images, page 2 gets
            // min(5, 12 - 10) = 2.
            return Math.Min(_maxImageCount, GetImageCount() - _maxImageCount * pageIndex);
        }

        /// <summary>
        /// 写真はページ全体に散らばるので空白枠は無い
        /// </summary>
        public override bool HasBlank()
        {
            return false;
        }

        protected override int GetLayoutableImageCount()
        {
            return _maxImageCount;
        }

        protected override List<ImageLayoutData> MakePageLayoutData(int pageIndex)
        {
            // The collage is laid out in this rect's local space, and its location is added back
            // at the end.
            Rectangle page = _layoutInfo.ImageRects[0].DrawRect;
            int firstIndex = _maxImageCount * pageIndex;
            // A page past the end throws here, before any collage work starts.
            int count = GetPageImageCount(pageIndex);

            var collage = new CollageWrapper(_layoutInfo.LayoutType);
            collage.CreatePage(_layoutOrientation, page.Width, page.Height);
            for (int id = 0; id < count; ++id)
            {
                // IDs are page-local (0 to count - 1) and are reused below to read each placement
                // back.
                collage.AddImageInfo(id, GetImage(firstIndex + id));
            }
            collage.CalculateLayout();

            var layoutDataList = new List<ImageLayoutData>();
            for (int id = 0; id < count; ++id)
            {
                RectangleF rect;
                int angle;
                collage.GetImageLayout(id, out rect, out angle);
                if (_layoutOrientation == LayoutOrientation.Landscape)
                {
                    // 横向きのページ（縦長の用紙を反時計回りに回したもの）から用紙座標に戻す
                    rect = new RectangleF(page.Width - rect.Bottom, rect.X, rect.Height, rect.Width);
                    // Example: on a page 100 wide, a rect at (10, 20) sized 30 x 40 (bottom 60)
                    // becomes (40, 10) sized 40 x 30, and the image turns a further 90 degrees to
                    // match.
                    angle += 90;
                }
                // The offset is applied after the rotation, so the rotation works in page-local
                // space.
                rect.Offset(page.Location);
                // 写真の下にはドットを描かない。クリップはしない。
                layoutDataList.Add(new ImageLayoutData(GetImage(firstIndex + id), rect, RectangleF.Empty, rect, angle));
            }
            return layoutDataList;
        }
    }
}
