/*
 * Describes one print layout read from JSON through DataContract serialization: the layout, paper
 * and borderless keys, the image frames, and the extra fill drawings made before and after the
 * images. Enum values are stored in JSON as member names through private string properties, whose
 * setters parse them into the public enum properties, so the JSON text must match a member name.
 * Each ImageRect keeps a base rectangle plus three RectInflate margins, and it derives its draw,
 * clip and dot-mask rectangles from them on every read. MakeKey combines layout type, paper type
 * and borderless into the string used to look a layout up.
 */
using System;
using System.Runtime.Serialization;
using ElvaFen.Models.PrintCapabilities;

namespace ElvaFen.Models.Layout.Information
{
    /// <summary>
    /// レイアウト情報
    /// </summary>
    [DataContract]
    public class LayoutInfo
    {
        /// <summary>
        /// レイアウトタイプ
        /// </summary>
        [DataMember(Name = "layout_type")]
        private string LayoutTypeKeyword
        {
            // The serializer reads the enum name through the getter and writes through the setter.
            // There, Enum.Parse (case-sensitive as called) throws ArgumentException for text that
            // is not a LayoutType member name, which fails the whole deserialization.
            get { return LayoutType.ToString(); }
            set { LayoutType = (LayoutType)Enum.Parse(typeof(LayoutType), value); }
        }

        /// <summary>
        /// レイアウトタイプ
        /// </summary>
        public LayoutType LayoutType { get; private set; }

        /// <summary>
        /// 用紙の種類
        /// </summary>
        [DataMember(Name = "paper_type")]
        private string PaperTypeKeyword
        {
            // Uses the same name round-trip as LayoutTypeKeyword, so "paper_type" must hold a
            // PaperType member name or Enum.Parse throws during deserialization.
            get { return PaperType.ToString(); }
            set { PaperType = (PaperType)Enum.Parse(typeof(PaperType), value); }
        }

        /// <summary>
        /// 用紙の種類
        /// </summary>
        public PaperType PaperType { get; private set; }

        /// <summary>
        /// 画像配置の種別
        /// </summary>
        [DataMember(Name = "image_deploy_type")]
        private string ImageDeployTypeKeyword
        {
            // Uses the same name round-trip again: "image_deploy_type" must name an
            // ImageDeployType member, and FixedLayouter later branches on the parsed value (Once
            // or Repeat).
            get { return ImageDeployType.ToString(); }
            set { this.ImageDeployType = (ImageDeployType)Enum.Parse(typeof(ImageDeployType), value); }
        }

        /// <summary>
        /// 画像配置の種別
        /// </summary>
        public ImageDeployType ImageDeployType { get; private set; }

        /// <summary>
        /// 余白なし
        /// </summary>
        [DataMember(Name = "borderless")]
        private bool _borderless;

        /// <summary>
        /// 余白なし
        /// </summary>
        /// <value>余白なしのオン／オフ</value>
        public Borderless Borderless
        {
            get
            {
                // The JSON holds a plain bool, and this maps false to Borderless.False and true to
                // Borderless.True. The enum form is what MakeKey formats, so lookups that pass a
                // Borderless match entries loaded from the bool.
                if (_borderless == false)
                {
                    return PrintCapabilities.Borderless.False;
                }
                else
                {
                    return PrintCapabilities.Borderless.True;
                }
            }
        }

        /// <summary>
        /// 回転可能／不可
        /// </summary>
        [DataMember(Name = "rotation")]
        public bool Rotation { get; private set; }

        /// <summary>
        /// 自動回転可能／不可
        /// </summary>
        /// <value><c>true</c> if image auto rotation; otherwise, <c>false</c>.</value>
        [DataMember(Name = "image_auto_rotation")]
        public bool ImageAutoRotation{ get; private set; }

        /// <summary>
        /// 画像の矩形情報配列
        /// </summary>
        [DataMember(Name = "image_rects")]
        public ImageRect[] ImageRects { get; private set; }

