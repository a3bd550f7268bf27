using System;

namespace fenvovo
{
    class JgMath
    {
        /**
         * @enum ptlinepos
         * @brief point's relative position from line between p1 to p2.       
        */
        public enum ptlinepos : long
        {
            invalid = 0,
            left,
            right,
            online,
            onsegment
        };

        /**
         * @fn  public static double CulcDist(double dX1, double dY1, double dX2, double dY2, bool round = true)
         * @brief calcrate 2points distance.       
         */
        public static double CulcDist(double dX1, double dY1, double dX2, double dY2, bool round = true)
        {
            if (round)
            {
                return Math.Round(Math.Sqrt(Math.Pow(dX2 - dX1, 2) + Math.Pow(dY2 - dY1, 2)), 4);
            }
            else
            {
                return Math.Sqrt(Math.Pow(dX2 - dX1, 2) + Math.Pow(dY2 - dY1, 2));
            }
        }

        /**
         * @fn public static bool CenterFrom3pt(double x1, double y1, double x2, double y2, double x3, double y3, ref double dX, ref double dY)
         * @brief search 3points center      
         */
        public static bool CenterFrom3pt(double x1, double y1, double x2, double y2, double x3, double y3, ref double dX, ref double dY)
        {
            // Any two coincident points leave a chord with no bisector, so no centre is reported;
            // the out values are left untouched.
            if ((x1 == x2 && y1 == y2) || (x2 == x3 && y2 == y3) || (x3 == x1 && y3 == y1)) return false;
            double x12 = (x1 + x2) / 2;
            double y12 = (y1 + y2) / 2;
            double x23 = (x2 + x3) / 2;
            double y23 = (y2 + y3) / 2;
            double a12 = 0;
            double b12 = 0;
            double a23 = 0;
            double b23 = 0;
            bool b_alike = false;
            if (y1 != y2)
            {
                a12 = (x2 - x1) / (y1 - y2);
                b12 = y12 - a12 * x12;
            }
            else
            {
                // A horizontal chord 1-2 has a vertical bisector, so the centre's X is the
                // midpoint X and the line form is not used for this chord.
                dX = x12;
                b_alike = true;
            }

            if (y2 != y3)
            {
                a23 = (x3 - x2) / (y2 - y3);
                b23 = y23 - a23 * x23;
            }
            else
            {
                // A horizontal chord 2-3 fixes X the same way, and the line for chord 1-2 is
                // copied in so that dY can be taken from it below. If chord 1-2 is horizontal too,
                // the three points are collinear and no centre exists.
                if (y1 == y2) return false;
                dX = x23;
                a23 = a12;
                b23 = b12;
                b_alike = true;
            }
            if (!b_alike)
            {
                double da = a12 - a23;
                // Bisectors with equal slopes (to eight decimals) never meet, which happens when
                // the three points are collinear, so no centre exists.
                if (CutUnderDecimal(da, 8) == 0)
                {
                    return false;
                }
                else
                {
                    dX = (b23 - b12) / da;
                }

            }
            // This reads Y from the 2-3 bisector, which after a horizontal chord 2-3 holds chord
            // 1-2's line.
            dY = a23 * dX + b23;
            return true;
        }

        /**
         * @fn bool Arc3ptCheck(double x1, double y1, double x2, double y2, double x3, double y3)
         * @brief arc 3points normalize checker      
         */
        public static bool Arc3ptCheck(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            // Any two coincident points cannot define an arc.
            if ((x1 == x2 && y1 == y2) || (x2 == x3 && y2 == y3) || (x3 == x1 && y3 == y1)) return false;
            double a12 = 0;
            double a23 = 0;
            bool b_vert12 = false;
            bool b_vert23 = false;
            bool b_wall = false;
            bool b_flat = false;
            if (x1 == x2)
            {
                b_vert12 = true;
            }
            if (y1 != y2)
            {
                a12 = (x2 - x1) / (y2 - y1);
            }
            else
            {
                b_wall = true;
            }
            if (x2 == x3)
            {
                b_vert23 = true;
            }
            if (y2 != y3)
            {
                a23 = (x3 - x2) / (y3 - y2);
            }
            else
            {
                b_flat = true;
            }
            // Both slope terms are zero when each chord is vertical or horizontal; the arc is
            // rejected only when both chords are vertical or both are horizontal, meaning all
            // three points lie on one axis-parallel line.
            if (a12 == 0 && a23 == 0)
            {
                if ((b_vert12 && b_vert23 != false) || (b_wall && b_flat != false))
                {
                    return false;
                }
            }
            else
            {
                double da = a12 - a23;
                // Nearly equal dx/dy ratios mean the two chords run in almost the same direction,
                // so the points are close to collinear; the tolerance is 0.001 in that ratio.
                if (Math.Abs(da) <= 0.001)
                {
                    return false;
                }
            }
            return true;
        }

        /**
         * @fn public static ptlinepos PointLineRelation(double x0, double y0, double x1, double y1, double x2, double y2)
         * @brief calcrate Point to Line choose right/left relationship       
         */
        public static ptlinepos PointLineRelation(double x0, double y0, double x1, double y1, double x2, double y2)
        {
            double a = x2 - x1;
            double b = y2 - y1;
            double c = x0 - x1;
            double d = y0 - y1;
            // A zero-length reference line has no direction, so no side can be given.
            if (Math.Sqrt(a*a + b*b) == 0)
            {
                return ptlinepos.invalid;
            }
            // This is the 2D cross product of (p2-p1) and (p0-p1): positive means p0 is
            // counter-clockwise from the line direction. For example p1=(0,0), p2=(1,0), p0=(0,1)
            // gives r = 1*1 - 0*0 = 1, which is left.
            double r = a * d - b * c;
            // Truncating to eight decimals snaps tiny rounding residue to zero, so nearly
            // collinear points count as on the line.
            r = CutUnderDecimal(r, 8);
            if (r > 0)
            {
                return ptlinepos.left;
            }
            else if (r < 0)
            {
                return ptlinepos.right;
            }
            else
            {
                // For a collinear point, the projection is compared with the segment extent on
                // each axis separately; a coordinate before p1 or past p2 puts the point on the
                // infinite line but off the segment.
                if ((a > 0 && c > a) || (a > 0 && c < 0) || (a < 0 && c < a) || (a < 0 && c > 0)
                       || (b > 0 && d > b) || (b > 0 && d < 0) || (b < 0 && d < b) || (b < 0 && d > 0))
                {
                    return ptlinepos.online;
                }
                else
                {
                    return ptlinepos.onsegment;
                }

            }
        }

