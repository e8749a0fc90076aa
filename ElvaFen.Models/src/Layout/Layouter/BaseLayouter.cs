/*
 * Subclasses supply the per-page capacity and the builder for one page, while this class derives
 * the page count and guards the image list and page cache with one lock. MakePageLayoutData runs
 * while that lock is held and reads images through GetImage and GetImageCount, which take the same
 * lock again. C# locks are reentrant on the same thread, so this nesting doesn't deadlock.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElvaFen.Models.Layout.Layouter
{
    /// <summary>
    /// レイアウターの基底クラス
    /// 
    /// 画像リストを保持し、ページ毎のレイアウトデータをキャッシュする。
    /// プレビュー・印刷・エクスポートで同じ配置を使うため、ClearData まで同じデータを返す。
    /// </summary>
    internal abstract class BaseLayouter : ILayouter
    {
        /// <summary>
        /// 排他用オブジェクト
        /// </summary>
        private readonly object _locker = new object();

        /// <summary>
        /// 使用画像リスト
        /// </summary>
        private List<Common.IBaseImage> _images = new List<Common.IBaseImage>();

        /// <summary>
        /// ページ毎のレイアウトデータキャッシュ
        /// </summary>
        private Dictionary<int, List<ImageLayoutData>> _pageCache = new Dictionary<int, List<ImageLayoutData>>();

        /// <summary>
        /// 全体ページ数取得
        /// </summary>
        /// <returns>ページ数</returns>
        public virtual int GetPageCount()
        {
            int imageCount = GetImageCount();
            if (imageCount == 0)
            {
                // An empty list gives zero pages, not one blank page.
                return 0;
            }
            int layoutableCount = GetLayoutableImageCount();
            // This is ceiling division: 7 images at 4 per page gives (7 + 4 - 1) / 4 = 2 pages.
            // GetLayoutableImageCount must be positive.
            return (imageCount + layoutableCount - 1) / layoutableCount;
        }

        public abstract int GetPageImageCount(int pageIndex);

        public abstract bool HasBlank();

        /// <summary>
        /// データクリア
        /// </summary>
        public virtual void ClearData()
        {
            lock (_locker)
            {
                _pageCache.Clear();
            }
        }

        /// <summary>
        /// 使用画像リスト設定
        /// </summary>
        /// <param name="images">画像リスト</param>
        public virtual void SetImageList(IEnumerable<Common.IBaseImage> images)
        {
            lock (_locker)
            {
                // ToList copies the list, so later changes to the caller's collection don't affect
                // layout, and null becomes an empty list. Clearing the cache inside the same lock
                // ensures no page built from the old list survives.
                _images = images?.ToList() ?? new List<Common.IBaseImage>();
                _pageCache.Clear();
            }
        }

        /// <summary>
        /// ページ上の配置データを取得
        /// </summary>
        /// <param name="pageIndex">ページインデックス</param>
        /// <returns>配置データ</returns>
        public ICollection<ImageLayoutData> GetPageImageLayoutData(int pageIndex)
        {
            lock (_locker)
            {
                List<ImageLayoutData> data;
                // A page is built once per cache lifetime and every caller gets the same list
                // object, so callers must not modify it. The index isn't range-checked here;
                // MakePageLayoutData handles bad indexes.
                if (!_pageCache.TryGetValue(pageIndex, out data))
                {
                    data = MakePageLayoutData(pageIndex);
                    _pageCache[pageIndex] = data;
                }
                return data;
            }
        }

        /// <summary>
        /// 画像枚数を取得する
        /// </summary>
        /// <returns>画像枚数</returns>
        protected int GetImageCount()
        {
            lock (_locker)
            {
                return _images.Count;
            }
        }

        /// <summary>
        /// 画像を取得する
        /// </summary>
        /// <param name="index">画像インデックス</param>
        /// <returns>画像</returns>
        protected Common.IBaseImage GetImage(int index)
        {
            lock (_locker)
            {
                // Throws ArgumentOutOfRangeException for an index outside the current list.
                return _images[index];
            }
        }

        /// <summary>
        /// レイアウトできる画像の枚数を取得する
        /// </summary>
        protected abstract int GetLayoutableImageCount();

        /// <summary>
        /// 指定したページのレイアウトデータリストを生成する
        /// </summary>
        protected abstract List<ImageLayoutData> MakePageLayoutData(int pageIndex);
    }
}
