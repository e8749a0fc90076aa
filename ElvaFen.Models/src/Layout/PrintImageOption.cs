/*
 * Carries a paper-size flag and a size limit that starts empty.
 */
namespace ElvaFen.Models.Layout
{
    public class PrintImageOption
    {
        public bool IsPaperSize { get; set; }

        public System.Drawing.Size LimitSize { get; set; } = System.Drawing.Size.Empty;
    }
}
