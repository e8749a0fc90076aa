/*
 * Maps each EXIF orientation code to a horizontal flip and a rotation angle in degrees. The angles
 * follow the clockwise sense of the enum comments, so Rotate270, a counterclockwise quarter turn,
 * yields 270. Every mirrored code is expressed as a horizontal flip combined with one of these
 * angles. Undefined, Normal and any value outside the enum give no flip and 0 degrees.
 */
namespace ElvaFen.Models.Common
{
    public enum ExifOrientation
    {
        Undefined   = 0,    // 回転情報なし
        Normal      = 1,    // 回転情報なし(画像データ上では回転無しが正規の値)
        FlipHorizontal = 2,    // 左右反転
        Rotate180   = 3,    // 180度回転
        FlipVertical= 4,    // 上下反転
        Transpose   = 5,    // 左右反転+反時計回り90度回転
        Rotate90    = 6,    // 時計回り90度回転
        Transverse  = 7,    // 左右反転＋時計回り90度回転
        Rotate270   = 8,    // 反時計回り90度回転
    }

    public static class ExifOrientationUtils
    {
        public static bool IsHorizontalFlip(ExifOrientation orientation)
        {
            bool resultFlip = false;
            switch (orientation)
            {
                // FlipVertical counts as a horizontal flip because RotateAngle pairs it with 180
                // degrees, and the two together reproduce a vertical flip.
                case ExifOrientation.FlipHorizontal:
                case ExifOrientation.FlipVertical:
                case ExifOrientation.Transpose:
                case ExifOrientation.Transverse:
                    resultFlip = true;
                    break;
                default:
                    resultFlip = false;
                    break;
            }
            return resultFlip;
        }

        public static int RotateAngle(ExifOrientation orientation)
        {
            int resultAngle = 0;
            switch(orientation)
            {
                // Transverse shares 90 degrees with Rotate90 and Transpose shares 270 with
                // Rotate270; the flip from IsHorizontalFlip is what tells each pair apart.
                case ExifOrientation.Rotate90:
                case ExifOrientation.Transverse:
                    resultAngle = 90;
                    break;
                case ExifOrientation.Rotate180:
                case ExifOrientation.FlipVertical:
                    resultAngle = 180;
                    break;
                case ExifOrientation.Transpose:
                case ExifOrientation.Rotate270:
                    resultAngle = 270;
                    break;
                default:
                    resultAngle = 0;
                    break;
            }
            return resultAngle;
        }
    }
}