        /**
         * @fn public static bool CulcCrossPoint(double aX, double aY, double bX, double bY, double cX, double cY, double dX, double dY, ref double x, ref double y)
         * @brief calcrate cross  2allways points   
         */
        public static bool CulcCrossPoint(double aX, double aY, double bX, double bY, double cX, double cY, double dX, double dY, ref double x, ref double y)
        {
            // A zero determinant means the two lines are parallel or coincident; the outputs are
            // then set to zero and false is returned.
            double a = (bY - aY) * (dX - cX) - (bX - aX) * (dY - cY);
            if (a == 0)
            {
                x = y = 0;
                return false;
            }
            // b and c are the cross products of each line's two end points, used in the
            // determinant form of the line-line intersection. The result is on the infinite lines,
            // not limited to the segments.
            double b = cY * dX - cX * dY;
            double c = aY * bX - aX * bY;
            x = (b * (bX - aX) - c * (dX - cX)) ;
            x /= a;
            y = (b * (bY - aY) - c * (dY - cY));
            y /= a;
            return true;
        }

        /**
         * @fn public static bool IsCrossLines(double aX,double aY,double bX,double bY,double cX,double cY,double dX,double dY)
         * @brief calcrate cross  2lines   
         */
        public static bool IsCrossLines(
             double aX,
             double aY,
             double bX,
             double bY,
             double cX,
             double cY,
             double dX,
             double dY
            )
        {

            // A zero denominator means the segments are parallel, and collinear overlapping
            // segments also count as not crossing. The float literal widens to 0.0 exactly.
            double denominator = ((bX - aX) * (dY - cY)) - ((bY - aY) * (dX - cX));

            if (0.0f == denominator)
            {
                return false;
            }

            double _unknown_a, _unknown_b;
            double numerator_a = ((aY-cY)*(dX-cX)) - ((aX-cX)*(dY-cY));
            _unknown_a = numerator_a / denominator;
            double numerator_b = ((aY-cY)*(bX-aX)) - ((aX-cX)*(bY-aY));
            _unknown_b = numerator_b / denominator;

            // Both parameters must lie in [0,1] for the crossing to fall within both segments;
            // touching at an end point (0 or 1) counts as crossing.
            if ( _unknown_a < 0 || _unknown_a > 1 || _unknown_b < 0 || _unknown_b > 1)
            {
                return false;
            }
            return true;
        }

        /**
         * @fn public static bool CulcPointVertical(double ax, double ay, double bx, double by, double dist, bool isRight, ref double x_cx, ref double x_cy)
         * @brief calcrate (a -> b) vector's _right / left  _distance points   
         */
        public static bool CulcPointVertical(double ax, double ay, double bx, double by, double dist, bool isRight, ref double x_cx, ref double x_cy)
        {
 
            if (ax == bx && ay == by)
            {
                return false;
            }
            else if (ay == by)
            {
                x_cx = bx;
                // For a horizontal segment going in +x, "right" is +y. That matches screen
                // coordinates, where y grows downward.
                if ((ax < bx && isRight != false) || (ax > bx && !isRight))
                {
                    x_cy = by + dist;
                }
                else
                {
                    x_cy = by - dist;
                }
            }
            else if (ax == bx)
            {
                x_cy = by;
                if ((ay < by && isRight != false) || (ay > by && !isRight))
                {
                    x_cx = bx - dist;
                }
                else
                {
                    x_cx = bx + dist;
                }
            }
            else
            {
                double m1 = (ay - by) / (ax - bx);
                // m1 is replaced by the perpendicular slope -1/m.
                m1 = -1 / m1;
                // This takes the x component of a step of length dist along slope m1; for example
                // dist 5 and m1 0.75 give 4, and y is 3.
                double ab_x = Math.Sqrt(Math.Pow(dist, 2) / (Math.Pow(m1, 2)  + 1));
                double ab_y = m1 * ab_x;
                if ((ay > by && isRight != false) || (ay < by && !isRight))
                {
                    x_cx = bx + ab_x;
                    x_cy = by + ab_y;
                }
                else
                {
                    x_cx = bx - ab_x;
                    x_cy = by - ab_y;
                }

            }
            return true;
        }

        /**
         * @fn public static double CulcLinearCrossPointByDist(double bias, double dist)
         * @brief calcrate linear vectors distance -> pointdistance   
         */
        public static double CulcLinearCrossPointByDist(double bias, double dist)
        {
            double ret = 0;

            // This gives the x component of a segment of length dist along slope bias: dist /
            // sqrt(1+bias^2). For example slope 1 and dist sqrt(2) give 1. The result is never
            // negative, so callers pick the sign.
            ret = Math.Sqrt(Math.Pow(dist, 2) / (1 + Math.Pow(bias, 2)));
        
            return ret;
        }

        /**
         * @fn public static double CulcAngleFromPoint(double x, double y)
         * @brief calcrate specific point is  rotate angle   
         */
        public static double CulcAngleFromPoint(double x, double y)
        {
            double rValue = Math.Atan2(y, x);
            double degree = rValue * (180 / Math.PI);
            // The result is normalised into [0, 360) degrees, counter-clockwise from +x; Atan2
            // alone gives (-180, 180].
            if (0 > degree)
            {
                degree += 360;
            }
            else if (360 <= degree)
            {
                degree -= 360;
            }
            return degree;
        }

