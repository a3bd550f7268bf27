using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace fenvovo
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        //
        // Routed commands
        //
        // View Menu
        public static readonly RoutedCommand commandZoomIn = new RoutedCommand();                       // Zoom In
        /// <summary>
        /// Commands are static readonly because WPF matches a command to its CommandBinding and its
        /// menu or key bindings by object reference. Replacing an instance would detach everything
        /// bound to the old one.
        /// </summary>
        public static readonly RoutedCommand commandZoomOut = new RoutedCommand();                      // Zoom Out
        public static readonly RoutedCommand commandZoomDlg = new RoutedCommand();                      // Zoom Dialog
        /// <summary>
        /// A RoutedCommand holds no behaviour of its own. Raising it only sends CanExecute and
        /// Executed up the element tree until a CommandBinding handles them, so a command that no
        /// binding reaches stays disabled.
        /// </summary>
        public static readonly RoutedCommand commandZoom50 = new RoutedCommand();                       // Zoom 50%
        public static readonly RoutedCommand commandZoom75 = new RoutedCommand();                       // Zoom 75%
        public static readonly RoutedCommand commandZoom100 = new RoutedCommand();                      // Zoom 100%
        public static readonly RoutedCommand commandZoom150 = new RoutedCommand();                      // Zoom 150%
        public static readonly RoutedCommand commandZoom200 = new RoutedCommand();                      // Zoom 200%
        public static readonly RoutedCommand commandZoom400 = new RoutedCommand();                      // Zoom 400%
        public static readonly RoutedCommand commandZoomFit = new RoutedCommand();                      // Zoom Fit
        /// <summary>
        /// These view toggles pair one to one by name with the static isShow flags in this class:
        /// Grid, Main, Support, Import, Offline, PointNo.
        /// </summary>
        public static readonly RoutedCommand commandShowGrid = new RoutedCommand();                     // Toggle Grid
        public static readonly RoutedCommand commandGridIntervalSnap = new RoutedCommand();             // Grid-interval Snap
        public static readonly RoutedCommand commandGridIntervalSettings = new RoutedCommand();         // Grid-interval Settings
        public static readonly RoutedCommand commandShowMain = new RoutedCommand();                     // Toggle Main Contour
        public static readonly RoutedCommand commandShowSupport = new RoutedCommand();                  // Toggle Support Contour
        public static readonly RoutedCommand commandShowImport = new RoutedCommand();                   // Toggle Import Contour
        public static readonly RoutedCommand commandShowOffline = new RoutedCommand();                   // Toggle Offline Contour
        public static readonly RoutedCommand commandShowPointNo = new RoutedCommand();                   // Toggle PointNo
        public static readonly RoutedCommand commandToolSetting = new RoutedCommand();                  // Show ToolBar Settings
        public static readonly RoutedCommand commandChangeLanguage = new RoutedCommand();               // Change a language
        /// <summary>
        /// The enable commands have no matching flag in this class.
        /// </summary>
        public static readonly RoutedCommand commandEnableMain = new RoutedCommand();                   // Enable Main Element
        public static readonly RoutedCommand commandEnableSupport = new RoutedCommand();                // Enable Support Element
        // Create Menu    
        public static readonly RoutedCommand commandArrow = new RoutedCommand();                        // Arrow
        /// <summary>
        /// Commands in this group are told apart only by instance, not by any value they carry, so
        /// each menu item needs its own field.
        /// </summary>
        public static readonly RoutedCommand commandMakePassingPoint = new RoutedCommand();             // Passing Point
        public static readonly RoutedCommand commandMakeStopPoint = new RoutedCommand();                // Stop Point
        public static readonly RoutedCommand commandPoint = new RoutedCommand();                        // Point
        public static readonly RoutedCommand commandLine = new RoutedCommand();                         // Line
        public static readonly RoutedCommand commandEllipse = new RoutedCommand();                      // Circle
        public static readonly RoutedCommand commandEllipse2 = new RoutedCommand();                     // Circle2
        public static readonly RoutedCommand commandArc = new RoutedCommand();                          // Arc
        public static readonly RoutedCommand commandAutoArc = new RoutedCommand();                      // Auto Arc
        public static readonly RoutedCommand commandChangeToPassingPoint = new RoutedCommand();         // Change to Passing Point 
        public static readonly RoutedCommand commandChangeToStopPoint = new RoutedCommand();            // Change to Stop Point
        public static readonly RoutedCommand commandReverse = new RoutedCommand();                      // Reverse diection
        public static readonly RoutedCommand commandOrder = new RoutedCommand();                        // Specify Order
        public static readonly RoutedCommand commandToolOffset = new RoutedCommand();                   // Tool Offset
        public static readonly RoutedCommand commandShapeSelPrev = new RoutedCommand();                 // Move to Previous Element
        public static readonly RoutedCommand commandShapeSelNext = new RoutedCommand();                 // Move to Next Element
        public static readonly RoutedCommand commandPropertyDlg = new RoutedCommand();                  // Show the property dialog of a selecting shape

        // File Menu
        public static readonly RoutedCommand commandCreateNew = new RoutedCommand();                    // CreateNew
        /// <summary>
        /// These are separate from the built-in ApplicationCommands such as Open and Save, so no
        /// standard key gesture like Ctrl+O comes with them. Any shortcut must be attached by an
        /// explicit binding.
        /// </summary>
        public static readonly RoutedCommand commandOpen = new RoutedCommand();                         // Open
        public static readonly RoutedCommand commandSaveAs = new RoutedCommand();                       // SaveAs
        public static readonly RoutedCommand commandSave = new RoutedCommand();                         // Save
        public static readonly RoutedCommand commandJcsImport = new RoutedCommand();                    // JCS Import
        public static readonly RoutedCommand commandJcsExport = new RoutedCommand();                    // JCS Export
        public static readonly RoutedCommand commandDxfImport = new RoutedCommand();                    // DXF Import
        public static readonly RoutedCommand commandGerberImport = new RoutedCommand();                 // Gerber Import
        public static readonly RoutedCommand commandClearImport = new RoutedCommand();                  // Clear Import Elements
        public static readonly RoutedCommand commandClearBkImage = new RoutedCommand();                 // Clear BackGround Image
        public static readonly RoutedCommand commandBkImageSettings = new RoutedCommand();              // Background Image Settings
        public static readonly RoutedCommand commandPageSettings = new RoutedCommand();                 // Page Settings
        public static readonly RoutedCommand commandClose = new RoutedCommand();                        // Close

        // Edit Menu
        public static readonly RoutedCommand commandCut = new RoutedCommand();                          // Cut
        /// <summary>
        /// These are also separate from ApplicationCommands, so a TextBox's own clipboard and undo
        /// handling does not answer to them. Their shortcuts come only from explicit bindings.
        /// </summary>
        public static readonly RoutedCommand commandCopy = new RoutedCommand();                         // Copy
        public static readonly RoutedCommand commandPaste = new RoutedCommand();                        // Paste
        public static readonly RoutedCommand commandDelete = new RoutedCommand();                       // Delete
        public static readonly RoutedCommand commandUndo = new RoutedCommand();                         // Undo
        public static readonly RoutedCommand commandRedo = new RoutedCommand();                         // Redo
        public static readonly RoutedCommand commandBulkSettingRAxis = new RoutedCommand();             // (Bulk-setting R-axis)
        public static readonly RoutedCommand commandChangePoints = new RoutedCommand();                 // (Change Point Coordinates)
        public static readonly RoutedCommand commandAutoConnect = new RoutedCommand();                  // (Auto Connect)
        public static readonly RoutedCommand commandImportAutoConnect = new RoutedCommand();            // (Import Auto Connect)
        public static readonly RoutedCommand commandSortByDirection = new RoutedCommand();              // (Sorting by Direction)
        public static readonly RoutedCommand commandEllipseCreateByRadius = new RoutedCommand();        // (Created by size change of center and radius)
        public static readonly RoutedCommand commandEllipseCreateMiddle = new RoutedCommand();          // (Created between neighboring elements)
        public static readonly RoutedCommand commandPointCreateCenter = new RoutedCommand();            // (Created on the center between neighboring elements)
        public static readonly RoutedCommand commandLineCreateCenter = new RoutedCommand();             // (Created on the center between neighboring points of the same element)
        public static readonly RoutedCommand commandSelectAll = new RoutedCommand();                    // SelectAll

        // JRC Menu
        public static readonly RoutedCommand commandJRCSync = new RoutedCommand();                    // JRC Synchronization

        // Help Menu
        public static readonly RoutedCommand commandHelp = new RoutedCommand();                         // Help
        public static readonly RoutedCommand commandAppInfo = new RoutedCommand();                      // Application Information

        // Edit Frame
        public static readonly RoutedCommand commandShapeCreate = new RoutedCommand();                  // Shape Creating
        public static readonly RoutedCommand commandShapeModify = new RoutedCommand();                  // Shape Modifying
        public static readonly RoutedCommand commandShapeMove = new RoutedCommand();                    // Shape Moving
     }
}
