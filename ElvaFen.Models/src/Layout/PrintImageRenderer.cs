/*
 * Turns print attributes and a photo list into page images. The constructor resolves layout and
 * paper info from the attributes and picks a shuffle or fixed layouter. Pages come from the list
 * given to SetImageList. Render maps paper coordinates to canvas pixels through one page matrix
 * and draws in order: background, pre-draw rects, dots, photos grouped by image, post-draw rects,
 * then save. RefreshLayout drops cached pages so the next request builds them again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using ElvaFen.Models.Common;
using ElvaFen.Models.Layout.Information;
using ElvaFen.Models.Layout.Layouter;
using ElvaFen.Models.PrintCapabilities;

namespace ElvaFen.Models.Layout
{
    /// <summary>
    /// 印刷設定と写真からページ画像を描画する
    /// </summary>
    public class PrintImageRenderer
    {
        /// <summary>
        /// 印刷設定
        /// </summary>
        private PrintAttributes _attrs;

        /// <summary>
        /// キャンバス生成
        /// </summary>
        private ICanvasCreator _canvasCreator;

        /// <summary>
        /// レイアウト情報
        /// </summary>
        private LayoutInfo _layoutInfo;

        /// <summary>
        /// 用紙情報
        /// </summary>
        private PaperInfo _paperInfo;

        /// <summary>
        /// レイアウター
        /// </summary>
        private ILayouter _layouter;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="attributes">印刷設定</param>
        /// <param name="canvasCreator">キャンバス生成</param>
        public PrintImageRenderer(IReadOnlyDictionary<AttributeKey, string> attributes, ICanvasCreator canvasCreator)
        {
            _attrs = new PrintAttributes(attributes);
            _canvasCreator = canvasCreator;
            // Layout info depends on layout type, paper type and the borderless setting; paper
            // info depends on paper type alone.
            _layoutInfo = LayoutInfoGetterService.Instance.Get(_attrs.LayoutType, _attrs.PaperType, _attrs.Borderless);
            _paperInfo = PaperInfoGetterService.Instance.Get(_attrs.PaperType);
            // Only the Shuffle deploy type gets the collage layouter; every other type uses
            // FixedLayouter with the fitting method.
            if (_layoutInfo.ImageDeployType == ImageDeployType.Shuffle)
            {
                _layouter = new ShuffleLayouter(_layoutInfo, _attrs.LayoutOrientation);
            }
            else
            {
                _layouter = new FixedLayouter(_layoutInfo, _attrs.FittingMethod);
            }
        }

        /// <summary>
        /// 印刷設定の文字列（キャッシュキー用）
        /// </summary>
        public string GetAttributesText()
        {
            return _attrs.ToShortString();
        }

        public void SetImageList(IEnumerable<IBaseImage> images)
        {
            _layouter.SetImageList(images);
        }

        public int GetPageCount()
        {
            return _layouter.GetPageCount();
        }

        public bool HasBlank()
        {
            return _layouter.HasBlank();
        }

        /// <summary>
        /// 指定ページに配置される画像
        /// </summary>
        public IEnumerable<IBaseImage> EnumPageLayoutImages(int pageIndex)
        {
            return _layouter.GetPageImageLayoutData(pageIndex).Select(data => data.Image);
        }

        /// <summary>
        /// レイアウトを作り直す（シャッフルの再配置）
        /// </summary>
        public void RefreshLayout()
        {
            // Only the page cache is cleared; the image list stays, so the page count is unchanged
            // and the next request rebuilds the layout.
            _layouter.ClearData();
        }

        /// <summary>
        /// 指定ページを JPEG で stream に描画する
        /// </summary>
        /// <param name="stream">出力先</param>
        /// <param name="pageIndex">ページインデックス</param>
        /// <param name="option">用紙サイズ（false は余白なしサイズ）と上限サイズ</param>
        /// <param name="cancelToken">キャンセル</param>
        public void Render(Stream stream, int pageIndex, PrintImageOption option, CancellationToken cancelToken)
        {
            // Cancellation is checked before layout, before each image group and before saving. A
            // cancelled render throws OperationCanceledException, and the using block still
            // disposes the canvas.
            cancelToken.ThrowIfCancellationRequested();
            var layoutDataList = _layouter.GetPageImageLayoutData(pageIndex);

            // 用紙座標からキャンバス座標への変換
            Rectangle pageRect = option.IsPaperSize ? _paperInfo.PaperRect : _paperInfo.BorderlessRect;
            var pageMatrix = new AffineMatrix();
            // This moves the chosen page rect's origin to (0, 0), so paper coordinates inside it
            // become canvas coordinates.
            pageMatrix.PostTranslate(-pageRect.X, -pageRect.Y);
            var canvasSize = new SizeF(pageRect.Width, pageRect.Height);
            if (_layoutInfo.Rotation && _attrs.LayoutOrientation == LayoutOrientation.Landscape)
            {
                // 横向きは用紙を反時計回りに回す
                pageMatrix.PostRotate(270);
                // A point (x, y) rotated 270 degrees lands at (y, -x), and adding the page width
                // brings it to (y, W - x), inside the swapped H x W canvas.
                pageMatrix.PostTranslate(0, pageRect.Width);
                canvasSize = new SizeF(pageRect.Height, pageRect.Width);
            }
            if (!option.LimitSize.IsEmpty)
            {
                // This only shrinks, never enlarges, and it keeps the aspect ratio. Example: a
                // 2400 x 3600 canvas with a 1200 x 1200 limit gets min(0.5, 0.333) = 0.333, giving
                // 800 x 1200.
                float scale = Math.Min(1.0f, Math.Min(option.LimitSize.Width / canvasSize.Width, option.LimitSize.Height / canvasSize.Height));
                pageMatrix.PostScale(scale, scale);
                canvasSize = new SizeF(canvasSize.Width * scale, canvasSize.Height * scale);
            }
            // Rounding to whole pixels with a floor of 1 ensures a tiny page or limit never asks
            // for a zero-sized bitmap.
            var size = new Size(Math.Max(1, (int)Math.Round(canvasSize.Width)), Math.Max(1, (int)Math.Round(canvasSize.Height)));

            using (var canvas = _canvasCreator.Create(stream, size, cancelToken))
            {
                // The whole canvas starts in the border colour, so any area that no photo or fill
                // covers shows it.
                canvas.FillRect(new[] { new RectangleF(PointF.Empty, size) }, _attrs.BorderColor.ToColor());
                DrawOptionalInfo(canvas, _layoutInfo.PreDrawInfo, pageMatrix);

                if (_attrs.FillDots == FillDots.True)
                {
                    // Dot rects are built in paper coordinates and mapped through the same page
                    // matrix as the photos, so dots and photos line up.
                    canvas.FillRect(MakeDotRects(layoutDataList).Select(pageMatrix.MapRect).ToList(), FillColorUtils.DotColor);
                }

                // 同じ画像は一度のデコードでまとめて描画する
                foreach (var group in layoutDataList.GroupBy(data => data.Image))
                {
                    cancelToken.ThrowIfCancellationRequested();
                    // Each placement of the image gets its own matrix and, when ClipRect is set, a
                    // clip in canvas coordinates; an empty ClipRect means no clip.
                    var positions = group.Select(data => new DrawImagePos(MakeImageMatrix(data, pageMatrix),
                                                                          data.ClipRect.IsEmpty ? RectangleF.Empty : pageMatrix.MapRect(data.ClipRect))).ToList();
                    canvas.DrawImage(positions, group.Key);
                }

                // Post-draw rects go on top of the photos, while the pre-draw ones sit beneath
                // them.
                DrawOptionalInfo(canvas, _layoutInfo.PostDrawInfo, pageMatrix);
                cancelToken.ThrowIfCancellationRequested();
                canvas.Save();
            }
        }

        /// <summary>
        /// 任意描画情報を描画する
        /// </summary>
        private void DrawOptionalInfo(ICanvas canvas, IEnumerable<OptionalDrawInfo> drawInfos, AffineMatrix pageMatrix)
        {
            // A null list of draw info draws nothing.
            foreach (var info in drawInfos ?? Enumerable.Empty<OptionalDrawInfo>())
            {
                // White is the colour for any fill type other than Border and Dot.
                Color color = Color.White;
                if (info.FillColorType == FillColorType.Border)
                {
                    color = _attrs.BorderColor.ToColor();
                }
                else if (info.FillColorType == FillColorType.Dot)
                {
                    color = FillColorUtils.DotColor;
                }
                canvas.FillRect(new[] { pageMatrix.MapRect(info.DrawRect) }, color);
            }
        }

        /// <summary>
        /// ドットマスクの外にあるドットの矩形（用紙座標）
        /// </summary>
        private List<RectangleF> MakeDotRects(IEnumerable<ImageLayoutData> layoutDataList)
        {
            var dotInfo = _paperInfo.DotInfo;
            var masks = layoutDataList.Select(data => data.DotMaskRect).ToList();
            var dots = new List<RectangleF>();
            for (int y = 0; y < dotInfo.CountY; ++y)
            {
                for (int x = 0; x < dotInfo.CountX; ++x)
                {
                    // Example: with start (10, 10), interval 20 x 20 and dot size 4 x 4, dot x =
                    // 2, y = 1 sits at (50, 30).
                    var dot = new RectangleF(dotInfo.StartPoint.X + dotInfo.Interval.Width * x,
                                             dotInfo.StartPoint.Y + dotInfo.Interval.Height * y,
                                             dotInfo.DotSize.Width, dotInfo.DotSize.Height);
                    // A dot is dropped if it overlaps any photo's mask even partially.
                    if (!masks.Any(mask => mask.IntersectsWith(dot)))
                    {
                        dots.Add(dot);
                    }
                }
            }
            return dots;
        }

        /// <summary>
        /// 画像の画素座標からキャンバス座標への変換行列を作る
        /// </summary>
        private AffineMatrix MakeImageMatrix(ImageLayoutData data, AffineMatrix pageMatrix)
        {
            var image = data.Image;
            var matrix = new AffineMatrix();
            // Exif の向きを補正してからレイアウトの回転をかける
            if (ExifOrientationUtils.IsHorizontalFlip(image.Orientation))
            {
                // The mirror is applied first, so the rotation that follows acts on the mirrored
                // image.
                matrix.PostScale(-1, 1);
            }
            matrix.PostRotate(ExifOrientationUtils.RotateAngle(image.Orientation));
            matrix.PostRotate(data.Angle);
            // The rotated image's bounding box is moved to the origin, stretched to BoundRect and
            // placed there. The two axes scale separately, so a BoundRect with another aspect
            // ratio stretches the photo. Example: a 400 x 300 photo turned 90 degrees bounds 300 x
            // 400, and a 150 x 200 BoundRect gives a scale of 0.5 on both axes.
            var bounds = matrix.MapRect(new RectangleF(0, 0, image.Width, image.Height));
            matrix.PostTranslate(-bounds.X, -bounds.Y);
            matrix.PostScale(data.BoundRect.Width / bounds.Width, data.BoundRect.Height / bounds.Height);
            matrix.PostTranslate(data.BoundRect.X, data.BoundRect.Y);
            // The page matrix goes last, so the image lands in the same canvas space as the dots
            // and fills.
            matrix.PostConcat(pageMatrix);
            return matrix;
        }
    }
}
