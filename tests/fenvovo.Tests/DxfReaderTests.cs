using System;
using System.IO;
using System.Windows;
using fenvovo;
using Xunit;

namespace fenvovo.Tests
{
    // DXF import: the extent the import dialog offsets by, the converted shapes, and the errors.
    public class DxfReaderTests : IDisposable
    {
        private readonly string path = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(path);
        }

        // Pairs are given as "code|value|..."; written with CR LF and right-aligned codes as CAD
        // programs write them.
        private string WriteDxf(string entities)
        {
            string text = "999|test|  0|SECTION|  2|ENTITIES|" + entities + "  0|ENDSEC|  0|EOF";
            File.WriteAllText(path, text.Replace("|", "\r\n"));
            return path;
        }

        [Fact]
        public void GetDxfOffsetGivesTheExtentOfEveryReadEntity()
        {
            WriteDxf("  0|POINT| 10|-3| 20|2|"
                + "  0|LINE| 10|0| 20|0| 11|10| 21|5|"
                + "  0|CIRCLE| 10|20| 20|0| 40|5|"
                + "  0|ARC| 10|5| 20|20| 40|5| 50|0| 51|180|"
                + "  0|LWPOLYLINE| 90|3| 70|1| 10|0| 20|-8| 10|5| 20|-8| 10|5| 20|-6|"
                + "  0|TEXT| 10|100| 20|100|  1|skipped|");
            // x from the point to the circle, y from the polyline to the top of the arc at 90.
            Assert.Equal(new Rect(-3, -8, 28, 33), DxfReader.GetDxfOffset(path));

            WriteDxf("");
            Assert.Equal(new Rect(0, 0, 0, 0), DxfReader.GetDxfOffset(path));
        }

        [Fact]
        public void ReadShapesConvertsArcThroughZeroAndCircleAsDiameterEnds()
        {
            ProjectMng.IsAxisHorizontalX = true;
            DxfReader reader = new DxfReader(null);
            // The first flag negates y; then the offset (100, 50) is added.
            reader.SetConvertInfo(true, false, 100, 50, 0, 0, 0, 1, false, false);
            var shapes = reader.ReadShapes(WriteDxf("  0|ARC| 10|10| 20|0| 40|5| 50|350| 51|10|  0|CIRCLE| 10|0| 20|0| 40|2|"));

            Assert.Equal(ShapeType.arc, shapes[0].Type);
            double dx = 10 + 5 * Math.Cos(10 * Math.PI / 180), dy = 5 * Math.Sin(10 * Math.PI / 180);
            AssertPoint(100 + dx, 50 + dy, shapes[0].Pt1);
            AssertPoint(100 + dx, 50 - dy, shapes[0].Pt2);
            AssertPoint(115, 50, shapes[0].Pt3);
            Assert.Equal(ShapeType.ellipse, shapes[1].Type);
            AssertPoint(102, 50, shapes[1].Pt1);
            AssertPoint(98, 50, shapes[1].Pt2);
        }

        [Fact]
        public void ReadEntitiesBendsBulgedSegmentAndMirrorsArcWithNegativeExtrusion()
        {
            // The closing segment (0,0)-(10,0) takes the last vertex's bulge 1: a half circle
            // counter-clockwise, below the chord. The arc 0 to 90 around (10,0) in its own
            // coordinates is, with extrusion (0,0,-1), 180 to 90 clockwise around (-10,0).
            var shapes = DxfReader.ReadEntities(WriteDxf("  0|LWPOLYLINE| 90|4| 70|1| 10|10| 20|0| 10|10| 20|10|"
                + " 10|0| 20|10| 10|0| 20|0| 42|1|  0|ARC| 10|10| 20|0| 40|5| 50|0| 51|90| 210|0| 220|0| 230|-1|"));

            Assert.Equal(ShapeType.line, shapes[2].Type);
            Assert.Equal(ShapeType.arc, shapes[3].Type);
            AssertPoint(0, 0, shapes[3].Pt1);
            AssertPoint(10, 0, shapes[3].Pt2);
            AssertPoint(5, -5, shapes[3].Pt3);
            double d = 5 * Math.Sqrt(0.5);
            Assert.Equal(ShapeType.arc, shapes[4].Type);
            AssertPoint(-15, 0, shapes[4].Pt1);
            AssertPoint(-10, 5, shapes[4].Pt2);
            AssertPoint(-10 - d, d, shapes[4].Pt3);
            // x from the mirrored arc to the polyline, y from the bulge to the polyline's top.
            Assert.Equal(new Rect(-15, -5, 25, 15), DxfReader.GetDxfOffset(path));
        }

        [Theory]
        [InlineData("0|SECTION|2|HEADER|0|ENDSEC|0|EOF", typeof(Exception))]
        [InlineData("0|SECTION|2|ENTITIES|0|LINE|10|1.2.3|20|0|0|ENDSEC|0|EOF", typeof(FormatException))]
        public void BadFileReachesBothCallersAsErrDxfReader(string text, Type cause)
        {
            File.WriteAllText(path, text.Replace("|", "\n"));
            Exception offsetError = Assert.Throws<Exception>(() => DxfReader.GetDxfOffset(path));
            Exception readError = Assert.Throws<Exception>(() => new DxfReader(null).ReadFromFile(path));
            Assert.Equal("err DxfReader", offsetError.Message);
            Assert.Equal("err DxfReader", readError.Message);
            Assert.IsType(cause, offsetError.InnerException);
            Assert.IsType(cause, readError.InnerException);
        }

        private static void AssertPoint(double x, double y, Point point)
        {
            Assert.Equal(x, point.X, 9);
            Assert.Equal(y, point.Y, 9);
        }
    }
}
