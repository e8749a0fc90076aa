/*
 * Places images into the fixed frames of a LayoutInfo, page by page, and works out each image's
 * drawing rectangle and rotation. The largest ImageIndex among the frames sets how many images a
 * page takes, and the 1-based frame indices are offset by that count per page. For each frame, the
 * image's displayed size may be rotated to suit the frame's shape. It is then scaled either to fit
 * inside the inflated draw rectangle or to cover it, and centred there. Clip and dot-mask
 * rectangles are copied from the ImageRect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ElvaFen.Models.Layout.Information;
using ElvaFen.Models.PrintCapabilities;
using ExifOrientationUtils = ElvaFen.Models.Common.ExifOrientationUtils;

namespace ElvaFen.Models.Layout.Layouter
{
    /// <summary>
    /// 固定レイアウトに従うレイアウター
    /// </summary>
    internal class FixedLayouter : BaseLayouter
    {
        /// <summary>
        /// 矩形の形
        /// </summary>
        enum RectForm
        {
            Square,     // 正方形
            Portrait,   // 縦長
            Landscape,  // 横長
        }

        /// <summary>
        /// レイアウトできる最大画像枚数
        /// </summary>
        private int _maxImageCount;

        /// <summary>
        /// レイアウト情報
        /// </summary>
        private LayoutInfo _layoutInfo;

        /// <summary>
        /// 共通フィッティング方式
        /// </summary>
        private FittingMethod _fittingMethod = FittingMethod.Inside;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="layoutInfo">レイアウト情報</param>
        /// <param name="fittingMethod">共通フィッティング方式</param>
        public FixedLayouter(LayoutInfo layoutInfo, FittingMethod fittingMethod)
        {
            // A null layout leaves the page capacity at 0. Otherwise the capacity is the largest
            // ImageIndex, not the number of frames: indices 1, 2, 3, 4 give 4, while 1, 1, 2, 2
            // give 2.
            _maxImageCount = 0;
            if (layoutInfo != null)
            {
                _maxImageCount = layoutInfo.ImageRects
                                    .Select(x => x.ImageIndex)
                                    .Aggregate((x, next) => Math.Max(x, next));
            }
            _layoutInfo = layoutInfo;
            _fittingMethod = fittingMethod;
        }

        /// <summary>
        /// 指定したページの画像の枚数を取得する
        /// 
        /// 「1 画像 / 1 ページ」レイアウトの場合、最終ページは残りの画像が入る可能性があるので最大枚数にならない。
        /// </summary>
        /// <param name="pageIndex">ページインデックス</param>
        /// <returns>指定したページの画像の枚数</returns>
        public override int GetPageImageCount(int pageIndex)
        {
            int imageCount = GetImageCount();
            int pageCount = GetPageCount();
            if (pageIndex >= pageCount)
            {
                throw new ArgumentOutOfRangeException("pageIndex");
            }

            int result = 0;
            int maxCount = _maxImageCount;
            // Every page but the last is full. For the last page with 10 images and 4 per page, 10
            // % 4 = 2 images. With 8 images the remainder is 0, so the last page holds the full 4.
            if (pageIndex < pageCount - 1)
            {
                result = maxCount;
            }
            else
            {
                int rest = imageCount % maxCount;
                result = (rest == 0 ? maxCount : rest);
            }
            return result;
        }

        /// <summary>
        /// 空白判定
        /// </summary>
        /// <returns>
        /// 判定結果
        /// true : 余白部があり。
        /// false : 無し。 
        /// </returns>
        public override bool HasBlank()
        {
            bool hasBlank = false;
            // Only Once deployment reports blanks, and only when the image count is not a multiple
            // of the page capacity (10 images at 4 per page gives true). Every other deploy type
            // returns false.
            if (_layoutInfo.ImageDeployType == ImageDeployType.Once)
            {
                hasBlank = (GetImageCount() % _maxImageCount) != 0;
            }
            return hasBlank;
        }

        /// <summary>
        /// レイアウトできる画像の枚数を取得する
        /// </summary>
        /// <returns>レイアウト出来る画像の枚数</returns>
        protected override int GetLayoutableImageCount()
        {
            return _maxImageCount;
        }

        /// <summary>
        /// 指定したページのレイアウトデータリストを生成する
        /// </summary>
        /// <param name="pageIndex">ページインデックス</param>
        /// <returns>レイアウトデータリスト</returns>
        protected override List<ImageLayoutData> MakePageLayoutData(int pageIndex)
        {
            bool isRepeat = (_layoutInfo.ImageDeployType == ImageDeployType.Repeat);
            int imageCount = GetImageCount();
            // Frame indices are 1-based. With 4 per page, page 2 and ImageIndex 3 give image 4 * 2
            // + (3 - 1) = 10.
            int pageImageBaseIndex = GetLayoutableImageCount() * pageIndex;
            var layoutDataList = new List<ImageLayoutData>();
            foreach (var imageRect in _layoutInfo.ImageRects)
            {
                int imageIndex = pageImageBaseIndex + (imageRect.ImageIndex - 1);
                // Past the last image, Once frames are skipped and Repeat frames wrap to the
                // start. For example, with 3 images and 4 frames on page 0, the fourth frame gets
                // image 3 % 3 = 0.
                if (imageIndex >= imageCount)
                {
                    if (!isRepeat)
                    {
                        // 繰り返しでない場合は無視
                        continue;
                    }
                    // 繰り返しの場合はモジュロしてみる
                    imageIndex %= imageCount;
                }

                var image = GetImage(imageIndex);
                var data = MakeImageLayoutData(imageRect, image);
                layoutDataList.Add(data);
            }
            return layoutDataList;
        }

        /// <summary>
        /// 指定した枠と画像を基にレイアウトデータを生成する
        /// </summary>
        /// <param name="imageRect">画像四角形情報</param>
        /// <param name="image">画像</param>
        /// <returns>レイアウトデータ</returns>
        private ImageLayoutData MakeImageLayoutData(ImageRect imageRect, Common.IBaseImage image)
        {
            // The frame's shape is judged from BaseRect, but the scale and centre below come from
            // DrawRect, which is the frame inflated by DrawInflate.
            Rectangle baseRect = imageRect.BaseRect;

            RectForm baseRectForm = GetRectForm(baseRect.Size);

            // 画像サイズ（Orientation 対応済み）
            int srcWidth = image.Width;
            int srcHeight = image.Height;
            // A quarter-turn orientation swaps width and height, so shape and scale are judged on
            // the image as displayed.
            if (ExifOrientationUtils.RotateAngle(image.Orientation) % 180 != 0)
            {
                srcWidth = image.Height;
                srcHeight = image.Width;
            }
            var imageSize = new Size(srcWidth, srcHeight);
            var imageRectForm = GetRectForm(imageSize);

            // フィッティング処理
            Size fitSize = imageSize; // フィッティング処理を施したサイズ．
            int angle = GetFittingDrawAngle(imageRectForm, baseRectForm);       // 回転角度取得
            // A quarter-turn fitting rotation swaps the size used for scaling, so the image is
            // measured in the orientation it will be drawn in.
            if ((angle % 180) != 0)
            {
                fitSize = new Size(imageSize.Height, imageSize.Width);
            }

            float scale = 0.0f;
            // From here on, baseRect holds DrawRect, not BaseRect.
            baseRect = imageRect.DrawRect;        // 描画枠矩形
                                                  // まずは拡大が大きいほうを基準に拡大する
            float widthScale = (float)baseRect.Width / (float)fitSize.Width;
            baseRect = imageRect.DrawRect;        // 描画枠矩形
            float heightScale = (float)baseRect.Height / (float)fitSize.Height;
            // Crop takes the larger scale, so the image covers the frame and overflows on one
            // axis; any other method takes the smaller, so the whole image fits. For example,
            // DrawRect 200x100 with fitSize 400x300 gives scales 0.5 and 0.333: Crop yields
            // 200x150, and Inside yields 133.3x100.
            if (_fittingMethod == FittingMethod.Crop)
            {
                scale = Math.Max(widthScale, heightScale);
            }
            else
            {
                scale = Math.Min(widthScale, heightScale);
            }

            PointF center = PointF.Empty;
            baseRect = imageRect.DrawRect;
            // This is the centre of DrawRect in float. The scaled rectangle is placed around it,
            // so any overflow or gap is split equally on both sides.
            center = new PointF((baseRect.Left + baseRect.Right) / 2.0f, (baseRect.Top + baseRect.Bottom) / 2.0f);

            // 計算結果を設定する
            var rc = RectangleF.Empty;
            {
                float w = fitSize.Width * scale;
                float h = fitSize.Height * scale;
                float left = center.X - w / 2.0f;
                float top = center.Y - h / 2.0f;
                rc = new RectangleF(left, top, w, h);
            }
            // The clip and dot-mask rectangles come from the layout unchanged, regardless of the
            // image's size or rotation.
            var clipRect = (RectangleF)imageRect.ClipRect;
            var dotMaskRect = (RectangleF)imageRect.DotMaskRect;
            var data = new ImageLayoutData(image, rc, clipRect, dotMaskRect, angle);
            return data;
        }

        /// <summary>
        /// 指定したの矩形サイズ情報から RectForm を取得する
        /// </summary>
        /// <param name="rectSize">矩形サイズ</param>
        /// <returns>RectForm</returns>
        private RectForm GetRectForm(Size rectSize)
        {
            RectForm rectForm = RectForm.Square;
            // Equal width and height count as Square, including a zero size.
            if (rectSize.Width < rectSize.Height)
            {
                rectForm = RectForm.Portrait;
            }
            else if (rectSize.Width > rectSize.Height)
            {
                rectForm = RectForm.Landscape;
            }
            return rectForm;
        }

        /// <summary>
        /// フィッティング描画での回転角度を取得する
        /// </summary>
        /// <param name="imageForm">画像の矩形情報</param>
        /// <param name="rectForm">枠の矩形情報</param>
        /// <returns>回転角度</returns>
        private int GetFittingDrawAngle(RectForm imageForm, RectForm rectForm)
        {
            int angle = 0;

            // 自動回転しない場合は無回転で返戻する．
            if (!_layoutInfo.ImageAutoRotation)
            {
                // Without ImageAutoRotation every image is drawn unrotated, whatever the shapes.
                return angle;
            }

            // This is true when either shape is Square; such pairs are then treated as needing no
            // turn in the general rule below.
            bool isSameForm = (imageForm == RectForm.Square || rectForm == RectForm.Square);
            LayoutCategory layoutCategory = _layoutInfo.LayoutType.ToLayoutCategory();
            // For paper type C with a Single or Nup layout, the turn is -90 instead of 90, and a
            // square image or frame is turned too. Only two matching non-square shapes stay at 0
            // on this path.
            if (_layoutInfo.PaperType == PaperType.C)
            {
                if (layoutCategory == LayoutCategory.Single || layoutCategory == LayoutCategory.Nup)
                {
                    angle = (!isSameForm && imageForm == rectForm) ? 0 : -90;
                    return angle;
                }
            }
            // Elsewhere, a portrait image in a landscape frame, or the reverse, turns 90 degrees.
            // A square on either side, or matching shapes, gives 0.
            angle = (isSameForm || imageForm == rectForm) ? 0 : 90;
            return angle;
        }
    }
}
