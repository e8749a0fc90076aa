namespace ElvaFen.Forms.Common
{
    /// <summary>
    /// Device facts the platform answers.
    /// </summary>
    public interface IUIInfo
    {
        bool IsTablet();
    }
}
