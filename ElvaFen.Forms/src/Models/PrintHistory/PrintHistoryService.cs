/*
 * Keeps a print history of JPEG images on disk, each paired with a JSON file holding the print
 * settings that applied when it was saved, plus a temporary folder stored the same way. One shared
 * instance holds both directory paths, an LRU cache of history entries with room for 500, and a
 * registry of listeners. AddHistoryImage and AddTmpImage write both files, and only the history
 * path also adds a cache entry. EnumHistoryImages rebuilds that cache from disk. Callers set
 * PrintSettingAttributes before adding, because AddImage writes that dictionary into the JSON
 * file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

using Xamarin.Forms;

using ElvaFen.Forms.Models.FileAccess;
using ElvaFen.Models.Common;
using ElvaFen.Models.Layout;
using ElvaFen.Models.Log;
using ElvaFen.Models.PrintCapabilities;

namespace ElvaFen.Forms.Models.PrintHistory
{
    public class PrintHistoryService
    {
        private static object _instanceCreateLocker = new object();
        static PrintHistoryService _instance;
        public static PrintHistoryService Instance
        {
            get {
                // The lock makes concurrent first calls create only one instance; later reads just
                // return the stored one.
                lock (_instanceCreateLocker) {
                    if (_instance == null) {
                        _instance = new PrintHistoryService();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Capacity handed to the LRU cache in the constructor.
        /// </summary>
        const        int MaxHistoryNum = 500;
        string       _historyDirPath;
        string       _tmpDirPath;
        LRUCache<string, HistoryImage> _lruCache;

        MessagingManager<object, object> _messaging;

        //
        // Messaging
        //
        public void AddListener(object view, Action<object> action)
        {
            _messaging.AddListener(view, action);
        }

        public void RemoveListener(object view)
        {
            _messaging.RemoveListener(view);
        }

        public void NotifyAll(object arg)
        {
            // The filter returns true for any view, so it excludes no registered listener.
            _messaging.Notify(arg, (view) => {
                return true;
            });
        }

        //
        //
        //
        public IEnumerable<HistoryImage> HistoryImageList
        {
            get {
                return _lruCache.Values;
            }
        }

        /// <summary>
        /// Shared state that AddImage serializes into each new JSON file; UpdateHistoryImage also
        /// overwrites it.
        /// </summary>
        public IReadOnlyDictionary<AttributeKey, string> PrintSettingAttributes { get; set; }

        private PrintHistoryService()
        {
            _messaging = new MessagingManager<object, object>();

            // ディレクトリパス初期化
            _historyDirPath = DependencyService.Get<IPathEx>().GetDirectoryPath(DirectoryKey.PrintHistory);
            // Both paths come from the platform's IPathEx implementation resolved through
            // DependencyService.
            _tmpDirPath = DependencyService.Get<IPathEx>().GetDirectoryPath(DirectoryKey.TmpPrintHistory);

            PrintSettingAttributes = new Dictionary<AttributeKey, string>();

            // 履歴キャッシュ初期化
            _lruCache = new LRUCache<string, HistoryImage>(
                MaxHistoryNum,
                this.RemoveCallback);
        }


        //
        // プライベート
        //
        void AddImage(Stream imageStream, string destDirPath)
        {
            // A null stream returns without writing anything.
            if (imageStream == null) { return; }

            try
            {
                // コピー先のディレクトリがなければ作成
                if (!FileEx.Exists(destDirPath)) {
                    FileEx.CreateDirectory(destDirPath);
                }

                var now             = DateTime.UtcNow;
                // Base name is a 16-digit UTC timestamp down to hundredths of a second; the .jpg
                // and .json files share it before UniquePath is applied.
                var fileNameId      = now.ToString("yyyyMMddHHmmssff");
                var destFilePath = System.IO.Path.Combine(destDirPath, fileNameId);

                // コピー先の画像ファイルパス生成
                var destImageFilePath = FileEx.UniquePath(destFilePath + ".jpg");

                // 画像ファイルをコピー
                if (!String.IsNullOrEmpty(destImageFilePath))
                {
                    FileEx.CreateFile(destImageFilePath, imageStream);
                }

                // コピー先の印刷設定ファイルパス生成
                var destJSONFilePath = FileEx.UniquePath(destFilePath + ".json");

                // プリント設定を保存
                if (!String.IsNullOrEmpty(destJSONFilePath))
                {
                    var ps = new PrintAttributes(PrintSettingAttributes);
                    if (ps != null) {
                        JSonUtils.SerializeToFile(destJSONFilePath, ps);
                    }
                }

                // Id is the bare timestamp, while Path and JSONPath are whatever UniquePath
                // returned.
                var historyImage = new HistoryImage {
                    Id = fileNameId,
                    Path = destImageFilePath,
                    JSONPath = destJSONFilePath
                };

                // Only the history folder is cached; temporary images exist only on disk.
                if (destDirPath == _historyDirPath) {
                    _lruCache.Add(historyImage.Id, historyImage);
                }
            }
            catch (Exception e)
            {
                DebugLog.Error(this, e);
                throw;
            }
        }

        void ClearImages(string destDirPath)
        {
            try
            {
                if (FileEx.Exists(destDirPath)) {
                    // Deletes the directory recursively, so the image and JSON files both go.
                    FileEx.DeleteDirectory(destDirPath, true);
                }
                
                if (destDirPath == _historyDirPath) {
                    _lruCache.Clear(true);
                }
            }
            catch (Exception e)
            {
                DebugLog.Error(this, e);
                throw;
            }
        }


        /// <summary>
        /// Given to the cache in the constructor; removes an entry's JPEG and its JSON, skipping
        /// any file already missing.
        /// </summary>
        void RemoveCallback(HistoryImage historyImage)
        {
            if (historyImage == null) {
                return;
            }

            if (FileEx.Exists(historyImage.Path)) {
                FileEx.DeleteFile(historyImage.Path);
            }

            if (FileEx.Exists(historyImage.JSONPath)) {
                FileEx.DeleteFile(historyImage.JSONPath);
            }
        }

        IEnumerable<HistoryImage> EnumImages(string destDirPath, CancellationToken? token = null)
        {
            var imageInfoList = new List<HistoryImage>();
            // A null token becomes CancellationToken.None, so the loop's cancellation check never
            // fires.
            var cToken = token ?? CancellationToken.None;

            // A missing directory yields an empty list instead of an exception.
            if (!FileEx.Exists(destDirPath)) {
                var emptyList = new List<HistoryImage>();

                return emptyList;
            }

            try
            {
                var extensions = new[] { "jpg" };

                // Scans subfolders too and sorts by file name descending, so timestamp names come
                // out newest first.
                foreach (FileInfo info in FileEx.EnumFilesInfo(
                    dirPath: destDirPath,
                    searchOption: SearchOption.AllDirectories,
                    extensions: extensions,
                    sort: OrderBy.FileNameDesc) ?? Enumerable.Empty<FileInfo>()) 
                {
                    // Cancellation throws OperationCanceledException partway through, and the
                    // partial list is discarded.
                    cToken.ThrowIfCancellationRequested();

                    var jsonFilePath = info.FullName.Replace(".jpg", ".json");

                    // JSONファイルが存在しないなら候補から外す（画像は残す・履歴には表示されない。）
                    if (!FileEx.Exists(jsonFilePath)) {
                        continue;
                    }
                    
                    // Here Id is the file's name as returned by FileInfo.Name.
                    var historyImage = new HistoryImage {
                        Id = info.Name,
                        Path = info.FullName,
                        JSONPath = jsonFilePath
                    };

                    imageInfoList.Add(historyImage);
                }
            }
            catch (Exception e)
            {
                DebugLog.Error(this, e);
                throw;
            }

            return imageInfoList;
        }

        public void AddHistoryImage(Stream imageStream)
        {
            this.AddImage(imageStream, _historyDirPath);
        }

        public void AddTmpImage(Stream imageStream)
        {
            this.AddImage(imageStream, _tmpDirPath);
        }

        public void ClearHistoryImages()
        {
            this.ClearImages(_historyDirPath);
        }

        public void ClearTmpImages()
        {
            this.ClearImages(_tmpDirPath);
        }

        public IEnumerable<HistoryImage> EnumHistoryImages(CancellationToken? cancelToken = null)
        {
            // The cache is emptied first and the list is built before any Add, so a cancelled or
            // failed scan leaves the cache empty.
            _lruCache.Clear(true);

            // LRUキャッシュには古い順に積まれるので新しい順にするためにReverse
            foreach (var historyImage in this.EnumImages(_historyDirPath, cancelToken).Reverse())
            {
                _lruCache.Add(historyImage.Id, historyImage);
            }

            // Returns the cache's view rather than the scanned list, so the result matches
            // HistoryImageList.
            return _lruCache.Values;
        }

        public IEnumerable<HistoryImage> EnumTmpImages(CancellationToken? cancelToken = null)
        {
            return this.EnumImages(_tmpDirPath, cancelToken);
        }

        /// <summary>
        /// Deletion of the entry's files is left to the cache; this method touches no file
        /// directly.
        /// </summary>
        public void RemoveHistoryImage(HistoryImage historyImage)
        {
            if (historyImage == null) {
                return;
            }

            _lruCache.Remove(historyImage.Id);
        }

        // 指定した件数分古いものから履歴を削除する。
        public void RemoveOld(int removeCount)
        {
            // Clamped to the cache size, so asking for 10 with 3 cached removes 3; zero or a
            // negative count removes none.
            var count = Math.Min(removeCount, _lruCache.Count);

            for (var i = 0; i < count; i++) {
                _lruCache.RemoveLast();
            }
        }

        // 編集されたらプリント設定JSONだけを更新する。画像はそのまま。
        public void UpdateHistoryImage(HistoryImage historyImage)
        {
            if (historyImage == null) {
                return;
            }

            // Rebuilds the settings dictionary from the saved JSON, as strings for seven attribute
            // keys.
            var printAttributes = JSonUtils.DeserializeFromFile<PrintAttributes>(historyImage.JSONPath);
            var printSettingAttributes = new Dictionary<AttributeKey, string>();
            printSettingAttributes.Add(AttributeKey.BorderColor, printAttributes.BorderColor.ToString());
            printSettingAttributes.Add(AttributeKey.Borderless, printAttributes.Borderless.ToString());
            printSettingAttributes.Add(AttributeKey.FillDots, printAttributes.FillDots.ToString());
            printSettingAttributes.Add(AttributeKey.FittingMethod, printAttributes.FittingMethod.ToString());
            printSettingAttributes.Add(AttributeKey.LayoutOrientation, printAttributes.LayoutOrientation.ToString());
            printSettingAttributes.Add(AttributeKey.LayoutType, printAttributes.LayoutType.ToString());
            printSettingAttributes.Add(AttributeKey.PaperType, printAttributes.PaperType.ToString());

            // This must be set before AddHistoryImage, which writes PrintSettingAttributes into
            // the new JSON.
            this.PrintSettingAttributes = printSettingAttributes;
            // The image is opened before the old entry is removed, so a failed load leaves the
            // history as it was. The image is then stored again as a new entry with a fresh
            // timestamp id.
            using(Stream targetImageStream = historyImage.LoadImage()) {
                this.RemoveHistoryImage(historyImage);
                this.AddHistoryImage(targetImageStream);
                targetImageStream.Close();
            }
        }
    }
}
