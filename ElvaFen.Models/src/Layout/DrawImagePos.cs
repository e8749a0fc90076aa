/*
 * Holds where and how a print image is drawn: a transform matrix for its scale and position, and a
 * clipping rectangle. Both are set once by the constructor and cannot be changed afterwards.
 */
using System.Drawing;
using ElvaFen.Models.Common;

namespace ElvaFen.Models.Layout
{
    /// <summary>
    /// 印刷イメージの描画場所情報
    /// </summary>
    public class DrawImagePos
    {
        /// <summary>
        /// 拡大・縮小などの状態を表す行列.
        /// </summary>
        public AffineMatrix Matrix { get; private set; }

        /// <summary>
        /// webBrowserControlに張り付ける範囲.
        /// </summary>
        public RectangleF ClipRect { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DrawImagePos(AffineMatrix matrix, RectangleF clipRect)
        {
            this.Matrix = matrix;
            this.ClipRect = clipRect;
        }
    }
}
