/*
 * Collects the string keys for the settings file elements as public constants, grouped by area:
 * project, drawing pane page size, range, margin and axes, line files, background image, grid,
 * tool and point creation. Because they are const, each value is copied into every assembly that
 * uses it at build time. Editing a value therefore means rebuilding those callers, and strings
 * stored earlier under the old value will differ from the new one. ToolCircle, ToolRectangle and
 * ToolOval hold shape names rather than element names. Their casing differs from the CIRCLE,
 * RECTANGLE and OVAL members of ToolShapeType, so an enum member's ToString result never equals
 * them.
 */
using System.Windows;
namespace fenvovo
{
    /// <summary>
    /// 設定ファイルの要素名
    /// </summary>
    public static class ElemNames
    {
        /// <summary>
        /// Unlike most keys below, the value is all lowercase rather than spelled like the
        /// constant, so the constant's own name cannot stand in for its value.
        /// </summary>
        public const string Name = "name";
        /// <summary>
        /// Like Name, a lowercase value with no summary of its own; the jcs and jrml line file keys
        /// further down also start lowercase, while the remaining keys are PascalCase.
        /// </summary>
        public const string File = "file";
        /// <summary>プロジェクト設定ファイル</summary>
        public const string Project = "Project";
        /// <summary>作図ペインの用紙サイズ</summary>
        public const string PageSize = "PageSize";
        /// <summary>作図図面範囲(最小X)</summary>
        public const string MinPosX = "MinPosX";
        /// <summary>作図図面範囲(最大X)</summary>
        public const string MaxPosX = "MaxPosX";
        /// <summary>作図図面範囲(最小Y)</summary>
        public const string MinPosY = "MinPosY";
        /// <summary>作図図面範囲(最大Y)</summary>
        public const string MaxPosY = "MaxPosY";
        /// <summary>作図ペインの図面外余白</summary>
        public const string Margin = "Margin";
        /// <summary>作図ペインの左右反転</summary>
        public const string ReverseHorizontal = "ReverseHorizontal";
        /// <summary>作図ペインの上下反転</summary>
        public const string ReverseVertical = "ReverseVertical";
        /// <summary>作図ペインのＸ軸</summary>
        public const string AxisHorizontalX = "AxisHorizontalX";
        /// <summary>メイン線 jcsファイル</summary>
        public const string JcsMain = "jcsMain";
        /// <summary>メイン線 jrmlファイル</summary>
        public const string JrmlMain = "jrmlMain";
        /// <summary>サポート線 jcsファイル</summary>
        public const string JcsSub = "jcsSub";
        /// <summary>インポート線 jcsファイル</summary>
        public const string JcsImport = "jcsImport";
        /// <summary>背景画像ファイル</summary>
        public const string BackGround = "BackGround";
        /// <summary>背景画像の透過率</summary>
        public const string ImageOpacity = "ImageOpacity";
        /// <summary>背景画像のオフセット(X)</summary>
        public const string ImageOffsetX = "ImageOffsetX";
        /// <summary>背景画像のオフセット(Y)</summary>
        public const string ImageOffsetY = "ImageOffsetY";
        /// <summary>背景画像の中心(X)</summary>
        public const string RotateCenterX = "RotateCenterX";
        /// <summary>背景画像の中心(Y)</summary>
        public const string RotateCenterY = "RotateCenterY";
        /// <summary>背景画像の回転角度</summary>
        public const string RotateAngle = "RotateAngle";
        /// <summary>背景画像のスケール</summary>
        public const string ImageScale = "ImageScale";
        /// <summary>グリッド間隔</summary>
        public const string GridInterval = "GridInterval";
        /// <summary>グリッドスナップ機能</summary>
        public const string IsSnapGrid = "IsSnapGrid";
        /// <summary>ツール形状</summary>
        public const string ToolShape_Type = "ToolShape_Type";
        /// <summary>ツール幅</summary>
        public const string ToolWidth = "ToolWidth";
        /// <summary>ツール高さ</summary>
        public const string ToolHeight = "ToolHeight";
        /// <summary>ツール装着角度</summary>
        public const string ToolMountingAangle = "ToolMountingAangle";
        /// <summary>ツール基準点階層</summary>
        public const string ToolViewLevel = "ToolViewLevel";
        /// <summary>円</summary>
        public const string ToolCircle = "Circle";
        /// <summary>矩形</summary>
        public const string ToolRectangle = "RectAngle";
        /// <summary>楕円</summary>
        public const string ToolOval = "Oval";
        /// <summary>Ｒ軸の干渉チェック</summary>
        public const string EnableRAxis = "EnableRAxis";
        /// <summary>ツールサイズ</summary>
        public const string ToolSize = "ToolSize";
        /// <summary>ツールオフセット点の表示</summary>
        public const string ToolIsShow = "ToolIsShow";
        /// <summary>警報レベル</summary>
        public const string ToolWarLvl = "ToolWarLvl";
        /// <summary>ツールオフセット状態</summary>
        public const string ToolOffsetType = "ToolOffsetType";
        /// <summary>作成する点の属性</summary>
        public const string MakePointType = "MakePointType";
    }
}
