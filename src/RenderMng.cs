/*
 * Renders the drawing's shapes into two WPF bitmaps the size of the primary screen. Each bitmap is
 * shown by its own Image control: one for the main view and one overlay for shapes being moved.
 * The constructor builds the bitmaps, brushes and pens. SetRenderShapeList must hand over the
 * shape lists before any render, and UpdateOffsetPos places both images for the current scroll and
 * sets the render offset. RenderBitmap and RenderBitmapForMove each open a DrawingVisual, clear
 * their bitmap, build StreamGeometry from shape coordinates, close the context and render the
 * visual into the bitmap. Coordinates are converted from millimetres to pixels and shifted by the
 * render offset, and anything outside the bitmap rectangle is culled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace fenvovo {
    /// <summary>レンダリング（描画処理）クラス</summary>
    internal class RenderMng {

        /// <summary>形状管理クラス参照</summary>
        private JGShapeMng shapeMng = null;
        /// <summary>形状管理クラスのデータ参照メンバ（電園線）</summary>
        private List<JgShape> shapeListRef = null;
        /// <summary>形状管理クラスのデータ参照メンバ（電支線）</summary>
        private List<JgShape> supportListRef = null;
        /// <summary>形状管理クラスのデータ参照メンバ（電図工）</summary>
        private List<JgShape> importListRef = null;
        /// <summary>形状管理クラスのデータ参照メンバ（移動中）</summary>
        private List<JgShape> moveListRef = null;

        /// <summary>描画用イメージコントロール（主レイヤー）</summary>
        private System.Windows.Controls.Image renderImageMain = null;
        /// <summary>描画用イメージコントロール（移動中）</summary>
        private System.Windows.Controls.Image renderImageMove = null;
        /// <summary>ビットマップレンダラークラス（主レイヤー）</summary>
        private RenderTargetBitmap renderBmp = null;
        /// <summary>描画ビジュアル用オブジェクト（主レイヤー）</summary>
        private DrawingVisual drawingVisual = null;
        /// <summary>描画コンテキスト用オブジェクト（主レイヤー）</summary>
        private DrawingContext drawingContext = null;
        /// <summary>ビットマップレンダラークラス（移動中）</summary>
        private RenderTargetBitmap renderBmpForMove = null;
        /// <summary>描画ビジュアル用オブジェクト（移動中）</summary>
        private DrawingVisual drawingVisualForMove = null;
        /// <summary>描画コンテキスト用オブジェクト（移動中）</summary>
        private DrawingContext drawingContextForMove = null;

        /// <summary>主レイヤー描画色ブラシ</summary>
        private Brush m_brushMain = null;
        /// <summary>製図中形状（ブロック・ゾーン）主レイヤー描画色ブラシ</summary>
        private Brush m_brushExecImg = null;
        /// <summary>支レイヤー描画色ブラシ</summary>
        private Brush m_brushSub = null;
        /// <summary>電図工レイヤー描画色ブラシ</summary>
        private Brush m_brushImport = null;
        /// <summary>選択中描画色ブラシ</summary>
        private Brush m_brushSelect = null;
        /// <summary>移動中描画色ブラシ</summary>
        private Brush m_brushMove = null;
        /// <summary>オフライン情報描画色ブラシ</summary>
        private Brush m_brushOffline = null;
        /// <summary>亀甲描画色ブラシ（主）</summary>
        private Brush m_brushFillForMain = null;
        /// <summary>乱塗り描画色ブラシ（主）</summary>
        private Brush m_brushFillForMainZig = null;
        /// <summary>亀甲描画色ブラシ（支）</summary>
        private Brush m_brushFillForSupport = null;
        /// <summary>乱塗り描画色ブラシ（支）</summary>
        private Brush m_brushFillForSupportZig = null;
        /// <summary>亀甲描画色ブラシ（移動）</summary>
        private Brush m_brushFillForMove = null;
        /// <summary>連続編成線図形：始点描画色ブラシ</summary>
        private Brush m_brushStartPoint = null;
        /// <summary>連続編成線図形：終点描画色ブラシ</summary>
        private Brush m_brushEndPoint = null;

        /// <summary>描画ペン（主レイヤー）</summary>
        private Pen penMain = null;
        /// <summary>描画ペン（製図中形状（ブロック・ゾーン）主レイヤー）</summary>
        private Pen penExecImg = null;
        /// <summary>描画ペン（支レイヤー）</summary>
        private Pen penSub = null;
        /// <summary>描画ペン（電図工レイヤー）</summary>
        private Pen penImport = null;
        /// <summary>描画ペン（選択中レイヤー）</summary>
        private Pen penSelect = null;
        /// <summary>描画ペン（移動中レイヤー）</summary>
        private Pen penMove = null;
        /// <summary>描画ペン（オフライン情報ペン）</summary>
        private Pen penOffline = null;

        /// <summary>オフセットX</summary>
        private double offsetX = 0d;
        /// <summary>オフセットY</summary>
        private double offsetY = 0d;

        /// <summary>マージンX</summary>
        private double marginX = 0d;
        /// <summary>マージンY</summary>
        private double marginY = 0d;
        /// <summary>編集ウィンドウマージン</summary>
        private double marginEditCanvas = 0d;
        /// <summary>描画実オフセットX</summary>
        private double renderOffsetX = 0d;
        /// <summary>描画実オフセットY</summary>
        private double renderOffsetY = 0d;

        /// <summary>描画領域サイズ（プライマリスクリーンの幅・高さ）</summary>
        private int dispSizeX = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
        /// <summary>
        /// Both sizes are read from the primary screen once, in field initializers. These run
        /// before the constructor body, so the values are already set when InitializeObject sizes
        /// the bitmaps. Every culling test, margin correction and visibility rectangle in this
        /// class uses this same pair, and nothing here updates them afterwards.
        /// </summary>
        private int dispSizeY = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="main">主レイヤー描画用WPFコントロール</param>
        /// <param name="move">移動時描画用WPFコントロール</param>
        public RenderMng(System.Windows.Controls.Image main, System.Windows.Controls.Image move) {
            // Both controls must be non-null. InitializeObject, called next, immediately sets
            // their Width, Height and Source to the bitmaps it creates.
            renderImageMain = main;
            renderImageMove = move;
            InitializeObject();
        }

        /// <summary>
        /// 形状管理オブジェクト参照をセット
        /// </summary>
        /// <param name="_shapeMng">形状管理オブジェクト</param>
        /// <param name="mainList">形状リスト参照（線路）</param>
        /// <param name="subList">形状リスト参照（支線）</param>
        /// <param name="importList">形状リスト参照（電図工）</param>
        /// <param name="moveList">形状リスト参照（移動中）</param>
        public void SetRenderShapeList(JGShapeMng _shapeMng, List<JgShape> mainList, List<JgShape> subList, List<JgShape> importList, List<JgShape> moveList) {
            // Only references are kept. Shapes added to or removed from the caller's lists later
            // show up on the next render without calling this again. Every render path reads these
            // fields, so this must run before the first RenderBitmap or RenderBitmapForMove.
            // RenderBitmap also calls members of shapeMng, so that argument must be set as well.
            shapeMng = _shapeMng;
            shapeListRef = mainList;
            supportListRef = subList;
            importListRef = importList;
            moveListRef = moveList;
        }

        /// <summary>
        /// レンダリング済み画像の表示オフセットを更新
        /// </summary>
        /// <param name="scrollviewWidth">ウィンドウ幅</param>
        /// <param name="scrollviewHeight">ウィンドウ高</param>
        /// <param name="scrollX">スクロールオフセットX</param>
        /// <param name="scrollY">スクロールオフセットY</param>
        /// <param name="editMargin">編集ウィンドウマージン</param>
        public void UpdateOffsetPos(double scrollviewWidth, double scrollviewHeight, double scrollX, double scrollY, double editMargin) {
            //スクロールバー位置のコピー
            offsetX = scrollX;
            // The raw scroll position is kept only to feed the renderOffset formulas at the end of
            // this method.
            offsetY = scrollY;
            //スクロールバー位置からマージンに適正値を変換
            marginX = scrollX;
            // The bitmap starts out placed where the visible part of the canvas begins, that is,
            // at the scroll position.
            marginY = scrollY;
            //余白設定
            marginEditCanvas = editMargin;
            //表示座標調整
            if ((scrollX) + dispSizeX > (scrollviewWidth)) {
                // A screen-sized bitmap placed at the scroll position would run past the canvas
                // width, so it is pulled back until its right edge meets the canvas edge. Example:
                // canvas width 3000, screen 1920, scroll 1500 gives 1500 + 1920 = 3420 > 3000, so
                // marginX becomes 3000 - 1920 = 1080.
                marginX = (scrollviewWidth) - dispSizeX;

                // A canvas narrower than the screen gives a negative margin here. It is clamped to
                // 0 so the image starts at the canvas origin.
                if (marginX < 0d) {
                    marginX = 0d;
                }
            }
            // Same correction on the vertical axis, using the canvas height and the screen height.
            if ((scrollY) + dispSizeY > (scrollviewHeight)) {
                marginY = (scrollviewHeight) - dispSizeY;

                // Negative vertical margins are clamped to 0 for the same reason as on the
                // horizontal axis.
                if (marginY < 0d) {
                    marginY = 0d;
                }
            }
            // 表示座標の変更
            this.renderImageMain.Margin = new Thickness(marginX, marginY, 0d, 0d);
            // Both images share one margin, so the move overlay stays aligned pixel for pixel over
            // the main image.
            this.renderImageMove.Margin = new Thickness(marginX, marginY, 0d, 0d);
            // offsetX cancels out, so this equals marginX - marginEditCanvas. Every draw call
            // subtracts it from the MmToPixel result to get a bitmap pixel. Example: marginX 1080
            // and an edit margin of 20 give 1060, so a shape whose converted x is 1100 lands at
            // bitmap x 40.
            renderOffsetX = offsetX - marginEditCanvas - (offsetX - marginX);
            // Vertical counterpart: this equals marginY - marginEditCanvas.
            renderOffsetY = offsetY - marginEditCanvas - (offsetY - marginY);
        }

        /// <summary>
        /// 移動時の描画用ビットマップレンダリング
        /// </summary>
        public void RenderBitmapForMove() {
            // RenderOpen starts a new content list for the overlay visual, replacing what the
            // previous move render drew. Every helper called below writes into
            // drawingContextForMove, so they must run between this call and Close.
            drawingContextForMove = drawingVisualForMove.RenderOpen();
            // Clear wipes the overlay bitmap first, because RenderTargetBitmap.Render paints over
            // the pixels already there. Without it, earlier move frames would remain visible.
            renderBmpForMove.Clear();
            // Move-area fills are drawn first so the dashed outlines added next stay on top of
            // them.
            RenderBitmapSubForMoveFillArea();
            // Endpoint squares are on for moving shapes. With isSelect false, only move-list
            // entries whose IsSelected is false are outlined, and they use the dashed move pen.
            RenderBitmapSub(RenderPathType.forMove, true, false);
            // A DrawingVisual's content is committed only when its context is closed, so Close has
            // to come before Render.
            drawingContextForMove.Close();
            renderBmpForMove.Render(drawingVisualForMove);
        }
        /// <summary>
        /// 描画用ビットマップレンダリング
        /// </summary>
        public void RenderBitmap() {
            // Same open, clear, draw, close, render cycle as the move overlay, but on the main
            // bitmap. Draw order below sets the stacking, with later layers painted over earlier
            // ones.
            drawingContext = drawingVisual.RenderOpen();
            renderBmp.Clear();
            // Support and main area fills go underneath every outline on this bitmap.
            RenderBitmapSubForFillArea();

            //電図工レイヤー　表示OFF時は描画しない
            if (MainWindow.IsShowImport == true) {
                // Import shapes are drawn in two passes: unselected ones with the blue import pen,
                // then selected ones with the select pen, so selected outlines sit on top.
                // Endpoint squares are off in both passes.
                RenderBitmapSub(RenderPathType.import, false, false);
                RenderBitmapSub(RenderPathType.import, false, true);
                // The selected import shape's coloured start and end squares are added only while
                // the main layer is active and the shape manager's auto-connect flag is on. A null
                // result from GetSelectOneItem skips them.
                if (AppSettings.ActiveLayer == LayerType.main) {
                    //電図工の状態表示
                    if (shapeMng.EnableImportAutoConnect == true) {
                        //選択中の図形
                        var shape = shapeMng.GetSelectOneItem(LayerType.import);

                        //選択中の図形引数チェック
                        if (shape != null) {
                            //選択中図形の描画
                            RenderBitmapPoints(shape, penSelect);

                        }
                    }
                }
            }
            //支線表示OFF、あるいは操作中のレイヤーが支線の場合はレンダリングしない
            if (AppSettings.ActiveLayer != LayerType.support && MainWindow.IsShowSupport == true) {
                // Support shapes are skipped while support is the active layer, just as main
                // shapes below are skipped while main is active. The shapes of whichever of these
                // two layers is active are therefore not drawn on this bitmap.
                RenderBitmapSub(RenderPathType.support, false, false);
                RenderBitmapSub(RenderPathType.support, false, true);
            }
            //オフラインはメインレイヤー表示中のみレンダリングする
            if ((MainWindow.IsShowMain == true) && (MainWindow.IsShowOffline == true)) {
                // Dashed links between unconnected shape ends are drawn above support outlines and
                // below main outlines.
                RenderBitmapSubForOffline();
            }
            //主レイヤー
            if (AppSettings.ActiveLayer != LayerType.main && MainWindow.IsShowMain == true) {
                // Main shapes are drawn last among the outlines, unselected then selected. With
                // the tool display on, RenderBitmapSub also adds a wide translucent stroke beneath
                // each pass.
                RenderBitmapSub(RenderPathType.online, false, false);
                RenderBitmapSub(RenderPathType.online, false, true);
            }
            //線番号
            if ((MainWindow.IsShowMain == true) && (MainWindow.IsShowPointNo == true) && (shapeMng.IsMisMatchWithCPoints == false)) {
                // Point numbers come last so the text is above every line. They are skipped while
                // the shape manager's mismatch flag is set, since every label reads a PointNo from
                // the shapes' extensions.
                RenderPointNo(shapeListRef);
            }
            // The visual's new content only reaches the bitmap once the context has been closed.
            drawingContext.Close();
            renderBmp.Render(drawingVisual);

        }

        /// <summary>
        /// オブジェクトの初期化・設定
        /// </summary>
        private void InitializeObject() {
            //製図単位はミリメートル

            this.drawingVisual = new DrawingVisual();
            // The bitmap size equals the primary screen in pixels. At 96 DPI one
            // device-independent unit is one pixel, so MmToPixel results can be used as bitmap
            // coordinates directly. RenderTargetBitmap accepts only the Pbgra32 format.
            renderBmp = new RenderTargetBitmap(
                dispSizeX,
                dispSizeY,
                96d, //ピクセル/インチ
                96d, //ピクセル/インチ
                PixelFormats.Pbgra32);
            // The Image control is sized to the bitmap so it shows it at 1:1. UpdateOffsetPos
            // later positions it through its Margin.
            renderImageMain.Width = dispSizeX;
            renderImageMain.Height = dispSizeY;
            renderImageMain.Source = renderBmp;

            // The overlay has its own visual and bitmap of the same size, so move previews can be
            // redrawn without touching the main bitmap.
            this.drawingVisualForMove = new DrawingVisual();
            this.renderBmpForMove = new RenderTargetBitmap(
                dispSizeX,
                dispSizeY,
                96d, //ピクセル/インチ
                96d, //ピクセル/インチ
                PixelFormats.Pbgra32);
            this.renderImageMove.Width = dispSizeX;
            this.renderImageMove.Height = dispSizeY;
            this.renderImageMove.Source = this.renderBmpForMove;

            // Predefined Brushes values are shared frozen instances. The brushes whose Opacity is
            // set below are new SolidColorBrush objects instead.
            m_brushMain = Brushes.Black;
            m_brushExecImg = new SolidColorBrush(Colors.LightBlue);
            // At 0.5 opacity the wide stroke drawn under the main outlines lets what lies beneath
            // it show through.
            m_brushExecImg.Opacity = 0.5d;
            m_brushSub = Brushes.DarkGoldenrod;
            m_brushImport = Brushes.Blue;
            m_brushSelect = Brushes.LimeGreen;
            m_brushMove = Brushes.BlueViolet;
            m_brushOffline = Brushes.DarkGray;

            // Area fill brushes use 0.3 opacity. The rectangles and circles filled with them are
            // drawn under the outlines on both bitmaps.
            m_brushFillForMain = new SolidColorBrush(Colors.Blue);
            m_brushFillForMain.Opacity = 0.3d;
            m_brushFillForMainZig = new SolidColorBrush(Colors.BlueViolet);
            m_brushFillForMainZig.Opacity = 0.3d;
            m_brushFillForSupport = new SolidColorBrush(Colors.Yellow);
            m_brushFillForSupport.Opacity = 0.3d;
            m_brushFillForSupportZig = new SolidColorBrush(Colors.OrangeRed);
            m_brushFillForSupportZig.Opacity = 0.3d;
            m_brushFillForMove = new SolidColorBrush(Colors.LimeGreen);
            m_brushFillForMove.Opacity = 0.3d;

            // These colours fill the start (Pt1) and end (Pt2) squares of the selected import
            // shape in RenderBitmapPoints.
            m_brushStartPoint = Brushes.LightBlue;
            m_brushEndPoint = Brushes.PaleVioletRed;

            // All outline pens are 1 pixel wide except penExecImg.
            penMain = new Pen(m_brushMain, 1d);
            //工具サイズの表示幅
            penExecImg = new Pen(m_brushExecImg, JgScale.MmToPixel(ProjectMng.ToolSize, true));
            // penExecImg's width starts at the tool size converted from millimetres to pixels and
            // is overwritten from ExecimgStroke on every main-layer render. Because it is not
            // frozen, it can be changed in place. Round caps extend each stroke end by half the
            // width.
            penExecImg.StartLineCap = PenLineCap.Round;
            penExecImg.EndLineCap = PenLineCap.Round;
            penSub = new Pen(m_brushSub, 1d);
            penImport = new Pen(m_brushImport, 1d);
            penSelect = new Pen(m_brushSelect, 1d);
            penMove = new Pen(m_brushMove, 1d);
            // Dashed pens set moving shapes and offline links apart from the solid layer outlines.
            penMove.DashStyle = DashStyles.Dash;
            penOffline = new Pen(m_brushOffline, 1d);
            penOffline.DashStyle = DashStyles.Dash;
        }

        /// <summary>
        /// 製図中形状の描画処理サブ
        /// </summary>
        /// <param name="type">レンダリング対象種別</param>
        /// <param name="isRenderPt">端点描画フラグ</param>
        /// <param name="isSelect">選択中形状の描画フラグ</param>
        private StreamGeometry RenderBitmapSubExecImg(RenderPathType type, bool isRenderPt, bool isSelect) {
            // The geometry is always built from the main shape list. It is stroked by
            // RenderBitmapSub with the wide translucent penExecImg under the main outlines.
            List<JgShape> list = this.shapeListRef;
            // EvenOdd has no visible effect, because the geometry is drawn with a pen and no fill
            // brush.
            var geometory = new StreamGeometry();
            geometory.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext ctx = geometory.Open()) {
                //描画ループ
                foreach (JgShape shape in list) {
                    //state:選択中であり、引数の選択指定あり、または
                    //state:非選択中であり、非選択の指定あり
                    if (isSelect == shape.IsSelected) {
                        // The cases follow RenderBitmapSub's geometry except for points: a point
                        // is passed to RenderLine as a zero-length line from Pt1 to Pt1 instead of
                        // as a square.
                        switch (shape.ShapeType) {
                            //点図形の場合

                            case ShapeType.point:
                                //点描画
                                RenderLine(ctx,
                                    JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                                    JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY);

                                // The zero-length line is still subject to RenderLine's visibility
                                // test.
                                break;
                            //線図形の場合
                            case ShapeType.line:
                                //線描画
                                RenderLine(ctx,
                                    JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                                    JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY);
                                //線終端描画指定あり
                                if (isRenderPt == true) {
                                    RenderPoint(ctx,
                                    JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY);
                                    RenderPoint(ctx,
                                    JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY);
                                }
                                // Line endpoint squares are added only when isRenderPt is set.
                                // Main-layer renders pass false.
                                break;
                            //円図形の場合
                            case ShapeType.ellipse:
                                //円描画
                                if (shape.Pt2.Extend == null || shape.Pt2.Extend.Speed == 360) {
                                    // A full circle uses Pt1 and Pt2 as opposite ends of a
                                    // diameter, the same rule RenderBitmapSub applies.
                                    RenderEllipse(ctx,
                                        JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                                        JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY);
                                    //円終端描画指定あり
                                    if (isRenderPt == true) {
                                        RenderPoint(ctx,
                                        JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY);
                                        RenderPoint(ctx,
                                        JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY);
                                        RenderPoint(ctx,
                                        JgScale.MmToPixel((shape.Pt1.X + shape.Pt2.X) / 2, true) - renderOffsetX,
                                        JgScale.MmToPixel((shape.Pt1.Y + shape.Pt2.Y) / 2, false) - renderOffsetY);
                                    }
                                }
                                else {
                                    // Otherwise the arc points come from EllipseConvertArc,
                                    // exactly as in RenderBitmapSub. A failed conversion adds
                                    // nothing for this shape.
                                    double new_X3 = 0, new_Y3 = 0, new_X4 = 0, new_Y4 = 0; //回転後の座標

                                    //楕円の始点終点を変換する
                                    bool outCome = JgMath.EllipseConvertArc(shape.Pt1.X, shape.Pt1.Y, shape.Pt3.X, shape.Pt3.Y, shape.Pt2.Extend.Speed, ref new_X3, ref new_Y3, ref new_X4, ref new_Y4);

                                    if (outCome == true) {
                                        RenderArc(ctx,
                                            JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                            JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                                            JgScale.MmToPixel(new_X3, true) - renderOffsetX,
                                            JgScale.MmToPixel(new_Y3, false) - renderOffsetY,
                                            JgScale.MmToPixel(new_X4, true) - renderOffsetX,
                                            JgScale.MmToPixel(new_Y4, false) - renderOffsetY);
                                        //円終端描画指定あり
                                        if (isRenderPt == true) {
                                            RenderPoint(ctx,
                                            JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                            JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY);
                                            RenderPoint(ctx,
                                            JgScale.MmToPixel(new_X3, true) - renderOffsetX,
                                            JgScale.MmToPixel(new_Y3, false) - renderOffsetY);
                                            RenderPoint(ctx,
                                            JgScale.MmToPixel(new_X4, true) - renderOffsetX,
                                            JgScale.MmToPixel(new_Y4, false) - renderOffsetY);
                                        }
                                    }
                                }
                                // Arcs fall back to a straight Pt1 to Pt2 line when Arc3ptCheck
                                // returns false, as in RenderBitmapSub.
                                break;
                            //円弧図形の場合
                            case ShapeType.arc:
                                //引数の３点において直線判定の場合
                                if (JgMath.Arc3ptCheck(shape.Pt1.X, shape.Pt1.Y, shape.Pt2.X, shape.Pt2.Y, shape.Pt3.X, shape.Pt3.Y) == false) {
                                    //線描画
                                    RenderLine(ctx,
                                        JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                                        JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY);
                                }
                                else {
                                    //円弧描画
                                    RenderArc(ctx,
                                        JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                                        JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY,
                                        JgScale.MmToPixel(shape.Pt3.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt3.Y, false) - renderOffsetY);
                                }
                                //円弧終端描画指定あり
                                if (isRenderPt == true) {
                                    RenderPoint(ctx,
                                    JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY);
                                    RenderPoint(ctx,
                                    JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY);
                                    RenderPoint(ctx,
                                    JgScale.MmToPixel(shape.Pt3.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt3.Y, false) - renderOffsetY);
                                }
                                break;
                            //上記以外
                            default:
                                break;

                        }
                    }
                }
            }
            // Freezing makes the geometry read-only before it is handed to DrawGeometry.
            geometory.Freeze();
            return geometory;
        }

        /// <summary>
        /// 描画処理サブ
        /// </summary>
        /// <param name="type">レンダリング対象種別</param>
        /// <param name="isRenderPt">端点描画フラグ</param>
        /// <param name="isSelect">選択中形状の描画フラグ</param>
        private void RenderBitmapSub(RenderPathType type, bool isRenderPt, bool isSelect) {

            // The render type picks both the source list and the default pen. Any other type
            // returns without drawing anything.
            List<JgShape> list;
            Pen pen = null;
            switch (type) {
                //線路
                case RenderPathType.online:
                    list = shapeListRef;
                    pen = penMain;
                    break;
                //支線
                case RenderPathType.support:
                    list = supportListRef;
                    pen = penSub;
                    break;
                //電図工
                case RenderPathType.import:
                    list = importListRef;
                    pen = penImport;
                    break;
                //移動時
                case RenderPathType.forMove:
                    list = moveListRef;
                    pen = penMove;
                    break;
                //上記以外
                default:
                    return;
            }

            //選択中ペン引数チェック
            if (isSelect == true) {
                // Selected shapes are always outlined with the green select pen, whatever their
                // layer.
                pen = penSelect;
            }
            // All shapes of one pass go into a single StreamGeometry, drawn with one DrawGeometry
            // call. EvenOdd has no visible effect, because no fill brush is passed.
            StreamGeometry geometory = new StreamGeometry();
            geometory.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext ctx = geometory.Open()) {
                //描画ループ
                foreach (JgShape shape in list) {
                    //state:選択中であり、引数の選択指定あり、または
                    //state:非選択中であり、非選択の指定あり
                    if (isSelect == shape.IsSelected) {
                        // A shape is drawn in this pass only when its IsSelected equals isSelect.
                        // Calling once with false and once with true therefore covers every shape
                        // exactly once. A point becomes a 4×4 square around Pt1.
                        switch (shape.ShapeType) {
                            //点図形の場合

                            case ShapeType.point:
                                //点描画
                                RenderPoint(ctx,
                                    JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY);
                                // Shapes with any other ShapeType reach the default case and add
                                // nothing.
                                break;

                            //線図形の場合
                            case ShapeType.line:
                                //線描画
                                RenderLine(ctx,
                                    JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                                    JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY);
                                //線終端描画指定あり
                                if (isRenderPt == true) {
                                    RenderPoint(ctx,
                                    JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY);
                                    RenderPoint(ctx,
                                    JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY);
                                }
                                break;
                            //円図形の場合
                            case ShapeType.ellipse:
                                //円描画
                                if (shape.Pt2.Extend == null || shape.Pt2.Extend.Speed == 360) {
                                    // A full circle is drawn when Pt2 has no extension or its
                                    // Speed is 360. RenderEllipse treats Pt1 and Pt2 as opposite
                                    // ends of a diameter and takes their midpoint as the centre.
                                    RenderEllipse(ctx,
                                        JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                                        JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY);
                                    //円終端描画指定あり
                                    if (isRenderPt == true) {
                                        // With endpoint squares on, squares go at Pt1, Pt2 and the
                                        // centre, computed as the millimetre midpoint before
                                        // conversion. Example: Pt1 (0,0) and Pt2 (10,0) put the
                                        // third square at (5,0).
                                        RenderPoint(ctx,
                                        JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY);
                                        RenderPoint(ctx,
                                        JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY);
                                        RenderPoint(ctx,
                                        JgScale.MmToPixel((shape.Pt1.X + shape.Pt2.X) / 2, true) - renderOffsetX,
                                        JgScale.MmToPixel((shape.Pt1.Y + shape.Pt2.Y) / 2, false) - renderOffsetY);
                                    }
                                }
                                else {
                                    // Otherwise Pt1, Pt3 and the Speed value are turned into two
                                    // further points. RenderArc then receives Pt1 and those two
                                    // points as its three points.
                                    double new_X3 = 0, new_Y3 = 0, new_X4 = 0, new_Y4 = 0; //回転後の座標

                                    //楕円の始点終点を変換する
                                    bool outCome = JgMath.EllipseConvertArc(shape.Pt1.X, shape.Pt1.Y, shape.Pt3.X, shape.Pt3.Y, shape.Pt2.Extend.Speed, ref new_X3, ref new_Y3, ref new_X4, ref new_Y4);

                                    // When the conversion reports failure, the shape adds nothing,
                                    // not even endpoint squares.
                                    if (outCome == true) {
                                        RenderArc(ctx,
                                            JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                            JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                                            JgScale.MmToPixel(new_X3, true) - renderOffsetX,
                                            JgScale.MmToPixel(new_Y3, false) - renderOffsetY,
                                            JgScale.MmToPixel(new_X4, true) - renderOffsetX,
                                            JgScale.MmToPixel(new_Y4, false) - renderOffsetY);
                                        //円終端描画指定あり
                                        if (isRenderPt == true) {
                                            // Endpoint squares for a partial ellipse go on Pt1 and
                                            // the two converted points, not on the stored Pt2 or
                                            // Pt3.
                                            RenderPoint(ctx,
                                            JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                            JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY);
                                            RenderPoint(ctx,
                                            JgScale.MmToPixel(new_X3, true) - renderOffsetX,
                                            JgScale.MmToPixel(new_Y3, false) - renderOffsetY);
                                            RenderPoint(ctx,
                                            JgScale.MmToPixel(new_X4, true) - renderOffsetX,
                                            JgScale.MmToPixel(new_Y4, false) - renderOffsetY);
                                        }
                                    }
                                }
                                // The arc case below sends the shape to a straight Pt1 to Pt2 line
                                // when Arc3ptCheck returns false. Otherwise RenderArc gets Pt1,
                                // Pt2 and Pt3.
                                break;
                            //円弧図形の場合
                            case ShapeType.arc:
                                //引数の３点において直線判定の場合
                                if (JgMath.Arc3ptCheck(shape.Pt1.X, shape.Pt1.Y, shape.Pt2.X, shape.Pt2.Y, shape.Pt3.X, shape.Pt3.Y) == false) {
                                    //線描画
                                    RenderLine(ctx,
                                        JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                                        JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY);
                                }
                                else {
                                    //円弧描画
                                    RenderArc(ctx,
                                        JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                                        JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY,
                                        JgScale.MmToPixel(shape.Pt3.X, true) - renderOffsetX,
                                        JgScale.MmToPixel(shape.Pt3.Y, false) - renderOffsetY);
                                }
                                //円弧終端描画指定あり
                                if (isRenderPt == true) {
                                    // Arc endpoint squares go on all three stored points,
                                    // including when only the straight Pt1 to Pt2 line was drawn.
                                    RenderPoint(ctx,
                                    JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY);
                                    RenderPoint(ctx,
                                    JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY);
                                    RenderPoint(ctx,
                                    JgScale.MmToPixel(shape.Pt3.X, true) - renderOffsetX,
                                    JgScale.MmToPixel(shape.Pt3.Y, false) - renderOffsetY);
                                }
                                break;
                            //上記以外
                            default:
                                break;
                        }
                    }
                }
            }
            // Frozen before drawing. The geometry is used only by the DrawGeometry call below.
            geometory.Freeze();
            // Move-mode geometry goes to the overlay context, which is open only inside
            // RenderBitmapForMove. Every other type draws to the main context, which is open only
            // inside RenderBitmap.
            if (type == RenderPathType.forMove) {
                drawingContextForMove.DrawGeometry(null, pen, geometory);
            }
            else {
                //製図中図形の描画　ブロックまたはゾーンの場合だけ描く
                //描画
                if ((type == RenderPathType.online) && (ProjectMng.ToolIsShow == true)) {
                    penExecImg.Thickness = shapeMng.ExecimgStroke;  // kept current by SetExecimgStroke (tool settings, zoom)
                    // The wide tool stroke is drawn before the main outlines, so they appear over
                    // it. It is rebuilt with the same isSelect value, so the unselected and
                    // selected passes each add their own wide stroke.
                    drawingContext.DrawGeometry(null, penExecImg, RenderBitmapSubExecImg(type, isRenderPt, isSelect));
                }

                // Outline drawn with the layer pen or, for the selected pass, the select pen.
                drawingContext.DrawGeometry(null, pen, geometory);
            }
        }

        /// <summary>
        /// オフライン情報表示
        /// </summary>
        private void RenderBitmapSubForOffline() {
            // These hold the last unconnected start and end coordinates in millimetres, carried
            // across loop iterations.
            double startscendX = 0d, startscendY = 0d;
            double endscendX = 0d, endscendY = 0d;
            // first stays true until the first unconnected start is met, because there is no
            // earlier free end to link from.
            bool first = true;

            StreamGeometry geometory = new StreamGeometry();
            geometory.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext ctx = geometory.Open()) {
                //描画ループ
                foreach (JgShape shape in shapeListRef) {
                    // For each shape whose start is not connected, a dashed link is drawn from the
                    // most recent free end seen on an earlier shape to this start. Example: A with
                    // a free end followed by B with a free start gives one line from A's end to
                    // B's start.
                    if (shape.IsConnectStartSide == false) {
                        //始端側の座標を取得
                        shape.GetJcsStartSide(ref startscendX, ref startscendY);
                        if (first == false) {
                            //線描画
                            RenderLine(ctx,
                                JgScale.MmToPixel(endscendX, true) - renderOffsetX,
                                JgScale.MmToPixel(endscendY, false) - renderOffsetY,
                                JgScale.MmToPixel(startscendX, true) - renderOffsetX,
                                JgScale.MmToPixel(startscendY, false) - renderOffsetY);
                        }
                        else {
                            // The first free start only clears the flag. No link is drawn to it.
                            first = false;
                        }
                    }
                    // The end is recorded after the start check. A shape's own free end therefore
                    // only links to a free start on a later shape, never to its own start.
                    if (shape.IsConnectEndSide == false) {
                        //終端側の座標を取得
                        shape.GetJcsEndSide(ref endscendX, ref endscendY);
                    }

                }
            }
            geometory.Freeze();
            // The links are drawn in dashed grey on the main context only. No fill brush is used.
            drawingContext.DrawGeometry(null, penOffline, geometory);
        }

        /// <summary>
        /// レンダリング用線図形サブ（塗りつぶし亀甲）
        /// </summary>
        private void RenderBitmapSubForFillArea() {
            // Support fills are painted before main fills, so main fills sit above them. Each
            // layer is filled only while it is shown.
            if (MainWindow.IsShowSupport == true) {
                this.RenderFillAreas(this.supportListRef, LayerType.support);
            }
            if (MainWindow.IsShowMain == true) {
                this.RenderFillAreas(shapeListRef, LayerType.main);
            }
        }

        /// <summary>
        /// Fills area markers on the move overlay. A move entry whose MirrorShape is a marker point
        /// in the main or support list is paired with that point's neighbours in the same list. The
        /// moving entry uses its own position, and a partner uses its list position, or its
        /// MirrorShape's position when it is selected. The loop index can advance by more than one,
        /// skipping entries whose areas were already filled.
        /// </summary>
        private void RenderBitmapSubForMoveFillArea() {
            for (int i = 0; i < moveListRef.Count; i++) {
                var shape = moveListRef[i];
                // A move entry without a mirror has no list position to pair from, so it is
                // skipped.
                var mirrorShape = shape.MirrorShape;
                if (mirrorShape == null) {
                    continue;
                }
                List<JgShape> searchList = null;
                // The mirror's status picks the list to search. Any status other than online or
                // support skips the entry.
                if (mirrorShape.ShapeStatus == ShapeStatus.online) {
                    searchList = shapeListRef;
                }
                else if (mirrorShape.ShapeStatus == ShapeStatus.support) {
                    searchList = supportListRef;
                }
                if (searchList == null) continue;
                // Only point shapes whose Pt1 has an extension carry a marker type. Every other
                // shape is skipped.
                if (!(mirrorShape.ShapeType == ShapeType.point && mirrorShape.ShapeType == ShapeType.point && mirrorShape.Pt1.Extend != null)) {
                    continue;
                }
                // IndexOf returns -1 when the mirror is not in the list. Each branch's range check
                // below rejects -1.
                int mirrorShapeIndex = searchList.IndexOf(mirrorShape);
                //亀甲線・ズリ線の対応確認
                switch (mirrorShape.Pt1.Extend.TypeJcs) {
                    // A rectangle start marker of either kind needs the very next list entry to be
                    // an AREA_E point.
                    case "RA_S":
                    case "ZA_S":
                        //亀甲線・ズリ線の範囲確認
                        if (0 > mirrorShapeIndex || mirrorShapeIndex >= (searchList.Count - 1)) {
                            continue;
                        }
                        //亀甲線・ズリ線の終端変換
                        var endShape = searchList[mirrorShapeIndex + 1];
                        if (endShape.ShapeType != ShapeType.point || endShape.Pt1.Extend == null || endShape.Pt1.Extend.TypeJcs != "AREA_E") {
                            continue;
                        }
                        var x1 = shape.Pt1.X;
                        var y1 = shape.Pt1.Y;
                        var x2 = endShape.Pt1.X;
                        var y2 = endShape.Pt1.Y;
                        // If the end point is selected, its MirrorShape's coordinates are used
                        // when present. i++ then skips the next move-list entry, even when that
                        // mirror is null. When that entry is the end's copy, the same rectangle is
                        // not filled twice.
                        if (endShape.IsSelected) {
                            if (endShape.MirrorShape != null) {
                                x2 = endShape.MirrorShape.Pt1.X;
                                y2 = endShape.MirrorShape.Pt1.Y;
                            }
                            i++;
                        }
                        // The rectangle spans the moving start and the end. RenderFillRect builds
                        // it from two corners, so either order works.
                        this.RenderFillRect(drawingContextForMove, JgScale.MmToPixel(x1, true) - renderOffsetX, JgScale.MmToPixel(y1, false) - renderOffsetY, JgScale.MmToPixel(x2, true) - renderOffsetX, JgScale.MmToPixel(y2, false) - renderOffsetY, m_brushFillForMove);
                        break;
                    // An end marker pairs with the entry just before it, which must be RA_S or
                    // ZA_S. That start keeps its list position.
                    case "AREA_E":
                        //亀甲線・ズリ線の範囲確認
                        if (!(0 < mirrorShapeIndex && mirrorShapeIndex < searchList.Count)) {
                            continue;
                        }
                        //亀甲線・ズリ線の終端変換
                        var startShape = searchList[mirrorShapeIndex - 1];
                        if (startShape.ShapeType != ShapeType.point || startShape.Pt1.Extend == null || (startShape.Pt1.Extend.TypeJcs != "RA_S" && startShape.Pt1.Extend.TypeJcs != "ZA_S")) {
                            continue;
                        }

                        // Fills from the listed start to the moving end.
                        this.RenderFillRect(drawingContextForMove, JgScale.MmToPixel(startShape.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(startShape.Pt1.Y, false) - renderOffsetY, JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY, m_brushFillForMove);
                        break;
                    // A circle start needs CA_P1 and CA_P2 as the next two entries. The three
                    // points define the filled circle.
                    case "CA_S":
                        //亀甲線・ズリ線の範囲確認
                        if (!(0 <= mirrorShapeIndex && mirrorShapeIndex < searchList.Count - 2)) {
                            continue;
                        }
                        //亀甲線・ズリ線の終端変換（始端側）
                        var endShape1 = searchList[mirrorShapeIndex + 1];
                        var endShape2 = searchList[mirrorShapeIndex + 2];
                        if (endShape1.ShapeType != ShapeType.point || endShape1.Pt1.Extend == null || endShape1.Pt1.Extend.TypeJcs != "CA_P1") {
                            continue;
                        }
                        if (endShape2.ShapeType != ShapeType.point || endShape2.Pt1.Extend == null || endShape2.Pt1.Extend.TypeJcs != "CA_P2") {
                            continue;
                        }
                        var x2_1 = endShape1.Pt1.X;
                        var y2_1 = endShape1.Pt1.Y;
                        var x3_1 = endShape2.Pt1.X;
                        var y3_1 = endShape2.Pt1.Y;
                        // shouldCount counts selected partners that have a mirror. i advances by
                        // that many so their move entries are not processed again.
                        int shouldCount = 0;
                        if (endShape1.IsSelected) {
                            if (endShape1.MirrorShape != null) {
                                shouldCount++;
                                x2_1 = endShape1.MirrorShape.Pt1.X;
                                y2_1 = endShape1.MirrorShape.Pt1.Y;
                            }
                        }
                        if (endShape2.IsSelected) {
                            if (endShape2.MirrorShape != null) {
                                shouldCount++;
                                x3_1 = endShape2.MirrorShape.Pt1.X;
                                y3_1 = endShape2.MirrorShape.Pt1.Y;
                            }
                        }
                        i += shouldCount;
                        this.RenderFillEllipse(drawingContextForMove, JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY, JgScale.MmToPixel(x2_1, true) - renderOffsetX, JgScale.MmToPixel(y2_1, false) - renderOffsetY, JgScale.MmToPixel(x3_1, true) - renderOffsetX, JgScale.MmToPixel(y3_1, false) - renderOffsetY, m_brushFillForMove);
                        break;
                    // CA_P1 needs CA_S right before it and CA_P2 right after it. The start keeps
                    // its list position, and CA_P2 uses its mirror's position when selected.
                    case "CA_P1":
                        //亀甲線・ズリ線の範囲確認
                        if (!(0 < mirrorShapeIndex && mirrorShapeIndex < searchList.Count - 1)) {
                            continue;
                        }
                        //亀甲線・ズリ線の終端変換（始端側）
                        var startShape1 = searchList[mirrorShapeIndex - 1];
                        var endShape3 = searchList[mirrorShapeIndex + 1];
                        if (startShape1.ShapeType != ShapeType.point || startShape1.Pt1.Extend == null || startShape1.Pt1.Extend.TypeJcs != "CA_S") {
                            continue;
                        }
                        if (endShape3.ShapeType != ShapeType.point || endShape3.Pt1.Extend == null || endShape3.Pt1.Extend.TypeJcs != "CA_P2") {
                            continue;
                        }
                        var x3_2 = endShape3.Pt1.X;
                        var y3_2 = endShape3.Pt1.Y;
                        if (endShape3.IsSelected) {
                            if (endShape3.MirrorShape != null) {
                                // Skips one move entry when CA_P2 is selected and has a mirror, as
                                // the CA_S branch does for its partners.
                                i++;
                                x3_2 = endShape3.MirrorShape.Pt1.X;
                                y3_2 = endShape3.MirrorShape.Pt1.Y;
                            }
                        }
                        this.RenderFillEllipse(drawingContextForMove, JgScale.MmToPixel(startShape1.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(startShape1.Pt1.Y, false) - renderOffsetY, JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY, JgScale.MmToPixel(x3_2, true) - renderOffsetX, JgScale.MmToPixel(y3_2, false) - renderOffsetY, m_brushFillForMove);
                        break;
                    // CA_P2 takes both partners from the two entries before it, at their list
                    // positions.
                    case "CA_P2":
                        //亀甲線・ズリ線の範囲確認
                        if (!(1 < mirrorShapeIndex && mirrorShapeIndex < searchList.Count)) {
                            continue;
                        }
                        //亀甲線・ズリ線の終端変換（始端側）
                        var startShape2 = searchList[mirrorShapeIndex - 2];
                        var startShape3 = searchList[mirrorShapeIndex - 1];
                        if (startShape2.ShapeType != ShapeType.point || startShape2.Pt1.Extend == null || startShape2.Pt1.Extend.TypeJcs != "CA_S") {
                            continue;
                        }
                        if (startShape3.ShapeType != ShapeType.point || startShape3.Pt1.Extend == null || startShape3.Pt1.Extend.TypeJcs != "CA_P1") {
                            continue;
                        }
                        this.RenderFillEllipse(drawingContextForMove, JgScale.MmToPixel(startShape2.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(startShape2.Pt1.Y, false) - renderOffsetY, JgScale.MmToPixel(startShape3.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(startShape3.Pt1.Y, false) - renderOffsetY, JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY, m_brushFillForMove);
                        break;
                }
            }
        }

        /// <summary>
        /// 線図形の終点の描画
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="pen"></param>
        private void RenderBitmapPoints(JgShape shape, Pen pen) {
            // Draws onto the main context, so this is only usable inside RenderBitmap, between
            // RenderOpen and Close.
            if (shape == null || pen == null) {
                return;
            }
            DrawingContext targetContext = this.drawingContext;
            // halfLen 3 gives 6-pixel squares. A point at (100,50) covers 97 to 103 by 47 to 53.
            double halfLen = 3d;
            double x1 = 0d, y1 = 0d, x2 = 0d, y2 = 0d;
            switch (shape.ShapeType) {
                case ShapeType.point:
                    break;
                // Only lines and arcs are marked: Pt1 in the start colour and Pt2 in the end
                // colour. For a point, both switches add nothing.
                case ShapeType.line:
                case ShapeType.arc:
                    x1 = JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX;
                    y1 = JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY;
                    x2 = JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX;
                    y2 = JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY;
                    this.RenderFillRect(targetContext, x1 - halfLen, y1 - halfLen, x1 + halfLen, y1 + halfLen,
                        this.m_brushStartPoint);
                    this.RenderFillRect(targetContext, x2 - halfLen, y2 - halfLen, x2 + halfLen, y2 + halfLen,
                        this.m_brushEndPoint);
                    break;
                default:
                    break;
            }
            // The same squares are then outlined with the given pen, using the sized RenderPoint,
            // which drops any that fall outside the bitmap. The fills are culled separately by
            // RenderFillRect's intersection test.
            StreamGeometry geometory = new StreamGeometry();
            geometory.FillRule = FillRule.Nonzero;
            using (StreamGeometryContext ctx = geometory.Open()) {
                switch (shape.ShapeType) {
                    case ShapeType.point:
                        break;
                    case ShapeType.line:
                    case ShapeType.arc:
                        this.RenderPoint(ctx, x1, y1, halfLen);
                        this.RenderPoint(ctx, x2, y2, halfLen);
                        break;
                    default:
                        break;
                }
            }
            geometory.Freeze();
            targetContext.DrawGeometry(null, pen, geometory);
        }

        /// <summary>
        /// 指定レイヤーの亀甲描画
        /// </summary>
        private void RenderFillAreas(List<JgShape> list, LayerType layer) {
            // brush is reassigned for every matched area, so its value from an earlier iteration
            // never carries over.
            Brush brush = null;
            // Stopping at Count - 1 keeps list[i + 1] valid. Empty and one-entry lists draw
            // nothing. Pairs are matched by adjacency only, so a start marker whose next entry is
            // not the expected end is ignored.
            for (int i = 0; i < list.Count - 1; i++) {
                var shape = list[i];
                if (shape.ShapeType != ShapeType.point || shape.Pt1.Extend == null) {
                    continue;
                }
                // RA_S followed by AREA_E fills the rectangle between the two points with the
                // plain layer brush.
                if (shape.Pt1.Extend.TypeJcs == "RA_S") {
                    var nextShape = list[i + 1];
                    if (!(nextShape.ShapeType == ShapeType.point && nextShape.Pt1.Extend != null && nextShape.Pt1.Extend.TypeJcs == "AREA_E")) {
                        continue;
                    }
                    // The support layer gets the support brushes. Any other layer value gets the
                    // main ones.
                    if (layer == LayerType.support) {
                        brush = m_brushFillForSupport;
                    }
                    else {
                        brush = m_brushFillForMain;
                    }
                    this.RenderFillRect(drawingContext, JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY, JgScale.MmToPixel(nextShape.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(nextShape.Pt1.Y, false) - renderOffsetY, brush);
                }
                else if (shape.Pt1.Extend.TypeJcs == "ZA_S") {
                    // ZA_S followed by AREA_E fills the same kind of rectangle with the OrangeRed
                    // or BlueViolet brush.
                    var nextShape = list[i + 1];
                    if (!(nextShape.ShapeType == ShapeType.point && nextShape.Pt1.Extend != null && nextShape.Pt1.Extend.TypeJcs == "AREA_E")) {
                        continue;
                    }
                    if (layer == LayerType.support) {
                        brush = m_brushFillForSupportZig;
                    }
                    else {
                        brush = m_brushFillForMainZig;
                    }
                    this.RenderFillRect(drawingContext, JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY, JgScale.MmToPixel(nextShape.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(nextShape.Pt1.Y, false) - renderOffsetY, brush);
                }
                else if (shape.Pt1.Extend.TypeJcs == "CA_S" && i + 2 < list.Count) {
                    // CA_S also requires i + 2 < Count before reading two entries ahead. CA_S,
                    // CA_P1 and CA_P2 in a row become a circle through the three points, filled
                    // with the same brushes as RA_S.
                    var nextShape = list[i + 1];
                    var nextShape2 = list[i + 2];
                    if (!(nextShape.ShapeType == ShapeType.point && nextShape.Pt1.Extend != null && nextShape.Pt1.Extend.TypeJcs == "CA_P1")) {
                        continue;
                    }
                    if (!(nextShape2.ShapeType == ShapeType.point && nextShape2.Pt1.Extend != null && nextShape2.Pt1.Extend.TypeJcs == "CA_P2")) {
                        continue;
                    }
                    if (layer == LayerType.support) {
                        brush = m_brushFillForSupport;
                    }
                    else {
                        brush = m_brushFillForMain;
                    }
                    this.RenderFillEllipse(drawingContext, JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY, JgScale.MmToPixel(nextShape.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(nextShape.Pt1.Y, false) - renderOffsetY, JgScale.MmToPixel(nextShape2.Pt1.X, true) - renderOffsetX, JgScale.MmToPixel(nextShape2.Pt1.Y, false) - renderOffsetY, brush);
                }
            }
        }

        /// <summary>
        /// 矩形を塗りつぶします。
        /// </summary>
        private void RenderFillRect(DrawingContext targetContext, double startX, double startY, double endX, double endY, Brush fillBrush) {
            // Visibility is an intersection with the bitmap bounds. A rectangle entirely off the
            // bitmap adds nothing.
            Rect drawingArea = new Rect(0d, 0d, dispSizeX, dispSizeY);
            // A Rect built from two points normalizes its corners, so start and end may come in
            // any order.
            Rect drawingRect = new Rect(new Point(startX, startY), new Point(endX, endY));
            var isVisible = drawingArea.IntersectsWith(drawingRect);

            if (isVisible) {
                StreamGeometry myGeometory = new StreamGeometry();
                myGeometory.FillRule = FillRule.Nonzero;
                using (StreamGeometryContext ctx = myGeometory.Open()) {
                    // The figure is filled and closed with unstroked edges. With a null pen only
                    // the fill brush shows.
                    ctx.BeginFigure(new Point(startX, startY), true, true);
                    ctx.LineTo(new Point(startX, endY), false, true);
                    ctx.LineTo(new Point(endX, endY), false, true);
                    ctx.LineTo(new Point(endX, startY), false, true);
                    ctx.LineTo(new Point(startX, startY), false, true);
                    ctx.Close();
                }
                myGeometory.Freeze();
                // Exceptions from DrawGeometry are written to the console and rethrown, so the
                // render that called this still fails.
                try {
                    targetContext.DrawGeometry(fillBrush, null, myGeometory);
                }
                catch (Exception ex) {
                    Console.WriteLine(ex.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// ３点で指定される円を塗りつぶします。
        /// </summary>
        private void RenderFillEllipse(DrawingContext targetContext, double x1, double y1, double x2, double y2, double x3, double y3, Brush fillBrush) {
            double new_X3 = 0, new_Y3 = 0;
            // The circle's centre comes from CenterFrom3pt, which also reports whether one was
            // found. The radius is the distance from that centre to the first point. Example: a
            // centre of (5,0) with first point (0,0) gives radius 5.
            var isCircle = JgMath.CenterFrom3pt(x1, y1, x2, y2, x3, y3, ref new_X3, ref new_Y3);
            if (isCircle) {
                var radius = JgMath.CulcDist(new_X3, new_Y3, x1, y1, true);
                // Drawing is skipped when RectContainsEllipse rejects the circle for the bitmap
                // bounds.
                var isVisible = JgMath.RectContainsEllipse(0, 0, dispSizeX, dispSizeY, new_X3, new_Y3,
                    radius);
                if (isVisible) {
                    StreamGeometry myGeometory = new StreamGeometry();
                    myGeometory.FillRule = FillRule.Nonzero;
                    using (StreamGeometryContext ctx = myGeometory.Open()) {
                        // Two 180° arcs, from the left edge to the right edge and back, make the
                        // full circle, because an arc whose start and end coincide draws nothing.
                        ctx.BeginFigure(new Point(new_X3 - radius, new_Y3), true, false);
                        ctx.ArcTo(new Point(new_X3 + radius, new_Y3), new Size(radius, radius), 180, true, SweepDirection.Clockwise, false, false);
                        ctx.ArcTo(new Point(new_X3 - radius, new_Y3), new Size(radius, radius), 180, true, SweepDirection.Clockwise, false, false);
                        ctx.Close();
                    }
                    myGeometory.Freeze();
                    targetContext.DrawGeometry(fillBrush, null, myGeometory);
                }
            }
            else {
                // When no circle is found, a line from the first to the second point is drawn with
                // only the fill brush and no pen.
                var isVisible = JgMath.RectContainsLine(0, 0, dispSizeX, dispSizeY, x1, y1, x2, y2);
                if (isVisible) {
                    StreamGeometry myGeometory = new StreamGeometry();
                    using (StreamGeometryContext ctx = myGeometory.Open()) {
                        ctx.BeginFigure(new Point(x1, y1), false, false);
                        ctx.LineTo(new Point(x2, y2), true, false);
                        ctx.Close();
                    }
                    myGeometory.Freeze();
                    targetContext.DrawGeometry(fillBrush, null, myGeometory);
                }
            }
        }

        /// <summary>
        /// レンダリングコンテキストを使用して指定座標に点を描画します。
        /// </summary>
        /// <param name="ctx">コンテキスト</param>
        /// <param name="x">描画X座標</param>
        /// <param name="y">描画Y座標</param>
        private void RenderPoint(StreamGeometryContext ctx, double x, double y) {
            // Points outside 0 to dispSize on either axis are skipped. A point inside adds a 4×4
            // square, so (10,10) gives corners (8,8) and (12,12). The figure is flagged filled,
            // but every caller here draws it with a pen and no brush.
            if ((x >= 0) && (x <= (dispSizeX)) && (y >= 0) && (y <= (dispSizeY))) {
                ctx.BeginFigure(new Point(x - 2, y - 2), true, true);
                ctx.LineTo(new Point(x + 2, y - 2), true, false);
                ctx.LineTo(new Point(x + 2, y + 2), true, false);
                ctx.LineTo(new Point(x - 2, y + 2), true, false);
            }
        }

        /// <summary>
        /// レンダリングコンテキストを使用して指定座標に指定サイズの点を描画します。
        /// </summary>
        /// <param name="ctx">コンテキスト</param>
        /// <param name="x">描画X座標</param>
        /// <param name="y">描画Y座標</param>
        /// <param name="size">点の半サイズ</param>
        private void RenderPoint(StreamGeometryContext ctx, double x, double y, double size) {
            // Same square with a half size chosen by the caller. A size of 0 or less adds nothing.
            if ((x >= 0) && (x <= (dispSizeX)) && (y >= 0) && (y <= (dispSizeY)) && (size > 0)) {
                ctx.BeginFigure(new Point(x - size, y - size), true, true);
                ctx.LineTo(new Point(x + size, y - size), true, false);
                ctx.LineTo(new Point(x + size, y + size), true, false);
                ctx.LineTo(new Point(x - size, y + size), true, false);
            }
        }

        /// <summary>
        /// レンダリングコンテキストを使用して指定座標に×印を描画します。
        /// </summary>
        /// <param name="ctx">コンテキスト</param>
        /// <param name="x">描画X座標</param>
        /// <param name="y">描画Y座標</param>
        private void RenderPointEx(StreamGeometryContext ctx, double x, double y) {
            // Adds a small cross of two diagonal strokes from x-1 to x+1 as two unfilled figures.
            // It is skipped outside the bitmap.
            if ((x >= 0) && (x <= (dispSizeX)) && (y >= 0) && (y <= (dispSizeY))) {
                ctx.BeginFigure(new Point(x - 1, y - 1), false, false);
                ctx.LineTo(new Point(x + 1, y + 1), true, false);
                ctx.BeginFigure(new Point(x + 1, y - 1), false, false);
                ctx.LineTo(new Point(x - 1, y + 1), true, false);
            }
        }

        /// <summary>
        /// レンダリングコンテキストを使用して指定座標に線を描画
        /// </summary>
        /// <param name="ctx">コンテキスト</param>
        /// <param name="x1">描画X始点 座標</param>
        /// <param name="y1">描画Y始点 座標</param>
        /// <param name="x2">描画X終点 座標</param>
        /// <param name="y2">描画Y終点 座標</param>
        private void RenderLine(StreamGeometryContext ctx, double x1, double y1, double x2, double y2) {
            //線が描画範囲内かどうか
            var isVisible = JgMath.RectContainsLine(0, 0, dispSizeX, dispSizeY, x1, y1, x2, y2);

            // A line is added only when RectContainsLine accepts it. Each line becomes its own
            // open, unfilled figure.
            if (isVisible == true) {
                ctx.BeginFigure(new Point(x1, y1), false, false);
                ctx.LineTo(new Point(x2, y2), true, false);
            }
        }

        /// <summary>
        /// レンダリングコンテキストを使用して指定座標に円を描画
        /// </summary>
        /// <param name="ctx">コンテキスト</param>
        /// <param name="x1">描画X始点 座標</param>
        /// <param name="y1">描画Y始点 座標</param>
        /// <param name="x2">描画X終点 座標</param>
        /// <param name="y2">描画Y終点 座標</param>
        private void RenderEllipse(StreamGeometryContext ctx, double x1, double y1, double x2, double y2) {
            // The two points are treated as a diameter: the centre is their midpoint and the
            // radius is half their distance. Example: (0,0) and (10,0) give centre (5,0) and
            // radius 5.
            double radius = JgMath.CulcDist(x1, y1, x2, y2, true) / 2;
            double cx = (x1 + x2) / 2, cy = (y1 + y2) / 2;
            //円が描画範囲内かどうか
            var isVisible = JgMath.RectContainsCircleLine(0, 0, dispSizeX, dispSizeY, cx, cy, radius);

            // Culling is done by RectContainsCircleLine on the whole circle.
            if (isVisible == true) {
                // Two clockwise half-circle arcs, x1 to x2 and back to x1, form the whole circle.
                ctx.BeginFigure(new Point(x1, y1), false, false);
                ctx.ArcTo(new Point(x2, y2), new Size(radius, radius), 180, true, SweepDirection.Clockwise, true, false);
                ctx.ArcTo(new Point(x1, y1), new Size(radius, radius), 180, true, SweepDirection.Clockwise, true, false);
            }
        }

        /// <summary>
        /// レンダリングコンテキストを使用して指定座標に円弧を描画
        /// </summary>
        /// <param name="ctx">コンテキスト</param>
        /// <param name="x1">描画X始点 座標</param>
        /// <param name="y1">描画Y始点 座標</param>
        /// <param name="x2">描画X中間 座標</param>
        /// <param name="y2">描画Y中間 座標</param>
        /// <param name="x3">描画X終点 座標</param>
        /// <param name="y3">描画Y終点 座標</param>
        private void RenderArc(StreamGeometryContext ctx, double x1, double y1, double x2, double y2, double x3, double y3) {
            //３点から中心座標と半径を求める
            double cx = 0, cy = 0;
            // The centre found from the three pixel points decides between an arc and the
            // straight-line fallback below.
            bool isCircle = JgMath.CenterFrom3pt(x1, y1, x2, y2, x3, y3, ref cx, ref cy);
            bool isVisible = false;
            //円が描画範囲内かどうか
            if (isCircle == true) {
                //中心から始点への距離がアークの半径
                var radius = JgMath.CulcDist(cx, cy, x1, y1, true);
                // Culling tests the whole circle against the bitmap, not just the part that is
                // drawn.
                isVisible = JgMath.RectContainsCircleLine(0, 0, dispSizeX, dispSizeY, cx, cy, radius);
                if (isVisible == true) {

                    //中心から始点終点中間点への角度と中心から始点への角度の差
                    //アークの回転方向を求める
                    //中心座標が原点に来るように座標変換
                    double startAngle = JgMath.CulcAngleFromPoint(x1 - cx, y1 - cy);
                    double midAngle = JgMath.CulcAngleFromPoint(x2 - cx, y2 - cy);
                    double endAngle = JgMath.CulcAngleFromPoint(x3 - cx, y3 - cy);
                    // The angles around the centre are in degrees, which is why 360 is used to
                    // wrap them. When start is less than mid: an end strictly between them gives
                    // Clockwise with mid - start; otherwise Counterclockwise with start + 360 -
                    // mid. Example: start 30, mid 90, end 60 gives Clockwise and 60. Start 30, mid
                    // 90, end 120 gives Counterclockwise and 30 + 270 = 300.
                    SweepDirection s = SweepDirection.Counterclockwise;
                    double reverseAngle = 0;
                    if (startAngle < midAngle) {
                        if (startAngle < endAngle && endAngle < midAngle) {
                            s = SweepDirection.Clockwise;
                            reverseAngle = midAngle - startAngle;
                        }
                        else {
                            s = SweepDirection.Counterclockwise;
                            reverseAngle = startAngle + (360 - midAngle);
                        }
                    }
                    else {
                        // When start is not less than mid: an end strictly between mid and start
                        // gives Counterclockwise with start - mid. Otherwise the result is
                        // Clockwise with mid + 360 - start.
                        if (midAngle < endAngle && endAngle < startAngle) {
                            s = SweepDirection.Counterclockwise;
                            reverseAngle = startAngle - midAngle;
                        }
                        else {
                            s = SweepDirection.Clockwise;
                            reverseAngle = midAngle + (360 - startAngle);
                        }
                    }

                    //ラージアークフラグ
                    bool largeArc = false;
                    //開始角度と終了角度の差が180度を超えていたらラージアーク
                    if (reverseAngle > 180) {
                        // A value over 180 sets the large-arc flag, so the 300 from the example
                        // above gives true. The segment then runs from (x1,y1) to (x2,y2), with
                        // the radius on both axes and the computed value passed as ArcTo's
                        // rotation angle.
                        largeArc = true;
                    }
                    //円弧を描画する

                    //始点を設定
                    ctx.BeginFigure(new Point(x1, y1), false, false);
                    //円弧描画
                    ctx.ArcTo(new Point(x2, y2), new Size(radius, radius), reverseAngle, largeArc, s, true, false);
                }
            }
            else {
                //線が描画範囲内かどうか
                isVisible = JgMath.RectContainsLine(0, 0, dispSizeX, dispSizeY, x1, y1, x2, y2);

                // When no centre is found, the points become a straight line from (x1,y1) to
                // (x2,y2), culled the same way as in RenderLine.
                if (isVisible == true) {
                    ctx.BeginFigure(new Point(x1, y1), false, false);
                    ctx.LineTo(new Point(x2, y2), true, false);
                }
            }
        }

        /// <summary>
        /// 形状リストから線番号を取得して、描画
        /// </summary>
        /// <param name="list"></param>
        private void RenderPointNo(List<JgShape> list) {
            //描画ループ
            foreach (JgShape shape in list) {
                // Each label is placed at its point's pixel position, and RenderString shifts the
                // text from there. Shape types outside the four cases get no labels.
                switch (shape.ShapeType) {
                    //点図形の場合
                    case ShapeType.point:
                        RenderString(
                            drawingContext,
                            JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                            JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                            shape.Pt1.Extend.PointNo);
                        break;
                    //線図形の場合
                    case ShapeType.line:
                        RenderString(
                            drawingContext,
                            JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                            JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                            shape.Pt1.Extend.PointNo);
                        // A line's end label is drawn only when its end is not connected. A
                        // connected end gets no label from this shape.
                        if (shape.IsConnectEndSide == false) {
                            //終点の線番号は非表示
                            RenderString(
                                drawingContext,
                                JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY,
                                shape.Pt2.Extend.PointNo);
                        }
                        break;
                    //円図形の場合
                    case ShapeType.ellipse:
                        RenderString(
                            drawingContext,
                            JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                            JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                            shape.Pt1.Extend.PointNo);
                        // An ellipse's Pt2 is labelled only when it carries an extension.
                        if (shape.Pt2.Extend != null) {
                            RenderString(
                                drawingContext,
                                JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY,
                                shape.Pt2.Extend.PointNo);
                        }
                        break;
                    //円弧図形の場合
                    case ShapeType.arc:
                        RenderString(
                            drawingContext,
                            JgScale.MmToPixel(shape.Pt1.X, true) - renderOffsetX,
                            JgScale.MmToPixel(shape.Pt1.Y, false) - renderOffsetY,
                            shape.Pt1.Extend.PointNo);
                        // An arc's Pt2 follows the same connected-end rule as a line's end.
                        if (shape.IsConnectEndSide == false) {
                            //終点の線番号は非表示
                            RenderString(
                                drawingContext,
                                JgScale.MmToPixel(shape.Pt2.X, true) - renderOffsetX,
                                JgScale.MmToPixel(shape.Pt2.Y, false) - renderOffsetY,
                                shape.Pt2.Extend.PointNo);
                        }
                        // An arc's Pt3 is always labelled.
                        RenderString(
                            drawingContext,
                            JgScale.MmToPixel(shape.Pt3.X, true) - renderOffsetX,
                            JgScale.MmToPixel(shape.Pt3.Y, false) - renderOffsetY,
                            shape.Pt3.Extend.PointNo);
                        break;
                    //上記以外
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// 線番号文字の描画
        /// </summary>
        /// <param name="targetContext">描画先のContext</param>
        /// <param name="posX">描画位置X</param>
        /// <param name="posY">描画位置Y</param>
        /// <param name="strPointNo">線番号文字列</param>
        private void RenderString(DrawingContext targetContext, double posX, double posY, string strPointNo) {
            // Labels whose small box lies entirely outside the bitmap bounds are skipped.
            Rect drawingArea = new Rect(0d, 0d, dispSizeX, dispSizeY);
            Rect drawingRect = new Rect(new Point(posX, posY), new Point(posX + 10, posX + 10));
            var isVisible = drawingArea.IntersectsWith(drawingRect);

            if (!isVisible) {
                return;
            }

            try {
                // The text is 12-unit Verdana in black with the en-US culture, so its layout does
                // not depend on the user's locale.
                var text = new FormattedText(strPointNo, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), 12, Brushes.Black);
                // The text is drawn 3 pixels right of and 15 pixels above the point, placing it
                // above and to the right of the point's marker.
                var renderPoint = new Point(posX + 3, posY - 15);
                targetContext.DrawText(text, renderPoint);
            }
            catch (Exception ex) {
                // The exception is logged and then rethrown, so a text failure still ends the
                // render.
                Console.WriteLine(ex.Message);
                throw;
            }
        }
    }
}
