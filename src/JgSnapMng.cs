/*
 * Finds the closest snap target for a point in millimetres, measuring in screen pixels within a
 * 15-pixel reach. Candidates are checked in a fixed order: drawing shapes with tie-breaking, then
 * support shapes, import shapes and finally the grid. All of them share one running best distance,
 * so a later candidate must beat it to take over. The winner is left in fields for callers to
 * read: the shape and handle path, or grid coordinates with IsGridSnapped, plus the source point
 * used. Each public update clears that state first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Shapes;

namespace fenvovo {
    class JgSnapMng {
        /// <summary>
        /// Held by reference, so shapes the owner adds or removes are seen on the next update.
        /// </summary>
        private List<JgShape> jgShapeList;
        private List<JgShape> jgSupportShapeList;

        /// <summary>
        /// Kind of target point; it picks the tie-break rank in CheckSnapPosDistWithPriority.
        /// </summary>
        public enum SnapedPointType {
            point,
            start,
            end,
            arc
        };
        /// <summary>
        /// Member order is the rank: later members compare greater, so lankA beats lankB, which
        /// beats lankC, on a tie.
        /// </summary>
        public enum SnapedLank {
            lankC,
            lankB,
            lankA
        };

        /// <summary>
        /// Set by the move updates to the source point tested or snapped; the make update leaves it
        /// unknown.
        /// </summary>
        private SnapPointType srcPointType;
        public SnapPointType SrcPointType {
            get { return this.srcPointType; }
        }
        /// <summary>
        /// Reach in screen pixels; every pass starts its running best distance here.
        /// </summary>
        private double snapPixelDistance = 15; //スナップする距離
        private Path saveSnappedPath;
        public Path SaveSnappedPath {
            get { return this.saveSnappedPath; }
        }
        private JgShape saveSnappedShape;
        public JgShape SaveSnappedShape {
            get { return this.saveSnappedShape; }
        }

        private bool isGridSnapped = false; //ページまたはグリッドにスナップしたか
        public bool IsGridSnapped {
            get { return this.isGridSnapped; }
        }
        private double mmSnapGridX; //スナップしているグリッドのX位置(mm)
        public double MmSnapGridX {
            get { return this.mmSnapGridX; }
        }
        private double mmSnapGridY; //スナップしているグリッドのY位置(mm)
        public double MmSnapGridY {
            get { return this.mmSnapGridY; }
        }

        private List<JgShape> jgImportShapeList;

        public JgSnapMng(List<JgShape> list, List<JgShape> supportList, List<JgShape> importList) {
            this.jgShapeList = list;
            this.jgSupportShapeList = supportList;
            this.jgImportShapeList = importList;
        }

        //作図時のスナップ先の図形,点の更新
        public bool UpdateSnapPathForMake(double mmX, double mmY) {
            this.srcPointType = SnapPointType.unknown;
            this.isGridSnapped = false;
            this.saveSnappedPath = null;
            this.saveSnappedShape = null;
            double pixelDist = snapPixelDistance;

            if (UpdateSnapPathByPoint(mmX, mmY, ref pixelDist)) {
                return true;
            }

            return false;
        }

        //移動時のスナップ先の図形,点の更新
        public bool UpdateSnapPathForMove(JgShape shape, SnapPointType type) {
            this.srcPointType = SnapPointType.unknown;
            this.isGridSnapped = false;
            this.saveSnappedPath = null;
            this.saveSnappedShape = null;
            if (shape == null) {
                return false;
            }

            bool isSnapped = false;
            if (shape.EditStatus == EditStatus.moveAll) {
                isSnapped = this.UpdateSnapPathPointToShape(shape);
            } else {
                srcPointType = type;
                isSnapped = this.UpdateSnapPathPointToPoint(shape, type);
            }

            return isSnapped;
        }

        //選択形状すべてをスナップ対象として判定
        private bool UpdateSnapPathPointToShape(JgShape srcShape) {
            bool isSnapped = false;
            double pixelDist = snapPixelDistance;
            if (srcShape.ShapeType == ShapeType.point) {
                if (this.UpdateSnapPathByPoint(srcShape.Pt1.X, srcShape.Pt1.Y, ref pixelDist)) {
                    this.srcPointType = SnapPointType.onepoint;
                    isSnapped = true;
                }
            } else {
                if (srcShape.PathStartPoint != null) {
                    if (this.UpdateSnapPathByPoint(srcShape.Pt1.X, srcShape.Pt1.Y, ref pixelDist)) {
                        this.srcPointType = SnapPointType.startpoint;
                        isSnapped = true;
                    }
                }
                if (srcShape.PathEndPoint != null) {
                    if (this.UpdateSnapPathByPoint(srcShape.Pt2.X, srcShape.Pt2.Y, ref pixelDist)) {
                        this.srcPointType = SnapPointType.endpoint;
                        isSnapped = true;
                    }
                }
                if (srcShape.PathArcPoint != null) {
                    if (this.UpdateSnapPathByPoint(srcShape.Pt3.X, srcShape.Pt3.Y, ref pixelDist)) {
                        this.srcPointType = SnapPointType.arcpoint;
                        isSnapped = true;
                    }
                }
            }

            return isSnapped;
        }

        //選択形状の点をスナップ対象として判定
        private bool UpdateSnapPathPointToPoint(JgShape srcShape, SnapPointType status) {
            bool isSnapped = false;
            double pixelDist = snapPixelDistance;
            switch (status) {
                case SnapPointType.startpoint:
                    isSnapped = this.UpdateSnapPathByPoint(srcShape.Pt1.X, srcShape.Pt1.Y, ref pixelDist);
                    break;
                case SnapPointType.endpoint:
                    isSnapped = this.UpdateSnapPathByPoint(srcShape.Pt2.X, srcShape.Pt2.Y, ref pixelDist);
                    break;
                case SnapPointType.arcpoint:
                    isSnapped = this.UpdateSnapPathByPoint(srcShape.Pt3.X, srcShape.Pt3.Y, ref pixelDist);
                    break;
            }

            return isSnapped;
        }

        //指定座標に近い形状を検出し、スナップにセットする
        private bool UpdateSnapPathByPoint(double mmSrcX, double mmSrcY, ref double pixelDist /* out */) {
            bool isSnapped = false;


            // Only the drawing list breaks exact ties by rank and connection; support and import
            // shapes must be strictly closer.
            if (this.UpdateSnapPathByPointSub(jgShapeList, true, mmSrcX, mmSrcY, ref pixelDist)) {
                isSnapped = true;
            }
            if (this.UpdateSnapPathByPointSub(jgSupportShapeList, false, mmSrcX, mmSrcY, ref pixelDist)) {
                isSnapped = true;
            }
            if (this.UpdateSnapPathByPointSub(this.jgImportShapeList, false, mmSrcX, mmSrcY, ref pixelDist)) {
                isSnapped = true;
            }

            //グリッドへのスナップ - 他の形状へのスナップを優先するため、距離を短くして優先度を下げる
            pixelDist = pixelDist * 0.95;
            // A shape found at 10 px leaves the grid needing under 9.5 px; with no shape found the
            // grid reach is 14.25 px.
            if (this.UpdateSnapPathByPointSubForGrid(mmSrcX, mmSrcY, ref pixelDist)) {
                isSnapped = true;
            }

            return isSnapped;
        }

        //図形との比較
        private bool UpdateSnapPathByPointSub(List<JgShape> list, bool isCheckPriority,
            double mmSrcX, double mmSrcY, ref double pixelDist /* out */
        ) {
            // These describe the current best within this list only and start at the lowest rank,
            // unconnected, so ranks never carry across lists.
            bool isSnapped = false;
            SnapedLank snapLank = SnapedLank.lankC; //スナップ優先度(線が連続しているなら端点をスナップ)
            bool isConnect = false; //スナップ線が他の線に接続しているか(別線がつながっている箇所ならスナップ優先)
            foreach (JgShape shape in list) {
                // Shapes with IsMouseMove set or IsSnapped false are never targets.
                if (shape.IsMouseMove || !shape.IsSnapped) continue;
                // A point shape has one position, Pt1, and snaps to its main path.
                if (shape.ShapeType == ShapeType.point) {
                    if (isCheckPriority) {
                        if (CheckSnapPosDistWithPriority(shape, SnapedPointType.point,
                            shape.Pt1.X, shape.Pt1.Y, mmSrcX, mmSrcY, ref pixelDist, ref snapLank, ref isConnect)) {
                            this.saveSnappedShape = shape;
                            this.saveSnappedPath = shape.PathMain;
                            isSnapped = true;
                        }
                        continue;
                    }
                    if (0 < CheckSnapPosDist(shape.Pt1.X, shape.Pt1.Y, mmSrcX, mmSrcY, ref pixelDist)) {
                        this.saveSnappedShape = shape;
                        this.saveSnappedPath = shape.PathMain;
                        isSnapped = true;
                    }
                    continue;
                }

                // Other shapes offer Pt1, Pt2 and Pt3 only where the matching start, end or arc
                // handle path exists, and the saved path is that handle.
                if (isCheckPriority) {
                    if (shape.PathStartPoint != null) {
                        if (CheckSnapPosDistWithPriority(shape, SnapedPointType.start,
                            shape.Pt1.X, shape.Pt1.Y, mmSrcX, mmSrcY, ref pixelDist, ref snapLank, ref isConnect)) {
                            this.saveSnappedShape = shape;
                            this.saveSnappedPath = shape.PathStartPoint;
                            isSnapped = true;
                        }
                    }
                    if (shape.PathEndPoint != null) {
                        if (CheckSnapPosDistWithPriority(shape, SnapedPointType.end,
                            shape.Pt2.X, shape.Pt2.Y, mmSrcX, mmSrcY, ref pixelDist, ref snapLank, ref isConnect)) {
                            this.saveSnappedShape = shape;
                            this.saveSnappedPath = shape.PathEndPoint;
                            isSnapped = true;
                        }
                    }
                    if (shape.PathArcPoint != null) {
                        if (CheckSnapPosDistWithPriority(shape, SnapedPointType.arc,
                            shape.Pt3.X, shape.Pt3.Y, mmSrcX, mmSrcY, ref pixelDist, ref snapLank, ref isConnect)) {
                            this.saveSnappedShape = shape;
                            this.saveSnappedPath = shape.PathArcPoint;
                            isSnapped = true;
                        }
                    }
                    continue;
                }

                // Without priority an exact tie returns 0 and does not replace the earlier winner.
                if (shape.PathStartPoint != null) {
                    if (0 < CheckSnapPosDist(shape.Pt1.X, shape.Pt1.Y, mmSrcX, mmSrcY, ref pixelDist)) {
                        this.saveSnappedShape = shape;
                        this.saveSnappedPath = shape.PathStartPoint;
                        isSnapped = true;
                    }
                }
                if (shape.PathEndPoint != null) {
                    if (0 < CheckSnapPosDist(shape.Pt2.X, shape.Pt2.Y, mmSrcX, mmSrcY, ref pixelDist)) {
                        this.saveSnappedShape = shape;
                        this.saveSnappedPath = shape.PathEndPoint;
                        isSnapped = true;
                    }
                }
                if (shape.PathArcPoint != null) {
                    if (0 < CheckSnapPosDist(shape.Pt3.X, shape.Pt3.Y, mmSrcX, mmSrcY, ref pixelDist)) {
                        this.saveSnappedShape = shape;
                        this.saveSnappedPath = shape.PathArcPoint;
                        isSnapped = true;
                    }
                }
            }

            return isSnapped;
        }

        //グリッドへのスナップ
        private bool UpdateSnapPathByPointSubForGrid(double mmSrcX, double mmSrcY, ref double pixelDist /* out */) {
            // Grid snapping needs the grid shown, the project able to show it and isSnapGrid
            // non-zero; otherwise any earlier grid flag is cleared.
            if (!MainWindow.IsShowGrid || !ProjectMng.IsAbleToShowGrid || Properties.Settings.Default.isSnapGrid == 0) {
                this.isGridSnapped = false;
                return false;
            }

            bool isSnapped = false;
            double actualGridIntervalMm = JgScale.ActualGridIntervalMm;

            //原点からの設定値間隔と最も近い座標をチェック
            //X
            bool isMinus = false;
            if (mmSrcX < 0) isMinus = true;
            double mmAbs = Math.Abs(mmSrcX);
            // Rounds each axis by magnitude and restores the sign afterwards, so rounding is
            // symmetric about zero and a halfway value goes to the line nearer zero. With a 10 mm
            // interval, -14 gives num 1 and distances 6 and 4, so -10; 15 gives 5 and 5, so 10.
            int num = (int)(mmAbs / actualGridIntervalMm);
            double nearMm = 0;
            if (((num + 1) * actualGridIntervalMm) - mmAbs < mmAbs - (num * actualGridIntervalMm)) { //近いのは後
                nearMm = (num + 1) * actualGridIntervalMm;
            } else { //近いのは前
                nearMm = num * actualGridIntervalMm;
            }
            if (isMinus) nearMm *= -1;
            //Y
            isMinus = false;
            if (mmSrcY < 0) isMinus = true;
            mmAbs = Math.Abs(mmSrcY);
            num = (int)(mmAbs / actualGridIntervalMm);
            double nearMm2 = 0;
            if (((num + 1) * actualGridIntervalMm) - mmAbs < mmAbs - (num * actualGridIntervalMm)) { //近いのは後
                nearMm2 = (num + 1) * actualGridIntervalMm;
            } else { //近いのは前
                nearMm2 = num * actualGridIntervalMm;
            }
            if (isMinus) nearMm2 *= -1;

            // A shape already saved during this update clears a grid flag left by an earlier
            // source point; the grid can still win below if it is closer.
            if (this.saveSnappedShape != null) isGridSnapped = false;
            int status = CheckSnapPosDist(mmSrcX, mmSrcY, nearMm, nearMm2, ref pixelDist);

            // The grid point must also lie inside the page bounds. When it wins, the saved shape
            // and path are cleared, so callers see a grid snap only.
            if (0 < status && ProjectMng.PageMinPosX <= nearMm && nearMm <= ProjectMng.PageMaxPosX &&
                ProjectMng.PageMinPosY <= nearMm2 && nearMm2 <= ProjectMng.PageMaxPosY) {
                isSnapped = true;
                this.saveSnappedShape = null;
                this.saveSnappedPath = null;
                this.mmSnapGridX = nearMm;
                this.mmSnapGridY = nearMm2;
                isGridSnapped = true;
            }

            return isSnapped;
        }

        //優先度、つながり状態をチェック(move)
        private bool CheckSnapPosDistWithPriority(JgShape shape, SnapedPointType pointType,
            double mmX1, double mmY1, double mmX2, double mmY2,
            ref double pixelDist, ref SnapedLank snapLank, ref bool isConnect
        ) {
            // A strictly closer candidate always wins. On an exact tie a line or arc end outranks
            // its start, which outranks anything else. With two lines whose sides are unconnected,
            // 8 px away, a start found first (lankB) is replaced by the other line's end (lankA).
            // The winner's rank and connection are written back for the next comparison.
            bool isSnapped = false;

            SnapedLank savelank = SnapedLank.lankC;
            bool saveIsConnect = false;

            int status = CheckSnapPosDist(mmX1, mmY1, mmX2, mmY2, ref pixelDist);

            //保存点が線や弧の一端ならスナップ優先度、線接続を設定
            if (shape.ShapeType == ShapeType.line || shape.ShapeType == ShapeType.arc) {
                switch (pointType) {
                    case SnapedPointType.start:
                        savelank = SnapedLank.lankB;
                        saveIsConnect = shape.IsConnectStartSide;
                        break;
                    case SnapedPointType.end:
                        savelank = SnapedLank.lankA;
                        saveIsConnect = shape.IsConnectEndSide;
                        break;
                    default:
                        savelank = SnapedLank.lankC;
                        saveIsConnect = false;
                        break;
                }
            } else {
                savelank = SnapedLank.lankC;
                saveIsConnect = false;
            }

            //スナップ･状態更新
            if (0 < status) {
                //スナップ更新
                isSnapped = true;
            } else if (status == 0) {
                // A connected candidate beats an unconnected best on a tie, but an unconnected
                // candidate never beats a connected one, whatever its rank.
                if (isConnect == saveIsConnect) {
                    if (savelank > snapLank) {
                        isSnapped = true;
                    }
                } else if (saveIsConnect != isConnect && saveIsConnect) {
                    isSnapped = true;
                }
            }
            if (isSnapped) {
                snapLank = savelank;
                isConnect = saveIsConnect;
            }

            return isSnapped;
        }

        //比較点との距離が小さいかどうか
        private int CheckSnapPosDist(double mmX1, double mmY1, double mmX2, double mmY2, ref double pixelDist /* out */) {
            //２点距離
            double dist = JgScale.MmToPixelNoOffset(JgMath.CulcDist(mmX1, mmY1, mmX2, mmY2, true));
            // Returns 1 and lowers pixelDist when strictly closer, 0 on an exact tie leaving
            // pixelDist as is, and -1 when farther. The millimetre distance is converted to
            // pixels, so the threshold is in screen units.
            if (dist < pixelDist) {
                //距離を記録
                pixelDist = dist;
                return 1;
            } else if (dist == pixelDist) {
                return 0;
            } else {
                return -1;
            }
        }

    }
}
