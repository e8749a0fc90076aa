/*
 * Extension methods that convert print attributes: a layout type to its layout category by name
 * prefix, and a border color to a System.Drawing color.
 */
using System;
using ElvaFen.Models.Log;

namespace ElvaFen.Models.PrintCapabilities
{
    public static class AttributesExt
    {
        /// <summary>
        /// LayoutType.ToLayoutCategory() メソッド.
        /// </summary>
        public static LayoutCategory ToLayoutCategory(this LayoutType type)
        {
            // Takes the text before the first underscore: Seal_Square gives Seal, and Single,
            // which has no underscore, stays Single. Enum.Parse throws if the prefix is not a
            // LayoutCategory name.
            var categoryName = type.ToString().Split('_')[0];
            return (LayoutCategory)Enum.Parse(typeof(LayoutCategory), categoryName);
        }

        public static System.Drawing.Color ToColor(this BorderColor borderColor)
        {
            // Any BorderColor other than White or Black maps to Color.Empty.
            var ret = System.Drawing.Color.Empty;

            switch (borderColor)
            {
                case BorderColor.White:
                    ret = System.Drawing.Color.White;
                    break;
                case BorderColor.Black:
                    ret = System.Drawing.Color.Black;
                    break;
            }

            return ret;
        }
    }
}
