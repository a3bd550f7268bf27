// TEMPORARY placeholder so the build compiles while the tool-offset issue is worked on; delete this file when the real methods exist.
using System;
namespace fenvovo
{
    internal partial class JGShapeMng
    {
        private void AngleCnv(double deg, out double ret) { throw new NotImplementedException(); }
        private bool CheckAreaAngle(double degStart, double degEnd, bool isClockWise, double deg) { throw new NotImplementedException(); }
        private bool GetClockWise(double a1, double a2, double a3) { throw new NotImplementedException(); }
        private bool CheckAngleLineAndArc(double cx, double cy, double x, double y, double angle1, double angle2, bool isClockWise) { throw new NotImplementedException(); }
        private bool ChkArcAndArcAngle(double a1x, double a1y, double a2x, double a2y, double a3x, double a3y, double b1x, double b1y, double b2x, double b2y, double b3x, double b3y, double cx, double cy) { throw new NotImplementedException(); }
        private bool ChkPointAngle(double p1x, double p1y, double p2x, double p2y, double p3x, double p3y, double x, double y) { throw new NotImplementedException(); }
        private bool WarningChkIsCrossLines(double x1, double y1, double x2, double y2, double px, double py) { throw new NotImplementedException(); }
        private bool WarningChkRectContainsLine(double a1x, double a1y, double a2x, double a2y, double b1x, double b1y, double b2x, double b2y) { throw new NotImplementedException(); }
        private bool WarningChkRectContainsEllipse(double x1, double y1, double x2, double y2, double cx, double cy, double r) { throw new NotImplementedException(); }
        private bool WarningChkRectContainsArc(double l1x, double l1y, double l2x, double l2y, double r1x, double r1y, double r2x, double r2y, double cx, double cy, double a1x, double a1y, double a2x, double a2y, double a3x, double a3y) { throw new NotImplementedException(); }
        private bool WarningOffsetllipseAndArcOtherGrp(JgShape chkshape, JgShape targetshape) { throw new NotImplementedException(); }
        private bool WarningOffsetllipseAndellipseOtherGrp(JgShape chkshape, JgShape targetshape) { throw new NotImplementedException(); }
        private bool GetPrevPath(JgShape shape, ref JgShape prev) { throw new NotImplementedException(); }
        private bool GetNextPath(JgShape shape, ref JgShape next) { throw new NotImplementedException(); }
    }
}
