/*
 * Base class that builds WPF Path shapes for lines, circles, arcs and small square markers, and
 * updates their geometry from pixel coordinates. Each Create method starts from a styled Path made
 * by CreatePathLine or CreatePathRect and attaches an empty geometry; the matching Update method
 * later writes the actual points into it. Create methods return null when construction throws,
 * while Update methods log the error and rethrow it. Updates can replace path.Data with a
 * different geometry type: a partial ellipse becomes an arc, and an arc whose three points fail
 * JgMath.Arc3ptCheck becomes a straight line. Code holding the Path sees the new shape, but a
 * reference kept to the old Data does not.
 */
using System;
using System.Windows.Media;
using System.Windows.Shapes;

namespace fenvovo
{
    /// <summary>
    /// Path作成クラス
    /// </summary>
    class PathMaker
    {
        public PathMaker()
        {
        }

        /// <summary>
        /// Pathオブジェクト作成
        /// </summary>
        /// <param name="isDot"></param>
        /// <returns>Pathオブジェクト</returns>
        protected Path CreateLineGeometory(bool isDot)
        {
            // Returns null if building fails, so callers check the result before using it.
            Path path = null;
            try
            {
                // The line has no points yet; UpdateLineGeometory sets them.
                path = CreatePathLine(isDot);
                LineGeometry geo = new LineGeometry();
                path.Data = geo;
            }
            catch (Exception)
            {
                Console.WriteLine("err PathMaker.CreateLineGeometory");
                return null;
            }

            return path;
        }

        protected Path CreateEllipseGeometory(bool isDot)
        {
            Path path = null;
            try
            {
                // The EllipseGeometry starts with a zero center and radius until
                // UpdateEllipseGeometory sets them.
                path = CreatePathLine(isDot);
                EllipseGeometry geo = new EllipseGeometry();
                path.Data = geo;
            }
            catch (Exception)
            {
                Console.WriteLine("err PathMaker.CreateEllipseGeometory");
                return null;
            }

            return path;
        }

        protected Path CreateArcGeometory(bool isDot)
        {
            Path path = null;
            try
            {
                path = CreatePathLine(isDot);

                //PathGeometryのFiguresの作成
                PathFigure fig = new PathFigure();

                //最初の点
                fig.StartPoint = new System.Windows.Point(0, 0);

                //線
                fig.Segments.Add(new ArcSegment(new System.Windows.Point(0, 0), new System.Windows.Size(0, 0), 0.0, true, SweepDirection.Clockwise, true));

                //PathGeometryの作成
                PathGeometry myPathGeometry = new PathGeometry();
                // The figure starts at (0,0) with one ArcSegment to (0,0) of zero size, with the
                // large-arc flag set and stroked. UpdateArcGeometory reads exactly this shape
                // through Figures[0] and Segments[0].
                myPathGeometry.Figures.Add(fig);

                path.Data = myPathGeometry;
            }
            catch (Exception)
            {
                Console.WriteLine("err PathMaker.CreateArcGeometory");
                return null;
            }

            return path;
        }

        protected Path CreateRectangleGeometory(bool isDot)
        {
            Path path = null;
            try
            {
                // Uses the filled marker style rather than the line style;
                // UpdateRectangleGeometory later gives it its 6 by 6 size.
                path = CreatePathRect(isDot);
                System.Windows.Media.RectangleGeometry geo = new RectangleGeometry();
                path.Data = geo;
            }
            catch (Exception)
            {
                Console.WriteLine("err PathMaker.CreateRectangleGeometory");
                return null;
            }

            return path;
        }

        private Path CreatePathLine(bool isDot)
        {
            Path path = null;
            try
            {
                path = new Path();
                path.Stroke = System.Windows.Media.Brushes.Black;
                // No fill, so closed shapes such as circles show only their outline.
                path.Fill = null;

                // Dotted lines are 1.0 thick with the dash pattern 5, 4, 4, 2, which WPF measures
                // in multiples of the thickness. Solid lines are 2.0 thick. UpdateStroke can later
                // override either thickness.
                if (isDot == true)
                {
                    path.StrokeThickness = 1.0;
                    DoubleCollection myStrokeDashArray = new DoubleCollection();
                    myStrokeDashArray.Add(5);
                    myStrokeDashArray.Add(4);
                    myStrokeDashArray.Add(4);
                    myStrokeDashArray.Add(2);
                    path.StrokeDashArray = myStrokeDashArray;
                }
                else
                {
                    path.StrokeThickness = 2.0;
                }
            }
            catch (Exception)
            {
                Console.WriteLine("err PathMaker.CreatePathLine");
                return null;
            }

            return path;
        }