        /// <summary>
        /// 画像描画前に行う描画処理
        /// </summary>
        [DataMember(Name = "pre_draw_info")]
        public OptionalDrawInfo[] PreDrawInfo { get; private set; }

        /// <summary>
        /// 画像描画後に行う描画処理
        /// </summary>
        [DataMember(Name = "post_draw_info")]
        public OptionalDrawInfo[] PostDrawInfo { get; private set; }

        /// <summary>
        /// 辞書キーを作成する
        /// </summary>
        /// <returns>辞書キー</returns>
        internal string MakeKey()
        {

            // Builds the key from this instance's own deserialized values, so it equals the key a
            // later static MakeKey call produces for the same three values.
            return MakeKey(LayoutType, PaperType, Borderless);
        }

        /// <summary>
        /// 辞書キーを作成する
        /// </summary>
        /// <param name="layoutType">レイアウトタイプ</param>
        /// <param name="paperType">用紙タイプ</param>
        /// <param name="borderless">余白の指定</param>
        /// <returns>辞書キー</returns>
        internal static string MakeKey(LayoutType layoutType, PaperType paperType, Borderless borderless)
        {

            // Enum values format as their member names, joined by newline characters. For example,
            // Shuffle_8, C and Borderless.True give "Shuffle_8\nC\nTrue". Equal triples always
            // give equal keys.
            return $"{layoutType}\n{paperType}\n{borderless}";
        }

