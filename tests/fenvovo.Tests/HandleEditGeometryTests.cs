using fenvovo;
using Xunit;

namespace fenvovo.Tests
{
    // Dragging a handle writes what JgMath gives straight back into the shape's points.
    public class HandleEditGeometryTests
    {
        [Fact]
        public void StraightUpOrDownDirectionsGiveFinitePoints()
        {
            // Arc through (0,0) and (10,0), middle point dragged to (5,3): it goes 5 above the chord.
            double x = 5, y = 3;
            JgMath.CulcJustCentralAngle(0, 0, 10, 0, ref x, ref y);
            Assert.Equal((5.0, 5.0), (x, y));
            // A length of 5 from (2,1), straight up.
            x = 2; y = 7;
            JgMath.CulcKeepLengthPointToPoint(5, 2, 1, ref x, ref y);
            Assert.Equal((2.0, 6.0), (x, y));
            // A circle of radius 5 around (3,1), its handle straight below.
            x = 3; y = -7;
            JgMath.CulcKeepCenterArc(3, 1, 5, ref x, ref y);
            Assert.Equal((3.0, -4.0), (x, y));
        }

        [Fact]
        public void ThreePointsOnOneLevelHaveNoCentre()
        {
            double x = 0, y = 0;
            Assert.False(JgMath.CenterFrom3pt(0, 0, 5, 0, 10, 0, ref x, ref y));
        }
    }
}
