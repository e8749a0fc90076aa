namespace ElvaFen.Models.Layout.Information
{
    /// <summary>
    /// JSON "fill_color" values are parsed by member name (see DotInfo), so renaming a member
    /// breaks existing resource files.
    /// </summary>
    public enum FillColorType
    {
        None,   // 白
        Border, // フレーム
        Dot,    // 背景網目模様
    }
}
