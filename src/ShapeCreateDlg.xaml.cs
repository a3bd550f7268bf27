/*
 * Runs a WPF dialog that lets the user enter or edit one point, line, ellipse or arc as X/Y
 * millimetre coordinates plus an R-axis angle. Each shape has its own tab. The caller builds the
 * dialog with an orientation flag and an R-axis flag, may prefill it and lock it to one shape with
 * SetPoints, and then shows it. OK runs the selected tab's check method, which tests the
 * characters first and then the ranges; on failure it shows a warning and keeps the dialog open,
 * otherwise it sets DialogResult true. GetPoints reads the same text boxes, so its values are
 * range-checked only when it is called after OK succeeded. When the orientation is not horizontal,
 * SetPoints and GetPoints swap X and Y in mirror fashion, so values round-trip unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace fenvovo
{
    /// <summary>
    /// ShapeCreateDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class ShapeCreateDlg : Window
    {
        /// <summary>
        /// A check method sets this to report why it failed, and btOK_Click picks the warning text
        /// from it; it stays None when every value passes. The three range codes are negative and
        /// the character code is positive, but only the named member is compared.
        /// </summary>
        private enum IlligalFlag_t
        {
            None = 0,                   // 正常
            NgChar = 1,                 // 数値・小数点・マイナス以外
            X = -1,                     // X設定位置(～1200.000mm) NG
            Y = -2,                     // Y設定位置(～1200.000mm) NG
            R = -3,                     // R軸角度際設定位置(～720.000°) NG
        }
        /// <summary>
        /// Copied from the constructor argument, which also decides whether the R panels are shown.
        /// </summary>
        bool enableRAxis = true;
        /// <summary>
        /// When false, SetPoints writes each point's X into the Y box and its Y into the X box, and
        /// GetPoints swaps them back; R is never swapped.
        /// </summary>
        bool isHorizontalX = false;         // 水平向きが左右矢印のときTrue
        /// <summary>
        /// Read and written only through IsModeCreate.
        /// </summary>
        bool isModeCreate = true;           // CreateShape時: true

        #region Constructor
        /// <summary>
        /// isHorizonX sets the X/Y swap used by SetPoints and GetPoints, and enableRAxis shows or
        /// hides every R input panel that can be typed into.
        /// </summary>
        public ShapeCreateDlg(bool isHorizonX, bool enableRAxis)
        {
            InitializeComponent();

            this.isHorizontalX = isHorizonX;
            this.enableRAxis = enableRAxis;

            // Hidden rather than Collapsed, so the panels keep their layout space and the dialog
            // keeps the same size whether the R axis is on or off.
            var rAxisVisibility = enableRAxis ? Visibility.Visible : Visibility.Hidden;
            this.spPointR.Visibility = rAxisVisibility;
            this.spLineStartR.Visibility = rAxisVisibility;
            this.spLineEndR.Visibility = rAxisVisibility;
            this.spEllipseStartR.Visibility = rAxisVisibility;
            this.spEllipseStart2R.Visibility = rAxisVisibility;
            this.spArcStartR.Visibility = rAxisVisibility;
            this.spArcEndR.Visibility = rAxisVisibility;
            this.spArcArcR.Visibility = rAxisVisibility;
            // Hidden R boxes hold 0, so the checks pass and GetPoints reads R 0.
            if (!enableRAxis)
                foreach (TextBox tb in new[] { tbPointR, tbLineStartR, tbLineEndR, tbEllipseStartR, tbEllipseStart2R, tbArcStartR, tbArcEndR, tbArcArcR })
                    tb.Text = "0";
        }
        #endregion

        #region Method
        /// <summary>
        /// 座標値を取得
        /// </summary>
        /// <param name="type">図形のタイプ</param>
        /// <param name="mmX1">X1</param>
        /// <param name="mmY1">Y1</param>
        /// <param name="degR1">R1</param>
        /// <param name="mmX2">X2</param>
        /// <param name="mmY2">Y2</param>
        /// <param name="degR2">R2</param>
        /// <param name="mmX3">X3</param>
        /// <param name="mmY3">Y3</param>
        /// <param name="degR3">R3</param>
        public void GetPoints(
            ref ShapeType type, 
            ref double mmX1, ref double mmY1, ref double degR1,
            ref double mmX2, ref double mmY2, ref double degR2,
            ref double mmX3, ref double mmY3, ref double degR3)
        { 
            // These are used only by the two-point ellipse case; they start at 0.0 so they are
            // definitely assigned.
            double centerX = 0.0, centerY = 0.0, centerR = 0.0;     // 2点固定表示のエリプス用
            // Tab indices 0 to 4 map to Point, Line, Ellipse, two-point Ellipse and Arc, and
            // btOK_Click uses the same mapping. For any other index, type and every ref value keep
            // what the caller passed in. Points a shape does not use also keep the caller's
            // values.
            switch (tabCtlShape.SelectedIndex)
            {
                case 0: // Point
                    type = ShapeType.point;
                    mmX1 = JgUtility.ParseStrToDouble(tbPointX.Text);
                    mmY1 = JgUtility.ParseStrToDouble(tbPointY.Text);
                    degR1 = JgUtility.ParseStrToDouble(tbPointR.Text);
                    break;
                case 1: // Line
                    type = ShapeType.line;
                    mmX1 = JgUtility.ParseStrToDouble(tbLineStartX.Text);
                    mmY1 = JgUtility.ParseStrToDouble(tbLineStartY.Text);
                    degR1 = JgUtility.ParseStrToDouble(tbLineStartR.Text);
                    mmX2 = JgUtility.ParseStrToDouble(tbLineEndX.Text);
                    mmY2 = JgUtility.ParseStrToDouble(tbLineEndY.Text);
                    degR2 = JgUtility.ParseStrToDouble(tbLineEndR.Text);
                    break;
                case 2: // Ellipse 通常
                    type = ShapeType.ellipse;
                    mmX1 = JgUtility.ParseStrToDouble(tbEllipseStartX.Text);
                    mmY1 = JgUtility.ParseStrToDouble(tbEllipseStartY.Text);
                    degR1 = JgUtility.ParseStrToDouble(tbEllipseStartR.Text);
                    mmX2 = JgUtility.ParseStrToDouble(tbEllipseEndX.Text);
                    mmY2 = JgUtility.ParseStrToDouble(tbEllipseEndY.Text);
                    degR2 = degR1;  // tbEllipseEndR is hidden and empty: the end takes R1
                    break;
                case 3: // Ellipse 2点固定表示
                    type = ShapeType.ellipse;
                    mmX1 = JgUtility.ParseStrToDouble(tbEllipseStart2X.Text);
                    mmY1 = JgUtility.ParseStrToDouble(tbEllipseStart2Y.Text);
                    degR1 = JgUtility.ParseStrToDouble(tbEllipseStart2R.Text);
                    centerX = JgUtility.ParseStrToDouble(tbEllipseCenterX.Text);
                    centerY = JgUtility.ParseStrToDouble(tbEllipseCenterY.Text);
                    centerR = degR1;    // tbEllipseCenterR is hidden and empty: the centre takes R1
                    // The start is mirrored through the centre, giving 2 × centre − start; for
                    // example start (100, 50) and centre (300, 200) give the far corner (500,
                    // 350).
                    mmX2 = mmX1 + (centerX - mmX1) * 2;     // X方向中心 - 始点x座標 を2倍にして余りを足す
                    mmY2 = mmY1 + (centerY - mmY1) * 2;     // Y方向中心 - 始点Y座標 を2倍にして余りを足す
                    // Since centerR was set to degR1, this always reduces to degR1; for example R1
                    // = 30 gives 30 + (30 − 30) × 2 = 30.
                    degR2 = degR1 + (centerR - degR1) * 2;  // R方向中心 - 始点R座標 を2倍にして余りを足す
                    break;
                case 4: // Arc
                    type = ShapeType.arc;
                    mmX1 = JgUtility.ParseStrToDouble(tbArcStartX.Text);
                    mmY1 = JgUtility.ParseStrToDouble(tbArcStartY.Text);
                    degR1 = JgUtility.ParseStrToDouble(tbArcStartR.Text);
                    mmX2 = JgUtility.ParseStrToDouble(tbArcEndX.Text);
                    mmY2 = JgUtility.ParseStrToDouble(tbArcEndY.Text);
                    degR2 = JgUtility.ParseStrToDouble(tbArcEndR.Text);
                    mmX3 = JgUtility.ParseStrToDouble(tbArcArcX.Text);
                    mmY3 = JgUtility.ParseStrToDouble(tbArcArcY.Text);
                    degR3 = JgUtility.ParseStrToDouble(tbArcArcR.Text);
                    break;
            }

            // The swap covers all three points whatever the shape, so caller-supplied values for
            // unused points come back swapped as well.
            if (isHorizontalX != true)
            {
                double tempDouble;

                // 垂直向きが上下矢印のときX、Y座標、始点と終点を入れ替えて
                // 座標を求める
                tempDouble = mmX1;
                mmX1 = mmY1;
                mmY1 = tempDouble;
                tempDouble = mmX2;
                mmX2 = mmY2;
                mmY2 = tempDouble;
                // Point 3 is swapped even for a point, line or ellipse, which never write it.
                tempDouble = mmX3;
                mmX3 = mmY3;
                mmY3 = tempDouble;
            }
        }

        /// <summary>
        /// Prefills the dialog with an existing shape and locks the tabs to that shape's kind. The
        /// X/Y swap here is the inverse of the one in GetPoints, so SetPoints followed by GetPoints
        /// returns the same values.
        /// </summary>
        public void SetPoints(
            ShapeType type,
            double mmX1, double mmY1, double degR1,
            double mmX2, double mmY2, double degR2,
            double mmX3, double mmY3, double degR3)
        {
            // The inputs are copied first so the swap below can read the original values; R values
            // pass through unchanged.
            double setX1 = mmX1;
            double setY1 = mmY1;
            double setR1 = degR1;
            double setX2 = mmX2;
            double setY2 = mmY2;
            double setR2 = degR2;
            double setX3 = mmX3;
            double setY3 = mmY3;
            double setR3 = degR3;
            // Same orientation test as GetPoints. Vertical orientation puts each Y value in the X
            // box and each X value in the Y box.
            if (isHorizontalX != true)
            {
                setX1 = mmY1;
                setY1 = mmX1;
                setX2 = mmY2;
                setY2 = mmX2;
                setX3 = mmY3;
                setY3 = mmX3;
            }

            // Only the tab or tabs for the given shape stay enabled, so the user cannot switch to
            // another shape kind. For a ShapeType not listed here, no tab state changes.
            switch (type)
            {
                case ShapeType.point:       // Point
                    tabPoint.IsEnabled = true;
                    tabLine.IsEnabled = false;
                    tabEllipse1.IsEnabled = false;
                    tabEllipse2.IsEnabled = false;
                    tabArc.IsEnabled = false;
                    tabPoint.IsSelected = true;
                    break;

                case ShapeType.line:       // Line
                    tabPoint.IsEnabled = false;
                    tabLine.IsEnabled = true;
                    tabEllipse1.IsEnabled = false;
                    tabEllipse2.IsEnabled = false;
                    tabArc.IsEnabled = false;
                    tabLine.IsSelected = true;
                    break;

                // Both ellipse tabs stay enabled, so the user can edit the shape as corners or as
                // start plus centre; the plain tab is selected first.
                case ShapeType.ellipse:    // Ellipse
                    tabPoint.IsEnabled = false;
                    tabLine.IsEnabled = false;
                    tabEllipse1.IsEnabled = true;
                    tabEllipse2.IsEnabled = true;
                    tabArc.IsEnabled = false;
                    tabEllipse1.IsSelected = true;
                    break;

                case ShapeType.arc:        // Arc
                    tabPoint.IsEnabled = false;
                    tabLine.IsEnabled = false;
                    tabEllipse1.IsEnabled = false;
                    tabEllipse2.IsEnabled = false;
                    tabArc.IsEnabled = true;
                    tabArc.IsSelected = true;
                    break;
            }

            // Numbers are formatted with ParseInfo.Culture, the same culture object used elsewhere
            // in this class; only the boxes of the given shape are written.
            switch (type)
            {
                case ShapeType.point:       // Point
                    tbPointX.Text = setX1.ToString(ParseInfo.Culture);
                    tbPointY.Text = setY1.ToString(ParseInfo.Culture);
                    tbPointR.Text = setR1.ToString(ParseInfo.Culture);
                    break;

                case ShapeType.line:       // Line
                    tbLineStartX.Text = setX1.ToString(ParseInfo.Culture);
                    tbLineStartY.Text = setY1.ToString(ParseInfo.Culture);
                    tbLineStartR.Text = setR1.ToString(ParseInfo.Culture);
                    tbLineEndX.Text = setX2.ToString(ParseInfo.Culture);
                    tbLineEndY.Text = setY2.ToString(ParseInfo.Culture);
                    tbLineEndR.Text = setR2.ToString(ParseInfo.Culture);
                    break;

                // The plain tab gets points 1 and 2. The two-point tab gets point 1 as its start
                // and point 3 as its centre. No R value is written for the end or the centre,
                // because GetPoints copies R1 into both.
                case ShapeType.ellipse:    // Ellipse
                    tbEllipseStartX.Text = setX1.ToString(ParseInfo.Culture);
                    tbEllipseStartY.Text = setY1.ToString(ParseInfo.Culture);
                    tbEllipseStartR.Text = setR1.ToString(ParseInfo.Culture);
                    tbEllipseEndX.Text = setX2.ToString(ParseInfo.Culture);
                    tbEllipseEndY.Text = setY2.ToString(ParseInfo.Culture);
                    tbEllipseStart2X.Text = setX1.ToString(ParseInfo.Culture);
                    tbEllipseStart2Y.Text = setY1.ToString(ParseInfo.Culture);
                    tbEllipseStart2R.Text = setR1.ToString(ParseInfo.Culture);
                    // The centre comes from point 3 as passed in, not from the midpoint of points
                    // 1 and 2, so the caller must supply it.
                    tbEllipseCenterX.Text = setX3.ToString(ParseInfo.Culture);
                    tbEllipseCenterY.Text = setY3.ToString(ParseInfo.Culture);
                    break;

                case ShapeType.arc:        // Arc
                    tbArcStartX.Text = setX1.ToString(ParseInfo.Culture);
                    tbArcStartY.Text = setY1.ToString(ParseInfo.Culture);
                    tbArcStartR.Text = setR1.ToString(ParseInfo.Culture);
                    tbArcEndX.Text = setX2.ToString(ParseInfo.Culture);
                    tbArcEndY.Text = setY2.ToString(ParseInfo.Culture);
                    tbArcEndR.Text = setR2.ToString(ParseInfo.Culture);
                    tbArcArcX.Text = setX3.ToString(ParseInfo.Culture);
                    tbArcArcY.Text = setY3.ToString(ParseInfo.Culture);
                    tbArcArcR.Text = setR3.ToString(ParseInfo.Culture);
                    break;
            }
        }
        #endregion

        #region Property
        /// <summary>
        /// Plain get/set over isModeCreate; it defaults to true.
        /// </summary>
        public bool IsModeCreate { get { return this.isModeCreate; } set { this.isModeCreate = value; } }
        #endregion

        #region EventProcedure
        /// <summary>
        /// Validates only the selected tab. On failure it shows a warning and returns with the
        /// dialog still open; on success it sets DialogResult to true.
        /// </summary>
        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            // If SelectedIndex is outside 0 to 4, no check runs: this stays false and the flag
            // stays None, so the character-error message is shown.
            bool isRegalValue = false;
            IlligalFlag_t illigalFlag = IlligalFlag_t.None;

            // Any exception thrown inside, including one from the parse or check helpers, ends in
            // the catch below with the general input-error message.
            try
            {
                // 正常動作開始
                switch (tabCtlShape.SelectedIndex)
                {
                    case 0: // Point
                        isRegalValue = checkCreatePoint(ref illigalFlag);
                        break;

                    case 1: // Line
                        isRegalValue = checkCreateLine(ref illigalFlag);
                        break;

                    case 2: // Ellipse 通常
                        isRegalValue = checkCreateEllipse(ref illigalFlag);
                        break;

                    case 3: // Ellipse 2点固定表示
                        isRegalValue = checkCreateEllipse2(ref illigalFlag);
                        break;

                    case 4: // Arc
                        isRegalValue = checkCreateArc(ref illigalFlag);
                        break;
                }

                // Only the first failure found is reported, because each check method stops at the
                // first bad value.
                if (isRegalValue != true)
                {
                    // 不正値のときエラー表示
                    string messageTitle = fenvovo.Properties.Resources.GeneralTitle;
                    string messageText = fenvovo.Properties.Resources.ErrorIllegalCharNumDotMinus;
                    // X and Y share the ±1200 message. NgChar and the default case both leave the
                    // character-error text set above.
                    switch (illigalFlag)
                    {
                        case IlligalFlag_t.X:
                        case IlligalFlag_t.Y:
                            messageText = fenvovo.Properties.Resources.ErrorPointValue1200;
                            break;

                        case IlligalFlag_t.R:
                            messageText = fenvovo.Properties.Resources.ErrorRaxisAngleValue;
                            break;

                        case IlligalFlag_t.NgChar:
                            messageText = fenvovo.Properties.Resources.ErrorIllegalCharNumDotMinus;
                            break;

                        default:
                            break;
                    }
                    MessageBox.Show(messageText, messageTitle,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }


                // WPF allows DialogResult to be set only on a window opened with ShowDialog;
                // otherwise it throws, and the catch below shows the general error.
                DialogResult = true;

                // ポップアップウィンドウを閉じる
                this.Close();
            }
            catch
            {
                // 不正値のときエラー表示
                string messageTitle = fenvovo.Properties.Resources.GeneralTitle;
                // Shown for any exception, so the user gets one generic warning whatever went
                // wrong.
                string messageText = fenvovo.Properties.Resources.ErrorInputValueGeneral;
                MessageBox.Show(messageText, messageTitle,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
           }
        }

        /// <summary>
        /// Setting DialogResult to false tells a ShowDialog caller that the input was cancelled.
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;

            // ポップアップウィンドウを閉じる
            this.Close();
        }

        /// <summary>
        /// Key filter for the coordinate boxes: digits, digits on the number pad, both decimal
        /// points, both minus keys and the editing keys (Escape, Return, Delete, Back, Tab) pass
        /// through. The digit tests compare integer values of Key, which works because D0 to D9 and
        /// NumPad0 to NumPad9 are consecutive in the Key enum; for example D5 falls between D0 and
        /// D9.
        /// </summary>
        private void command_KeyDown(object sender, KeyEventArgs e)
        {
            // 0 ～ 9
            if ((((Int32)Key.D0 <= (Int32)e.Key) && ((Int32)e.Key <= (Int32)Key.D9)) ||
                // Num 0 ～ 9
                (((Int32)Key.NumPad0 <= (Int32)e.Key) && ((Int32)e.Key <= (Int32)Key.NumPad9)) ||
                (
                    // テンキーの小数点, [.] , [-], テンキー減算, ESC,  RETURN
                    (e.Key == Key.Decimal) || (e.Key == Key.OemPeriod) || (e.Key == Key.OemMinus) || (e.Key == Key.Subtract) ||
                    (e.Key == Key.Escape) || (e.Key == Key.Return) ||
                    // DELETE, BACK, TAB
                    (e.Key == Key.Delete) || (e.Key == Key.Back) || (e.Key == Key.Tab)
                )
               )
            {
                // Left unhandled so the TextBox and later handlers process the key as usual.
                e.Handled = false;
            }
            else
            {
                // Any other key, such as a letter, is marked handled, which stops later handlers
                // from acting on it.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Selects the whole contents when a box gets focus, so typing replaces the old value
        /// instead of adding to it.
        /// </summary>
        private void command_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // The cast uses as, so this handler must be attached only to TextBox controls.
            tb.SelectAll();
        }
        #endregion

        #region Private
        /// <summary>
        /// Character test first, then ranges. Parsing happens only after all three boxes pass
        /// JgUtility.isRegalInputData.
        /// </summary>
        private bool checkCreatePoint(ref IlligalFlag_t illigalFlag)
        {
            // 0～9 - .以外のときエラー
            if (JgUtility.isRegalInputData(tbPointX.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbPointY.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbPointR.Text, true, true) != true)
            {
                // The first box that fails the character test stops the check before any parsing.
                illigalFlag = IlligalFlag_t.NgChar;
                return false;
            }
            // From here on, parsing runs only on text that passed the character test above.
            double pointX = JgUtility.ParseStrToDouble(tbPointX.Text);
            double pointY = JgUtility.ParseStrToDouble(tbPointY.Text);
            double pointR = JgUtility.ParseStrToDouble(tbPointR.Text);

            // Limits are inclusive: 1200.0 and −1200.0 pass, 1200.001 fails. X is tested before Y
            // and Y before R, so with X = 1300 and Y = 5000 only the X message appears.
            if (pointX < -1200.0 || pointX > 1200.0)
            {
                illigalFlag = IlligalFlag_t.X;
            }
            else if (pointY < -1200.0 || pointY > 1200.0)
            {
                illigalFlag = IlligalFlag_t.Y;
            }
            else if (pointR < -720.0 || pointR > 720.0)
            {
                illigalFlag = IlligalFlag_t.R;
            }
            else
            {
                return true;
            }

            // Reached only through one of the failure branches, each of which has already set the
            // flag.
            return false;
        }

        /// <summary>
        /// Same pattern as checkCreatePoint for two points, covering all six boxes including both R
        /// values.
        /// </summary>
        private bool checkCreateLine(ref IlligalFlag_t illigalFlag)
        {
            // 0～9 - .以外のときエラー
            if (JgUtility.isRegalInputData(tbLineStartX.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbLineStartY.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbLineStartR.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbLineEndX.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbLineEndY.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbLineEndR.Text, true, true) != true)
            {
                illigalFlag = IlligalFlag_t.NgChar;
                return false;
            }
            double startX = JgUtility.ParseStrToDouble(tbLineStartX.Text);
            double startY = JgUtility.ParseStrToDouble(tbLineStartY.Text);
            double startR = JgUtility.ParseStrToDouble(tbLineStartR.Text);
            double endX = JgUtility.ParseStrToDouble(tbLineEndX.Text);
            double endY = JgUtility.ParseStrToDouble(tbLineEndY.Text);
            double endR = JgUtility.ParseStrToDouble(tbLineEndR.Text);

            // Order is start X, end X, start Y, end Y, start R, end R; the first value out of
            // range sets the flag and the rest are skipped.
            if (startX < -1200.0 || startX > 1200.0)
            {
                illigalFlag = IlligalFlag_t.X;
            }
            else if (endX < -1200.0 || endX > 1200.0)
            {
                illigalFlag = IlligalFlag_t.X;
            }
            else if (startY < -1200.0 || startY > 1200.0)
            {
                illigalFlag = IlligalFlag_t.Y;
            }
            else if (endY < -1200.0 || endY > 1200.0)
            {
                illigalFlag = IlligalFlag_t.Y;
            }
            else if (startR < -720.0 || startR > 720.0)
            {
                illigalFlag = IlligalFlag_t.R;
            }
            else if (endR < -720.0 || endR > 720.0)
            {
                illigalFlag = IlligalFlag_t.R;
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks five boxes: start X, Y and R plus end X and Y. There is no end R box, because
        /// GetPoints gives the end the start's R.
        /// </summary>
        private bool checkCreateEllipse(ref IlligalFlag_t illigalFlag)
        {
            // 0～9 - .以外のときエラー
            if (JgUtility.isRegalInputData(tbEllipseStartX.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbEllipseStartY.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbEllipseStartR.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbEllipseEndX.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbEllipseEndY.Text, true, true) != true)
            {
                illigalFlag = IlligalFlag_t.NgChar;
                return false;
            }
            double startX = JgUtility.ParseStrToDouble(tbEllipseStartX.Text);
            double startY = JgUtility.ParseStrToDouble(tbEllipseStartY.Text);
            double startR = JgUtility.ParseStrToDouble(tbEllipseStartR.Text);
            double endX = JgUtility.ParseStrToDouble(tbEllipseEndX.Text);
            double endY = JgUtility.ParseStrToDouble(tbEllipseEndY.Text);

            // X before Y, start before end; R is range-checked only for the start, since the end
            // copies it.
            if (startX < -1200.0 || startX > 1200.0)
            {
                illigalFlag = IlligalFlag_t.X;
            }
            else if (endX < -1200.0 || endX > 1200.0)
            {
                illigalFlag = IlligalFlag_t.X;
            }
            else if (startY < -1200.0 || startY > 1200.0)
            {
                illigalFlag = IlligalFlag_t.Y;
            }
            else if (endY < -1200.0 || endY > 1200.0)
            {
                illigalFlag = IlligalFlag_t.Y;
            }
            else if (startR < -720.0 || startR > 720.0)
            {
                illigalFlag = IlligalFlag_t.R;
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the start and the centre. The derived far corner can reach up to twice the
        /// centre's distance from the start, and it is also checked against the ±1200 mm limit here.
        /// </summary>
        private bool checkCreateEllipse2(ref IlligalFlag_t illigalFlag)
        {
            // 0～9 - .以外のときエラー
            if (JgUtility.isRegalInputData(tbEllipseStart2X.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbEllipseStart2Y.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbEllipseStart2R.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbEllipseCenterX.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbEllipseCenterY.Text, true, true) != true)
            {
                illigalFlag = IlligalFlag_t.NgChar;
                return false;
            }
            // The centre is read here so the far corner can be derived exactly as GetPoints
            // derives it.
            double startX = JgUtility.ParseStrToDouble(tbEllipseStart2X.Text);
            double startY = JgUtility.ParseStrToDouble(tbEllipseStart2Y.Text);
            double startR = JgUtility.ParseStrToDouble(tbEllipseStart2R.Text);
            double centerX = JgUtility.ParseStrToDouble(tbEllipseCenterX.Text);
            double centerY = JgUtility.ParseStrToDouble(tbEllipseCenterY.Text);
            // Same mirror formula as in GetPoints. For example, start X = 1000 and centre X = 1150
            // give end X = 1300, which fails the X range even though both typed values are inside
            // it.
            double endX = startX + (centerX - startX) * 2;
            double endY = startY + (centerY - startY) * 2;

            // A start value out of range is reported before the centre or the derived end is
            // tested.
            if (startX < -1200.0 || startX > 1200.0)
            {
                illigalFlag = IlligalFlag_t.X;
            }
            else if (centerX < -1200.0 || centerX > 1200.0 || endX < -1200.0 || endX > 1200.0)
            {
                illigalFlag = IlligalFlag_t.X;
            }
            else if (startY < -1200.0 || startY > 1200.0)
            {
                illigalFlag = IlligalFlag_t.Y;
            }
            else if (centerY < -1200.0 || centerY > 1200.0 || endY < -1200.0 || endY > 1200.0)
            {
                illigalFlag = IlligalFlag_t.Y;
            }
            else if (startR < -720.0 || startR > 720.0)
            {
                illigalFlag = IlligalFlag_t.R;
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks all nine boxes of the three arc points, using the same inclusive ±1200 mm and
        /// ±720° limits as the other shapes.
        /// </summary>
        private bool checkCreateArc(ref IlligalFlag_t illigalFlag)
        {
            // 0～9 - .以外のときエラー
            if (JgUtility.isRegalInputData(tbArcStartX.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbArcStartY.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbArcStartR.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbArcEndX.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbArcEndY.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbArcEndR.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbArcArcX.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbArcArcY.Text, true, true) != true ||
                JgUtility.isRegalInputData(tbArcArcR.Text, true, true) != true)
            {
                illigalFlag = IlligalFlag_t.NgChar;
                return false;
            }

            // Parsed only after all nine boxes passed the character test.
            double startX = JgUtility.ParseStrToDouble(tbArcStartX.Text);
            double startY = JgUtility.ParseStrToDouble(tbArcStartY.Text);
            double startR = JgUtility.ParseStrToDouble(tbArcStartR.Text);
            double endX = JgUtility.ParseStrToDouble(tbArcEndX.Text);
            double endY = JgUtility.ParseStrToDouble(tbArcEndY.Text);
            double endR = JgUtility.ParseStrToDouble(tbArcEndR.Text);
            double arcX = JgUtility.ParseStrToDouble(tbArcArcX.Text);
            double arcY = JgUtility.ParseStrToDouble(tbArcArcY.Text);
            double arcR = JgUtility.ParseStrToDouble(tbArcArcR.Text);

            // Order is start, end and arc point for X, then the same three for Y, then for R; only
            // the first failure sets the flag.
            if (startX < -1200.0 || startX > 1200.0)
            {
                illigalFlag = IlligalFlag_t.X;
            }
            else if (endX < -1200.0 || endX > 1200.0)
            {
                illigalFlag = IlligalFlag_t.X;
            }
            else if (arcX < -1200.0 || arcX > 1200.0)
            {
                illigalFlag = IlligalFlag_t.X;
            }
            else if (startY < -1200.0 || startY > 1200.0)
            {
                illigalFlag = IlligalFlag_t.Y;
            }
            else if (endY < -1200.0 || endY > 1200.0)
            {
                illigalFlag = IlligalFlag_t.Y;
            }
            else if (arcY < -1200.0 || arcY > 1200.0)
            {
                illigalFlag = IlligalFlag_t.Y;
            }
            else if (startR < -720.0 || startR > 720.0)
            {
                illigalFlag = IlligalFlag_t.R;
            }
            else if (endR < -720.0 || endR > 720.0)
            {
                illigalFlag = IlligalFlag_t.R;
            }
            else if (arcR < -720.0 || arcR > 720.0)
            {
                illigalFlag = IlligalFlag_t.R;
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs once the window has loaded. It reads RenderSize.Width of each tab panel and each
        /// tab-name panel and formats each value with ParseInfo.Culture.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The first five reads are the tab content panels; the five after them are the
            // tab-name panels.
            double width00 = this.sp_PointTab.RenderSize.Width;
            width00.ToString(ParseInfo.Culture);    // 読み出しが終わらないと、OKボタンがCenterXにならない不具合対応
            double width01 = this.sp_LineTab.RenderSize.Width;
            width01.ToString(ParseInfo.Culture);    // 読み出しが終わらないと、OKボタンがCenterXにならない不具合対応
            double width02 = this.sp_Ellipse1Tab.RenderSize.Width;
            width02.ToString(ParseInfo.Culture);    // 読み出しが終わらないと、OKボタンがCenterXにならない不具合対応
            double width03 = this.sp_Ellipse2Tab.RenderSize.Width;
            width03.ToString(ParseInfo.Culture);    // 読み出しが終わらないと、OKボタンがCenterXにならない不具合対応
            double width04 = this.sp_ArcTab.RenderSize.Width;
            width04.ToString(ParseInfo.Culture);    // 読み出しが終わらないと、OKボタンがCenterXにならない不具合対応

            double width = this.sp_PointName1.RenderSize.Width;             // Pointタブの文字長
            width.ToString(ParseInfo.Culture);               // 読み出しが終わらないと、OKボタンがCenterXにならない不具合対応
            double width10 = this.sp_PointName2.RenderSize.Width;           // Lineタブの文字長
            width10.ToString(ParseInfo.Culture);             // 読み出しが終わらないと、OKボタンがCenterXにならない不具合対応
            double width20 = this.sp_PointName3.RenderSize.Width;           // Ellipseタブの文字長
            width20.ToString(ParseInfo.Culture);             // 読み出しが終わらないと、OKボタンがCenterXにならない不具合対応
            double width21 = this.sp_PointName4.RenderSize.Width;           // Ellipse2タブの文字長
            width21.ToString(ParseInfo.Culture);             // 読み出しが終わらないと、OKボタンがCenterXにならない不具合対応
            double width30 = this.sp_PointName5.RenderSize.Width;           // Arcタブの文字長
            width30.ToString(ParseInfo.Culture);             // 読み出しが終わらないと、OKボタンがCenterXにならない不具合対応
        }
        #endregion
    }
}
