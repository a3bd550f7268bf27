/*
 * Keeps static display scaling state and converts between screen pixels and millimetres. The user
 * zoom is clamped to 0.1–400 or stepped along a fixed ladder of 21 values. UpdateScaleInfo then
 * chooses a ruler entry from an 11-entry table so that one pitch spans 3 to 8 whole pixels, and
 * turns that pitch into ActualScale, which every scaled pixel/mm conversion uses. Initialize must
 * run first because it fills both tables. Some conversions also shift by the page bounds and
 * mirror axes using flags read from ProjectMng.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace fenvovo
{
    class JgScale
    {
        private static int valueDPI = 96;
        private static bool isUnitInch = false;
        private static int currentScaleData = 0;
        /// <summary>
        /// User zoom factor; it only affects conversions after UpdateScaleInfo recomputes
        /// ActualScale from it.
        /// </summary>
        private static double settingScale = 1.0f;
        private static List<double> zoomScaleList = new List<double>();
        /// <summary>
        /// Filled by InitializeScaleData with 11 entries in ascending denominator order;
        /// UpdateScalePitchForMM takes the first entry that fits.
        /// </summary>
        private static _scaledata[] scaleDataList;

        public static _maxscalenum MaxScaleNum;

        // 3と8を基準とした時の、スケール比率ごとの、1ピッチあたりの画素数など
        public static decimal ActualScale = 1.0M;

        /// <summary>
        /// Whole pixels per ruler pitch, kept between 3 and 8 whenever a table entry allows it.
        /// </summary>
        public static int PitchPixel = 0;

        private static double actualGridIntervalMm = 0.0d;

        // 実際にグリッドに決めたいデータ間隔を解除する時はデータ単位はmmで指定する
        public static double ActualGridIntervalMm
        {
            get
            {
                return JgScale.actualGridIntervalMm;
            }
        }

        // グリッド間隔[mm]を設定する
        public static void SetActualGridIntervalMm(double mmInterval)
        {
            JgScale.actualGridIntervalMm = mmInterval;
        }

        public static void Initialize()
        {
            valueDPI = 96;
            JgScale.ActualScale = 1.0M;
            settingScale = 1.0d;

            isUnitInch = false;
            // PitchPixel is zero only until UpdateScaleInfo runs at the end of this method, which
            // sets it before any conversion divides by ActualScale.
            PitchPixel = 0;

            // 拡大縮小ボタンの表示倍率
            JgScale.InitializeZoomScaleTable();

            // Order matters: the tables and the DPI must be set before UpdateScaleInfo searches
            // the scale table and reads valueDPI.
            JgScale.InitializeScaleData();
            JgScale.UpdateDisplayDPI();
            JgScale.InitializeScaleNum();
            JgScale.UpdateScaleInfo();
        }

        /// <summary>
        /// ズーム時描画倍率を得る
        /// </summary>
        public static double GetSettingScale()
        {
            return JgScale.settingScale;
        }

        /// <summary>
        /// ズーム時描画倍率を設定する
        /// </summary>
        public static void SetSettingScale(double scale)
        {
            //上限400倍、下限0.1倍
            if (scale > 400.0d)
            {
                // Values outside the range are clamped: 500 becomes 400 and 0.05 becomes 0.1.
                // ActualScale is not recomputed here.
                JgScale.settingScale = 400.0d;
            }
            else if (scale < 0.1d)
            {
                JgScale.settingScale = 0.1d;
            }
            else
            {
                JgScale.settingScale = scale;
            }
        }

        /// <summary>
        /// スケール情報を得る
        /// </summary>
        public static _scaledata GetCurrentScaleData()
        {
            // Returns the entry last chosen by UpdateScalePitchForMM; Initialize must have built
            // the table first.
            return JgScale.scaleDataList[currentScaleData];
        }

        /// <summary>
        /// x_nZoom up,down
        /// return display scale
        /// </summary>
        public static double ZoomScale(int x_nZoom)
        {
            // First locates the ladder step around the current zoom, then moves x_nZoom steps and
            // clamps to the ends. An off-ladder zoom of 1.1 zooms in to 1.25 and out to 1.0, so it
            // snaps to the neighbouring step in the requested direction.
            int nScalePoint = 0;
            int i;
            int nMax = zoomScaleList.Count;

            // Zooming out uses the step at or above the current zoom as its base, so one step down
            // lands on the step below it.
            if (x_nZoom < 0)
            {
                if ((zoomScaleList[0] == settingScale))
                {
                    // Already at the smallest step, so the base is index 0.
                    nScalePoint = 0;
                }
                else
                {
                    // The half-open intervals are disjoint on the ascending ladder, so at most one
                    // index matches.
                    for (i = 0; i < nMax - 1; i++)
                    {
                        if ((settingScale > zoomScaleList[i])
                                && (settingScale <= zoomScaleList[i + 1]))
                        {
                            nScalePoint = (i + 1);
                        }
                    }
                }
            }
            else
            {
                // Zooming in, and an x_nZoom of 0, use the step at or below the current zoom. For
                // example, 1.0 lies in [1.0, 1.25), so the base is index 4 and +1 gives 1.25.
                if ((zoomScaleList[nMax - 1] == settingScale))
                {
                    nScalePoint = (nMax - 1);
                }
                else
                {
                    for (i = 0; i < (nMax - 1); i++)
                    {
                        if ((settingScale >= zoomScaleList[i])
                                && (settingScale < zoomScaleList[i + 1]))
                        {
                            nScalePoint = (i);
                        }
                    }
                }
            }

            // Large steps clamp to the ends: from 1.0, +30 gives index 20, which is 400.
            nScalePoint = nScalePoint + x_nZoom;

            if (nScalePoint < 0)
            {
                nScalePoint = 0;
            }

            if (nScalePoint > (nMax - 1))
            {
                nScalePoint = (nMax - 1);
            }

            // The zoom is updated here, but ActualScale only follows after UpdateScaleInfo runs.
            settingScale = zoomScaleList[nScalePoint];
            return settingScale;
        }

        /// <summary>
        /// 表示スケール誤差によるグリッド非表示を防ぐため、表示スケール情報を更新する。
        /// ズーム／View移動処理前に行う
        /// </summary>
        public static void UpdateScaleInfo()
        {
            // The pitch must be chosen first because UpdateActualScale reads PitchPixel and
            // currentScaleData.
            JgScale.UpdateScalePitch();
            JgScale.UpdateActualScale();
        }

        /// <summary>
        /// 画面DPI情報を更新する
        /// </summary>
        public static void UpdateDisplayDPI()
        {
            // DPI is fixed at 96, so one inch (25.4 mm) is always 96 pixels before scaling.
            valueDPI = 96;
        }

        /// <summary>
        /// ピクセル⇒ミリメートル
        /// */：データとしての原点からの位置を取得
        /// </summary>
        public static double PixelToMmNoOffset(double x_dPixel, bool isX)
        {
            // Pixel to mm is px / ActualScale × 25.4 / 96; with ActualScale 1.0583, 4 px gives 1.0
            // mm. Casting to decimal throws OverflowException for NaN, infinities or values beyond
            // decimal's range.
            decimal dAns = ((decimal)x_dPixel) / JgScale.ActualScale;
            dAns *= 25.4M;
            dAns /= valueDPI;

            // The sign is flipped for a reversed axis, but no page offset is applied, unlike
            // PixelToMm.
            if (isX == true && ProjectMng.IsNeedReverseHorizontal == true)
            {
                dAns *= -1;
            }
            else if (isX == false && ProjectMng.IsNeedReverseVertical == true)
            {
                dAns *= -1;
            }

            return Math.Round((double)dAns, 4);
        }


        /// <summary>
        /// ピクセル⇒ミリメートル
        /// */：ＰＬＣ上の座標を取得
        /// </summary>
        public static double PixelToMm(double x_dPixel, bool isX)
        {
            decimal dAns = ((decimal)x_dPixel) / JgScale.ActualScale;
            dAns *= 25.4M;
            dAns /= valueDPI;

            // The scaled mm value is then shifted by the page origin and mirrored as set by
            // ProjectMng.
            return ConvertForExternalData((double)dAns, isX);
        }

        /// <summary>
        /// ピクセル⇒ミリメートル
        /// </summary>
        public static double PixelToMmNoScale(double x_dPixel)
        {
            // Uses the same scaling as the other pixel conversions, without axis reversal or page
            // offset.
            decimal dAns = ((decimal)x_dPixel) / JgScale.ActualScale;
            dAns *= 25.4M;
            dAns /= valueDPI;

            return Math.Round((double)dAns, 4);
        }
        /// <summary>
        /// ミリメートル⇒ピクセル
        /// </summary>
        public static double MmToPixelNoOffset(double x_dMm)
        {
            // Computes mm × ActualScale × 96 / 25.4, which equals mm × PitchPixel × denominator,
            // so 1 mm at zoom 1 is 8 × 0.5 = 4 px.
            decimal dAns = (decimal)x_dMm * JgScale.ActualScale;

            dAns *= valueDPI;
            dAns /= 25.4M;

            return Math.Round((double)dAns, 4);
        }

        /// <summary>
        /// ミリメートル⇒ピクセル
        /// */：スケーリングあり
        /// </summary>
        public static double MmToPixel(double x_dMm, bool isX)
        {
            // The external mm value is first moved into internal coordinates, undoing
            // ConvertForExternalData, before scaling.
            decimal dAns = (decimal)ConvertToInternalData(x_dMm, isX);

            dAns *= JgScale.ActualScale;

            dAns *= valueDPI;
            dAns /= 25.4M;

            return Math.Round((double)dAns, 4);
        }

        /// <summary>
        /// ミリメートル⇒ピクセル
        /// ★★　スケーリングを行わない換算方法
        /// </summary>
        public static double MmToPixelNoScale(double x_dMm)
        {
            // Ignores ActualScale and zoom entirely: 25.4 mm gives 96 px.
            double dAns = x_dMm * valueDPI;
            dAns /= 25.4;
            return Math.Round(dAns, 4);
        }

        /// <summary>
        /// 表示倍率の初期化テーブル
        /// </summary>
        private static void InitializeZoomScaleTable()
        {
            // 0.1倍(1/10倍)
            zoomScaleList.Add(0.1);

            // 0.25倍(25/100倍)
            zoomScaleList.Add(0.25);

            // 0.5倍(1/2倍)
            zoomScaleList.Add(0.5);

            // 0.75倍(3/4倍)
            zoomScaleList.Add(0.75);

            // 1.0倍(原寸大)
            zoomScaleList.Add(1.0);

            // 1.25倍(125/100倍)
            zoomScaleList.Add(1.25);

            // 1.5倍(3/2倍)
            zoomScaleList.Add(1.5);

            // 2.0倍(2倍)
            zoomScaleList.Add(2);

            // 3.0倍(3倍)
            zoomScaleList.Add(3);

            // 4.0倍(4倍)
            zoomScaleList.Add(4);

            // 6.0倍(6倍)
            zoomScaleList.Add(6);

            // 8.0倍(8倍)
            zoomScaleList.Add(8);

            // 10.0倍(10倍)
            zoomScaleList.Add(10);

            // 15.0倍(15倍)
            zoomScaleList.Add(15);

            // 20.0倍(20倍)
            zoomScaleList.Add(20);

            // 40.0倍(40倍)
            zoomScaleList.Add(40);

            // 60.0倍(60倍)
            zoomScaleList.Add(60);

            // 80.0倍(80倍)
            zoomScaleList.Add(80);
            
            // 100.0倍(100倍)
            zoomScaleList.Add(100);

            // 200.0倍(200倍)
            zoomScaleList.Add(200);

            // 400.0倍(400倍)
            zoomScaleList.Add(400);
        }

        /// <summary>
        /// 表示最大エリアの初期化
        /// </summary>
        private static void InitializeScaleNum()
        {
            // 画面の解像度による画面サイズ(画面サイズの1/3のピッチ）
            System.Drawing.Rectangle screen = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            // Uses the screen size in thirds plus one; for example, a 1920 × 1080 primary screen
            // gives 641 and 361.
            JgScale.MaxScaleNum.nX = (screen.Width / 3) + 1;
            JgScale.MaxScaleNum.nY = (screen.Height / 3) + 1;
        }

        /// <summary>
        /// 横スケール・縦スケールの初期化
        /// </summary>
        private static void InitializeScaleData()
        {
            //現在のスケールは・・・
            currentScaleData = 3;

            // スケール一覧を作る
            scaleDataList = new _scaledata[11];

            // ０．１倍スケールのデータ
            scaleDataList[0].denominator = 0.1;
            scaleDataList[0].numberUnit = 100;
            scaleDataList[0].scaleS = 1;
            scaleDataList[0].scaleM = 5;
            scaleDataList[0].scaleL = 10;
            scaleDataList[0].scaleN = 10;
            scaleDataList[0].scaleG = 0.1;

            // ０．２倍スケールのデータ
            scaleDataList[1].denominator = 0.2;
            scaleDataList[1].numberUnit = 50;
            scaleDataList[1].scaleS = 1;
            scaleDataList[1].scaleM = 2;
            scaleDataList[1].scaleL = 10;
            scaleDataList[1].scaleN = 10;
            scaleDataList[1].scaleG = 0.2;

            // ０．５倍スケールのデータ
            scaleDataList[2].denominator = 0.5;
            scaleDataList[2].numberUnit = 20;
            scaleDataList[2].scaleS = 1;
            scaleDataList[2].scaleM = 5;
            scaleDataList[2].scaleL = 10;
            scaleDataList[2].scaleN = 10;
            scaleDataList[2].scaleG = 0.5;

            // １．０倍スケールのデータ
            scaleDataList[3].denominator = 1.0;
            scaleDataList[3].numberUnit = 10;
            scaleDataList[3].scaleS = 1;
            scaleDataList[3].scaleM = 5;
            scaleDataList[3].scaleL = 10;
            scaleDataList[3].scaleN = 10;
            scaleDataList[3].scaleG = 1;

            // ２．０倍スケールのデータ
            scaleDataList[4].denominator = 2.0;
            scaleDataList[4].numberUnit = 5;
            scaleDataList[4].scaleS = 1;
            scaleDataList[4].scaleM = 2;
            scaleDataList[4].scaleL = 10;
            scaleDataList[4].scaleN = 10;
            scaleDataList[4].scaleG = 2;

            // ５．０倍スケールのデータ
            scaleDataList[5].denominator = 5.0;
            scaleDataList[5].numberUnit = 2;
            scaleDataList[5].scaleS = 1;
            scaleDataList[5].scaleM = 5;
            scaleDataList[5].scaleL = 10;
            scaleDataList[5].scaleN = 10;
            scaleDataList[5].scaleG = 5;

            // １０．０倍スケールのデータ
            scaleDataList[6].denominator = 10.0;
            scaleDataList[6].numberUnit = 1;
            scaleDataList[6].scaleS = 1;
            scaleDataList[6].scaleM = 5;
            scaleDataList[6].scaleL = 10;
            scaleDataList[6].scaleN = 10;
            scaleDataList[6].scaleG = 10;

            // ２０．０倍スケールのデータ
            scaleDataList[7].denominator = 20.0;
            scaleDataList[7].numberUnit = 1;
            scaleDataList[7].scaleS = 1;
            scaleDataList[7].scaleM = 2;
            scaleDataList[7].scaleL = 10;
            scaleDataList[7].scaleN = 20;
            scaleDataList[7].scaleG = 20;

            // ５０．０倍スケールのデータ
            scaleDataList[8].denominator = 50.0;
            scaleDataList[8].numberUnit = 0.2;
            scaleDataList[8].scaleS = 1;
            scaleDataList[8].scaleM = 5;
            scaleDataList[8].scaleL = 10;
            scaleDataList[8].scaleN = 10;
            scaleDataList[8].scaleG = 50;

            // １００．０倍スケールのデータ
            scaleDataList[9].denominator = 100.0;
            scaleDataList[9].numberUnit = 0.1;
            scaleDataList[9].scaleS = 1;
            scaleDataList[9].scaleM = 5;
            scaleDataList[9].scaleL = 10;
            scaleDataList[9].scaleN = 10;
            scaleDataList[9].scaleG = 100;

            // ２００．０倍スケールのデータ
            scaleDataList[10].denominator = 200.0;
            scaleDataList[10].numberUnit = 0.1;
            scaleDataList[10].scaleS = 1;
            scaleDataList[10].scaleM = 5;
            scaleDataList[10].scaleL = 10;
            scaleDataList[10].scaleN = 20;
            scaleDataList[10].scaleG = 200;

        }

        private static void UpdateActualScale()
        {
            // ActualScale is pitch × denominator × 25.4 / DPI. At zoom 1 the search picks entry 2
            // (denominator 0.5) with pitch 8, so the result is 4 × 25.4 / 96 ≈ 1.0583 rather than
            // exactly 1.
            decimal tmp = ((decimal)PitchPixel) * ((decimal)scaleDataList[currentScaleData].denominator);

            // As a result, pixels per mm in the scaled conversions equal PitchPixel × denominator,
            // which makes each ruler pitch a whole number of pixels.
            JgScale.ActualScale = tmp * 25.4M / ((decimal)valueDPI);
        }

        /// <summary>
        /// グリッドのピッチを更新
        /// </summary>
        private static void UpdateScalePitch()
        {
            // isUnitInch is private and only ever set to false here, so the mm search is the
            // branch that runs.
            if (isUnitInch)
            {
                JgScale.UpdateScalePitchForInch();
            }
            else
            {
                JgScale.UpdateScalePitchForMM();
            }
        }

        /// <summary>
        /// mm表示のときの“現在のスケール”を取得
        /// </summary>
        private static void UpdateScalePitchForMM()
        {
            int nAns = 0;
            double dAns = 0.0f;
            double valueDisplay = 0.0f;

            //１ＩＮＣＨは２５．４ｍｍの画素数
            valueDisplay = ((double)1) * valueDPI / 25.4;

            //現在のスケール
            valueDisplay *= settingScale;

            //指定したスケールが、３～８に入るようにデータを切り替える

            int nSize = JgScale.scaleDataList.Count();
            // Pixels per mm at the current zoom (96 / 25.4 × zoom, about 3.78 at zoom 1) is
            // divided by each denominator in turn and rounded until the result lies between 3 and
            // 8. At zoom 1, 37.8 → 38 and 18.9 → 19 fail, and 7.56 → 8 fits at entry 2.
            for (int i = 0; i < nSize; i++)
            {
                dAns = valueDisplay / JgScale.scaleDataList[i].denominator;
                nAns = (int)System.Math.Round(dAns);

                // Set before the range test, so if no entry fits, the loop ends on the last entry,
                // index 10, with that entry's rounded value.
                currentScaleData = i;

                //ピッチが３～８に入った場合
                if ((3 <= nAns) && (nAns <= 8))
                {
                    break;
                }
            }

            PitchPixel = nAns;
        }

        private static void UpdateScalePitchForInch()
        {
        }

        /// <summary>
        /// JCSデータからの読み込み時やExcelデータを作成する際の位置情報に対し、
        /// 原点オフセットの移動や座標系の反転を行う。
        /// </summary>
        /// <param name="mmValue">JCSデータの座標（原点オフセット前で座標系反転前）</param>
        /// <param name="isX">真の場合X方向、偽の場合Y方向の変換を行う</param>
        /// <returns>原点オフセットの移動、座標系の反転を行った座標位置</returns>
        private static double ConvertForExternalData(double mmValue, bool isX)
        {
            double ans = 0.0d;
            double ofs = 0.0d;

            // Unreversed, the result is mm + PageMin; for example, PageMinPosX −100 and 30 mm give
            // −70. Reversed, the result is PageMax − mm; for example, PageMaxPosX 200 and 30 mm
            // give 170.
            if (isX == true)
            {
                ofs = ProjectMng.PageMinPosX;
                if (ProjectMng.IsNeedReverseHorizontal == true)
                {
                    ofs = ProjectMng.PageMaxPosX * -1;
                }
                ans = mmValue + ofs;
                if (ProjectMng.IsNeedReverseHorizontal == true)
                {
                    // Negating after adding the negated maximum mirrors the axis about PageMax.
                    ans = ans * -1;
                }
            }
            else
            {
                // Y follows the same rules with the Y page bounds and the vertical flag.
                ofs = ProjectMng.PageMinPosY;
                if (ProjectMng.IsNeedReverseVertical == true)
                {
                    ofs = ProjectMng.PageMaxPosY * -1;
                }
                ans = mmValue + ofs;
                if (ProjectMng.IsNeedReverseVertical == true)
                {
                    ans = ans * -1;
                }
            }
            // Rounded to four decimals, that is 0.1 µm.
            return Math.Round(ans, 4);
        }

        /// <summary>
        /// JGEDT内部のデータ形式に合わせて、座標に原点オフセットと座標系の補正を行う
        /// </summary>
        /// <param name="mmValue">原点オフセット前で座標系が現実の座標と反転がない状態</param>
        /// <param name="isX">真の場合X方向、偽の場合Y方向の変換を行う</param>
        /// <returns></returns>
        private static double ConvertToInternalData(double mmValue, bool isX)
        {
            double ans = 0.0d;
            double ofs = 0.0d;

            ans = mmValue;
            // Inverse of ConvertForExternalData: unreversed gives mm − PageMin (−70 → 30 with
            // PageMinPosX −100), and reversed gives PageMax − mm (170 → 30 with PageMaxPosX 200).
            if (isX == true)
            {
                ofs = ProjectMng.PageMinPosX;
                if (ProjectMng.IsNeedReverseHorizontal == true)
                {
                    ofs = ProjectMng.PageMaxPosX * -1;
                    // The value is negated before the negated maximum is subtracted, giving −mm +
                    // PageMax.
                    ans = ans * -1;
                }
                ans = ans - ofs;
            }
            else
            {
                ofs = ProjectMng.PageMinPosY;
                if (ProjectMng.IsNeedReverseVertical == true)
                {
                    ofs = ProjectMng.PageMaxPosY * -1;
                    ans = ans * -1;
                }
                ans = ans - ofs;
            }
            return Math.Round(ans, 4);
        }
    }
}
