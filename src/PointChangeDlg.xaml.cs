/*
 * Collects a position transform (offset, rotation centre, rotation angle and scale) and the layers
 * it applies to, either typed in directly or derived from two source and two destination points on
 * a second tab. The public properties push values into the text boxes and check boxes. bt_OK_Click
 * reads them back, validates them and copies them into the fields, and only then sets Result. The
 * point-designation tab is opened by btLaunchTransDlg_Click, filled by the owner through
 * SetXYData, and turned into text-box values by setTransformInfo. The owner is notified of that
 * tab opening and closing through the stored handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace fenvovo
{
	/// <summary>
	/// PointChangeDlg.xaml の相互作用ロジック
	/// </summary>
	public partial class PointChangeDlg : Window
	{
		/// <summary>
		/// X方向を基準にするかどうかのフラグ
		/// </summary>
		private bool m_isHorizontalX;

		/// <summary>
		/// メインレイヤーの変更設定を管理する変数
		/// </summary>
		private bool _isMainChange = false;

		/// <summary>
		/// サポートレイヤーの変更設定を管理する変数
		/// </summary>
		private bool _isSupportChange = false;
		
		/// <summary>
		/// インポートレイヤーの変更設定を管理する変数
		/// </summary>
		private bool _isImportChange = false;

		/// <summary>
		/// 変換後のメイン原点を始点にするかどうかを管理する変数
		/// </summary>
		private bool _isConvMainFirstPoint = false;

		/// <summary>
		/// メイン原点存在フラグ
		/// </summary>
		private bool _isHomePointExist = false;

		/// <summary>
		/// X方向の移動量を管理する変数
		/// </summary>
		private double _offsetX = 0;

		/// <summary>
		/// Y方向の移動量を管理する変数
		/// </summary>
		private double _offsetY = 0;

		/// <summary>
		/// X方向の回転中心数を管理する変数
		/// </summary>
		private double _centerX = 0;

		/// <summary>
		/// Y方向の回転中心数を管理する変数
		/// </summary>
		private double _centerY = 0;

		/// <summary>
		/// 回転角を管理する変数
		/// </summary>
		private double _rotateAngle = 0;

		/// <summary>
		/// 縮小率を管理する変数
		/// </summary>
		private double _scale = 1;

		/// <summary>
		/// OKボタンの押下状態を管理する変数
		/// </summary>
		private bool _result = false;

		/// <summary>
		/// 二点指定ダイアログ表示イベントの実体
		/// </summary>
		private OpenDesignatePointEventHandler _openDesignateEvent;

		/// <summary>
		/// 二点指定ダイアログ終了イベントの実体
		/// </summary>
		private CloseDesignatePointEventHandler _closeDesignateEvent;
		
		/// <summary>
		/// メインレイヤー状態を取得または設定する
		/// </summary>
		public bool IsMainChange
		{
			// Returns the field, which changes only through this setter or a successful OK, so
			// ticking the check box does not show here until OK is accepted.
			get { return this._isMainChange; }
			// The check box is set as well, so a value given before the dialog is shown becomes
			// its starting state.
			set { this._isMainChange = value; this.cb_MainLayer.IsChecked = this._isMainChange; }
		}

		/// <summary>
		/// サポートレイヤー状態を取得または設定する
		/// </summary>
		public bool IsSupportChange
		{
			get { return this._isSupportChange; }
			set { this._isSupportChange = value; this.cb_SupportLayer.IsChecked = this._isSupportChange; }
		}

		/// <summary>
		/// インポートレイヤー状態を取得または設定する
		/// </summary>
		public bool IsImportChange
		{
			get { return this._isImportChange; }
			set { this._isImportChange = value; this.cb_ImportLayer.IsChecked = this._isImportChange; }
		}

		/// <summary>
		/// 変換後の原点を始点にするかどうかのチェック状態を取得または設定する
		/// </summary>
		public bool IsConvMainFirstPoint
		{
			// With no home point the check box is collapsed and this reports true whatever was
			// stored or ticked.
			get
			{
				if (!this._isHomePointExist)
				{
					return true;
				}
				return this._isConvMainFirstPoint;
			}
			set { this._isConvMainFirstPoint = value; this.cb_ConvFirstPoint.IsChecked = this._isConvMainFirstPoint; }
		}
		
		/// <summary>
		/// X方向の移動量の値を取得または設定する
		/// </summary>
		public double OffsetX
		{
			get { return this._offsetX; }
			// The text is formatted with ParseInfo.Culture, as every numeric box in this dialog
			// is.
			set { this._offsetX = value; this.tb_OffsetX.Text = this._offsetX.ToString(ParseInfo.Culture); }
		}

		/// <summary>
		/// Y方向の移動量の値を取得または設定する
		/// </summary>
		public double OffsetY
		{
			get { return this._offsetY; }
			set { this._offsetY = value; this.tb_OffsetY.Text = this._offsetY.ToString(ParseInfo.Culture); }
		}

		/// <summary>
		/// X方向の回転中心数の値を取得または設定する
		/// </summary>
		public double CenterX
		{
			get { return this._centerX; }
			set { this._centerX = value; this.tb_CenterX.Text = this._centerX.ToString(ParseInfo.Culture); }
		}

		/// <summary>
		/// Y方向の回転中心数の値を取得または設定する
		/// </summary>
		public double CenterY
		{
			get { return this._centerY; }
			set { this._centerY = value; this.tb_CenterY.Text = this._centerY.ToString(ParseInfo.Culture); }
		}

		/// <summary>
		/// 回転角の値を取得または設定する
		/// </summary>
		public double RotateAngle
		{
			get { return this._rotateAngle; }
			set { this._rotateAngle = value; this.tb_Rotate.Text = this._rotateAngle.ToString(ParseInfo.Culture); }
		}

		/// <summary>
		/// 縮小率の値を取得または設定する
		/// </summary>
		public double Scale
		{
			get { return this._scale; }
			// Scale is kept as a ratio and shown as a percentage: 0.5 is written as "50", and
			// bt_OK_Click divides by 100 to get the ratio back.
			set { this._scale = value; this.tb_Scale.Text = (this._scale * 100).ToString(ParseInfo.Culture); }
		}
	
		/// <summary>
		/// OKボタン押下状態を取得する
		/// </summary>
		public bool Result
		{
			// Becomes true only when OK passes every check; Cancel, closing the window or a
			// rejected OK leave it false. DialogResult is not used.
			get { return this._result; }
		}

		/// <summary>
		/// 二点指定画面が表示されたときに発生するハンドラ
		/// </summary>
		public OpenDesignatePointEventHandler OpenDesignatePointEventHandler
		{
			// Write-only; btLaunchTransDlg_Click invokes it after switching to the designation
			// tab.
			set { _openDesignateEvent = value; }
		}

		/// <summary>
		/// 二点指定画面が終了したときに発生するハンドラ
		/// </summary>
		public CloseDesignatePointEventHandler CloseDesignatePointEventHandler
		{
			set { _closeDesignateEvent = value; }
		}

		/// <summary>
		/// 座標が設定されたときに発生するイベントのハンドラ
		/// </summary>
		public ChangeDesignatePointEventHandler ChangeDesignatePointEventHandler
		{
			// Not stored here; it is handed straight to the embedded designation control.
			set { uc_DesignatePoint.ChangeDesignatePointEvent = value;}
		}


		/// <summary>
		/// 位置変換ＤＬＧを表示する
		/// </summary>
		/// <param name="isHorizonX">水平方向を基準にするか</param>
		/// <param name="isHomePointExit">メイン原点が存在するかどうか</param>
		public PointChangeDlg(bool isHorizonX, bool isHomePointExit)
		{
			InitializeComponent();

			m_isHorizontalX = isHorizonX;

			_isHomePointExist = isHomePointExit;
			// The "converted home point as start" option is offered only when a home point exists.
			if (_isHomePointExist)
			{
				cb_ConvFirstPoint.Visibility = Visibility.Visible;
			}
			else
			{
				cb_ConvFirstPoint.Visibility = Visibility.Collapsed;
			}

			// Fills the boxes from the field defaults (offsets and centre 0, angle 0, scale
			// "100"); property setters called after construction overwrite these.
			tb_OffsetX.Text = _offsetX.ToString(ParseInfo.Culture);
			tb_OffsetY.Text = _offsetY.ToString(ParseInfo.Culture);
			tb_CenterX.Text = _centerX.ToString(ParseInfo.Culture);
			tb_CenterY.Text = _centerY.ToString(ParseInfo.Culture);
			tb_Rotate.Text = _rotateAngle.ToString(ParseInfo.Culture);
			tb_Scale.Text = (_scale * 100).ToString(ParseInfo.Culture);

			// The embedded control's own buttons are hooked here so this dialog can compute the
			// transform and switch tabs back.
			uc_DesignatePoint.bt_DesignatePointOK.Click += new RoutedEventHandler(bt_DesignatePointOK_Click);
			uc_DesignatePoint.bt_DesignatePointCancel.Click += new RoutedEventHandler(bt_DesignatePointCancel_Click);
		}

		/// <summary>
		/// ダイアログ表示時の処理
		/// </summary>
		private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			// After the first layout has sized the window to its content, sizing becomes manual,
			// so later tab switches do not resize it.
			this.SizeToContent = SizeToContent.Manual;
		}

		/// <summary>
		/// OKボタン押下時の処理
		/// </summary>
		private void bt_OK_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				string strTitle = fenvovo.Properties.Resources.GeneralTitle;

				// IsChecked is a nullable bool, and false and null both count as unticked; with no
				// layer ticked a warning is shown and the dialog stays open.
				if ((cb_MainLayer.IsChecked == false || !cb_MainLayer.IsChecked.HasValue)
					&& ((cb_SupportLayer.IsChecked == false || !cb_SupportLayer.IsChecked.HasValue))
					&& ((cb_ImportLayer.IsChecked == false || !cb_ImportLayer.IsChecked.HasValue)))
				{
					string str = fenvovo.Properties.Resources.MsgPointChangeNoTarget;
					MessageBox.Show(str, strTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
					return;
				}

				// All five of these boxes use the same flags; the scale box below is checked with
				// the last argument false and has its own message.
				if (!JgUtility.isRegalInputData(tb_OffsetX.Text, true, true) ||
					!JgUtility.isRegalInputData(tb_OffsetY.Text, true, true) ||
					!JgUtility.isRegalInputData(tb_CenterX.Text, true, true) ||
					!JgUtility.isRegalInputData(tb_CenterY.Text, true, true) ||
					!JgUtility.isRegalInputData(tb_Rotate.Text, true, true))
				{
					string str = fenvovo.Properties.Resources.ErrorIllegalCharNumDotMinus;
					MessageBox.Show(str, strTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
					return;
				}
				if (!JgUtility.isRegalInputData(tb_Scale.Text, true, false))
				{
					string str = fenvovo.Properties.Resources.ErrorIllegalCharNumDot;
					MessageBox.Show(str, strTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
					return;
				}

				double offsetX = JgUtility.ParseStrToDouble(tb_OffsetX.Text);
				double offsetY = JgUtility.ParseStrToDouble(tb_OffsetY.Text);
				// The accepted ranges are inclusive: offsets from -4800 to 4800, centres from
				// -2400 to 2400, angle from -360 to 360, and scale from 1 to 400 percent.
				if (offsetX < -4800.0 || offsetX > 4800.0 || offsetY < -4800.0 || offsetY > 4800.0)
				{
					string str = fenvovo.Properties.Resources.ErrorPointValue4800;
					MessageBox.Show(str, strTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
					return;
				}

				double centerX = JgUtility.ParseStrToDouble(tb_CenterX.Text);
				double centerY = JgUtility.ParseStrToDouble(tb_CenterY.Text);
				if (centerX < -2400.0 || centerX > 2400.0 || centerY < -2400.0 || centerY > 2400.0)
				{
					string str = fenvovo.Properties.Resources.ErrorPointValue2400;
					MessageBox.Show(str, strTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
					return;
				}

				double rotate = JgUtility.ParseStrToDouble(tb_Rotate.Text);
				if (rotate < -360 || 360.0 < rotate)
				{
					string str = fenvovo.Properties.Resources.ErrorAngleValue;
					MessageBox.Show(str, strTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
					return;
				}

				// Example: "250" gives 2.5 and is accepted, while "0.5" gives 0.005, which is
				// below 0.01 and rejected.
				double scale = JgUtility.ParseStrToDouble(tb_Scale.Text) / 100;
				if (scale < 0.01 || 4.0 < scale)
				{
					string str = fenvovo.Properties.Resources.ErrorScaleValue;
					MessageBox.Show(str, strTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
					return;
				}

				// 入力データの取得
				_offsetX = offsetX;
				// Fields are assigned only after every check has passed, so a rejected OK leaves
				// the earlier values in place.
				_offsetY = offsetY;
				_centerX = centerX;
				_centerY = centerY;
				_rotateAngle = rotate;
				_scale = scale;

				if (cb_MainLayer.IsChecked == true  &&  cb_MainLayer.IsChecked.HasValue)
				{
					// チェックが付いていた場合はtrueを設定
					_isMainChange = true;
				}
				else
				{
					// 付いていなかった場合はfalseを設定
					_isMainChange = false;
				}
				// Read even when the check box is collapsed; without a home point, the
				// IsConvMainFirstPoint getter returns true regardless of this field.
				if (cb_ConvFirstPoint.IsChecked == true && cb_ConvFirstPoint.IsChecked.HasValue)
				{
					// チェックが付いていた場合はtrueを設定
					_isConvMainFirstPoint = true;
				}
				else
				{
					// 付いていなかった場合はfalseを設定
					_isConvMainFirstPoint = false;
				}
				if (cb_SupportLayer.IsChecked == true  &&  cb_SupportLayer.IsChecked.HasValue)
				{
					// チェックが付いていた場合はtrueを設定
					_isSupportChange = true;
				}
				else
				{
					// 付いていなかった場合はfalseを設定
					_isSupportChange = false;
				}
				if (cb_ImportLayer.IsChecked == true && cb_ImportLayer.IsChecked.HasValue)
				{
					// チェックが付いていた場合はtrueを設定
					_isImportChange = true;
				}
				else
				{
					// 付いていなかった場合はfalseを設定
					_isImportChange = false;
				}


				// OKボタンを押下状態にする
				this._result = true;

				// Result is set before closing so the caller can read it once the window is gone;
				// closing also runs Window_Closed, which raises the close handler.
				this.Owner = null;
				this.Close();
			}
			catch
			{
				// Any exception thrown while parsing or validating ends up here: a general warning
				// is shown, the dialog stays open and Result is unchanged.
				string strTitle = fenvovo.Properties.Resources.GeneralTitle;
				string str = fenvovo.Properties.Resources.ErrorInputValueGeneral;
				MessageBox.Show(str, strTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
			}
		}

		/// <summary>
		/// テキストボックスのキーイベント
		/// </summary>
		private void command_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Digit, numpad digit, decimal point, minus, Delete, Back and Tab keys pass through;
			// every other key, arrows included, is marked handled and never reaches the box. OK
			// still validates the text either way.
			if ((Key.D0 <= e.Key && e.Key <= Key.D9) ||
				(Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9) ||
				e.Key == Key.Decimal ||
				e.Key == Key.OemPeriod ||
				e.Key == Key.OemMinus ||
				e.Key == Key.Subtract ||
				e.Key == Key.Delete ||
				e.Key == Key.Back ||
				e.Key == Key.Tab)
			{
				e.Handled = false;
			}
			else
			{
				e.Handled = true;

			}
		}

		/// <summary>
		/// テキストボックスがアクティブになった時の処理
		/// </summary>
		private void command_GotFocus(object sender, RoutedEventArgs e)
		{
			// The sender is taken to be a TextBox; selecting all its text lets typing replace the
			// old value at once.
			TextBox _tb = sender as TextBox;
			_tb.SelectAll();
		}

		/// <summary>
		/// 座標決め指定ボタン押下時の処理
		/// </summary>
		private void btLaunchTransDlg_Click(object sender, RoutedEventArgs e)
		{
			// Earlier points are cleared before the tab is shown, and the open handler runs after
			// the switch, so the owner can start feeding SetXYData.
			uc_DesignatePoint.ClearData();

			int page = tabControl1.Items.IndexOf(tab_DesignatePoint);
			tabControl1.SelectedIndex = page;

			if (_openDesignateEvent != null)
			{
				_openDesignateEvent(this, new EventArgs());
			}
		}

		/// <summary>
		/// キャンセルボタン押下時の処理
		/// </summary>
		private void bt_Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			this.Owner = null;
			this.Close();
		}

		/// <summary>
		/// 二点指定画面のOKボタンを押下時処理
		/// </summary>
		private void bt_DesignatePointOK_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			//グループボックスを表示する
			this.setTransformInfo();

			// The text boxes are filled first, then the main tab is shown again, and the close
			// handler tells the owner that designation has ended.
			int page = tabControl1.Items.IndexOf(tab_PointChange);
			tabControl1.SelectedIndex = page;

			if (_closeDesignateEvent != null)
			{
				_closeDesignateEvent(this, new EventArgs());
			}
		}

		/// <summary>
		/// 二点指定画面のキャンセルボタンを押下時処理
		/// </summary>
		private void bt_DesignatePointCancel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			//グループボックスを表示する
			int page = tabControl1.Items.IndexOf(tab_PointChange);
			tabControl1.SelectedIndex = page;

			// 二点指定画面終了の通知
			if (_closeDesignateEvent != null)
			{
				_closeDesignateEvent(this, new EventArgs());
			}
		}

		/// <summary>
		/// ウィンドウが閉じられたときの処理
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			// Also raised when the window closes, so the owner is told even if the dialog is shut
			// while the designation tab is open. Per session it can therefore run more than once.
			if (_closeDesignateEvent != null)
			{
				_closeDesignateEvent(this, new EventArgs());
			}
		}

		/// <summary>
		/// X/Y座標が設定されたときに発生するイベント
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public TargetPoints SetXYData(double x, double y)
		{
			// Coordinates arriving while the main tab is selected are ignored and reported as
			// Unknown; otherwise the embedded control decides which point they fill.
			TargetPoints result = TargetPoints.Unknown;
			if (tabControl1.SelectedItem == this.tab_DesignatePoint)
			{	
				result = uc_DesignatePoint.SetXYData(x, y);
			}
			return result;
		}
		
		/// <summary>
		/// 座標からデータ計算を行いテキストに設定する
		/// </summary>
		private void setTransformInfo()
		{
			double src1X;
			double src1Y;
			double src2X;
			double src2Y;

			// 入力データの取得
			double dst1X = 0;
			double dst1Y = 0;
			double dst2X = 0;
			double dst2Y = 0;

			double offsetX = 0;
			double offsetY = 0;
			double centerX = 0;
			double centerY = 0;
			double rotate = 0;
			double scale = 1;

			// In vertical mode the X and Y boxes are read crosswise, so the calculation always
			// works in a horizontal-X frame. Example: tbSrcX1 "10" and tbSrcY1 "20" give src1X =
			// 20 and src1Y = 10.
			if (m_isHorizontalX)
			{
				src1X = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcX1.Text);
				src1Y = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcY1.Text);
				src2X = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcX2.Text);
				src2Y = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcY2.Text);
				dst1X = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstX1.Text);
				dst1Y = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstY1.Text);
				dst2X = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstX2.Text);
				dst2Y = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstY2.Text);
			}
			else
			{
				src1X = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcY1.Text);
				src1Y = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcX1.Text);
				src2X = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcY2.Text);
				src2Y = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbSrcX2.Text);
				dst1X = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstY1.Text);
				dst1Y = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstX1.Text);
				dst2X = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstY2.Text);
				dst2Y = JgUtility.ParseStrToDouble(uc_DesignatePoint.tbDstX2.Text);
			}

			// The locals go in with their initial values (zero offsets, centre and angle, scale 1)
			// and come back as set by CulcTranslateInfo.
			JgMath.CulcTranslateInfo(src1X, src1Y, src2X, src2Y, dst1X, dst1Y, dst2X, dst2Y,
				ref offsetX, ref offsetY, ref centerX, ref centerY, ref rotate, ref scale);

			if (m_isHorizontalX)
			{
				tb_OffsetX.Text = offsetX.ToString(ParseInfo.Culture);
				tb_OffsetY.Text = offsetY.ToString(ParseInfo.Culture);
				tb_CenterX.Text = centerX.ToString(ParseInfo.Culture);
				tb_CenterY.Text = centerY.ToString(ParseInfo.Culture);
			}
			else
			{
				// Swaps back into the dialog's own axes, mirroring how the inputs were read.
				tb_OffsetX.Text = offsetY.ToString(ParseInfo.Culture);
				tb_OffsetY.Text = offsetX.ToString(ParseInfo.Culture);
				tb_CenterX.Text = centerY.ToString(ParseInfo.Culture);
				tb_CenterY.Text = centerX.ToString(ParseInfo.Culture);
			}


			// 値を丸める
			rotate = Math.Round(rotate, 4);
			// Only the angle and the scale are rounded, to four decimals; offsets and centres are
			// written unrounded.
			tb_Rotate.Text = rotate.ToString(ParseInfo.Culture);

			// Rounding happens on the ratio before it becomes a percentage: 1.23456 becomes 1.2346
			// and is shown as about 123.46.
			scale = Math.Round(scale, 4);
			scale = scale * 100;
			tb_Scale.Text = scale.ToString(ParseInfo.Culture);
		}
	}
}
