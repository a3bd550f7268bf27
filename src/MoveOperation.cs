/*
 * Undo record for moving one shape, possibly to another list index. SetOperationData is called
 * twice, with isBefore true before the move and false after it. Each call snapshots the index, the
 * X, Y, Z and R of the three points, the connection and edited flags, the neighbours' edited state
 * and extend info and, for lines and arcs, the extend info of points 1 and 2. Undo resets the
 * after edited state, sorts the shape back to beforeIndex if the indexes differ, writes the before
 * snapshot, restores the neighbour state and reconnects; redo goes the other way using
 * SetEditedStatus.
 */
using System.Windows;

namespace fenvovo
{
    /// <summary>
    /// 形状の移動オペレーション情報
    /// </summary>
    class MoveOperation : UndoOperation
    {
        public MoveOperation()
        {
            //移動前と移動後の両方をそろえてセットが完了したときに初めて初期化完了とする
            isInitialized = false;            
        }

        /// <summary>
        /// 移動生成で対象となる形状をセットする
        /// 移動前と移動後それぞれで行われる
        /// </summary>
        public void SetOperationData(bool isBefore, int index, JgShape shape, bool paramIsMain, bool isPrevEdited, bool isNextEdited, JGShapeMng shapeMng)
        {
            // Written on both calls, so the layer given in the later call is the one undo and redo
            // use for edited status, sorting and coordinates.
            this.isMain = paramIsMain;

            //移動前の場合
            if (isBefore)
            {
                // Example: a shape moved from index 3 to 5 gives beforeIndex 3 and afterIndex 5.
                // Undo then sorts 5 back to 3 and writes the before snapshot at 3, while redo
                // sorts 3 to 5 and writes the after snapshot at 5. If both indexes are equal, no
                // sort is done and only coordinates and flags change.
                this.beforeIndex     = index;
                this.beforeX1        = shape.Pt1.X;
                this.beforeY1        = shape.Pt1.Y;
                this.beforeZ1        = shape.Pt1.Z;
                this.beforeR1        = shape.Pt1.R;
                this.beforeX2        = shape.Pt2.X;
                this.beforeY2        = shape.Pt2.Y;
                this.beforeZ2        = shape.Pt2.Z;
                this.beforeR2        = shape.Pt2.R;
                this.beforeX3        = shape.Pt3.X;
                this.beforeY3        = shape.Pt3.Y;
                this.beforeZ3        = shape.Pt3.Z;
                this.beforeR3        = shape.Pt3.R;
                this.beforeIsConnectStartSide      = shape.IsConnectStartSide;
                this.beforeIsConnectEndSide        = shape.IsConnectEndSide;
                this._beforeIsStartEdited          = shape.IsStartEdited;
                this._beforeIsEndEdited            = shape.IsEndEdited;
                // These are the neighbour edited states passed in by the caller, not read from the
                // shape. Undo reapplies them at beforeIndex after writing the coordinates, and
                // redo applies them before the sort.
                this._isPrevEdited                 = isPrevEdited;
                this._isNextEdited                 = isNextEdited;
                // Reads the extend info of the shapes around index on the given layer into the
                // before fields through out parameters; undo hands them back with
                // UndoPrevExtendInfo and UndoNextExtendInfo.
                shapeMng.GetPrevNextExtendInfo(index, out this._beforePrevExtendInfo, out this._beforeNextExtendInfo, isMain);

                //直線または円弧の場合 延長度情報を取り込む
                if (shape.ShapeType == ShapeType.line || shape.ShapeType == ShapeType.arc)
                {
                    // A point is copied into a new ExtendInfomation only when it has extend data.
                    // Otherwise, and for other shape types, the field keeps its previous value,
                    // null on a fresh record, and that is what the coordinate restore receives.
                    if (shape.Pt1.Extend != null)
                    {
                        this._beforePt1ExtendInfo = new ExtendInfomation();
                        this._beforePt1ExtendInfo.CopyData(shape.Pt1.Extend);
                    }
                    if (shape.Pt2.Extend != null)
                    {
                        this._beforePt2ExtendInfo = new ExtendInfomation();
                        this._beforePt2ExtendInfo.CopyData(shape.Pt2.Extend);
                    }
                }

                //移動前にセットしたセットフラグを立てる
                isSetBefore = true;
            }
            //移動後の場合
            else
            {
                //移動後のインデックスを取り込む
                this.afterIndex        = index;
                // afterIndex is where redo sorts the shape to, and where undo first resets the
                // after edited state before sorting the shape back.
                this.afterX1           = shape.Pt1.X;
                this.afterY1           = shape.Pt1.Y;
                this.afterZ1           = shape.Pt1.Z;
                this.afterR1           = shape.Pt1.R;
                this.afterX2           = shape.Pt2.X;
                this.afterY2           = shape.Pt2.Y;
                this.afterZ2           = shape.Pt2.Z;
                this.afterR2           = shape.Pt2.R;
                this.afterX3           = shape.Pt3.X;
                this.afterY3           = shape.Pt3.Y;
                this.afterZ3           = shape.Pt3.Z;
                this.afterR3           = shape.Pt3.R;
                this.afterIsConnectStartSide         = shape.IsConnectStartSide;
                this.afterIsConnectEndSide           = shape.IsConnectEndSide;
                this._afterIsStartEdited             = shape.IsStartEdited;
                this._afterIsEndEdited               = shape.IsEndEdited;
                // Kept apart from the before neighbour states so undo can clear the after state at
                // afterIndex, and redo can set it again once the shape sits there.
                this._afterIsPrevEdited              = isPrevEdited;
                this._afterIsNextEdited              = isNextEdited;
                shapeMng.GetPrevNextExtendInfo(index, out this._afterPrevExtendInfo, out this._afterNextExtendInfo, isMain);

                //直線または円弧の場合 延長度情報を取り込む
                if (shape.ShapeType == ShapeType.line || shape.ShapeType == ShapeType.arc)
                {
                    if (shape.Pt1.Extend != null)
                    {
                        this._afterPt1ExtendInfo = new ExtendInfomation();
                        this._afterPt1ExtendInfo.CopyData(shape.Pt1.Extend);
                    }
                    if (shape.Pt2.Extend != null)
                    {
                        this._afterPt2ExtendInfo = new ExtendInfomation();
                        this._afterPt2ExtendInfo.CopyData(shape.Pt2.Extend);
                    }
                }

                //移動後にセットしたセットフラグを立てる
                isSetAfter = true;
            }

            //移動前のセットと移動後のセットの両方が完了すればexecuteする準備が完了
            if (isSetBefore && isSetAfter)
            {
                // A record is only ready once both halves have been set; calling the same half
                // twice just overwrites its snapshot and leaves the record unfinished.
                isInitialized = true;
            }
        }

