/*
 * Dialog that collects a tool's shape, width, height and mounting angle. The three radio buttons
 * route through set_ShapeCtrl, which records the shape and enables or dims the controls for it.
 * The caller can preload values with the set_* methods before showing the dialog. On OK, the
 * fields that matter for the current shape are parsed from the text boxes, then Toolval, the oval
 * height and ToolViewLevel are set before the dialog closes with true.
 */
using System.Windows;
using System.Windows.Controls;
using fenvovo.Properties;


namespace fenvovo
{
    public partial class ToolSettingDlg : Window
    {
        /// <summary>
        /// Holds a copy of ToolWidth_mm once OK succeeds, and is 1.0 until then.
        /// </summary>
        public double Toolval
        {
            get { return (m_toolval); }
            set { m_toolval = value; }
        }

        private double m_toolval = 1.0;

        public ToolShapeType ToolShape_Type { get; set; }
        public double ToolHeight_mm { get; set; }
        public double ToolWidth_mm { get; set; }
        public double ToolMountAngle_Deg { get; set; }
        public int ToolViewLevel { get; set; }

        public ToolSettingDlg()
        {
            // isLoaded stays false during InitializeComponent, so any Checked event raised while
            // the XAML loads only records the shape without touching controls.
            isLoaded = false;
            InitializeComponent();
            isLoaded = true;

            ToolShape_Type = ToolShapeType.CIRCLE;
            ToolHeight_mm = 1.0;
            ToolWidth_mm = 1.0;
            ToolMountAngle_Deg = 0.0;

            // Unchecking and then checking rbCircle forces a Checked event even if the XAML
            // already checked it. This lets set_ShapeCtrl apply the CIRCLE control states now that
            // isLoaded is true.
            rbCircle.IsChecked = false;
            rbCircle.IsChecked = true;
        }

        private bool isLoaded { get; set; }

        private void btOK_Click( object sender, RoutedEventArgs e )
        {
            bool ret = false;
            // A circle needs only the width. Other shapes use && short-circuiting, so parsing
            // stops at the first invalid field and only one warning appears.
            if( ToolShapeType.CIRCLE == ToolShape_Type ) {
                ret = get_textBoxToolWidth();
            }
            else {
                ret = ( get_textBoxToolWidth() && get_textBoxToolHeight() && get_textBoxToolMntAngle() );
            }

            if( ret ) {
                Toolval = ToolWidth_mm;
                // An oval's height is raised to at least its width. For example, width 3.00 and
                // height 2.00 give height 3.00.
                if( ( ToolShapeType.OVAL == ToolShape_Type ) && ( ToolHeight_mm < ToolWidth_mm ) ) {
                    ToolHeight_mm = ToolWidth_mm;
                }
                // The slider value is truncated toward zero and negated. For example, 2.7 becomes
                // 2 and then -2.
                ToolViewLevel = -( (int) sdToolViewLevel.Value );

                this.DialogResult = true;
                this.Close();
            }
        }

        /// <summary>
        /// Returns false after showing a warning in three cases: the text fails the character
        /// check, the value lies outside [min_v, max_v] inclusive, or parsing throws. The value is
        /// run through JgUtility.OmitDecimals with 2 before the range test. val is written even
        /// when the range test then fails, so callers use it only when true is returned.
        /// </summary>
        private bool strToDouble( ref double val, string s, double min_v = 0.01, double max_v = 99.99, string errMsg = null )
        {
            try {
                if( !JgUtility.isRegalInputData( s, true, false ) ) {
                    var caption = Properties.Resources.GeneralTitle;
                    var strMsg = Properties.Resources.ErrorIllegalCharNumDot;
                    MessageBox.Show( strMsg, caption, MessageBoxButton.OK, MessageBoxImage.Warning );
                    return ( false );
                }
                val = JgUtility.OmitDecimals( JgUtility.ParseStrToDouble( s ), 2 );
                if( ( val < min_v ) || ( max_v < val ) ) {
                    var caption = Properties.Resources.GeneralTitle;
                    var strMsg = Properties.Resources.ErrorToolSizeValue;
                    // errMsg replaces only the out-of-range message, not the illegal-character or
                    // general messages.
                    if( errMsg != null ) {
                        strMsg = errMsg;
                    }
                    MessageBox.Show( strMsg, caption, MessageBoxButton.OK, MessageBoxImage.Warning );
                    return ( false );
                }

                return ( true );
            } catch {
                var caption = Properties.Resources.GeneralTitle;
                var strMsg = Properties.Resources.ErrorInputValueGeneral;
                MessageBox.Show( strMsg, caption, MessageBoxButton.OK, MessageBoxImage.Warning );
                return ( false );
            }
        }