        /// <summary>
        /// 文字列に変換する
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // Reports only the lengths of the three arrays, not their elements.
            return $"{nameof(LayoutType)}={LayoutType}, {nameof(PaperType)}={PaperType}, {nameof(Borderless)}={Borderless}, {nameof(ImageRects)}=(Length={ImageRects.Length}), {nameof(PreDrawInfo)}=(Length={PreDrawInfo.Length}), {nameof(PostDrawInfo)}=(Length={PostDrawInfo.Length})";
        }
    }

    /// <summary>
    /// 矩形の拡張サイズクラス
    /// </summary>
    [DataContract]
    public class RectInflate
    {
        /// <summary>
        /// 左方向への拡張量
        /// </summary>
        /// <value>左方向への拡張量[px]</value>
        [DataMember(Name = "left")]
        public int Left { get; private set; }

        /// <summary>
        /// 上方向への拡張量
        /// </summary>
        /// <value>上方向への拡張量[px]</value>
        [DataMember(Name = "top")]
        public int Top { get; private set; }

        /// <summary>
        /// 右方向への拡張量
        /// </summary>
        /// <value>右方向への拡張量[px]</value>
        [DataMember(Name = "right")]
        public int Right { get; private set; }

        /// <summary>
        /// 下方向への拡張量
        /// </summary>
        /// <value>下方向への拡張量[px]</value>
        [DataMember(Name = "bottom")]
        public int Bottom { get; private set; }

        /// <summary>
        /// 指定の矩形情報を拡張した結果
        /// </summary>
        /// <param name="rect">矩形情報</param>
        /// <returns>矩形の拡張情報</returns>
        public System.Drawing.Rectangle Inflate(System.Drawing.Rectangle rect)
        {
            // Moves the left and top edges outward by Left and Top, and grows the size by both
            // margins on each axis, so the right edge moves out by Right and the bottom edge by
            // Bottom. For example, (10, 20, 100, 50) with margins 2, 3, 4, 5 gives (8, 17, 106,
            // 58). Negative margins shrink the rectangle instead.
            return new System.Drawing.Rectangle(rect.X - Left,
                                                rect.Y - Top,
                                                rect.Width + Left + Right,
                                                rect.Height + Top + Bottom);
        }

        /// <summary>
        /// 文字列に変換する
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            return $"{nameof(Left)}={Left}, {nameof(Top)}={Top}, {nameof(Right)}={Right}, {nameof(Bottom)}={Bottom}";
        }
    }

    /// <summary>
    /// 画像の描画位置や範囲などの情報クラス
    /// </summary>
    [DataContract]
    public class ImageRect
    {
        /// <summary>
        /// 画像のインデックス
        /// </summary>
        /// <value>画像のインデックス</value>
        [DataMember(Name = "image_index")]
        public int ImageIndex { get; private set; }

        /// <summary>
        /// 描画枠矩形情報
        /// </summary>
        /// <value>描画枠矩形情報</value>
        [DataMember(Name = "base_rect")]
        public System.Drawing.Rectangle BaseRect { get; private set; }

        /// <summary>
        /// 描画範囲矩形情報(入稿側必要)
        /// </summary>
        /// <value>描画範囲矩形情報(入稿側必要)</value>
        [DataMember(Name = "draw_inflate")]
        private RectInflate DrawInflate { get; set; }

        /// <summary>
        /// 描画範囲矩形情報
        /// </summary>
        public System.Drawing.Rectangle DrawRect { get { return this.DrawInflate.Inflate(this.BaseRect); } }

        /// <summary>
        /// クリップ範囲矩形情報
        /// </summary>
        /// <value>クリップ範囲矩形情報</value>
        [DataMember(Name = "clip_inflate")]
        private RectInflate ClipInflate { get; set; }

        /// <summary>
        /// クリップ範囲矩形情報
        /// </summary>
        public System.Drawing.Rectangle ClipRect { get { return this.ClipInflate.Inflate(this.BaseRect); } }

        /// <summary>
        /// ドットマスク範囲矩形情報
        /// </summary>
        /// <value>ドットマスク範囲矩形情報</value>
        [DataMember(Name = "dot_mask_inflate")]
        private RectInflate DotMaskInflate { get; set; }

        /// <summary>
        /// ドットマスク範囲矩形情報
        /// </summary>
        public System.Drawing.Rectangle DotMaskRect { get { return this.DotMaskInflate.Inflate(this.BaseRect); } }

        /// <summary>
        /// 文字列に変換する
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            System.Func<System.Drawing.Rectangle, string> rect2str = r => $"({r.X}, {r.Y}, {r.Width}, {r.Height})";
            // ClipRect and DotMaskRect are recomputed from BaseRect and their inflates on each
            // call, and DrawRect is not part of the text.
            return $"{nameof(ImageIndex)}={ImageIndex}, {nameof(BaseRect)}={rect2str(BaseRect)}, {nameof(ClipRect)}={rect2str(ClipRect)}, {nameof(DotMaskRect)}={rect2str(DotMaskRect)}";
        }
    }

    /// <summary>
    /// 枠や背景色などを任意に描画する処理の情報クラス
    /// </summary>
    [DataContract]
    public class OptionalDrawInfo
    {
        /// <summary>
        /// 塗りつぶしカラー情報
        /// </summary>
        [DataMember(Name = "fill_color")]
        private string FillColor
        {
            // Uses the same string round-trip as the LayoutInfo keyword properties: "fill_color"
            // must name a FillColorType member, or Enum.Parse throws.
            get { return this.FillColorType.ToString(); }
            set { this.FillColorType = (FillColorType)Enum.Parse(typeof(FillColorType), value); }
        }

        /// <summary>
        /// 塗りつぶしカラー情報
        /// </summary>
        /// <value>塗りつぶしカラーの情報</value>
        public FillColorType FillColorType { get; private set; }

        /// <summary>
        /// 矩形情報
        /// </summary>
        /// <value>矩形情報</value>
        [DataMember(Name = "draw_rect")]
        public System.Drawing.Rectangle DrawRect { get; private set; }

        /// <summary>
        /// 文字列に変換する
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            System.Func<System.Drawing.Rectangle, string> rect2str = r => $"({r.X}, {r.Y}, {r.Width}, {r.Height})";
            return $"{nameof(FillColorType)}={FillColorType}, {nameof(DrawRect)}={rect2str(DrawRect)}";
        }
    }
}
