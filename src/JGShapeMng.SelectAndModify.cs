/*
 * Selects and edits the shapes kept in three per-layer lists (main, support and import). Selection
 * works on whole chains of connected lines and arcs, on single shapes, on a whole layer, on a band
 * rectangle, and by stepping to the previous or next shape. Editing changes coordinates, moves,
 * transforms, reverses runs and sets R values, and records undo operations between
 * undoMng.BeginOperationRecord and EndOperationRecord before ConfirmConnectState and UpdatePaths
 * refresh the drawing. In the main list a joint is two neighbouring entries: shape i's end side
 * connects to shape i+1's start side. Breaking such a joint sets the IsStartEdited/IsEndEdited
 * flags on both sides and pushes a mismatch operation that sets isMisMatchWithCPoints. The ForUndo
 * and ForRedo methods take list indexes and saved flags and put that state back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace fenvovo
{
    /// <summary>
    /// 画像管理用のクラスです。
    /// </summary>
    internal partial class JGShapeMng
    {
        #region メソッド ************************************************************

        #region アクセスメソッド ***************************

        /// <summary>
        /// 選択状態を変更
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="isSelect"></param>
        /// <param name="isKeyShift"></param>
        /// <param name="isKeyCtrl"></param>
        //////////////////////////
        public void SetSelectPath(JgShape shape, bool isSelect, bool isKeyShift, bool isKeyCtrl)
        {
            // SetSelectPath works only on the main list, so a shape that lives only in the support
            // or import list is not found below and nothing changes.
            if (shape == null || jgShapeList == null) {
                return;
            }

            //継続線、連続線はひとまとめで線のみ
            if (shape.ShapeType != ShapeType.arc && shape.ShapeType != ShapeType.line) {
                // Chains are built only from arcs and lines, so clicking any other shape type
                // leaves every selection state untouched, including that shape's own.
                return;
            }

            // This is the live main list, not a copy. The walks below read its order, and list
            // order is what defines a chain.
            List<JgShape> shapeList = jgShapeList;
            int index = shapeList.IndexOf(shape);
            // A shape that is not in the main list gives -1 and returns without changing anything.
            if (index == -1) {
                return;
            }
            //線の行き先をたどる
            int startIndex = index;
            // Walks backwards while the start side is connected. It stops at the first shape whose
            // start side is not connected, or at index 0, and startIndex is inclusive. Example:
            // shapes 2, 3 and 4 are connected, with only shape 2's start side free; clicking 4
            // moves startIndex 4 → 3 → 2, where it stops.
            for (; startIndex > 0; --startIndex) {
                // Only the connection flag is checked here, not the shape type, so a connected
                // neighbour of any type joins the chain.
                if (shapeList[startIndex].IsConnectStartSide == false) {
                    //つながっていない、もしくは先端ならそこまで
                    break;
                }
            }
            int endIndex = index;
            // The forward walk stops at the first shape whose end side is not connected, so
            // endIndex is inclusive; if every shape to the tail is connected the walk stops at the
            // last shape, so endIndex never exceeds Count - 1.
            for (; endIndex < shapeList.Count - 1; ++endIndex) {
                if (shapeList[endIndex].IsConnectEndSide == false) {
                    //つながっていない、もしくは先端ならそこまで
                    break;
                }
            }

            //既に選択されていたらそのままにしておく
            bool isIncludeSelected = shape.IsSelected;

            // isIncludeSelected holds the clicked shape's state from before this loop changes
            // anything, so every member of the chain is compared with that same value.
            JgShape tmpshape = null;
            // Both bounds are inclusive, so a lone unconnected line gives startIndex == endIndex
            // and the loop runs once.
            for (int i = startIndex; i <= endIndex; ++i) {
                tmpshape = shapeList[i];
                //シフトクリックしていたら、状態は反転
                if (isKeyShift || isKeyCtrl) {
                    // With Shift or Ctrl, every member takes the clicked shape's previous
                    // IsSelected value instead of isSelect. A chain where only some members were
                    // selected therefore ends up uniform.
                    tmpshape.IsSelected = isIncludeSelected;
                } else {
                    // Without a modifier key, the whole chain simply takes the requested state.
                    tmpshape.IsSelected = isSelect;
                }

                // All four paths of each member go through canvasMng.PathToTopInGroup on every
                // call: the main body and the start, end and arc point handles. This happens
                // whether the member is being selected or deselected.
                canvasMng.PathToTopInGroup(tmpshape.PathMain);
                canvasMng.PathToTopInGroup(tmpshape.PathStartPoint);
                canvasMng.PathToTopInGroup(tmpshape.PathEndPoint);
                canvasMng.PathToTopInGroup(tmpshape.PathArcPoint);

                // The brush is refreshed after IsSelected has changed, so each chain member is
                // redrawn in the colour for its new state.
                tmpshape.UpdateDrawBrush();
            }
        }

        /// <summary>
        /// 選択状態を変更（１図形）
        /// Shift and Ctrl both add the shape to the selection or take it out again, as the click
        /// handler describes. The caller keeps the other shapes and passes that new state as
        /// isSelect, so isSelect is applied with or without the keys. Copying the shape's own
        /// state, as SetSelectPath does for its chain, would leave a single shape unchanged.
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="isSelect"></param>
        /// <param name="isKeyShift"></param>
        /// <param name="isKeyCtrl"></param>
        //////////////////////////
        public void SetSelect(JgShape shape, bool isSelect, bool isKeyShift, bool isKeyCtrl)
        {
            if (shape == null) {
                return;
            }
            // isKeyShift and isKeyCtrl are not read here. Only isSelect decides the new state.
            shape.IsSelected = isSelect;
            // The brush is refreshed so the drawn colour follows the new state.
            shape.UpdateDrawBrush();
        }

        /// <summary>
        /// レイヤー内の全図形の選択状態を変更
        /// LayerType.none means the main, support and import layers together.
        /// </summary>
        /// <param name="isSelect"></param>
        /// <param name="layerType"></param>
        //////////////////////////
        public void SetSelectAllShapes(bool isSelect, LayerType layerType)
        {
            // The layers are visited in a fixed order: main, support, import. The same three-layer
            // filter appears again in SetSelectRange.
            foreach (LayerType layer in new LayerType[] { LayerType.main, LayerType.support, LayerType.import }) {
                // If layerType is neither none nor one of these three, every layer is skipped and
                // no shape changes.
                if (layerType != LayerType.none && layerType != layer) {
                    continue;
                }
                // Each shape goes through SetSelect, so its brush is updated as well as its flag.
                foreach (JgShape shape in LayerTypeToShapeList(layer)) {
                    SetSelect(shape, isSelect, false, false);
                }
            }
        }

        /// <summary>
        /// 範囲選択
        /// The band is in edit canvas pixels and the shape points are in mm, so its corners go
        /// through PixelToMm, the inverse of the MmToPixel that places the paths. A mirrored axis
        /// swaps the converted corners, which IsInnerRectangle sorts. A shape is added when all its
        /// points lie inside. LayerType.none means every layer.
        /// </summary>
        //////////////////////////
        public void SetSelectRange(double left, double top, double right, double bottom, LayerType layerType)
        {
            // The first argument is converted on the X axis (flag true) and the second on the Y
            // axis (flag false). The same pattern repeats for the other three edges.
            double mmLeft = JgScale.PixelToMm(left, true);
            double mmTop = JgScale.PixelToMm(top, false);
            double mmRight = JgScale.PixelToMm(right, true);
            double mmBottom = JgScale.PixelToMm(bottom, false);

            foreach (LayerType layer in new LayerType[] { LayerType.main, LayerType.support, LayerType.import }) {
                if (layerType != LayerType.none && layerType != layer) {
                    continue;
                }
                foreach (JgShape shape in LayerTypeToShapeList(layer)) {
                    // Matching shapes are only added. Shapes outside the band keep whatever state
                    // they had, so an earlier selection survives unless the caller cleared it
                    // first.
                    if (shape.IsInnerRectangle(mmLeft, mmTop, mmRight, mmBottom)) {
                        SetSelect(shape, true, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// 前の図形を選択
        /// </summary>
        //////////////////////////
        public void SetSelectPrev()
        {
            // Steps backwards from the first selected shape of the active layer.
            SetSelectPrevNext(false);
        }

        /// <summary>
        /// 次の図形を選択
        /// </summary>
        //////////////////////////
        public void SetSelectNext()
        {
            // Steps forwards from the last selected shape of the active layer.
            SetSelectPrevNext(true);
        }

        /// <summary>
        /// Leaves selected only the shape of the active layer before the first selected shape, or
        /// after the last one. With nothing selected, Next starts at the first shape and Prev at
        /// the last. There is no wrap: at either end the end shape stays selected.
        /// </summary>
        private void SetSelectPrevNext(bool isNext)
        {
            // Only the main, support and import layers map to a list. Any other active layer gives
            // null and the method returns.
            List<JgShape> shapeList = LayerTypeToShapeList(AppSettings.ActiveLayer);
            if (shapeList == null || shapeList.Count == 0) {
                return;
            }
            // Next starts from the last selected shape and Prev from the first, so stepping leaves
            // the whole current selection block behind.
            JgShape baseShape = isNext ? shapeList.LastOrDefault(s => s.IsSelected) : shapeList.FirstOrDefault(s => s.IsSelected);
            // This fallback is used only when nothing is selected. Example: with main list A, B, C
            // and nothing selected, Next selects A and Prev selects C.
            JgShape newShape = isNext ? shapeList[0] : shapeList[shapeList.Count - 1];
            if (baseShape != null) {
                int baseIndex = -1;
                // baseIndex is passed by reference and then discarded. A null result from
                // GetPrevNextJgShape keeps baseShape, which is why the end shape stays selected.
                newShape = GetPrevNextJgShape(baseShape, isNext, ref baseIndex) ?? baseShape;
            }
            // The clear covers all three layers, not only the active one, so after stepping
            // exactly one shape is selected in the whole drawing.
            SetSelectAllShapes(false, LayerType.none);
            SetSelect(newShape, true, false, false);
        }
        #endregion

        #region ゲットメソッド ******************************

        /// <summary>
        /// LayerTypeをJgShapeListに変換する。
        /// </summary>
        /// <param name="activeLayer"></param>
        ///
        private List<JgShape> LayerTypeToShapeList(LayerType activeLayer)
        {
            // Returns the layer's live list, so callers that add, remove or reorder entries change
            // the layer itself.
            switch (activeLayer) {
                    case LayerType.main:
                        return jgShapeList;

                    case LayerType.support:
                        return jgSupportShapeList;
                    case LayerType.import:
                        return jgImportShapeList;
            }
            // Any other layer value gives null, and callers check for this before iterating.
            return null;
        }

        /// <summary>
        /// 選択アイテムを取得する。
        /// アイテムが有る場合、最初に見つかったアイテムを返す。
        /// </summary>
        /// <returns></returns>
        //////////////////////////
        public JgShape GetSelectOneItem(LayerType activeLayer)
        {
            // Returns the first selected shape in list order. It returns null when the layer has
            // no list or nothing is selected.
            try {
                var shapeList = LayerTypeToShapeList(activeLayer);
                if (shapeList == null) {
                    return null;
                }

                foreach (JgShape shape in shapeList) {
                    if (shape.IsSelected == true) {
                        return shape;
                    }
                }

            } catch (Exception e) {
                // The error is logged to the console and rethrown, so callers still see the
                // exception.
                System.Console.WriteLine("err JgShapMng.GetSelectOneItem");
                throw e;
            }
            return null;
        }
        #endregion

        #region セットメソッド ******************************

        /// <summary>
        /// 選択アイテムが全てのレイヤーにあるかチェックする
        /// </summary>
        //////////////////////////
        public bool IsExistsSelectedItemOnAll()
        {
            try {
                bool retVal = false;

                // The layers are checked in the order main, support, import. The first one with a
                // selection returns true, and the rest are not examined.
                retVal = IsExistsSelectedItemSub(LayerType.main);
                if (retVal) {
                    return true;
                }

                retVal = IsExistsSelectedItemSub(LayerType.support);
                if (retVal) {
                    return true;
                }

                retVal = IsExistsSelectedItemSub(LayerType.import);
                if (retVal) {
                    return true;
                }

                return false;

            } catch (Exception e) {
                System.Console.WriteLine("err JgShapMng.IsExistsSelectedItemOnAll");
                throw e;
            }
        }

        /// <summary>
        /// 選択アイテムがアクティブレイヤーにあるかチェックする
        /// </summary>
        //////////////////////////
        public bool IsExistsSelectedItemOnActiveLayer()
        {
            try {
                // The active layer comes from AppSettings. A layer outside the three lists gives
                // false.
                return IsExistsSelectedItemSub(AppSettings.ActiveLayer);

            } catch (Exception e) {
                System.Console.WriteLine("err JgShapMng.IsExistsSelectedItemOnActiveLayer");
                throw e;
            }
        }


        /// <summary>
        /// 選択アイテムが指定されたレイヤーにあるかチェックする
        /// </summary>
        //////////////////////////
        private bool IsExistsSelectedItemSub(LayerType layerType)
        {
            try {
                //shapeリスト取得
                List<JgShape> shapeList = null;
                // This maps layers the same way as LayerTypeToShapeList, but an unknown layer
                // returns false instead of a null list.
                if (layerType == LayerType.main) {
                    shapeList = jgShapeList;

                } else if (layerType == LayerType.support) {
                    shapeList = jgSupportShapeList;

                } else if (layerType == LayerType.import) {
                    shapeList = jgImportShapeList;

                } else {
                    return false;
                }
                
                // Stops at the first selected shape, so the cost depends on how early a selection
                // appears in the list.
                foreach (JgShape shape in shapeList) {
                    if (shape.IsSelected == true) {
                        return true;
                    }
                }

            } catch (Exception e) {
                System.Console.WriteLine("err JgShapMng.IsExistsSelectedItem");
                throw e;
            }
            return false;
        }

        /// <summary>
        /// Counts the selected shapes in one layer. An unknown layer counts as 0.
        /// </summary>
        private int SelectedItemNum(LayerType layerType)
        {
            var shapeList = LayerTypeToShapeList(layerType);
            if (shapeList == null) {
                return 0;
            }
            // Every shape in the list is visited. Unlike IsExistsSelectedItemSub, this does not
            // stop at the first hit.
            return shapeList.Count(shape => shape.IsSelected);
        }

        /// <summary>
        /// Recomputes enableImportAutoConnect from the current selection across all three layers.
        /// </summary>
        public void UpdateSelectionState()
        {
            bool tmpEnableImportAutoConnect = false;

            // All three conditions must hold: exactly one selected import shape, and no selection
            // in main or support. With two import shapes selected, or one import shape plus any
            // main shape, the flag is off.
            if (SelectedItemNum(LayerType.import) == 1 && IsExistsSelectedItemSub(LayerType.main) == false && IsExistsSelectedItemSub(LayerType.support) == false)
            {
                // The count check above guarantees one selected import shape, so tmpshape is not
                // null here.
                var tmpshape = GetSelectOneItem(LayerType.import);
                var tmptype = tmpshape.ShapeType;
                if (tmptype == ShapeType.line || tmptype == ShapeType.arc)
                {
                    tmpEnableImportAutoConnect = true;
                }
            }

            // The flag is written on every call, so it drops back to false as soon as the
            // conditions stop holding.
            enableImportAutoConnect = tmpEnableImportAutoConnect;
        }

        #endregion

        #region その他メソッド ******************************

        /// <summary>
        /// ヒットした形を取得する
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="layerType"></param>
        /// <returns></returns>
        public JgShape GetShapeHitted(Point pt, LayerType layerType)
        {
            // Returns the first shape in list order whose stroke contains the point. Where shapes
            // overlap, the earlier list entry wins.
            var shapeList = LayerTypeToShapeList(layerType);
            if (shapeList == null) {
                return null;
            }

            foreach(JgShape shape in shapeList) {
                // Shapes without a main path cannot be hit and are skipped.
                if(null == shape.PathMain) {
                    continue;
                }

                // Freezeされたペンはクリック判定に利用できない
                // Freezeを回避するために、新たなペンを作成
                var pen = new System.Windows.Media.Pen(shape.PathMain.Stroke, shape.PathMain.StrokeThickness + 6);
                // The test pen is 6 wider than the drawn stroke, so the hit band extends 3 units
                // beyond each edge. Example: a stroke of thickness 2 is tested at thickness 8, so
                // a point up to 4 units from the centre line counts as a hit.
                if(shape.PathMain.Data.StrokeContains(pen, pt)) {
                    return shape;
                }
            }
            // Reaching here means no shape's widened stroke contains the point.
            return null; 
        }

        /// <summary>
        /// Shpeの座標値修正
        /// </summary>
        /// <param name="shape"></param>
        //////////////////////////
        public void ModifyShapeCoordinate(JgShape shape,
                                          double x1, double y1, double r1,
                                          double x2, double y2, double r2,
                                          double x3, double y3, double r3, bool isEachUndo = true)
        {

            // These locals are declared outside the try so that the finally block and the later
            // steps can share them.
            MoveOperation opeMv = null;
            int index = -1;
            List<JgShape> shapeList = null;
            bool isMain = false;
            bool regMisMatch = false;
            try {
                ///---------------------

                if (AppSettings.ActiveLayer == LayerType.main) {
                    // Only the main layer tracks joint edits (isMain). Support shapes get their
                    // new coordinates without any neighbour flags being touched.
                    shapeList = jgShapeList;
                    isMain = true;
                }else if (AppSettings.ActiveLayer == LayerType.support) {
                    shapeList = jgSupportShapeList;
                    isMain = false;
                }else {
                    //import,rtnmark時はarc,line以外の接続を編集できないこともあり対応しない
                    return;
                }
                // The index is what links the shape to its neighbours at index - 1 and index + 1.
                // It is also what the undo operations record.
                index = shapeList.IndexOf(shape);

                ///接続解除の解除用情報を取得
                if (isEachUndo) {
                    // Beginning and ending the record are both tied to isEachUndo. With false,
                    // this method pushes its operations without bracketing them itself.
                    undoMng.BeginOperationRecord();
                }

                /// ドラックして始めて判別
                bool hasSameR1 = shape.Pt1.R == r1;
                bool hasSameR2 = shape.Pt2.R == r2;
                // Each end point is compared with its new values by exact equality on X, Y and R.
                // Pt3 is not compared, so moving only an arc's middle point marks neither end as
                // edited. Example: x1, y1 and r1 all equal to the current Pt1 gives isPt1Changed
                // false, and the previous neighbour is left alone.
                bool isPt1Changed = (shape.Pt1.X != x1) || (shape.Pt1.Y != y1) || (!hasSameR1);
                bool isPt2Changed = (shape.Pt2.X != x2) || (shape.Pt2.Y != y2) || (!hasSameR2);

                // If no move operation comes back, nothing is recorded, but the coordinates below
                // still change.
                opeMv = undoMng.GetUndoOperation(OperationType.move) as MoveOperation;

                ///-----------------------
                ///接続・前後ハンドラチェック
                bool isPrevEdit = false;
                bool isNextEdit = false;
                bool newPrevEdited = false;
                bool newNextEdited = false;

                if (isMain)
                {
                    // A joint is marked edited only when it exists (the start side is connected)
                    // and its end point actually moved.
                    if (shape.IsConnectStartSide == true)
                    {
                        if (isPt1Changed)
                        {
                            // newPrevEdited is set only when the start side was not already
                            // edited. The shape's own flag is raised later, after the before-state
                            // has been recorded.
                            if (shape.IsStartEdited == false) {
                                newPrevEdited = true;
                            }

                            ///Prevを接続編集にする
                            if (0 < index)
                            {
                                // The neighbour's flag is set right away, and isPrevEdit remembers
                                // that this call raised it. It matches the isPrevEdit argument of
                                // ResetEditedStatus and SetEditedStatus.
                                JgShape prevShape = shapeList[index - 1];
                                if (prevShape.IsEndEdited == false)
                                {
                                    prevShape.IsEndEdited = true;
                                    isPrevEdit = true;  //編集済に設定
                                }
                            }
                        }
                    }
                    // This mirrors the start-side logic for Pt2 and the following shape's start
                    // side.
                    if(shape.IsConnectEndSide == true)
                    {
                        if (isPt2Changed) {
                            if (shape.IsEndEdited == false) {
                                newNextEdited = true;
                            }

                            ///Nextを接続編集にする
                            if (index < shapeList.Count - 1)
                            {
                                // The bound check above keeps index + 1 inside the list.
                                JgShape nextShape = shapeList[index + 1];

                                if (nextShape.IsStartEdited == false)
                                {
                                    nextShape.IsStartEdited = true;
                                    isNextEdit = true;  //編集済に設定
                                }
                            }
                        }
                    }
                }

                if (opeMv != null) {
                    // SetOperationData is called once with true before the points are overwritten,
                    // and once with false afterwards. Only the first call carries the neighbour
                    // flags this call raised.
                    opeMv.SetOperationData(true, index, shape, isMain, isPrevEdit, isNextEdit, this);
                }

                // X, Y and R of all three points are overwritten. Z is left as it was.
                shape.Pt1.X = x1;
                shape.Pt1.Y = y1;
                shape.Pt1.R = r1;

                shape.Pt2.X = x2;
                shape.Pt2.Y = y2;
                shape.Pt2.R = r2;

                shape.Pt3.X = x3;
                shape.Pt3.Y = y3;
                shape.Pt3.R = r3;

                // An ellipse's Pt3 is always recomputed as the midpoint of Pt1 and Pt2, which
                // overrides x3 and y3. Example: Pt1 (0, 0) and Pt2 (10, 4) give Pt3 (5, 2). r3 is
                // kept.
                if (shape.ShapeType == ShapeType.ellipse) {
                    shape.Pt3.X = (shape.Pt1.X + shape.Pt2.X) / 2;
                    shape.Pt3.Y = (shape.Pt1.Y + shape.Pt2.Y) / 2;
                }

                // The shape's own edited flags are raised only now, so the before-state recorded
                // above still shows them clear.
                if(newPrevEdited) {
                    shape.IsStartEdited = true;
                    regMisMatch = true;
                }
                if(newNextEdited) {
                    shape.IsEndEdited = true;
                    regMisMatch = true;
                }

                /// 繋がっている所は全体の行き先点を更新する
                /// 選択形状と再生する形状が異なるのでpathも更新
                if (ConfirmConnectState())
                {
                    // A true result from ConfirmConnectState also counts as a mismatch, even when
                    // no end point changed.
                    regMisMatch = true;
                }

                // The second call records the after-state, with no neighbour flags.
                if (opeMv != null) {
                    opeMv.SetOperationData(false, index, shape, isMain, false, false, this);

                    // The move operation is pushed before the mismatch operation, so both end up
                    // in the same record in that order.
                    undoMng.PushUndoOperation();

                    // A mismatch is recorded only for the main layer, and only when a move
                    // operation exists.
                    if (isMain) {
                        if (regMisMatch) {
                            MismatchOperation opeMm = undoMng.GetUndoOperation(OperationType.mismatch) as MismatchOperation;
                            if (opeMm != null) {
                                // The operation stores the flag's previous value together with
                                // true, and the next line then sets the flag.
                                opeMm.SetOperationData(isMisMatchWithCPoints, true);
                                this.isMisMatchWithCPoints = true;
                                undoMng.PushUndoOperation();
                            }
                        }
                    }
                }

                ///-----------------------
                UpdatePaths();

            } catch (Exception e) {
                // Rethrows after the finally block has ended the record, if this method began one.
                throw e;
            } finally {
                if (isEachUndo) {
                    undoMng.EndOperationRecord();
                }
            }
        }


        /// <summary>
        /// Shapeリストの全てを相対的に移動する
        /// </summary>
        //////////////////////////
        public bool MoveShapesRelative(double moveMmX, double moveMmY)
        {
            // isModified turns true as soon as any selected shape is found in the active list,
            // even when both offsets are zero.
            bool isModified = false;
            try {
                // The record is always opened. The finally block always closes it, including when
                // the import layer throws below.
                undoMng.BeginOperationRecord();
                /// 
                ///---------------------
                List<JgShape> shapeList = null;
                bool regMisMatch = false;
                bool isMain = false;

                if (AppSettings.ActiveLayer == LayerType.main)
                {
                    shapeList = jgShapeList;
                    isMain = true;

                }else if (AppSettings.ActiveLayer == LayerType.support) {
                    shapeList = jgSupportShapeList;
                    isMain = false;
                }else {
                    // Only main and support can be moved. Any other active layer throws, and the
                    // catch logs it and rethrows.
                    throw new Exception();
                }

                ///---------------------
                JgShape shape = null;

                MoveOperation curOperation = null;

                bool isMove = true;

                // A zero move still records move operations for the selected shapes, but it does
                // not mark any joint as edited.
                if (moveMmX == 0.0 && moveMmY == 0.0) {
                    isMove = false;
                }

                for (int i = 0;  i < shapeList.Count; i++)
                {
                    shape = shapeList[i];

                    // Only selected shapes move. Unselected shapes stay put, apart from the edited
                    // flags on the joints they share with moving shapes.
                    if (shape.IsSelected == true) {
                        isModified = true;

                        bool isPrevEdit = false;
                        bool isNextEdit = false;
                        bool isPrevEdited = false;
                        bool isNextEdited = false;

                        if (isMain)
                        {
                            // A joint counts as broken only when the start side is not yet edited,
                            // the shape is connected to its predecessor, that predecessor is
                            // unselected (so it stays put), and the move is non-zero. Example:
                            // main shapes 0, 1 and 2 are connected and only 1 is selected; moving
                            // by (5, 0) sets shape 0's IsEndEdited, shape 2's IsStartEdited, and
                            // both flags on shape 1.
                            if (shape.IsStartEdited == false)
                            {
                                if (0 < i && shape.IsConnectStartSide == true) {
                                    JgShape prevShape = shapeList[i - 1];
                                    // A selected neighbour moves by the same offset, so the joint
                                    // stays closed and nothing is flagged.
                                    if (prevShape.IsSelected == false) {
                                        //handleがくっつくだけなら実際に動く時だけにする
                                        if (isMove) {
                                            isPrevEdited = true;
                                            if (prevShape.IsEndEdited == false) {
                                                prevShape.IsEndEdited = true;
                                                isPrevEdit = true; //編集済に設定
                                            }
                                        }
                                    }
                                }
                            }
                            if (shape.IsEndEdited == false)
                            {
                                if (i < shapeList.Count - 1 && shape.IsConnectEndSide == true)
                                {
                                    // This is inside the isMain branch, so jgShapeList is the same
                                    // list as shapeList.
                                    JgShape nextShape = jgShapeList[i + 1];
                                    if (nextShape.IsSelected == false) {
                                        //handleがくっつくだけなら実際に動く時だけにする
                                        if (isMove) {
                                            isNextEdited = true;
                                            if (nextShape.IsStartEdited == false) {
                                                nextShape.IsStartEdited = true;
                                                isNextEdit = true;  //編集済に設定
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Each moved shape gets its own move operation, and each one is pushed
                        // separately inside the single record opened above.
                        curOperation = undoMng.GetUndoOperation(OperationType.move) as MoveOperation;
                        if (curOperation != null) {
                            curOperation.SetOperationData(true, i, shape, isMain, isPrevEdit, isNextEdit, this);
                        }

                        if (isPrevEdited) {
                            shape.IsStartEdited = true;
                            regMisMatch = true;
                        }
                        if (isNextEdited) {
                            shape.IsEndEdited = true;
                            regMisMatch = true;
                        }

                        // The offsets are in mm, the same units as the shape points.
                        shape.MoveAllPointsRelative(moveMmX, moveMmY);

                        if (curOperation != null) {
                            // The after-state is captured once the points have moved.
                            curOperation.SetOperationData(false, i, shape, isMain, false, false, this);
                            undoMng.PushUndoOperation();
                        }
                    }
                }

                /// 繋がっている所は全体の行き先点を更新する 
                if (ConfirmConnectState()) {
                    // The connection check runs once, after every selected shape has moved.
                    regMisMatch = true;
                }

                /// 不一致フラグを保存する
                if (regMisMatch) {
                    // A single mismatch operation covers the whole move. Unlike
                    // ModifyShapeCoordinate, this does not depend on the layer being main.
                    MismatchOperation opeMm = undoMng.GetUndoOperation(OperationType.mismatch) as MismatchOperation;
                    if (opeMm != null) {
                        opeMm.SetOperationData(isMisMatchWithCPoints, true);
                        this.isMisMatchWithCPoints = true;
                        undoMng.PushUndoOperation();
                    }
                }

                // The paths are redrawn once, after all the coordinate changes.
                UpdatePaths();

            } catch (Exception e) {
                Console.WriteLine("err JgShapMng.MoveShapesRelative");
                throw e;
            } finally {
                undoMng.EndOperationRecord();
            }
            return isModified;
        }

        /// <summary>
        /// 各座標を変換する
        /// </summary>
        /// <param name="targetLayer"></param>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        /// <param name="centerX"></param>
        /// <param name="centerY"></param>
        /// <param name="angle"></param>
        /// <param name="scale"></param>
        /// <param name="isHorizonX"></param>
        /// <param name="isConvFirstPoint"></param>
        public void ChangePoints(LayerType targetLayer, double offsetX, double offsetY, double centerX, double centerY, double angle, double scale, bool isHorizonX, bool isConvFirstPoint)
        {
            // Every shape of the target layer is transformed, selected or not, and no undo
            // operation is recorded.
            List<JgShape> shapeList = null;
            switch (targetLayer) {
                case LayerType.main:
                    shapeList = jgShapeList;
                    break;
                case LayerType.support:
                    shapeList = jgSupportShapeList;
                    break;
                case LayerType.import:
                    shapeList = jgImportShapeList;
                    break;
            }

            // Only the very first shape in the list can have its start point skipped. Every later
            // shape always has Pt1 converted.
            bool isShapeFirst = true;
            foreach (JgShape shape in shapeList) {
                
                // 最初のシェイプの始点はisConvFirstPoint指定時のみ変換する
                if (isShapeFirst == false || isConvFirstPoint == true) {
                    var changedPt = convertShapePoints(shape.Pt1.X, shape.Pt1.Y, offsetX, offsetY, centerX, centerY, angle, scale, isHorizonX);
                    shape.Pt1.X = changedPt.X;
                    shape.Pt1.Y = changedPt.Y;
                }
                // The flag is cleared after the first shape whatever isConvFirstPoint is.
                isShapeFirst = false;      
                
                // A point shape has only Pt1 converted. When it is the first shape and
                // isConvFirstPoint is false, only its path is refreshed.
                if (shape.ShapeType == ShapeType.point)
                {
                    UpdateOnePath(shape);
                } else
                {
                    // 2点
                    var changedPt = convertShapePoints(shape.Pt2.X, shape.Pt2.Y, offsetX, offsetY, centerX, centerY, angle, scale, isHorizonX);
                    shape.Pt2.X = changedPt.X;
                    shape.Pt2.Y = changedPt.Y;
                    // The ellipse centre is recomputed from the converted corners and is not
                    // transformed itself.
                    if (shape.ShapeType == ShapeType.ellipse)
                    {
                        shape.Pt3.X = (shape.Pt1.X + shape.Pt2.X) / 2;
                        shape.Pt3.Y = (shape.Pt1.Y + shape.Pt2.Y) / 2;
                    }
                    
                    // Lines and ellipses are complete after two points. Every other type also
                    // converts Pt3.
                    if (shape.ShapeType == ShapeType.line || shape.ShapeType == ShapeType.ellipse)
                    {
                        UpdateOnePath(shape);
                    } else {
                        // 3点座標
                        changedPt = convertShapePoints(shape.Pt3.X, shape.Pt3.Y, offsetX, offsetY, centerX, centerY, angle, scale, isHorizonX);
                        shape.Pt3.X = changedPt.X;
                        shape.Pt3.Y = changedPt.Y;
                        // For three-point shapes, UpdateShape is given all three converted points
                        // and ExecimgStroke before the path is refreshed.
                        shape.UpdateShape(shape.Pt1.X, shape.Pt1.Y, shape.Pt2.X, shape.Pt2.Y, shape.Pt3.X, shape.Pt3.Y, ExecimgStroke);
                        UpdateOnePath(shape);
                    }
                }
            }
        }

        /// <summary>
        /// 一点だけ座標を変換する
        /// </summary>
        private Point convertShapePoints(double targetX, double targetY, double offsetX, double offsetY, double centerX, double centerY, double angle, double scale, bool isHorizonX)
        {
            // The matrix step is skipped when there is neither rotation nor scaling. The offset is
            // applied in every case.
            if (angle != 0 || scale != 1) {
                // ScaleAt and then RotateAt apply to the point in that order: first the point is
                // scaled about the centre, then rotated by -angle degrees about it.
                Matrix mat = new Matrix();
                mat.ScaleAt(scale, scale, centerX, centerY);
                mat.RotateAt(-angle, centerX, centerY);

                Point originalPt = new Point(targetX, targetY);
                Point tranPt = mat.Transform(originalPt);
                targetX = tranPt.X;
                targetY = tranPt.Y;
            }

            // The offset is added after the transform, so it is neither scaled nor rotated.
            // Example: centre (0, 0), scale 2, angle 90 and offset (1, 0) take (1, 0) to (2, 0),
            // then to (0, -2), then to (1, -2).
            targetX += offsetX;
            targetY += offsetY;

            return new Point(targetX, targetY);
        }

        /// <summary>
        /// 線集合を逆にセットする。
        /// 選択された線を始めから順にセットしていき、
        /// 非選択の線に当たったらそこまでをひとまとめにして線単位で反転する
        /// </summary>
        //////////////////////////
        public void ReverseStartEnd()
        {
            try {
                // All runs reversed by one call share this single record, so they are undone
                // together.
                undoMng.BeginOperationRecord();

                ///
                ///------------
                List<JgShape> shapeList = null;
                bool isMain = false;
                // Only main and support can be reversed. Other layers throw, and the catch logs it
                // and rethrows.
                if (AppSettings.ActiveLayer == LayerType.main) {
                    shapeList = jgShapeList;
                    isMain = true;
                }else if (AppSettings.ActiveLayer == LayerType.support) {
                    shapeList = jgSupportShapeList;
                    isMain = false;
                }else {
                    throw new Exception();
                }

                ///
                ///------------
                if (shapeList == null) {
                    return;
                }

                ///
                ///------------
                List<JgShape> sortList = new List<JgShape>();
                // sortList collects one run of consecutive selected lines and arcs, which is
                // handed off and cleared whenever the run ends.
                JgShape shape = null;

                // Scanning goes in list order, so each run stays contiguous in shapeList, which
                // reverseStartEndOneList relies on.
                for (int i = 0; i < shapeList.Count; ++i) {
                    // Anything that is not a selected line or arc ends the current run. Example:
                    // L0, L1 and L2 selected and chained, with L2's end free, are reversed at i =
                    // 2 into L2, L1, L0.
                    if (shapeList[i].IsSelected) 
                    {
                        shape = shapeList[i];
                        ///行き先をたどる
                        if (shape.ShapeType == ShapeType.arc ||
                            shape.ShapeType == ShapeType.line) {

                            ///-----
                            sortList.Add(shape);

                            ///次に線が繋がっていなかったら
                            if (shape.IsConnectEndSide == false) {

                                // A free end side closes the run, and the run is reversed in place
                                // right away.
                                reverseStartEndOneList(isMain, shapeList, sortList, true);
                                sortList.Clear();
                            }

                        } else {

                            // A selected non-line shape closes the run before it and is not
                            // reversed itself.
                            reverseStartEndOneList(isMain, shapeList, sortList, true);
                            sortList.Clear();
                        }

                    } else {

                        // An unselected shape closes any pending run. With an empty sortList this
                        // call returns at once.
                        reverseStartEndOneList(isMain, shapeList, sortList, true);
                        sortList.Clear();
                    }
                }

                /// 繋がっている所は全体の行き先点を更新する
                /// 選択形状と再生する形状が異なるのでpathも更新
                ConfirmConnectState();

                // The paths are redrawn after the connection check, so the new point order is what
                // gets drawn.
                UpdatePaths();

                // orderMng.UpdateOrderButtons runs because reversing changes list positions.
                orderMng.UpdateOrderButtons();

                //ツールチップを更新する
                UpdateTooltips();

                // Marks the project as edited even when no run was reversed.
                isEditedProj = true;

            } catch (Exception e) {
                System.Console.WriteLine("err JgShapMng.ReverseStartEnd");
                throw e;

            } finally {
                // Closes the record on every exit, including the early return for a null list.
                undoMng.EndOperationRecord();
            }
        }

        private void reverseStartEndOneList(bool isMain, List<JgShape> baseList, List<JgShape> sortList, bool isRegistUndo)
        {
            //選択なしには使わないが、ゼロで済むようにしておく。
            if (sortList.Count == 0) {
                // An empty run changes nothing and records nothing.
                return;
            }

            ReverseOperation opeSt = null;
            if (isRegistUndo) {
                // When called to replay undo or redo, isRegistUndo is false and nothing is
                // recorded.
                opeSt = undoMng.GetUndoOperation(OperationType.reverse) as ReverseOperation;
            }

            // The run's outer connection flags are saved before the swap, so undo can put them
            // back exactly.
            bool startConn = sortList[0].IsConnectStartSide;
            bool endConn = sortList[sortList.Count - 1].IsConnectEndSide;

            ExtendInfomation startExInfo = new ExtendInfomation();
            ExtendInfomation endExInfo = new ExtendInfomation();
            // These are value copies, because the loop below moves the Extend references from one
            // point to the other.
            startExInfo.CopyData(sortList[0].Pt1.Extend);
            endExInfo.CopyData(sortList[sortList.Count - 1].Pt2.Extend);

            // The run must be contiguous in baseList, starting at sortList[0]. RemoveRange takes
            // exactly sortList.Count entries from there.
            int startIndex = baseList.IndexOf(sortList[0]);
            //先に削除しておいて挿入
            baseList.RemoveRange(startIndex, sortList.Count);

            JgShape shape = null;
            // Each shape is inserted at startIndex after the block was removed, so later shapes
            // land in front of earlier ones. For the run A, B, C the list goes [A], then [B, A],
            // then [C, B, A].
            for (int i = 0; i < sortList.Count; ++i) {
                shape = sortList[i];

                var tmpx1 = shape.Pt1.X;
                var tmpy1 = shape.Pt1.Y;
                var tmpz1 = shape.Pt1.Z;
                var tmpr1 = shape.Pt1.R;

                // The Extend objects are exchanged by reference between Pt1 and Pt2, not copied.
                var tmpExInfo = shape.Pt1.Extend;

                shape.Pt1.X = shape.Pt2.X;
                shape.Pt1.Y = shape.Pt2.Y;
                shape.Pt1.Z = shape.Pt2.Z;
                shape.Pt1.R = shape.Pt2.R;

                shape.Pt1.Extend = shape.Pt2.Extend;

                shape.Pt2.X = tmpx1;
                shape.Pt2.Y = tmpy1;
                shape.Pt2.Z = tmpz1;
                shape.Pt2.R = tmpr1;

                shape.Pt2.Extend = tmpExInfo;

                //接続状態をひっくり返す
                bool tmpIsConnectStartSide = shape.IsConnectStartSide;
                // Swapping the connection flags keeps each inner joint closed. A's old connected
                // end becomes its start, and it now follows B, whose old connected start has
                // become its end.
                shape.IsConnectStartSide = shape.IsConnectEndSide;
                shape.IsConnectEndSide = tmpIsConnectStartSide;

                // The original first shape ends up last, so its new Pt2 is the run's outer end. It
                // takes the TypeNo the run's outer end had before the reversal.
                if (i == 0) {
                    shape.Pt2.CreateExtendData();
                    shape.Pt2.Extend.TypeNo = endExInfo.TypeNo;

                    // SetExtendInfoForModify receives the point, the shape type and that TypeNo,
                    // so the extension data matches the type set above.
                    SetExtendInfoForModify(shape.Pt2, shape.ShapeType, endExInfo.TypeNo);
                }
                // In the same way, the original last shape ends up first, and its new Pt1 takes
                // the start TypeNo. The outer extension types therefore stay where they were in
                // the list.
                if (i == sortList.Count - 1) {
                    shape.Pt1.CreateExtendData();
                    shape.Pt1.Extend.TypeNo = startExInfo.TypeNo;

                    SetExtendInfoForModify(shape.Pt1, shape.ShapeType, startExInfo.TypeNo);
                }

                // The brush is refreshed before the shape is put back in the list.
                shape.UpdateDrawBrush();

                //挿入する
                baseList.Insert(startIndex, shape);
            }

            // The operation stores the run's position, its length and the original outer flags and
            // extension info. ReverseForUndo takes exactly these values.
            if (isRegistUndo) {
                opeSt.SetOperationData(isMain, startIndex, sortList.Count, startConn, endConn, startExInfo, endExInfo, this);
                undoMng.PushUndoOperation();

                // Each run reversed on the main layer pushes its own mismatch operation after its
                // reverse operation.
                if (isMain) {
                    MismatchOperation opeMm = undoMng.GetUndoOperation(OperationType.mismatch) as MismatchOperation;
                    if (opeMm != null) {
                        opeMm.SetOperationData(isMisMatchWithCPoints, true);
                        this.isMisMatchWithCPoints = true;
                        undoMng.PushUndoOperation();
                    }
                }
            }
        }


        /// <summary>
        /// Undo用に削除する
        /// </summary>
        /// <param name="index"></param>
        public void DeleteShapeForUndo(int index, bool isMain)
        {
            // Removes the shape by index from the main or support list, as isMain selects.
            DeleteShapeByIndex(index, isMain);
        }

        public void ConnectShapeForUndo(int index)
        {
            // Restores both joints of the main shape at index: the previous one first, then the
            // next one.
            ConnectShapePrevForUndo(index);
            ConnectShapeNextForUndo(index);
        }

        public void ConnectShapePrevForUndo(int index)
        {
            // The bounds check requires both index - 1 and index to be valid positions in the main
            // list.
            if ((index - 1 >= 0) && (index < jgShapeList.Count)) {
                // Only when the shape's start side is connected does the previous shape get its
                // end side reconnected and a copy of the shape's Pt1 extension data. This keeps
                // both sides of the joint in step.
                if (jgShapeList[index].IsConnectStartSide == true) {
                    jgShapeList[index - 1].IsConnectEndSide = true;
                    jgShapeList[index - 1].Pt2.Extend.CopyData(jgShapeList[index].Pt1.Extend);
                }

                //ツールチップ
                UpdateTooltipsPair(jgShapeList[index - 1], jgShapeList[index]);
            }
        }

        public void ConnectShapeNextForUndo(int index)
        {
            // This mirrors ConnectShapePrevForUndo for the joint with index + 1. The tooltips of
            // the pair are refreshed even when no joint is restored.
            if ((index >= 0) && (index + 1 < jgShapeList.Count)) {
                if (jgShapeList[index].IsConnectEndSide == true) {
                    jgShapeList[index + 1].IsConnectStartSide = true;
                    jgShapeList[index + 1].Pt1.Extend.CopyData(jgShapeList[index].Pt2.Extend);
                }

                //ツールチップ
                UpdateTooltipsPair(jgShapeList[index], jgShapeList[index + 1]);
            }
        }

        /// <summary>
        /// 編集済?ステータスをリセットする
        /// </summary>
        /// <param name="index"></param>
        /// <param name="isPrevEdit"></param>
        /// <param name="isNextEdit"></param>
        public void ResetEditedStatus(int index, bool isPrevEdit, bool isNextEdit, bool isMain)
        {
            // Support shapes keep no joint edit flags, so only the main list is touched.
            List<JgShape> list = null;
            if (isMain) {
                list = jgShapeList;
            } else {
                return;
            }

            // This clears the neighbour flags that ModifyShapeCoordinate and MoveShapesRelative
            // set: the previous shape's end side and the next shape's start side.
            if (isPrevEdit && 0 < index) {
                JgShape prevShape = list[index - 1];
                prevShape.IsEndEdited = false;
            }

            // The bound check skips the next-side flag for the last shape in the list.
            if (isNextEdit && index < list.Count - 1) {
                JgShape nextShape = list[index + 1];
                nextShape.IsStartEdited = false;
            }
        }

        /// <summary>
        /// 編集済?ステータスを立てる
        /// </summary>
        /// <param name="index"></param>
        /// <param name="isPrevEdit"></param>
        /// <param name="isNextEdit"></param>
        public void SetEditedStatus(int index, bool isPrevEdit, bool isNextEdit, bool isMain)
        {
            // This is the inverse of ResetEditedStatus and raises the same two neighbour flags
            // again.
            List<JgShape> list = null;
            if (isMain) {
                list = jgShapeList;
            } else {
                return;
            }

            // Out-of-range neighbours are skipped exactly as in ResetEditedStatus.
            if (isPrevEdit && 0 < index) {
                JgShape prevShape = list[index - 1];
                prevShape.IsEndEdited = true;
            }

            if (isNextEdit && index < list.Count - 1) {
                JgShape nextShape = list[index + 1];
                nextShape.IsStartEdited = true;
            }
        }

        /// <summary>
        /// 座標変更され接続状態が解除される
        /// </summary>
        /// <param name="index"></param>
        /// <param name="x1"></param>
        /// <param name="y1"></param>
        /// <param name="z1"></param>
        /// <param name="r1"></param>
        /// <param name="x2"></param>
        /// <param name="y2"></param>
        /// <param name="z2"></param>
        /// <param name="r2"></param>
        /// <param name="x3"></param>
        /// <param name="y3"></param>
        /// <param name="z3"></param>
        /// <param name="r3"></param>
        /// <param name="isStartSideConnect"></param>
        /// <param name="isEndSideConnect"></param>
        /// <param name="isStartEdited"></param>
        /// <param name="isEndEdited"></param>
        /// <param name="pt1ExtendInfo"></param>
        /// <param name="pt2ExtendInfo"></param>
        public void ModifyShapeCoordinateForUndo(int index,
                                             double x1, double y1, double z1, double r1,
                                             double x2, double y2, double z2, double r2,
                                             double x3, double y3, double z3, double r3,
                                             bool isStartSideConnect, bool isEndSideConnect,
                                             bool isStartEdited, bool isEndEdited,
                                             ExtendInfomation pt1ExtendInfo,
                                             ExtendInfomation pt2ExtendInfo,
                                             bool isMain)
        {
            // isMain chooses main or support. There is no import branch, unlike the selection
            // methods.
            List<JgShape> shapeList = null;
            if (isMain) {
                shapeList = jgShapeList;
            } else {
                shapeList = jgSupportShapeList;
            }

            // The index must be valid in the chosen list; there is no bound check.
            JgShape shape = shapeList[index];
            

            shape.Pt1.X = x1;
            shape.Pt1.Y = y1;
            shape.Pt1.Z = z1;
            shape.Pt1.R = r1;

            shape.Pt2.X = x2;
            shape.Pt2.Y = y2;
            shape.Pt2.Z = z2;
            shape.Pt2.R = r2;

            shape.Pt3.X = x3;
            shape.Pt3.Y = y3;
            shape.Pt3.Z = z3;
            shape.Pt3.R = r3;

            // The connection and edited flags are restored along with all four components of every
            // point, including Z.
            shape.IsConnectStartSide = isStartSideConnect;
            shape.IsConnectEndSide = isEndSideConnect;
            shape.IsStartEdited = isStartEdited;
            shape.IsEndEdited = isEndEdited;

            // Extension data is restored only for lines and arcs. It is copied into existing
            // Extend objects, and nothing is written when either side is null.
            if (shape.ShapeType == ShapeType.line || shape.ShapeType == ShapeType.arc) {
                if (shape.Pt1.Extend != null && pt1ExtendInfo != null) {
                    shape.Pt1.Extend.CopyData(pt1ExtendInfo);
                }
                if (shape.Pt2.Extend != null && pt2ExtendInfo != null) {
                    shape.Pt2.Extend.CopyData(pt2ExtendInfo);
                }
            }
        }

        /// <summary>
        /// 形を並び替え
        /// </summary>
        /// <param name="beforeIndex"></param>
        /// <param name="afterIndex"></param>
        /// <param name="isMain"></param>
        public void SortShapeForUndo(int beforeIndex, int afterIndex, bool isMain)
        {
            List<JgShape> shapeList = null;
            if (isMain) {
                shapeList = jgShapeList;
            } else {
                shapeList = jgSupportShapeList;
            }

            // The shape is removed first, so afterIndex is a position in the shortened list.
            // Example: in [A, B, C, D], moving from 0 to 2 gives [B, C, D] and then [B, C, A, D].
            JgShape shape = shapeList[beforeIndex];
            shapeList.RemoveAt(beforeIndex);
            shapeList.Insert(afterIndex, shape);
        }

        /// <summary>
        /// リストの順序のみを変更する
        /// </summary>
        /// <param name="afterIndex"></param>
        /// <param name="beforeIndex"></param>
        public void OrderShapeListForUndo(int afterIndex, int beforeIndex)
        {
            // Passes the pair to orderMng.SortShapeListByIndex in the same order, afterIndex
            // first.
            orderMng.SortShapeListByIndex(afterIndex, beforeIndex);
        }

        /// <summary>
        /// 現在値と次値を取得する
        /// </summary>
        /// <param name="index"></param>
        /// <param name="prevExtendInfo"></param>
        /// <param name="nextExtendInfo"></param>
        /// <param name="isMain"></param>
        public void GetPrevNextExtendInfo(int index, out ExtendInfomation prevExtendInfo, out ExtendInfomation nextExtendInfo, bool isMain)
        {
            prevExtendInfo = nextExtendInfo = null;

            /// 前後の延長情報を取得
            GetPrevExtendInfo(index, out prevExtendInfo, isMain);
            // Both outputs start as null and are then assigned by these two calls.
            GetNextExtendInfo(index, out nextExtendInfo, isMain);

        }

        /// <summary>
        /// 現在値を取得する
        /// </summary>
        /// <param name="index"></param>
        /// <param name="prevExtendInfo"></param>
        /// <param name="isMain"></param>
        public void GetPrevExtendInfo(int index, out ExtendInfomation prevExtendInfo, bool isMain)
        {
            // This works only on the main list. Support and index 0 give null.
            prevExtendInfo = null;
            List<JgShape> shapeList = null;
            if (isMain) {
                shapeList = jgShapeList;
            } else {
                return;
            }

            /// 前の延長情報を取得
            if (0 < index)
            {
                // The previous shape's end-side extension data belongs to the joint with the shape
                // at index.
                JgShape prevShape = shapeList[index - 1];
                if (prevShape.ShapeType == ShapeType.line ||
                    prevShape.ShapeType == ShapeType.arc)
                {
                    if (prevShape.Pt2.Extend != null) {
                        // A new copy is returned, so later edits to the shape do not change the
                        // saved value.
                        prevExtendInfo = new ExtendInfomation();
                        prevExtendInfo.CopyData(prevShape.Pt2.Extend);
                    }
                }
            }
        }

        /// <summary>
        /// 次値を取得する
        /// </summary>
        /// <param name="index"></param>
        /// <param name="nextExtendInfo"></param>
        /// <param name="isMain"></param>
        public void GetNextExtendInfo(int index, out ExtendInfomation nextExtendInfo, bool isMain)
        {
            // Mirrors GetPrevExtendInfo, using the next shape's start-side data.
            nextExtendInfo = null;
            List<JgShape> shapeList = null;
            if (isMain) {
                shapeList = jgShapeList;
            } else {
                return;
            }

            /// 次の延長情報を取得
            if (index < shapeList.Count - 1)
            {
                // Only a line or arc that follows can provide data; other types give null.
                JgShape nextShape = shapeList[index + 1];
                if (nextShape.ShapeType == ShapeType.line ||
                    nextShape.ShapeType == ShapeType.arc)
                {
                    if (nextShape.Pt1.Extend != null) {
                        nextExtendInfo = new ExtendInfomation();
                        nextExtendInfo.CopyData(nextShape.Pt1.Extend);
                    }
                }
            }
        }

        /// <summary>
        /// 現在値を設定する
        /// </summary>
        /// <param name="index"></param>
        /// <param name="prevExtendInfo"></param>
        /// <param name="isMain"></param>
        public void UndoPrevExtendInfo(int index, ExtendInfomation prevExtendInfo, bool isMain)
        {
            // The previous shape's end-side extension data is written back by value into its
            // existing object.
            List<JgShape> shapeList = null;
            if (isMain) {
                shapeList = jgShapeList;
            } else {
                return;
            }

            /// 前の延長情報を設定
            if (0 < index)
            {
                JgShape prevShape = shapeList[index - 1];
                if (prevShape.ShapeType == ShapeType.line ||
                    prevShape.ShapeType == ShapeType.arc)
                {
                    // If the object is null, it is not created and nothing is restored.
                    if (prevShape.Pt2.Extend != null) {
                        prevShape.Pt2.Extend.CopyData(prevExtendInfo);
                    }
                }
            }
        }

        /// <summary>
        /// 次値を設定する
        /// </summary>
        /// <param name="index"></param>
        /// <param name="nextExtendInfo"></param>
        /// <param name="isMain"></param>
        public void UndoNextExtendInfo(int index, ExtendInfomation nextExtendInfo, bool isMain)
        {
            // Mirrors UndoPrevExtendInfo for the following shape's start side.
            List<JgShape> shapeList = null;
            if (isMain) {
                shapeList = jgShapeList;
            } else {
                return;
            }

            /// 次の延長情報を設定
            if (index < shapeList.Count - 1)
            {
                JgShape nextShape = shapeList[index + 1];
                if (nextShape.ShapeType == ShapeType.line ||
                    nextShape.ShapeType == ShapeType.arc)
                {
                    // CopyData writes into the existing object, so references other code holds to
                    // it see the restored values.
                    if (nextShape.Pt1.Extend != null) {
                        nextShape.Pt1.Extend.CopyData(nextExtendInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Undo用のサブリバース
        /// </summary>
        /// <param name="isMain"></param>
        /// <param name="sortStartIndex"></param>
        /// <param name="sortSize"></param>
        /// <param name="isStartConnect"></param>
        /// <param name="isEndConnect"></param>
        /// <param name="startExInfo"></param>
        /// <param name="endExInfo"></param>
        public void ReverseForUndo(bool isMain, int sortStartIndex, int sortSize, bool isStartConnect, bool isEndConnect, ExtendInfomation startExInfo, ExtendInfomation endExInfo)
        {
            List<JgShape> shapeList = null;
            if (isMain) {
                shapeList = jgShapeList;
            } else {
                shapeList = jgSupportShapeList;
            }

            // The run is rebuilt from its recorded position. Reversing a reversed run puts back
            // the original order and the original point order.
            List<JgShape> sortList = new List<JgShape>();
            for (int i = sortStartIndex; i < sortStartIndex + sortSize; ++i) {
                sortList.Add(shapeList[i]);
            }

            // isRegistUndo is false, so replaying the undo records nothing new.
            reverseStartEndOneList(isMain, shapeList, sortList, false);
            sortList.Clear();

            // The outer flags and extension info saved when the run was first reversed are put
            // back. After the second reversal, sortStartIndex again holds the original first
            // shape.
            shapeList[sortStartIndex].IsConnectStartSide = isStartConnect;
            shapeList[sortStartIndex + (sortSize - 1)].IsConnectEndSide = isEndConnect;

            // Only existing Extend objects receive the saved data.
            if (shapeList[sortStartIndex].Pt1.Extend != null) {
                shapeList[sortStartIndex].Pt1.Extend.CopyData(startExInfo);
            }
            if (shapeList[sortStartIndex + (sortSize - 1)].Pt2.Extend != null) {
                shapeList[sortStartIndex + (sortSize - 1)].Pt2.Extend.CopyData(endExInfo);
            }
        }

        /// <summary>
        /// Redo用サブリバース
        /// </summary>
        /// <param name="isMain"></param>
        /// <param name="sortStartIndex"></param>
        /// <param name="sortSize"></param>
        public void ReverseForRedo(bool isMain, int sortStartIndex, int sortSize)
        {
            ///
            ///------------
            List<JgShape> shapeList = null;
            // Like ReverseForUndo, this chooses main or support by isMain.
            if (isMain) {
                shapeList = jgShapeList;
            } else {
                shapeList = jgSupportShapeList;
            }

            ///
            ///------------
            List<JgShape> sortList = new List<JgShape>();
            // Collects the same index range that the recorded reverse covered.
            for (int i = sortStartIndex; i < sortStartIndex + sortSize; ++i) {
                sortList.Add(shapeList[i]);
            }

            // The reverse is replayed without recording, so redo does not add to the undo history.
            reverseStartEndOneList(isMain, shapeList, sortList, false);
            sortList.Clear();

            /// 繋がっている所は全体の行き先点を更新する
            /// 選択形状と再生する形状が異なるのでpathも更新
            ConfirmConnectState();

            // Unlike ReverseForUndo, redo refreshes the connections, paths, order buttons and
            // tooltips itself.
            UpdatePaths();

            orderMng.UpdateOrderButtons();

            //ツールチップを更新する
            UpdateTooltips();
        }

        /// <summary>
        /// R軸微調節で、外周＆中央点の微調整がR軸方向へ外れたか
        /// true:外れた, false:外れていない
        /// </summary>
        /// <returns></returns>
        protected bool isOutOfRange_RAxis { get; set; }

        /// <summary>
        /// 指定のr値に変更する
        /// </summary>
        /// <param name="act"></param>
        /// <param name="rAxisValue"></param>
        public void ModifySelectShapeRAxis(Action<JgShape, double> act, double rAxisValue)
        {          
            try
            {
                // The record is opened before the selection is read, and the finally block always
                // closes it.
                undoMng.BeginOperationRecord();

                //***************************
                //処理部(条件処理)を定義
                //***************************
                var targetList = jgShapeList.Where((shape) => shape.IsSelected).ToList() ?? null;

                //引数のfunc/act関数を呼び出すAction
                Action<JgShape> selAct = shape =>
                {
                    // The given action receives each selected main shape together with the same
                    // rAxisValue.
                    act(shape, rAxisValue);
                };

                // The loop runs over a snapshot list of the selected main shapes, so only the main
                // layer is affected.
                targetList.ForEach(selAct);
            }
            /// 
            /// ---------------
            catch (Exception e)
            {
                // The error is logged and rethrown after the finally block has run.
                Console.WriteLine("err JgShapMng.ModifySelectShapeRAxis");
                throw e;
            }
            finally
            {
                // The finally block runs even if an action throws. It marks the project edited,
                // refreshes connections and paths, and closes the record.
                IsEditedProj = true;
                /// 繋がっている所は全体の行き先点を更新する
                /// 選択形状と再生する形状が異なるのでpathも更新
                ConfirmConnectState();

                UpdatePaths();

                // A mismatch is recorded only when the flag was still false, so repeated R edits
                // push it once until it is cleared.
                if (isMisMatchWithCPoints == false) {
                    MismatchOperation opeMm = undoMng.GetUndoOperation(OperationType.mismatch) as MismatchOperation;
                    if (opeMm != null) {
                        opeMm.SetOperationData(isMisMatchWithCPoints, true);
                        this.isMisMatchWithCPoints = true;
                        undoMng.PushUndoOperation();
                    }
                }
                // Ending the record last keeps the mismatch operation inside the same record as
                // the R changes.
                undoMng.EndOperationRecord();
            }
        }
        #endregion

        /// <summary>
        /// 一括R軸設定
        /// 指定値に全て合わせる
        /// </summary>
        /// <param name="rAxisValue"></param>
        public void FixedSettingRAxis(double rAxisValue)
        {
            //***************************
            //条件処理部を定義。
            //***************************
            Action<JgShape, double> act = 
                (shape, rOffset) => SetCommonRAxisValue(shape, rOffset, false);
            // Every selected main shape gets the same value through SetCommonRAxisValue, whatever
            // its type.
            ModifySelectShapeRAxis(act, rAxisValue);
        }

        /// <summary>
        /// 一括R軸設定
        /// 向き、オフセット指定
        /// </summary>
        /// <param name="rAxis_offset"></param>
        public void DirectionSettingRAxis(double rAxis_offset, bool isCutPassingPoint)
        {
            // isCutPassingPoint true uses the single-value path; false uses the median path.
            if (isCutPassingPoint)
            {
                DirSingleSettingRAxis(rAxis_offset);
            }
            else
            {
                DirMedianSettingRAxis(rAxis_offset);
            }
        }

        /// <summary>
        /// Direction, Single
        /// 角度追従ラインなし
        /// </summary>
        /// <param name="rAxis_offset"></param>
        public void DirSingleSettingRAxis(double rAxis_offset)
        {
            //***************************
            //条件処理部を定義。
            //***************************
            Action <JgShape, double> act = (shape, rOffset) =>
            {
                // Points, ellipses and any other type share SetCommonRAxisValue. Lines and arcs
                // are handled by their own calculations.
                switch (shape.ShapeType)
                {
                    case var tmp when tmp == ShapeType.point: 
                        SetCommonRAxisValue(shape, rOffset, false);
                        break;
                    case var tmp when tmp == ShapeType.line:
                        CalcSettingRAxis_line(shape, rOffset, false);
                        break;
                    case var tmp when tmp == ShapeType.ellipse:
                        SetCommonRAxisValue(shape, rOffset, false);
                        break;
                    case var tmp when tmp == ShapeType.arc: // arc 3pt
                        CalcSettingRAxis_arc(shape, rOffset, false);
                        break;
                    default:// unknown
                        SetCommonRAxisValue(shape, rOffset, false);
                        break;
                }
            };

            ModifySelectShapeRAxis(act, rAxis_offset);
        }


        #endregion
    }
}
