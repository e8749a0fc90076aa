namespace ElvaFen.Forms.Common
{
    /// <summary>
    /// How ExceptionUtils classifies an exception.
    /// </summary>
    public enum ExceptionType
    {
        Cancel,
        FileIO,
        General,
    }
}
