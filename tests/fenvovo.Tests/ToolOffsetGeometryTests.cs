/*
 * Tests the static geometry helpers that JGShapeMng's tool-offset warning uses. These are angle
 * wrapping, whether an angle lies on a sweep in a given direction, and arc sense from start, end
 * and middle points. They also cover whether a point lies on a segment, and whether a segment,
 * circle or arc meets another segment or the band a tool of size 2 sweeps along (0,0)-(10,0).
 * Points are WPF System.Windows.Point values.
 */
using System.Windows;
using fenvovo;
using Xunit;

namespace fenvovo.Tests
{
    // The angle and containment rules the tool-offset interference warning rests on.
    public class ToolOffsetGeometryTests
    {
        [Theory]
        [InlineData(-90, 270)]
        [InlineData(-180, 180)]
        [InlineData(360, 0)]
        [InlineData(-1e-14, 0)]
        [InlineData(45, 45)]
        public void AngleCnvWrapsIntoZeroTo360(double deg, double expected)
        {
            JGShapeMng.AngleCnv(deg, out double ret);
            // Compared to 9 decimal places, so -1e-14 must come out as 0, not just under 360.
            Assert.Equal(expected, ret, 9);
        }

        [Theory]
        [InlineData(350, 10, true, 0, true)]
        [InlineData(350, 10, true, 10, true)]
        [InlineData(350, 10, true, 10.5, false)]
        [InlineData(350, 10, false, 0, false)]
        [InlineData(350, 10, false, 180, true)]
        [InlineData(10, 350, true, 0, false)]
        [InlineData(10, 350, true, 180, true)]
        public void CheckAreaAngleFollowsTheSweepDirectionAcrossZero(double start, double end, bool isClockWise, double deg, bool expected)
        {
            // Clockwise means rising angles here. From 350 to 10 clockwise, the sweep passes 0 and
            // ends at 10 inclusive, so 10.5 is outside. Counterclockwise, it takes the long way
            // through 180. From 10 to 350 clockwise, the sweep also covers 180 but not 0.
            Assert.Equal(expected, JGShapeMng.CheckAreaAngle(start, end, isClockWise, deg));
        }

        // The arc (10,0) -> (0,±10) -> (-10,0) around the origin: its sense must be the one the
        // shapes report, and only points on its own half lie on its sweep.
        [Theory]
        [InlineData(10, 7, true)]
        [InlineData(10, -7, false)]
        [InlineData(-10, -7, true)]
        [InlineData(-10, 7, false)]
        public void ArcSenseAndSweepAgreeWithGetArcIsClockWise(double middleY, double pointY, bool onSweep)
        {
            var shape = new JgShape { ToolOffsetPt1 = new Point(10, 0), ToolOffsetPt2 = new Point(-10, 0), ToolOffsetPt3 = new Point(0, middleY) };
            // Start (10,0) is at 0°, end (-10,0) at 180°, and the middle is at 90° or 270° by the
            // sign of middleY. The angle-based sense must match what the shape reports for its
            // offset points.
            Assert.Equal(shape.GetArcIsClockWise(true), JGShapeMng.GetClockWise(0, 180, middleY > 0 ? 90 : 270));
            // The test point lies near +45° or -45° on the circle of radius 10, so it is on the
            // sweep only when it is on the same side as the middle point.
            Assert.Equal(onSweep, JGShapeMng.ChkPointAngle(10, 0, -10, 0, 0, middleY, 7.0711, pointY));
        }

        [Theory]
        [InlineData(5, 0, true)]
        [InlineData(10, 0, true)]
        [InlineData(5, 0.0005, true)]
        [InlineData(5, 0.01, false)]
        [InlineData(10.01, 0, false)]
        [InlineData(-0.01, 0, false)]
        public void WarningChkIsCrossLinesTakesPointsOnTheSegmentOnly(double px, double py, bool expected)
        {
            // The allowed distance from the line is above 0.0005 and below 0.01. Points 0.01 past
            // either end are rejected.
            Assert.Equal(expected, JGShapeMng.WarningChkIsCrossLines(0, 0, 10, 0, px, py));
        }

        // The last pair lies inside the bounding box of (0,0)-(10,10) but far from that segment.
        [Theory]
        [InlineData(0, 0, 10, 0, 5, -5, 5, 5, true)]
        [InlineData(0, 0, 10, 0, 8, 0, 20, 0, true)]
        [InlineData(0, 0, 10, 0, 0, 1, 10, 1, false)]
        [InlineData(0, 0, 10, 10, 9, 1, 8, 2, false)]
        public void WarningChkRectContainsLineMeansTheSegmentsMeet(double a1x, double a1y, double a2x, double a2y, double b1x, double b1y, double b2x, double b2y, bool expected)
        {
            // Crossing and collinear overlap both count. (9,1)-(8,2) lies inside the box of
            // (0,0)-(10,10) but does not meet the diagonal, so a box test alone would not pass.
            Assert.Equal(expected, JGShapeMng.WarningChkRectContainsLine(a1x, a1y, a2x, a2y, b1x, b1y, b2x, b2y));
        }

        [Theory]
        [InlineData(5, 5, 4.5, true)]
        [InlineData(5, 5, 3.5, false)]
        [InlineData(5, 0, 100, false)]
        public void WarningChkRectContainsEllipseMeansTheCircleReachesTheToolBand(double cx, double cy, double r, bool expected)
        {
            double toolSize = ProjectMng.ToolSize;
            // ToolSize is static, so its old value is put back in finally even when the assert
            // fails.
            ProjectMng.ToolSize = 2;
            try
            {
                // The circle of radius 4.5 around (5,5) comes within 0.5 of the segment; the one
                // of radius 3.5 stays 1.5 away. The circle of radius 100 around (5,0) counts as
                // false, so only the outline is tested, not the disk.
                Assert.Equal(expected, JGShapeMng.WarningChkRectContainsEllipse(0, 0, 10, 0, cx, cy, r));
            }
            finally
            {
                ProjectMng.ToolSize = toolSize;
            }
        }

        // The band of (0,0)-(10,0) for a tool of size 2, ends included; arcs given as start, end, middle.
        [Theory]
        [InlineData(5, 5, 0, 5, 10, 5, 5, 0, true)]
        [InlineData(5, 5, 0, 5, 10, 5, 5, 10, false)]
        [InlineData(5, 0, 4.5, 0, 5.5, 0, 5, 0.5, true)]
        public void WarningChkRectContainsArcCountsOnlyTheArcsOwnSweep(double cx, double cy, double a1x, double a1y, double a2x, double a2y, double a3x, double a3y, bool expected)
        {
            // The band's corners are (-1,-1), (11,-1), (-1,1) and (11,1). The arc around (5,5)
            // through (5,0) reaches the band, but through (5,10) it does not, though its full
            // circle would. The small arc of radius 0.5 around (5,0) lies wholly inside.
            Assert.Equal(expected, JGShapeMng.WarningChkRectContainsArc(-1, -1, 11, -1, -1, 1, 11, 1, cx, cy, a1x, a1y, a2x, a2y, a3x, a3y));
        }
    }
}