        private Path CreatePathRect(bool isDot)
        {
            Path path = null;
            try
            {
                path = new Path();
                path.Stroke = System.Windows.Media.Brushes.Black;
                path.StrokeThickness = 1.0;
                // Filled black, so the marker shows as a solid square; isDot only adds a 1, 1 dash
                // to its outline.
                path.Fill = System.Windows.Media.Brushes.Black;
                if (isDot == true)
                {
                    DoubleCollection myStrokeDashArray = new DoubleCollection();
                    myStrokeDashArray.Add(1);
                    myStrokeDashArray.Add(1);
                    path.StrokeDashArray = myStrokeDashArray;
                }
            }
            catch (Exception)
            {
                Console.WriteLine("err PathMaker.CreatePathRect");
                return null;
            }
            return path;
        }

        /// <summary>
        /// Path 更新
        /// </summary>
        /// <param name="path"></param>
        /// <param name="thickness"></param>
        /// <param name="startcap"></param>
        /// <param name="endcap"></param>
        protected void UpdateStroke(Path path, double thickness, PenLineCap startcap, PenLineCap endcap)
        {
            // Overrides the thickness chosen at creation and sets both line ends; the dash pattern
            // is kept.
            path.StrokeThickness = thickness;
            path.StrokeStartLineCap = startcap;
            path.StrokeEndLineCap = endcap;
        }

        /// <summary>
        /// LineジオメトリPath 更新
        /// </summary>
        /// <param name="path"></param>
        /// <param name="pixelX1"></param>
        /// <param name="pixelY1"></param>
        /// <param name="pixelX2"></param>
        /// <param name="pixelY2"></param>
        protected void UpdateLineGeometory(Path path, double pixelX1, double pixelY1, double pixelX2, double pixelY2)
        {
            try
            {
                if (path == null)
                {
                    return;
                }
               
                // Any geometry other than LineGeometry is left untouched without error.
                if (path.Data is LineGeometry)
                {
                    LineGeometry myLineGeometry = path.Data as LineGeometry;
                    if (myLineGeometry == null)
                    {
                        return;
                    }

                    // Points are reassigned only when one of them differs, so an unchanged line
                    // raises no property change on its geometry.
                    if ((pixelX1 != myLineGeometry.StartPoint.X) || (pixelY1 != myLineGeometry.StartPoint.Y) || (pixelX2 != myLineGeometry.EndPoint.X) || (pixelY2 != myLineGeometry.EndPoint.Y))
                    {
                        myLineGeometry.StartPoint = new System.Windows.Point(pixelX1, pixelY1);
                        myLineGeometry.EndPoint = new System.Windows.Point(pixelX2, pixelY2);
                    }
                }
            }
            catch (Exception err)
            {
                // Logs to the console, then passes the exception on to the caller.
                Console.WriteLine("err PathMaker.UpdateLineGeometory");
                throw err;
            }
        }

