/*
 * Assigns per-point extended data to shape endpoints and builds a fillet arc between two joined
 * line shapes. It also runs drag editing of shapes through their mirror shapes and previews and
 * cancels tool offset paths. The extended data comes from _customList entries matched by a type
 * key, or from EditCustomList entries matched by a type number. A drag runs in three steps.
 * BeginPathsDrag fills moveMirrorShapeShapeList. MovePathsDrag moves those entries on each mouse
 * move, snapping through GetSnapMoveSize. EndPathsDrag writes the result back inside one undo
 * record and empties the list. Shared state includes snapMng, dragOffset, isMisMatchWithCPoints,
 * isEditedProj, targetShape, ToolOffsetPrevDirection and JgShapeListSupplement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;

namespace fenvovo {
    /// <summary>
    /// 描画図形集合体クラス
    /// ロードした.jrgの図形集合データに基づいて図形の配置、編集を行う。
    /// </summary>
    partial class JGShapeMng {

        #region ExtendInfo

        /// <summary>
        /// 各線の拡張情報にパワー値などをセットする
        /// </summary>
        /// <param name="_jgShape"></param>
        private void SetExtendInfo(JgShape _jgShape) {
            // Only shapes whose status is online get extended data or tooltips; any other status
            // leaves the points and tooltips untouched.
            if (_jgShape.ShapeStatus != ShapeStatus.online) return;
            // Each slot stays null unless its case sets it, so a line passes two names plus two
            // nulls, and a point fills only the fourth slot.
            string tooltip1 = null, tooltip2 = null, tooltip3 = null, tooltip4 = null;

            switch (_jgShape.ShapeType) {
                case ShapeType.line:
                    // A connected start takes its data from the entry keyed by
                    // JRCTypes.makePointType(); a free start uses the "CP_S" key. The end side
                    // follows the same rule with "CP_E".
                    if (_jgShape.IsConnectStartSide) {
                        string typeJcs = JRCTypes.makePointType();
                        SetExtendInfoForCreateSub(_jgShape.Pt1, typeJcs);
                    }
                    else {
                        SetExtendInfoForCreateSub(_jgShape.Pt1, "CP_S");
                    }
                    if (_jgShape.IsConnectEndSide) {
                        string typeJcs = JRCTypes.makePointType();
                        SetExtendInfoForCreateSub(_jgShape.Pt2, typeJcs);
                    }
                    else {
                        SetExtendInfoForCreateSub(_jgShape.Pt2, "CP_E");
                    }
                    tooltip1 = getTooltipName(_jgShape.Pt1);
                    tooltip2 = getTooltipName(_jgShape.Pt2);
                    break;
                case ShapeType.ellipse:
                    // Ellipses key Pt1 and Pt2 with fixed strings whatever their connection state.
                    SetExtendInfoForCreateSub(_jgShape.Pt1, "CP_CS");
                    SetExtendInfoForCreateSub(_jgShape.Pt2, "CP_CC");
                    // メインレイヤに引いた連射を補助レイヤに移動したときにpt2のextendがnullになってしまいスピードのセットができていない
                    // そのためここでセットする
                    if (_jgShape.Pt2.Extend != null)
                    {
                        // The Speed override runs after the copy from the custom entry, so it
                        // replaces whatever speed that entry carried.
                        _jgShape.Pt2.Extend.Speed = 360.0;
                    }
                    tooltip1 = getTooltipName(_jgShape.Pt1);
                    tooltip2 = getTooltipName(_jgShape.Pt2);
                    break;
                // Arcs choose endpoint keys the same way lines do, and also give their third point
                // (Pt3) data from the "ARC" entry.
                case ShapeType.arc:
                    if (_jgShape.IsConnectStartSide) {
                        string typeJcs = JRCTypes.makePointType();
                        SetExtendInfoForCreateSub(_jgShape.Pt1, typeJcs);
                    }
                    else {
                        SetExtendInfoForCreateSub(_jgShape.Pt1, "CP_S");
                    }
                    if (_jgShape.IsConnectEndSide) {
                        string typeJcs = JRCTypes.makePointType();
                        SetExtendInfoForCreateSub(_jgShape.Pt2, typeJcs);
                    }
                    else {
                        SetExtendInfoForCreateSub(_jgShape.Pt2, "CP_E");
                    }
                    SetExtendInfoForCreateSub(_jgShape.Pt3, "ARC");
                    tooltip1 = getTooltipName(_jgShape.Pt1);
                    tooltip2 = getTooltipName(_jgShape.Pt2);
                    tooltip3 = getTooltipName(_jgShape.Pt3);
                    break;
                case ShapeType.point:
                    // A point shape's tooltip goes into the fourth slot, not the first, so it
                    // stays apart from line and arc tooltips.
                    SetExtendInfoForCreateSub(_jgShape.Pt1, "PTP");
                    tooltip4 = getTooltipName(_jgShape.Pt1);
                    break;
                // Any other shape type gets no extended data, and SetTooltipData receives four
                // nulls.
                default:
                    break;
            }
            _jgShape.SetTooltipData(tooltip1, tooltip2, tooltip3, tooltip4);
        }

        /// <summary>
        /// SetExtendInfoの共通処理
        /// </summary>
        /// <param name="_pt"></param>
        /// <param name="typeJcs"></param>
        private void SetExtendInfoForCreateSub(JgPoint _pt, string typeJcs) {
            // Only the first entry whose TypeJcs equals the key is used. If nothing matches, the
            // point's Extend is left exactly as it was, null included.
            foreach (ExtendInfomation custom in _customList) {
                if (custom.TypeJcs == typeJcs) {
                    // The extended record is created before CopyData so that CopyData has a target
                    // even when the point had none.
                    _pt.CreateExtendData();
                    _pt.Extend.CopyData(custom);
                    break;
                }
            }
        }

        /// <summary>
        /// 変更時に拡張データをセットする
        /// </summary>
        /// <param name="_pt"></param>
        /// <param name="typeJcs"></param>
        /// <param name="type"></param>
        /// <param name="isModifyTypeNo"></param>
        public void SetExtendInfoForModify(JgPoint _pt, string typeJcs, ShapeType type, bool isModifyTypeNo) {
            // This overload does not create Extend, so the point must already have one. It
            // refreshes only the type number (optionally) and the five user data values, leaving
            // other fields such as Speed as they are.
            if (type != ShapeType.line && type != ShapeType.arc) return; // 線と円弧以外は対象外
            foreach (ExtendInfomation custom in _customList) {
                if (custom.TypeJcs == typeJcs) {
                    // TypeNo is replaced only when asked; otherwise the point keeps its own type
                    // number and takes just the entry's user data.
                    if (isModifyTypeNo) _pt.Extend.TypeNo = custom.TypeNo;
                    _pt.Extend.UserData1 = custom.UserData1;
                    _pt.Extend.UserData2 = custom.UserData2;
                    _pt.Extend.UserData3 = custom.UserData3;
                    _pt.Extend.UserData4 = custom.UserData4;
                    _pt.Extend.UserData5 = custom.UserData5;
                    break;
                }
            }
        }

        /// <summary>
        /// 複製時に情報を再設定する
        /// </summary>
        /// <param name="_pt"></param>
        /// <param name="type"></param>
        /// <param name="copyTypeNo"></param>
        public void SetExtendInfoForModify(JgPoint _pt, ShapeType type, int copyTypeNo) {
            // Unlike the key-based overload, this one matches EditCustomList entries by TypeNo and
            // creates Extend if it is missing.
            if (type != ShapeType.line && type != ShapeType.arc) return; // 線と円弧以外は対象外
            if (_pt.Extend == null) _pt.Extend = new ExtendInfomation();
            bool existentFlg = false;
            // 属性リストから複製取得
            foreach (ExtendInfomation custom in EditCustomList) {
                // The first entry with the requested type number wins; later duplicates are
                // ignored.
                if (custom.TypeNo == copyTypeNo) {
                    _pt.Extend.UserData1 = custom.UserData1;
                    _pt.Extend.UserData2 = custom.UserData2;
                    _pt.Extend.UserData3 = custom.UserData3;
                    _pt.Extend.UserData4 = custom.UserData4;
                    _pt.Extend.UserData5 = custom.UserData5;
                    existentFlg = true;
                    break;
                }
            }
            // 他線から取得できなかったらゼロを設定する
            if (!existentFlg) {
                // With no match, all five user data values are zeroed rather than left from
                // earlier data, so the copy never carries stale values.
                _pt.Extend.UserData1 = 0;
                _pt.Extend.UserData2 = 0;
                _pt.Extend.UserData3 = 0;
                _pt.Extend.UserData4 = 0;
                _pt.Extend.UserData5 = 0;
            }
        }
        #endregion

        /// <summary>
        /// 自動アーク生成(整形モジュール用)
        /// </summary>
        /// <param name="_path"></param>
        /// <returns></returns>
        private bool canCreateAutoArc(Path _path) {
            // Uses the same endpoint and neighbour tests as CreateAutoArc but does no geometry. A
            // true result means only that two joined lines exist; CulcArcPoints can still reject
            // the radius later.
            JgShape shape = GetJgShapeFromPath(_path);
            if (shape == null) return false;
            if (shape.ShapeType != ShapeType.line) return false;
            // ドラッグ開始図形が線図形の場合は生成可能か確認する。始点と終点側をそれぞれ確認する
            int insertIndex = 0;
            JgShape anotherShape = null;
            // move1 means the drag grabbed the start point and move2 the end point. Only a grabbed
            // endpoint that is connected on that side can take an arc.
            EditStatus move2Status = shape.GetEditStatusByPath(_path);
            if (move2Status == EditStatus.move1 && shape.IsConnectStartSide) {
                // 始点側
                anotherShape = GetPrevNextJgShape(shape, false, ref insertIndex);
                if (anotherShape == null) return false;
                if (anotherShape.ShapeType != ShapeType.line) return false;
            }
            else if (move2Status == EditStatus.move2 && shape.IsConnectEndSide) {
                // 終点側
                anotherShape = GetPrevNextJgShape(shape, true, ref insertIndex);
                if (anotherShape == null) return false;
                if (anotherShape.ShapeType != ShapeType.line) return false;
            }
            else {
                // Dragging the body or a free endpoint never allows an auto arc.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 自動アーク生成(整形モジュール用)
        /// </summary>
        /// <param name="_path"></param>
        /// <param name="_radius"></param>
        private void CreateAutoArc(Path _path, double _radius) {
            try {
                JgShape editShape = GetJgShapeFromPath(_path);
                if (editShape == null) return;
                if (editShape.ShapeType != ShapeType.line) return;

                bool isMain = false;
                // If the active layer is neither main nor support, isMain stays false, so the
                // shape is treated like a support shape.
                if (AppSettings.ActiveLayer == LayerType.main) isMain = true;
                else if (AppSettings.ActiveLayer == LayerType.support) isMain = false;

                int insertIndex = 0;
                int prevIndex = 0;
                JgShape prevShape = null;
                JgShape nextShape = null;

                EditStatus editStatus = editShape.GetEditStatusByPath(_path);
                // On the start side, the neighbour found backwards becomes prevShape and the
                // dragged line becomes nextShape. The arc slot is the index returned for the
                // neighbour.
                if (editStatus == EditStatus.move1 && editShape.IsConnectStartSide) {
                    prevShape = GetPrevNextJgShape(editShape, false, ref prevIndex);
                    if (prevShape == null) return;
                    if (prevShape.ShapeType != ShapeType.line) return;
                    nextShape = editShape;
                    insertIndex = prevIndex;
                }
                else if (editStatus == EditStatus.move2 && editShape.IsConnectEndSide) {
                    // On the end side, the dragged line becomes prevShape and the arc goes one
                    // slot after the returned index. Example: a returned index of 4 gives
                    // insertIndex 5.
                    nextShape = GetPrevNextJgShape(editShape, true, ref prevIndex);
                    if (nextShape == null) return;
                    if (nextShape.ShapeType != ShapeType.line) return;
                    prevShape = editShape;
                    insertIndex = prevIndex + 1;
                }
                else {
                    return;
                }

                // 2直線の中に入る円の接点座標を求める
                Point abContact = new Point(0, 0);
                Point cbContact = new Point(0, 0);
                Point arcPoint = new Point(0, 0);
                // A failed fit is turned into an exception so that it reaches the same error
                // message box as any failure in createAutoArcSub.
                if (!CulcArcPoints(prevShape, nextShape, _radius, ref abContact, ref cbContact, ref arcPoint)) {
                    // ヒットしないのでエラー
                    throw new Exception();
                }
                // createAutoArcSub treats insertIndex - 1 as prevShape's list index and
                // insertIndex as nextShape's, and registers the new arc at insertIndex.
                createAutoArcSub(isMain, insertIndex, prevShape, nextShape,
                    abContact, cbContact, arcPoint);

                // The project is marked edited only after the arc has been built without an
                // exception.
                isEditedProj = true;
            }
            catch (Exception) {
                string caption = Properties.Resources.GeneralTitle;
                string msg = Properties.Resources.ErrorCreateAutoArc;
                MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 自動アーク生成の接点座標計算(整形モジュール用)
        /// </summary>
        /// <param name="prevShape"></param>
        /// <param name="nextShape"></param>
        /// <param name="radius"></param>
        /// <param name="abContact"></param>
        /// <param name="cbContact"></param>
        /// <param name="arcPoint"></param>
        /// <returns></returns>
        private bool CulcArcPoints(JgShape prevShape, JgShape nextShape, double radius,
            ref Point abContact, ref Point cbContact, ref Point arcPoint) {
            // Corner B is taken from prevShape's end only; nextShape's start is not read. The
            // fillet is fitted between segment A→B and the segment from B to C (nextShape's end).
            Point pA = new Point(prevShape.Pt1.X, prevShape.Pt1.Y);
            Point pB = new Point(prevShape.Pt2.X, prevShape.Pt2.Y);
            Point pC = new Point(nextShape.Pt2.X, nextShape.Pt2.Y);
            CulcFillet cFillet = new CulcFillet();
            Point centralPoint = new Point();
            // The call fills the circle centre, the two tangent points and an arc point. The
            // centre stays local; only the other three go back to the caller.
            EnumAngleStatus res =
                cFillet.GetCentralPointOfInscribedCircle(pA, pB, pC, radius, ref centralPoint, ref abContact, ref cbContact, ref arcPoint);
            // Any status other than Normal returns false, and the out parameters may already have
            // been written.
            if (res == EnumAngleStatus.Normal) {
                // ヒットするので作成
                return true;
            }
            return false;
        }

        /// <summary>
        /// 自動アーク生成の処理(整形モジュール用)(オペレーション操作付き)
        /// </summary>
        /// <param name="isMain"></param>
        /// <param name="insertIndex"></param>
        /// <param name="prevShape"></param>
        /// <param name="nextShape"></param>
        /// <param name="abContact"></param>
        /// <param name="cbContact"></param>
        /// <param name="arcPoint"></param>
        private void createAutoArcSub(bool isMain, int insertIndex, JgShape prevShape, JgShape nextShape,
            Point abContact, Point cbContact, Point arcPoint) {
            try {
                // Every change below goes into one undo record, closed in the finally block even
                // if a step throws.
                undoMng.BeginOperationRecord();
                bool changeStartSideFlg = false;
                bool changeEndSideFlg = false;
                // Neighbour-change flags are raised only on the main layer, and only for sides not
                // already marked as edited. Support-layer moves record no connection changes.
                if (isMain) {
                    if (!prevShape.IsEndEdited) changeStartSideFlg = true;
                    if (!nextShape.IsStartEdited) changeEndSideFlg = true;
                }
                // 移動系のオペレーションをバックアップ
                MoveOperation moveOperation = null;
                // Each shape move is stored as a before/after pair: SetOperationData(true, ...)
                // before the edit and SetOperationData(false, ...) after it. The pair is pushed
                // only when the undo manager returned a move operation.
                moveOperation = undoMng.GetUndoOperation(OperationType.move) as MoveOperation;
                if (moveOperation != null) moveOperation.SetOperationData(true, insertIndex - 1,
                    prevShape, isMain, changeStartSideFlg, false, this);

                // prevShape is trimmed so that it now ends at the tangent point on A→B, and its
                // end is flagged as edited.
                prevShape.Pt2.X = abContact.X;
                prevShape.Pt2.Y = abContact.Y;
                prevShape.IsEndEdited = true;
                string typeJcs = JRCTypes.makePointType();
                // The trimmed end takes fresh extended data keyed by makePointType(), as a
                // connected end does in SetExtendInfo.
                SetExtendInfoForCreateSub(prevShape.Pt2, typeJcs);

                if (moveOperation != null) {
                    moveOperation.SetOperationData(false, insertIndex - 1, prevShape, isMain, false, false, this);
                    undoMng.PushUndoOperation();
                }
                // A second move operation is fetched so that nextShape's trim is undone separately
                // from prevShape's.
                moveOperation = undoMng.GetUndoOperation(OperationType.move) as MoveOperation;
                if (moveOperation != null) moveOperation.SetOperationData(true, insertIndex, nextShape, 
                    isMain, false, changeEndSideFlg, this);

                // nextShape now starts at the tangent point on its own segment, which leaves room
                // for the arc between the two tangent points.
                nextShape.Pt1.X = cbContact.X;
                nextShape.Pt1.Y = cbContact.Y;
                nextShape.IsStartEdited = true;

                if (moveOperation != null) {
                    moveOperation.SetOperationData(false, insertIndex, nextShape, isMain, false, false, this);
                    undoMng.PushUndoOperation();
                }
                if (isMain) {
                    // レイヤがメインであれば、不整合ポイントマークを表示する
                    MismatchOperation mmOperation = undoMng.GetUndoOperation(OperationType.mismatch) 
                        as MismatchOperation;
                    if (mmOperation != null) {
                        // The previous mismatch flag is stored before it is forced to true, so
                        // undo can restore it. This whole step is skipped on the support layer.
                        mmOperation.SetOperationData(isMisMatchWithCPoints, true);
                        isMisMatchWithCPoints = true;
                        undoMng.PushUndoOperation();
                    }
                }

                // The arc runs from abContact to cbContact through arcPoint and is inserted at
                // insertIndex on the active layer, between the two trimmed lines.
                RegistNewShapeByCoordinate(ShapeType.arc, abContact.X, abContact.Y, 0, 0,
                    null, cbContact.X, cbContact.Y,
                    0, 0, null, arcPoint.X, arcPoint.Y, 0, 0, null, 
                    true, true, AppSettings.ActiveLayer, insertIndex, true);
                // Connection states are re-checked first, and paths and the cached bitmap are
                // rebuilt after that, so the drawing reflects the new arc and its joints.
                ConfirmConnectState();
                UpdatePaths();
                UpdateRenderBitmapFromShapeMng();
            }
            catch (Exception e) {
                System.Console.WriteLine("err JgShapMng.createAutoArcSub");
                // The exception is rethrown so that CreateAutoArc can show its error message; the
                // finally block still closes the undo record.
                throw e;
            }
            finally {
                undoMng.EndOperationRecord();
            }
        }

        /// <summary>
        /// 図形の編集のためのドラッグ操作ロジック開始
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="path"></param>
        private void BeginPathsDrag(JgShape shape, Path path, JgShape _anotherShape, EditStatus _anotherShapeStatus) {
            // The path that was hit decides the edit mode. moveAll drags every selected shape;
            // other modes drag only this shape, and possibly one linked neighbour.
            EditStatus eStatus = shape.GetEditStatusByPath(path);
            // 1.図形の選択状態によって編集のミラーとなる図形の作成を行う
            if (eStatus == EditStatus.moveAll) {
                // A whole-shape drag starts from an empty list. The single-shape branch below does
                // not clear it and relies on EndPathsDrag having emptied it.
                moveMirrorShapeShapeList.RemoveRange(0, moveMirrorShapeShapeList.Count);
                if (AppSettings.ActiveLayer == LayerType.main) {
                    foreach (JgShape baseshape in jgShapeList) {
                        if (baseshape.IsSelected) {
                            // Each mirror first takes its base shape's coordinates, so the drag
                            // starts from the shape's current position.
                            baseshape.MirrorShape.CopyCoordinate(baseshape); // 1つでも選択されているものは編集の対象とする
                            baseshape.MirrorShape.BeginEditStateForMove(EditStatus.moveAll);
                            baseshape.MirrorShape.ShowPaths(true);
                            // The base shape is flagged as being moved while its mirror is shown
                            // and redrawn as the drag preview.
                            baseshape.IsMouseMove = true;
                            UpdateOnePath(baseshape.MirrorShape);
                            moveMirrorShapeShapeList.Add(baseshape.MirrorShape); // 各所で複数操作できるように現在移動中の図形リストを作成しておく
                        }
                    }
                }
                else if (AppSettings.ActiveLayer == LayerType.support) {
                    foreach (JgShape baseshape in jgSupportShapeList) {
                        if (baseshape.IsSelected) {
                            baseshape.MirrorShape.CopyCoordinate(baseshape); // 1つでも選択されているものは編集の対象とする
                            baseshape.MirrorShape.BeginEditStateForMove(EditStatus.moveAll);
                            baseshape.MirrorShape.ShowPaths(true);
                            baseshape.IsMouseMove = true;
                            UpdateOnePath(baseshape.MirrorShape);
                            moveMirrorShapeShapeList.Add(baseshape.MirrorShape); // 各所で複数操作できるように現在移動中の図形リストを作成しておく
                        }
                    }
                }
            }
            else {
                // The single-shape branch works like the moveAll loop, but puts the mirror into
                // the exact mode that was hit, such as one endpoint.
                shape.MirrorShape.CopyCoordinate(shape);
                shape.MirrorShape.BeginEditStateForMove(eStatus);
                shape.MirrorShape.ShowPaths(true);
                shape.IsMouseMove = true;
                UpdateOnePath(shape.MirrorShape);
                moveMirrorShapeShapeList.Add(shape.MirrorShape); // 各所で複数操作できるように現在移動中の図形リストを作成しておく
                
                // A linked shape passed in by the caller is dragged in its own mode next to the
                // main shape.
                if (_anotherShape != null) {
                    _anotherShape.MirrorShape.CopyCoordinate(_anotherShape);
                    _anotherShape.MirrorShape.BeginEditStateForMove(_anotherShapeStatus);
                    _anotherShape.MirrorShape.ShowPaths(true);
                    _anotherShape.IsMouseMove = true;
                    UpdateOnePath(_anotherShape.MirrorShape);
                    // リストインデックス順に並び変える
                    if (jgShapeList.IndexOf(shape) < jgShapeList.IndexOf(_anotherShape)) {
                        moveMirrorShapeShapeList.Add(_anotherShape.MirrorShape);
                    }
                    else {
                        // If the linked shape comes first in the list, its mirror is inserted just
                        // before the main mirror.
                        int index = moveMirrorShapeShapeList.IndexOf(shape.MirrorShape);
                        moveMirrorShapeShapeList.Insert(index, _anotherShape.MirrorShape);
                    }
                }
            }
            // キャッシュを再作成する
            UpdateRenderBitmapForMoveFromShapeMng();
        }

        /// <summary>
        /// 図形の編集のためのドラッグ操作ロジック中
        /// </summary>
        /// <param name="pt"></param>
        private void MovePathsDrag(Point pt) {
            bool isSingleShape = false;
            // Snapping, Ctrl/Shift constraints and connection updates apply only when exactly one
            // mirror is being dragged.
            if (moveMirrorShapeShapeList.Count == 1) isSingleShape = true;
            // isFirst and the saveMm values make all shapes in a keep-connect drag share the first
            // snap offset found.
            bool isFirst = false; // 接続図形移動時
            double saveMmX = 0;
            double saveMmY = 0;
            double moveMmX = 0;
            double moveMmY = 0;
            // 全ての移動ミラーシェイプだけ行う。シングル図形移動時は接続図形の考慮したスナップ処理を行う
            // 接続図形も移動機能時は同じようにスナップする
            // 通常時は通常のスナップを行う
            foreach (JgShape shape in moveMirrorShapeShapeList) {
                // The drag vector is the cursor position minus dragOffset, converted from pixels
                // to millimetres without an offset, separately for each axis.
                moveMmX = JgScale.PixelToMmNoOffset(pt.X - dragOffset.X, true);
                moveMmY = JgScale.PixelToMmNoOffset(pt.Y - dragOffset.Y, false);
                // Each moved shape is placed relative to its MirrorShape, shifted by the drag
                // vector. It is recomputed for every shape because a previous snap may have
                // changed moveMmX and moveMmY.
                shape.SetPointRelative(shape.MirrorShape, moveMmX, moveMmY);
                
                if (isSingleShape) {
                    // コントロールキーとシフトキー両方を押している時はスナップ無しで移動
                    if ((!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl)) ||
                        (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))) {
                        // Ctrl alone keeps the angle and Shift alone keeps the size. Point shapes
                        // ignore both and fall through to the snapping branch.
                        if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) &&
                            shape.ShapeType != ShapeType.point) {
                            shape.CulcAngleKeepForMove(shape.MirrorShape);
                        }
                        else if ((Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) &&
                            shape.ShapeType != ShapeType.point) {
                            shape.CulcSizeKeepForMove(shape.MirrorShape);
                        }
                        else {
                            // A successful snap replaces the drag vector with the snap offset, and
                            // the shape is placed again from its MirrorShape.
                            if (GetSnapMoveSize(ref moveMmX, ref moveMmY)) {
                                shape.SetPointRelative(shape.MirrorShape, moveMmX, moveMmY);
                            }
                            // Connected shapes are updated on the side that matches the snapped
                            // source point type, using the shape and path the snap manager last
                            // stored.
                            connectMng.UpdateConnectShapes(shape, shape.GetConnectSideFromSnapType(snapMng.SrcPointType),
                                snapMng.SaveSnappedShape, snapMng.SaveSnappedPath);
                        }
                    }
                }
                // In a keep-connect drag, the first shape that snaps stores its offset. Every
                // later shape in the list reuses that offset, so the group moves as one.
                if (isMoveKeepConnect) {
                    if ((!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl)) ||
                        (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))) {
                        if (!isFirst) {
                            if (GetSnapMoveSize(ref saveMmX, ref saveMmY)) {
                                shape.SetPointRelative(shape.MirrorShape, saveMmX, saveMmY);
                                isFirst = true;
                            }
                        }
                        else {
                            // Later shapes are not snapped again; they reuse the saved offset so
                            // they stay aligned with the first shape.
                            shape.SetPointRelative(shape.MirrorShape, saveMmX, saveMmY);
                        }
                    }
                }
                // ドラッグ中の図形の描画
                UpdateOnePath(shape);
                // キャッシュを再作成する
                UpdateRenderBitmapForMoveFromShapeMng();
            }
        }

        /// <summary>
        /// 図形の編集のためのドラッグ操作ロジック終了
        /// </summary>
        /// <param name="isUpdate"></param>
        private void EndPathsDrag(bool isUpdate) {
            try {
                // index and tostart persist across loop iterations. tostart holds the list index
                // recorded before the connection update of the latest main-layer shape.
                int index = -1;
                int tostart = -1;
                // オペレーション操作開始
                undoMng.BeginOperationRecord();
                bool isConnectStateChange = false;
                // まず全ての移動中の図形に対して整合性チェックと図形の座標移動を行ってしまう
                for (int i = 0; i < moveMirrorShapeShapeList.Count; i++) {
                    JgShape shape = moveMirrorShapeShapeList[i];
                    // Every mirror leaves edit mode and is hidden even when isUpdate is false, so
                    // a cancelled drag only clears the preview.
                    shape.EndEditStateForMove();
                    shape.ShowPaths(false);
                    shape.MirrorShape.IsMouseMove = false;
                    if (isUpdate) {
                        bool changeSpeed1Flg = false;
                        bool changeSpeed2Flg = false;
                        bool changeStartSideFlg = false;
                        bool changeEndSideFlg = false;
                        // ミラー図形がコピーされる前に接続状態を退避しておく
                        bool orgShapeisConStart = shape.MirrorShape.IsConnectStartSide;
                        bool orgShapeisConEnd = shape.MirrorShape.IsConnectEndSide;

                        // moveShape keeps the shape's pre-move coordinates and flags. It is reused
                        // if the before-state has to be recorded again at a different index.
                        JgShape moveShape = new JgShape(); // オペレーション操作用の退避図形
                        // 移動系のオペレーションをバックアップ
                        MoveOperation moveOperation = null;
                        moveOperation = undoMng.GetUndoOperation(OperationType.move) as MoveOperation;
                        if (moveOperation != null) {
                            index = -1;
                            if (AppSettings.ActiveLayer == LayerType.main) {
                                // Each list entry's MirrorShape is looked up in jgShapeList, so it
                                // is handled as the real shape on the main layer, while the entry
                                // itself holds the dragged position.
                                index = jgShapeList.IndexOf(shape.MirrorShape);
                                // 移動オペレーション操作退避用
                                if (shape.MirrorShape.Pt1.X != shape.Pt1.X || shape.MirrorShape.Pt1.Y != shape.Pt1.Y) {
                                    changeSpeed1Flg = true;
                                }
                                if (shape.MirrorShape.Pt2.X != shape.Pt2.X || shape.MirrorShape.Pt2.Y != shape.Pt2.Y) {
                                    changeSpeed2Flg = true;
                                }
                                bool startSideFlgSave = false;
                                bool endSideFlgSave = false;
                                if (!shape.MirrorShape.IsStartEdited) {
                                    // The neighbour before a moved, connected start is flagged
                                    // only if it is not also in the drag list. startIndex equal to
                                    // index - 1 means the previous entry is that neighbour, which
                                    // is moving too.
                                    if (0 < index && shape.MirrorShape.IsConnectStartSide) {
                                        int startIndex = -1;
                                        if (0 < i) {
                                            startIndex = jgShapeList.IndexOf(moveMirrorShapeShapeList[i - 1].MirrorShape);
                                        }
                                        if (startIndex != index - 1) {
                                            if (changeSpeed1Flg) {
                                                startSideFlgSave = true;
                                                JgShape prevShape = jgShapeList[index - 1];
                                                // Flagging the previous shape's end as edited marks
                                                // the joint as mismatched; changeStartSideFlg lets
                                                // the move operation record this change.
                                                if (!prevShape.IsEndEdited) {
                                                    prevShape.IsEndEdited = true;
                                                    changeStartSideFlg = true;
                                                    isConnectStateChange = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (!shape.MirrorShape.IsEndEdited) {
                                    // The end side mirrors the start-side check: the next list
                                    // shape is flagged only if it is not the next drag entry and
                                    // the end point actually moved.
                                    if (index < jgShapeList.Count - 1 && shape.MirrorShape.IsConnectEndSide) {
                                        int endIndex = -1;
                                        if (i < moveMirrorShapeShapeList.Count - 1) {
                                            endIndex = jgShapeList.IndexOf(moveMirrorShapeShapeList[i + 1].MirrorShape);
                                        }
                                        if (endIndex != index + 1) {
                                            if (changeSpeed2Flg) {
                                                endSideFlgSave = true;
                                                JgShape nextShape = jgShapeList[index + 1];
                                                if (!nextShape.IsStartEdited) {
                                                    nextShape.IsStartEdited = true;
                                                    changeEndSideFlg = true;
                                                    isConnectStateChange = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                
                                // The before-state is recorded while the shape still holds its old
                                // coordinates and edited flags.
                                moveOperation.SetOperationData(true, index, shape.MirrorShape, true,
                                    changeStartSideFlg, changeEndSideFlg, this);
                                moveShape.CopyCoordinate(shape.MirrorShape);
                                moveShape.IsConnectStartSide = shape.MirrorShape.IsConnectStartSide;
                                moveShape.IsConnectEndSide = shape.MirrorShape.IsConnectEndSide;
                                // 不整合検出前の値を入れておく
                                moveShape.IsStartEdited = shape.MirrorShape.IsStartEdited;
                                moveShape.IsEndEdited = shape.MirrorShape.IsEndEdited;
                                tostart = index;
                                if (startSideFlgSave) {
                                    shape.MirrorShape.IsStartEdited = true;
                                    isConnectStateChange = true;
                                }
                                if (endSideFlgSave) {
                                    shape.MirrorShape.IsEndEdited = true;
                                    isConnectStateChange = true;
                                }
                            }
                            else if (AppSettings.ActiveLayer == LayerType.support) {
                                // Support-layer moves store only coordinates, with no neighbour
                                // flags and no mismatch handling.
                                index = jgSupportShapeList.IndexOf(shape.MirrorShape);
                                moveOperation.SetOperationData(true, index, shape.MirrorShape, false,
                                    false, false, this);
                            }
                            else {
                                // An active layer other than main or support aborts the whole
                                // drop; the undo record is still closed in finally.
                                throw new Exception();
                            }
                        }
                        
                        // The dragged coordinates are copied into the real shape here; until this
                        // point, only the mirror showed the new position.
                        shape.MirrorShape.CopyCoordinate(shape);

                        // レイヤがメインであれば、接続状態を確認する
                        if (AppSettings.ActiveLayer == LayerType.main) {
                            // Only the main layer re-evaluates connections after the drop.
                            if (connectMng.UpdateConnectForMove(shape.MirrorShape)) {
                                isConnectStateChange = true;
                            }
                        }
                        if (moveOperation != null) {
                            index = -1;
                            if (AppSettings.ActiveLayer == LayerType.main) {
                                index = jgShapeList.IndexOf(shape.MirrorShape);

                                // 移動オペレーション操作退避用
                                bool changedStartSideFlg = false;
                                bool changedEndSideFlg = false;
                                // If the drop changed whether the start is connected, the start is
                                // marked as edited. The previous shape's end is also flagged when
                                // it is connected and not yet edited.
                                if (shape.MirrorShape.IsConnectStartSide != orgShapeisConStart) {
                                    shape.MirrorShape.IsStartEdited = true;
                                    if (0 < index) {
                                        JgShape prevShape = jgShapeList[index - 1];
                                        if (!prevShape.IsEndEdited && prevShape.IsConnectEndSide) {
                                            prevShape.IsEndEdited = true;
                                            changedStartSideFlg = true;
                                        }
                                    }
                                    // If the shape's index now differs from tostart, the shape
                                    // that fills the old slot gets its start flagged. That is the
                                    // entry at tostart if the shape moved later in the list,
                                    // otherwise the entry at tostart + 1. The before-state is then
                                    // recorded again from moveShape at tostart.
                                    if (tostart != index && tostart < jgShapeList.Count - 1) {
                                        JgShape nextShape = null;
                                        if (tostart < index) {
                                            nextShape = jgShapeList[tostart];
                                        }
                                        else {
                                            nextShape = jgShapeList[tostart + 1];
                                        }
                                        if (!nextShape.IsStartEdited) {
                                            nextShape.IsStartEdited = true;
                                            changeEndSideFlg = true;
                                            moveOperation.SetOperationData(true, tostart, moveShape, true,
                                                changeStartSideFlg, changeEndSideFlg, this);
                                        }
                                    }
                                }
                                // The same rule applies to the end: a changed end connection marks
                                // the end as edited and flags the next shape's start if it is
                                // connected.
                                if (shape.MirrorShape.IsConnectEndSide != orgShapeisConEnd) {
                                    shape.MirrorShape.IsEndEdited = true;
                                    if (index < jgShapeList.Count - 1) {
                                        JgShape nextShape = jgShapeList[index + 1];
                                        if (!nextShape.IsStartEdited && nextShape.IsConnectStartSide) {
                                            nextShape.IsStartEdited = true;
                                            changedEndSideFlg = true;
                                        }
                                    }
                                }

                                // The after-state uses the recomputed index and the flags of the
                                // neighbours changed by the connection update, and is pushed as
                                // one undo step for this shape.
                                moveOperation.SetOperationData(false, index, shape.MirrorShape, true,
                                    changedStartSideFlg, changedEndSideFlg, this);
                            }
                            else if (AppSettings.ActiveLayer == LayerType.support) {
                                index = jgSupportShapeList.IndexOf(shape.MirrorShape);
                                moveOperation.SetOperationData(false, index, shape.MirrorShape, false,
                                    false, false, this);
                            }
                            else {
                                throw new Exception();
                            }
                            undoMng.PushUndoOperation();
                        }
                        isEditedProj = true;
                    }
                }
                // A change found by the global connection check also triggers the mismatch marker,
                // even if no single shape reported one.
                if (ConfirmConnectState()) {
                    isConnectStateChange = true;
                }
                // レイヤがメインであれば、不整合ポイントマークを表示する
                if (AppSettings.ActiveLayer == LayerType.main) {
                    if (isConnectStateChange) {
                        MismatchOperation mmOperation = undoMng.GetUndoOperation(OperationType.mismatch)
                            as MismatchOperation;
                        if (mmOperation != null) {
                            // The old mismatch flag is stored before it is set to true, so undo
                            // can restore the earlier marker state.
                            mmOperation.SetOperationData(isMisMatchWithCPoints, true);
                            isMisMatchWithCPoints = true;
                            undoMng.PushUndoOperation();
                        }
                    }
                }
                UpdatePaths();
                // The drag list is emptied only after all shapes are processed. BeginPathsDrag's
                // single-shape branch depends on starting with an empty list.
                moveMirrorShapeShapeList.RemoveRange(0, moveMirrorShapeShapeList.Count);
                // キャッシュを再作成する
                UpdateRenderBitmapForMoveFromShapeMng();
                UpdateRenderBitmapFromShapeMng();
            }
            catch (Exception e) {
                throw e;
            }
            finally {
                undoMng.EndOperationRecord();
            }
        }

        /// <summary>
        /// 図形移動中の座標をスナップ処理の上で、座標値を返す。
        /// 移動前と速度を考慮した移動、スナップ移動であれば、速度ロジックを求める
        /// </summary>
        /// <returns></returns>
        private bool GetSnapMoveSize(ref double moveMmX, ref double moveMmY) {
            // Snapping needs one dragged shape or a keep-connect drag; otherwise the move values
            // stay as given and false is returned.
            if (moveMirrorShapeShapeList.Count != 1 && !isMoveKeepConnect) return false;

            // The snap is always worked out from the first drag entry, even when several shapes
            // are moving.
            JgShape targetShape = moveMirrorShapeShapeList[0];
            bool isSnapped = false;
            try {
                // スナップのためのUpdate やる
                UpdateSnapMngForMove(targetShape, GetSnapPointType(targetShape));
                // スナップがあればその図形の座標に移動させる
                if (snapMng.SaveSnappedPath != null && snapMng.SaveSnappedShape != null) {
                    double toX = 0;
                    double toY = 0;
                    double fromX = 0;
                    double fromY = 0;
                    // The offset moves the source point of the real shape onto the snapped point.
                    // Example: snapped point (10, 5) and source point (7, 5) give an offset of (3,
                    // 0).
                    if (snapMng.SaveSnappedShape.GetPointFromPath(snapMng.SaveSnappedPath, ref toX, ref toY)) {
                        targetShape.MirrorShape.GetPointFromSnapPointType(snapMng.SrcPointType, ref fromX, ref fromY);
                        moveMmX = toX - fromX;
                        moveMmY = toY - fromY;
                        isSnapped = true;
                    }
                }
                // 準備していなければグリッドスナップを行う
                else if (snapMng.IsGridSnapped) {
                    double fromX = 0;
                    double fromY = 0;
                    targetShape.MirrorShape.GetPointFromSnapPointType(snapMng.SrcPointType, ref fromX, ref fromY);
                    moveMmX = snapMng.MmSnapGridX - fromX;
                    moveMmY = snapMng.MmSnapGridY - fromY;
                    
                    isSnapped = true;
                }
            }
            catch (Exception e) {
                System.Console.WriteLine("err JgShapeMng.GetSnapMoveSize");
                throw e;
            }
            // If there is neither a shape snap nor a grid snap, false is returned and moveMmX and
            // moveMmY are left unchanged.
            return isSnapped;
        }

        /// <summary>
        /// スナップ管理を図形移動用に行う(スナップ管理クラスを更新して移動強調を行う)
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="type"></param>
        private void UpdateSnapMngForMove(JgShape shape, SnapPointType type) {
            try {
                // On a snap, snap mode is left and entered again, so the highlight moves to the
                // current source point type; without a snap, it is just left.
                if (snapMng.UpdateSnapPathForMove(shape, type)) {
                    shape.SnapModeLeave();
                    shape.SnapModeEnter(snapMng.SrcPointType);
                }
                else {
                    shape.SnapModeLeave();
                }
            }
            catch (Exception e) {
                System.Console.WriteLine("err JgShapMng.UpdateSnapMngForMove");
                throw e;
            }
        }

        /// <summary>
        /// スナップ管理を作画用に行う(スナップ管理クラスを更新して移動強調を行う)
        /// フリーハンド作図時はスナップ情報だけ更新して実行しない
        /// </summary>
        /// <param name="mmX"></param>
        /// <param name="mmY"></param>
        private void UpdateSnapMngForMake(double mmX, double mmY) {
            try {
                // This does the same for the drawing cursor shape jgDotShape, using the point type
                // returned by GetSnapPointType for that shape.
                if (snapMng.UpdateSnapPathForMake(mmX, mmY)) {
                    jgDotShape.SnapModeLeave();
                    jgDotShape.SnapModeEnter(GetSnapPointType(jgDotShape));
                }
                else {
                    jgDotShape.SnapModeLeave();
                }
            }
            catch (Exception e) {
                System.Console.WriteLine("err JgShapMng.UpdateSnapMngForMake");
                throw e;
            }
        }

        /// <summary>
        /// ツールオフセットのドラッグ実行メソッド
        /// </summary>
        /// <param name="dragShape"></param>
        /// <param name="offsetpt"></param>
        private void ToolOffsetDrag(JgShape dragShape, Point offsetpt) {
            // targetShape is stored so that ToolOffsetCancel can later find the same path.
            targetShape = dragShape;

            JgMath.ptlinepos dir = ToolOffsetCheckDirection(targetShape, offsetpt);
            // Nothing is rebuilt while the cursor stays on the same side as before; the work runs
            // only when the offset direction changes.
            if (ToolOffsetPrevDirection == dir) return;
            DebugMng.DPRINTF("Offset direction:" + dir, true);
            // すべての補助X線を削除する
            ToolOffsetRemoveSupplementPath();
            // 対象の始点から終点まで調査する
            int startIndex = GetPathStartIndex(targetShape);
            int endIndex = GetPathEndIndex(targetShape);
            List<JgShape> shapeList = jgShapeList;
            JgShape shape = null;

            // Every shape from the path's first to last index takes the new direction. An invalid
            // direction turns the offset off, but the shapes still get move status.
            for (int i = startIndex; i <= endIndex; i++) {
                shape = shapeList[i];
                shape.OffsetDir = dir;
                shape.IsToolOffset = dir == JgMath.ptlinepos.invalid ? false : true;
                shape.IsToolOffsetStatus = ToolOffsetStatus.move;
            }
            ToolOffsetPrevDirection = dir;
            if (dir != JgMath.ptlinepos.invalid) {
                for (int i = startIndex; i <= endIndex; i++) {
                    shape = shapeList[i];
                    ToolOffsetSetOffsetPath(shape);
                }
                // MEMO: Pathが生成されたので2つ目のPath生成の接点を探索して唯一存在する点についてはPathを往復するように修正
                for (int i = startIndex; i <= endIndex - 1; i++) {
                    shape = shapeList[i];
                    if (!ToolOffsetCheckValidPath(shape)) {
                        shape.IsToolOffsetStatus = ToolOffsetStatus.delete;
                        continue;
                    }
                    for (int j = i + 1; j <= endIndex; j++) {
                        JgShape shape2nd = shapeList[j];
                        if (!ToolOffsetCheckValidPath(shape2nd)) {
                            shape2nd.IsToolOffsetStatus = ToolOffsetStatus.delete;
                            continue;
                        }
                        ToolOffsetSetCrossPoint(shape, shape2nd, false);
                        break; // クロス点が見つかったのでj側のfor文を脱出する
                    }
                    // endIndex is read again from shape i on each pass instead of being fixed, so
                    // the loop bound follows the path's current end.
                    endIndex = GetPathEndIndex(shapeList[i]);
                }
                // MEMO: 閉じた図形であればつなぎ目の交点を探索する
                if (shapeList[startIndex].Pt1.X == shapeList[endIndex].Pt2.X &&
                    shapeList[startIndex].Pt1.Y == shapeList[endIndex].Pt2.Y) {
                    for (int i = startIndex; i <= endIndex - 1; i++) {
                        JgShape shape1st = shapeList[i];
                        if (!ToolOffsetCheckValidPath(shape1st)) {
                            continue;
                        }
                        // The first valid shape from the front is paired with the last valid shape
                        // from the back, passing true. Both breaks ensure that only one seam
                        // crossing is made.
                        for (int j = endIndex; j > i; j--) {
                            JgShape shape2nd = shapeList[j];
                            if (!ToolOffsetCheckValidPath(shape2nd)) {
                                continue;
                            }
                            ToolOffsetSetCrossPoint(shape2nd, shape1st, true);
                            break;
                        }
                        break;
                    }
                }
            }
            UpdatePaths();
            UpdateEditEnableShapes();
        }

        /// <summary>
        /// 図形の始点と終点が同じじゃないか確認
        /// フォーカスしているshapeに対し始点と終点が同じpathは処理を行わないbool値を与える
        /// </summary>
        /// <param name="shape"></param>
        /// <returns>同じならfalse;違っているならtrue</returns>
        private bool ToolOffsetCheckValidPath(JgShape shape) {
            // 図形の始点と終点が同じじゃないか確認
            bool diff = true;
            // A shape already marked for deletion counts as invalid without checking its points
            // again.
            if (shape.IsToolOffsetStatus == ToolOffsetStatus.delete) {
                diff = false;
                return diff;
            }
            switch (shape.ShapeType) {
                // MEMO: 直線、円弧の始点と終点が同じ場合は削除する
                case ShapeType.line:
                case ShapeType.arc:
                    // For lines and arcs, offset start and end points that compare equal via
                    // CompareDouble mean the offset segment has collapsed. Other shape types
                    // always count as valid.
                    if (JgMath.CompareDouble(shape.ToolOffsetPt1.X, shape.ToolOffsetPt2.X) &&
                        JgMath.CompareDouble(shape.ToolOffsetPt1.Y, shape.ToolOffsetPt2.Y)) {
                        diff = false;
                    }
                    break;
                default:
                    break;
            }
            return diff;
        }

        /// <summary>
        /// ツールオフセット時のメインで作った補助支援図形の最終的なポイントを削除する
        /// </summary>
        private void ToolOffsetRemoveSupplementPath() {
            foreach (JgShape jgSampleShape in JgShapeListSupplement) {
                // The index is read before deletion; afterwards, index - 1 is the shape that came
                // before the helper, and index is the shape that followed it, if any.
                int index = jgShapeList.IndexOf(jgSampleShape);
                bool isEnd = jgSampleShape.IsConnectEndSide;
                DeleteShape(jgSampleShape, true);
                JgShape prevShape = jgShapeList[index - 1];
                // If the helper was joined at its end and a shape now sits in its old slot, the
                // previous shape is rejoined to it. Otherwise the previous shape's end is left
                // unconnected.
                if (isEnd) {
                    if (jgShapeList.Count > index) {
                        JgShape nextShape = jgShapeList[index];
                        ToolOffsetConnect(prevShape, nextShape);
                    }
                    else {
                        prevShape.IsConnectEndSide = false;
                    }
                }
                else {
                    prevShape.IsConnectEndSide = false;
                }
            }
            // The helper list is cleared only after every helper has been deleted, so the loop
            // never runs over a list that is changing.
            JgShapeListSupplement.Clear();
        }

        /// <summary>
        /// ツールオフセット用の接続処理
        /// </summary>
        /// <param name="connectShape1"></param>
        /// <param name="srcShape"></param>
        private void ToolOffsetConnect(JgShape connectShape1, JgShape srcShape) {
            // Both sides are flagged as connected before any data is copied.
            connectShape1.IsConnectEndSide = true;
            srcShape.IsConnectStartSide = true;
            // 拡張情報をコピーする
            if (srcShape.Pt1.Extend != null) {
                if (connectShape1.Pt2.Extend == null) connectShape1.Pt2.Extend = new ExtendInfomation();
                string typeJcs = JRCTypes.makePointType();
                // srcShape's start first has its user data and type number refreshed from the
                // entry keyed by makePointType(). That record is then copied into connectShape1's
                // end, so both ends of the joint carry the same data.
                SetExtendInfoForModify(srcShape.Pt1, typeJcs, srcShape.ShapeType, true);
                connectShape1.Pt2.Extend.CopyData(srcShape.Pt1.Extend);
                // Tooltips are refreshed only when data was copied; without a record on srcShape's
                // start, only the connection flags change.
                UpdateTooltipsPair(connectShape1, srcShape);
            }
        }

        /// <summary>
        /// ツールオフセット操作のキャンセル処理
        /// </summary>
        private void ToolOffsetCancel() {
            // 作成した補助線を削除する
            ToolOffsetRemoveSupplementPath();
            // The range comes from targetShape, which was set by the last ToolOffsetDrag, so
            // cancelling clears the path that was previewed last.
            int startIndex = GetPathStartIndex(targetShape);
            int endIndex = GetPathEndIndex(targetShape);
            List<JgShape> shapeList = jgShapeList;
            JgShape shape = null;
            for (int i = startIndex; i <= endIndex; i++) {
                shape = shapeList[i];
                // Each shape in the range is reset to no direction, no offset and no offset
                // status.
                shape.OffsetDir = JgMath.ptlinepos.invalid;
                shape.IsToolOffset = false;
                shape.IsToolOffsetStatus = ToolOffsetStatus.none;
            }
            UpdatePaths();
            UpdateEditEnableShapes();
        }
    }
}
