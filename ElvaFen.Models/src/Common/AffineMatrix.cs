/*
 * Holds a 2D affine transform as a 3×3 float matrix stored row by row. It is built up by
 * post-multiplying scale, rotation and translation matrices: each is made as a fresh identity
 * matrix, edited, and passed to PostConcat. Every shown path that sets the matrix leaves the
 * bottom row at 0,0,1, so only the top two rows carry data. MapPoint and MapRect apply the
 * finished transform to points treated as (x, y, 1). Invert builds the reverse mapping from
 * cofactors and the determinant, or returns null when the determinant is exactly zero.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;

namespace ElvaFen.Models.Common
{
    /// <summary>
    /// 2D的なアフィン変換可能な行列.
    /// </summary>
    public class AffineMatrix
    {
        /// <summary>
        /// 行列データ.
        /// </summary>
        private float[][] mValues;

        /// <summary>
        /// コンストラクタ(単位行列で初期化).
        /// </summary>
        public AffineMatrix()
        {
            // 単位行列
            mValues = new float[3][] { new float[] { 1, 0, 0, }, new float[] { 0, 1, 0 }, new float[] { 0, 0, 1 } };
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="src">線形写像</param>
        public AffineMatrix(AffineMatrix src) : this()
        {
            // The row arrays of src are taken by reference, not copied. The two matrices still
            // stay independent, because every shown method that changes a matrix builds a new
            // array and hands it to SetValue rather than writing into mValues in place.
            if (src != null)
            {
                this.SetValue(src.mValues);
            }
        }

        /// <summary>
        /// 行列値の配列を取得.
        /// </summary>
        /// <returns>行列の配列</returns>
        public float[] GetArray()
        {
            // Flattens row by row into nine values: a, b, u, c, d, v, then the bottom row 0, 0, 1.
            return mValues?.SelectMany(x => x)?.ToArray();
        }

        /// <summary>
        /// 配列から行列値を設定する.
        /// </summary>
        /// <param name="a">a</param>
        /// <param name="b">b</param>
        /// <param name="u">u</param>
        /// <param name="c">c</param>
        /// <param name="d">d</param>
        /// <param name="v">v</param>
        public void SetArray(float a, float b, float u, float c, float d, float v)
        {
            // The first row maps to x' = a·x + b·y + u and the second to y' = c·x + d·y + v. For
            // example, (2, 0, 5, 0, 2, 1) sends (1, 1) to (7, 3).
            var values = new float[3][]
            {
                new float[] {a, b, u}, 
                new float[] {c, d, v},
                new float[] {0, 0, 1},
            };
            this.SetValue(values);
        }

        /// <summary>
        /// 逆行列を計算
        /// </summary>
        /// <returns>逆行列</returns>
        public AffineMatrix Invert()
        {
            AffineMatrix invert = null;
            // With a bottom row of 0,0,1 the determinant reduces to a·d − b·c. Only an exact 0.0f
            // counts as singular, so a near-zero determinant still divides.
            float determine = this.ComputeDetermine();
            if (!determine.Equals(0.0f))
            {
                invert = new AffineMatrix();
                // Each entry is the transposed cofactor divided by the determinant, which gives
                // the adjugate formula. Row 2 keeps the identity's 0,0,1. Example: for a scale of
                // (2, 4) the determinant is 8 and ComputeCofactor(0,0) is 4, so [0][0] becomes
                // 0.5.
                invert.mValues[0][0] = this.ComputeCofactor(0,0) / determine;
                invert.mValues[0][1] = this.ComputeCofactor(1, 0) / determine;
                invert.mValues[0][2] = this.ComputeCofactor(2, 0) / determine;
                invert.mValues[1][0] = this.ComputeCofactor(0, 1) / determine;
                invert.mValues[1][1] = this.ComputeCofactor(1, 1) / determine;
                invert.mValues[1][2] = this.ComputeCofactor(2, 1) / determine;
            }
            // Null means the matrix has no inverse, and callers must check for it before using the
            // result.
            return invert;
        }

        /// <summary>
        /// 行列同士の、積を行う.
        /// </summary>
        /// <param name="matrix">主に[scale][rotate][translate]の順で並べる</param>
        public void PostConcat(AffineMatrix matrix)
        {
            if (matrix != null)
            {
                // Each entry is a row of matrix times a column of this, so the result is matrix ×
                // this and the new transform applies after the existing one. Example:
                // PostScale(2,2) followed by PostTranslate(10,0) sends (1,1) to (2,2) and then to
                // (12,2).
                var values = new float[3][];
                values[0] = new float[3];
                values[0][0] = matrix.MapX(mValues[0][0], mValues[1][0], mValues[2][0]);
                values[0][1] = matrix.MapX(mValues[0][1], mValues[1][1], mValues[2][1]);
                values[0][2] = matrix.MapX(mValues[0][2], mValues[1][2], mValues[2][2]);
                values[1] = new float[3];
                values[1][0] = matrix.MapY(mValues[0][0], mValues[1][0], mValues[2][0]);
                values[1][1] = matrix.MapY(mValues[0][1], mValues[1][1], mValues[2][1]);
                values[1][2] = matrix.MapY(mValues[0][2], mValues[1][2], mValues[2][2]);
                // The bottom row is set explicitly rather than computed, so the product stays
                // affine.
                values[2] = new float[] {0f, 0f, 1f};
                // A null matrix argument skips this whole block and leaves the matrix unchanged.
                SetValue(values);
            }
        }

        /// <summary>
        /// 拡大・縮小行列による積を行う.
        /// </summary>
        /// <param name="scaleX">X方向拡大率(倍)</param>
        /// <param name="scaleY">Y方向拡大率(倍)</param>
        public void PostScale(float scaleX, float scaleY)
        {
            AffineMatrix scale = new AffineMatrix();
            scale.mValues[0][0] = scaleX;
            scale.mValues[1][1] = scaleY;
            this.PostConcat(scale);
        }

        /// <summary>
        /// 回転行列による積を行う.
        /// </summary>
        /// <param name="degrees">度数</param>
        public void PostRotate(float degrees)
        {
            float cosTheta = 1;
            float sinTheta = 0;
            // The exact quarter turns use exact sine and cosine values, because Math.Cos of π/2
            // leaves a tiny nonzero term. Only exactly 0, 90, 180 and 270 take these branches, so
            // −90 or 360 go through the general path.
            if (degrees.Equals(0.0f))
            {
                cosTheta = 1;
                sinTheta = 0;
            }
            else if(degrees.Equals(90.0f))
            {
                cosTheta = 0;
                sinTheta = 1;
            }
            else if(degrees.Equals(180.0f))
            {
                cosTheta = -1;
                sinTheta = 0;
            }
            else if(degrees.Equals(270.0f))
            {
                cosTheta = 0;
                sinTheta = -1;
            }
            else
            {
                // Converts degrees to radians, for example 45 to π/4.
                double radian = degrees * Math.PI / 180.0f;
                cosTheta = (float)Math.Cos(radian);
                sinTheta = (float)Math.Sin(radian);
            }
            AffineMatrix rotate = new AffineMatrix();
            // The standard rotation matrix. At 90 degrees it sends (1, 0) to (0, 1).
            rotate.mValues[0][0] = cosTheta;    rotate.mValues[0][1] = -sinTheta;
            rotate.mValues[1][0] = sinTheta;    rotate.mValues[1][1] = cosTheta;
            this.PostConcat(rotate);
        }

        /// <summary>
        /// 平行移動行列による積を行う.
        /// </summary>
        /// <param name="translateX">X方向移動量</param>
        /// <param name="translateY">Y方向移動量</param>
        public void PostTranslate(float translateX, float translateY)
        {
            AffineMatrix translate=new AffineMatrix();
            // The offsets sit in the third column, where they are multiplied by the z of 1 that
            // MapPoint passes.
            translate.mValues[0][2] = translateX;
            translate.mValues[1][2] = translateY;
            this.PostConcat(translate);
        }

        /// <summary>
        /// 線形写像サービスを提供する.
        /// </summary>
        /// <param name="point">原始地点</param>
        /// <returns>写像された地点</returns>
        public PointF MapPoint(PointF point)
        {
            // The point is treated as homogeneous (x, y, 1), so translation takes effect.
            return new PointF
            {
                X = MapX(point.X, point.Y, 1.0f),
                Y = MapY(point.X, point.Y, 1.0f),
            };
        }

        /// <summary>
        /// 線形写像を提供する.
        /// </summary>
        /// <param name="rect">原始矩型</param>
        /// <returns>写像された矩型</returns>
        public RectangleF MapRect(RectangleF rect)
        {
            PointF leftTop = this.MapPoint(new PointF(rect.Left, rect.Top));
            PointF rightTop = this.MapPoint(new PointF(rect.Right, rect.Top));
            PointF rightBottom = this.MapPoint(new PointF(rect.Right, rect.Bottom));
            PointF leftBottom = this.MapPoint(new PointF(rect.Left, rect.Bottom));
            // Returns the axis-aligned box around the four mapped corners, which is larger than
            // the rectangle for angles that are not quarter turns. Example: after PostRotate(90),
            // the rectangle (0, 0, 4, 2) maps to corners with x in [−2, 0] and y in [0, 4], giving
            // (−2, 0, 2, 4).
            float left = Math.Min(Math.Min(leftTop.X, rightTop.X), Math.Min(rightBottom.X, leftBottom.X));
            float right = Math.Max(Math.Max(leftTop.X, rightTop.X), Math.Max(rightBottom.X, leftBottom.X));
            float top = Math.Min(Math.Min(leftTop.Y, rightTop.Y), Math.Min(rightBottom.Y, leftBottom.Y));
            float bottom = Math.Max(Math.Max(leftTop.Y, rightTop.Y), Math.Max(rightBottom.Y, leftBottom.Y));
            return new RectangleF
            {
                X = left,
                Y = top,
                Width = right - left,
                Height = bottom - top,
            };
        }

        /// <summary>
        /// 線形写像行列を設定.
        /// </summary>
        /// <param name="values">線形写像行列</param>
        private void SetValue(float[][] values)
        {
            // A null array is ignored, and the current values are kept.
            if (values != null)
            {
                this.mValues = values;
            }
        }

        /// <summary>
        /// 軸Xへの線形写像を計算提供する.
        /// </summary>
        /// <param name="x">写像対象地点のx座標</param>
        /// <param name="y">写像対象地点のy座標</param>
        /// <param name="z">写像対象地点のz座標</param>
        /// <returns>写像対象の指定座標での線形写像値</returns>
        private float MapX(float x, float y, float z)
        {
            // Row 0 dotted with (x, y, z). PostConcat passes a column of the other matrix here,
            // and MapPoint passes z = 1.
            return mValues[0][0] * x + mValues[0][1] * y + mValues[0][2] * z;
        }

        /// <summary>
        /// 軸Yへの線形写像を計算提供する.
        /// </summary>
        /// <param name="x">写像対象地点のx座標</param>
        /// <param name="y">写像対象地点のy座標</param>
        /// <param name="z">写像対象地点のz座標</param>
        /// <returns>写像対象の指定座標での線形写像値</returns>
        private float MapY(float x, float y, float z)
        {
            return mValues[1][0] * x + mValues[1][1] * y + mValues[1][2] * z;
        }

        /// <summary>
        /// 行列式を求める.
        /// </summary>
        /// <returns>行列式</returns>
        private float ComputeDetermine()
        {
            // Cofactor expansion along the first row.
            var cofactor0 = this.ComputeCofactor(0, 0);
            var cofactor1 = this.ComputeCofactor(0, 1);
            var cofactor2 = this.ComputeCofactor(0, 2);
            return this.mValues[0][0] * cofactor0 + this.mValues[0][1] * cofactor1 + this.mValues[0][2] * cofactor2;
        }

        /// <summary>
        /// 余因子を求める.
        /// </summary>
        /// <param name="row">行列インデックス</param>
        /// <param name="column">列インデックス</param>
        /// <returns>余因子</returns>
        private float ComputeCofactor(int row, int column)
        {
            // Taking the other two rows and columns in cyclic order yields the signed 3×3 cofactor
            // without an explicit (−1)^(i+j) factor. Example: (0,1) gives m[1][2]·m[2][0] −
            // m[1][0]·m[2][2], which is the negated minor.
            int row1 = (row + 1) % 3;
            int row2 = (row + 2) % 3;
            int column1 = (column + 1) % 3;
            int column2 = (column + 2) % 3;
            return this.mValues[row1][column1] * this.mValues[row2][column2] - this.mValues[row1][column2] * this.mValues[row2][column1];
        }

        /// <summary>
        /// 文字列表記を取得する.
        /// </summary>
        /// <returns>文字列表記</returns>
        public override string ToString()
        {
            // Prints all nine values, row by row.
            StringBuilder sb = new StringBuilder();
            sb.Append("AffineMatix{[");
            sb.Append(this.mValues[0][0]); sb.Append(", ");
            sb.Append(this.mValues[0][1]); sb.Append(", ");
            sb.Append(this.mValues[0][2]); sb.Append("][");
            sb.Append(this.mValues[1][0]); sb.Append(", ");
            sb.Append(this.mValues[1][1]); sb.Append(", ");
            sb.Append(this.mValues[1][2]); sb.Append("][");
            sb.Append(this.mValues[2][0]); sb.Append(", ");
            sb.Append(this.mValues[2][1]); sb.Append(", ");
            sb.Append(this.mValues[2][2]); sb.Append("]}");
            return sb.ToString();
        }
    }
}
