/*
 * Adds to the shared shape base the rules for which control point stands for a shape's start and
 * end. It also maps a clicked handle path, a snap point type or the current edit state to a
 * ConnectSide value. Line and arc use pt1 for the start and pt2 for the end, while point and
 * ellipse use pt1 for both. It also carries a mirror shape reference and two path type numbers
 * that other code reads and writes through plain properties.
 */
using System;
using System.Windows;

namespace fenvovo
{
    class JgShape : JgShapeAccess
    {
        /// <summary>
        /// 言語切り替え時に移しかえる表示要素があるので、そのミラー先
        /// </summary>
        private JgShape mirrorShape;

        /// <summary>
        /// ミラーシェイプに移す用のパスの記録数値
        /// </summary>
        private int pathStartTypeNoForCopy;
        /// <summary>
        /// Plain storage like PathStartTypeNoForCopy; nothing in this class reads either value.
        /// </summary>
        private int pathEndTypeNoForCopy;

        public JgShape()
        {
        }

        /// <summary>
        /// 言語切り替え時に移しかえる表示要素があるので、そのミラー先
        /// </summary>
        public JgShape MirrorShape
        {
            get { return this.mirrorShape; }
            set { this.mirrorShape = value; }
        }

        public int PathStartTypeNoForCopy
        {
            get { return this.pathStartTypeNoForCopy; }
            set { this.pathStartTypeNoForCopy = value; }
        }

        public int PathEndTypeNoForCopy
        {
            get { return this.pathEndTypeNoForCopy; }
            set { this.pathEndTypeNoForCopy = value; }
        }

        /// <summary>
        /// JCS座標指定ダイアログから座標を取得する
        /// </summary>
        /// <param name="mmX">X</param>
        /// <param name="mmY">Y</param>
        public void GetJcsStartSide(ref double mmX, ref double mmY)
        {
            // The start side is pt1 for every shape type, so no switch is needed here.
            mmX = pt1.X;
            mmY = pt1.Y;
        }

