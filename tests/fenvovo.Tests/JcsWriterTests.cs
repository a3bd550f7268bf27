using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using fenvovo;
using Xunit;

namespace fenvovo.Tests
{
    // JCS export: the shapes as JcsReader and RegistNewShapeByCoordinate leave them (points, type,
    // connection sides, Extend), without the Paths that InitializeShape would add.
    public class JcsWriterTests
    {
        private static JgShape Shape(ShapeType type, bool isConnectStart, bool isConnectEnd, params double[] xyzr)
        {
            JgShape shape = new JgShape { ShapeType = type, IsConnectStartSide = isConnectStart, IsConnectEndSide = isConnectEnd };
            JgPoint[] points = { shape.Pt1, shape.Pt2, shape.Pt3 };
            for (int i = 0; i < xyzr.Length / 4; i++)
            {
                points[i].X = xyzr[i * 4];
                points[i].Y = xyzr[i * 4 + 1];
                points[i].Z = xyzr[i * 4 + 2];
                points[i].R = xyzr[i * 4 + 3];
            }
            return shape;
        }

        [Fact]
        public void WriteToFileWritesPointJoinedLineAndArcAndCircleInShiftJis()
        {
            JgShape point = Shape(ShapeType.point, false, false, 1.5, 2.25, 3, 90);
            point.Pt1.CreateExtendData();
            point.Pt1.Extend.TypeJcs = "ZA_S";
            List<JgShape> shapes = new List<JgShape>
            {
                point,
                Shape(ShapeType.line, false, true, 0, 10, 1, 0, 20, 10, 2, 45.5),
                // Pt2 is the arc's end and Pt3 the point on it between the ends.
                Shape(ShapeType.arc, true, false, 20, 10, 2, 45.5, 40, 10, 4, 0, 30, 15, 3, 0),
                Shape(ShapeType.ellipse, false, false, 0, 0, 0, 0, 10, 4, 5, 360),
            };
            string path = Path.GetTempFileName();
            try
            {
                // false: Y is the horizontal axis (the project default), so X and Y are swapped.
                new JcsWriter().WriteToFile(path, false, shapes);

                string expected = "JR Points_CSV" + Environment.NewLine +
                    "ZA_S,2.250,1.500,3.000,90.00\r\n" +
                    "CP_S,10.000,0.000,1.000,0.00\r\n" +
                    "CP_P,10.000,20.000,2.000,45.50\r\n" +
                    "ARC,15.000,30.000,3.000,0.00\r\n" +
                    "CP_E,10.000,40.000,4.000,0.00\r\n" +
                    "CP_CS,0.000,0.000,0.000,0.00\r\n" +
                    "CP_CC,2.000,5.000,5.000,360.00\r\n";
                Assert.Equal(expected, Encoding.GetEncoding("Shift_JIS").GetString(File.ReadAllBytes(path)));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
