/*
 * Collects two robot-coordinate points and two edit-view points for a coordinate transform.
 * SetXYData fills these points from measured values in a fixed four-step cycle driven by the radio
 * buttons. Manual edits are checked on LostFocus, rounded to four decimals and limited to ±2400.
 * Each accepted change is reported through ChangeDesignatePointEvent, together with the point it
 * belongs to and its axis. The OK click checks all eight fields together before the dialog may
 * proceed. GotFocus saves the previous text, which LostFocus uses both to revert a bad entry and
 * to detect a change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;

namespace fenvovo
{
	// 描写点の種類
	// Unknown:不明 RobotStart:ロボ座標系1点目 RobotEnd:ロボ座標系2点目 EditViewStart:編集画面1点目 EditViewEnd:編集画面2点目
	public enum TargetPoints
	{
		/// <summary>
		/// Unknown is what SetXYData returns when none of the four radio buttons is checked.
		/// </summary>
		Unknown, RobotStart, RobotEnd, EditViewStart, EditViewEnd
	}

	/// <summary>
	/// XにかYの値が変更された通知を受け取るためにイベント宣言
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public delegate void ChangeDesignatePointEventHandler(object sender, DesignatePointEventArgs e);

	// イベント引数クラス
	public class DesignatePointEventArgs : EventArgs
	{
		/// <summary>
		/// Target and IsX together identify which of the eight text boxes changed.
		/// </summary>
		public TargetPoints Target
		{
			set;
			get;
		}

		// X値の更新ならtrue Y値ならfalse
		public bool IsX
		{
			set;
			get;
		}

		public double NewValue
		{
			set;
			get;
		}
	}

	/// <summary>
	/// ダイアログを閉じる
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public delegate void CloseDesignatePointEventHandler(object sender, EventArgs e);

	/// <summary>
	/// DesignatePointControl.xaml の相互作用ロジック
	/// </summary>
	public partial class DesignatePointControl : UserControl
	{
		// X値とY値の値が変更された場合の通知
		private ChangeDesignatePointEventHandler _changePointEvent;
		/// <summary>
		/// Setter only, and it assigns, so setting a second handler replaces the first; setting
		/// null stops notifications.
		/// </summary>
		public ChangeDesignatePointEventHandler ChangeDesignatePointEvent
		{
			set { _changePointEvent = value; }
		}

		// 変更前の値
		private string beforeString = string.Empty;


		// コンストラクタ
		public DesignatePointControl()
		{
			InitializeComponent();
		}

		#region 全てのイベント

		/// <summary>
		/// イベントハンドラ　数値以外の入力を排除する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void command_KeyDown(object sender, KeyEventArgs e)
		{
			// 0~9、-、.、バックスペース　以外を押された時はイベントを発生させない
			if (
				((int)Key.D0 <= (int)e.Key && (int)e.Key <= (int)Key.D9)
				|| ((int)Key.NumPad0 <= (int)e.Key && (int)e.Key <= (int)Key.NumPad9)
				|| (Key.Decimal == e.Key
					|| Key.OemPeriod == e.Key
					|| Key.OemMinus == e.Key
					|| Key.Subtract == e.Key
					|| Key.Delete == e.Key
					|| Key.Back == e.Key
					|| Key.Tab == e.Key)
				)
			{
				// Digits, minus, period, Delete, Back and Tab pass through; the value itself is
				// checked later on LostFocus and on the OK click.
				e.Handled = false;
			}
			else
			{
				// Marking the key handled stops it from reaching the text box.
				e.Handled = true;
			}
		}

		/// <summary>
		/// イベントハンドラ　フォーカス時に変更前の値を保存しておく
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void command_GotFocus(object sender, RoutedEventArgs e)
		{
			// The saved text is what LostFocus restores on error and the value it compares against
			// to decide whether to raise the change event.
			TextBox text = sender as TextBox;
			// 値を保存しておく
			beforeString = text.Text;
			// フォーカス時は入力文字を選択状態とする
			text.SelectAll();
		}

		/// <summary>
		/// イベントハンドラ　レグ値の入力チェック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void bt_DesignatePointOK_Click(object sender, RoutedEventArgs e)
		{
			// On success the method ends without setting Handled, so the click keeps routing;
			// every failure path shows a warning and sets Handled to true. Any exception thrown
			// while parsing lands in the catch, which shows a general input error.
			try
			{
				string caption, message;

				// 数値として扱えるか確認
				if (!JgUtility.isRegalInputData(this.tbSrcX1.Text, true, true)
					|| !JgUtility.isRegalInputData(this.tbSrcY1.Text, true, true)
					|| !JgUtility.isRegalInputData(this.tbSrcX2.Text, true, true)
					|| !JgUtility.isRegalInputData(this.tbSrcY2.Text, true, true)
					|| !JgUtility.isRegalInputData(this.tbDstX1.Text, true, true)
					|| !JgUtility.isRegalInputData(this.tbDstY1.Text, true, true)
					|| !JgUtility.isRegalInputData(this.tbDstX2.Text, true, true)
					|| !JgUtility.isRegalInputData(this.tbDstY2.Text, true, true)
					)
				{
					// 数値以外が入力されている場合
					caption = Properties.Resources.GeneralTitle;
					message = Properties.Resources.ErrorIllegalCharNumDotMinus;
					MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
					e.Handled = true;	// イベントを処理済みにする
					return;
				}

				// 数値を変換する
				double srcX1 = JgUtility.ParseStrToDouble(this.tbSrcX1.Text);
				// Parsing runs only after all eight fields have passed isRegalInputData.
				double srcY1 = JgUtility.ParseStrToDouble(this.tbSrcY1.Text);
				double srcX2 = JgUtility.ParseStrToDouble(this.tbSrcX2.Text);
				double srcY2 = JgUtility.ParseStrToDouble(this.tbSrcY2.Text);
				double dstX1 = JgUtility.ParseStrToDouble(this.tbDstX1.Text);
				double dstY1 = JgUtility.ParseStrToDouble(this.tbDstY1.Text);
				double dstX2 = JgUtility.ParseStrToDouble(this.tbDstX2.Text);
				double dstY2 = JgUtility.ParseStrToDouble(this.tbDstY2.Text);

				// 座標値は -2400 ～ +2400 の間であること
				if (srcX1 < -2400f || srcX1 > 2400f
					|| srcY1 < -2400f || srcY1 > 2400f
					|| srcX2 < -2400f || srcX2 > 2400f
					|| srcY2 < -2400f || srcY2 > 2400f
					|| dstX1 < -2400f || dstX1 > 2400f
					|| dstY1 < -2400f || dstY1 > 2400f
					|| dstX2 < -2400f || dstX2 > 2400f
					|| dstY2 < -2400f || dstY2 > 2400f
					)
				{
					// 数値範囲外　エラーを通知する
					caption = Properties.Resources.GeneralTitle;
					// Bounds are inclusive: 2400 and -2400 pass, while 2400.5 fails.
					message = Properties.Resources.ErrorPointValue2400;
					MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
					e.Handled = true;	// イベントを処理済みにする
					return;
				}

				// [座標値1]は[座標値2]と同じ値出ないこと
				if (JgUtility.ParseStrToDouble(this.tbSrcX1.Text) == JgUtility.ParseStrToDouble(this.tbSrcX2.Text)
					&& JgUtility.ParseStrToDouble(this.tbSrcY1.Text) == JgUtility.ParseStrToDouble(this.tbSrcY2.Text)
					|| JgUtility.ParseStrToDouble(this.tbDstX1.Text) == JgUtility.ParseStrToDouble(this.tbDstX2.Text)
					&& JgUtility.ParseStrToDouble(this.tbDstY1.Text) == JgUtility.ParseStrToDouble(this.tbDstY2.Text))
				{
					// [座標値1]と[座標値2]が同じ　エラーを通知する
					caption = Properties.Resources.GeneralTitle;
					// Because && binds tighter than ||, the input is rejected when source point 1
					// equals source point 2, or when destination point 1 equals destination point
					// 2. For example, source (0,0) and (0,0) is rejected, so is the all-zero state
					// that ClearData leaves.
					message = Properties.Resources.ErrorTransformData;
					MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
					e.Handled = true;	// イベントを処理済みにする
					return;
				}

				// 編集画面の座標値とロボット座標値が全て同じでないこと
				if (JgUtility.ParseStrToDouble(this.tbSrcX1.Text) == JgUtility.ParseStrToDouble(this.tbDstX1.Text)
					&& JgUtility.ParseStrToDouble(this.tbSrcY1.Text) == JgUtility.ParseStrToDouble(this.tbDstY1.Text)
					&& JgUtility.ParseStrToDouble(this.tbSrcX2.Text) == JgUtility.ParseStrToDouble(this.tbDstX2.Text)
					&& JgUtility.ParseStrToDouble(this.tbSrcY2.Text) == JgUtility.ParseStrToDouble(this.tbDstY2.Text))
				{
					// 編集画面の座標値とロボット座標値が全て同じ　エラーを通知する
					caption = Properties.Resources.GeneralTitle;
					// Reached only when all four source values equal the matching destination
					// values, e.g. both sides (0,0),(100,0); one differing coordinate is enough to
					// pass.
					message = Properties.Resources.ErrorTransformData2;
					MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
					e.Handled = true;	// イベントを処理済みにする
					return;
				}
			}
			catch
			{
				// Any exception during the checks ends here.
				string caption = Properties.Resources.GeneralTitle;
				string message = Properties.Resources.ErrorInputValueGeneral;
				MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);	// 入力を確認する
				e.Handled = true;	// イベントを処理済みにする
			}
		}
		#endregion

		#region 呼び出し元ダイアログに呼ばれるパブリック関数

		/// <summary>
		/// 座標値を設定する
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public TargetPoints SetXYData(double x, double y)
		{
			// 値の設定可能なラジオボタンが選ばれてるかチェック　

			// 変更された点を示す
			TargetPoints retp = TargetPoints.Unknown;
			// Fills the pair picked by the checked radio button with x and y, then moves the check
			// on: RobotP1, then RobotP2, then EditP1, then EditP2, then back to RobotP1. Setting
			// Text here does not go through LostFocus, so these values raise no
			// ChangeDesignatePointEvent.
			if (this.rb_RobotP1.IsChecked == true)
			{
				// F4 always writes four decimals, e.g. 12.3 becomes "12.3000".
				tbDstX1.Text = x.ToString("F4", ParseInfo.Culture);
				tbDstY1.Text = y.ToString("F4", ParseInfo.Culture);
				// 次はロボット座標系2点目の測定
				rb_RobotP2.IsChecked = true;
				retp = TargetPoints.RobotStart;
			}
			else if (this.rb_RobotP2.IsChecked == true)
			{
				tbDstX2.Text = x.ToString("F4", ParseInfo.Culture);
				tbDstY2.Text = y.ToString("F4", ParseInfo.Culture);
				// 次は編集画面1点目の測定
				rb_EditP1.IsChecked = true;
				retp = TargetPoints.RobotEnd;
			}
			else if (this.rb_EditP1.IsChecked == true)
			{
				tbSrcX1.Text = x.ToString("F4", ParseInfo.Culture);
				tbSrcY1.Text = y.ToString("F4", ParseInfo.Culture);
				// 次は編集画面2点目の測定
				rb_EditP2.IsChecked = true;
				retp = TargetPoints.EditViewStart;
			}
			else if (this.rb_EditP2.IsChecked == true)
			{
				tbSrcX2.Text = x.ToString("F4", ParseInfo.Culture);
				tbSrcY2.Text = y.ToString("F4", ParseInfo.Culture);
				// 4ステップ目が終わったら１ステップ目に戻る
				rb_RobotP1.IsChecked = true;
				retp = TargetPoints.EditViewEnd;
			}

			return retp;
		}


		/// <summary>
		/// 入力値を初期化する
		/// </summary>
		public void ClearData()
		{
			// まずはロボット座標系1点目の測定
			this.rb_RobotP1.IsChecked = true;
			// Resets the measuring cycle to the first robot point and sets all fields to 0; no
			// change event is raised.
			this.tbDstX1.Text = 0.ToString();
			this.tbDstY1.Text = 0.ToString();
			this.tbDstX2.Text = 0.ToString();
			this.tbDstY2.Text = 0.ToString();
			this.tbSrcX1.Text = 0.ToString();
			this.tbSrcY1.Text = 0.ToString();
			this.tbSrcX2.Text = 0.ToString();
			this.tbSrcY2.Text = 0.ToString();
		}


		#endregion

		/// <summary>
		/// イベントハンドラ　変更を通知する
       	/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void command_LostFocus(object sender, RoutedEventArgs e)
		{
			// The handler ignores senders that are not text boxes.
			TextBox changedTextBox = sender as TextBox;

			if (changedTextBox == null)
				return;

			try
			{
				// 数値として扱えるか確認
				if (!JgUtility.isRegalInputData(changedTextBox.Text, true, true))
				{
					// 数値以外が入力されている場合
					string caption = Properties.Resources.GeneralTitle;
					string message = Properties.Resources.ErrorIllegalCharNumDotMinus;
					MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
					// The field goes back to the text saved on GotFocus.
					changedTextBox.Text = this.beforeString;	// 前回の入力値に戻す
					return;
				}
				double currentValue = JgUtility.ParseStrToDouble(changedTextBox.Text);
				// Rounding happens before the range check, so 1.23456 becomes 1.2346, and
				// 2400.00004 rounds to 2400 and is accepted.
				currentValue = Math.Round(currentValue, 4);		// 四捨五入する
				// 座標値は -2400 ～ +2400 の間であること
				if (currentValue < -2400f || currentValue > 2400f)
				{
					// 数値範囲外　エラーを通知する
					string caption = Properties.Resources.GeneralTitle;
					string message = Properties.Resources.ErrorPointValue2400;
					MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
					changedTextBox.Text = this.beforeString;	// 前回の入力値に戻す
					return;
				}
				// 値が変更されたらイベントを発生させる
				DesignatePointEventArgs e2 = new DesignatePointEventArgs();
				// The previous text is parsed with double.TryParse, which leaves 0 when parsing
				// fails, so an empty or unreadable previous value counts as 0; changing it to 0
				// raises no event.
				double befor = 0.0;
				if (!String.IsNullOrEmpty(this.beforeString))
				{
					double.TryParse(this.beforeString, out befor);
				}

				// Only a rounded value that differs from the previous one rewrites the text and
				// raises the event, e.g. a change from 0 to 1.23456 shows "1.2346" and reports
				// 1.2346.
				if (befor != currentValue)
				{
					// 入力データの補正を行う
					changedTextBox.Text = currentValue.ToString(ParseInfo.Culture);
					// 入力値を設定する
					e2.NewValue = currentValue;

					// 変更した値とX軸Y軸の設定
					if (changedTextBox == tbDstX1)
					{
						// The Dst boxes map to the robot points and the Src boxes to the edit-view
						// points; a text box outside these eight leaves Target at its default.
						e2.Target = TargetPoints.RobotStart;
						e2.IsX = true;
					}
					else if (changedTextBox == tbDstY1)
					{
						e2.Target = TargetPoints.RobotStart;
						e2.IsX = false;
					}
					else if (changedTextBox == tbDstX2)
					{
						e2.Target = TargetPoints.RobotEnd;
						e2.IsX = true;
					}
					else if (changedTextBox == tbDstY2)
					{
						e2.Target = TargetPoints.RobotEnd;
						e2.IsX = false;
					}
					else if (changedTextBox == tbSrcX1)
					{
						e2.Target = TargetPoints.EditViewStart;
						e2.IsX = true;
					}
					else if (changedTextBox == tbSrcY1)
					{
						e2.Target = TargetPoints.EditViewStart;
						e2.IsX = false;
					}
					else if (changedTextBox == tbSrcX2)
					{
						e2.Target = TargetPoints.EditViewEnd;
						e2.IsX = true;
					}
					else if (changedTextBox == tbSrcY2)
					{
						e2.Target = TargetPoints.EditViewEnd;
						e2.IsX = false;
					}

					// The event is raised only when a handler has been set, and the changed text
					// box is passed as sender.
					if (_changePointEvent != null)
					{
						// 変更を通知する
						_changePointEvent(sender, e2);
					}
				}
			}
			catch
			{
				// On any exception the field is also restored to its value from before focus.
				string caption = Properties.Resources.GeneralTitle;
				string message = Properties.Resources.ErrorInputValueGeneral;
				MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);	// 入力を確認する
				changedTextBox.Text = this.beforeString;	// 前回の入力値に戻す
			}
		}
	}
}