        /**
         * @fn public static void CulcArcPointFrom3Pt(double x1, double y1, double x2, double y2, double centerX, double centerY, bool isClockWise, ref double x3, ref double y3)
         * @brief calcrate arc point from center point's 2pt   2pt --(center)-> 1pt  rotate
         */
        public static void CulcArcPointFrom3Pt(double x1, double y1, double x2, double y2, double centerX, double centerY, bool isClockWise, ref double x3, ref double y3)
        {
            double r = 0;
            // The radius is taken from point 1 only, rounded to four decimals; point 2 is assumed
            // to lie on the same circle.
            r = CulcDist(centerX, centerY, x1, y1, true);

            double degLe = CulcAngleFromPoint(x1 - centerX, y1 - centerY);
            double degRi = CulcAngleFromPoint(x2 - centerX, y2 - centerY);
            double degTo;

            // When not clockwise the start and end angles are swapped, so the sweep always runs
            // from degLe up to degRi.
            if (isClockWise != true)
            {
                double waste = degLe;
                degLe = degRi;
                degRi = waste;
            }
            // The sweep crosses 0 degrees: half of the wrapped span is added to the start. For
            // example 350 to 10 gives 350 + (10+10)/2 = 360, which is +x. The value can exceed
            // 360, and cos/sin accept that.
            if (degLe > degRi)
            {
                degTo = degLe + ((degRi + (360 - degLe)) / 2 );
            }
            else
            {
                degTo = (degLe + degRi) / 2;
            }
            double radToDeg = (Math.PI * degTo) / 180;

            x3 = Math.Cos(radToDeg) * r + centerX;
            y3 = Math.Sin(radToDeg) * r + centerY;
        }

        /**
         * @fn public static bool CulcJustCentralAngle(double x1, double y1, double x2, double y2, ref double x3, ref double y3)
         * @brief calcrate midpoint's line to 2 points distance is same   
         */
        public static bool CulcJustCentralAngle(double x1, double y1, double x2, double y2, ref double x3, ref double y3)
        {
           
            double midX = 0;
            double midY = 0;
            midX = (x1 + x2) / 2;
            midY = (y1 + y2) / 2;

            // The result is placed at half the chord length from the midpoint, and on the ray from
            // the midpoint through the given x3,y3, which sets the direction.
            double dist = CulcDist(midX, midY, x1, y1, true);
            
            // x3 equal to midX would make the slope infinite, so that direction is taken as vertical.
            if (x3 == midX)
            {
                y3 = (y3 < midY) ? midY - dist : midY + dist;
                return true;
            }
            double bias = (y3 - midY) / (x3 - midX);
            double crossdist = CulcLinearCrossPointByDist(bias, dist);

            // The side of the midpoint that x3 was on is kept, because the returned length is
            // never negative.
            if (x3 < midX)
            {
                x3 = midX - crossdist;
                y3 = midY - (bias * crossdist);

            }
            else
            {
                x3 = midX + crossdist;
                y3 = midY + (bias * crossdist);
            }
            return true;
        }

        /**
         * @fn public static bool CulcJustAnglePointToPoint(double x1, double y1, ref double x2, ref double y2)
         * @brief calcrate shift point to 45 degree's rotate point.      
         */
        public static bool CulcJustAnglePointToPoint(double x1, double y1, ref double x2, ref double y2)
        {
            double len = 0;

            double Radian = Math.Atan2(y2 - y1, x2 - x1);
            double deglee = Radian * (180 / Math.PI);


            // The direction is snapped to the nearest multiple of 45 degrees; each bin spans
            // +-22.5 degrees around its target, with the lower edge inclusive.
            if (deglee >= -157.5 && deglee < -112.5) // left uppper
            {
                deglee = -135;
            }
            else if (deglee >= -112.5 && deglee < -67.5)
            {
                deglee = -90;
            }
            else if (deglee >= -67.5 && deglee < -22.5)
            {
                deglee = -45;
            }
            else if (deglee >= -22.5 && deglee < 22.5)
            {
                deglee = 0;
            }
            else if (deglee >= 22.5 && deglee < 67.5)
            {
                deglee = 45;
            }
            else if (deglee >= 67.5 && deglee < 112.5)
            {
                deglee = 90;
            }
            else if (deglee >= 112.5 && deglee < 157.5)
            {
                deglee = 135;
            }
            else if (deglee >= 157.5 || deglee < -157.5)
            {
                deglee = 180;
            }

            // The original length is kept, rounded to four decimals, and only the direction is
            // snapped.
            len = CulcDist(x1, y1, x2, y2,true);
            Radian = (Math.PI * deglee) / 180;
            x2 = (Math.Cos(Radian) * len + x1);
            y2 = (Math.Sin(Radian) * len + y1);
            return true;
        }

        /**
         * @fn public static bool CulcKeepAnglePointToPoint(double baseX1, double baseY1, double baseX2, double baseY2, ref double newX, ref double newY)
         * @brief calcrate Keep base segment's (distance / rotate)  relation to new segment   
         */
        public static bool CulcKeepAnglePointToPoint(double baseX1, double baseY1, double baseX2, double baseY2, ref double newX, ref double newY)
        {
            double baseAng = Math.Atan2(baseY2 - baseY1, baseX2 - baseX1);
            double baseDist = CulcDist(baseX1, baseY1, baseX2, baseY2, true);
            double newAng = Math.Atan2(newY - baseY1, newX - baseX1);
            double newDist = CulcDist(baseX1, baseY1, newX, newY, true);
            // The ratio of the new length to the base length; a zero-length base divides by zero.
            double scale = newDist / baseDist;
            double diffDeg = (newAng - baseAng) * (180 / Math.PI);
            // The angle difference is wrapped into [-180, 180] so that the test below sees the
            // short way round.
            if (diffDeg > 180)
            {
                diffDeg -= 360;
            }
            else if (diffDeg < -180)
            {
                diffDeg += 360;
            }

            // A new point more than 90 degrees away from the base direction is projected onto the
            // opposite ray; otherwise it is placed on the base ray. Either way it keeps its own
            // distance from base point 1.
            if (diffDeg > 90 || diffDeg < -90)
            {
                newX = baseX1 - (baseX2 - baseX1) * scale;
                newY = baseY1 - (baseY2 - baseY1) * scale;
            }
            else
            {
                newX = baseX1 + (baseX2 - baseX1) * scale;
                newY = baseY1 + (baseY2 - baseY1) * scale;
            }
            return true;
        }

