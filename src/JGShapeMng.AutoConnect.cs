/*
 * Finds the next line or arc whose end meets the open end (Pt2) of a base shape, snaps it onto
 * that point, and moves it directly after the base in jgShapeList. AutoConnectFuncSub scans
 * jgShapeList, skipping shapes already in _listConnected. It accepts a forward match on Pt1, or a
 * reversed match on Pt2 that reverseStartEnd turns into a forward one.
 * connectWithUpdateConnectInfo then moves the match and sets the joint's connect flags and extend
 * data. Any chain already joined behind the match is moved after it by
 * connectWithoutUpdateConnectInfo. Each reordering records the shape's index before and after the
 * change in the move undo operation and pushes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.TextFormatting;
using fenvovo.Properties;

namespace fenvovo
{
    internal partial class JGShapeMng
    {
        //----------------------------------------------------------------------
        // JGShapeとConnectorの結合
        //----------------------------------------------------------------------
        //-----------------AutoConnect-----------------

        #region AutoConnect
        /// <summary>
        /// AutoConnect用サブ関数
        /// 線に隣接する線または円弧を検出して結合する
        /// </summary>
        /// <param name="_baseShape"></param>
        /// <param name="_listConnected"></param>
        /// <returns></returns>
        private JgShape AutoConnectFuncSub(JgShape _baseShape, List<JgShape> _listConnected)
        {
            //Sbs1 ベース図形から見て次に結合を行うべき図形を探索する
            JgShape resultShape = null;
            // Set to true when the scanned shape is already in _listConnected; such shapes are
            // skipped, so a chain never takes the same shape twice.
            Boolean bConnected;
            foreach (JgShape shape in jgShapeList)
            {
                bConnected = false;

                foreach (JgShape coShape in _listConnected)
                {
                    if (shape.Equals(coShape))
                    {
                        bConnected = true;
                        break;
                    }
                }

                if (bConnected == false)
                {
                    // Only lines and arcs can be joined; any other type leaves resultShape null
                    // and the scan moves on.
                    if (shape.ShapeType == ShapeType.line || shape.ShapeType == ShapeType.arc)
                    {
                        // Sbs1.1 Pt1が結合すべき座標の場合
                        const double arcErrorSpan = 0.1;
                        // R is compared with a tolerance of 0.1, while X and Y use 0.0025 below.
                        // For example, base Pt2.R = 1.00 and shape Pt1.R = 1.05 differ by 0.05, so
                        // the angles count as connected.
                        Boolean bAngleConnected = Math.Abs(_baseShape.Pt2.R - shape.Pt1.R) < arcErrorSpan;
                        Boolean bAngleReconnected = Math.Abs(_baseShape.Pt2.R - shape.Pt2.R) < arcErrorSpan;
                        // Forward match: the shape starts where the base ends. It is accepted only
                        // if its start side is not already connected; otherwise resultShape stays
                        // null and the scan continues.
                        if (Math.Abs(_baseShape.Pt2.X - shape.Pt1.X) < 0.0025 &&
                            Math.Abs(_baseShape.Pt2.Y - shape.Pt1.Y) < 0.0025 &&
                            bAngleConnected != false)
                        {
                            if (shape.IsConnectStartSide == false)
                            {
                                //Pt1
                                shape.Pt1.X = _baseShape.Pt2.X;
                                shape.Pt1.Y = _baseShape.Pt2.Y;
                                //Pt2はこのままで良い

                                resultShape = shape;
                            }
                        }
                        // Sbs1.2 Pt2が結合すべき座標の場合
                        else if (Math.Abs(_baseShape.Pt2.X - shape.Pt2.X) < 0.0025 &&
                        Math.Abs(_baseShape.Pt2.Y - shape.Pt2.Y) < 0.0025)
                        {
                            // Reversed match: the shape ends where the base ends. reverseStartEnd
                            // swaps only coordinates and R, not the connect flags, so only a shape
                            // with neither side connected is reversed.
                            if (bAngleReconnected != false && shape.IsConnectStartSide == false && shape.IsConnectEndSide == false)
                            {
                                //Pt2
                                shape.Pt2.X = _baseShape.Pt2.X;
                                shape.Pt2.Y = _baseShape.Pt2.Y;
                                //Pt1はこのままで良い

                                // 始点と終点を入れ替える
                                reverseStartEnd(shape);
                                resultShape = shape;
                            }
                        }

                    }
                    if (resultShape != null)
                    {
                        // sbsA1.1.1 角度情報の引き継ぎ(Pt1)
                        shape.Pt1.R = _baseShape.Pt2.R;

                        isEditedProj = true;

                        // sbsA1.1.2 結合線追加
                        JgShape tempSrcShape = _baseShape;
                        JgShape nextShape = null;
                        // ソート位置が変わるかもしれないため、sortLineListは使えない
                        connectWithUpdateConnectInfo(resultShape, tempSrcShape, out nextShape);
                        // Adding the shape to _listConnected keeps later scans from matching it
                        // again.
                        _listConnected.Add(resultShape);

                        // Walks the chain that already trailed the matched shape, moving each
                        // member after its predecessor without touching connect flags. The walk
                        // stops when no selected, end-connected successor is found.
                        while (nextShape != null)
                        {
                            tempSrcShape = resultShape;
                            resultShape = nextShape;

                            connectWithoutUpdateConnectInfo(resultShape, tempSrcShape, out nextShape);
                            _listConnected.Add(resultShape);
                        }

                        // Returns the last shape moved, not the first match, so the result is the
                        // shape at the open end of the moved chain.
                        return resultShape;
                    }
                }
            }
            // null means no unconnected line or arc meets the base's Pt2 within tolerance.
            return null;
        }

        /// <summary>
        /// 自動接続で使う始点と終点を交換する
        /// </summary>
        /// <param name="shape"></param>
        private void reverseStartEnd(JgShape shape)
        {
            // When the undo manager supplies a move operation, the shape's index and state are
            // recorded before the swap, and again after it.
            MoveOperation moveOperation = undoMng.GetUndoOperation(OperationType.move) as MoveOperation;
            int index;
            if (moveOperation != null)
            {
                index = jgShapeList.IndexOf(shape);
                moveOperation.SetOperationData(true, index, shape, true, false, false, this);
            }

            // X, Y, Z and R are swapped field by field; the Pt objects, their Extend data and the
            // shape's connect flags stay where they are.
            double tmp;
            tmp = shape.Pt1.X;
            shape.Pt1.X = shape.Pt2.X;
            shape.Pt2.X = tmp;

            tmp = shape.Pt1.Y;
            shape.Pt1.Y = shape.Pt2.Y;
            shape.Pt2.Y = tmp;

            tmp = shape.Pt1.Z;
            shape.Pt1.Z = shape.Pt2.Z;
            shape.Pt2.Z = tmp;

            tmp = shape.Pt1.R;
            shape.Pt1.R = shape.Pt2.R;
            shape.Pt2.R = tmp;

            if (moveOperation != null)
            {
                index = jgShapeList.IndexOf(shape);
                moveOperation.SetOperationData(false, index, shape, true, false, false, this);
            }
            // Called whether or not a move operation was obtained.
            undoMng.PushUndoOperation();
        }

        /// <summary>
        /// 結合が必要な2つの図形情報(結合用に新しく引いた線と結合する既存の線など)から
        /// 図形リスト(jgShapeList)、結合情報を更新して、結合しているJgShapeとConnectorを探す
        /// </summary>
        /// <param name="_sortShape"></param>
        /// <param name="_insertShape"></param>
        /// <param name="_nextShape"></param>
        private void connectWithUpdateConnectInfo(JgShape _sortShape, JgShape _insertShape, out JgShape _nextShape)
        {
            _nextShape = null;

            // 既存線図形の直前に結合線を入れようとしている場合、挿入場所を操作して良いので
            int index;
            // Read before the list is reordered: an end-connected _sortShape is followed in the
            // list by its chained successor. That successor is handed back so the caller moves it
            // too.
            if (_sortShape.IsConnectEndSide == true)
            {
                index = jgShapeList.IndexOf(_sortShape);
                if (index + 1 < jgShapeList.Count)
                {
                    _nextShape = jgShapeList[index + 1];
                }
                else
                {
                    _nextShape = null;
                }
            }

            MoveOperation moveOperation = undoMng.GetUndoOperation(OperationType.move) as MoveOperation;
            if (moveOperation != null)
            {
                index = jgShapeList.IndexOf(_sortShape);
                moveOperation.SetOperationData(true, index, _sortShape, true, false, false, this);
            }

            // The index of _insertShape is looked up after the removal, because removing an
            // earlier element shifts it. For example, [A,S,B] with S inserted after B gives [A,B]
            // with B at index 1, then [A,B,S].
            jgShapeList.Remove(_sortShape);
            index = jgShapeList.IndexOf(_insertShape);
            jgShapeList.Insert(index + 1, _sortShape);

            // By construction prevShape is _insertShape and nextLine is _sortShape.
            JgShape prevShape = jgShapeList[index];
            JgShape nextLine = jgShapeList[index + 1];

            // 始点終点をクリックして挿入した場合は前後両方の図形と結合しているので
            prevShape.IsConnectEndSide = true;
            nextLine.IsConnectStartSide = true;

            // When the joined shape's start carries extend data, that data is refreshed and copied
            // into the previous shape's Pt2, so both sides of the joint hold the same values. Pt2
            // gets a new ExtendInfomation first if it has none.
            if (nextLine.Pt1.Extend != null)
            {
                if (prevShape.Pt2.Extend == null)
                {
                    prevShape.Pt2.Extend = new ExtendInfomation();
                }
                string posType = JRCTypes.makePointType();
                SetExtendInfoForModify(nextLine.Pt1, posType, nextLine.ShapeType, true);

                prevShape.Pt2.Extend.CopyData(nextLine.Pt1.Extend);
                UpdateTooltipsPair(prevShape, nextLine);
            }

            if (moveOperation != null)
            {
                index = jgShapeList.IndexOf(_sortShape);
                moveOperation.SetOperationData(false, index, _sortShape, true, false, false, this);
            }
            undoMng.PushUndoOperation();

            MismatchOperation mismatchOperation = undoMng.GetUndoOperation(OperationType.mismatch) as MismatchOperation;
            if (mismatchOperation != null)
            {
                // The operation stores the flag's value from before this call; the flag is then
                // forced to true.
                mismatchOperation.SetOperationData(isMisMatchWithCPoints, true);

                //Connectを繋いでいる状態でMismatchCheckをONにするとMismatchCheckが入る
                //その状態でRedoするとMis⇔Matchが入れ替わる可能性
                //これをさける為にこの関数で入れるOperation情報に差異が出ないといけない
                //なので関数の引数にMis⇔Matchの状態を持ってくる
                isMisMatchWithCPoints = true;

                undoMng.PushUndoOperation();
            }
        }

        /// <summary>
        /// 結合が必要な2つの図形情報(結合用に新しく引いた線と結合する既存の線など)から
        /// 図形リスト(jgShapeList)を結合情報は更新せずに並べ替えて、結合しているJgShapeとConnectorを探す
        /// </summary>
        /// <param name="_sortShape"></param>
        /// <param name="_insertShape"></param>
        /// <param name="_nextShape"></param>
        private void connectWithoutUpdateConnectInfo(JgShape _sortShape, JgShape _insertShape, out JgShape _nextShape)
        {
            _nextShape = null;

            // 既存線図形の直前に結合線を入れようとしている場合、挿入場所を操作して良いので
            int index;
            // Same successor lookup as connectWithUpdateConnectInfo, but only a selected successor
            // continues the chain, so the walk in AutoConnectFuncSub ends at the first unselected
            // shape.
            if (_sortShape.IsConnectEndSide == true)
            {
                index = jgShapeList.IndexOf(_sortShape);
                if (index + 1 < jgShapeList.Count && jgShapeList[index + 1].IsSelected == true)
                {
                    _nextShape = jgShapeList[index + 1];
                }
                else
                {
                    _nextShape = null;
                }
            }

            MoveOperation moveOperation = undoMng.GetUndoOperation(OperationType.move) as MoveOperation;
            if (moveOperation != null)
            {
                index = jgShapeList.IndexOf(_sortShape);
                moveOperation.SetOperationData(true, index, _sortShape, true, false, false, this);
            }

            // Only the order changes here; no IsConnect flags or extend data are touched.
            jgShapeList.Remove(_sortShape);
            index = jgShapeList.IndexOf(_insertShape);
            jgShapeList.Insert(index + 1, _sortShape);

            if (moveOperation != null)
            {
                index = jgShapeList.IndexOf(_sortShape);
                moveOperation.SetOperationData(false, index, _sortShape, true, false, false, this);
            }
            undoMng.PushUndoOperation();

            MismatchOperation mismatchOperation = undoMng.GetUndoOperation(OperationType.mismatch) as MismatchOperation;
            if (mismatchOperation != null)
            {
                mismatchOperation.SetOperationData(isMisMatchWithCPoints, true);

                //Connectを繋いでいる状態でMismatchCheckをONにするとMismatchCheckが入る
                //その状態でRedoするとMis⇔Matchが入れ替わる可能性
                //これをさける為にこの関数で入れるOperation情報に差異が出ないといけない
                //なので関数の引数にMis⇔Matchの状態を持ってくる
                isMisMatchWithCPoints = true;
                
                undoMng.PushUndoOperation();
            }
        }
        #endregion
        // AutoConnect
    }
}
