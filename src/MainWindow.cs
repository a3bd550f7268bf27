/*
 * Sets up the editing window: stacked page, grid and edit canvases inside a scroll viewer, with
 * rulers, a grid, a background image and shape layers drawn by helper manager objects. It keeps
 * all of them lined up as the zoom and scroll position change. The constructor applies the saved
 * language and window geometry, builds the managers, then sets zoom 1.0, which runs
 * UpdateViewScaleBase followed by UpdateViewAllCanvas. On load it hooks the window message
 * procedure and tries to pair with a window found by the sync manager. Mouse and key handlers
 * select ranges, add points to new shapes or move line ends, and static flags hold display toggles
 * that other classes can read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Win32;

namespace fenvovo
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// One wheel notch. Integer division turns MouseWheelEventArgs.Delta into zoom steps: 240
        /// gives 2, -120 gives -1, and a partial delta of 60 gives 0.
        /// </summary>
        private const int WHEEL_DELTA = 120;
        /// <summary>
        /// Standard Win32 insert-after handles and SWP_ flags for the SetWindowPos import below.
        /// </summary>
        private const int HWND_TOPMOST = -1;
        private const int HWND_TOP = 0;
        private const int HWND_NOTOPMOST = -2;
        private const int HWND_BOTTOM = 1;
        private const int SWP_NOSIZE = 0x0001;
        private const int SWP_NOMOVE = 0x0002;
        private const int SWP_NOACTIVATE = 0x0010;
        private const int SWP_SHOWWINDOW = 0x0040;
        private const int WAIT_TIME = 60000;   // 60sec

        #region 変数定義

        /// <summary>
        /// These managers are created once in the constructor. The shape manager is built from the
        /// canvas and render managers, so those two must exist first.
        /// </summary>
        private RootLabel rootLabel;
        private RulerMng rulerMng;
        private GridMng gridMng;
        private JGShapeMng shapeMng;                ///< 図形管理クラス
        private CanvasMng canvasMng;
        private RenderMng renderMng;
        private SyncMng syncMng;

        private MemoryStream memStreamData; ///imageパネルのBitmapデータを保持

        /// <summary>
        /// UpdateBkImage multiplies these by JgScale.ActualScale to size bkImage, so they hold the
        /// image size before zoom.
        /// </summary>
        private double imageOriginalHeight;     //< 元の画像の高さ(canvas単位)
        private double imageOriginalWidth;      //< 元の画像の幅(canvas単位)

        /// <summary>
        /// The dashed rubber-band rectangle. It is shown on left mouse down in edit or tooloffset
        /// mode and hidden again if that handler fails.
        /// </summary>
        private Rectangle rectSelect;
        /// <summary>
        /// Set true when a range-select drag starts, and cleared if the mouse-down handler throws.
        /// </summary>
        private bool isDrag;
        /// <summary>
        /// Anchor point of the drag, in edit_Canvas coordinates. SelectRange pairs it with the
        /// current pointer to form the selection rectangle.
        /// </summary>
        private Point dragOffset;
        private bool isMoved;

        /// <summary>
        /// The display toggles are static, so every window shares them and other classes can read
        /// them without an instance. UpdateViewScrollPos passes isShowGrid to the grid manager.
        /// </summary>
        private static bool isShowGrid = false;
        public static bool IsShowGrid
        {
            get { return MainWindow.isShowGrid; }
            set { MainWindow.isShowGrid = value; }
        }

        private static bool isShowMain = true;
        public static bool IsShowMain
        {
            get { return MainWindow.isShowMain; }
            set { MainWindow.isShowMain = value; }
        }

        private static bool isShowSupport = false;
        public static bool IsShowSupport
        {
            get { return MainWindow.isShowSupport; }
            set { MainWindow.isShowSupport = value; }
        }

        private static bool isShowImport = false;
        public static bool IsShowImport
        {
            get { return MainWindow.isShowImport; }
            set { MainWindow.isShowImport = value; }
        }

        private static bool isShowOffline = false;
        public static bool IsShowOffline
        {
            get { return MainWindow.isShowOffline; }
            set { MainWindow.isShowOffline = value; }
        }

        private static bool isShowPointNo = false;
        public static bool IsShowPointNo
        {
            get { return MainWindow.isShowPointNo; }
            set { MainWindow.isShowPointNo = value; }
        }

        /// <summary>
        /// Created once in the constructor.
        /// </summary>
        private GreyscaleEffect effect = null;

        private static bool isWindowClosing = false;
        public static bool IsWindowClosing
        {
            get { return MainWindow.isWindowClosing; }
            set { MainWindow.isWindowClosing = value; }
        }
        private ImageSettingsDlg m_imageSettingsDlg;

        /// <summary>
        /// Win32 SetWindowPos. A nonzero return means success.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        private static extern uint SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int width, int height, int flags);

        private SyncWaitDlg m_writeEndDlg;                      ///< 送信完了待機ダイアログ
        private SyncWaitDlg m_readEndDlg;                       ///< 読み込み完了待機ダイアログ
        /// <summary>
        /// Flags for the send and read wait dialogs declared above.
        /// </summary>
        private bool m_isWaitCanceled;
        private bool m_isWaitEnd;                               ///< true:あり, false:なし
        private bool m_isWaitSuccessed;                         ///< true:成功, false:失敗
        private PointChangeDlg m_pointChangeDlg;

        #endregion 変数定義

        #region イベント処理(true表示するウィンドウ固有のプロセス)

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainWindow()
        {
            // Every setup step is inside this try. Any exception shows the generic initialization
            // error, and the window keeps whatever parts were built before the failure.
            try
            {
                // Written first because the culture line below reads it back. The resource culture
                // therefore ends up equal to App.strCulture.
                fenvovo.Properties.Settings.Default.appLanguage = App.strCulture;
                //デバッギング初期化
                DebugMng.CreateConsole();
                Console.WriteLine("start process");
                //リソースファイルから値を取る前に言語設定
                fenvovo.Properties.Resources.Culture = System.Globalization.CultureInfo.GetCultureInfo(fenvovo.Properties.Settings.Default.appLanguage);
                fenvovo.Properties.Settings.Default.gridCode = App.m_gridCode;
                InitializeComponent();

                // The saved position is always restored. A saved height or width is applied only
                // when it is above zero, so a zero or negative value keeps the size from the XAML.
                this.Top = fenvovo.Properties.Settings.Default.windowTop;
                this.Left = fenvovo.Properties.Settings.Default.windowLeft;
                if (fenvovo.Properties.Settings.Default.windowHeight > 0)
                {
                    this.Height = fenvovo.Properties.Settings.Default.windowHeight;
                }

                if (fenvovo.Properties.Settings.Default.windowWidth > 0)
                {
                    this.Width = fenvovo.Properties.Settings.Default.windowWidth;
                }

                // The scale must be initialized before UpdateViewScaleNum and the managers use
                // JgScale conversions.
                JgScale.Initialize();
                //描画マネージャー作成
                this.renderMng = new RenderMng(this.renderImage,this.renderImageMove);
                //原点ラベル
                this.rootLabel = new RootLabel(this.LabelImage);
                //定規マネージャ初期化
                this.rulerMng = new RulerMng(this.ruler_x, this.ruler_y);

                //グリッドマネージャ初期化
                this.gridMng = new GridMng(this.grid_Canvas);
                //キャンバスマネージャ初期化
                this.canvasMng = new CanvasMng(this.edit_Canvas);
                //図形マネージャ初期化
                this.shapeMng = new JGShapeMng(this.canvasMng, this.renderMng);
                this.shapeMng.GridCode = App.m_gridCode;
                this.shapeMng.IsEnableExecImg = ProjectMng.ToolIsShow;
                //編集画面通信ポインタ初期化
                this.syncMng = new SyncMng(this);

                //選択範囲ラインを編集キャンバスに追加
                InitializeSelectRectangle();

                // Needs every manager created above, because it runs UpdateViewAllCanvas, which
                // touches the shape, render, ruler, grid and root-label managers.
                UpdateViewScaleNum(1.0);
                this.effect = new GreyscaleEffect();
                // Overriding the default on Timeline itself lowers the desired frame rate of every
                // animation in the process to 10 per second.
                Timeline.DesiredFrameRateProperty.OverrideMetadata(
                    typeof(Timeline),
                    new FrameworkPropertyMetadata { DefaultValue = 10 });

                // Focus goes to the scroll viewer so its KeyDown and PreviewKeyDown handlers
                // receive Escape and arrow keys.
                this.editScrollViewer.Focus();

                // The toggles and the title show the state the settings start with; before this
                // only a click or a peer sync set them.
                UpdateEditLayerControl();
                UpdateEditShapeControl(AppSettings.ActiveEditMode);
                SyncMakePointType();
                SyncGridIntervalSnap();
                btShowMain.IsChecked = mnuShowMain.IsChecked = MainWindow.IsShowMain;
                this.Title = Properties.Resources.WindowTitle;

                // Opens a project path passed at start-up, after the view is fully set up.
                if (App.paramPath != null)
                {
                    this.OpenProject(App.paramPath);
                }
            }
            catch (Exception ex)
            {
                string strTitle = fenvovo.Properties.Resources.GeneralTitle;
                string strMessage = fenvovo.Properties.Resources.ErrorWindowInitialize;
                MessageBox.Show(strMessage, strTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// 拡大縮小を元にCanvasのサイズと配置位置を更新
        /// </summary>
        private void UpdateViewAllCanvas()
        {
            // The page, grid and edit canvases get the same page size in pixels and the same
            // margin, so they overlap exactly. The margin is a pixel border around the page.
            this.page_Canvas.Width = this.grid_Canvas.Width = this.edit_Canvas.Width = JgScale.MmToPixelNoOffset(ProjectMng.PageWidth());
            this.page_Canvas.Height = this.grid_Canvas.Height = this.edit_Canvas.Height = JgScale.MmToPixelNoOffset(ProjectMng.PageHeight());
            this.page_Canvas.Margin = new Thickness(ProjectMng.PageMarginPixel);
            this.grid_Canvas.Margin = new Thickness(ProjectMng.PageMarginPixel);
            this.edit_Canvas.Margin = new Thickness(ProjectMng.PageMarginPixel);

            // Re-read from the project on every refresh, so a project change to the tool display
            // shows up at the next zoom.
            shapeMng.IsEnableExecImg = ProjectMng.ToolIsShow;
            shapeMng.SetExecimgStroke();

            this.UpdateBkImage();
            this.UpdateViewScrollPos();

            this.shapeMng.UpdatePaths();
            // Import-layer shapes are redrawn one by one with UpdateOnePath, in addition to
            // UpdatePaths.
            this.shapeMng.JgImportShapeList.ForEach(a => {
                this.shapeMng.UpdateOnePath(a);
            });

            // The bitmap is rendered after the paths are rebuilt, so it reflects the new scale.
            this.UpdateRenderBitmap();
            this.rootLabel.UpdateRootLabel();
        }

        private void UpdateBkImage()
        {
            // Scale and rotation share the project's rotate center, converted from mm to pixels.
            ScaleTransform st = new ScaleTransform(ProjectMng.ImageScale, ProjectMng.ImageScale, JgScale.MmToPixelNoOffset(ProjectMng.RotateCenterX), JgScale.MmToPixelNoOffset(ProjectMng.RotateCenterY));

            RotateTransform rt = new RotateTransform();
            rt.CenterX = JgScale.MmToPixelNoOffset(ProjectMng.RotateCenterX);
            rt.CenterY = JgScale.MmToPixelNoOffset(ProjectMng.RotateCenterY);
            // The project angle is inverted before use because WPF rotates clockwise for positive
            // angles. For example, 30 becomes 330. Zero is kept as 0 rather than 360.
            if (ProjectMng.RotateAngle != 0)
            {
                rt.Angle = 360 - ProjectMng.RotateAngle;
            }
            else
            {
                rt.Angle = 0;
            }

            // 背景画像
            bkImage.Width = imageOriginalWidth * (double)JgScale.ActualScale;
            bkImage.Height = imageOriginalHeight * (double)JgScale.ActualScale;

            // Page origin in pixels. When an axis is reversed, the negated maximum is used instead
            // of the minimum.
            double posX = JgScale.MmToPixelNoOffset(ProjectMng.PageMinPosX);
            if(ProjectMng.IsNeedReverseHorizontal == true)
            {
                posX = JgScale.MmToPixelNoOffset(ProjectMng.PageMaxPosX) * -1;
            }
            double posY = JgScale.MmToPixelNoOffset(ProjectMng.PageMinPosY);
            if(ProjectMng.IsNeedReverseVertical == true)
            {
                posY = JgScale.MmToPixelNoOffset(ProjectMng.PageMaxPosY) * -1;
            }
            // Places the image relative to the page origin. For example, with ImageOffsetX at 20
            // px, a margin of 10 and posX of 100, the left margin is 20 + 10 - 100 = -70.
            bkImage.Margin = new Thickness(
                JgScale.MmToPixelNoOffset(ProjectMng.ImageOffsetX) + ProjectMng.PageMarginPixel - posX,
                    JgScale.MmToPixelNoOffset(ProjectMng.ImageOffsetY) + ProjectMng.PageMarginPixel - posY,
                0, 0);

            // Rotation is added first and scaling second, so the image is rotated and then scaled
            // about the same center.
            TransformGroup tg = new TransformGroup();
            tg.Children.Add(rt);
            tg.Children.Add(st);
            bkImage.RenderTransform = tg;
            bkImage.Opacity = ProjectMng.ImageOpacity;
        }

        private void UpdateViewScrollPos()
        {
            // Forces a layout pass so the offsets, extent and viewport read below reflect any size
            // change made just before.
            this.editScrollViewer.UpdateLayout();

            double offsetHorizon = 0.0;
            double offsetVertical = 0.0;
            int offsetToolHorizon = 0;
            int offsetToolVertical = 0;
            int rootPositionX = 0;
            int rootPositionY = 0;

            // Pixel position of the mm origin, rounded to whole pixels so rulers and grid stay on
            // pixel boundaries.
            rootPositionX = (int)Math.Round(JgScale.MmToPixel(0.0, true));       //原点座標からオフセット値
            rootPositionY = (int)Math.Round(JgScale.MmToPixel(0.0, false));      //原点座標からオフセット値

            // The negated scroll offset plus the page margin is where the page's top-left sits in
            // the viewport. For example, an offset of 250 with a margin of 50 gives -200.
            offsetHorizon = this.editScrollViewer.HorizontalOffset * -1;
            offsetVertical = this.editScrollViewer.VerticalOffset * -1;
            offsetToolHorizon = (int)Math.Round(offsetHorizon) + ProjectMng.PageMarginPixel;
            offsetToolVertical = (int)Math.Round(offsetVertical) + ProjectMng.PageMarginPixel;

            //目盛りのマージン設定
            rulerMng.UpdateScrollPos(offsetToolHorizon + rootPositionX, offsetToolVertical + rootPositionY);

            //グリッドの表示位置更新
            gridMng.UpdateGridPos(offsetToolHorizon, offsetToolVertical, rootPositionX, rootPositionY, MainWindow.isShowGrid);

            //描画部分更新
            renderMng.UpdateOffsetPos(editScrollViewer.ExtentWidth, editScrollViewer.ExtentHeight, editScrollViewer.HorizontalOffset, editScrollViewer.VerticalOffset, ProjectMng.PageMarginPixel);
            // Visible area in page-relative pixels, stored in static ToolShapeInfo.Viewport. For
            // example, an offset of 250 with a margin of 50 gives an X of 200.
            double pageMargin = ProjectMng.PageMarginPixel;
            double orgX = this.editScrollViewer.HorizontalOffset - pageMargin;
            double orgY = this.editScrollViewer.VerticalOffset - pageMargin;
            double width = this.editScrollViewer.ViewportWidth;
            double height = this.editScrollViewer.ViewportHeight;
            Point vp = new Point(orgX, orgY);
            Size vsz = new Size(width, height);
            ToolShapeInfo.Viewport = new Rect(vp, vsz);
        }

        /// <summary>
        /// 表示スケールに従って画面のUI要素を更新(zoom増減)
        /// </summary>
        private void UpdateViewScaleZoom(int zoom)
        {
            // Steps the zoom by the wheel count. The base update must run before
            // UpdateViewAllCanvas, because it reads the old extent before the canvases are
            // resized.
            JgScale.ZoomScale(zoom);
            this.UpdateViewScaleBase();
            this.UpdateViewAllCanvas();
        }

        /// <summary>変更時引数付
        /// 表示スケールに従って画面のUI要素を更新(数値指定)
        /// </summary>
        private void UpdateViewScaleNum(double scale)
        {
            // Sets an absolute zoom, then follows the same two-step update as UpdateViewScaleZoom.
            JgScale.SetSettingScale(scale);
            this.UpdateViewScaleBase();
            this.UpdateViewAllCanvas();
        }

        /// <summary>
        /// 表示スケールに従って画面のUI要素を更新　ベース部分
        /// </summary>
        private void UpdateViewScaleBase()
        {
            // The scroll position is kept as a fraction of the current extent so it can be
            // re-applied at the new scale.
            double offsetPercentH = this.editScrollViewer.HorizontalOffset / this.editScrollViewer.ExtentWidth;
            double offsetPercentV = this.editScrollViewer.VerticalOffset / this.editScrollViewer.ExtentHeight;
            double old_scale = (double)JgScale.ActualScale;
            JgScale.UpdateScaleInfo();
            double new_scale = (double)JgScale.ActualScale;
            if (new_scale != old_scale)
            {
                // Only the page part of the extent scales; the margin on both sides stays fixed.
                // For example, extent 1100, margin 50, old scale 1.0 and new scale 2.0 give (1000
                // / 1.0) * 2.0 + 100 = 2100. A fraction of 0.25 then scrolls to 525.
                double newWidth = (this.editScrollViewer.ExtentWidth - (ProjectMng.PageMarginPixel * 2)) / old_scale;
                newWidth = (newWidth * new_scale) + (ProjectMng.PageMarginPixel * 2);
                double newScrollPosH = (offsetPercentH * newWidth);

                double newHeight = (this.editScrollViewer.ExtentHeight - (ProjectMng.PageMarginPixel * 2)) / old_scale;
                newHeight = (newHeight * new_scale) + (ProjectMng.PageMarginPixel * 2);
                double newScrollPosV = (offsetPercentV * newHeight);
                this.editScrollViewer.ScrollToHorizontalOffset(newScrollPosH);
                this.editScrollViewer.ScrollToVerticalOffset(newScrollPosV);
            }
            // Shows the setting scale as a percentage with ParseInfo.Culture formatting. For
            // example, 1.5 is shown as "Zoom:150%".
            this.tblZoom.Text = String.Format(ParseInfo.Culture, "Zoom:{0}%", JgScale.GetSettingScale() * 100);
        }

        private void UpdateRenderBitmap()
        {
            renderMng.RenderBitmap();
        }

        private void InitializeSelectRectangle()
        {
            this.rectSelect = new Rectangle();
            this.rectSelect.Fill = null;
            this.rectSelect.Stroke = Brushes.LimeGreen;
            this.rectSelect.StrokeThickness = 1.5;
            // The dash pattern, in multiples of stroke thickness, is a 5-long dash, a 2 gap, a 2
            // dot and a 2 gap, which draws a dash-dot line.
            DoubleCollection dc = new DoubleCollection();
            dc.Add(5);
            dc.Add(2);
            dc.Add(2);
            dc.Add(2);

            this.rectSelect.HorizontalAlignment = HorizontalAlignment.Left;
            this.rectSelect.VerticalAlignment = VerticalAlignment.Top;
            this.rectSelect.StrokeDashArray = dc;
            // Added to the edit canvas hidden; mouse down makes it visible with zero size.
            this.canvasMng.AddSelectRectangle(this.rectSelect);
            this.rectSelect.Visibility = System.Windows.Visibility.Hidden;
        }

        //範囲選択
        private void SelectRange(Point pt)
        {
            double left, top, right, bottom;
            // Orders the anchor and the current point so that left <= right and top <= bottom for
            // any drag direction. For example, anchor (100,50) and point (40,80) give left 40,
            // right 100, top 50 and bottom 80.
            if (pt.X > dragOffset.X)
            {
                left = dragOffset.X;
                right = pt.X;
            }
            else
            {
                left = pt.X;
                right = dragOffset.X;
            }

            if (pt.Y > dragOffset.Y)
            {
                top = dragOffset.Y;
                bottom = pt.Y;
            }
            else
            {
                top = pt.Y;
                bottom = dragOffset.Y;
            }

            // Every shape is deselected first, so the range replaces the selection rather than
            // adding to it.
            shapeMng.SetSelectAllShapes(false, LayerType.none);

            //[SHIFT]はアクティブレイヤーのみ選択
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                // With Shift held and no active layer, nothing ends up selected, because the
                // selection was already cleared.
                if( AppSettings.ActiveLayer != LayerType.none )
                {
                    this.shapeMng.SetSelectRange(left, top, right, bottom, AppSettings.ActiveLayer);
                }
            }
            else
            {
                shapeMng.SetSelectRange(left, top, right, bottom, LayerType.none);
            }
        }

        private void editScrollViewe_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape is handled only while the main or support layer is active. It aborts the
            // shape being edited and sets ToolShapeInfo.IsCancel.
            if (e.Key == Key.Escape)
            {
                if(AppSettings.ActiveLayer == LayerType.main || AppSettings.ActiveLayer == LayerType.support)
                {
                    //Escキーで図形編集作業中止
                    if (this.shapeMng != null)
                    {
                        this.shapeMng.AbortEditShape();
                        ToolShapeInfo.IsCancel = true;
                        e.Handled = true;
                    }
                }
            }
        }

        private void editScrollViewer_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The preview event arrives before the scroll viewer's own arrow-key scrolling.
            // Handling arrows here therefore moves the selected shapes instead of scrolling, but
            // only when the active layer has a selection.
            if (this.shapeMng != null && this.shapeMng.IsExistsSelectedItemOnActiveLayer() == true)
            {
                // While points are being changed, every key is swallowed whenever a selection
                // exists.
                if (AppSettings.IsPointChanging)
                {
                    e.Handled = true;
                    return;
                }
                //移動処理を実施
                if (e.Key == Key.Right || e.Key == Key.Left || e.Key == Key.Up || e.Key == Key.Down)
                {
                    ShapeMoveByKey(e.Key);
                    e.Handled = true;
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //ウィンドウメッセージ処理・・・ATPアプリケーションとの通信
            var helper = new System.Windows.Interop.WindowInteropHelper(this);
            var src = System.Windows.Interop.HwndSource.FromHwnd(helper.Handle);
            src.AddHook(new System.Windows.Interop.HwndSourceHook(wndProc));

            syncMng.OwnerWindowHandle = helper.Handle;
            this.syncMng.SetWindowProp();
            List<WindowInfo> JRCWindows = this.syncMng.GetJRCWindows();

            // A sync code of -1 means no particular partner was requested. A parse failure closes
            // the window.
            double syncCode = 0;
            int jrcIndex = 0;
            System.IntPtr jrcHandle = System.IntPtr.Zero;
            bool isSyncSuccessed = false;
            try
            {
                syncCode = JgUtility.ParseStrToDouble(App.strSyncCode);
            }
            catch (Exception ex)
            {
                this.Close();
            }

            //指定の同期コードから、JRC部位パネル編集画面へ接続するケース
            if(syncCode != -1)
            {
                jrcIndex = 0;
                // Linear search by sync code. When nothing matches, jrcIndex ends equal to Count,
                // which the check below detects.
                for( ; jrcIndex < JRCWindows.Count; jrcIndex++)
                {
                    if(JRCWindows[jrcIndex].SyncCode == syncCode)
                    {
                        jrcHandle = JRCWindows[jrcIndex].WindowHandle;
                        break;
                    }
                }

                // A requested code that matches no window is treated as an initialization failure,
                // and the window is closed.
                if( jrcIndex >= JRCWindows.Count)
                {
                    string strTitle = fenvovo.Properties.Resources.GeneralTitle;
                    string strMessage = fenvovo.Properties.Resources.ErrorWindowInitialize;
                    MessageBox.Show(strMessage, strTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    this.Close();
                    return;
                }

                bool ret = this.syncMng.SyncStartRequest(jrcHandle);
                if(ret == true)
                {
                    isSyncSuccessed = true;
                }
                else
                {
                    MessageBox.Show(this, this.syncMng.SyncErrorMessage, Properties.Resources.GeneralTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    this.Close();
                    return;
                }
            }
            else
            {
                //JRC部位パネル編集画面が見当たらないなら、同期コードを用意して待機
                if (JRCWindows.Count == 0)
                {
                    this.syncMng.CreateSyncCode();
                }
                //見当たるならそこから選択
                else if (JRCWindows.Count == 1)
                {
                    bool ret = this.syncMng.SyncStartRequest(JRCWindows[0].WindowHandle);
                    if (ret == false)
                    {
                        this.syncMng.CreateSyncCode();
                    }
                    else
                    {
                        isSyncSuccessed = true;
                    }
                }
                else
                {
                    MessageBox.Show(this, Properties.Resources.MsgSelectSyncTarget);
                    // The choice repeats after each failed request, showing the sync manager's
                    // error message. It stops on success or when the dialog is cancelled, and a
                    // cancel falls back to creating a code.
                    while (true)
                    {
                        SelectSyncDlg dlg = new SelectSyncDlg();
                        dlg.Owner = this;
                        dlg.listView1.ItemsSource = JRCWindows;
                        bool? result = dlg.ShowDialog();
                        if (result != true)
                        {
                            break;
                        }
                        bool ret = this.syncMng.SyncStartRequest(dlg.SelectedWindow.WindowHandle);
                        if (ret == true)
                        {
                            isSyncSuccessed = true;
                            break;
                        }
                        else
                        {
                            MessageBox.Show(this, this.syncMng.SyncErrorMessage, Properties.Resources.GeneralTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    if (isSyncSuccessed == false)
                    {
                        this.syncMng.CreateSyncCode();
                    }
                }
            }

            // After a successful pairing, the sync command handler runs directly with null
            // arguments.
            if (isSyncSuccessed == true)
            {
                ExecutedJRCSync(null, null);
            }
        }

        private void editScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                // Scroll offsets are snapped to whole pixels, matching the rounded positions
                // UpdateViewScrollPos gives the rulers and grid.
                int hvalue = (int)Math.Round(editScrollViewer.HorizontalOffset);
                editScrollViewer.ScrollToHorizontalOffset(hvalue);
                int vvalue = (int)Math.Round(editScrollViewer.VerticalOffset);
                editScrollViewer.ScrollToVerticalOffset(vvalue);

                UpdateViewScrollPos();
                // Paths are rebuilt and the bitmap re-rendered for the new viewport. Any exception
                // is only logged to the console.
                this.shapeMng.UpdatePaths();
                UpdateRenderBitmap();
            }
            catch (Exception ex)
            {
                Console.WriteLine("err editScrollViewer_ScrollChanged");
            }
        }

        private void editScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Same refresh as scrolling, without the pixel snapping.
                UpdateViewScrollPos();
                this.shapeMng.UpdatePaths();
                UpdateRenderBitmap();
            }
            catch (Exception ex)
            {
                Console.WriteLine("err editScrollViewer_SizeChanged");
            }
        }

        private void editScrollViewer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                //キャンバスの横スクロール
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    // Shift scrolls sideways by the raw delta, so wheel-up (a positive delta)
                    // moves left.
                    double newPosition = this.editScrollViewer.HorizontalOffset - e.Delta;
                    this.editScrollViewer.ScrollToHorizontalOffset(newPosition);
                    e.Handled = true;
                }
                //キャンバスの拡大縮小
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    // Ctrl zooms by whole notches. With neither key held the event stays
                    // unhandled, and the scroll viewer scrolls vertically as usual.
                    int zoom = e.Delta / MainWindow.WHEEL_DELTA;
                    //表示サイズを更新
                    UpdateViewScaleZoom(zoom);
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("err editScrollViewer_MouseWheel");
            }
        }

        private void editScrollViewer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender is captured during a drag so that move and release events still arrive
            // outside it.
            UIElement canvas = sender as UIElement;
            try
            {
                //部位ラベル機能の場合
                if (AppSettings.IsPointChanging)
                {
                    if (AppSettings.ActiveEditMode == EditMode.changePoints)
                    {
                        JgPoint pt = this.shapeMng.GetPointForMake();
                        double ptX = pt.X; double ptY = pt.Y;
                        // When the horizontal axis is not X, only the values sent to the dialog
                        // are swapped. The line ends below receive pt unswapped.
                        if (ProjectMng.IsAxisHorizontalX == false)
                        {
                            double swapVal = ptX;
                            ptX = ptY;
                            ptY = swapVal;
                        }

                        // The dialog result selects which end of the robot line or the edit-view
                        // line takes the point. That path is then redrawn, and any other result
                        // changes nothing.
                        TargetPoints result = this.sendPointDataToTransformDlg(ptX, ptY);
                        JgShape updateRobotLine = null;
                        switch (result)
                        {
                            case TargetPoints.RobotStart:
                                updateRobotLine = this.shapeMng.JgRobotLine;
                                if (updateRobotLine != null)
                                {
                                    updateRobotLine.Pt1.X = pt.X;
                                    updateRobotLine.Pt1.Y = pt.Y;
                                    this.shapeMng.UpdateOnePath(updateRobotLine);
                                }
                                break;
                            case TargetPoints.RobotEnd:
                                updateRobotLine = this.shapeMng.JgRobotLine;
                                if (updateRobotLine != null)
                                {
                                    updateRobotLine.Pt2.X = pt.X;
                                    updateRobotLine.Pt2.Y = pt.Y;
                                    this.shapeMng.UpdateOnePath(updateRobotLine);
                                }
                                break;
                            case TargetPoints.EditViewStart:
                                updateRobotLine = this.shapeMng.JgEditViewLine;
                                if (updateRobotLine != null)
                                {
                                    updateRobotLine.Pt1.X = pt.X;
                                    updateRobotLine.Pt1.Y = pt.Y;
                                    this.shapeMng.UpdateOnePath(updateRobotLine);
                                }
                                break;
                            case TargetPoints.EditViewEnd:
                                updateRobotLine = this.shapeMng.JgEditViewLine;
                                if (updateRobotLine != null)
                                {
                                    updateRobotLine.Pt2.X = pt.X;
                                    updateRobotLine.Pt2.Y = pt.Y;
                                    this.shapeMng.UpdateOnePath(updateRobotLine);
                                }
                                break;
                        }
                    }
                    e.Handled = true;
                    return;
                }

                //編集の場合
                if (AppSettings.ActiveEditMode == EditMode.edit || AppSettings.ActiveEditMode == EditMode.tooloffset )
                {
                    //複数作成モードかどうかで処理切り替え
                    this.isDrag = true;
                    this.dragOffset = e.GetPosition(edit_Canvas);
                    canvas.CaptureMouse();
                    this.rectSelect.Width = 0;
                    this.rectSelect.Height = 0;
                    this.rectSelect.Visibility = System.Windows.Visibility.Visible;
                    this.isMoved = false;
                    this.UpdateRenderBitmap();
                }
                else if(AppSettings.ActiveEditMode != EditMode.order && AppSettings.ActiveEditMode != EditMode.tooloffset )
                {
                    //それ以外であれば、新規作成を開始する
                    shapeMng.SetSelectAllShapes(false, LayerType.none);
                    shapeMng.AddPointForMake();
                    shapeMng.UpdateSelectionState();
                    this.UpdateRenderBitmap();
                }
                e.Handled = true;
            }
            catch (Exception ex)
            {
                // Resets the drag state so a failure does not leave the mouse captured or the
                // rectangle visible.
                isDrag = false;
                canvas.ReleaseMouseCapture();
                rectSelect.Visibility = Visibility.Hidden;
                Console.WriteLine("err editScrollViewer_MouseLeftButtonDown");
            }
        }

        #endregion
    }
}