        /// <summary>
        /// 元に戻す
        /// </summary>
        public override void UndoOneOperation(JGShapeMng shapeMng)
        {
            // 始点・終点から外れている場合のフラグを事前に戻しておく
            shapeMng.ResetEditedStatus(afterIndex, _afterIsPrevEdited, _afterIsNextEdited, isMain);

            //インデックスが違うなら
            if (beforeIndex != afterIndex)
            {
                //インデックスを戻す
                shapeMng.SortShapeForUndo(afterIndex, beforeIndex, isMain);
            }

            //座標最終値を戻す
            shapeMng.ModifyShapeCoordinateForUndo(beforeIndex,
                                                   beforeX1, beforeY1, beforeZ1, beforeR1,
                                                   beforeX2, beforeY2, beforeZ2, beforeR2,
                                                   beforeX3, beforeY3, beforeZ3, beforeR3, 
                                                   beforeIsConnectStartSide, 
                                                   beforeIsConnectEndSide,
                                                   _beforeIsStartEdited,
                                                   _beforeIsEndEdited,
                                                   _beforePt1ExtendInfo,
                                                   _beforePt2ExtendInfo,
                                                   isMain);

            // 始点・終点から外れている場合のフラグを再接続の前に戻しておく
            shapeMng.ResetEditedStatus(beforeIndex, _isPrevEdited, _isNextEdited, isMain);

            // 拡張延長度を戻す
            shapeMng.UndoPrevExtendInfo(beforeIndex, _beforePrevExtendInfo, true);
            // 拡張延長度を戻す
            shapeMng.UndoNextExtendInfo(beforeIndex, _beforeNextExtendInfo, true);

            //接続を経由していたなら接続を改めて作る
            shapeMng.ConnectShapeForUndo(beforeIndex);
        }

        /// <summary>
        /// 次に進む
        /// </summary>
        public override void RedoOneOperation(JGShapeMng shapeMng)
        {
            // 始点・終点から外れている場合のフラグを事前に設定しておく
            shapeMng.SetEditedStatus(beforeIndex, _isPrevEdited, _isNextEdited, isMain);

            //インデックスが違うなら
            if (beforeIndex != afterIndex)
            {
                //インデックスを移動後に並び替える
                shapeMng.SortShapeForUndo(beforeIndex, afterIndex, isMain);
            }

            // 始点・終点から外れている場合のフラグを再接続の前に設定しておく
            shapeMng.SetEditedStatus(afterIndex, _afterIsPrevEdited, _afterIsNextEdited, isMain);


            //移動後の座標最終値を設定する
            shapeMng.ModifyShapeCoordinateForUndo(afterIndex,
                                                   afterX1, afterY1, afterZ1, afterR1,
                                                   afterX2, afterY2, afterZ2, afterR2,
                                                   afterX3, afterY3, afterZ3, afterR3, 
                                                   afterIsConnectStartSide, 
                                                   afterIsConnectEndSide,
                                                   _afterIsStartEdited,
                                                   _afterIsEndEdited,
                                                   _afterPt1ExtendInfo,
                                                   _afterPt2ExtendInfo,
                                                   isMain);


            // 拡張延長度を設定する
            shapeMng.UndoPrevExtendInfo(afterIndex, _afterPrevExtendInfo, true);
            // 拡張延長度を設定する
            shapeMng.UndoNextExtendInfo(afterIndex, _afterNextExtendInfo, true);

            //接続を経由していたなら接続を改めて作る
            shapeMng.ConnectShapeForUndo(afterIndex);
        }

