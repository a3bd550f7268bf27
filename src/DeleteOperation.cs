/*
 * Undoes and redoes the deletion of a shape using the shape data held in the fields inherited from
 * MakeOperation. Undo re-registers the shape at its old index and layer with its three points,
 * extend data and connection flags, then restores its path names; for the main layer it also
 * restores its neighbours' edited and extend state. Redo deletes the shape again.
 */
namespace fenvovo
{
    /// <summary>
    /// 形状の削除時のオペレーション情報
    /// </summary>
    class DeleteOperation : MakeOperation
    {
        /// <summary>
        /// 元に戻す
        /// </summary>
        public override void UndoOneOperation(JGShapeMng shapeMng)
        {
            LayerType layerType = LayerType.main;
            if (!isMain) layerType = LayerType.support;

            JgShape shape = shapeMng.RegistNewShapeByCoordinate(type, x1, y1, z1, r1, _pt1Extend, x2, y2, z2, r2, _pt2Extend, x3, y3, z3, r3, _pt3Extend, isConnectStartSide, isConnectEndSide, layerType, index, true);
            if (shape != null)
            {
                shape.PathStartName = _pathStartName;
                shape.PathEndName = _pathEndName;
                shape.PathArcName = _pathArcName;
                shape.PathMainName = _pathMainName;

                //メイン線に関することまでは改められないためisMainの場合だけ
                if (isMain)
                {
                    shapeMng.ResetEditedStatus(index, _isPrevEdited, _isNextEdited, true);
                    shapeMng.UndoPrevExtendInfo(index, _prevExtendInfo, true);
                    shapeMng.UndoNextExtendInfo(index, _nextExtendInfo, true);
                }
            }
            // Runs even when registration returned null, so every undo attempts reconnection
            // around index.
            shapeMng.ConnectShapeForUndo(index);
        }

        /// <summary>
        /// 次に進む
        /// </summary>
        public override void RedoOneOperation(JGShapeMng shapeMng)
        {
            shapeMng.DeleteShapeForUndo(index, isMain);
        }
    }
}