        /**
         * @fn public static bool CulcKeepLengthPointToPoint(double dist, double x1, double y1, ref double x2, ref double y2)
         * @brief calcrate arrive distance point on line   
         */
        public static bool CulcKeepLengthPointToPoint(double dist, double x1, double y1, ref double x2, ref double y2)
        {
            // The current direction from point 1 is kept and the point is moved to length dist; a
            // vertical direction (x2 == x1) would make the slope infinite, so it is handled apart.
            if (x2 == x1)
            {
                y2 = (y2 < y1) ? y1 - dist : y1 + dist;
                return true;
            }
            double slope = (y2 - y1) / (x2 - x1);
            double diff = CulcLinearCrossPointByDist(slope, dist);
            if (x2 < x1)
            {
                x2 = x1 - diff;
                y2 = y1 - (slope * diff);
            }
            else
            {
                x2 = x1 + diff;
                y2 = y1 + (slope * diff);
            }

            return true;
        }
    
        /**
         * @fn public static bool CulcKeepCenterEllipse(double oX, double oY, double x1, double y1, ref double x2, ref double y2)
         * @brief calcrate shife ellipse size again calcrate tf    
         */
        public static bool CulcKeepCenterEllipse(double oX, double oY, double x1, double y1, ref double x2, ref double y2)
        {
                // Point 2 becomes the reflection of point 1 through the centre. For example centre
                // (0,0) and (3,4) give (-3,-4).
                x2 = oX + ((oX - x1));
                y2 = oY + ((oY - y1));
 
            return true;
        }

        /**
         * @fn public static bool CulcKeepCenterArc(double oX, double oY, double radius, ref double x1, ref double y1)
         * @brief calcrate shift circle radiase ( keep same center point)
        */
        public static bool CulcKeepCenterArc(double oX, double oY, double radius, ref double x1, ref double y1)
        {

            // The point is moved onto the circle of the given radius about the centre, along its
            // current direction; a point straight above or below the centre would make the slope
            // infinite, so it is handled apart.
            if (x1 == oX)
            {
                y1 = (y1 < oY) ? oY - radius : oY + radius;
                return true;
            }
            double slope = (y1 - oY) / (x1 - oX);
            double diff = CulcLinearCrossPointByDist(slope, radius);
            if (x1 < oX)
            {
                x1 = oX - diff;
                y1 = oY - (slope * diff);
            }
            else
            {
                x1 = oX + diff;
                y1 = oY + (slope * diff);
            }

            return true;
        }

        /**
         * @fn public static void CulcTranslateInfo(double srcX1, double srcY1, double srcX2, double srcY2, double dstX1, double dstY1,double dstX2, double dstY2, ref double moveX, ref double moveY, ref double centerX, ref double centerY, ref double angle, ref double scale)
         * @brief calcrate  moveX, moveY, centerX, centerY, angle, scale parameter
        */
        public static void CulcTranslateInfo(
             double srcX1, double srcY1,
             double srcX2, double srcY2,
             double dstX1, double dstY1,
             double dstX2, double dstY2,
             ref double moveX, ref double moveY,
             ref double centerX, ref double centerY,
             ref double angle, ref double scale)
        {
            // The move makes source point 1 land on destination point 1; the scale and angle are
            // then measured about that shared point.
            moveX = dstX1 - srcX1;
            moveY = dstY1 - srcY1;

            double srcMovedX1 = srcX1 + moveX;
            double srcMovedY1 = srcY1 + moveY;
            double srcMovedX2 = srcX2 + moveX;
            double srcMovedY2 = srcY2 + moveY;
            double srcDist = CulcDist(srcMovedX1, srcMovedY1, srcMovedX2, srcMovedY2, true);
            double dstDist = CulcDist(dstX1, dstY1, dstX2, dstY2, true);

            // The scale is the ratio of the pair lengths; coincident source points divide by zero.
            scale = dstDist / srcDist;
            srcMovedX2 = srcMovedX1 + (srcMovedX2 - srcMovedX1) * scale;
            srcMovedY2 = srcMovedY1 + (srcMovedY2 - srcMovedY1) * scale;

            centerX = dstX1;
            centerY = dstY1;
            double srcFromCenterX = srcMovedX2 - centerX;
            double srcFromCenterY = srcMovedY2 - centerY;
            double dstFromCenterX = dstX2 - centerX;
            double dstFromCenterY = dstY2 - centerY;
            double srcRadian = Math.Atan2(srcFromCenterY, srcFromCenterX);
            double dstRadian = Math.Atan2(dstFromCenterY, dstFromCenterX);
            double diffRadian = dstRadian - srcRadian;

            angle = diffRadian * (180 / Math.PI);
            // Only the range up to 360 and below 0 is folded; differences of Atan2 lie in (-360,
            // 360], so after this the value is in [0, 360].
            if (angle > 360)
            {
                angle = angle - 360;
            }
            else if (angle < 0)
            {
                angle = angle + 360;
            }

            // The angle is flipped to the opposite turning sense, 360 minus the counter-clockwise
            // value, except for zero.
            if (angle != 0)
            {
                angle = 360 - angle;
            }

            // The returned centre is the source point before moving, not the destination point
            // used while measuring.
            centerX = srcX1;
            centerY = srcY1;
        }

        /**
         * @fn public static bool RectContainsLine(double rectX1, double rectY1, double rectX2, double rectY2, double lineX1, double lineY1, double lineX2, double lineY2)
         * @brief calcrate line crosss rect 
        */
        public static bool RectContainsLine(double rectX1, double rectY1, double rectX2, double rectY2, double lineX1, double lineY1, double lineX2, double lineY2)
        {
            double xMin, xMax;
            if (rectX1 < rectX2)
            {
                xMin = rectX1;
                xMax = rectX2;
            }
            else
            {
                xMin = rectX2;
                xMax = rectX1;
            }
            double yMin, yMax;
            if (rectY1 < rectY2)
            {
                yMin = rectY1;
                yMax = rectY2;
            }
            else
            {
                yMin = rectY2;
                yMax = rectY1;
            }

            bool isHit = false;
            // If either end lies inside, the rectangle is hit; the x upper edge is exclusive and
            // the y upper edge inclusive.
            if ((xMin <= lineX1 && lineX1 < xMax && yMin <= lineY1 && lineY1 <= yMax) || (xMin <= lineX2 && lineX2 < xMax && yMin <= lineY2 && lineY2 <= yMax))
            {
                return true;
            }

            // Otherwise the segment must cross one of the four sides: left, right, bottom, then
            // top.
            isHit = IsCrossLines(xMin, yMin, xMin, yMax, lineX1, lineY1, lineX2, lineY2);
            if (isHit)
            {
                return true;
            }
            isHit = IsCrossLines(xMax, yMin, xMax, yMax, lineX1, lineY1, lineX2, lineY2);
            if (isHit)
            {
                return true;
            }
            isHit = IsCrossLines(xMin, yMin, xMax, yMin, lineX1, lineY1, lineX2, lineY2);
            if (isHit)
            {
                return true;
            }
            isHit = IsCrossLines(xMin, yMax, xMax, yMax, lineX1, lineY1, lineX2, lineY2);
            if (isHit)
            {
                return true;
            }

            return false;
        }