        //自身のインデックスは－１で初期化し、オペレーション開始の時点に値を入れる
        protected int beforeIndex = -1;
        //自身のインデックスは－１で初期化し、オペレーション開始の時点に値を入れる
        protected int afterIndex = -1;
        /// <summary>
        /// Layer flag for the edited status, sorting and coordinate calls in both directions; the
        /// neighbour extend info restores in undo and redo pass true instead of this value.
        /// </summary>
        protected bool isMain;

        //移動前の座標情報
        protected double beforeX1, beforeY1, beforeZ1, beforeR1;
        /// <summary>
        /// Before values of Pt2 and Pt3; all twelve before doubles go to
        /// ModifyShapeCoordinateForUndo in point order on undo.
        /// </summary>
        protected double beforeX2, beforeY2, beforeZ2, beforeR2;
        protected double beforeX3, beforeY3, beforeZ3, beforeR3;

        //移動後の座標情報
        protected double afterX1, afterY1, afterZ1, afterR1;
        /// <summary>
        /// After values of Pt2 and Pt3, written at afterIndex on redo.
        /// </summary>
        protected double afterX2, afterY2, afterZ2, afterR2;
        protected double afterX3, afterY3, afterZ3, afterR3;

        //移動前の始点接続と終点接続
        protected bool beforeIsConnectStartSide;
        /// <summary>
        /// End-side connection flag before the move; both before flags are written back together
        /// with the coordinates on undo.
        /// </summary>
        protected bool beforeIsConnectEndSide;
        //移動後の始点接続と終点接続
        protected bool afterIsConnectStartSide;
        /// <summary>
        /// End-side connection flag after the move, written back on redo.
        /// </summary>
        protected bool afterIsConnectEndSide;

        // 移動前の始点編集済みフラグ
        protected bool _beforeIsStartEdited;
        // 移動前の終点編集済みフラグ
        protected bool _beforeIsEndEdited;

        // 移動後の始点編集済みフラグ
        protected bool _afterIsStartEdited;
        // 移動後の終点編集済みフラグ
        protected bool _afterIsEndEdited;

        // 移動前の直前の形状の編集状態
        protected bool _isPrevEdited;
        // 移動後の直前の形状の編集状態
        protected bool _afterIsPrevEdited;
        // 移動前の直後の形状の編集状態
        protected bool _isNextEdited;
        // 移動後の直後の形状の編集状態
        protected bool _afterIsNextEdited;

        //移動前の形状の直前と直後の延長度情報
        private ExtendInfomation _beforePrevExtendInfo;
        /// <summary>
        /// Filled through out parameters in the before call. On undo, the previous-neighbour value
        /// is restored with UndoPrevExtendInfo and this one with UndoNextExtendInfo at beforeIndex,
        /// after the coordinates are written and before reconnecting.
        /// </summary>
        private ExtendInfomation _beforeNextExtendInfo;

        //移動後の形状の直前と直後の延長度情報
        private ExtendInfomation _afterPrevExtendInfo;
        /// <summary>
        /// Filled in the after call and restored at afterIndex on redo, in the same order.
        /// </summary>
        private ExtendInfomation _afterNextExtendInfo;

        //移動前の1点目と2点目の延長度情報
        private ExtendInfomation _beforePt1ExtendInfo;
        /// <summary>
        /// Null unless the shape was a line or arc whose point had extend data when the before
        /// snapshot was taken.
        /// </summary>
        private ExtendInfomation _beforePt2ExtendInfo;

        //移動後の1点目と2点目の延長度情報
        private ExtendInfomation _afterPt1ExtendInfo;
        /// <summary>
        /// Null under the same conditions for the after snapshot; redo passes them as they are.
        /// </summary>
        private ExtendInfomation _afterPt2ExtendInfo;

        //移動前のセットが完了したかの判定フラグ
        private bool isSetBefore;
        //移動後のセットが完了したかの判定フラグ
        private bool isSetAfter;
    }
}
