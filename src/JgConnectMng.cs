/*
 * Holds a pending connection between a shape being drawn or moved and the neighbours it snapped
 * to, then applies it on a list shared with JGShapeMng. A connection is kept as list adjacency
 * plus the IsConnectStartSide/IsConnectEndSide flags on both shapes. UpdateConnectShapes runs
 * during snapping and records connectShape1, whose end meets the source's start, and
 * connectShape2, whose start meets the source's end. UpdateConnectForMake or UpdateConnectForMove
 * then inserts the source after connectShape1, joins the sides and clears the pending state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Shapes;

namespace fenvovo
{
    class JgConnectMng
    {
        /// <summary>
        /// Used to refresh extend data and joint tooltips when sides are joined.
        /// </summary>
        private JGShapeMng shapeMng;

        /// <summary>
        /// The list reference passed in at construction, so every reorder here changes the owner's
        /// list.
        /// </summary>
        private List<JgShape> jgShapeList;

        private JgShape srcShape;
        /// <summary>
        /// Which side of the source is being edited; set by UpdateConnectShapes and reset to
        /// noSnapSide once a connection is applied.
        /// </summary>
        private ConnectSide srcConnectSide;

        /// <summary>
        /// connectShape1 goes before the source (its end joins the source's start); connectShape2
        /// goes after it (its start joins the source's end).
        /// </summary>
        private JgShape connectShape1;
        private JgShape connectShape2;

        public JgConnectMng(JGShapeMng _shapeMng, List<JgShape> list)
        {
            shapeMng = _shapeMng;
            jgShapeList = list;
        }

        /// <summary>
        /// Records the snap candidate. A null source, or an edited side of other, returns early and
        /// leaves the earlier candidates as they were.
        /// </summary>
        public void UpdateConnectShapes(JgShape srcShape, ConnectSide snapSide, JgShape dstShape, Path dstPath)
        {
            this.srcShape = srcShape;
            
            // null check
            if (this.srcShape == null)
            {
                return;
            }
            srcConnectSide = srcShape.GetEditConnectSide();

            // return conditions
            if (srcConnectSide == ConnectSide.other)
            {
                return;
            }
            // With no destination, or a support or import destination, only the candidate of the
            // side being edited is cleared. For startSide, connectShape2 is kept.
            if (dstShape == null
                || dstShape != null
                && (dstShape.ShapeStatus == ShapeStatus.support || dstShape.ShapeStatus == ShapeStatus.import))
            {
                if (srcConnectSide == ConnectSide.startSide)
                {
                    connectShape1 = null;
                    return;
                }
                else if (srcConnectSide == ConnectSide.endSide)
                {
                    connectShape2 = null;
                    return;
                }
                else if (srcConnectSide == ConnectSide.startAndEnd)
                {
                    connectShape1 = null;
                    connectShape2 = null;
                    return;
                }
                else if (srcConnectSide == ConnectSide.bothSide)
                {
                    connectShape1 = null;
                    connectShape2 = null;
                }
                //はみ出してから戻って放した場合ここにくる
                return;
            }

            ConnectSide targetSide = dstShape.GetConnectSideFromPath(dstPath);

            // 自他の接続情報に基づき接続の重複を確認し不正な接続はしない
            ConnectSide side = srcConnectSide;
            // When both ends are being edited, snapSide decides which end is snapping.
            if (srcConnectSide == ConnectSide.startAndEnd)
            {
                side = snapSide;
            }

            // A start side may only join the target's end side, and an end side only the target's
            // start side; any other pairing clears that candidate. For example, dragging the
            // source's start onto a destination's end sets connectShape1 to that destination.
            if (side == ConnectSide.startSide)
            {
                if (targetSide == ConnectSide.endSide)
                {
                    //継続線を引き終わった、もしくはさきが引き終わった状態
                    connectShape1 = dstShape;
                }
                else
                {
                    connectShape1 = null;
                }
            }
            else if (side == ConnectSide.endSide)
            {
                if (targetSide == ConnectSide.startSide)
                {
                    //継続線を引き終わった、もしくはさきが引き終わった状態
                    connectShape2 = dstShape;
                }
                else
                {
                    connectShape2 = null;
                }
            }
            else if (side == ConnectSide.bothSide)
            {
                connectShape1 = null;
                connectShape2 = null;
            }
            else
            {
                connectShape1 = null;
                connectShape2 = null;
            }
        }

        public void UpdateConnectForMake(JgShape shape, ref int insertIndex)
        {
            srcShape = shape;

            //childNodesから置き換えたので大丈夫だろう
            if (connectShape1 == null)
            {
                return;
            }
            
            // 1と2が同じものでない条件はInsert前なので注意
            if (IsContinueShapesInList(connectShape1, connectShape2))
            {
                if (connectShape1.IsConnectEndSide == false
                 && connectShape2.IsConnectStartSide == false)
                {
                    insertIndex = InsertShape(srcShape, connectShape1);

                    ConnectStartSide();

                    ConnectEndSide();
                }

            }
            else
            {
                // Otherwise only the start joint is made, provided the predecessor's end is free.
                if (connectShape1.IsConnectEndSide == false)
                {
                    insertIndex = InsertShape(srcShape, connectShape1);
                
                    ConnectStartSide();
                }
            }

            // Pending state is cleared so the next snap starts empty.
            srcConnectSide = ConnectSide.noSnapSide;
            connectShape1 = null;
            connectShape2 = null;
            srcShape = null;
        }

        public bool UpdateConnectForMove(JgShape shape)
        {
            bool isModify = false;

            srcShape = shape;

            //接続対象なしの場合は何もしない
            if (srcConnectSide == ConnectSide.other)
            {
                return isModify;
            }


            //childNodesから置き換えたので大丈夫だろう
            if (connectShape1 == null)
            {
                return isModify;
            }

            // A predecessor whose end is already taken is not reconnected, and false is returned.
            if(connectShape1.IsConnectEndSide == true)
            {
                return isModify;
            }

            // 1と2が同じものでない条件はInsert前なので注意
            if (IsContinueShapesInList(connectShape1, srcShape))
            {
                ConnectStartSide();
                isModify = true;
            }
            else
            {
                // Must run before InsertShape, because it clears flags on the neighbours at the
                // source's current index.
                DisconnectCurrentConnect(true, true);
                InsertShape(srcShape, connectShape1);
                ConnectStartSide();
                isModify = true;
            }

            srcConnectSide = ConnectSide.noSnapSide;
            connectShape1 = null;
            connectShape2 = null;
            srcShape = null;

            return isModify;
        }

        /// <summary>
        /// True only when the first occurrence of connectShape1 is directly followed by
        /// connectShape2; the loop stops at Count - 1, so the last element never matches as
        /// connectShape1.
        /// </summary>
        private bool IsContinueShapesInList(JgShape connectShape1, JgShape connectShape2)
        {
            if (connectShape1 == null
                || connectShape2 == null)
            {
                return false;
            }

            bool isContinue = false;
            for (int i = 0; i < jgShapeList.Count - 1; i++)
            {
                if (jgShapeList[i].Equals(connectShape1))
                {
                    if (jgShapeList[i + 1].Equals(connectShape2))
                    {
                        isContinue = true;
                    }
                    break;
                }
            }

            return isContinue;
        }

        private int InsertShape(JgShape insertShape, JgShape insertedPosShape)
        {
            // Removal comes before the search so the found index fits the shortened list. For
            // example, [S,A,B] with S inserted after B gives [A,B], B at 1, then [A,B,S], and 2 is
            // returned.
            jgShapeList.Remove(insertShape);
            //Re-getting index is needed after item removal
            int tmp = 0;
            for (; tmp < jgShapeList.Count; tmp++)
            {
                if (jgShapeList[tmp].Equals(insertedPosShape))
                {
                    break;
                }
            }
            jgShapeList.Insert(tmp + 1, insertShape);
            //insertIndex
            return tmp + 1;
        }

        /// <summary>
        /// Joins the predecessor's end to the source's start and copies the source's Pt1 extend
        /// data into the predecessor's Pt2; nothing happens if that end is already connected.
        /// </summary>
        private void ConnectStartSide()
        {
            if (connectShape1.IsConnectEndSide == false)
            {
                connectShape1.IsConnectEndSide = true;
                srcShape.IsConnectStartSide = true;
                if (srcShape.Pt1.Extend != null)
                {
                    if (connectShape1.Pt2.Extend == null)
                    {
                        connectShape1.Pt2.Extend = new ExtendInfomation();
                    }
                    string setPoint = JRCTypes.makePointType();
                    shapeMng.SetExtendInfoForModify(srcShape.Pt1, setPoint, srcShape.ShapeType, isModifyTypeNo: true);

                    connectShape1.Pt2.Extend.CopyData(srcShape.Pt1.Extend);
                    shapeMng.UpdateTooltipsPair(connectShape1, srcShape);
                }
            }
        }

        /// <summary>
        /// Mirror of ConnectStartSide: the source's end is joined to connectShape2's start, and
        /// extend data flows from connectShape2's Pt1 into the source's Pt2.
        /// </summary>
        private void ConnectEndSide()
        {
            if (connectShape2.IsConnectStartSide == false)
            {
                connectShape2.IsConnectStartSide = true;
                srcShape.IsConnectEndSide = true;
                if (connectShape2.Pt1.Extend != null)
                {

                    if (srcShape.Pt2.Extend == null)
                    {
                        srcShape.Pt2.Extend = new ExtendInfomation();
                    }

                    string setPoint = JRCTypes.makePointType();
                    shapeMng.SetExtendInfoForModify(connectShape2.Pt1, setPoint, connectShape2.ShapeType, isModifyTypeNo: true);

                    srcShape.Pt2.Extend.CopyData(connectShape2.Pt1.Extend);
                    shapeMng.UpdateTooltipsPair(srcShape, connectShape2);
                }
            }
        }

        /// <summary>
        /// Only startSide and endSide disconnect a single side; every other value disconnects both.
        /// </summary>
        private void DisconnectCurrentConnectByConnectSide()
        {
            if (srcConnectSide == ConnectSide.startSide)
            {
                DisconnectCurrentConnect(true, false);
            }
            else if (srcConnectSide == ConnectSide.endSide)
            {
                DisconnectCurrentConnect(false, true);
            }
            else if (srcConnectSide == ConnectSide.startAndEnd)
            {
                DisconnectCurrentConnect(true, true);
            }
            else if (srcConnectSide == ConnectSide.bothSide)
            {
                DisconnectCurrentConnect(true, true);
            }
            else
            {
                DisconnectCurrentConnect(true, true);
            }
        }

        /// <summary>
        /// Finds the source by Equals and clears a side only when the source's own flag for it is
        /// set. The partner flag cleared is on the list neighbour at i - 1 or i + 1.
        /// </summary>
        private void DisconnectCurrentConnect(bool isStart, bool isEnd)
        {
            for (int i = 0; i < jgShapeList.Count; i++)
            {
                if (srcShape.Equals(jgShapeList[i]))
                {
                    if (isStart == true)
                    {
                        if (i - 1 >= 0)
                        {
                            //Start側も接続状態に目印がなかった
                            if (srcShape.IsConnectStartSide == true)
                            {
                                srcShape.IsConnectStartSide = false;
                                jgShapeList[i - 1].IsConnectEndSide = false;
                            }
                        }
                    }
                    if (isEnd == true)
                    {
                        if (i + 1 < jgShapeList.Count)
                        {
                            if (srcShape.IsConnectEndSide == true)
                            {
                                srcShape.IsConnectEndSide = false;
                                jgShapeList[i + 1].IsConnectStartSide = false;
                            }
                        }
                    }
                    break;
                }
            }
        }
    }
}
