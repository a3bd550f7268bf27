/*
 * Routed-command handlers for the main window's drawing tools, selection stepping, property
 * dialog, project new/open/save and JCS import/export. Each Executed handler changes AppSettings
 * or Properties.Settings state, switches the edit mode through UpdateEditShapeControl, or calls
 * into shapeMng, canvasMng, ProjectMng and the project helpers. Any exception is caught and shown
 * in a modal box with a localized caption and message. The matching CanExecute handlers are polled
 * by WPF and decide availability from AppSettings.IsPointChanging, the active layer, the selection
 * or the edited flag. Many of them also put the shared effect on the paired toolbar button and
 * menu item while disabled and clear it when enabled. IsPointChanging is tested before the layer
 * and selection conditions, so a point change in progress disables those commands whatever the
 * layer or selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Windows.Media.Effects;
using Microsoft.Win32;

namespace fenvovo {
    public partial class MainWindow {

        #region ** Execute Methods **
        /// <summary>
        /// Toggles the editable layer: support becomes none, and any other value, including main,
        /// becomes support. For example, with main active, one execution gives support and a second
        /// gives none, not main again.
        /// </summary>
        private void ExecutedEnableSupport(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (AppSettings.ActiveLayer == LayerType.support)
                {
                    AppSettings.ActiveLayer = LayerType.none;
                }
                else
                {
                    AppSettings.ActiveLayer = LayerType.support;
                }
                // Runs after the assignment so the layer controls show the new value; if this call
                // throws, the layer has already changed, yet the box still reports that enabling
                // the layer failed.
                UpdateEditLayerControl();
            }
            catch (Exception)
            {
                // Reached for an exception of any type. Caption and message come from the
                // localized resources, and MessageBox.Show is modal, so the handler returns only
                // after the user closes the box.
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorEnableLayer;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Blocks the layer toggle while a point is being changed, so the active layer cannot
        /// switch in the middle of that change. The shared effect field marks both the toolbar
        /// button and the menu item as unavailable, and setting it to null removes the mark.
        /// </summary>
        private void CanExecuteEnableSupport(object sender, CanExecuteRoutedEventArgs e)
        {
            if (AppSettings.IsPointChanging)
            {
                this.btEnableSupport.Effect = effect;
                this.mnuEnableSupport.Effect = effect;
                e.CanExecute = false;
            }
            else
            {
                this.btEnableSupport.Effect = null;
                this.mnuEnableSupport.Effect = null;
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Switches to plain edit mode and then re-stacks the path objects of every shape within
        /// their canvas groups.
        /// </summary>
        private void ExecutedArrow(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // 헤더들은 TopMost으로 둔다.
                UpdateEditShapeControl(EditMode.edit);
                // Iterates the whole JgShapeList, not only shapes on the active layer, and for
                // each shape calls PathToTopInGroup for the main, start point, end point and arc
                // point paths in that order; an empty list makes the loop do nothing.
                foreach (JgShape shp in shapeMng.JgShapeList)
                {
                    canvasMng.PathToTopInGroup(shp.PathMain);
                    canvasMng.PathToTopInGroup(shp.PathStartPoint);
                    canvasMng.PathToTopInGroup(shp.PathEndPoint);
                    canvasMng.PathToTopInGroup(shp.PathArcPoint);
                }
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorShapeChange;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Edit mode is refused only while a point is being changed; the active layer plays no part
        /// here, unlike the drawing tools below.
        /// </summary>
        private void CanExecuteArrow(object sender, CanExecuteRoutedEventArgs e)
        {
            if (AppSettings.IsPointChanging)
            {
                this.btArrow.Effect = effect;
                this.mnuArrow.Effect = effect;
                e.CanExecute = false;
            }
            else
            {
                this.btArrow.Effect = null;
                this.mnuArrow.Effect = null;
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Mirrors the MakePointType setting onto both toggle pairs so menu and toolbar always
        /// agree. 0 checks the passing-point pair and unchecks the stop-point pair, 1 does the
        /// reverse, and any other value leaves all four IsChecked states as they were.
        /// </summary>
        public void SyncMakePointType()
        {
            switch (Properties.Settings.Default.MakePointType)
            {
                case 0:
                    this.mnuMakePassingPoint.IsChecked = true;
                    this.btMakePassingPoint.IsChecked = true;
                    this.mnuMakeStopPoint.IsChecked = false;
                    this.btMakeStopPoint.IsChecked = false;
                    break;

                case 1:
                    this.mnuMakePassingPoint.IsChecked = false;
                    this.btMakePassingPoint.IsChecked = false;
                    this.mnuMakeStopPoint.IsChecked = true;
                    this.btMakeStopPoint.IsChecked = true;
                    break;
            }
        }

        private void ExecutedMakePassingPoint(object sender, ExecutedRoutedEventArgs e)
        {
            // 0 is the value SyncMakePointType maps to passing points. Marking the project edited
            // makes CanExecuteSave enable Save, and the sync then rewrites both toggle pairs from
            // the setting, whatever state the click left them in.
            Properties.Settings.Default.MakePointType = 0;
            shapeMng.IsEditedProj = true;
            SyncMakePointType();
        }

        /// <summary>
        /// Always enabled and always clears the effect, even while a point is being changed, so the
        /// choice of point type stays available during a point change.
        /// </summary>
        private void CanExecuteMakePassingPoint(object sender, CanExecuteRoutedEventArgs e)
        {
            this.btMakePassingPoint.Effect = null;
            this.mnuMakePassingPoint.Effect = null;
            e.CanExecute = true;
        }

        private void ExecutedMakeStopPoint(object sender, ExecutedRoutedEventArgs e)
        {
            // 1 selects the stop-point pair in SyncMakePointType; as with passing points, the
            // project is flagged as edited before the toggles are refreshed.
            Properties.Settings.Default.MakePointType = 1;
            shapeMng.IsEditedProj = true;
            SyncMakePointType();
        }

        /// <summary>
        /// Same unconditional rule as the passing-point command: never disabled and never marked
        /// with the effect.
        /// </summary>
        private void CanExecuteMakeStopPoint(object sender, CanExecuteRoutedEventArgs e)
        {
            this.btMakeStopPoint.Effect = null;
            this.mnuMakeStopPoint.Effect = null;
            e.CanExecute = true;
        }

        /// <summary>
        /// Enters point-drawing mode; the mode switch itself is left to UpdateEditShapeControl, and
        /// any exception it raises shows the shared shape-change error.
        /// </summary>
        private void ExecutedPoint(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                UpdateEditShapeControl(EditMode.point);
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorShapeChange;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Disabled while a point is being changed or while no layer is active. When shapeMng is
        /// still null no branch runs, so e.CanExecute keeps its default of false and the button and
        /// menu effects keep whatever they had before.
        /// </summary>
        private void CanExecutePoint(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    this.btPoint.Effect = effect;
                    this.mnuPoint.Effect = effect;
                    e.CanExecute = false;
                    return;
                }
                else if (AppSettings.ActiveLayer == LayerType.none)
                {
                    e.CanExecute = false;
                    this.btPoint.Effect = effect;
                    this.mnuPoint.Effect = effect;
                }
                else
                {
                    e.CanExecute = true;
                    this.btPoint.Effect = null;
                    this.mnuPoint.Effect = null;
                }
            }
        }

        /// <summary>
        /// Enters line-drawing mode through the same shared mode switch and error message as the
        /// point tool.
        /// </summary>
        private void ExecutedLine(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                UpdateEditShapeControl(EditMode.line);
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorShapeChange;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same three-way rule as the point tool: a point change blocks it first, then a layer of
        /// none; any other layer, support or main, enables it.
        /// </summary>
        private void CanExecuteLine(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                    this.btLine.Effect = effect;
                    this.mnuLine.Effect = effect;
                    return;
                }
                else if (AppSettings.ActiveLayer == LayerType.none)
                {
                    e.CanExecute = false;
                    this.btLine.Effect = effect;
                    this.mnuLine.Effect = effect;
                }
                else
                {
                    e.CanExecute = true;
                    this.btLine.Effect = null;
                    this.mnuLine.Effect = null;
                }
            }
        }

        /// <summary>
        /// Enters ellipse-drawing mode; errors share the shape-change message.
        /// </summary>
        private void ExecutedEllipse(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                UpdateEditShapeControl(EditMode.ellipse);
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorShapeChange;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Availability matches the other drawing tools, and a null shapeMng again leaves the
        /// command disabled by default without touching the effects.
        /// </summary>
        private void CanExecuteEllipse(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    this.btEllipse.Effect = effect;
                    this.mnuEllipse.Effect = effect;
                    e.CanExecute = false;
                    return;
                }
                else if (AppSettings.ActiveLayer == LayerType.none)
                {
                    e.CanExecute = false;
                    this.btEllipse.Effect = effect;
                    this.mnuEllipse.Effect = effect;
                }
                else
                {
                    e.CanExecute = true;
                    this.btEllipse.Effect = null;
                    this.mnuEllipse.Effect = null;
                }
            }
        }

        /// <summary>
        /// Enters the second ellipse mode, EditMode.ellipse2, through the same mode switch.
        /// </summary>
        private void ExecutedEllipse2(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                UpdateEditShapeControl(EditMode.ellipse2);
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorShapeChange;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same gating as the first ellipse tool, applied to its own button and menu item.
        /// </summary>
        private void CanExecuteEllipse2(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    this.btEllipse2.Effect = effect;
                    this.mnuEllipse2.Effect = effect;
                    e.CanExecute = false;
                    return;
                }
                else if (AppSettings.ActiveLayer == LayerType.none)
                {
                    e.CanExecute = false;
                    this.btEllipse2.Effect = effect;
                    this.mnuEllipse2.Effect = effect;
                }
                else
                {
                    e.CanExecute = true;
                    this.btEllipse2.Effect = null;
                    this.mnuEllipse2.Effect = null;
                }
            }
        }

        /// <summary>
        /// Enters arc-drawing mode.
        /// </summary>
        private void ExecutedArc(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                UpdateEditShapeControl(EditMode.arc);
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorShapeChange;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Arc drawing needs an active layer and no point change in progress, like the other
        /// drawing tools.
        /// </summary>
        private void CanExecuteArc(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    this.btArc.Effect = effect;
                    this.mnuArc.Effect = effect;
                    e.CanExecute = false;
                    return;
                }
                else if (AppSettings.ActiveLayer == LayerType.none)
                {
                    e.CanExecute = false;
                    this.btArc.Effect = effect;
                    this.mnuArc.Effect = effect;
                }
                else
                {
                    e.CanExecute = true;
                    this.btArc.Effect = null;
                    this.mnuArc.Effect = null;
                }
            }
        }

        /// <summary>
        /// Enters the automatic arc mode, EditMode.autoArc, through the shared mode switch.
        /// </summary>
        private void ExecutedAutoArc(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                UpdateEditShapeControl(EditMode.autoArc);
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorShapeChange;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same layer and point-change gating, applied to the auto-arc button and menu item.
        /// </summary>
        private void CanExecuteAutoArc(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    this.btAutoArc.Effect = effect;
                    this.mnuAutoArc.Effect = effect;
                    e.CanExecute = false;
                    return;
                }
                else if (AppSettings.ActiveLayer == LayerType.none)
                {
                    e.CanExecute = false;
                    this.btAutoArc.Effect = effect;
                    this.mnuAutoArc.Effect = effect;
                }
                else
                {
                    e.CanExecute = true;
                    this.btAutoArc.Effect = null;
                    this.mnuAutoArc.Effect = null;
                }
            }
        }

        /// <summary>
        /// Enters the mode that changes existing points to passing points; this only selects the
        /// mode and does not touch the MakePointType setting used for new points.
        /// </summary>
        private void ExecutedChangeToPassingPoint(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                UpdateEditShapeControl(EditMode.changeToPassingPoint);
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorShapeChange;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Gated like the drawing tools, since the change is made on shapes of the active layer.
        /// </summary>
        private void CanExecuteChangeToPassingPoint(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    this.btChangeToPassingPoint.Effect = effect;
                    this.mnuChangeToPassingPoint.Effect = effect;
                    e.CanExecute = false;
                    return;
                }
                else if (AppSettings.ActiveLayer == LayerType.none)
                {
                    e.CanExecute = false;
                    this.btChangeToPassingPoint.Effect = effect;
                    this.mnuChangeToPassingPoint.Effect = effect;
                }
                else
                {
                    e.CanExecute = true;
                    this.btChangeToPassingPoint.Effect = null;
                    this.mnuChangeToPassingPoint.Effect = null;
                }
            }
        }

        /// <summary>
        /// Enters the mode that changes existing points to stop points, again leaving MakePointType
        /// alone.
        /// </summary>
        private void ExecutedChangeToStopPoint(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                UpdateEditShapeControl(EditMode.changeToStopPoint);
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorShapeChange;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same gating as the passing-point change, applied to its own controls.
        /// </summary>
        private void CanExecuteChangeToStopPoint(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    this.btChangeToStopPoint.Effect = effect;
                    this.mnuChangeToStopPoint.Effect = effect;
                    e.CanExecute = false;
                    return;
                }
                else if (AppSettings.ActiveLayer == LayerType.none)
                {
                    e.CanExecute = false;
                    this.btChangeToStopPoint.Effect = effect;
                    this.mnuChangeToStopPoint.Effect = effect;
                }
                else
                {
                    e.CanExecute = true;
                    this.btChangeToStopPoint.Effect = null;
                    this.mnuChangeToStopPoint.Effect = null;
                }
            }
        }

        /// <summary>
        /// Reverses start and end through shapeMng, then redraws the rendered bitmap so the new
        /// direction shows. If the reversal throws, the redraw is skipped and ErrorReverse is shown
        /// instead.
        /// </summary>
        private void ExecutedReverse(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                shapeMng.ReverseStartEnd();
                UpdateRenderBitmap();
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorReverse;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Unlike the drawing tools, availability depends on selection rather than on the layer
        /// value: the command needs at least one selected item on the active layer, as reported by
        /// shapeMng.
        /// </summary>
        private void CanExecuteReverse(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    this.btReverse.Effect = effect;
                    this.mnuReverse.Effect = effect;
                    e.CanExecute = false;
                    return;
                }
                else if (shapeMng.IsExistsSelectedItemOnActiveLayer())
                {
                    e.CanExecute = true;
                    this.btReverse.Effect = null;
                    this.mnuReverse.Effect = null;
                }
                else
                {
                    e.CanExecute = false;
                    this.btReverse.Effect = effect;
                    this.mnuReverse.Effect = effect;
                }
            }
        }

        /// <summary>
        /// Enters the order mode, EditMode.order, through the shared mode switch.
        /// </summary>
        private void ExecutedOrder(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                UpdateEditShapeControl(EditMode.order);
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorShapeChange;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Order mode uses the drawing-tool rule: a point change or a layer of none disables it.
        /// </summary>
        private void CanExecuteOrder(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    this.btOrder.Effect = effect;
                    this.mnuOrder.Effect = effect;
                    e.CanExecute = false;
                    return;
                }
                else if (AppSettings.ActiveLayer == LayerType.none)
                {
                    e.CanExecute = false;
                    this.btOrder.Effect = effect;
                    this.mnuOrder.Effect = effect;
                }
                else
                {
                    e.CanExecute = true;
                    this.btOrder.Effect = null;
                    this.mnuOrder.Effect = null;
                }
            }
        }

        /// <summary>
        /// Repeats the re-stacking done for edit mode but enters the tool offset mode, and a
        /// failure reports ErrorToolOffset rather than the shape-change message.
        /// </summary>
        private void ExecutedToolOffset(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // 헤더들은 TopMost으로 둔다.
                UpdateEditShapeControl(EditMode.tooloffset);
                foreach (JgShape shp in shapeMng.JgShapeList)
                {
                    canvasMng.PathToTopInGroup(shp.PathMain);
                    canvasMng.PathToTopInGroup(shp.PathStartPoint);
                    canvasMng.PathToTopInGroup(shp.PathEndPoint);
                    canvasMng.PathToTopInGroup(shp.PathArcPoint);
                }
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorToolOffset;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Tool offset is offered only for the circle tool type, and only on a layer other than none
        /// or support, which in practice means main. Each disabled branch also clears IsChecked, so
        /// a toggle that was on cannot stay pressed while the command is unavailable.
        /// </summary>
        private void CanExecuteToolOffset(object sender, CanExecuteRoutedEventArgs e)
        {
            // The tool type is tested before IsPointChanging, so a tool shape other than CIRCLE
            // keeps the command disabled and unchecked in every state.
            if (ProjectMng.ToolShape_Type != ToolShapeType.CIRCLE)
            {
                this.btToolOffset.Effect = effect;
                this.mnuToolOffset.Effect = effect;
                this.btToolOffset.IsChecked = false;
                this.mnuToolOffset.IsChecked = false;
                e.CanExecute = false;
                return;
            }
            else if (AppSettings.IsPointChanging)
            {
                this.btToolOffset.Effect = effect;
                this.mnuToolOffset.Effect = effect;
                this.btToolOffset.IsChecked = false;
                this.mnuToolOffset.IsChecked = false;
                e.CanExecute = false;
                return;
            }
            else if (AppSettings.ActiveLayer == LayerType.none || AppSettings.ActiveLayer == LayerType.support)
            {
                e.CanExecute = false;
                this.btToolOffset.Effect = effect;
                this.mnuToolOffset.Effect = effect;
                this.btToolOffset.IsChecked = false;
                this.mnuToolOffset.IsChecked = false;
            }
            else
            {
                e.CanExecute = true;
                this.btToolOffset.Effect = null;
                this.mnuToolOffset.Effect = null;
            }
        }

        /// <summary>
        /// Steps the selection backwards through shapeMng. The main-layer test repeats the
        /// CanExecute rule, so an execution while another layer is active does nothing and shows no
        /// error.
        /// </summary>
        private void ExecutedShapeSelPrev(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (AppSettings.ActiveLayer == LayerType.main)
                {
                    shapeMng.SetSelectPrev();
                    // Selection state is refreshed before the bitmap is rendered again, so the
                    // redraw shows the newly selected shape.
                    shapeMng.UpdateSelectionState();
                    UpdateRenderBitmap();
                }
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorShapeSelPrev;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Needs main as the active layer, the main layer shown (isShowMain) and at least one item
        /// in the main list; if any of the three fails, the command is disabled and marked with the
        /// effect.
        /// </summary>
        private void CanExecuteShapeSelPrev(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    this.btPrev.Effect = effect;
                    this.mnuPrevShape.Effect = effect;
                    e.CanExecute = false;
                    return;
                }
                else if (AppSettings.ActiveLayer == LayerType.main && isShowMain && shapeMng.HasMainListItem())
                {
                    e.CanExecute = true;
                    this.btPrev.Effect = null;
                    this.mnuPrevShape.Effect = null;
                }
                else
                {
                    e.CanExecute = false;
                    this.btPrev.Effect = effect;
                    this.mnuPrevShape.Effect = effect;
                }
            }
        }

        /// <summary>
        /// Forward counterpart of the previous-shape command, with the same main-layer guard and
        /// the same select, refresh, render order.
        /// </summary>
        private void ExecutedShapeSelNext(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (AppSettings.ActiveLayer == LayerType.main)
                {
                    shapeMng.SetSelectNext();
                    shapeMng.UpdateSelectionState();
                    UpdateRenderBitmap();
                }
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorShapeSelNext;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same three conditions as the previous-shape command, applied to the next-shape button
        /// and menu item.
        /// </summary>
        private void CanExecuteShapeSelNext(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    this.btNext.Effect = effect;
                    this.mnuNextShape.Effect = effect;
                    e.CanExecute = false;
                    return;
                }
                else if (AppSettings.ActiveLayer == LayerType.main && isShowMain && shapeMng.HasMainListItem())
                {
                    e.CanExecute = true;
                    this.btNext.Effect = null;
                    this.mnuNextShape.Effect = null;
                }
                else
                {
                    e.CanExecute = false;
                    this.btNext.Effect = effect;
                    this.mnuNextShape.Effect = effect;
                }
            }
        }

        private void ExecutedPropertyDlg(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Passes the one selected item that shapeMng returns for the active layer to the
                // property dialog; CanExecutePropertyDlg enables this only when at least one
                // selected item exists on that layer.
                shapeMng.ShowPropertyDlg(shapeMng.GetSelectOneItem(AppSettings.ActiveLayer));
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorProperty;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Enabled by selection, not by layer value: a point change disables it first, and then a
        /// selected item on the active layer is required.
        /// </summary>
        private void CanExecutePropertyDlg(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    this.btProperty.Effect = effect;
                    this.mnuShapeProperty.Effect = effect;
                    e.CanExecute = false;
                    return;
                }
                else if (shapeMng.IsExistsSelectedItemOnActiveLayer())
                {
                    e.CanExecute = true;
                    this.btProperty.Effect = null;
                    this.mnuShapeProperty.Effect = null;
                }
                else
                {
                    e.CanExecute = false;
                    this.btProperty.Effect = effect;
                    this.mnuShapeProperty.Effect = effect;
                }
            }
        }
        #endregion

        #region ** 이미지 이동 관련 Z Index 수정 **
        public void SetZIndex_ImageMove(int zIndex)
        {
            // Bk_Preview's children set no Z-index, so they stack in the order they were added,
            // edit_Canvas last. 1 lifts the move preview above the paths for a drag, 0 restores it.
            Panel.SetZIndex(renderImageMove, zIndex);
        }
        #endregion

        #region ** Project Execute/CanEecute Methods **

        private void ExecutedCreateNew(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A false result from SaveProjectWithEditedCheck ends the command before
                // CreateProject, so the current project stays open as it was.
                if (!SaveProjectWithEditedCheck())
                {
                    return;
                }
                CreateProject();
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorCreateNew;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The file commands test only IsPointChanging and leave every control effect untouched, so
        /// their availability shows only through the command state.
        /// </summary>
        private void CanExecuteCreateNew(object sender, CanExecuteRoutedEventArgs e)
        {
            if (AppSettings.IsPointChanging)
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
        }

        private void ExecutedOpen(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The same check runs before the file dialog appears, so a false result returns
                // without offering a file to open.
                if (!SaveProjectWithEditedCheck())
                {
                    return;
                }

                Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
                ofd.Title = fenvovo.Properties.Resources.OpenDlgOpenProjTitle;
                ofd.Filter = fenvovo.Properties.Resources.FilterProject;
                // ShowDialog returns a nullable bool, so comparing with true treats both false and
                // null as no choice and skips OpenProject.
                if (ofd.ShowDialog() == true)
                {
                    OpenProject(ofd.FileName);
                }
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorOpenProject;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Opening is refused only while a point is being changed.
        /// </summary>
        private void CanExecuteOpen(object sender, CanExecuteRoutedEventArgs e)
        {
            if (AppSettings.IsPointChanging)
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
        }

        private void ExecutedSaveAs(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Always goes through SaveAsProject, whether or not the project could be written
                // in place; errors share the save error message with Save.
                SaveAsProject();
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorSaveProject;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Save As stays available when nothing was edited, unlike Save, which needs the edited
        /// flag.
        /// </summary>
        private void CanExecuteSaveAs(object sender, CanExecuteRoutedEventArgs e)
        {
            if (AppSettings.IsPointChanging)
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
        }

        private void ExecutedSave(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // CanOverride picks the path: true writes through SaveProject, false falls back to
                // SaveAsProject, so a project that cannot be overwritten in place is still saved
                // through the Save As route.
                if (ProjectMng.CanOverride())
                {
                    SaveProject();
                }
                else
                {
                    SaveAsProject();
                }
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorSaveProject;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Enabled only when shapeMng exists, no point is being changed and IsEditedProj is true;
        /// the make-point commands in this class set that flag. With shapeMng null, the default of
        /// false stands.
        /// </summary>
        private void CanExecuteSave(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                }
                else if (shapeMng.IsEditedProj == false)
                {
                    e.CanExecute = false;
                }
                else
                {
                    e.CanExecute = true;
                }
            }
        }
        #endregion

        #region ** Import/Export Execute/CanExecute Methods **

        private void ExecutedJcsImport(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Chooses a JCS file first and asks for the target layer only after a file is
                // picked; cancelling either dialog returns without importing.
                Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
                ofd.Title = fenvovo.Properties.Resources.OpenDlgImportTitle;
                ofd.Filter = fenvovo.Properties.Resources.FilterJcsFile;
                if (ofd.ShowDialog() == true)
                {
                    SelectCreateLayerDlg dlg = new SelectCreateLayerDlg();
                    // Owned by the application's main window and centred on it, so the modal layer
                    // dialog opens over the editor.
                    dlg.Owner = Application.Current.MainWindow;
                    dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    if (dlg.ShowDialog() == true)
                    {
                        // Support is the default; only a main radio button whose IsChecked is
                        // exactly true selects main, because IsChecked is a nullable bool and null
                        // also counts as not main.
                        LayerType layer = LayerType.support;
                        if (dlg.rbMain.IsChecked == true)
                        {
                            layer = LayerType.main;
                        }
                        ImportJcsFile(ofd.FileName, layer);
                    }
                }
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorJcsImport;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// Import is refused only while a point is being changed.
        /// </summary>
        private void CanExecuteJcsImport(object sender, CanExecuteRoutedEventArgs e)
        {
            if (AppSettings.IsPointChanging)
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
        }

        private void ExecutedJcsExport(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Export uses the Windows Forms SaveFileDialog, so the result is compared with
                // DialogResult.OK rather than with a nullable bool.
                System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
                sfd.Title = fenvovo.Properties.Resources.OpenDlgExportTitle;
                sfd.Filter = fenvovo.Properties.Resources.FilterJcsFile;
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    JcsWriter jw = new JcsWriter();
                    // Writes the whole JgShapeList, not a selection, and passes
                    // ProjectMng.IsAxisHorizontalX to the writer along with the file name chosen
                    // in the dialog.
                    jw.WriteToFile(sfd.FileName, ProjectMng.IsAxisHorizontalX, shapeMng.JgShapeList);
                }
            }
            catch (Exception)
            {
                string caption = fenvovo.Properties.Resources.GeneralTitle;
                string message = fenvovo.Properties.Resources.ErrorJcsExport;
                MessageBox.Show(message,
                                caption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }
        #endregion
    }
}
