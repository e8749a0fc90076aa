/*
 * Builds, on first use, a cache from each layout category to its attributes and the string values
 * each attribute may take. The values come from the layout infos of LayoutInfoGetterService. The
 * constructor makes two passes: the first merges every layout info into per-category value lists
 * without duplicates, and the second rebuilds each list sorted by enum value. The Get methods only
 * read that cache. GetKeys and GetValues log a failure and return an empty array instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvaFen.Models.Log;

namespace ElvaFen.Models.PrintCapabilities
{
    /// <summary>
    /// レイアウトカテゴリー・属性ごとに設定可能な値一覧を提供するためのサービスクラス
    /// </summary>
    internal class AttributeCapabilityService
    {
        // クラスのオブジェクト
        private static AttributeCapabilityService _instance;

        public static AttributeCapabilityService Instance
        {
            get
            {
                // The lock is taken on every access, not only the first. The whole constructor,
                // including reading every layout info, runs inside it, so concurrent first callers
                // build the cache only once.
                lock (_instanceCreateLocker)
                {
                    if (_instance == null)
                    {
                        _instance = new AttributeCapabilityService();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// ロックオブジェクト
        /// </summary>
        private static object _instanceCreateLocker = new object();

        /// <summary>
        /// レイアウトカテゴリー・属性ごとに設定可能な値をキャッシュするDictionnary.Key = LayoutCategory, value = 印刷属性（属性ごとに設定可能な値）
        /// </summary>
        private Dictionary<LayoutCategory, Dictionary<AttributeKey, List<string>>> _cache;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        private AttributeCapabilityService()
        {
            // First pass: several layout infos can map to one category, and their values are
            // merged into that category's attribute lists.
            var categoryAttributes = new Dictionary<LayoutCategory, Dictionary<AttributeKey, List<string>>>();
            foreach (var info in Layout.Information.LayoutInfoGetterService.Instance.LayoutInfos)
            {
                // Uses the text of the layout type before the first underscore, so Nup_2 and any
                // other Nup_ type share one category.
                var category = info.LayoutType.ToLayoutCategory();
                Dictionary<AttributeKey, List<string>> attrDict = null;

                // 新しいカテゴリーかどうかチェック
                if (categoryAttributes.ContainsKey(category))
                {
                    attrDict = categoryAttributes[category];
                }
                else
                {
                    // 属性ごとに設定可能な値を保存
                    attrDict = new Dictionary<AttributeKey, List<string>>();
                    categoryAttributes.Add(category, attrDict);
                }

                // Each info adds its own layout type, paper type and borderless value. Duplicates
                // are skipped, so three infos with the same paper type list it once.
                AddCategoryAttribute(attrDict, AttributeKey.LayoutType, info.LayoutType.ToString());
                AddCategoryAttribute(attrDict, AttributeKey.PaperType, info.PaperType.ToString());
                AddCategoryAttribute(attrDict, AttributeKey.Borderless, info.Borderless.ToString());

                // 回転可能かどうか
                if (info.Rotation)
                {
                    AddCategoryAttribute(attrDict, AttributeKey.LayoutOrientation, LayoutOrientation.Portrait.ToString());
                    AddCategoryAttribute(attrDict, AttributeKey.LayoutOrientation, LayoutOrientation.Landscape.ToString());
                }

                AddCategoryAttribute(attrDict, AttributeKey.FittingMethod, FittingMethod.Inside.ToString());

                // FittingMethod.Crop はシャッフルプリント以外で設定可能
                if (info.LayoutType.ToLayoutCategory() != LayoutCategory.Shuffle)
                {
                    AddCategoryAttribute(attrDict, AttributeKey.FittingMethod, FittingMethod.Crop.ToString());
                }

                // FillDots and BorderColor offer both of their values in every category.
                AddCategoryAttribute(attrDict, AttributeKey.FillDots, FillDots.True.ToString());
                AddCategoryAttribute(attrDict, AttributeKey.FillDots, FillDots.False.ToString());
                AddCategoryAttribute(attrDict, AttributeKey.BorderColor, BorderColor.White.ToString());
                AddCategoryAttribute(attrDict, AttributeKey.BorderColor, BorderColor.Black.ToString());
            }

            // 以降、属性ごとの値をEnumの順序でソートする。
            var newCategoryAttributes = new Dictionary<LayoutCategory, Dictionary<AttributeKey, List<string>>>();
            // Second pass: values are re-ordered by the underlying numeric value of their enum,
            // whatever order the layout infos added them in.
            foreach (var c in categoryAttributes)
            {
                var newAttrDict = new Dictionary<AttributeKey, List<string>>();
                foreach (var a in c.Value)
                {
                    var sortedValues = new List<string>();

                    // If Enum.Parse rejects a stored string, the error is logged and the key is
                    // still added, with the empty list. A key not named in the switch also keeps
                    // an empty list.
                    try
                    {
                        switch (a.Key)
                        {
                            case AttributeKey.LayoutCategory:
                                sortedValues = SortEnumOrder<LayoutCategory>(a.Value).ToList();
                                break;

                            case AttributeKey.LayoutType:
                                sortedValues = SortEnumOrder<LayoutType>(a.Value).ToList();
                                break;

                            case AttributeKey.PaperType:
                                sortedValues = SortEnumOrder<PaperType>(a.Value).ToList();
                                break;

                            case AttributeKey.Borderless:
                                sortedValues = SortEnumOrder<Borderless>(a.Value).ToList();
                                break;

                            case AttributeKey.FittingMethod:
                                sortedValues = SortEnumOrder<FittingMethod>(a.Value).ToList();
                                break;

                            case AttributeKey.LayoutOrientation:
                                sortedValues = SortEnumOrder<LayoutOrientation>(a.Value).ToList();
                                break;

							case AttributeKey.FillDots:
								sortedValues = SortEnumOrder<FillDots>(a.Value).ToList();
								break;

							case AttributeKey.BorderColor:
								sortedValues = SortEnumOrder<BorderColor>(a.Value).ToList();
								break;
                        }
                    }
                    catch (Exception e)
                    {
                        DebugLog.Error(this, e);
                    }

                    newAttrDict.Add(a.Key, sortedValues);
                }
                newCategoryAttributes.Add(c.Key, newAttrDict);
            }
            // The cache field is assigned only after both passes finish, so it never holds a
            // half-built dictionary.
            _cache = newCategoryAttributes;
        }

        /// <summary>
        /// 属性の値が設定可能な値を追加.
        /// </summary>
        /// <param name="categoryAttributes">登録対象の属性情報</param>
        /// <param name="key">属性キー</param>
        /// <param name="value">設定可能な値</param>
        private static void AddCategoryAttribute(Dictionary<AttributeKey, List<string>> categoryAttributes, AttributeKey key, string value)
        {
            // Creates a key's list the first time that key is seen. New values are appended only
            // if an identical string is not already present.
            List<string> capabilityValues = null;

            // 指定キーが新規かどうかチェック
            if (categoryAttributes.ContainsKey(key))
            {
                capabilityValues = categoryAttributes[key];
            }
            else
            {
                capabilityValues = new List<string>();
                categoryAttributes.Add(key, capabilityValues);
            }

            if (!capabilityValues.Contains(value))
            {
                capabilityValues.Add(value);
            }
        }

        /// <summary>
        /// Enumの順序でstring配列をソート
        /// </summary>
        private static IEnumerable<string> SortEnumOrder<T>(IEnumerable<string> values)
        {
            // Parses each name into T (Enum.Parse throws on an unknown name) and sorts with the
            // enum's default comparer, which orders by underlying value. The names are converted
            // back lazily, so callers materialise the result.
            var list = values.Select(x => (T)Enum.Parse(typeof(T), x)).ToList();
            list.Sort();
            return list.Select(x => x.ToString());
        }

        /// <summary>
        /// レイアウトカテゴリー一覧を取得.
        /// </summary>
        /// <returns>レイアウトカテゴリー一覧.</returns>
        public IEnumerable<LayoutCategory> GetLayoutCategories()
        {
            // Returns a fresh sorted list on each call, so a caller changing it does not touch the
            // cache.
            var categories = _cache.Keys.ToList();
            categories.Sort();

            return categories;
        }

        /// <summary>
        /// 指定したレイアウトカテゴリーの設定可能な属性一覧を取得.
        /// </summary>
        /// <param name="category"></param>
        /// <returns>属性一覧.</returns>
        public IEnumerable<AttributeKey> GetKeys(LayoutCategory category)
        {
            AttributeKey[] keys = null;
            try
            {
                // An uncached category throws KeyNotFoundException. It is logged here, and the
                // finally block replaces the null with an empty array.
                keys = _cache[category].Keys.ToArray();
            }
            catch (Exception e)
            {
                DebugLog.Error(this, e);
            }
            finally
            {
                keys = keys ?? new AttributeKey[0];
            }

            return keys;
        }

        /// <summary>
        /// 指定したレイアウトカテゴリーと属性で設定可能な値一覧を取得.
        /// </summary>
        /// <param name="category">指定のカテゴリー.</param>
        /// <param name="key">指定の属性.</param>
        /// <returns>属性で設定可能な値一覧.</returns>
        public IEnumerable<string> GetValues(LayoutCategory category, AttributeKey key)
        {
            string[] values = null;
            try
            {
                // 若干アドホックですが、LayoutCategoryは特別扱い
                if (key == AttributeKey.LayoutCategory)
                {
                    // For the LayoutCategory key, returns the names of the attribute keys this
                    // category has, sorted by AttributeKey value, rather than a cached value list.
                    values = SortEnumOrder<AttributeKey>(_cache[category].Keys.Select(x => x.ToString())).ToArray();
                }
                else
                {
                    // An unknown key or category throws and ends up as an empty array. A copy is
                    // returned, so the cached list cannot be changed through it.
                    values = _cache[category][key].Select(x => x.ToString()).ToArray();
                }
            }
            catch (Exception e)
            {
                DebugLog.Error(this, e);
            }
            finally
            {
                // Whichever path was taken, callers never receive null.
                values = values ?? new string[0];
            }

            return values;
        }
    }
}
