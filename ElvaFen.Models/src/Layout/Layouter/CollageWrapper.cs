/*
 * Wraps a CollageSetting engine for the two shuffle layouts, turning its error codes into
 * exceptions. The constructor fixes the collage type on the wrapper's own CollageSetting instance.
 * CreatePage passes page orientation and size, AddImageInfo registers each image by id with its
 * displayed size, CalculateLayout runs the layout calculation, and GetImageLayout reads back a
 * rectangle and rotation for an id. Each engine call goes through CheckAndThrow, so any result
 * other than ERROR_NONE becomes an InvalidOperationException naming the call and the code.
 */
using System;
using System.Drawing;
using CommonSources;

namespace ElvaFen.Models.Layout.Layouter
{
    /// <summary>
    /// CollageSetting のラッパー
    /// </summary>
    internal class CollageWrapper
    {
        /// <summary>
        /// コラージュタイプ
        /// </summary>
        private CollageSetting.COLLAGE_TYPE_N _collageType
            = CollageSetting.COLLAGE_TYPE_N.COLLAGE_TYPE_MAX;

        /// <summary>
        /// コラージュ設定
        /// </summary>
        private CollageSetting _collage = new CollageSetting();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="layoutType">レイアウトタイプ</param>
        public CollageWrapper(PrintCapabilities.LayoutType layoutType)
        {
            // ToCollageType throws for every layout type other than Shuffle_8 and Shuffle_20, so
            // the wrapper can only be built for those two. The type is then set on the engine and
            // kept in _collageType for GetLayoutableImageCount.
            _collageType = ToCollageType(layoutType);
            CommonSources.CollageSetting.ERROR_T errorCode = _collage.SetCollageType(_collageType);
            CheckAndThrow(errorCode, "SetCollageType");
        }

        /// <summary>
        /// ページを作成する
        /// </summary>
        /// <param name="layoutOrientation">レイアウトの向き</param>
        /// <param name="pageWidth">ページ幅</param>
        /// <param name="pageHeight">ページ高さ</param>
        public void CreatePage(PrintCapabilities.LayoutOrientation layoutOrientation, int pageWidth, int pageHeight)
        {
            // Only Landscape is passed as true; every other orientation value is passed as false.
            // Width and height are cast to uint.
            bool isLandscape = (layoutOrientation == PrintCapabilities.LayoutOrientation.Landscape);
            CollageSetting.ERROR_T errorCode = _collage.InitializeCollagePrint(isLandscape, (uint)pageWidth, (uint)pageHeight);
            CheckAndThrow(errorCode, "InitializeCollagePrint");
        }

        /// <summary>
        /// 画像を情報を追加する
        /// </summary>
        /// <param name="id">画像ＩＤ</param>
        /// <param name="image">画像</param>
        public void AddImageInfo(int id, Common.IBaseImage image)
        {
            int width = image.Width;
            int height = image.Height;
            // When the orientation angle is not a multiple of 180, width and height are swapped so
            // the engine gets the displayed size. For example, a 4000x3000 image with a 90-degree
            // orientation is registered as 3000x4000.
            if (Common.ExifOrientationUtils.RotateAngle(image.Orientation) % 180 != 0)
            {
                width = image.Height;
                height = image.Width;
            }
            // Each call registers exactly one image under the given id, cast to uint. The same id
            // is what GetImageLayout later takes to read that image's result.
            CollageSetting.ERROR_T errorCode = _collage.AddCollageImage((uint)id, (uint)width, (uint)height, /* NumberOfImage */1);
            CheckAndThrow(errorCode, "AddCollageImage");
        }

        /// <summary>
        /// レイアウトを計算する
        /// </summary>
        public void CalculateLayout()
        {
            CollageSetting.ERROR_T errorCode = _collage.CalculateCollageLayoutWithCheckResult();
            CheckAndThrow(errorCode, "CalculateCollageLayoutWithCheckResult");
        }

        /// <summary>
        /// レイアウトを取得する
        /// </summary>
        /// <param name="id">画像ＩＤ</param>
        /// <param name="oRect">レイアウトサイズ</param>
        /// <param name="oAngle">レイアウト回転角度</param>
        public void GetImageLayout(int id, out RectangleF oRect, out int oAngle)
        {
            // The ref outputs must be assigned before the call, so they start at zero.
            // CheckAndThrow runs before they are used, so a failed engine call raises an exception
            // rather than handing back these zeros.
            int oX = 0;
            int oY = 0;
            uint oWidth = 0;
            uint oHeight = 0;
            uint oRotate = 0;
            CollageSetting.ERROR_T errorCode = _collage.GetCollageLayout((uint)id, ref oX, ref oY, ref oWidth, ref oHeight, ref oRotate);
            CheckAndThrow(errorCode, "GetCollageLayout");
            // The integer position and size are widened to float, and the unsigned rotation is
            // cast to int for the caller.
            oRect = new RectangleF((float)oX, (float)oY, (float)oWidth, (float)oHeight);
            oAngle = (int)oRotate;
        }

        /// <summary>
        /// 指定したコラージュタイプでレイアウトできる画像数を取得する
        /// </summary>
        /// <returns>レイアウトできる画像数</returns>
        public int GetLayoutableImageCount()
        {
            // This is a static query keyed only by the stored collage type, so it does not depend
            // on CreatePage or on any image added so far.
            return CollageSetting.GetPageLayoutableImageCount(_collageType);
        }

        //================================================================
        // Utility methods
        //================================================================

        /// <summary>
        /// レイアウトタイプをコラージュタイプに変換する
        /// </summary>
        /// <param name="layoutType">レイアウトタイプ</param>
        /// <returns>コラージュタイプ</returns>
        private CollageSetting.COLLAGE_TYPE_N ToCollageType(PrintCapabilities.LayoutType layoutType)
        {
            // The initial value is never returned, because each case either overwrites it or
            // throws.
            CollageSetting.COLLAGE_TYPE_N collageType = CollageSetting.COLLAGE_TYPE_N.COLLAGE_TYPE_MAX;
            switch (layoutType)
            {
                case PrintCapabilities.LayoutType.Shuffle_8:
                    collageType = CollageSetting.COLLAGE_TYPE_N.COLLAGE_TYPE_8;
                    break;
                case PrintCapabilities.LayoutType.Shuffle_20:
                    collageType = CollageSetting.COLLAGE_TYPE_N.COLLAGE_TYPE_20;
                    break;
                default:
                    throw new InvalidOperationException("unknown collage type.");
            }
            return collageType;
        }

        /// <summary>
        /// 必要があればエラーをスローする
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <param name="apiName">呼び出した API 名</param>
        private void CheckAndThrow(CollageSetting.ERROR_T errorCode, string apiName)
        {
            if (errorCode != CollageSetting.ERROR_T.ERROR_NONE)
            {
                throw new InvalidOperationException(string.Format("CollageSetting.{0} error. errorCode={1}", apiName, errorCode));
            }
        }
    }
}
