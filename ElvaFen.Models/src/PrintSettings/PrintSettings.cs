/*
 * Holds the current print settings of one layout category as pairs of attribute key and string
 * value. The constructor fixes the category and creates one entry for each attribute key that
 * AttributeCapabilityService reports for it. Each entry takes its value from a merged default
 * table, or else the first allowed value. After that, setters can only replace existing entries,
 * getters parse the stored strings back into enums, and the lists of allowed values come straight
 * from the capability service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvaFen.Models.Log;
using ElvaFen.Models.PrintCapabilities;

namespace ElvaFen.Models.PrintSettings
{
    /// <summary>
    /// レイアウトカテゴリー・属性ごとの印刷設定
    /// </summary>
    public partial class PrintSettings
    {
        /// <summary>
        /// The key set is fixed by InitializeSetting, and SetStringValue never adds a key.
        /// </summary>
        private readonly Dictionary<AttributeKey, string> _attributes = new Dictionary<AttributeKey, string>();
        private LayoutCategory _category;
        public LayoutCategory Category {
            get { return _category; }
        }

        public IReadOnlyDictionary<AttributeKey, string> Attributes {
            // Each get wraps the live dictionary in a new read-only view, so later changes through
            // the setters show up in a view already handed out.
            get { return new System.Collections.ObjectModel.ReadOnlyDictionary<AttributeKey, string>(_attributes); }
        }

        /// <summary>
        /// レイアウトカテゴリー一覧を取得.
        /// </summary>
        /// <returns>レイアウトカテゴリー一覧.</returns>
        public static IEnumerable<LayoutCategory> GetCategoryList()
        {
            return AttributeCapabilityService.Instance.GetLayoutCategories();
        }

        /// <summary>
        /// Base defaults for every category. Each category's diff table below overrides entries of
        /// this one.
        /// </summary>
        private readonly IReadOnlyDictionary<AttributeKey, string> SingleDefaultSetting = new Dictionary<AttributeKey, string>
        {
            { AttributeKey.LayoutType, LayoutType.Single.ToString() },
            { AttributeKey.PaperType, PaperType.P.ToString() },
            { AttributeKey.Borderless, Borderless.False.ToString() },
            { AttributeKey.FittingMethod, FittingMethod.Crop.ToString() },
            { AttributeKey.LayoutOrientation, LayoutOrientation.Portrait.ToString()},
            { AttributeKey.FillDots, FillDots.True.ToString()},
            { AttributeKey.BorderColor, BorderColor.White.ToString()}
        };

        private readonly IReadOnlyDictionary<AttributeKey, string> NupDefaultSettingDiff = new Dictionary<AttributeKey, string>
        {
            { AttributeKey.LayoutType, LayoutType.Nup_2.ToString() }
        };

        private readonly IReadOnlyDictionary<AttributeKey, string> BookMarkDefaultSettingDiff = new Dictionary<AttributeKey, string>
        {
            { AttributeKey.LayoutType, LayoutType.Bookmark.ToString() }
        };

        private readonly IReadOnlyDictionary<AttributeKey, string> CombinationDefaultSettingDiff = new Dictionary<AttributeKey, string>
        {
            { AttributeKey.LayoutType, LayoutType.Combination_4x3.ToString() }
        };

        /// <summary>
        /// Seal overrides two base values: its layout type and paper type C.
        /// </summary>
        private readonly IReadOnlyDictionary<AttributeKey, string> SealDefaultSettingDiff = new Dictionary<AttributeKey, string>
        {
            { AttributeKey.LayoutType, LayoutType.Seal_Square.ToString() },
            { AttributeKey.PaperType, PaperType.C.ToString() }
        };

        /// <summary>
        /// Repeats the base Crop value, although the capability list never offers Crop for Shuffle.
        /// The Shuffle layouter ignores it, and the preview stores this default under the one
        /// FittingMethod preference of all categories, so Inside here would turn their Crop off.
        /// </summary>
        private readonly IReadOnlyDictionary<AttributeKey, string> ShuffleDefaultSettingDiff = new Dictionary<AttributeKey, string>
        {
            { AttributeKey.LayoutType, LayoutType.Shuffle_8.ToString() },
            { AttributeKey.FittingMethod, FittingMethod.Crop.ToString() }
        };

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public PrintSettings(LayoutCategory category)
        {
            // The category must be set before InitializeSetting, which reads it. The default
            // tables are field initializers and are already built here.
            _category = category;
            InitializeSetting();
        }

        /// <summary>
        /// 印刷設定値TのSetメソッド.
        /// </summary>
        public void SetValue<T>(AttributeKey key, T value)
        {
            try
            {
                // A null value throws on ToString. The error is logged and the setting stays
                // unchanged.
                SetStringValue(key, value.ToString());
            }
            catch (Exception e)
            {
                DebugLog.Error(this, e);
            }
        }

        /// <summary>
        /// 印刷設定値のstringのSetメソッド
        /// </summary>
        public void SetStringValue(AttributeKey key, string value)
        {
            try
            {
                // A key the category lacks is ignored silently. The value is not checked against
                // the allowed list.
                if (_attributes.ContainsKey(key))
                {
                   _attributes[key] = value;
                }
            }
            catch (Exception e)
            {
                DebugLog.Error(this, e);
            }
        }

        /// <summary>
        /// Tで指定された値のGetメソッド
        /// </summary>
        public T GetValue<T>(AttributeKey key)
        {
            try
            {
                // A missing key yields an empty string, Enum.Parse then throws, and default(T) is
                // returned: the enum member with value 0.
                return (T) Enum.Parse(typeof(T), GetValue(key));
            }
            catch (Exception e)
            {
                DebugLog.Error(this, e);
                return default(T);
            }
        }

        /// <summary>
        /// stringで指定された値のGetメソッド
        /// </summary>
        public string GetValue(AttributeKey key)
        {
            try
            {
                // A missing key throws KeyNotFoundException, which is logged, and the method
                // returns an empty string.
                return _attributes[key];
            }
            catch (Exception e)
            {
                DebugLog.Error(this, e);
                return "";
            }
        }

        /// <summary>
        /// Tで指定された印刷設定の値一覧を取得.
        /// </summary>
        public IEnumerable<T> GetValueList<T>(AttributeKey key)
        {
            // Unlike the other getters, a parse failure here is not caught and reaches the caller.
            return GetStringValueList(key).Select(i => (T)Enum.Parse(typeof(T), i)).ToList();
        }

        /// <summary>
        /// stringで指定された印刷設定の値一覧を取得.
        /// </summary>
        public IEnumerable<string> GetStringValueList(AttributeKey key)
        {
            return AttributeCapabilityService.Instance.GetValues(_category, key);
        }

        private void InitializeSetting()
        {
            var keys = AttributeCapabilityService.Instance.GetKeys(_category);
            var diff = GetDefaultSettingDict(_category);

            _attributes.Clear();

            foreach (var key in keys)
            {
                string value;
                // TryGetValue leaves value null when the merged defaults have no entry for this
                // key. A default whose key the category lacks is simply never looked up.
                diff.TryGetValue(key, out value);

                if (value == null)
                {
                    // Falls back to the lowest allowed value in enum order. First throws if the
                    // category's list for this key is empty.
                    value = AttributeCapabilityService.Instance.GetValues(_category, key).First();
                }

                _attributes.Add(key, value);
            }
        }

        private Dictionary<AttributeKey, string> GetDefaultSettingDict(LayoutCategory category)
        {
            IReadOnlyDictionary<AttributeKey, string> specialDiff;

            // Single and any unlisted category use the base table alone.
            switch (category)
            {
                case LayoutCategory.Single:
                    specialDiff = new Dictionary<AttributeKey, string>();
                    break;
                case LayoutCategory.Nup:
                    specialDiff = NupDefaultSettingDiff;
                    break;
                case LayoutCategory.Bookmark:
                    specialDiff = BookMarkDefaultSettingDiff;
                    break;
                case LayoutCategory.Shuffle:
                    specialDiff = ShuffleDefaultSettingDiff;
                    break;
                case LayoutCategory.Combination:
                    specialDiff = CombinationDefaultSettingDiff;
                    break;
                case LayoutCategory.Seal:
                    specialDiff = SealDefaultSettingDiff;
                    break;
                default:
                    specialDiff = new Dictionary<AttributeKey, string>();
                    break;
            }

            // Base entries come first and diff entries after them, so Last picks the diff's value
            // for a shared key. For Seal the result is Seal_Square and C, with the other five
            // values taken from the base table.
            return SingleDefaultSetting.Concat(specialDiff)
                .GroupBy(p => p.Key).ToDictionary(g => g.Key, g => g.Last().Value);
        }
    }
}
