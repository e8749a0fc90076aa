namespace ElvaFen.Forms.Models.FileAccess
{
    public enum DirectoryKey
    {
        Documents,
        PrintHistory,
        TmpPrintHistory,
        ExportLayouted,
    }

    /// <summary>
    /// The order FileEx.EnumFilesInfo returns files in.
    /// </summary>
    public enum OrderBy
    {
        CreationTimeAsc,
        CreationTimeDesc,
        LastAccessTimeAsc,
        LastAccessTimeDesc,
        FileNameAsc,
        FileNameDesc,
    }

    /// <summary>
    /// The platform's folders.
    /// </summary>
    public interface IPathEx
    {
        string GetDirectoryPath(DirectoryKey key);
    }
}
