/*
 * A WPF dialog that edits a background image's file path and placement: offset, center, rotation,
 * scale and opacity. Callers set the properties before showing it, and each setter writes its
 * value into a text box. OK validates every text box, then copies the values back into the backing
 * fields and sets Result; Clear instead flags deletion. A second tab hosts a point-designation
 * control: coordinates reach it through SetXYData, and its OK derives offset, center, angle and
 * scale from two pairs of points, then writes them into the same text boxes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace fenvovo
{
	// ビットマップデータ設定ダイアログ
	public partial class ImageSettingsDlg : Window
	{
		public bool ExReturnCodeIsDelete
        {
			get { return exReturnCodeIsDelete; }
		}
        /// <summary>
        /// Set only by btClear_Click, so the caller can tell "delete the image" apart from an
        /// ordinary OK when Result is true.
        /// </summary>
        private bool exReturnCodeIsDelete = false;

		public double OffsetX
		{
			get { return _offsetX; }
			set
			{
				_offsetX = value;
				// Setters touch only the text box and field; the value the caller reads back after
				// OK comes from re-parsing the text, not from this assignment.
				tbOffsetX.Text = _offsetX.ToString(ParseInfo.Culture);
			}
		}
		private double _offsetX;

		public double OffsetY
		{
			get { return _offsetY; }
			set
			{
				_offsetY = value;
				tbOffsetY.Text = _offsetY.ToString(ParseInfo.Culture);
			}
		}
		private double _offsetY;

		public double CenterX
		{
			get { return _centerX; }
			set
			{
				_centerX = value;
				tbCenterX.Text = _centerX.ToString(ParseInfo.Culture);
			}
		}
		private double _centerX;

		public double CenterY
		{
			get { return _centerY; }
			set
			{
				_centerY = value;
				tbCenterY.Text = _centerY.ToString(ParseInfo.Culture);
			}
		}
		private double _centerY;

		public double RotateAngle
		{
			get { return _rotateAngle; }
			set {
				_rotateAngle = value;
				tbRotate.Text = _rotateAngle.ToString(ParseInfo.Culture);
			}
		}
		private double _rotateAngle;

		public double Scale
		{
			get { return _scale; }
			set {
				_scale = value;
				// Scale is shown as a percentage, so 1.0 appears as "100" and OK divides the text
				// by 100 again.
				tbScale.Text = ( _scale * 100 ).ToString(ParseInfo.Culture);
			}
		}
		/// <summary>
		/// Starts at 1.0 so an unset scale means unchanged size; the opacity field starts at 0.
		/// </summary>
		private double _scale = 1.0;

		public double ImageOpacity
		{
			get { return _opacity; }
			set
			{
				_opacity = value;
				// Opacity is also shown as a percentage: 0.8 appears as "80".
				tbOpacity.Text = (_opacity * 100).ToString(ParseInfo.Culture);
			}
		}
		private double _opacity;

		public bool Result
		{
			get { return _result; }
		}
		/// <summary>
		/// Fixed at construction; when false, setTransformInfo swaps X and Y around its
		/// calculation.
		/// </summary>
		private bool m_isHorizontalX;
		private bool _result;

		public OpenDesignatePointEventHandler OpenDesignatePointEventHandler
		{
			set { _openDesignateEvent = value; }
		}
		private OpenDesignatePointEventHandler _openDesignateEvent;

		public CloseDesignatePointEventHandler CloseDesignatePointEventHandler
		{
			set { _closeDesignateEvent = value; }
		}
		private CloseDesignatePointEventHandler _closeDesignateEvent;

		public ChangeDesignatePointEventHandler ChangeDesignatePointEventHandler
		{
			// Forwarded straight to the designation control rather than stored here, so the
			// control raises it itself.
			set { uc_DesignatePoint.ChangeDesignatePointEvent = value; }
		}


		public ImageSettingsDlg( bool isHorizonX )
		{
			InitializeComponent();

			// The control's buttons exist only after InitializeComponent, so the subscriptions
			// below must follow it.
			m_isHorizontalX = isHorizonX;

			// 対応づけ点指定コントロールのイベント登録
			uc_DesignatePoint.bt_DesignatePointOK.Click += new RoutedEventHandler(bt_DesignatePointOK_Click);
			uc_DesignatePoint.bt_DesignatePointCancel.Click += new RoutedEventHandler(bt_DesignatePointCancel_Click);
		}

		#region イベントハンドラ

		private void btOK_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// File existence is checked first; a missing file stops OK before any number is
				// looked at.
				if (!System.IO.File.Exists(tbFilePath.Text))
				{
					string caption = Properties.Resources.GeneralTitle;
					string msg = Properties.Resources.ErrorFilePathExists;
					MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}

				// 文字種チェック
				if (!JgUtility.isRegalInputData(tbOffsetX.Text, true, true) ||
					!JgUtility.isRegalInputData(tbOffsetY.Text, true, true) ||
					!JgUtility.isRegalInputData(tbCenterX.Text, true, true) ||
					!JgUtility.isRegalInputData(tbCenterY.Text, true, true) ||
					!JgUtility.isRegalInputData(tbRotate.Text, true, true)
					)
				{
					string caption = Properties.Resources.GeneralTitle;
					string msg = Properties.Resources.ErrorIllegalCharNumDotMinus;
					MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}
				// Scale and opacity go through the same check with its second flag false and get a
				// different message than the fields above.
				if (!JgUtility.isRegalInputData(tbScale.Text,   true, false) ||
					!JgUtility.isRegalInputData(tbOpacity.Text, true, false))
				{
					string caption = Properties.Resources.GeneralTitle;
					string msg = Properties.Resources.ErrorIllegalCharNumDot;
					MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}
				
				// 数値チェック
				double w_offsetX = JgUtility.ParseStrToDouble(tbOffsetX.Text);
				double w_offsetY = JgUtility.ParseStrToDouble(tbOffsetY.Text);
				// Bounds are inclusive: 4800 passes, 4800.1 is rejected and the dialog stays open.
				if (w_offsetX < -4800.0 || 4800.0 < w_offsetX ||
					w_offsetY < -4800.0 || 4800.0 < w_offsetY)
				{
					string caption = Properties.Resources.GeneralTitle;
					string msg = Properties.Resources.ErrorPointValue4800;
					MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}

				double w_centerX = JgUtility.ParseStrToDouble(tbCenterX.Text);
				double w_centerY = JgUtility.ParseStrToDouble(tbCenterY.Text);
				if (w_centerX < -2400.0 || 2400.0 < w_centerX ||
					w_centerY < -2400.0 || 2400.0 < w_centerY)
				{
					string caption = Properties.Resources.GeneralTitle;
					string msg = Properties.Resources.ErrorPointValue2400;
					MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}

				// Text is a percentage: "80" becomes 0.8, while "150" becomes 1.5 and is rejected.
				double w_opacity = JgUtility.ParseStrToDouble(tbOpacity.Text) / 100.0;
				if (w_opacity < 0.0 || 1.0 < w_opacity)
				{
					string caption = Properties.Resources.GeneralTitle;
					string msg = Properties.Resources.ErrorOpacityValue;
					MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}

				double w_rotate = JgUtility.ParseStrToDouble(tbRotate.Text);
				if (w_rotate < -360.0 || 360.0 < w_rotate)
				{
					string caption = Properties.Resources.GeneralTitle;
					string msg = Properties.Resources.ErrorAngleValue;
					MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}

				// Also a percentage: "50" gives 0.5 and passes, but "0.5" gives 0.005, which is
				// below the 0.01 minimum.
				double w_scale = JgUtility.ParseStrToDouble(tbScale.Text) / 100.0;
				if (w_scale < 0.01 || 4.0 < w_scale)
				{
					string caption = Properties.Resources.GeneralTitle;
					string msg = Properties.Resources.ErrorScaleValue;
					MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}

				// Fields are written only after every check passes, so a rejected OK leaves the
				// earlier values untouched.
				_offsetX = w_offsetX;
				_offsetY = w_offsetY;
				_centerX = w_centerX;
				_centerY = w_centerY;
				_opacity = w_opacity;
				_rotateAngle = w_rotate;
				_scale = w_scale;

				_result = true;

				this.Owner = null;
				this.Close();
			}
			catch
			{
				string caption = Properties.Resources.GeneralTitle;
				string msg = Properties.Resources.ErrorInputValueGeneral;
				MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}
        }

		private void btCancel_Click(object sender, RoutedEventArgs e)
        {
			_result = false;

			this.Owner = null;
			this.Close();
		}

        private void command_KeyDown(object sender, KeyEventArgs e)
        {
            // 数値、小数点、マイナス、バックスペース、Delete、Tabは許可
            if ((Key.D0 <= e.Key && e.Key <= Key.D9) ||
                (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9) ||
                (e.Key == Key.Decimal || e.Key == Key.OemPeriod ||
                 e.Key == Key.OemMinus || e.Key == Key.Subtract ||
                 e.Key == Key.Delete || e.Key == Key.Back ||
                 e.Key == Key.Tab)
                )
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        private void command_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Selecting everything on focus lets typing replace the whole value instead of
            // appending to it.
            tb.SelectAll();
        }

        private void btBrowse_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog();
			openFileDlg.Title = Properties.Resources.OpenDlgBkImageTitle;
			openFileDlg.Filter = Properties.Resources.FilterBkImage;
            bool? ret = openFileDlg.ShowDialog();
            if (ret == true)
            {
                tbFilePath.Text = openFileDlg.FileName;
            }
		}
		private void btLaunchTransDlg_Click(object sender, RoutedEventArgs e)
		{
			// Old points are cleared before the tab switches, so an earlier designation is not
			// reused.
			uc_DesignatePoint.ClearData();

			int idx = tabControl1.Items.IndexOf(tab_DesignatePoint);
			tabControl1.SelectedIndex = idx;

			if (_openDesignateEvent != null)
			{
				// The owner is notified only if it supplied a handler; a null handler is skipped.
				_openDesignateEvent(this, new EventArgs() );
			}
		}

		private void bt_DesignatePointOK_Click(object sender, RoutedEventArgs e)
		{
			// The computed values land only in the text boxes; OK on the settings tab still has to
			// validate and commit them.
			setTransformInfo();

			int idx = tabControl1.Items.IndexOf(tab_ImageSettings);
			tabControl1.SelectedIndex = idx;

			// 対応づけ点指定ダイアログが開きっぱなしにならないように、ここで終了イベントを発火させる。
			if (_closeDesignateEvent != null)
			{
				// This and Window_Closed both raise the close handler, so it can run more than
				// once per dialog.
				_closeDesignateEvent(this, new EventArgs() );
			}
		}

		private void bt_DesignatePointCancel_Click(object sender, RoutedEventArgs e)
		{
			// Cancel returns to the settings tab without touching any text box.
			int idx = tabControl1.Items.IndexOf(tab_ImageSettings);
			tabControl1.SelectedIndex = idx;

			// 対応づけ点指定ダイアログが開きっぱなしにならないように、ここで終了イベントを発火させる。
			if (_closeDesignateEvent != null)
			{
				_closeDesignateEvent(this, new EventArgs() );
			}
		}

		private void btClear_Click(object sender, RoutedEventArgs e)
		{
			string caption = Properties.Resources.GeneralTitle;
			string msg = Properties.Resources.ConfirmClearBkImage;
			MessageBoxResult result;
			result = MessageBox.Show(msg, caption, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
			switch (result)
			{
				case MessageBoxResult.Yes:
				// Any answer other than No, not just Yes, proceeds to delete.
				default:
					break;
				case MessageBoxResult.No:
					return;
			}

			exReturnCodeIsDelete = true;
			// Result is true for deletion as well, so callers must check ExReturnCodeIsDelete to
			// tell the two cases apart.
			_result = true;

			this.Owner = null;
			this.Close();
		}

		#endregion

        #region パブリックメソッド

        public TargetPoints SetXYData(double x, double y)
        {
			// Unknown is returned whenever the designation tab is not the selected one, and the
			// coordinates are then dropped.
			TargetPoints retVal = TargetPoints.Unknown;
			// 対応づけ指定点コントロールのSrc1またはSrc2にXY座標値をセットする。
			if (tabControl1.SelectedItem == tab_DesignatePoint)
			{
				retVal = uc_DesignatePoint.SetXYData(x, y);
			}
			return retVal;
		}

		#endregion

		#region プライベートメソッド

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
			// SizeToContent="WidthAndHeight"はタブのサイズ変更に対応できないようなので、ここで明示的に計算。
			SizeToContent = System.Windows.SizeToContent.Manual;
			// The status panel's rendered width is known only after layout, which is why this runs
			// on Loaded.
			OpacityLabel.Width = StatusPanel.RenderSize.Width;
        }

		private void Window_Closed(object sender, EventArgs e)
		{
			// Runs on every way of closing, including OK, Cancel, Clear and the title bar.
			if (_closeDesignateEvent != null)
			{
				_closeDesignateEvent(this, new EventArgs() );
			}

		}

		/// <summary>
		/// 各画像の変形情報をセットする
		/// </summary>
		private void setTransformInfo()
		{
			// 入力情報を取得（ x: マップ X座標,  y: マップ Y座標 ）
			double mapX1, mapY1;
			// When the flag is false, the source and destination X and Y boxes are read crosswise:
			// Src X1 "10", Y1 "20" gives mapX1 20, mapY1 10.
			double mapX2, mapY2;
			double imgX1, imgY1;
			double imgX2, imgY2;
			if (m_isHorizontalX)
			{
				// 横面の場合はそのまま
				mapX1 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcX1.Text);
				mapY1 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcY1.Text);
				mapX2 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcX2.Text);
				mapY2 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcY2.Text);

				imgX1 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstX1.Text);
				imgY1 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstY1.Text);
				imgX2 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstX2.Text);
				imgY2 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstY2.Text);
			}
			else
			{
				// 横面以外の場合はX,Y入れ替え
				mapX1 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcY1.Text);
				mapY1 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcX1.Text);
				mapX2 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcY2.Text);
				mapY2 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcX2.Text);

				imgX1 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstY1.Text);
				imgY1 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstX1.Text);
				imgX2 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstY2.Text);
				imgY2 = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstX2.Text);
			}

			// 変形情報の算出
			double offsetX=0.0, offsetY=0.0;
			double centerX=0.0, centerY=0.0;
			double angle=0.0;
			double scale=0.0;
			// Two map points and their two image points give the offset, center, angle and scale
			// through the ref parameters, whose initial zeros are overwritten.
			JgMath.CulcTranslateInfo(	mapX1, mapY1, mapX2, mapY2,
										imgX1, imgY1, imgX2, imgY2,
										ref offsetX, ref offsetY, ref centerX, ref centerY, ref angle, ref scale);
			if (m_isHorizontalX)
			{
				// 横面の場合はそのまま
				tbOffsetX.Text = offsetX.ToString(ParseInfo.Culture);
				tbOffsetY.Text = offsetY.ToString(ParseInfo.Culture);
				tbCenterX.Text = centerX.ToString(ParseInfo.Culture);
				tbCenterY.Text = centerY.ToString(ParseInfo.Culture);
			}
			else
			{
				// 横面以外の場合はX,Y戻し
				tbOffsetX.Text = offsetY.ToString(ParseInfo.Culture);
				tbOffsetY.Text = offsetX.ToString(ParseInfo.Culture);
				tbCenterX.Text = centerY.ToString(ParseInfo.Culture);
				tbCenterY.Text = centerX.ToString(ParseInfo.Culture);
			}

			// Angle is rounded to four decimals, while offsets and centers are written unrounded.
			angle = Math.Round(angle, 4);
			tbRotate.Text = angle.ToString(ParseInfo.Culture);

			// Rounding comes before the percentage conversion: 1.23456 becomes 1.2346, then 123.46
			// in the text box.
			scale = Math.Round(scale, 4);
			scale *= 100;
			tbScale.Text = scale.ToString(ParseInfo.Culture);
		}

		#endregion

	}
}
