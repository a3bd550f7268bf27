/*
 * Reads a text format whose first line is "JR Points_CSV", followed by comma-separated records: a
 * type tag, then x, y and two further numbers. Records gather up to three points until a shape is
 * complete. A line-type tag completes a point at once, ARC completes an arc at three points, CP_CS
 * or CP_CC completes a circle at two, and two other points make a line; the final point can carry
 * over as the next shape's first point. ReadFromString converts coordinates with the inherited
 * ConvertValues and registers shapes through the manager given to SetReadInfo. GetObjectArea runs
 * the same grammar over raw coordinates and returns only their bounding Rect. Every failure is
 * rethrown wrapped in an exception with the message "err JcsReader".
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.VisualBasic.FileIO;

namespace fenvovo
{
    //内部テスト用ファイルリーダー
    class JcsReader : PointConverter
    {
        /// <summary>
        /// Null until SetReadInfo; ReadFromString uses it as soon as its first shape completes, so
        /// SetReadInfo must come first.
        /// </summary>
        JGShapeMng shapeMng = null;

        public JcsReader()
        {
        }

        public void SetReadInfo(JGShapeMng shapeMng)
        {
            this.shapeMng = shapeMng;
        }

        /// <summary>
        /// Reads the whole file into memory and hands it to ReadFromString, which does the parsing.
        /// </summary>
        public void ReadFromFile(string filePath,LayerType layerType)
        {
            try
            {
                //JRG内座標系に変換
                StreamReader sr = new StreamReader(filePath);
                string tmpString = sr.ReadToEnd();
                ReadFromString(tmpString, layerType);
                sr.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("err JcsReader");
                throw new Exception("err JcsReader",e);
            }
        }

        /// <summary>
        /// A state machine over the lines. Flags and point slots build up until one of the shape
        /// branches fires, after which everything is reset except a point that carries over.
        /// </summary>
        public void ReadFromString(string jcsData,LayerType layerType)
        {
            // Cleared by CP_S and CP_E records and passed on when arcs and lines are registered;
            // reset to true after each shape.
            bool isLine_S = true; //始点は直線か
            bool isLine_E = true; //終点は直線か
            bool isLine = false;  //直線形状か
            bool isArc = false;   //円弧か
            bool isCircle = false;  //円か
            // Set when a CP_P or CP_SP record arrives while a point is already pending. After the
            // shape completes, its last point becomes the first point of the next shape.
            bool isXpanded = false; //移行支援形状か
            string pt1Type = string.Empty;
            string pt2Type = string.Empty;
            string pt3Type = string.Empty;
            int pointCount = 0;
            double x1 = 0, y1 = 0, lx1 = 0, ly1 = 0;
            double x2 = 0, y2 = 0, lx2 = 0, ly2 = 0;
            double x3 = 0, y3 = 0, lx3 = 0, ly3 = 0;
            //react移行支援用change
            double expanded_x = 0;
            double expanded_y = 0;
            double expanded_lx = 0;
            double expanded_ly = 0;

            try
            {
                // Because the two-character newline is listed first, a CRLF pair splits as one
                // break; any empty entries that remain are skipped below.
                string[] model_lines = jcsData.Split(new string[] {Environment.NewLine, "\n", "\r"}, StringSplitOptions.None);

                // Empty input returns without checking the header or creating any shape.
                if (jcsData == null || jcsData.Length == 0)
                {
                    return;
                }

                // The header must be the exact first line; anything else, including leading
                // spaces, is rejected.
                if (model_lines[0].CompareTo("JR Points_CSV") != 0)
                {
                    throw new Exception("err jcs format");
                }

                for (int i = 1; i < model_lines.Length; i++)
                {
                    //文字列に分割し配列に代入する
                    string[] params_in_line = model_lines[i].Split(new char[] {','});

                    //空行検出
                    if (model_lines[i].Length == 0)
                    {
                        continue;
                    }

                    // These tags mark a single standalone point. A CP_P or CP_SP record with no
                    // pending point reaches the final else and throws, as does any unknown tag.
                    if (params_in_line[0] == "PTP" || params_in_line[0] == "ZA_S" || params_in_line[0] == "RA_S" || params_in_line[0] == "AREA_E"
                         || params_in_line[0] == "CA_S" || params_in_line[0] == "CA_P1" || params_in_line[0] == "CA_P2")
                    {
                        isLine = true;
                    }
                    else if (params_in_line[0] == "CP_S")
                    {
                        isLine_S = false;
                    }
                    else if ((params_in_line[0] == "CP_P" || params_in_line[0] == "CP_SP") && pointCount > 0)
                    {
                        //react移行支援用change
                        isXpanded = true;
                    }
                    else if (params_in_line[0] == "ARC")
                    {
                        isArc = true;
                    }
                    else if (params_in_line[0] == "CP_E")
                    {
                        isLine_E = false;
                    }
                    else if (params_in_line[0] == "CP_CS")
                    {
                        isCircle = true;
                    }
                    else if (params_in_line[0] == "CP_CC")
                    {
                        isCircle = true;
                    }
                    else
                    {
                        throw new Exception("err jcs format");
                    }

                    // Fills the next point slot in file order; a fourth pending point means no
                    // shape matched and the data is rejected.
                    switch (pointCount)
                    {
                        case 0:
                            pt1Type = params_in_line[0];
                            x1 = JgUtility.ParseStrToDouble(params_in_line[1]);
                            y1 = JgUtility.ParseStrToDouble(params_in_line[2]);
                            lx1 = JgUtility.ParseStrToDouble(params_in_line[3]);
                            ly1 = JgUtility.ParseStrToDouble(params_in_line[4]);
                            pointCount++;
                            break;
                        case 1:
                            pt2Type = params_in_line[0];
                            x2 = JgUtility.ParseStrToDouble(params_in_line[1]);
                            y2 = JgUtility.ParseStrToDouble(params_in_line[2]);
                            lx2 = JgUtility.ParseStrToDouble(params_in_line[3]);
                            ly2 = JgUtility.ParseStrToDouble(params_in_line[4]);
                            pointCount++;
                            break;
                        case 2:
                            pt3Type = params_in_line[0];
                            x3 = JgUtility.ParseStrToDouble(params_in_line[1]);
                            y3 = JgUtility.ParseStrToDouble(params_in_line[2]);
                            lx3 = JgUtility.ParseStrToDouble(params_in_line[3]);
                            ly3 = JgUtility.ParseStrToDouble(params_in_line[4]);
                            pointCount++;
                            break;
                        default:
                            throw new Exception("err jcs format");
                    }

                    // A line-type tag as the first pending point registers a point shape at once;
                    // the unused slots are zero or null.
                    if (isLine && pointCount == 1)
                    {
                        ConvertValues(ref x1, ref y1);
                        JgShape shape = shapeMng.RegistNewShapeByCoordinate(
                        ShapeType.point,
                        x1, y1, lx1, ly1, null,
                        0, 0, 0, 0, null,
                        0, 0, 0, 0, null,
                        false, false, layerType, -1, true);

                        if (layerType == LayerType.main)
                        {
                            shape.Pt1.CreateExtendData();
                            shape.Pt1.Extend.TypeJcs = pt1Type;
                        }
                    }
                    else if (isArc && pointCount == 3)
                    {
                        // The end point is saved before ConvertValues, so a carried-over point
                        // holds file coordinates and is converted only once, when the next shape
                        // completes.
                        expanded_x = x3;
                        expanded_y = y3;
                        expanded_lx = lx3;
                        expanded_ly = ly3;
                        ConvertValues(ref x1, ref y1);
                        ConvertValues(ref x2, ref y2);
                        ConvertValues(ref x3, ref y3);
                        JgShape shape = shapeMng.RegistNewShapeByCoordinate(
                         ShapeType.arc,
                         x1, y1, lx1, ly1, null,
                         x3, y3, lx3, ly3, null,
                         x2, y2, lx2, ly2, null,
                         isLine_S, isLine_E, layerType, -1, true);

                        if (layerType == LayerType.main)
                        {
                            shape.Pt1.CreateExtendData();
                            shape.Pt1.Extend.TypeJcs = pt1Type;

                            shape.Pt2.CreateExtendData();
                            shape.Pt2.Extend.TypeJcs = pt3Type;

                            shape.Pt3.CreateExtendData();
                            shape.Pt3.Extend.TypeJcs = pt2Type;
                        }
                    }
                    else if (isCircle && pointCount == 2)
                    {
                        ConvertValues(ref x1, ref y1);
                        ConvertValues(ref x2, ref y2);
                        // The second record is the circle's center, as GetObjectArea also assumes.
                        // This mirrors the first point through it to the opposite end of a
                        // diameter: (10,0) with center (15,0) gives (20,0).
                        x2 = x1 + (x2 - x1) * 2;
                        y2 = y1 + (y2 - y1) * 2;
                        JgShape shape = shapeMng.RegistNewShapeByCoordinate(
                        ShapeType.ellipse,
                        x1, y1, lx1, ly1, null,
                        x2, y2, lx2, ly2, null,
                        0, 0, 0, 0, null,
                        false, false, layerType, -1, true);

                        if (layerType == LayerType.main)
                        {
                            shape.Pt1.CreateExtendData();
                            shape.Pt1.Extend.TypeJcs = pt1Type;
                            shape.Pt2.CreateExtendData();
                            shape.Pt2.Extend.TypeJcs = pt2Type;
                        }
                    }
                    else if (pointCount == 2 && !isLine && !isArc && !isCircle)
                    {
                        //react移行支援用change
                        expanded_x = x2;
                        expanded_y = y2;
                        expanded_lx = lx2;
                        expanded_ly = ly2;

                        ConvertValues(ref x1, ref y1);
                        ConvertValues(ref x2, ref y2);
                        JgShape shape = shapeMng.RegistNewShapeByCoordinate(
                        ShapeType.line,
                        x1, y1, lx1, ly1, null,
                        x2, y2, lx2, ly2, null,
                        0, 0, 0, 0, null,
                        isLine_S, isLine_E, layerType, -1, true);

                        if (layerType == LayerType.main)
                        {
                            shape.Pt1.CreateExtendData();
                            shape.Pt1.Extend.TypeJcs = pt1Type;
                            shape.Pt2.CreateExtendData();
                            shape.Pt2.Extend.TypeJcs = pt2Type;
                        }
                    }
                    else
                    {
                        //形状が確定するまで次の行を読む
                        continue;
                    }

                    //初期化
                    x1 = 0; y1 = 0; lx1 = 0; ly1 = 0;
                    x2 = 0; y2 = 0; lx2 = 0; ly2 = 0;
                    x3 = 0; y3 = 0; lx3 = 0; ly3 = 0;
                    // Reset after every registered shape so that flags from one shape do not leak
                    // into the next.
                    pointCount = 0;
                    isLine_S = true;
                    isLine_E = true;
                    isLine = false;
                    isArc = false;
                    isCircle = false;
                    pt1Type = string.Empty;
                    pt2Type = string.Empty;
                    pt3Type = string.Empty;

                    // The carried point fills slot 1 and the count starts at 1. Its pt1Type was
                    // cleared above and is not restored, so that point gets no tag of its own.
                    if (isXpanded)
                    {
                        x1 = expanded_x; y1 = expanded_y;
                        lx1 = expanded_lx; ly1 = expanded_ly;
                        pointCount++;
                    }
                    isXpanded = false;
                    expanded_x = 0; expanded_y = 0;
                    expanded_lx = 0; expanded_ly = 0;
                } //end of for(int i=1; i<model_lines.Length; i++)
            }
            catch (Exception e)
            {
                Console.WriteLine("err JcsReader");
                throw new Exception("err JcsReader",e);
            }
        } //end of ReadFromString()

        /// <summary>
        /// Computes the bounding Rect of all shapes in a file without building them. It uses raw
        /// file coordinates, with no ConvertValues, and TextFieldParser, which handles the comma
        /// splitting and skips blank lines. If no shape completes, the result is a zero-size Rect
        /// at (0,0).
        /// </summary>
        public static Rect GetObjectArea(string filePath)
        {
            bool isLine = false;  //直線形状
            bool isArc = false;   //円弧
            bool isCircle = false;  //円か
            bool isXpanded = false; //移行支援形状か
            int pointCount = 0;
            double x1 = 0, y1 = 0;
            double x2 = 0, y2 = 0;
            double x3 = 0, y3 = 0;
            //react移行支援用change
            double expanded_x = 0;
            double expanded_y = 0;
            // False until the first shape is seen, so the first shape sets the bounds rather than
            // being compared with the zero defaults.
            bool rectInit = false;
            double minX = 0;
            double maxX = 0;
            double minY = 0;
            double maxY = 0;

            try
            {
                //文字列に分割し配列に代入する
                using (TextFieldParser parser = new TextFieldParser(filePath))
                {
                    parser.TextFieldType = FieldType.Delimited;
                    parser.SetDelimiters(",");

                    string[] params_in_line;

                    // ヘッダーチェック
                    params_in_line = parser.ReadFields();
                    // The header is the first field of the first non-blank line and must match
                    // exactly.
                    if (params_in_line[0].CompareTo("JR Points_CSV") != 0)
                    {
                        throw new Exception("err jcs format");
                    }

                    while (!parser.EndOfData)
                    {
                        // 1行分のフィールドを取得する
                        params_in_line = parser.ReadFields();

                        if (params_in_line[0] == "PTP" || params_in_line[0] == "ZA_S" || params_in_line[0] == "RA_S" || params_in_line[0] == "AREA_E"
                             || params_in_line[0] == "CA_S" || params_in_line[0] == "CA_P1" || params_in_line[0] == "CA_P2")
                        {
                            isLine = true;
                        }
                        else if ((params_in_line[0] == "CP_P" || params_in_line[0] == "CP_SP") && pointCount > 0)
                        {
                            //react移行支援用change
                            isXpanded = true;
                        }
                        else if (params_in_line[0] == "ARC")
                        {
                            isArc = true;
                        }
                        else if (params_in_line[0] == "CP_S" || params_in_line[0] == "CP_E")
                        {
                        }
                        else if (params_in_line[0] == "CP_CS")
                        {
                            isCircle = true;
                        }
                        else if (params_in_line[0] == "CP_CC")
                        {
                            isCircle = true;
                        }
                        else
                        {
                            throw new Exception("err jcs format");
                        }

                        switch (pointCount)
                        {
                            case 0:
                                x1 = JgUtility.ParseStrToDouble(params_in_line[1]);
                                y1 = JgUtility.ParseStrToDouble(params_in_line[2]);
                                pointCount++;
                                break;
                            case 1:
                                x2 = JgUtility.ParseStrToDouble(params_in_line[1]);
                                y2 = JgUtility.ParseStrToDouble(params_in_line[2]);
                                pointCount++;
                                break;
                            case 2:
                                x3 = JgUtility.ParseStrToDouble(params_in_line[1]);
                                y3 = JgUtility.ParseStrToDouble(params_in_line[2]);
                                pointCount++;
                                break;
                            default:
                                throw new Exception("err jcs format");
                        }

                        // A standalone point widens the box by its own coordinates only.
                        if (isLine && pointCount == 1)
                        {
                            if (rectInit == false)
                            {
                                rectInit = true;
                                minX = x1;
                                maxX = x1;
                                minY = y1;
                                maxY = y1;
                            }
                            else
                            {
                                minX = Math.Min(minX, x1);
                                maxX = Math.Max(maxX, x1);
                                minY = Math.Min(minY, y1);
                                maxY = Math.Max(maxY, y1);
                            }
                        }
                        else if (isArc && pointCount == 3)
                        {
                            expanded_x = x3;
                            expanded_y = y3;
                            // The points are passed in file order (start, middle, end), so the box
                            // follows the real bulge of the arc and not just its endpoints.
                            Rect arcArea = getArcArea(x1, y1, x2, y2, x3, y3);
                            if (rectInit == false)
                            {
                                rectInit = true;
                                minX = arcArea.Left;
                                maxX = arcArea.Right;
                                minY = arcArea.Top;
                                maxY = arcArea.Bottom;
                            }
                            else
                            {
                                minX = Math.Min(minX, arcArea.Left);
                                maxX = Math.Max(maxX, arcArea.Right);
                                minY = Math.Min(minY, arcArea.Top);
                                maxY = Math.Max(maxY, arcArea.Bottom);
                            }
                        }
                        else if (isCircle && pointCount == 2)
                        {
                            // The second point is the center and the distance to the first is the
                            // radius: center (15,0) with (10,0) gives x from 10 to 20 and y from
                            // -5 to 5.
                            double distance = JgMath.CulcDist(x1, y1, x2, y2, true);
                            if (rectInit == false)
                            {
                                rectInit = true;
                                minX = x2 - distance;
                                maxX = x2 + distance;
                                minY = y2 - distance;
                                maxY = y2 + distance;
                            }
                            else
                            {
                                minX = Math.Min(minX, x2 - distance);
                                maxX = Math.Max(maxX, x2 + distance);
                                minY = Math.Min(minY, y2 - distance);
                                maxY = Math.Max(maxY, y2 + distance);
                            }
                        }
                        else if (pointCount == 2 && !isLine && !isArc && !isCircle)
                        {
                            //react移行支援用change
                            expanded_x = x2;
                            expanded_y = y2;
                            if (rectInit == false)
                            {
                                rectInit = true;
                                minX = Math.Min(x1, x2);
                                maxX = Math.Max(x1, x2);
                                minY = Math.Min(y1, y2);
                                maxY = Math.Max(y1, y2);
                            }
                            else
                            {
                                minX = Math.Min(minX, Math.Min(x1, x2));
                                maxX = Math.Max(maxX, Math.Max(x1, x2));
                                minY = Math.Min(minY, Math.Min(y1, y2));
                                maxY = Math.Max(maxY, Math.Max(y1, y2));
                            }
                        }
                        else
                        {
                            //形状が確定するまで次の行を読む
                            continue;
                        }

                        //初期化
                        x1 = 0; y1 = 0;
                        x2 = 0; y2 = 0;
                        x3 = 0; y3 = 0;
                        pointCount = 0;
                        isLine = false;
                        isArc = false;
                        isCircle = false;
                        if (isXpanded) //拡張種別の処理
                        {
                            x1 = expanded_x;
                            y1 = expanded_y;
                            pointCount++;
                        }
                        isXpanded = false;
                        expanded_x = 0;
                        expanded_y = 0;
                    }
                }

                // Rect's two-point constructor builds the box from the smallest and largest values
                // gathered above.
                return new Rect(new Point(minX, minY), new Point(maxX, maxY));
            }

            catch (Exception e)
            {
                Console.WriteLine("err JcsReader");
                throw new Exception("err JcsReader", e);
            }
        }

        /// <summary>
        /// Finds the box of a three-point arc. It starts from the two endpoints and widens the box
        /// to center ± radius in each axis direction the arc passes through. In the angle tests, 0,
        /// 90, 180 and 270 mark the directions of maxX, maxY, minX and minY.
        /// </summary>
        private static Rect getArcArea(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            //円弧を囲む矩形を求める
            double centerX = 0;
            double centerY = 0;
            double minX = 0;
            double maxX = 0;
            double minY = 0;
            double maxY = 0;
            // If no center can be found from the three points, the fallback at the bottom uses
            // their plain bounding box.
            bool is_able_to_calc = JgMath.CenterFrom3pt(x1, y1, x2, y2, x3, y3, ref centerX, ref centerY);
            if (is_able_to_calc)
            {
                double radius = 0;
                radius = JgMath.CulcDist(centerX, centerY, x1, y1, true);
                double angle1 = JgMath.CulcAngleFromPoint(x1 - centerX, y1 - centerY);
                double angle2 = JgMath.CulcAngleFromPoint(x2 - centerX, y2 - centerY);
                double angle3 = JgMath.CulcAngleFromPoint(x3 - centerX, y3 - centerY);
                //時計回り
                if (angle1 < angle3)
                {
                    //開始点から終点が時計回りに移動しているか?
                    if (angle1 < angle2 && angle2 < angle3)
                    {
                        maxX = Math.Max(x1, x3);
                        if (angle1 < 90 && 90 < angle3)
                        {
                            maxY = centerY + radius;
                        }
                        else
                        {
                            maxY = Math.Max(y1, y3);
                        }
                        if (angle1 < 180 && 180 < angle3)
                        {
                            minX = centerX - radius;
                        }
                        else
                        {
                            minX = Math.Min(x1, x3);
                        }
                        if (angle1 < 270 && 270 < angle3)
                        {
                            minY = centerY - radius;
                        }
                        else
                        {
                            minY = Math.Min(y1, y3);
                        }
                    }
                    else
                    {
                        // The middle angle lies outside [angle1, angle3], so the arc runs the
                        // other way through 0. This gives maxX = centerX + radius, and each other
                        // axis direction counts when it lies outside that interval.
                        maxX = centerX + radius;
                        if (angle1 > 90 || angle3 < 90)
                        {
                            maxY = centerY + radius;
                        }
                        else
                        {
                            maxY = Math.Max(y1, y3);
                        }
                        if (angle1 > 180 || angle3 < 180)
                        {
                            minX = centerX - radius;
                        }
                        else
                        {
                            minX = Math.Min(x1, x3);
                        }
                        if (angle1 > 270 || angle3 < 270)
                        {
                            minY = centerY - radius;
                        }
                        else
                        {
                            minY = Math.Min(y1, y3);
                        }
                    }
                }
                // 反時計回り
                else
                {
                    //開始点から終点が反時計回りに移動しているか?
                    if (angle3 < angle2 && angle2 < angle1)
                    {
                        maxX = Math.Max(x1, x3);
                        if (angle3 < 90 && 90 < angle1)
                        {
                            maxY = centerY + radius;
                        }
                        else
                        {
                            maxY = Math.Max(y1, y3);
                        }
                        if (angle3 < 180 && 180 < angle1)
                        {
                            minX = centerX - radius;
                        }
                        else
                        {
                            minX = Math.Min(x1, x3);
                        }
                        if (angle3 < 270 && 270 < angle1)
                        {
                            minY = centerY - radius;
                        }
                        else
                        {
                            minY = Math.Min(y1, y3);
                        }
                    }
                    else
                    {
                        maxX = centerX + radius;
                        if (angle1 < 90 || angle3 > 90)
                        {
                            maxY = centerY + radius;
                        }
                        else
                        {
                            maxY = Math.Max(y1, y3);
                        }
                        if (angle1 < 180 || angle3 > 180)
                        {
                            minX = centerX - radius;
                        }
                        else
                        {
                            minX = Math.Min(x1, x3);
                        }
                        if (angle1 < 270 || angle3 > 270)
                        {
                            minY = centerY - radius;
                        }
                        else
                        {
                            minY = Math.Min(y1, y3);
                        }
                    }
                }
            }
            else
            {
                // Fallback: box of the three given points only.
                minX = Math.Min(Math.Min(x1, x2), x3);
                maxX = Math.Max(Math.Max(x1, x2), x3);
                minY = Math.Min(Math.Min(y1, y2), y3);
                maxY = Math.Max(Math.Max(y1, y2), y3);
            }
            return new Rect(new Point(minX, minY), new Point(maxX, maxY));
        }
    }
}
