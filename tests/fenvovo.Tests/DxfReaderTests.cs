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
