/*
 * Builds the main window's whole interface in code rather than markup. InitializeComponent first
 * binds every command to a handler pair on the window, then passes each returned command to the
 * menu items and toolbar buttons that invoke it, so a menu entry and its button share one command
 * and one CanExecute handler. Menu headers and button texts are bound to resource keys, so they
 * follow the culture of CultureResources.ResourceProvider. The lower area stacks a background
 * page, a grid, rendered images and an edit canvas inside a scroll viewer, with rulers and a label
 * beside it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Drawing;

namespace fenvovo
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Window content. The menu and the toolbar tray dock at the top and the status bar at the
        /// bottom. PreviewGrid, added last, fills the remaining space because
        /// DockPanel.LastChildFill defaults to true.
        /// </summary>
        internal DockPanel DockMain;
        internal Menu menuMain;
        internal MenuItem mnuFile;
        internal MenuItem mnuDxfImport;
        internal MenuItem mnuGerberImport;
        internal MenuItem mnuClearImport;
        /// <summary>
        /// Invokes the bkImageSettings command.
        /// </summary>
        internal MenuItem mnuImageSetteings;
        internal MenuItem mnuClearBkImage;
        internal MenuItem mnuPageSettings;
        internal MenuItem mnuExit;
        internal MenuItem mnuEdit;
        internal MenuItem mnuCut;
        internal MenuItem mnuCopy;
        internal MenuItem mnuPaste;
        internal MenuItem mnuDelete;
        internal MenuItem mnuUndo;
        internal MenuItem mnuRedo;
        internal MenuItem mnuSelectAll;
        internal MenuItem mnuView;
        internal MenuItem mnuZoomIn;
        internal MenuItem mnuZoomOut;
        internal MenuItem mnuZoom50;
        internal MenuItem mnuZoom75;
        internal MenuItem mnuZoom100;
        internal MenuItem mnuZoom150;
        internal MenuItem mnuZoom200;
        internal MenuItem mnuZoom400;
        internal MenuItem mnuZoomFit;
        internal MenuItem mnuZoom;
        internal MenuItem mnuShowGrid;
        internal MenuItem mnuGridIntervalSnap;
        internal MenuItem MenuGridIntervalSettings;
        internal MenuItem mnuShowMain;
        internal MenuItem mnuShowSupport;
        internal MenuItem mnuShowImport;
        internal MenuItem mnuShowOffline;
        internal MenuItem mnuShowPointNo;
        internal MenuItem mnuToolSetting;
        internal MenuItem mnuObj;
        internal MenuItem mnuEnableMain;
        internal MenuItem mnuEnableSupport;
        /// <summary>
        /// Submenu header with no command; mnuMakePassingPoint and mnuMakeStopPoint are its
        /// children.
        /// </summary>
        internal MenuItem mnuPassingPoint;
        internal MenuItem mnuMakePassingPoint;
        internal MenuItem mnuMakeStopPoint;
        internal MenuItem mnuArrow;
        internal MenuItem mnuPoint;
        internal MenuItem mnuLine;
        internal MenuItem mnuEllipse;
        internal MenuItem mnuEllipse2;
        internal MenuItem mnuArc;
        internal MenuItem mnuAutoArc;
        internal MenuItem mnuChangeToPassingPoint;
        internal MenuItem mnuChangeToStopPoint;
        internal MenuItem mnuOrder;
        internal MenuItem mnuToolOffset;
        internal MenuItem mnuReverse;
        internal MenuItem mnuPrevShape;
        internal MenuItem mnuNextShape;
        internal MenuItem mnuShapeProperty;
        internal MenuItem mnuTool;
        internal MenuItem mnuShapeCreate;
        internal MenuItem mnuShapeModify;
        internal MenuItem mnuShapeMove;
        internal MenuItem mnuBulkSettingRAxis;
        internal MenuItem mnuChangePoints;
        internal MenuItem mnuAutoConnect;
        internal MenuItem mnuImportAutoConnect;
        internal MenuItem mnuSortByDirection;
        internal MenuItem mnuShapeEllipseCreateByRadius;
        internal MenuItem mnuShapeEllipseCreateMiddle;
        internal MenuItem mnuShapePointCreateCenter;
        internal MenuItem mnuShapeLineCreateCenter;
        /// <summary>
        /// Holds toolBarMain and then toolBarObj, in that order.
        /// </summary>
        internal ToolBarTray toolBarTray1;
        internal ToolBar toolBarMain;
        internal Button btPageSettings;
        internal Button btCut;
        internal Button btCopy;
        internal Button btPaste;
        internal Button btDelete;
        internal Button btUndo;
        internal Button btRedo;
        internal Button btZoomIn;
        internal Button btZoomOut;
        internal Button btZoom;
        /// <summary>
        /// A ToggleButton sharing the showGrid command with mnuShowGrid.
        /// </summary>
        internal ToggleButton btShowGrid;
        internal ToggleButton btGridIntervalSnap;
        internal ToggleButton btShowMain;
        internal ToggleButton btShowSupport;
        internal ToggleButton btShowImport;
        internal ToggleButton btShowOffline;
        internal ToolBar toolBarObj;
        internal ToggleButton btEnableMain;
        internal ToggleButton btEnableSupport;
        internal ToggleButton btMakePassingPoint;
        internal ToggleButton btMakeStopPoint;
        internal ToggleButton btArrow;
        internal ToggleButton btPoint;
        internal ToggleButton btLine;
        internal ToggleButton btEllipse;
        internal ToggleButton btEllipse2;
        internal ToggleButton btArc;
        internal ToggleButton btAutoArc;
        internal ToggleButton btChangeToPassingPoint;
        internal ToggleButton btChangeToStopPoint;
        internal ToggleButton btOrder;
        internal ToggleButton btToolOffset;
        internal Button btImportAutoConnect;
        internal Button btReverse;
        internal Button btPrev;
        internal Button btNext;
        internal Button btProperty;
        /// <summary>
        /// Holds tblkPointX, tblkPointY and tblZoom, in that order.
        /// </summary>
        internal StatusBar statusBar1;
        internal TextBlock tblkPointX;
        internal TextBlock tblkPointY;
        internal TextBlock tblZoom;
        /// <summary>
        /// label_area sits in row 0, column 0 by default. ruler_x is in row 0, column 1, ruler_y in
        /// row 1, column 0, and Grid_Preview in row 1, column 1.
        /// </summary>
        internal Grid PreviewGrid;
        internal Grid label_area;
        internal System.Windows.Controls.Image LabelImage;
        internal Grid ruler_x;
        internal Grid ruler_y;
        internal Grid Grid_Preview;
        /// <summary>
        /// Scroll bars appear only when Bk_Preview outgrows the viewport.
        /// </summary>
        internal ScrollViewer editScrollViewer;
        /// <summary>
        /// Its children share one cell, and each one added later draws over the earlier ones:
        /// page_Canvas, grid_Canvas, renderImage, renderImageMove, then edit_Canvas. Mouse-button
        /// and move events travel up from renderImage or edit_Canvas to Bk_Preview. As a result,
        /// the same editScrollViewer_ handler can run twice for one click unless the first call
        /// marks the event handled.
        /// </summary>
        internal Grid Bk_Preview;
        internal Canvas page_Canvas;
        internal System.Windows.Controls.Image bkImage;
        internal Canvas grid_Canvas;
        internal System.Windows.Controls.Image renderImage;
        /// <summary>
        /// Gets no mouse handlers of its own.
        /// </summary>
        internal System.Windows.Controls.Image renderImageMove;
        internal Canvas edit_Canvas;
        /// <summary>
        /// menu1 is added last in PreviewGrid and collapsed, so it covers none of the other
        /// children.
        /// </summary>
        internal Menu menu1;

        /// <summary>
        /// Commands must be created before the menus and toolbars, because each AddMenuItem and
        /// AddToolButton call takes a command returned here.
        /// </summary>
        private void InitializeComponent()
        {
            Loaded += Window_Loaded;
            Closing += Window_Closing;

            RoutedCommand createNew = BindCommand(ApplicationCommands.New, ExecutedCreateNew, CanExecuteCreateNew);
            RoutedCommand open = BindCommand(ApplicationCommands.Open, ExecutedOpen, CanExecuteOpen);
            RoutedCommand saveAs = BindCommand(ApplicationCommands.SaveAs, ExecutedSaveAs, CanExecuteSaveAs);
            RoutedCommand save = BindCommand(ApplicationCommands.Save, ExecutedSave, CanExecuteSave);
            RoutedCommand jcsImport = BindCommand("JcsImport", ExecutedJcsImport, CanExecuteJcsImport);
            RoutedCommand jcsExport = BindCommand("JcsExport", ExecutedJcsExport, CanExecuteJcsExport);
            RoutedCommand dxfImport = BindCommand("DxfImport", ExecutedDxfImport, CanExecuteDxfImport);
            RoutedCommand gerberImport = BindCommand("GerberImport", ExecutedGerberImport, CanExecuteGerberImport);
            RoutedCommand jrcSync = BindCommand("JRCSync", ExecutedJRCSync, CanExecuteJRCSync);
            RoutedCommand pageSettings = BindCommand("PageSettings", ExecutedPageSettings, CanExecutePageSettings);
            RoutedCommand close = BindCommand(ApplicationCommands.Close, ExecutedClose, CanExecuteClose);
            RoutedCommand cut = BindCommand(ApplicationCommands.Cut, ExecutedCut, CanExecuteCut);
            RoutedCommand copy = BindCommand(ApplicationCommands.Copy, ExecutedCopy, CanExecuteCopy);
            RoutedCommand paste = BindCommand(ApplicationCommands.Paste, ExecutedPaste, CanExecutePaste);
            RoutedCommand undo = BindCommand(ApplicationCommands.Undo, ExecutedUndo, CanExecuteUndo);
            RoutedCommand redo = BindCommand(ApplicationCommands.Redo, ExecutedRedo, CanExecuteRedo);
            RoutedCommand delete = BindCommand(ApplicationCommands.Delete, ExecutedDelete, CanExecuteDelete);
            RoutedCommand selectAll = BindCommand(ApplicationCommands.SelectAll, ExecutedSelectAll, CanExecuteSelectAll);
            RoutedCommand propertyDlg = BindCommand("PropertyDlg", ExecutedPropertyDlg, CanExecutePropertyDlg);
            RoutedCommand bkImageSettings = BindCommand("BkImageSettings", ExecutedBkImageSettings, CanExecuteBkImageSettings);
            RoutedCommand clearBkImage = BindCommand("ClearBkImage", ExecutedClearBkImage, CanExecuteClearBkImage);
            RoutedCommand clearImport = BindCommand("ClearImport", ExecutedClearImport, CanExecuteClearImport);
            RoutedCommand zoomIn = BindCommand("ZoomIn", ExecutedZoomIn, CanExecuteZoomIn);
            RoutedCommand zoomOut = BindCommand("ZoomOut", ExecutedZoomOut, CanExecuteZoomOut);
            RoutedCommand zoomDlg = BindCommand("ZoomDlg", ExecutedZoomDlg, CanExecuteZoomDlg);
            RoutedCommand zoom50 = BindCommand("Zoom50", ExecutedZoom50, CanExecuteZoom50);
            RoutedCommand zoom75 = BindCommand("Zoom75", ExecutedZoom75, CanExecuteZoom75);
            RoutedCommand zoom100 = BindCommand("Zoom100", ExecutedZoom100, CanExecuteZoom100);
            RoutedCommand zoom150 = BindCommand("Zoom150", ExecutedZoom150, CanExecuteZoom150);
            RoutedCommand zoom200 = BindCommand("Zoom200", ExecutedZoom200, CanExecuteZoom200);
            RoutedCommand zoom400 = BindCommand("Zoom400", ExecutedZoom400, CanExecuteZoom400);
            RoutedCommand zoomFit = BindCommand("ZoomFit", ExecutedZoomFit, CanExecuteZoomFit);
            RoutedCommand enableMain = BindCommand("EnableMain", ExecutedEnableMain, CanExecuteEnableMain);
            RoutedCommand enableSupport = BindCommand("EnableSupport", ExecutedEnableSupport, CanExecuteEnableSupport);
            RoutedCommand showMain = BindCommand("ShowMain", ExecutedShowMain, CanExecuteShowMain);
            RoutedCommand showSupport = BindCommand("ShowSupport", ExecutedShowSupport, CanExecuteShowSupport);
            RoutedCommand showImport = BindCommand("ShowImport", ExecutedShowImport, CanExecuteShowImport);
            RoutedCommand showOffline = BindCommand("ShowOffline", ExecutedShowOffline, CanExecuteShowOffline);
            RoutedCommand showPointNo = BindCommand("ShowPointNo", ExecutedShowPointNo, CanExecuteShowPointNo);
            RoutedCommand showGrid = BindCommand("ShowGrid", ExecutedShowGrid, CanExecuteShowGrid);
            RoutedCommand gridIntervalSettings = BindCommand("GridIntervalSettings", ExecutedGridIntervalSettings, CanExecuteGridIntervalSettings);
            RoutedCommand toolSetting = BindCommand("ToolSetting", ExecuteToolSetting, CanExecuteToolSetting);
            RoutedCommand changeLanguage = BindCommand("ChangeLanguage", ExecutedChangeLanguage, CanExcecuteChangeLanguage);
            RoutedCommand arrow = BindCommand("Arrow", ExecutedArrow, CanExecuteArrow);
            RoutedCommand point = BindCommand("Point", ExecutedPoint, CanExecutePoint);
            RoutedCommand line = BindCommand("Line", ExecutedLine, CanExecuteLine);
            RoutedCommand ellipse = BindCommand("Ellipse", ExecutedEllipse, CanExecuteEllipse);
            RoutedCommand ellipse2 = BindCommand("Ellipse2", ExecutedEllipse2, CanExecuteEllipse2);
            RoutedCommand arc = BindCommand("Arc", ExecutedArc, CanExecuteArc);
            RoutedCommand autoArc = BindCommand("AutoArc", ExecutedAutoArc, CanExecuteAutoArc);
            RoutedCommand reverse = BindCommand("Reverse", ExecutedReverse, CanExecuteReverse);
            RoutedCommand order = BindCommand("Order", ExecutedOrder, CanExecuteOrder);
            RoutedCommand toolOffset = BindCommand("ToolOffset", ExecutedToolOffset, CanExecuteToolOffset);
            RoutedCommand shapeCreate = BindCommand("ShapeCreate", ExecutedShapeCreate, CanExecuteShapeCreate);
            RoutedCommand shapeModify = BindCommand("ShapeModify", ExecutedShapeModify, CanExecuteShapeModify);
            RoutedCommand shapeMove = BindCommand("ShapeMove", ExecutedShapeMove, CanExecuteShapeMove);
            RoutedCommand bulkSettingRAxis = BindCommand("BulkSettingRAxis", ExecutedBulkSettingRAxis, CanExecuteBulkSettingRAxis);
            RoutedCommand changePoints = BindCommand("ChangePoints", ExecutedChangePoints, CanExecuteChangePoints);
            RoutedCommand autoConnect = BindCommand("AutoConnect", ExecutedAutoConnect, CanExecuteAutoConnect);
            RoutedCommand importAutoConnect = BindCommand("ImportAutoConnect", ExecutedImportAutoConnect, CanExecuteImportAutoConnect);
            RoutedCommand sortByDirection = BindCommand("SortByDirection", ExecutedSortByDirection, CanExecuteSortByDirection);
            RoutedCommand ellipseCreateByRadius = BindCommand("EllipseCreateByRadius", ExecutedEllipseCreateByRadius, CanExecuteEllipseCreateByRadius);
            RoutedCommand ellipseCreateMiddle = BindCommand("EllipseCreateMiddle", ExecutedEllipseCreateMiddle, CanExecuteEllipseCreateMiddle);
            RoutedCommand pointCreateCenter = BindCommand("PointCreateCenter", ExecutedPointCreateCenter, CanExecutePointCreateCenter);
            RoutedCommand lineCreateCenter = BindCommand("LineCreateCenter", ExecutedLineCreateCenter, CanExecuteLineCreateCenter);
            RoutedCommand shapeSelPrev = BindCommand("ShapeSelPrev", ExecutedShapeSelPrev, CanExecuteShapeSelPrev);
            RoutedCommand shapeSelNext = BindCommand("ShapeSelNext", ExecutedShapeSelNext, CanExecuteShapeSelNext);
            RoutedCommand help = BindCommand(ApplicationCommands.Help, ExecutedHelp, CanExecuteHelp);
            RoutedCommand appInfo = BindCommand("AppInfo", ExecutedAppInfo, CanExecuteAppInfo);
            RoutedCommand makePassingPoint = BindCommand("MakePassingPoint", ExecutedMakePassingPoint, CanExecuteMakePassingPoint);
            RoutedCommand makeStopPoint = BindCommand("MakeStopPoint", ExecutedMakeStopPoint, CanExecuteMakeStopPoint);
            RoutedCommand changeToPassingPoint = BindCommand("ChangeToPassingPoint", ExecutedChangeToPassingPoint, CanExecuteChangeToPassingPoint);
            RoutedCommand changeToStopPoint = BindCommand("ChangeToStopPoint", ExecutedChangeToStopPoint, CanExecuteChangeToStopPoint);
            RoutedCommand gridIntervalSnap = BindCommand("GridIntervalSnap", ExecutedGridIntervalSnap, CanExecuteGridIntervalSnap);

            DockMain = new DockPanel();
            Content = DockMain;

            menuMain = new Menu();
            DockPanel.SetDock(menuMain, Dock.Top);
            DockMain.Children.Add(menuMain);

            mnuFile = AddMenuItem(menuMain, null, nameof(Properties.Resources.MenuFile));
            AddMenuItem(mnuFile, createNew, nameof(Properties.Resources.MenuCreate));
            AddMenuItem(mnuFile, open, nameof(Properties.Resources.MenuOpen));
            AddMenuItem(mnuFile, save, nameof(Properties.Resources.MenuSave));
            AddMenuItem(mnuFile, saveAs, nameof(Properties.Resources.MenuSaveAs));
            AddMenuItem(mnuFile, jcsImport, nameof(Properties.Resources.MenuJcsImport));
            AddMenuItem(mnuFile, jcsExport, nameof(Properties.Resources.MenuJcsExport));
            mnuDxfImport = AddMenuItem(mnuFile, dxfImport, nameof(Properties.Resources.MenuDxfImport));
            mnuGerberImport = AddMenuItem(mnuFile, gerberImport, nameof(Properties.Resources.MenuGerberImport));
            mnuClearImport = AddMenuItem(mnuFile, clearImport, nameof(Properties.Resources.MenuClearImport));
            mnuImageSetteings = AddMenuItem(mnuFile, bkImageSettings, nameof(Properties.Resources.MenuImageSettings));
            mnuClearBkImage = AddMenuItem(mnuFile, clearBkImage, nameof(Properties.Resources.MenuClearBkImage));
            mnuPageSettings = AddMenuItem(mnuFile, pageSettings, nameof(Properties.Resources.MenuPageSettings));
            AddMenuItem(mnuFile, jrcSync, nameof(Properties.Resources.MenuJRCSync));
            mnuExit = AddMenuItem(mnuFile, close, nameof(Properties.Resources.MenuExit));

            mnuEdit = AddMenuItem(menuMain, null, nameof(Properties.Resources.MenuEdit));
            mnuCut = AddMenuItem(mnuEdit, cut, nameof(Properties.Resources.MenuCut));
            mnuCopy = AddMenuItem(mnuEdit, copy, nameof(Properties.Resources.MenuCopy));
            mnuPaste = AddMenuItem(mnuEdit, paste, nameof(Properties.Resources.MenuPaste));
            mnuDelete = AddMenuItem(mnuEdit, delete, nameof(Properties.Resources.MenuDelete));
            mnuUndo = AddMenuItem(mnuEdit, undo, nameof(Properties.Resources.MenuUndo));
            mnuRedo = AddMenuItem(mnuEdit, redo, nameof(Properties.Resources.MenuRedo));
            mnuSelectAll = AddMenuItem(mnuEdit, selectAll, nameof(Properties.Resources.MenuSelectAll));

            mnuView = AddMenuItem(menuMain, null, nameof(Properties.Resources.MenuView));
            mnuZoomIn = AddMenuItem(mnuView, zoomIn, nameof(Properties.Resources.MenuZoomIn));
            mnuZoomOut = AddMenuItem(mnuView, zoomOut, nameof(Properties.Resources.MenuZoomOut));
            mnuZoom50 = AddMenuItem(mnuView, zoom50, nameof(Properties.Resources.MenuZoom50));
            mnuZoom75 = AddMenuItem(mnuView, zoom75, nameof(Properties.Resources.MenuZoom75));
            mnuZoom100 = AddMenuItem(mnuView, zoom100, nameof(Properties.Resources.MenuZoom100));
            mnuZoom150 = AddMenuItem(mnuView, zoom150, nameof(Properties.Resources.MenuZoom150));
            mnuZoom200 = AddMenuItem(mnuView, zoom200, nameof(Properties.Resources.MenuZoom200));
            mnuZoom400 = AddMenuItem(mnuView, zoom400, nameof(Properties.Resources.MenuZoom400));
            mnuZoomFit = AddMenuItem(mnuView, zoomFit, nameof(Properties.Resources.MenuZoomFit));
            mnuZoom = AddMenuItem(mnuView, zoomDlg, nameof(Properties.Resources.MenuZoom));
            mnuShowGrid = AddMenuItem(mnuView, showGrid, nameof(Properties.Resources.MenuShowGrid));
            mnuGridIntervalSnap = AddMenuItem(mnuView, gridIntervalSnap, nameof(Properties.Resources.MenuGridIntervalSnap));
            MenuGridIntervalSettings = AddMenuItem(mnuView, gridIntervalSettings, nameof(Properties.Resources.MenuGridIntervalSettings));
            mnuShowMain = AddMenuItem(mnuView, showMain, nameof(Properties.Resources.MenuShowMain));
            mnuShowSupport = AddMenuItem(mnuView, showSupport, nameof(Properties.Resources.MenuShowSupport));
            mnuShowImport = AddMenuItem(mnuView, showImport, nameof(Properties.Resources.MenuShowImport));
            mnuShowOffline = AddMenuItem(mnuView, showOffline, nameof(Properties.Resources.MenuShowOffline));
            mnuShowPointNo = AddMenuItem(mnuView, showPointNo, nameof(Properties.Resources.MenuShowPointNo));
            mnuToolSetting = AddMenuItem(mnuView, toolSetting, nameof(Properties.Resources.MenuToolSetting));

            mnuObj = AddMenuItem(menuMain, null, nameof(Properties.Resources.MenuObj));
            mnuEnableMain = AddMenuItem(mnuObj, enableMain, nameof(Properties.Resources.MenuEnableMain));
            mnuEnableSupport = AddMenuItem(mnuObj, enableSupport, nameof(Properties.Resources.MenuEnableSupport));
            mnuPassingPoint = AddMenuItem(mnuObj, null, nameof(Properties.Resources.MenuMakePointType));
            mnuMakePassingPoint = AddMenuItem(mnuPassingPoint, makePassingPoint, nameof(Properties.Resources.MenuMakePassingPoint));
            mnuMakeStopPoint = AddMenuItem(mnuPassingPoint, makeStopPoint, nameof(Properties.Resources.MenuMakeStopPoint));
            mnuArrow = AddMenuItem(mnuObj, arrow, nameof(Properties.Resources.MenuArrow));
            mnuPoint = AddMenuItem(mnuObj, point, nameof(Properties.Resources.MenuPoint));
            mnuLine = AddMenuItem(mnuObj, line, nameof(Properties.Resources.MenuLine));
            mnuEllipse = AddMenuItem(mnuObj, ellipse, nameof(Properties.Resources.MenuEllipse));
            mnuEllipse2 = AddMenuItem(mnuObj, ellipse2, nameof(Properties.Resources.MenuEllipse2));
            mnuArc = AddMenuItem(mnuObj, arc, nameof(Properties.Resources.MenuArc));
            mnuAutoArc = AddMenuItem(mnuObj, autoArc, nameof(Properties.Resources.MenuAutoArc));
            mnuChangeToPassingPoint = AddMenuItem(mnuObj, changeToPassingPoint, nameof(Properties.Resources.MenuChangeToPassingPoint));
            mnuChangeToStopPoint = AddMenuItem(mnuObj, changeToStopPoint, nameof(Properties.Resources.MenuChangeToStopPoint));
            mnuOrder = AddMenuItem(mnuObj, order, nameof(Properties.Resources.MenuOrder));
            mnuToolOffset = AddMenuItem(mnuObj, toolOffset, nameof(Properties.Resources.MenuToolOffset));
            mnuReverse = AddMenuItem(mnuObj, reverse, nameof(Properties.Resources.MenuReverse));
            mnuPrevShape = AddMenuItem(mnuObj, shapeSelPrev, nameof(Properties.Resources.MenuPrevShape));
            mnuNextShape = AddMenuItem(mnuObj, shapeSelNext, nameof(Properties.Resources.MenuNextShape));
            mnuShapeProperty = AddMenuItem(mnuObj, propertyDlg, nameof(Properties.Resources.MenuShapeProperty));

            mnuTool = AddMenuItem(menuMain, null, nameof(Properties.Resources.MenuTool));
            mnuShapeCreate = AddMenuItem(mnuTool, shapeCreate, nameof(Properties.Resources.MenuShapeCreate));
            mnuShapeModify = AddMenuItem(mnuTool, shapeModify, nameof(Properties.Resources.MenuShapeModify));
            mnuShapeMove = AddMenuItem(mnuTool, shapeMove, nameof(Properties.Resources.MenuShapeMove));
            mnuBulkSettingRAxis = AddMenuItem(mnuTool, bulkSettingRAxis, nameof(Properties.Resources.MenuBulkSettingRAxis));
            mnuChangePoints = AddMenuItem(mnuTool, changePoints, nameof(Properties.Resources.MenuChangePoints));
            mnuAutoConnect = AddMenuItem(mnuTool, autoConnect, nameof(Properties.Resources.MenuAutoConnect));
            mnuImportAutoConnect = AddMenuItem(mnuTool, importAutoConnect, nameof(Properties.Resources.MenuImportAutoConnect));
            mnuSortByDirection = AddMenuItem(mnuTool, sortByDirection, nameof(Properties.Resources.MenuSortByDirection));
            mnuShapeEllipseCreateByRadius = AddMenuItem(mnuTool, ellipseCreateByRadius, nameof(Properties.Resources.MenuEllipseCreateRadius));
            mnuShapeEllipseCreateMiddle = AddMenuItem(mnuTool, ellipseCreateMiddle, nameof(Properties.Resources.MenuEllipseCreateMiddle));
            mnuShapePointCreateCenter = AddMenuItem(mnuTool, pointCreateCenter, nameof(Properties.Resources.MenuPointCreateCenter));
            mnuShapeLineCreateCenter = AddMenuItem(mnuTool, lineCreateCenter, nameof(Properties.Resources.MenuLineCreateCenter));
            AddMenuItem(mnuTool, changeLanguage, nameof(Properties.Resources.MenuLanguage));

            MenuItem mnuHelp = AddMenuItem(menuMain, null, nameof(Properties.Resources.MenuHelp));
            AddMenuItem(mnuHelp, help, nameof(Properties.Resources.MenuHelpSub));
            AddMenuItem(mnuHelp, appInfo, nameof(Properties.Resources.MenuAbout));

            toolBarTray1 = new ToolBarTray();
            DockPanel.SetDock(toolBarTray1, Dock.Top);
            DockMain.Children.Add(toolBarTray1);

            toolBarMain = new ToolBar();
            toolBarTray1.ToolBars.Add(toolBarMain);
            btPageSettings = AddToolButton<Button>(toolBarMain, pageSettings, nameof(Properties.Resources.ButtonPageSettings));
            btCut = AddToolButton<Button>(toolBarMain, cut, nameof(Properties.Resources.ButtonCut));
            btCopy = AddToolButton<Button>(toolBarMain, copy, nameof(Properties.Resources.ButtonCopy));
            btPaste = AddToolButton<Button>(toolBarMain, paste, nameof(Properties.Resources.ButtonPaste));
            btDelete = AddToolButton<Button>(toolBarMain, delete, nameof(Properties.Resources.ButtonDelete));
            btUndo = AddToolButton<Button>(toolBarMain, undo, nameof(Properties.Resources.ButtonUndo));
            btRedo = AddToolButton<Button>(toolBarMain, redo, nameof(Properties.Resources.ButtonRedo));
            btZoomIn = AddToolButton<Button>(toolBarMain, zoomIn, nameof(Properties.Resources.ButtonZoomIn));
            btZoomOut = AddToolButton<Button>(toolBarMain, zoomOut, nameof(Properties.Resources.ButtonZoomOut));
            btZoom = AddToolButton<Button>(toolBarMain, zoomDlg, nameof(Properties.Resources.ButtonZoom));
            btShowGrid = AddToolButton<ToggleButton>(toolBarMain, showGrid, nameof(Properties.Resources.ButtonShowGrid));
            btGridIntervalSnap = AddToolButton<ToggleButton>(toolBarMain, gridIntervalSnap, nameof(Properties.Resources.ButtonGridIntervalSnap));
            btShowMain = AddToolButton<ToggleButton>(toolBarMain, showMain, nameof(Properties.Resources.ButtonShowMain));
            btShowSupport = AddToolButton<ToggleButton>(toolBarMain, showSupport, nameof(Properties.Resources.ButtonShowSupport));
            btShowImport = AddToolButton<ToggleButton>(toolBarMain, showImport, nameof(Properties.Resources.ButtonShowImport));
            btShowOffline = AddToolButton<ToggleButton>(toolBarMain, showOffline, nameof(Properties.Resources.ButtonShowOffline));

            toolBarObj = new ToolBar();
            toolBarTray1.ToolBars.Add(toolBarObj);
            btEnableMain = AddToolButton<ToggleButton>(toolBarObj, enableMain, nameof(Properties.Resources.ButtonEnableMain));
            btEnableSupport = AddToolButton<ToggleButton>(toolBarObj, enableSupport, nameof(Properties.Resources.ButtonEnableSupport));
            btMakePassingPoint = AddToolButton<ToggleButton>(toolBarObj, makePassingPoint, nameof(Properties.Resources.ButtonMakePassingPoint));
            btMakeStopPoint = AddToolButton<ToggleButton>(toolBarObj, makeStopPoint, nameof(Properties.Resources.ButtonMakeStopPoint));
            btArrow = AddToolButton<ToggleButton>(toolBarObj, arrow, nameof(Properties.Resources.ButtonArrow));
            btPoint = AddToolButton<ToggleButton>(toolBarObj, point, nameof(Properties.Resources.ButtonPoint));
            btLine = AddToolButton<ToggleButton>(toolBarObj, line, nameof(Properties.Resources.ButtonLine));
            btEllipse = AddToolButton<ToggleButton>(toolBarObj, ellipse, nameof(Properties.Resources.ButtonEllipse));
            btEllipse2 = AddToolButton<ToggleButton>(toolBarObj, ellipse2, nameof(Properties.Resources.ButtonEllipse2));
            btArc = AddToolButton<ToggleButton>(toolBarObj, arc, nameof(Properties.Resources.ButtonArc));
            btAutoArc = AddToolButton<ToggleButton>(toolBarObj, autoArc, nameof(Properties.Resources.ButtonAutoArc));
            btChangeToPassingPoint = AddToolButton<ToggleButton>(toolBarObj, changeToPassingPoint, nameof(Properties.Resources.ButtonChangeToPassingPoint));
            btChangeToStopPoint = AddToolButton<ToggleButton>(toolBarObj, changeToStopPoint, nameof(Properties.Resources.ButtonChangeToStopPoint));
            btOrder = AddToolButton<ToggleButton>(toolBarObj, order, nameof(Properties.Resources.ButtonOrder));
            btToolOffset = AddToolButton<ToggleButton>(toolBarObj, toolOffset, nameof(Properties.Resources.ButtonToolOffset));
            btImportAutoConnect = AddToolButton<Button>(toolBarObj, importAutoConnect, nameof(Properties.Resources.ButtonImportAutoConnect));
            btReverse = AddToolButton<Button>(toolBarObj, reverse, nameof(Properties.Resources.ButtonReverse));
            btPrev = AddToolButton<Button>(toolBarObj, shapeSelPrev, nameof(Properties.Resources.ButtonPrev));
            btNext = AddToolButton<Button>(toolBarObj, shapeSelNext, nameof(Properties.Resources.ButtonNext));
            btProperty = AddToolButton<Button>(toolBarObj, propertyDlg, nameof(Properties.Resources.ButtonProperty));

            statusBar1 = new StatusBar();
            DockPanel.SetDock(statusBar1, Dock.Bottom);
            DockMain.Children.Add(statusBar1);
            tblkPointX = new TextBlock();
            statusBar1.Items.Add(tblkPointX);
            tblkPointY = new TextBlock();
            statusBar1.Items.Add(tblkPointY);
            tblZoom = new TextBlock();
            statusBar1.Items.Add(tblZoom);

            // A 40 px row and column hold the rulers and the origin label, as RulerMng and
            // RootLabel draw them; the editing area takes the rest.
            PreviewGrid = new Grid();
            PreviewGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            PreviewGrid.RowDefinitions.Add(new RowDefinition());
            PreviewGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            PreviewGrid.ColumnDefinitions.Add(new ColumnDefinition());
            DockMain.Children.Add(PreviewGrid);

            label_area = new Grid();
            PreviewGrid.Children.Add(label_area);
            LabelImage = new System.Windows.Controls.Image();
            label_area.Children.Add(LabelImage);

            ruler_x = new Grid();
            Grid.SetColumn(ruler_x, 1);
            PreviewGrid.Children.Add(ruler_x);
            ruler_y = new Grid();
            Grid.SetRow(ruler_y, 1);
            PreviewGrid.Children.Add(ruler_y);

            Grid_Preview = new Grid();
            Grid.SetRow(Grid_Preview, 1);
            Grid.SetColumn(Grid_Preview, 1);
            PreviewGrid.Children.Add(Grid_Preview);

            editScrollViewer = new ScrollViewer();
            editScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            editScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            editScrollViewer.ScrollChanged += editScrollViewer_ScrollChanged;
            editScrollViewer.SizeChanged += editScrollViewer_SizeChanged;
            editScrollViewer.KeyDown += editScrollViewe_KeyDown;
            editScrollViewer.PreviewKeyDown += editScrollViewer_PreviewKeyDown;
            Grid_Preview.Children.Add(editScrollViewer);

            Bk_Preview = new Grid();
            Bk_Preview.MouseLeftButtonDown += editScrollViewer_MouseLeftButtonDown;
            Bk_Preview.MouseLeftButtonUp += editScrollViewer_MouseLeftButtonUp;
            Bk_Preview.MouseMove += editScrollViewer_MouseMove;
            Bk_Preview.MouseWheel += editScrollViewer_MouseWheel;
            editScrollViewer.Content = Bk_Preview;

            page_Canvas = new Canvas();
            Bk_Preview.Children.Add(page_Canvas);
            bkImage = new System.Windows.Controls.Image();
            page_Canvas.Children.Add(bkImage);

            grid_Canvas = new Canvas();
            Bk_Preview.Children.Add(grid_Canvas);

            renderImage = new System.Windows.Controls.Image();
            renderImage.MouseLeftButtonDown += editScrollViewer_MouseLeftButtonDown;
            renderImage.MouseLeftButtonUp += editScrollViewer_MouseLeftButtonUp;
            renderImage.MouseMove += editScrollViewer_MouseMove;
            Bk_Preview.Children.Add(renderImage);

            renderImageMove = new System.Windows.Controls.Image();
            Bk_Preview.Children.Add(renderImageMove);

            edit_Canvas = new Canvas();
            edit_Canvas.MouseLeftButtonDown += editScrollViewer_MouseLeftButtonDown;
            edit_Canvas.MouseLeftButtonUp += editScrollViewer_MouseLeftButtonUp;
            edit_Canvas.MouseMove += editScrollViewer_MouseMove;
            Bk_Preview.Children.Add(edit_Canvas);

            menu1 = new Menu();
            menu1.Visibility = Visibility.Collapsed;
            PreviewGrid.Children.Add(menu1);
        }

        /// <summary>
        /// Each call creates a new RoutedUICommand. For example, "ZoomIn" gives a command whose
        /// text and name are both "ZoomIn", owned by MainWindow. Calling it twice with the same
        /// string would give two separate commands that do not match each other's bindings.
        /// </summary>
        private RoutedCommand BindCommand(string name, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute)
        {
            return BindCommand(new RoutedUICommand(name, name, typeof(MainWindow)), executed, canExecute);
        }

        /// <summary>
        /// Built-in ApplicationCommands keep their standard key gestures, such as Ctrl+C for Copy.
        /// Commands made from a name string get none.
        /// </summary>
        private RoutedCommand BindCommand(RoutedCommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute)
        {
            CommandBinding binding = new CommandBinding(command);
            binding.Executed += executed;
            binding.CanExecute += canExecute;
            // Bound on the window, so a command routed from any focused element inside it reaches
            // these handlers.
            CommandBindings.Add(binding);
            // Returned so that one command object can be attached to both a menu item and a
            // toolbar button.
            return command;
        }

        /// <summary>
        /// A null command makes a plain submenu header, as with mnuFile or mnuPassingPoint. The
        /// Header is bound to the resource key through the "resources" provider, so
        /// CultureResources.ChangeCulture updates it.
        /// </summary>
        private static MenuItem AddMenuItem(ItemsControl parent, ICommand command, string resourceKey)
        {
            MenuItem item = new MenuItem();
            item.Command = command;
            // nameof in the callers keeps resourceKey equal to a property name of
            // Properties.Resources, so the binding path resolves.
            item.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding(resourceKey) { Source = CultureResources.ResourceProvider });
            // Returned item lets the caller keep it in a field; items stay in the order they are
            // added.
            parent.Items.Add(item);
            return item;
        }

        /// <summary>
        /// The ButtonBase constraint lets one helper make both Button and ToggleButton. For a
        /// ToggleButton, only Command is set, so IsChecked is not tied to the command's state here.
        /// The button's text is bound to its resource key like a menu header.
        /// </summary>
        private static T AddToolButton<T>(ToolBar toolBar, ICommand command, string resourceKey) where T : ButtonBase, new()
        {
            T button = new T();
            button.Command = command;
            // Binds Content rather than Header, because ButtonBase is a ContentControl.
            button.SetBinding(ContentControl.ContentProperty, new Binding(resourceKey) { Source = CultureResources.ResourceProvider });
            toolBar.Items.Add(button);
            return button;
        }
    }
}
