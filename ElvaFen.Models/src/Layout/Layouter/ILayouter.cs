/*
 * Declares the page-layout contract: take an image list, then report the page count, the image
 * count per page, whether there are blank pages, and the placement data for each page.
 */
using System.Collections.Generic;

namespace ElvaFen.Models.Layout.Layouter
{
    internal interface ILayouter
    {
        // 全体ページ数取得
        int GetPageCount();

        // 指定ページの画像枚数を取得
        int GetPageImageCount(int pageIndex);

        // Blankページを含むか
        bool HasBlank();

        // データクリア
        void ClearData();

        // 使用画像リスト設定
        void SetImageList(IEnumerable<Common.IBaseImage> images);

        // ページ上の指定の配置データを取得
        ICollection<ImageLayoutData> GetPageImageLayoutData(int pageIndex);
    }
}
