using System.Drawing;
using ElvaFen.Models.Common;

namespace ElvaFen.Models.Layout.Layouter
{
    /// <summary>
    /// 画像のレイアウトデータ
    /// </summary>
    public class ImageLayoutData
    {
        /// <summary>
        /// Image の弱参照
        /// </summary>
        private System.WeakReference<IBaseImage> _weakImage;

        /// <summary>
        /// 画像
        /// </summary>
        public IBaseImage Image
        {
            get
            {
                IBaseImage result = null;
                // The layout data holds only a weak reference, so it does not keep the photo
                // alive. Image returns null once the photo has been collected, or if it was never
                // set.
                _weakImage?.TryGetTarget(out result);
               
                return result;
            }
            set
            {
                // Setting null still stores a weak reference, and reading it back gives null.
                _weakImage = new System.WeakReference<IBaseImage>(value);
            }
        }

        /// <summary>
        /// 描画矩形
        /// </summary>
        public RectangleF BoundRect { get; set; }

        /// <summary>
        /// クリップ用矩形
        /// </summary>
        public RectangleF ClipRect { get; set; }

        /// <summary>
        /// ドットマスク用矩形
        /// </summary>
        public RectangleF DotMaskRect { get; set; }

        /// <summary>
        /// 角度
        /// </summary>
        public int Angle { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ImageLayoutData()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="image">画像</param>
        /// <param name="boundRect">取り扱い対象の描画枠矩形</param>
        /// <param name="clipRect">クリッピング矩形</param>
        /// <param name="dotMaskRect">ドットマスク矩形</param>
        /// <param name="angle">角度</param>
        public ImageLayoutData(IBaseImage image,
                               RectangleF boundRect,
                               RectangleF clipRect,
                               RectangleF dotMaskRect,
                               int angle)
        {
            Image = image;
            BoundRect = boundRect;
            ClipRect = clipRect;
            DotMaskRect = dotMaskRect;
            Angle = angle;
        }

        /// <summary>
        /// 文字列に変換する
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            System.Func<RectangleF, string> rect2str = r => $"({r.X}, {r.Y}, {r.Width}, {r.Height})";
            // The Id is left empty when there is no photo, or it has already been collected.
            return $"{nameof(Image)}=(Id={Image?.Id}), {nameof(BoundRect)}={rect2str(BoundRect)}, {nameof(ClipRect)}={rect2str(ClipRect)}, {nameof(DotMaskRect)}={rect2str(DotMaskRect)}, {nameof(Angle)}={Angle}";
        }
    }
}
