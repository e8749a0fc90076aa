/*
 * Maps each DirectoryKey to an absolute folder path on the device and is registered as the
 * Xamarin.Forms IPathEx dependency. The base folders are read once, when the static properties
 * first initialize, and every path is built from them.
 */
using System;
using System.IO;
using ElvaFen.Forms.Models.FileAccess;

[assembly: Xamarin.Forms.Dependency(typeof(ElvaFen.Droid.Models.FileAccess.PathEx))]

namespace ElvaFen.Droid.Models.FileAccess
{
    public class PathEx
        : IPathEx
    {
        private static string DocumentsDirPath { get; } = new Java.IO.File(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)).AbsolutePath;

        private static string ExternalStorageDirPath { get; } = global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
        private static string DownloadDirPath { get; } = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).AbsolutePath;

        /// <summary>
        /// The name contains a slash, so Path.Combine yields two nested levels under Documents,
        /// such as ".../.Print/History", the first of them a dot folder.
        /// </summary>
        private static string PrintHistoryDirName { get; } = ".Print/History";
        private static string TmpHistoryDirName { get; } = ".Print/TmpHistory";

        private static string AppDirName { get; } = "Mobile Photo Print";

        /// <summary>
        /// Only builds the path string and does not create the folder. A key outside the four cases
        /// leaves dir null, and null is returned.
        /// </summary>
        public string GetDirectoryPath(DirectoryKey key)
        {
            string dir = null;
            switch (key)
            {
                case DirectoryKey.Documents:
                    dir = DocumentsDirPath;
                    break;
                case DirectoryKey.PrintHistory:
                    dir = Path.Combine(DocumentsDirPath, PrintHistoryDirName);
                    break;
                case DirectoryKey.TmpPrintHistory:
                    dir = Path.Combine(DocumentsDirPath, TmpHistoryDirName);
                    break;
                case DirectoryKey.ExportLayouted:
                    // Exported layouts go to a folder at the root of shared external storage, not
                    // under the documents folder used by the other keys.
                    dir = Path.Combine(ExternalStorageDirPath, AppDirName);
                    break;
            }

            return dir;
        }
    }
}
