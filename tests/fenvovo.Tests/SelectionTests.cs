using fenvovo;
using Xunit;

namespace fenvovo.Tests
{
    // The rubber band (JGShapeMng.SetSelectRange) takes a shape when IsInnerRectangle holds for
    // the band converted to mm. JGShapeMng itself cannot be built without WPF, so the selection
    // methods are not run here.
    public class SelectionTests
    {
        [Theory]
        // A point needs only pt1 inside; the band's edges count as inside.
        [InlineData(ShapeType.point, 10, 10, 50, 50, 50, 50, 0, 0, 10, 10, true)]
        // A line needs both ends, and its pt3 is not looked at.
        [InlineData(ShapeType.line, 2, 3, 50, 50, 5, 5, 0, 0, 10, 10, false)]
        [InlineData(ShapeType.line, 2, 3, 8, 7, 50, 50, 0, 0, 10, 10, true)]
        // An arc needs its middle point inside too.
        [InlineData(ShapeType.arc, 2, 3, 8, 7, 5, 11, 0, 0, 10, 10, false)]
        // A mirrored axis turns the converted corners round; they are sorted first.
        [InlineData(ShapeType.arc, 2, 3, 8, 7, 5, 9, 10, 10, 0, 0, true)]
        public void BandTakesAShapeWhenAllItsPointsLieInside(ShapeType type, double x1, double y1, double x2, double y2,
            double x3, double y3, double left, double top, double right, double bottom, bool expected)
        {
            JgShape shape = new JgShape();
            shape.ShapeType = type;
            shape.Pt1.X = x1;
            shape.Pt1.Y = y1;
            shape.Pt2.X = x2;
            shape.Pt2.Y = y2;
            shape.Pt3.X = x3;
            shape.Pt3.Y = y3;
            Assert.Equal(expected, shape.IsInnerRectangle(left, top, right, bottom));
        }
    }
}