        /**
         * @fn public static bool RectContainsEllipse(double rectX1, double rectY1, double rectX2, double rectY2, double eCenterX, double eCenterY, double eRadius)
         * @brief calcrate ellipse(radius) crosss rect
        */
        public static bool RectContainsEllipse(double rectX1, double rectY1, double rectX2, double rectY2, double eCenterX, double eCenterY, double eRadius)
        {
            double xMin, xMax;
            if (rectX1 < rectX2)
            {
                xMin = rectX1;
                xMax = rectX2;
            }
            else
            {
                xMin = rectX2;
                xMax = rectX1;
            }
            double yMin, yMax;
            if (rectY1 < rectY2)
            {
                yMin = rectY1;
                yMax = rectY2;
            }
            else
            {
                yMin = rectY2;
                yMax = rectY1;
            }


            // The plane is split into nine zones around the rectangle: in the corner zones the
            // centre is compared with the nearest corner, in the edge zones with that edge's
            // distance, and a centre inside always hits. The check covers the disc, not only its
            // outline.
            if (eCenterX < xMin)
            {
                if (eCenterY < yMin)
                {
                    double dist = CulcDist(xMin, yMin, eCenterX, eCenterY, true);
                    if (dist <= eRadius)
                    {
                        return true;
                    }
                }
                else if (yMin <= eCenterY && eCenterY < yMax)
                {
                    if (Math.Abs(eCenterX - xMin) <= eRadius)
                    {
                        return true;
                    }
                }
                else
                {
                    double dist = CulcDist(xMin, yMax, eCenterX, eCenterY, true);
                    if (dist <= eRadius)
                    {
                        return true;
                    }
                }
            }
            else if (xMin <= eCenterX && eCenterX < xMax)
            {
                if (eCenterY < yMin)
                {
                    if (Math.Abs(eCenterY - yMin) <= eRadius)
                    {
                        return true;
                    }
                }
                else if (yMin <= eCenterY && eCenterY < yMax)
                {
                    return true;
                }
                else
                {
                    if (Math.Abs(eCenterY - yMax) <= eRadius)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (eCenterY < yMin)
                {
                    double dist = CulcDist(xMax, yMin, eCenterX, eCenterY, true);
                    if (dist <= eRadius)
                    {
                        return true;
                    }
                }
                else if (yMin <= eCenterY && eCenterY < yMax)
                {
                    if (Math.Abs(eCenterX - xMax) <= eRadius)
                    {
                        return true;
                    }
                }
                else
                {
                    double dist = CulcDist(xMax, yMax, eCenterX, eCenterY, true);
                    if (dist <= eRadius)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /**
         * @fn public static bool RectContainsCircleLine(double rectX1, double rectY1, double rectX2, double rectY2, double eCenterX, double eCenterY, double eRadius)
         * @brief calcrate ellipse all of dimention  crosss rect
        */
        public static bool RectContainsCircleLine(double rectX1, double rectY1, double rectX2, double rectY2, double eCenterX, double eCenterY, double eRadius)
        {
            double xMin, xMax;
            if (rectX1 < rectX2)
            {
                xMin = rectX1;
                xMax = rectX2;
            }
            else
            {
                xMin = rectX2;
                xMax = rectX1;
            }
            double yMin, yMax;
            if (rectY1 < rectY2)
            {
                yMin = rectY1;
                yMax = rectY2;
            }
            else
            {
                yMin = rectY2;
                yMax = rectY1;
            }


            double minDist = 0;
            double maxDist = 0;
            // Same nine zones, but here the outline must pass through the rectangle: the radius
            // has to be at least the nearest distance and at most the farthest corner distance.
            if (eCenterX < xMin)
            {
                if (eCenterY < yMin)
                {
                    minDist = CulcDist(xMin, yMin, eCenterX, eCenterY, true);
                    maxDist = CulcDist(xMax, yMax, eCenterX, eCenterY, true);
                    if ((minDist <= eRadius) && (eRadius <= maxDist))
                    {
                        return true;
                    }
                }
                else if (yMin <= eCenterY && eCenterY < yMax)
                {
                    minDist = Math.Abs(eCenterX - xMin);
                    if (Math.Abs(eCenterY - yMin) < Math.Abs(eCenterY - yMax))
                    {
                        maxDist = CulcDist(xMax, yMax, eCenterX, eCenterY, true);
                    }
                    else
                    {
                        maxDist = CulcDist(xMax, yMin, eCenterX, eCenterY, true);
                    }

                    if ((minDist <= eRadius) && (eRadius <= maxDist))
                    {
                        return true;
                    }
                }
                else
                {
                    minDist = CulcDist(xMin, yMax, eCenterX, eCenterY, true);
                    maxDist = CulcDist(xMax, yMin, eCenterX, eCenterY, true);
                    if ((minDist <= eRadius) && (eRadius <= maxDist))
                    {
                        return true;
                    }
                }
            }
            else if (xMin <= eCenterX && eCenterX < xMax)
            {
                if (eCenterY < yMin)
                {
                    minDist = Math.Abs(eCenterY - yMin);
                    if (Math.Abs(eCenterX - xMin) < Math.Abs(eCenterX - xMax))
                    {
                        maxDist = CulcDist(xMax, yMax, eCenterX, eCenterY, true);
                    }
                    else
                    {
                        maxDist = CulcDist(xMin, yMax, eCenterX, eCenterY, true);
                    }
                    if ((minDist <= eRadius) && (eRadius <= maxDist))
                    {
                        return true;
                    }
                }
                else if (yMin <= eCenterY && eCenterY < yMax)
                {
                    // With the centre inside, the circle line is reported as reaching the
                    // rectangle only while the radius does not exceed the distance to the opposite
                    // corner in each axis, that is the farthest corner.
                    double minX, minY;
                    if (Math.Abs(eCenterX - xMin) < Math.Abs(eCenterX - xMax))
                    {
                        minX = xMax;
                    }
                    else
                    {
                        minX = xMin;
                    }
                    if (Math.Abs(eCenterY - yMin) < Math.Abs(eCenterY - yMax))
                    {
                        minY = yMax;
                    }
                    else
                    {
                        minY = yMin;
                    }
                    minDist = CulcDist(minX, minY, eCenterX, eCenterY, true);
                    if (eRadius <= minDist)
                    {
                        return true;
                    }
                }
                else
                {
                    minDist = Math.Abs(eCenterY - yMax);
                    if (Math.Abs(eCenterX - xMin) < Math.Abs(eCenterX - xMax))
                    {
                        maxDist = CulcDist(xMax, yMin, eCenterX, eCenterY, true);
                    }
                    else
                    {
                        maxDist = CulcDist(xMin, yMin, eCenterX, eCenterY, true);
                    }
                    if ((minDist <= eRadius) && (eRadius <= maxDist))
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (eCenterY < yMin)
                {
                    minDist = CulcDist(xMax, yMin, eCenterX, eCenterY, true);
                    maxDist = CulcDist(xMin, yMax, eCenterX, eCenterY, true);
                    if ((minDist <= eRadius) && (eRadius <= maxDist))
                    {
                        return true;
                    }
                }
                else if (yMin <= eCenterY && eCenterY < yMax)
                {
                    minDist = Math.Abs(eCenterX - xMax);
                    if (Math.Abs(eCenterY - yMin) < Math.Abs(eCenterY - yMax))
                    {
                        maxDist = CulcDist(xMin, yMax, eCenterX, eCenterY, true);
                    }
                    else
                    {
                        maxDist = CulcDist(xMin, yMin, eCenterX, eCenterY, true);
                    }
                    if ((minDist <= eRadius) && (eRadius <= maxDist))
                    {
                        return true;
                    }
                }
                else
                {
                    minDist = CulcDist(xMax, yMax, eCenterX, eCenterY, true);
                    maxDist = CulcDist(xMin, yMin, eCenterX, eCenterY, true);
                    if ((minDist <= eRadius) && (eRadius <= maxDist))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /**
         * @fn public static double CutUnderDecimal(double target, int cutDigit)
         * @brief calcrate eliminate under decimal  ex: 123.45678, 3  -> 123.45( not 123.46 )
        */
        public static double CutUnderDecimal(double target, int cutDigit)
        {
            double keta = 1; 

            // The loop gives 10^(cutDigit-1), so cutDigit 8 keeps seven decimals. For example
            // 123.45678 with 3 gives 12345.678, truncated to 12345, then 123.45.
            for (int i = 1; i < cutDigit; i++)
            {
                keta *=  10;
            }

            target = target * keta;
            // Rounding toward zero for both signs keeps tiny negative residue from becoming
            // -1/keta.
            if (target < 0)
            {
                target = Math.Ceiling(target);
            }
            else
            {
                target = Math.Floor(target);
            }

            target = target / keta;

            return target;
        }

        /**
         * @fn public static bool EllipseConvertArc(double CS_x, double CS_y, double CC_x, double CC_y
                                                , double angle, ref double E_x, ref double E_y
                                                , ref double ARC_x, ref double ARC_y)
         * @brief calcrate CS - (CC) -> between angle then calcrate other points
        */
        public static bool EllipseConvertArc(double CS_x, double CS_y, double CC_x, double CC_y
                                                , double angle  , ref double E_x, ref double E_y
                                                , ref double ARC_x, ref double ARC_y)
        {
            bool ret = false;
            // The names are swapped: centerPt holds start Y and x holds centre Y.
            double centerPt = CS_y;

            double x = CC_y;
            // The start vector is rotated by 360-angle, which is a clockwise turn of angle
            // degrees; mid is computed but not used further.
            double ang = 360 - angle;
            double mid = 360 - angle / 2;

            // m_X is the start's Y offset and m_Y its X offset, so dx2 and dy2 below are a
            // standard rotation of (dX, dY).
            double m_X = (centerPt - x);
            double m_Y = CS_x - CC_x;

            double m_rad = Math.PI * ang/ 180;
            double m_rad2 = Math.PI * mid / 180;

            double dx2 = 0;
            double dy2 = 0;

            // Only an angle strictly between 0 and 360 is accepted; the outputs are left untouched
            // otherwise.
            if (0 >= angle || 360 <= angle)
            {
                return ret;
            }
            else
            {
                ret = true;
            }

            dx2 = m_Y * Math.Cos(m_rad) - m_X * Math.Sin(m_rad);
            dy2 = m_Y * Math.Sin(m_rad) + m_X * Math.Cos(m_rad);

            E_x = dx2 + CC_x;
            E_y = dy2 + x;

            // The arc's middle point lies between start and end, passed as not clockwise.
            CulcArcPointFrom3Pt(CS_x, centerPt, E_x, E_y, CC_x, x, false,ref ARC_x,ref ARC_y);
            return ret;
        }

        /**
         * @fn public static double CulcRadian(double x1, double y1, double x2, double y2)
         * @brief calcrate   vector's radian
        */
        public static double CulcRadian(double x1,double y1,double x2,double y2)
        {
            return Math.Atan2(y2 - y1, x2 - x1);
        }

        /**
         * @fn public static double CulcConvertRadian2Deglee(double radian)
         * @brief calcrate   covert radian -> deglee
        */        
        public static double CulcConvertRadian2Deglee(double radian)
        {
            return radian * 180 / Math.PI;
        }
        /// <summary>
        /// This converts a polar offset in degrees to x/y; a negative distance points the opposite
        /// way.
        /// </summary>
        public static void CulcDisplacement(double deglee, double distance, ref double ret_x, ref double ret_y)
        {
             ret_x = Math.Cos(deglee * Math.PI / 180) * distance;
             ret_y = Math.Sin(deglee * Math.PI / 180) * distance;
        }
        /**
         * @fn public static void CulcRotateCoordinate( double deglee, double x1, double y1, double x2, double y2,ref double ret_x, ref double ret_y)
         * @brief calcrate   center point(x1/y1) rotate deglee  after - x2/y2
        */
        public static void CulcRotateCoordinate(
            double deglee,
            double x1,
            double y1,
            double x2,
            double y2,
            ref double ret_x,
            ref double ret_y)
        {
            ret_x = x1 + (x2 - x1) * Math.Cos(deglee) - (y2 - y1) * Math.Sin(deglee);
            ret_y = y1 + (x2 - x1) * Math.Sin(deglee) + (y2 - y1) * Math.Cos(deglee);
        }
        public static bool CulcCrossPointLineAndArc(
            double x1,
            double y1,
            double x2,
            double y2,
            double xc,
            double yc,
            double r, 
            ref double ret_x1,
            ref double ret_y1,
            ref double ret_x2,
            ref double ret_y2
            )
        {
            bool hit = false;

            double rotatedP1x = 0;
            double rotatedP1y = 0;
            double rotatedC1x = 0;
            double rotatedC1y = 0;

            double rotateRadian = CulcRadian(x1, y1, x2, y2);
            // The frame is rotated about p1 so that the line lies along y = y1; the intersections
            // then differ only in x.
            CulcRotateCoordinate(-1 * rotateRadian, x1, y1, x2, y2, ref rotatedP1x, ref rotatedP1y);
            CulcRotateCoordinate(-1 * rotateRadian, x1, y1, xc, yc, ref rotatedC1x, ref rotatedC1y);

            // The distance from the rotated centre to the line; at exactly r both points coincide
            // (tangent).
            double diffy = Math.Abs(rotatedC1y - y1);
            if (diffy <= r)
            {
                double r2 = Math.Pow(r, 2);
                double diffy2 = Math.Pow(diffy, 2);
                // The chord half-width is sqrt(r^2 - d^2). For example r 5 and d 3 give x offsets
                // of +-4 from the centre. The points are on the infinite line, not clipped to the
                // segment.
                double xPlus = rotatedC1x - Math.Sqrt(r2 - diffy2);
                double yPlus = y1;
                double xMinus = rotatedC1x + Math.Sqrt(r2 - diffy2);
                double yMinus = y1;
                CulcRotateCoordinate(rotateRadian, x1, y1, xPlus, yPlus, ref ret_x1, ref ret_y1);
                CulcRotateCoordinate(rotateRadian, x1, y1, xMinus, yMinus, ref ret_x2, ref ret_y2);
                hit = true;
            }

            return hit;
        }

        /**
         * @fn public static bool CulcCrossPointArcAndArc(double x1, double y1, double x2, double y2, double r1, double r2,ref double ret_x1, ref double ret_y1, ref double ret_x2, ref double ret_y2)
         * @brief calcrate - arc  -arc   touch -> search cross point  search no cross -> fun false return
        */
        public static bool CulcCrossPointArcAndArc(
            double x1,
            double y1,
            double x2,
            double y2,
            double r1,
            double r2,
            ref double ret_x1,
            ref double ret_y1,
            ref double ret_x2,
            ref double ret_y2
            )
        {
            bool hit = false;
            double rotatedC2x = 0;
            double rotatedC2y = 0;
            double rotateRadian = CulcRadian(x1, y1, x2, y2);
            // Centre 2 is rotated onto the horizontal through centre 1, so d is the centre
            // distance along x.
            CulcRotateCoordinate(-1 * rotateRadian, x1, y1, x2, y2, ref rotatedC2x, ref rotatedC2y);
            double d = Math.Abs(rotatedC2x - x1);
            // The hit test checks only d <= r1+r2; one circle lying inside the other gets through
            // and is caught by the NaN check below.
            if (d <= Math.Abs(r1 + r2))
            {
                hit = true;
            }
            else if(d == Math.Abs(r1 - r2))
            {
                hit = true;
            }
            else
            {
                hit = false;
            }

            if(hit)
            {
                // This is the radical-line offset from centre 1: x = (d^2 + r1^2 - r2^2) / 2d. For
                // example d 8 and r1 = r2 = 5 give 4, then y is 3. Zero d divides by zero.
                double x = (Math.Pow(d, 2) + Math.Pow(r1, 2) - Math.Pow(r2, 2)) / (2 * d);
                // r1 smaller than |x| means the circles do not meet, so the square root gives NaN.
                double y = Math.Sqrt(Math.Pow(r1, 2) - Math.Pow(x, 2));
                if (Double.IsNaN(y) == true)
                {
                    DebugMng.DPRINTF("err CulcCrossPointArcAndArc", true);
                    return false;
                }

                double upperRotatedX = (x1 + x);
                double upperRotatedY = (y1 + y);
                double lowerRotatedX = (x1 + x);
                double lowerRotatedY = (y1 - y);
                CulcRotateCoordinate(rotateRadian, x1, y1, upperRotatedX, upperRotatedY, ref ret_x1, ref ret_y1);
                CulcRotateCoordinate(rotateRadian, x1, y1, lowerRotatedX, lowerRotatedY, ref ret_x2, ref ret_y2);
            }

            return hit;
        }

        /**
         * @fn public static bool GetPerpPoint(double sp_x, double sp_y, double ep_x, double ep_y, double p_x, double p_y, ref double per_x, ref double per_y)
         * @brief calcrate  caluc before 2 points's segment -> make vertical from p -> culc vertical point to cross 
        */
        public static bool GetPerpPoint(
            double sp_x,
            double sp_y,
            double ep_x,
            double ep_y,
            double p_x,
            double p_y,
            ref double per_x,
            ref double per_y
            )
        {
            double a,b,c,d;
            
            // Vertical and horizontal segments are handled apart to avoid infinite or zero slopes
            // in the general form.
            if (sp_x == ep_x)
            {
                per_x = sp_x;
                per_y = p_y;
            }
            else if( sp_y == ep_y)
            {
                per_x = p_x;
                per_y = sp_y;
            }
            else
            {
                a = (ep_y-sp_y)/(ep_x - sp_x);
                c = sp_y - a * sp_x;
                b = (-1) / a;
                d = p_y - b * p_x;
                // Solving y = a*x + c and y = b*x + d for their intersection, where b is the
                // perpendicular slope through p.
                per_x = (d - c)/(a-b);
                per_y = (d * a - c * b)/(a - b);
            }

            double sm_x,lg_x;
            double sm_y,lg_y;
            if(sp_x < ep_x)
            {
                sm_x = sp_x;
                lg_x = ep_x;
            }
            else
            {
                sm_x = ep_x;
                lg_x = sp_x;
            }
            if(sp_y < ep_y)
            {
                sm_y = sp_y;
                lg_y = ep_y;
            }
            else
            {
                sm_y = ep_y;
                lg_y = sp_y;
            }

            // The foot is on the segment when it lies within the segment's bounding box; the box
            // test is enough because the foot is already on the line.
            if ((sm_x <= per_x && per_x <= lg_x) && (sm_y <= per_y && per_y <= lg_y))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /**
         * @fn public static bool CulcOffsetPointLine(double x1, double y1, double x2, double y2,ptlinepos offsetdir ,double distance, ref double ox1,ref double oy1, ref double ox2, ref double oy2)
         * @brief calcrate some point offset -> then calcrate segment's other 2points
        */
        public static bool CulcOffsetPointLine(
            double x1,
            double y1,
            double x2,
            double y2,
            ptlinepos offsetdir,
            double distance,
            ref double ox1,
            ref double oy1,
            ref double ox2,
            ref double oy2)
        {
            double deglee = 0;
            double x3, y3;
            x3 = y3 = 0;

            deglee = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(x1, y1, x2, y2));
            // Right is +90 degrees from the line direction, which is +y in y-down screen space.
            if (offsetdir == ptlinepos.right)
            {
                JgMath.CulcDisplacement(deglee + 90, distance, ref x3, ref y3);
            }
            else
            {
                JgMath.CulcDisplacement(deglee + 90, -1 * distance, ref x3, ref y3);
            }

            ox1 = x1 + x3;
            ox2 = x2 + x3;
            oy1 = y1 + y3;
            oy2 = y2 + y3;
            return true;
        }

        /**
         * @fn public static bool CulcOffsetPointArc(double x1, double y1, double x2, double y2, double x3, double y3,ptlinepos dir, double distance,ref double ox1,ref double oy1, ref double ox2, ref double oy2,ref double ox3, ref double oy3)
         * @brief calcrate some rotate radian -> distance -> to circle(arc) up or down point
        */
        public static bool CulcOffsetPointArc(
            double x1, 
            double y1, 
            double x2, 
            double y2,
            double x3,
            double y3,
            ptlinepos offsetdir,
            double distance,
            ref double ox1,
            ref double oy1,
            ref double ox2,
            ref double oy2,
            ref double ox3,
            ref double oy3)
        {
            bool b_resultcenter = false;
            double centerx = 0, centery = 0;
            double r=0;
            double deglee = 0;
            double x4, y4;
            x4 = y4 = 0;
            b_resultcenter = CenterFrom3pt(x1, y1, x2, y2, x3, y3, ref centerx, ref centery);
            if (b_resultcenter == false) return false;

            r = CulcDist(centerx, centery, x1, y1, false);
            // Which side of chord 1-2 point 3 bulges to; offsetting toward the opposite side grows
            // the radius.
            ptlinepos pd = PointLineRelation(x3, y3, x1, y1, x2, y2);

            if (pd != offsetdir)
            {
                deglee = CulcConvertRadian2Deglee(CulcRadian(centerx, centery, x1, y1));
                CulcDisplacement(deglee, distance, ref x4, ref y4);
                ox1 = x1 + x4;
                oy1 = y1 + y4;

                deglee = CulcConvertRadian2Deglee(CulcRadian(centerx, centery, x2, y2));
                // Point 2 uses a negated distance, then the subtraction reverses it, so all three
                // points move the same way, outward along their radii.
                CulcDisplacement(deglee, -1 * distance, ref x4, ref y4);
                // Same double sign flip as above: each point moves inward by distance.
                ox2 = x2 - x4;
                oy2 = y2 - y4;

                deglee = CulcConvertRadian2Deglee(CulcRadian(centerx, centery, x3, y3));
                CulcDisplacement(deglee, distance, ref x4, ref y4);
                ox3 = x3 + x4;
                oy3 = y3 + y4;
            }
            else
            {
                deglee = CulcConvertRadian2Deglee(CulcRadian(centerx, centery, x1, y1));
                CulcDisplacement(deglee, distance, ref x4, ref y4);
                ox1 = x1 - x4;
                oy1 = y1 - y4;

                deglee = CulcConvertRadian2Deglee(CulcRadian(centerx, centery, x2, y2));
                CulcDisplacement(deglee, -1 * distance, ref x4, ref y4);
                ox2 = x2 + x4;
                oy2 = y2 + y4;

                deglee = CulcConvertRadian2Deglee(CulcRadian(centerx, centery, x3, y3));
                CulcDisplacement(deglee, distance, ref x4, ref y4);
                ox3 = x3 - x4;
                oy3 = y3 - y4;
            }
            return true;
        }

        /**
         * @fn public static bool CulcOffsetPointEllipse(double x1, double y1, double cx, double cy,ptlinepos offsetdir ,double distance,ref double ox1,ref double oy1)
         * @brief calcrate some rotate radian -> distance -> to circle(arc) up or down point
        */
        public static bool CulcOffsetPointEllipse(double x1,double y1, double cx, double cy,ptlinepos offsetdir ,double distance,ref double ox1,ref double oy1)
        {
            double deglee = 0;
            double x2, y2;
            x2 = y2 = 0;

            deglee = CulcConvertRadian2Deglee(CulcRadian(cx, cy, x1, y1));

            // Left moves the point toward the centre and right moves it away; any other value
            // leaves it unchanged.
            switch (offsetdir)
            {
                case ptlinepos.left:
                    CulcDisplacement(deglee, distance, ref x2, ref y2);
                    break;
                case ptlinepos.right:
                    CulcDisplacement(deglee, -1 * distance, ref x2, ref y2);
                    break;
            }

            ox1 = x1 - x2;
            oy1 = y1 - y2;

            return true;
        }

        /**
         * @fn public static bool CompareDouble(double d1, double d2)
         * @brief calcrate d1's diff  < xx -> true else flase
        */
        public static bool CompareDouble(double d1, double d2)
        {
            // The fixed absolute tolerance is 0.01, regardless of magnitude.
            if (Math.Abs(d1 - d2) < 0.01)
            {
                return true;
            }
            return false;
        }
    }
}
