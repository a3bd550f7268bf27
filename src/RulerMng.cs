/*
 * Draws a horizontal and a vertical ruler in two Grids and marks the pointer with a small triangle
 * on each. The constructor creates a fixed pool of tick Lines and value Labels once.
 * UpdateScrollPos stores the scroll offsets and repositions the pool, hiding elements that fall
 * outside the visible length. The vertical ruler is computed in horizontal coordinates and then
 * has X and Y swapped.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace fenvovo
{
    class RulerMng
    {
        private Grid m_rulerX;
        private Grid m_rulerY;

        /// <summary>
        /// Pixel offsets added to every tick and label position.
        /// </summary>
        private int m_offset_x;
        private int m_offset_y;

        private List<Line> m_LineAryX = new List<Line>();
        private List<Line> m_LineAryY = new List<Line>();

        private List<Label> m_LabelAryX = new List<Label>();
        private List<Label> m_LabelAryY = new List<Label>();

        private Polygon cursorX = new Polygon();
        private Polygon cursorY = new Polygon();

        //-----------------------------------

        public RulerMng(Grid x_gridX, Grid x_gridY)
        {
            m_rulerX = x_gridX;
            m_rulerY = x_gridY;

            // ルーラー作成
            CreateRuler();
        }

        // ルーラー作成
        private void CreateRuler()
        {
            // 全部に作る
            int i;
            // One label for every ten ticks, plus one. For example, MaxScaleNum.nX = 95 gives 95 /
            // 10 + 1 = 10 labels.
            int nMaxScaleX = JgScale.MaxScaleNum.nX / 10 + 1;
            int nMaxScaleY = JgScale.MaxScaleNum.nY / 10 + 1;

            // BeginInit and EndInit bracket the child additions on each grid.
            m_rulerX.BeginInit();
            for (i = 0; i < nMaxScaleX; i++) {
                Label lavelX = new Label();

                m_rulerX.Children.Add(lavelX);
                m_LabelAryX.Add(lavelX);
            }

            for (i = 0; i < JgScale.MaxScaleNum.nX; i++) {
                Line lineX = new Line();
                lineX.Stroke = Brushes.Black;
                lineX.StrokeThickness = 0.1;
                // Lines start with zero length until UpdateRuler positions them.
                lineX.X1 = lineX.Y1 = 0f;
                lineX.X2 = lineX.Y2 = 0f;

                m_rulerX.Children.Add(lineX);
                m_LineAryX.Add(lineX);
            }
            m_rulerX.EndInit();

            m_rulerY.BeginInit();
            for (i = 0; i < nMaxScaleY; i++)
            {
                Label lavelY = new Label();
                lavelY.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;   // 右詰で表示

                m_rulerY.Children.Add(lavelY);
                m_LabelAryY.Add(lavelY);
            }

            for (i = 0; i < JgScale.MaxScaleNum.nY; i++) {
                Line lineY = new Line();
                lineY.Stroke = Brushes.Black;
                lineY.StrokeThickness = 0.1;
                lineY.X1 = lineY.Y1 = 0f;
                lineY.X2 = lineY.Y2 = 0f;

                m_rulerY.Children.Add(lineY);
                m_LineAryY.Add(lineY);
            }
            m_rulerY.EndInit();

            InitializeCursor();
        }

        private void InitializeCursor()
        {
            cursorX.Stroke = System.Windows.Media.Brushes.DarkBlue;
            cursorX.StrokeThickness = 0.5;
            cursorX.Fill = System.Windows.Media.Brushes.SkyBlue;
            m_rulerX.Children.Add(cursorX);

            cursorY.Stroke = System.Windows.Media.Brushes.DarkBlue;
            cursorY.StrokeThickness = 0.5;
            cursorY.Fill = System.Windows.Media.Brushes.SkyBlue;
            m_rulerY.Children.Add(cursorY);
        }

        // スクロールしたときに呼ばれる関数
        public void UpdateScrollPos(int offsetX, int offsetY)
        {
            m_offset_x = offsetX;
            m_offset_y = offsetY;

            UpdateRuler();
        }

        /// <summary>
        /// Each cursor is a triangle with its tip at 40 on the ruler's depth axis and its base at
        /// 32, 8 pixels wide, centred on the pointer coordinate.
        /// </summary>
        public void SetCursorPos(double x, double y)
        {
            cursorX.Points.Clear();
            cursorX.Points.Add(new Point(x, 40));
            cursorX.Points.Add(new Point(x + 4, 32));
            cursorX.Points.Add(new Point(x - 4, 32));

            cursorY.Points.Clear();
            cursorY.Points.Add(new Point(40, y));
            cursorY.Points.Add(new Point(32, y + 4));
            cursorY.Points.Add(new Point(32, y - 4));
        }

        //---------------------------------------
        // ルーラー再描画
        private void UpdateRuler()
        {
            // Labels on each axis are negated when ProjectMng reports that axis is reversed.
            UpdateRulerSubScale(m_rulerX, m_LineAryX, m_offset_x, false);
            UpdateRulerSubLabel(m_rulerX, m_LabelAryX, m_offset_x, ProjectMng.IsNeedReverseHorizontal, false);

            UpdateRulerSubScale(m_rulerY, m_LineAryY, m_offset_y, true);
            UpdateRulerSubLabel(m_rulerY, m_LabelAryY, m_offset_y, ProjectMng.IsNeedReverseVertical, true);
        }

        /// <summary>
        /// Tick index ptchNum maps to pixel ptchNum * PitchPixel + offset. On the first line the
        /// index steps down while that pixel is beyond maxView. Lines then take descending indices
        /// until a position goes below zero; after that the index restarts at 0 and climbs until
        /// non-negative, and the following lines take ascending indices.
        /// </summary>
        private void UpdateRulerSubScale(Grid x_gridRuler, List<Line> x_LineAray, int x_nOffset, bool x_bDirection)
        {

            // 最大表示可能数（X横Y縦）
            double maxView = x_gridRuler.ActualWidth;
            if (x_bDirection)
            {
                maxView = x_gridRuler.ActualHeight;
            }

            // 文字間隔(名称は紛らわしいが...)
            int ptchNum = 0;
            bool bMinus = false;    // 0より小さくなるまで判定したかどうか
            int direction = -1;      // -1で下に減産、1で上に減算

            bool bi = false;

            // 右方向にliX/Y.nOffsetを加算した位置が横法外となるまで
            foreach (var iLine in x_LineAray)
            {
                // 線の本数が最大表示可能位置の回数分をチェックする
                int ptsX = ptchNum * JgScale.PitchPixel + x_nOffset;

                // オフセットが大きすぎた場合は小さくするまで繰り返す
                if (!bi)
                {
                    bi = true;

                    // For example, with PitchPixel 10, offset -25 and width 100, index 0 gives
                    // -25, so the restart climbs to index 3 at pixel 5. Lines then fill 5, 15 ...
                    // 95, and index 13 at 105 is hidden.
                    while (maxView < ptsX)
                    {
                        ptchNum += direction;
                        ptsX = ptchNum * JgScale.PitchPixel + x_nOffset;
                    }

                    ptsX = ptchNum * JgScale.PitchPixel + x_nOffset;
                }

                // 座標が小さすぎたので座標を大きくしていく
                if (bMinus == false && 0 > ptsX)
                {
                    bMinus = true;
                    ptchNum = 0;
                    direction = 1;

                    ptsX = ptchNum * JgScale.PitchPixel + x_nOffset;
                    while (0 > ptsX)
                    {
                        ptchNum += direction;
                        ptsX = ptchNum * JgScale.PitchPixel + x_nOffset;
                    }

                    // 正の方向にあって欲しいのでもう一回かける
                    ptsX = ptchNum * JgScale.PitchPixel + x_nOffset;
                }

                // 線表示
                if (maxView < ptsX || 0 > ptsX)
                {
                    iLine.Visibility = Visibility.Hidden;
                }
                else
                {
                    iLine.Visibility = Visibility.Visible;
                    iLine.X1 = ptsX;
                    iLine.Y1 = 40;
                    iLine.X2 = ptsX;

                    // Tick length depends on which scale step divides the index: scaleL runs the
                    // full height to 0, scaleM to 30, scaleS to 35, all from the baseline at 40.
                    if ((ptchNum % JgScale.GetCurrentScaleData().scaleL) == 0)
                    {
                        iLine.Y2 = 0;
                    }
                    else if ((ptchNum % JgScale.GetCurrentScaleData().scaleM) == 0)
                    {
                        iLine.Y2 = 30;
                    }
                    else if ((ptchNum % JgScale.GetCurrentScaleData().scaleS) == 0)
                    {
                        iLine.Y2 = 35;
                    }

                    // 縦のルーラーの場合、XとYを入れ替える
                    if (x_bDirection)
                    {
                        // The vertical ruler swaps each endpoint's X and Y, so the same horizontal
                        // layout becomes vertical.
                        double dTmp;
                        dTmp = iLine.X1;
                        iLine.X1 = iLine.Y1;
                        iLine.Y1 = dTmp;

                        dTmp = iLine.X2;
                        iLine.X2 = iLine.Y2;
                        iLine.Y2 = dTmp;
                    }
                    // The index advances only after a visible line, so a hidden line does not use
                    // up an index.
                    ptchNum += direction;
                }
            }
            // 繰り返し処理終わり
        }

        /// <summary>
        /// Same walk as UpdateRulerSubScale, with a step of PitchPixel * scaleN pixels. ptchNumX
        /// holds the value shown, changing by numberUnit per step with the sign matching the walk
        /// direction.
        /// </summary>
        private void UpdateRulerSubLabel(Grid x_gridRuler, List<Label> x_LabelAray, int x_nOffset, bool x_isLabelReverse, bool x_bDirection)
        {

            // 最大表示可能数（X横Y縦）
            double maxView = x_gridRuler.ActualWidth;
            if (x_bDirection)
            {
                maxView = x_gridRuler.ActualHeight;
            }

            // 文字間隔(名称は紛らわしいが...)
            int ptchNum = 0;
            bool bMinus = false;    // 0より小さくなるまで判定したかどうか
            int direction = -1;      // -1で下に減産、1で上に減算
            double ptchNumX = 0;    //数値表記用の基準単位関係
            // Starts negative because the first walk goes downward.
            double numUnit = JgScale.GetCurrentScaleData().numberUnit * -1;  //数値表記用の増分

            bool bi = false;

            // 右方向にliX/Y.nOffsetを加算した位置が横法外となるまで
            foreach (var iLabel in x_LabelAray)
            {
                // 線の本数が最大表示可能位置の回数分をチェックする
                int ptsX = ptchNum * JgScale.PitchPixel * JgScale.GetCurrentScaleData().scaleN + x_nOffset;

                // オフセットが大きすぎた場合は小さくするまで繰り返す
                if (!bi)
                {
                    bi = true;

                    while (maxView < ptsX)
                    {
                        ptchNum += direction;
                        ptchNumX += numUnit;
                        ptsX = ptchNum * JgScale.PitchPixel * JgScale.GetCurrentScaleData().scaleN + x_nOffset;
                    }
                    ptsX = ptchNum * JgScale.PitchPixel * JgScale.GetCurrentScaleData().scaleN + x_nOffset;
                }

                // 座標が小さすぎたので座標を大きくしていく
                if (bMinus == false && 0 > ptsX)
                {
                    bMinus = true;
                    ptchNum = 0;
                    direction = 1;
                    ptchNumX = 0;
                    numUnit = JgScale.GetCurrentScaleData().numberUnit;

                    ptsX = ptchNum * JgScale.PitchPixel * JgScale.GetCurrentScaleData().scaleN + x_nOffset;
                    while (0 > ptsX)
                    {
                        ptchNum += direction;
                        ptchNumX += numUnit;
                        ptsX = ptchNum * JgScale.PitchPixel * JgScale.GetCurrentScaleData().scaleN + x_nOffset;
                    }
                    // 正の方向にあって欲しいのでもう一回かける
                    ptsX = ptchNum * JgScale.PitchPixel * JgScale.GetCurrentScaleData().scaleN + x_nOffset;
                }

                // 数値表示
                if (maxView < ptsX || 0 > ptsX)
                {
                    iLabel.Visibility = Visibility.Hidden;
                }
                else
                {
                    iLabel.Visibility = Visibility.Visible;
                    if (x_isLabelReverse)
                    {
                        // 増分が1以上の時は小数点を表記しない
                        if (Math.Abs(numUnit) >= (double)1)
                            iLabel.Content = string.Format(ParseInfo.Culture, "{0}", ptchNumX * -1);
                        else // JgScaleで1より小さい場合は小数点第2位で四捨五入
                            iLabel.Content = string.Format(ParseInfo.Culture, "{0:F1}", ptchNumX * -1);
                    }
                    else
                    {
                        // 増分が1以上の時は小数点を表記しない
                        if (Math.Abs(numUnit) >= (double)1)
                            iLabel.Content = string.Format(ParseInfo.Culture, "{0}", ptchNumX);
                        else // JgScaleで1より小さい場合は小数点第2位で四捨五入
                            iLabel.Content = string.Format(ParseInfo.Culture, "{0:F1}", ptchNumX);
                    }

                    Thickness myThickness;
                    if (x_bDirection == false)
                    {
                        myThickness = new Thickness(ptsX, 0, 0, 0);
                    }
                    else
                    {
                        // Vertical labels are raised 5 pixels.
                        myThickness = new Thickness(0, ptsX - 5, 0, 0);
                    }
                    iLabel.Margin = myThickness;
                    ptchNum += direction;
                    ptchNumX += numUnit;
                }
            }
            // 繰り返し処理終わり
        }

    }
}
