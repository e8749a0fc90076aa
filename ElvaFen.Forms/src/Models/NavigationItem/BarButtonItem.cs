/*
 * Holds a navigation bar button's icon, title, click action and automation id, where the icon is
 * either None or Menu.
 */
using System;

namespace ElvaFen.Forms.Models.NavigationItem
{
    public class BarButtonItem
    {
        public IconType Icon { get; set; }
        public string TitleText { get; set; }
        public Action Click { get; set; }
        public string AutomationId { get; set; }

        public enum IconType
        {
            None = 0,
            Menu = 1,
        }
    }
}