        private bool get_textBoxToolWidth()
        {
            double val = 0;
            var text = tbToolWidth.Text;
            if( strToDouble( ref val, text ) ) {
                ToolWidth_mm = val;
                return ( true );
            }

            return ( false );
        }

        private bool get_textBoxToolHeight()
        {
            double val = 0;
            var text = tbToolHeight.Text;
            if( strToDouble( ref val, text ) ) {
                ToolHeight_mm = val;
                return ( true );
            }

            return ( false );
        }

        private bool get_textBoxToolMntAngle()
        {
            double val = 0;
            var text = tbToolMountingAngle.Text;
            var msgErr = Properties.Resources.ErrorToolDegValue;
            // The angle uses its own range of 0 to 360 inclusive and its own error message instead
            // of the 0.01 to 99.99 size range.
            if( strToDouble( ref val, text, 0.0, 360.0, msgErr ) ) {
                ToolMountAngle_Deg = val;
                return ( true );
            }

            return ( false );
        }

        #region prop and ctrl for Tool-Size
        public double set_ToolWidth( double value )
        {
            double ret;

            // Shown with two decimals (2.5 becomes "2.50"). On OK the property is overwritten from
            // this text, so the text box, not the property, is what counts in the end.
            tbToolWidth.Text = value.ToString( "0.00" );
            ret = this.ToolWidth_mm = value;

            return ( ret );
        }

        public double set_ToolHeight( double value )
        {
            double ret;

            tbToolHeight.Text = value.ToString( "0.00" );
            ret = this.ToolHeight_mm = value;

            return ( ret );
        }

        public double set_ToolMountingAngle( double value )
        {
            double ret;

            tbToolMountingAngle.Text = value.ToString( "0.00" );
            ret = this.ToolMountAngle_Deg = value;

            return ( ret );
        }
        #endregion

        #region private Control scope
        private void btCancel_Click( object sender, RoutedEventArgs e )
        {
            this.DialogResult = false;
            Close();
        }


        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
        }

        private void rbCircle_Checked( object sender, RoutedEventArgs e )
        {
            this.set_ShapeCtrl( ToolShapeType.CIRCLE );
        }

        private void rbRectangle_Checked( object sender, RoutedEventArgs e )
        {
            this.set_ShapeCtrl( ToolShapeType.RECTANGLE );
        }

        private void rbOval_Checked( object sender, RoutedEventArgs e )
        {
            this.set_ShapeCtrl( ToolShapeType.OVAL );
        }

        private void set_ShapeCtrl( ToolShapeType toolShapeType )
        {
            // The shape is stored before the isLoaded check so it stays current even for events
            // raised during initialization.
            this.ToolShape_Type = toolShapeType;
            if( !isLoaded ) {
                return;
            }

            switch( toolShapeType ) {
            // A circle has no height, angle or view level, so those controls are disabled and
            // dimmed to 0.5. The warning and offset-type groups are enabled instead.
            case ToolShapeType.CIRCLE:
                this.spToolHeight.IsEnabled = false;
                this.spToolAngle.IsEnabled = false;
                this.lbViewLevel.IsEnabled = false;
                this.gdViewLevel.IsEnabled = false;

                this.imgToolRotationDirection.IsEnabled = false;
                this.gdViewLevel.Opacity = 0.5;
                this.imgToolRotationDirection.Opacity = 0.5;
                this.gbToolWarning.IsEnabled = true;
                this.gbToolOffsetType.IsEnabled = true;
                this.gbToolWarning.Opacity = 1;
                this.gbToolOffsetType.Opacity = 1;
                break;

            // Rectangle, oval and any other value get the opposite states, with the height, angle
            // and view-level controls enabled and the warning and offset groups dimmed.
            case ToolShapeType.RECTANGLE:
            case ToolShapeType.OVAL:
            default:
                this.spToolHeight.IsEnabled = true;
                this.spToolAngle.IsEnabled = true;
                this.lbViewLevel.IsEnabled = true;
                this.gdViewLevel.IsEnabled = true;

                this.imgToolRotationDirection.IsEnabled = true;
                this.gdViewLevel.Opacity = 1.0;
                this.imgToolRotationDirection.Opacity = 1.0;
                this.gbToolWarning.IsEnabled = false;
                this.gbToolOffsetType.IsEnabled = false;
                this.gbToolWarning.Opacity = 0.5;
                this.gbToolOffsetType.Opacity = 0.5;
                break;
            }
        }
        #endregion
    }
}