        public void GetJcsEndSide(ref double mmX, ref double mmY)
        {
            // For a type not listed, mmX and mmY are not written, so the caller's values come back
            // unchanged because they are passed by ref.
            switch (shapeType)
            {
                // A point has a single position, so its end side is the same pt1 as its start.
                case ShapeType.point:
                    {
                        //当該点楕円制御点１を取得
                        mmX = pt1.X;
                        mmY = pt1.Y;
                    }
                    break;
                case ShapeType.line:
                    {
                        //エンドポイントを取得
                        mmX = pt2.X;
                        mmY = pt2.Y;
                    }
                    break;
                // An arc's end is pt2, like a line's; pt3 is never read by these methods.
                case ShapeType.arc:
                    {
                        //エンドポイントを取得
                        mmX = pt2.X;
                        mmY = pt2.Y;
                    }
                    break;
                // An ellipse also reports pt1, so its start and end coincide.
                case ShapeType.ellipse:
                    {
                        //当該点楕円制御点１を取得
                        mmX = pt1.X;
                        mmY = pt1.Y;
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// JCS座標指定ダイアログから座標を取得する
        /// </summary>
        /// <param name="mmX">X</param>
        /// <param name="mmY">Y</param>
        /// <param name="degR">R</param>
        public void GetJcsStartSide(ref double mmX, ref double mmY, ref double degR)
        {
            this.GetJcsStartSide(ref mmX, ref mmY);
            // R is taken from the same point as X and Y.
            degR = this.pt1.R;
        }

        public void GetJcsEndSide(ref double mmX, ref double mmY, ref double degR)
        {
            // X and Y come from the two-argument overload first. The switch below then reads R
            // from the matching point: pt2 for line and arc, pt1 otherwise. Unlisted types leave
            // degR as passed.
            this.GetJcsEndSide(ref mmX, ref mmY);

            switch (shapeType)
            {
                case ShapeType.point:
                    {
                        degR = pt1.R;
                    }
                    break;
                case ShapeType.line:
                    {
                        //エンドポイントを取得
                        degR = pt2.R;
                    }
                    break;
                case ShapeType.arc:
                    {
                        //エンドポイントを取得
                        degR = pt2.R;
                    }
                    break;
                case ShapeType.ellipse:
                    {
                        //当該点楕円制御点１を取得
                        degR = pt1.R;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// パスから線分の接続位置を取得する
        /// </summary>
        /// <param name="path">調査対象のパス</param>
        /// <returns>線分の接続情報</returns>
        public ConnectSide GetConnectSideFromPath(System.Windows.Shapes.Path path)
        {
            // Shapes of other types, and paths that are none of the shape's handles, return
            // noSnapSide.
            ConnectSide retVal = ConnectSide.noSnapSide;
            switch (shapeType)
            {
                case ShapeType.point:
                    {
                        retVal = ConnectSide.noSnapSide;
                    }
                    break;

                case ShapeType.line:
                case ShapeType.arc:
                    {
                        // Path inherits reference equality from DependencyObject, so this tests
                        // for the same Path object. A null path throws here for line, arc and
                        // ellipse.
                        if (path.Equals(pathStartPoint) == true)
                        {
                            retVal = ConnectSide.startSide;
                        }
                        else if (path.Equals(pathEndPoint) == true)
                        {
                            retVal = ConnectSide.endSide;
                        }
                        else if (path.Equals(pathArcPoint) == true)
                        {
                            // The arc handle is neither end, so it reports other.
                            retVal = ConnectSide.other;
                        }
                    }
                    break;

                case ShapeType.ellipse:
                    {
                        // An ellipse's start handle reports bothSide, in line with its start and
                        // end both being pt1. A match on pathArcPoint is not checked and returns
                        // noSnapSide.
                        if (path.Equals(pathStartPoint) == true)
                        {
                            retVal = ConnectSide.bothSide;
                        }
                        else if (path.Equals(pathEndPoint) == true)
                        {
                            retVal = ConnectSide.other;
                        }
                    }
                    break;
                default:
                    break;
            }
            return retVal;
        }
        /// <summary>
        /// SnapPointの種類から線分の接続位置を取得する
        /// </summary>
        /// <param name="type">調査対象のSnapPointTypeタイプ</param>
        /// <returns>線分の接続情報</returns>
        public ConnectSide GetConnectSideFromSnapType(SnapPointType type)
        {
            // Uses the same mapping as GetConnectSideFromPath, keyed by snap type instead of
            // handle. For line and arc, startpoint, endpoint and arcpoint map to the start, end
            // and other sides, and any other snap type gives noSnapSide.
            ConnectSide retVal = ConnectSide.noSnapSide;
            switch (shapeType)
            {
                case ShapeType.point:
                    {
                        retVal = ConnectSide.noSnapSide;
                    }
                    break;

                case ShapeType.line:
                case ShapeType.arc:
                    {
                        if (type == SnapPointType.startpoint)
                        {
                            retVal = ConnectSide.startSide;
                        }
                        else if (type == SnapPointType.endpoint)
                        {
                            retVal = ConnectSide.endSide;
                        }
                        else if (type == SnapPointType.arcpoint)
                        {
                            // 基本的には使用しないので念のため他にしておく。
                            retVal = ConnectSide.other;
                        }
                    }
                    break;

                case ShapeType.ellipse:
                    {
                        if (type == SnapPointType.startpoint)
                        {
                            // For an ellipse, a snapped start point counts as both sides, matching
                            // the path-based mapping.
                            retVal = ConnectSide.bothSide;
                        }
                        else if (type == SnapPointType.endpoint)
                        {
                            //使わないけど念のため他にしておく。
                            retVal = ConnectSide.other;
                        }
                    }
                    break;
                default:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// 編集中の図形の編集対象側によるConnectSideを返す
        /// </summary>
        public ConnectSide GetEditConnectSide()
        {
            ConnectSide cnSide = ConnectSide.noSnapSide;

            // Maps the handle being edited or moved to the side whose connection it affects; the
            // yet state and any unlisted status give noSnapSide.
            switch (editStatus)
            {
                case EditStatus.edit1:
                case EditStatus.move1:

                    // Handle 1 is the start for line and arc and both sides for an ellipse; a
                    // point is left at noSnapSide.
                    if ((shapeType == ShapeType.line) || (shapeType == ShapeType.arc))
                    {
                        cnSide = ConnectSide.startSide;
                    }
                    else if (shapeType == ShapeType.ellipse)
                    {
                        cnSide = ConnectSide.bothSide;
                    }

                    break;

                case EditStatus.edit2:
                case EditStatus.move2:

                    // Handle 2 is the end for line and arc; every other type, point included,
                    // reports other.
                    if ((shapeType == ShapeType.line) || (shapeType == ShapeType.arc))
                    {
                        cnSide = ConnectSide.endSide;
                    }
                    else
                    {
                        cnSide = ConnectSide.other;
                    }

                    break;

                case EditStatus.edit3:
                case EditStatus.move3:
                    {
                        // Handle 3 reports other for every shape type.
                        cnSide = ConnectSide.other;
                    }
                    break;

                case EditStatus.moveAll:

                    // Moving a whole line or arc shifts both ends at once; other types moved whole
                    // report noSnapSide.
                    if ((shapeType == ShapeType.line) || (shapeType == ShapeType.arc))
                    {
                        cnSide = ConnectSide.startAndEnd;
                    }

                    break;

                case EditStatus.yet:
                default:
                    break;
            }

            return cnSide;
        }
    }
}
