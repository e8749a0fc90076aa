/*
 * Supplies the single fixed colour used for dots, which is gray.
 */
using System.Drawing;
using ElvaFen.Models.PrintCapabilities;

namespace ElvaFen.Models.Layout.Information
{
    public class FillColorUtils
    {
        public static Color DotColor => Color.Gray;
    }
}
