/*
 * Holds process-wide tool drawing settings as static properties, with defaults set by the static
 * constructor. ViewQuality is recomputed on each read from DrawWidth, DrawHeight and
 * ProjectMng.ToolViewLevel, not from the ViewLevel property, and is capped at 0.7.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Diagnostics;

/// <summary>
/// ツール形状情報
/// </summary>
namespace fenvovo
{
    /// <summary>
    /// Every member is static, so all callers share one set of values.
    /// </summary>
    class ToolShapeInfo
    {
        // view優先度
        private enum ViewQualityPri : int
        {
            IMAGE_HI = 0,   //画像(高)
            IMAGE,          //画像
            NORMAL,         //標準
            SPEED,          //高速
            SPEED_HI,       //高速(高)
            /// <summary>
            /// NUM counts the five priorities above it. calc_ToolViewQuality has no case for it, so
            /// it falls to the default branch.
            /// </summary>
            NUM,
        };

        // 形状種別
        public static ToolShapeType Shape_Type { get; set; }
        // 描画identify辺の長さ
        public static double Width { get; set; }
        public static double Height { get; set; }
        // 取付角度
        public static double MountingAangle { get; set; }
        // view精度
        public static int ViewLevel { get; set; }
        public static double ViewQuality { get { return calc_ToolViewQuality(); } }
        // 描画identify辺の半分の長さ(描画の幅計算用)
        public static double DrawWidth { get; set; }
        public static double DrawHeight { get; set; }
        // 描画の幅計算用
        public static double DrawWidth_d2 { get; set; }
        /// <summary>
        /// DrawWidth_d2 and DrawHeight_d2 are computed once in the static constructor. Assigning
        /// DrawWidth or DrawHeight later does not update them.
        /// </summary>
        public static double DrawHeight_d2 { get; set; }

        // Pen
        public static System.Windows.Media.PenLineCap LineCap { get; set; }     // PenLineCap

        // 表示フラグ
        public static Boolean IsShow { get; set; }

        // Viewportサイズ
        public static Rect Viewport { get; set; }       // ツール図形　＋　ツール
        public static Rect ViewportTool { get; set; }   // ツール図形
        public static Rect ViewportShape { get; set; }  // ツール
        public static int Divide_max { get; set; }  // Shape制限値(Work)
        public static int ExecImgLines { get; set; }	// Shape ImageVisual使用行
        public static string timestamp_S
        {
            get
            {
                return System.DateTime.Now.ToString("HH:mm:ss.fff");
            }
        }
        public static string timestamp_L
        {
            get
            {
                // Builds a new local-time string on each read. In .NET format strings, "/" stands
                // for the culture's date separator.
                return System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff");
            }
        }

        public static Stopwatch Stopwatch { get; set; }		// ストップウォッチ
        public static Boolean IsCancel { get; set; }		// cancel指示フラグ


        static ToolShapeInfo()
        {
            Shape_Type = ToolShapeType.CIRCLE;
            Width = 10.0;   // default
            Height = 20.0;  // default
            MountingAangle = 0.0;
            ViewLevel = 2;  // default
            DrawWidth = 10.0;   // default
            DrawHeight = 20.0;  // default
            DrawWidth_d2 = DrawWidth / 2;
            DrawHeight_d2 = DrawHeight / 2;

            LineCap = System.Windows.Media.PenLineCap.Flat;

            IsShow = false;

            Divide_max = 500;		// デフォルトは500とする。変化する可能性あり
            ExecImgLines = 0;
            // The Stopwatch is created but not started.
            Stopwatch = new Stopwatch();
            IsCancel = false;
        }

        /// <summary>
        /// ツール画像精度を取得します。
        /// </summary>
        /// <returns>ツール画像精度</returns>
        private static double calc_ToolViewQuality()
        {
            double res;
            // 小さい辺を求める
            double max = Math.Min(DrawWidth, DrawHeight);
            // 優先度別に精度を求める
            switch ((ViewQualityPri)ProjectMng.ToolViewLevel)
            {
                case ViewQualityPri.IMAGE_HI:
                    res = 0.3333333333333333;
                    break;
                case ViewQualityPri.IMAGE:
                    // With a smaller side of 10 this gives 1.6 before the cap.
                    res = 16.0 / max;
                    break;
                case ViewQualityPri.NORMAL:
                    res = 8.0 / max;
                    break;
                case ViewQualityPri.SPEED:
                    res = 4.0 / max;
                    break;
                case ViewQualityPri.SPEED_HI:
                default:
                    // Also catches levels outside 0 to 4. With a smaller side of 10 this gives
                    // 0.15.
                    res = 1.5 / max;
                    break;
            }

            // 精度が大きいと問題を発生させる！！
            res = Math.Min(res, 0.7);

            return res;
        }
    }
}
