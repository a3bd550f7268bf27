/*
 * Turns a list of shapes into point-per-row CSV text and writes it to disk as Shift_JIS.
 * WriteToString emits a header line and then, for each shape, one to three rows of tag, x, y and z
 * (three decimals) and r (two decimals). WriteToFile encodes that text and writes it to the file.
 * Connection flags on a shape decide whether its start row appears and whether its end row is
 * tagged CP_P or CP_E. Any failure is rethrown as an Exception with the message "err JcsWriter"
 * that wraps the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace fenvovo
{
    class JcsWriter
    {
        public JcsWriter()
        {
        }

        /// <summary>
        /// The file is replaced, not appended to. Errors from encoding lookup, opening the file, or
        /// building the text all reach the catch below.
        /// </summary>
        public void WriteToFile(string filePath, bool isHorizonatalX, List<JgShape> shapeList)
        {
            try
            {
                string filename = filePath;
                // .NET knows Shift_JIS only once the code-page provider is registered; registering
                // it again is harmless.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
                // Passing false for append truncates an existing file before writing.
                System.IO.StreamWriter sw =
                    new System.IO.StreamWriter(filename, false, enc);

                sw.Write(WriteToString(isHorizonatalX, shapeList));

                sw.Close();

            }
            catch (Exception ex)  
            {
                Console.WriteLine("err JcsWriter");

                throw new Exception("err JcsWriter", ex);
            }
        }

        /// <summary>
        /// CSV形式の文字列を作成
        /// </summary>
        public string WriteToString(bool isHorizonatalX, List<JgShape> shapeList)
        {
            StringBuilder content = new StringBuilder();

            try
            {
                // The header ends with Environment.NewLine, while every shape row below ends with
                // a literal "\r\n".
                content.Append("JR Points_CSV");
                content.Append(Environment.NewLine);

                //・・・シェイプ毎のポイント出力
                foreach (JgShape shape in shapeList)
                {
                    double x1;
                    double y1;
                    double x2;
                    double y2;
                    double x3;
                    double y3;

                    // When false, X and Y swap for all three points, so a point at (10, 20) is
                    // written as 20, 10. Z and R are never swapped.
                    if (isHorizonatalX) //X軸・・・Horizontal
                    {
                        x1 = shape.Pt1.X;
                        y1 = shape.Pt1.Y;
                        x2 = shape.Pt2.X;
                        y2 = shape.Pt2.Y;
                        x3 = shape.Pt3.X;
                        y3 = shape.Pt3.Y;
                    }
                    else           //Y軸・・・Vertical
                    {
                        x1 = shape.Pt1.Y;
                        y1 = shape.Pt1.X;
                        x2 = shape.Pt2.Y;
                        y2 = shape.Pt2.X;
                        x3 = shape.Pt3.Y;
                        y3 = shape.Pt3.X;
                    }
                    double z1 = shape.Pt1.Z;
                    double r1 = shape.Pt1.R;
                    double z2 = shape.Pt2.Z;
                    double r2 = shape.Pt2.R;
                    double z3 = shape.Pt3.Z;
                    double r3 = shape.Pt3.R;

                    // A ShapeType value outside these four cases adds no rows for that shape.
                    switch (shape.ShapeType)
                    {
                        case ShapeType.point:
                            {
                                string type = "PTP";
                                if (shape.Pt1.Extend != null)
                                {
                                    // When Extend is set, its TypeJcs string becomes the row tag
                                    // whatever it holds. Otherwise the tag stays PTP.
                                    type = shape.Pt1.Extend.TypeJcs;      // 始点のスポットタイプはそのままJCS出力する。
                                    switch(type)
                                    {
                                        case "RA_S":
                                        case "ZA_S":
                                        case "AREA_E":
                                        case "CA_S":
                                        case "CA_P1":
                                        case "CA_P2":
                                            type = shape.Pt1.Extend.TypeJcs;      // 始点のスポットタイプはそのままJCS出力する。
                                            break;
                                    }

                                }
                                // Coordinates and Z use F3 and R uses F2 under ParseInfo.Culture.
                                // With a period decimal separator, PTP at x 1.5, y 2, z 0, r 90
                                // gives "PTP,1.500,2.000,0.000,90.00".
                                string line = string.Format(ParseInfo.Culture,"{0},{1:F3},{2:F3},{3:F3},{4:F2}", type, x1, y1, z1, r1);
                                content.Append(line);

                                content.Append("\r\n");
                                break;
                            }
                        case ShapeType.line:
                            {
                                // An unconnected line produces two rows (CP_S, then CP_E). A line
                                // connected at both ends produces only one CP_P row.
                                if (!shape.IsConnectStartSide)
                                {
                                    string line1 = string.Format(ParseInfo.Culture,"{0},{1:F3},{2:F3},{3:F3},{4:F2}", "CP_S", x1, y1, z1, r1);
                                    content.Append(line1);
                                    content.Append("\r\n");
                                }

                                string line2;
                                // A connected end is tagged CP_P and a free end CP_E. Pt2 supplies
                                // the end row in both cases.
                                if (shape.IsConnectEndSide)
                                {
                                    line2 = string.Format(ParseInfo.Culture,"{0},{1:F3},{2:F3},{3:F3},{4:F2}", "CP_P", x2, y2, z2, r2);
                                }
                                else
                                {
                                    line2 = string.Format(ParseInfo.Culture,"{0},{1:F3},{2:F3},{3:F3},{4:F2}", "CP_E", x2, y2, z2, r2);
                                }
                                content.Append(line2);

                                content.Append("\r\n");
                                break;
                            }
                        case ShapeType.ellipse:
                            {
                                string line1 = string.Format(ParseInfo.Culture,"{0},{1:F3},{2:F3},{3:F3},{4:F2}", "CP_CS", x1, y1, z1, r1);
                                content.Append(line1);
                                content.Append("\r\n");

                                // The second ellipse row is the midpoint of Pt1 and Pt2 in the
                                // possibly swapped axes, with Pt2's Z and R. For example, x1 0 and
                                // x2 10 give 5.000. Ellipses ignore the connection flags.
                                string line2 = string.Format(ParseInfo.Culture,"{0},{1:F3},{2:F3},{3:F3},{4:F2}", "CP_CC", (x1 + x2) / 2, (y1 + y2) / 2, z2, r2);
                                content.Append(line2);
                                content.Append("\r\n");

                                break;
                            }
                        case ShapeType.arc:
                            {
                                if (!shape.IsConnectStartSide)
                                {
                                    string line1 = string.Format(ParseInfo.Culture,"{0},{1:F3},{2:F3},{3:F3},{4:F2}", "CP_S", x1, y1, z1, r1);
                                    content.Append(line1);
                                    content.Append("\r\n");
                                }

                                // The ARC row carries Pt3 and sits between the start and end rows,
                                // so an unconnected arc yields three rows: CP_S, ARC, CP_E.
                                string line2 = string.Format(ParseInfo.Culture,"{0},{1:F3},{2:F3},{3:F3},{4:F2}", "ARC", x3, y3, z3, r3);
                                content.Append(line2);
                                content.Append("\r\n");

                                //・・・2線間円弧の場合は、1つのシェイプの中に端点2つと角度の変わる中間点1つの計3点があるので、中間点は端点扱いする。
                                string line3;
                                if (shape.IsConnectEndSide)
                                {
                                    line3 = string.Format(ParseInfo.Culture,"{0},{1:F3},{2:F3},{3:F3},{4:F2}", "CP_P", x2, y2, z2, r2);
                                }
                                else
                                {
                                    line3 = string.Format(ParseInfo.Culture,"{0},{1:F3},{2:F3},{3:F3},{4:F2}", "CP_E", x2, y2, z2, r2);
                                }
                                content.Append(line3);
                                content.Append("\r\n");

                                break;
                            }
                    }
                }
            }
            catch (Exception ex)  
            {
                // An exception from any shape aborts the whole text, so no partial output is
                // returned.
                Console.WriteLine("err JcsWriter");

                throw new Exception("err JcsWriter", ex);
            }

            return content.ToString();
        }
    }
}
