/*
 * Keeps one process-wide table of every LayoutInfo loaded from six JSON resources, keyed by
 * LayoutInfo.MakeKey, and answers lookups by layout type, paper type and borderless. The table is
 * filled once, in the private constructor that the Instance getter runs on first access under a
 * lock, and the shown code only reads it afterwards.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using ElvaFen.Models.Common;
using ElvaFen.Models.PrintCapabilities;

namespace ElvaFen.Models.Layout.Information
{
    /// <summary>
    /// レイアウト情報を取得するサービス
    /// </summary>
    public class LayoutInfoGetterService
    {
        /// <summary>
        /// インスタンスを作成する際のロック
        /// </summary>
        private static object _instanceCreateLocker = new object();

        /// <summary>
        /// インスタンス
        /// </summary>
        private static LayoutInfoGetterService _instance;

        /// <summary>
        /// レイアウト情報辞書
        /// </summary>
        private Dictionary<string, LayoutInfo> _layoutInfos;

        /// <summary>
        /// レイアウト情報リストを取得する
        /// </summary>
        /// <value>レイアウト情報リスト</value>
        public IEnumerable<LayoutInfo> LayoutInfos { get { return _layoutInfos.Values; } }

        /// <summary>
        /// インスタンス
        /// </summary>
        /// <value>インスタンス</value>
        public static LayoutInfoGetterService Instance
        {
            get
            {
                // 排他処理
                lock (_instanceCreateLocker)
                {
                    // Every access takes the lock, so only one thread can run the constructor. If
                    // the constructor throws, _instance stays null and the next access attempts
                    // the whole load again.
                    if (_instance == null)
                    {
                        _instance = new LayoutInfoGetterService();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// JSON からのデシリアライズ用クラス
        /// </summary>
        [DataContract]
        private class LayoutInfoFile
        {
            /// <summary>
            /// レイアウト情報
            /// </summary>
            [DataMember(Name = "layouts")]
            public LayoutInfo[] Layouts { get; set; }
        }

        /// <summary>
        /// レイアウト情報を取得する
        /// </summary>
        /// <param name="layoutType">レイアウトタイプ</param>
        /// <param name="paperType">用紙タイプ</param>
        /// <param name="borderless">余白</param>
        /// <returns>レイアウト情報</returns>
        public LayoutInfo Get(LayoutType layoutType, PaperType paperType, Borderless borderless)
        {

            string key = LayoutInfo.MakeKey(layoutType, paperType, borderless);
            // The indexer throws KeyNotFoundException when no loaded layout has this layout, paper
            // and borderless combination; no fallback entry is tried.
            LayoutInfo layoutInfo = _layoutInfos[key];
            return layoutInfo;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private LayoutInfoGetterService()
        {
            _layoutInfos = new Dictionary<string, LayoutInfo>();
            // Files are read in list order, and the layouts from all files go into the one shared
            // dictionary.
            var jsonFileNames = new List<string>
            {
                "ElvaFen.Models.Resources.Layouts.layout_bookmark.json",
                "ElvaFen.Models.Resources.Layouts.layout_combination.json",
                "ElvaFen.Models.Resources.Layouts.layout_nup.json",
                "ElvaFen.Models.Resources.Layouts.layout_seal.json",
                "ElvaFen.Models.Resources.Layouts.layout_shuffle.json",
                "ElvaFen.Models.Resources.Layouts.layout_single.json",         
            };
            foreach (string jsonFileName in jsonFileNames)
            {
                var file = JSonUtils.DeserializeFromResourceFile<LayoutInfoFile>(jsonFileName);
                foreach (var layoutInfo in file.Layouts)
                {
                    // Dictionary.Add throws ArgumentException on a duplicate key. So two layouts
                    // with the same layout type, paper type and borderless, whether in the same
                    // file or in different files, stop construction.
                    _layoutInfos.Add(layoutInfo.MakeKey(), layoutInfo);
                }
            }
        }

    }
}