        /// <summary>
        /// Ellipseジオメトリ Path 更新
        /// </summary>
        /// <param name="path"></param>
        /// <param name="pixelX1"></param>
        /// <param name="pixelY1"></param>
        /// <param name="pixelX2"></param>
        /// <param name="pixelY2"></param>
        /// <param name="isDot"></param>
        /// <param name="extend"></param>
        protected void UpdateEllipseGeometory(Path path, double pixelX1, double pixelY1, double pixelX2, double pixelY2, bool isDot = false, ExtendInfomation extend = null )
        {
            try
            {
                if (path == null)
                {
                    return;
                }
                // A null extend or a Speed of exactly 360 draws a full circle; any other Speed
                // goes through the arc branch.
                if (extend == null || extend.Speed == 360.0)
                {
                    // Only an existing EllipseGeometry is updated here; if Data was earlier
                    // replaced by an arc, it stays as it is.
                    if (path.Data is EllipseGeometry)
                    {
                        EllipseGeometry myEllipseGeometry = path.Data as EllipseGeometry;
                        if (myEllipseGeometry == null)
                        {
                            return;
                        }

                        // The two points are treated as the ends of a diameter. For (0,0) and
                        // (6,8) the distance is 10, which gives center (3,4) and radius 5.
                        double r = Math.Sqrt(Math.Pow((pixelX2 - pixelX1), 2) + Math.Pow((pixelY2 - pixelY1), 2));

                        if (((pixelX1 + pixelX2) / 2.0) != myEllipseGeometry.Center.X || ((pixelY1 + pixelY2) / 2.0) != myEllipseGeometry.Center.Y || (r / 2.0) != myEllipseGeometry.RadiusX || (r / 2.0) != myEllipseGeometry.RadiusY)
                        {
                            myEllipseGeometry.Center = new System.Windows.Point((pixelX1 + pixelX2) / 2.0, (pixelY1 + pixelY2) / 2.0);
                            myEllipseGeometry.RadiusX = myEllipseGeometry.RadiusY = r / 2.0;
                        }
                    }
                }
                else // 360°以外の楕円はArcを使って
                {
                    // A fresh arc Path is built only to produce geometry; just its Data is kept.
                    Path pathClone = CreateArcGeometory(isDot);

                    double calcPtx2 = 0;
                    double calcPty2 = 0;
                    double calcPtx3 = 0;
                    double calcPty3 = 0;
                    double midx = (pixelX1 + pixelX2) / 2.0;
                    double midy = (pixelY1 + pixelY2)/ 2.0;
                    // Passes the first point, the circle center and extend.Speed to
                    // JgMath.EllipseConvertArc, which fills the second and third arc points
                    // through the ref arguments.
                    JgMath.EllipseConvertArc(pixelX1, pixelY1, midx, midy, extend.Speed, ref calcPtx2, ref calcPty2, ref calcPtx3, ref calcPty3);
                    // The arc starts at the first point, ends at the second computed point and
                    // passes through the third.
                    UpdateArcGeometory(pathClone, pixelX1, pixelY1, calcPtx2, calcPty2, calcPtx3, calcPty3 );

                    // ClipAreaのパス反映。
                    path.Data = pathClone.Data;
                }
            }
            catch (Exception err)
            {
                Console.WriteLine("err PathMaker.UpdateEllipseGeometory");
                throw err;
            }
        }

