/*
 * Wraps System.IO file and directory calls with argument checks. Failures are logged through
 * DebugLog.Error and rethrown, so callers still receive the original exception after it is
 * recorded. Null or empty paths are rejected with InvalidDataException before any disk access. It
 * also finds a free file name by adding a numeric suffix, and lists a directory's files filtered
 * by extension and sorted by a chosen OrderBy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElvaFen.Models.Common;
using ElvaFen.Models.Log;

namespace ElvaFen.Forms.Models.FileAccess
{
    public static class FileEx
    {
        /// <summary>
        /// Path exists on disk.
        /// </summary>
        /// <returns><c>true</c>, if exists was done, <c>false</c> otherwise.</returns>
        /// <param name="path">Patch.</param>
        public static bool Exists(string path)
        {
            var result = false;

            // True for either a file or a directory, so a folder with the same name also blocks a
            // path in UniquePath.
            if (System.IO.File.Exists(path))
            {
                result = true;
            }
            else if (Directory.Exists(path))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Uniques the path.
        /// </summary>
        /// <returns>The path.</returns>
        /// <param name="path">Path.</param>
        public static string UniquePath(string path)
        {
            string newPath = null;

            if (!Exists(path))
            {
                // A free path is returned unchanged, without a suffix.
                return path;
            }

            // Incremented before first use, so the first candidate carries suffix 2.
            var suffixNumber = 1;
            var tmpPath = path;

            for (; ; )
            {
                suffixNumber++;
                if (suffixNumber > int.MaxValue)
                {
                    tmpPath = null;
                    break;
                }

                // Rebuilt from the original path on every pass, so suffixes replace each other
                // rather than pile up. For /d/photo.jpg the candidates are /d/photo_2.jpg,
                // /d/photo_3.jpg and so on, until one does not exist.
                var directory = Path.GetDirectoryName(path);
                var fileName = Path.GetFileNameWithoutExtension(path);
                var ext = Path.GetExtension(path);
                var newFileName = $"{fileName}_{suffixNumber:D}{ext}";
                if (!string.IsNullOrEmpty(newFileName))
                {
                    tmpPath = Path.Combine(directory, newFileName);
                }

                if (!Exists(tmpPath))
                {
                    break;
                }
            }

            if (!string.IsNullOrEmpty(tmpPath))
            {
                newPath = tmpPath;
            }
            return newPath;
        }

        /// <summary>
        /// Enums the files info.
        /// </summary>
        /// <returns>The files info.</returns>
        /// <param name="dirPath">Dir path.</param>
        /// <param name="searchOption">Search option.</param>
        /// <param name="extensions">Extensions.<see cref="ImageAttachType.Extensions"/></param>
        /// <param name="sort">Sort.<see cref="OrderBy"/></param>
        public static IEnumerable<FileInfo> EnumFilesInfo(string dirPath, SearchOption searchOption, IEnumerable<string> extensions, OrderBy sort)
        {
            // check dirPath.
            if (string.IsNullOrEmpty(dirPath))
            {
                // error
                throw new InvalidDataException(nameof(dirPath));
            }

            try
            {
                // Extensions are matched as case-insensitive suffixes of FileInfo.Extension, so
                // ".jpg" matches IMG_1.JPG. The query is lazy: the directory is read by Any() and
                // again each time the returned sequence is enumerated, and errors during that
                // later enumeration are outside this try block.
                var enumFiles = new DirectoryInfo(dirPath).EnumerateFiles("*.*", searchOption).
                    Where(info => extensions.Where(x => info.Extension.EndsWith(x, StringComparison.OrdinalIgnoreCase)).Any());

                if (!enumFiles.Any())
                {
                    // No match yields null rather than an empty sequence, so callers must check
                    // for null.
                    return null;
                }

                switch (sort)
                {
                    //creationTime ascending.
                    case OrderBy.CreationTimeAsc:
                        // Each sort key is read from disk with File.GetCreationTime on the full
                        // path when the sequence is enumerated.
                        return enumFiles.OrderBy(info => File.GetCreationTime(info.FullName));
                    //creationTime descending.
                    case OrderBy.CreationTimeDesc:
                        return enumFiles.OrderByDescending(info => File.GetCreationTime(info.FullName));
                    //lastAccessTime ascending.
                    case OrderBy.LastAccessTimeAsc:
                        return enumFiles.OrderBy(info => File.GetLastAccessTime(info.FullName));
                    //lastAccessTime descending.
                    case OrderBy.LastAccessTimeDesc:
                        return enumFiles.OrderByDescending(info => File.GetLastAccessTime(info.FullName));
                    //filename ascending.
                    case OrderBy.FileNameAsc:
                        // Name ordering uses OrderBy's default string comparer, which is
                        // culture-sensitive.
                        return enumFiles.OrderBy(info => info.Name);
                    //filename descending.
                    case OrderBy.FileNameDesc:
                        return enumFiles.OrderByDescending(info => info.Name);
                    //creation time ascending and other
                    default:
                        // Any other OrderBy value sorts like CreationTimeAsc.
                        return enumFiles.OrderBy(info => File.GetCreationTime(info.FullName));
                }
            }
            catch (Exception e)
            {
                DebugLog.Error(null, e);
                // throw; keeps the original stack trace after logging.
                throw;
            }
        }

        /// <summary>
        /// Creates the file.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <param name="stream">Stream.</param>
        public static void CreateFile(string filePath, Stream stream)
        {
            // check argument
            if (string.IsNullOrEmpty(filePath))
            {
                // error
                throw new InvalidDataException(nameof(filePath));
            }

            // Reading Length needs a seekable stream; a zero-length stream is rejected, so no
            // empty file is written.
            if (stream.Length <= 0)
            {
                // error
                throw new InvalidDataException(nameof(stream));
            }

            // create file
            try
            {
                // FileMode.Create overwrites an existing file at this path.
                using (var fileStream = new FileStream(filePath, FileMode.Create, System.IO.FileAccess.Write))
                {
                    // Copies from the stream's current position, so a stream already read to its
                    // end writes nothing.
                    stream.CopyTo(fileStream);
                }
            }
            catch (Exception e)
            {
                DebugLog.Error(null, e);
                throw;
            }
        }

        /// <summary>
        /// Reads the file.
        /// </summary>
        /// <returns>The file.</returns>
        /// <param name="filePath">File path.</param>
        public static Stream ReadFile(string filePath)
        {
            // check argument
            if (string.IsNullOrEmpty(filePath))
            {
                // error
                throw new InvalidDataException(nameof(filePath));
            }

            // read file
            try
            {
                // The caller owns the returned stream and must dispose it.
                return File.OpenRead(filePath);
            }
            catch (Exception e)
            {
                DebugLog.Error(null, e);
                throw;
            }
        }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="filePath">File path.</param>
        public static void DeleteFile(string filePath)
        {
            // check argument
            if (string.IsNullOrEmpty(filePath))
            {
                // error
                throw new InvalidDataException(nameof(filePath));
            }

            // delete file
            try
            {
                // File.Delete raises no error when the file is already absent.
                File.Delete(filePath);
            }
            catch (Exception e)
            {
                DebugLog.Error(null, e);
                throw;
            }
        }

        /// <summary>
        /// Creates the directory.
        /// </summary>
        /// <param name="dirPath">Dir path.</param>
        public static void CreateDirectory(string dirPath)
        {
            // check argument
            if (string.IsNullOrEmpty(dirPath))
            {
                // error
                throw new InvalidDataException(nameof(dirPath));
            }

            // create directroy
            try
            {
                // Creates any missing parent directories and does nothing if the directory already
                // exists.
                Directory.CreateDirectory(dirPath);
            }
            catch (Exception e)
            {
                DebugLog.Error(null, e);
                throw;
            }
        }

        /// <summary>
        /// Deletes the directory.
        /// </summary>
        /// <param name="dirPath">Dir path.</param>
        /// <param name="isDeleteItSelf">If set to <c>true</c> is delete it self.</param>
        public static void DeleteDirectory(string dirPath, bool isDeleteItSelf)
        {
            // check argument
            if (string.IsNullOrEmpty(dirPath))
            {
                // error
                throw new InvalidDataException(nameof(dirPath));
            }
            // delete file or directory
            try
            {
                // Top-level files are removed first, then each subdirectory recursively, so the
                // final non-recursive Delete finds dirPath empty. With isDeleteItSelf false, the
                // directory remains but is empty.
                foreach (var filePath in Directory.EnumerateFiles(dirPath))
                {
                    File.Delete(filePath);
                }

                foreach (var dir in Directory.EnumerateDirectories(dirPath))
                {
                    // true removes each subdirectory together with everything inside it.
                    Directory.Delete(dir, true);
                }

                if (isDeleteItSelf)
                {
                    Directory.Delete(dirPath);
                }
            }
            catch (Exception e)
            {
                DebugLog.Error(null, e);
                throw;
            }
        }
    }
}
