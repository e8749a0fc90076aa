/*
 * Defines the print attribute keys and one value enum per key. The eight members of AttributeKey
 * match, by name and in the same order, the eight enums that follow. Every value enum starts with
 * None. PaperType names are also the strings parsed from the paper_type entries in the paper JSON.
 */
using System;

namespace ElvaFen.Models.PrintCapabilities
{
    /// <summary>
    /// 属性値キー
    /// </summary>
    public enum AttributeKey
    {
        LayoutCategory,
        LayoutType,
        LayoutOrientation,
        PaperType,
        Borderless,
        FittingMethod,
        BorderColor,
        FillDots,
    }

    /// <summary>
    /// レイアウト種別
    /// </summary>
    public enum LayoutCategory
    {
        None,
        Single,
        Nup,
        Bookmark,
        Shuffle,
        Combination,
        Seal,
    }

    /// <summary>
    /// レイアウト種類
    /// </summary>
    public enum LayoutType
    {
        None,
        Single,
        Nup_2,
        Nup_4,
        Nup_8,
        Bookmark,
        Shuffle_8,
        Shuffle_20,
        Combination_4x3,
        Combination_4x4,
        Seal_Square,
        Seal_Mini,
    }

    /// <summary>
    /// レイアウト方向
    /// </summary>
    public enum LayoutOrientation
    {
        None,
        Portrait,
        Landscape,
    }

    /// <summary>
    /// 用紙種別
    /// </summary>
    public enum PaperType
    {
        None,
        P,
        L,
        C,
    }

    /// <summary>
    /// イメージ縁無し
    /// </summary>
    public enum Borderless
    {
        /// <summary>
        /// Borderless places False before True, while FillDots places True before False, so their
        /// numeric values differ and cannot be cast between the two.
        /// </summary>
        None,
        False,
        True,
    }

    /// <summary>
    /// トリミング方式
    /// </summary>
    public enum FittingMethod
    {
        None,
        Crop,
        Inside,
    }

    /// <summary>
    /// 縁枠色
    /// </summary>
    public enum BorderColor
    {
        None,
        White,
        Black,
    }

    /// <summary>
    /// 背景網目模様
    /// </summary>
    public enum FillDots
    {
        None,
        True,
        False,
    }
}