        /// <summary>
        /// Arcジオメトリ Path 更新
        /// </summary>
        /// <param name="path"></param>
        /// <param name="pixelX1"></param>
        /// <param name="pixelY1"></param>
        /// <param name="pixelX2"></param>
        /// <param name="pixelY2"></param>
        protected void UpdateArcGeometory(Path path, double pixelX1, double pixelY1, double pixelX2, double pixelY2, double pixelX3, double pixelY3, bool isDot = false)
        {
            try
            {
                if (path == null)
                {
                    return;
                }
                // Geometryの判別です、既に登録済みのpositionで3ptの相対位置を事前に判定しているのクリティカルに動くと
                // いうことになるかと思いますが、より頑丈に作るならココで判定しペンダント的な線になる場合はLineGeometryが適切。
                if (JgMath.Arc3ptCheck(pixelX1, pixelY1, pixelX2, pixelY2, pixelX3, pixelY3) == true)
                {
                    // 2pt(直線)に固定されているLineGeometoryからArcGeometoryに注入。LinefromArc。
                    if (path.Data is LineGeometry)
                    {
                        // A LineGeometry left by an earlier fallback to a straight line is swapped
                        // for a fresh arc template, so that the branch below can fill it in.
                        Path pathClone = CreateArcGeometory(isDot);
                        path.Data = pathClone.Data;
                    }
                    if (path.Data is System.Windows.Media.PathGeometry)
                    {
                        // Expects the shape made by CreateArcGeometory: one figure whose first
                        // segment is an ArcSegment.
                        PathGeometry myPathGeometry = path.Data as PathGeometry;
                        if (myPathGeometry == null)
                        {
                            return;
                        }

                        // 変化したposition情報を取る
                        double x1 = pixelX1;
                        double y1 = pixelY1;
                        double x2 = pixelX2;
                        double y2 = pixelY2;
                        double x3 = pixelX3;
                        double y3 = pixelY3;

                        // 始点を変更
                        PathFigure myPathFigure = myPathGeometry.Figures[0];
                        // Point 1 is the arc start and point 2 its end; point 3 only decides the
                        // sweep direction and the center.
                        myPathFigure.StartPoint = new System.Windows.Point(x1, y1);

                        // 終点、径を変更
                        ArcSegment arcSeg = (myPathFigure.Segments[0] as System.Windows.Media.ArcSegment);
                        arcSeg.Point = new System.Windows.Point(x2, y2);


                        // 外接円の判定が入る。を使って絶対位置反映。
                        double CenterX = 0;
                        double CenterY = 0;
                        double r = 0;
                        // The side of point 3 relative to the line from point 1 to point 2, as
                        // reported by JgMath.PointLineRelation, decides which way the arc bends.
                        JgMath.ptlinepos pos = JgMath.PointLineRelation(x3, y3, x1, y1, x2, y2); // 1から2を中心に見た回りで変化する見込み
                        // 回転方向：点3が左なら反時計回り、右なら時計回り
                        if (pos == JgMath.ptlinepos.left)
                        {
                            arcSeg.SweepDirection = SweepDirection.Counterclockwise;
                        }
                        else if (pos == JgMath.ptlinepos.right)
                        {
                            arcSeg.SweepDirection = SweepDirection.Clockwise;
                        }
                        else
                        {
                            // Point 3 lies on the line. A zero Size makes WPF draw the ArcSegment
                            // as a straight segment from start to end, and the rest of the setup
                            // is skipped.
                            arcSeg.Size = new System.Windows.Size(0, 0);                       
                            return;
                        }

                        // 中心と現在の半径を求める。
                        JgMath.CenterFrom3pt(x1, y1, x3, y3, x2, y2, ref CenterX, ref CenterY);
                        // The center comes from JgMath.CenterFrom3pt with points 1, 3 and 2 in
                        // that order; the radius is its distance to point 1.
                        r = JgMath.CulcDist(CenterX, CenterY, x1, y1, true);

                        // Arc or Ellipse どっち。false のほうが本来の使用法です。
                        // 見方はPoint1から時計回りにポイント1?2を描いていった時に内角を描く必要があればtrue
                        pos = JgMath.PointLineRelation(CenterX, CenterY, x1, y1, x2, y2);
                        // The short arc is chosen when the center lies left with a Clockwise
                        // sweep, or right with a Counterclockwise one. In both cases point 3 and
                        // the center are on opposite sides of the chord. Otherwise, including a
                        // center on the chord, the large-arc flag is set.
                        if ( ( ( pos == JgMath.ptlinepos.left ) && ( arcSeg.SweepDirection == SweepDirection.Clockwise ) )
                            ||
                            ( ( pos == JgMath.ptlinepos.right ) && ( arcSeg.SweepDirection == SweepDirection.Counterclockwise )) )
                        {
                            arcSeg.IsLargeArc = false;
                        }
                        else
                        {
                            arcSeg.IsLargeArc = true;
                        }

                        //Arc半径設定
                        arcSeg.Size = new System.Windows.Size(r, r);
                    }
                }
                else // Linefrom2pt isline
                {
                    // 円弧にできない値の場合は、例外にせず直線で代替する。
                    Path pathClone = CreateLineGeometory(isDot);
                    // When Arc3ptCheck fails, points 1 and 2 are joined by a straight line and
                    // point 3 is dropped.
                    UpdateLineGeometory(pathClone, pixelX1, pixelY1, pixelX2, pixelY2);

                    // ClipAreaのパス反映。
                    path.Data = pathClone.Data;
                }
            }
            catch (Exception err)
            {
                Console.WriteLine("err PathMaker.UpdateArcGeometory");
                throw err;
            }
        }

        /// <summary>
        /// Rectangleジオメトリ Path 更新
        /// </summary>
        /// <param name="path"></param>
        /// <param name="pixelX1"></param>
        /// <param name="pixelY1"></param>
        protected void UpdateRectangleGeometory(Path path, double pixelX1, double pixelY1)
        {
            try
            {
                if (path == null)
                {
                    return;
                }

                // Other geometry types are ignored.
                if (path.Data is System.Windows.Media.RectangleGeometry)
                {
                    System.Windows.Media.RectangleGeometry myRectangleGeometory = path.Data as System.Windows.Media.RectangleGeometry;
                    if (myRectangleGeometory == null)
                    {
                        return;
                    }

                    // The marker is a 6 by 6 square centered on the point: (10, 20) gives Rect(7,
                    // 17, 6, 6). Only the corner is compared, since the size is fixed.
                    if (myRectangleGeometory.Rect.Left != (pixelX1 - 3) || myRectangleGeometory.Rect.Top != (pixelY1 - 3))
                    {
                        myRectangleGeometory.Rect = new System.Windows.Rect(pixelX1 - 3, pixelY1 - 3, 6, 6);
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine("err PathMaker.UpdateRectangleGeometory");
                throw err;
            }
        }
    }
}
