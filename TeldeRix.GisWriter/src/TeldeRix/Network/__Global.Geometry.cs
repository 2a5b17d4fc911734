/*
 * Planar geometry helpers for the network code: segment crossing tests, line intersection points,
 * bounding rectangles and their overlap, point-in-rectangle tests, distances and turn angles. MBR
 * seeds a rectangle from the first point and grows it through MBRupdate, and such rectangles feed
 * Overlap and PointInRect. IntersectionPoint1 and IntersectionPoint2 share one parametric solve,
 * and only the first reports where the point falls along each line. TurnAngle1Deg converts its
 * points with Deg2Rad and then defers to TurnAngle1Rad. The helpers keep no shared state.
 */
using System;

namespace TeldeRix.Network
{
    public static partial class __Global
    {
        /// <summary>
        /// Returns true when each segment's endpoints get opposite-sign orientations against the
        /// other segment; the products are checked, so an overflow throws OverflowException.
        /// </summary>
        public static bool Intersect(TLine ln1, TLine ln2)
        {
            int c = 0, i = 0;

            var a = Orientation(ln1.Start, ln1.End, ln2.Start);
            var b = Orientation(ln1.Start, ln1.End, ln2.End);
            c = Orientation(ln2.Start, ln2.End, ln1.Start);
            i = Orientation(ln2.Start, ln2.End, ln1.End);
            bool flag;
            if (checked(a * b) < 0)
            {
                flag = (checked(c * i) < 0);
            }
            else
            {
                flag = false;
            }
            bool result;
            if (!flag)
            {
                // With no proper crossing, a zero product means at least one of the four
                // orientations is zero, and that alone gives true.
                result = (checked(a * b * c * i) == 0);
            }
            else
            {
                result = true;
            }
            return result;
        }

        public static TFloatPoint IntersectionPoint1(TLine Ln1, TLine Ln2, ref double ratio1, ref double ratio2)
        {
            TFloatPoint result = default(TFloatPoint);
            double dx1 = Ln1.Start.x - Ln1.End.x;
            double dx2 = Ln2.Start.x - Ln2.End.x;
            double dxEnds = Ln2.End.x - Ln1.End.x;
            double dy1 = Ln1.Start.y - Ln1.End.y;
            double dy2 = Ln2.Start.y - Ln2.End.y;
            double dyEnds = Ln2.End.y - Ln1.End.y;
            // Solves End1 + u*(Start1-End1) = End2 + t*(Start2-End2) by Cramer's rule; this shared
            // denominator is near zero for parallel lines.
            double determinant = dx2 * dy1 - dy2 * dx1;
            if (!(Math.Abs(determinant) < 1E-10))
            {
                // ratio2 holds t, measured from Ln2.End. Example: Ln1 (0,0)-(2,0) and Ln2
                // (1,-1)-(1,3) give determinant -8, t = -6/-8 = 0.75, point (1,0) and ratio1 0.5.
                ratio2 = (dx1 * dyEnds - dy1 * dxEnds) / determinant;
                result.x = ratio2 * dx2 + Ln2.End.x;
                result.y = ratio2 * dy2 + Ln2.End.y;
                // A vertical Ln1 has no x extent, so its fraction is measured by y.
                if (Ln1.End.x == Ln1.Start.x)
                {
                    ratio1 = (result.y - Ln1.Start.y) / (Ln1.End.y - Ln1.Start.y);
                }
                else
                {
                    ratio1 = (result.x - Ln1.Start.x) / (Ln1.End.x - Ln1.Start.x);
                }
                // Turns t into a fraction measured from Ln2.Start; in the example 0.75 becomes
                // 0.25, since (1,0) is a quarter of the way up from (1,-1).
                ratio2 = 1.0 - ratio2;
            }
            else/* lines are perfectly parallel */
            {
                // A zero cross product of Ln2's direction with the end-to-end offset means the
                // lines are collinear; otherwise the result stays (0,0) and both ratios keep the
                // caller's values.
                if (Math.Abs(dx2 * dyEnds - dy2 * dxEnds) < 1E-10)
                {/* intervals are overlapping */
                    ratio1 = 0.0;
                    ratio2 = 0.0;
                    result.x = Ln2.Start.x;
                    result.y = Ln2.Start.y;
                }
            }
            return result;
        }

        /// <summary>
        /// Same solve as IntersectionPoint1 without the ratios; the point is where the infinite
        /// lines meet, so it may lie beyond either segment.
        /// </summary>
        public static TFloatPoint IntersectionPoint2(TLine Ln1, TLine Ln2)
        {
            TFloatPoint result = default(TFloatPoint);
            double dx1 = Ln1.Start.x - Ln1.End.x;
            double dx2 = Ln2.Start.x - Ln2.End.x;
            double dxEnds = Ln2.End.x - Ln1.End.x;
            double dy1 = Ln1.Start.y - Ln1.End.y;
            double dy2 = Ln2.Start.y - Ln2.End.y;
            double dyEnds = Ln2.End.y - Ln1.End.y;
            double determinant = dx2 * dy1 - dy2 * dx1;
            if (!(Math.Abs(determinant) < 1E-10))
            {
                double ratio = (dx1 * dyEnds - dy1 * dxEnds) / determinant;
                result.x = ratio * dx2 + Ln2.End.x;
                result.y = ratio * dy2 + Ln2.End.y;
                return result;
            }
            if (Math.Abs(dx2 * dyEnds - dy2 * dxEnds) < 1E-10)
            {
                result.x = Ln2.Start.x;
                result.y = Ln2.Start.y;
            }
            return result;
        }

        /// <summary>
        /// True only when a lies strictly between b and c, in either order; a value equal to either
        /// bound gives false.
        /// </summary>
        public static bool IsBetween(double a, double b, double c)
        {
            bool result;
            if ((b < a && a < c) || (c < a && a < b))
                result = true;
            else result = false;
            return result;
        }

        /// <summary>
        /// Reads Pnt[0] before looking at Count, so the list needs at least one point; only the
        /// first Count entries of Pnt are scanned.
        /// </summary>
        public static TFloatRect MBR(TFloatPointArrayEx list)
        {
            TFloatRect result;
            result.xmin = list.Pnt[0].x;
            result.ymin = list.Pnt[0].y;
            result.xmax = list.Pnt[0].x;
            result.ymax = list.Pnt[0].y;

            var index = 1;
            var last = list.Count - 1;
            if (index <= last)
            {
                do
                {
                    MBRupdate(ref result, list.Pnt[index]);
                    index++;
                }
                while (index != last + 1);
            }

            return result;
        }

        /// <summary>
        /// Widens aMBR just enough to take in P; a point already inside leaves it unchanged.
        /// </summary>
        public static void MBRupdate(ref TFloatRect aMBR, TFloatPoint P)
        {
            if (P.x < aMBR.xmin)
            {
                aMBR.xmin = P.x;
            }
            if (P.x > aMBR.xmax)
            {
                aMBR.xmax = P.x;
            }
            if (P.y < aMBR.ymin)
            {
                aMBR.ymin = P.y;
            }
            if (P.y > aMBR.ymax)
            {
                aMBR.ymax = P.y;
            }
        }

        /// <summary>
        /// Works on raw coordinates with no unit conversion; NonEarthdist2 does the same from
        /// separate x and y values.
        /// </summary>
        public static double NonEarthdist1(TFloatPoint A, TFloatPoint B)
        {
            return hypot(B.x - A.x, B.y - A.y);
        }

        public static double NonEarthdist2(double Ax, double Ay, double Bx, double By)
        {
            return hypot(Bx - Ax, By - Ay);
        }

        /// <summary>
        /// Tests in two stages: first whether a corner of either rectangle falls inside the other,
        /// then the cross case where neither has a corner inside. Flags are computed only as needed
        /// and reused by later tests, so their order matters.
        /// </summary>
        public static bool Overlap(TFloatRect a, TFloatRect b)
        {
            bool result = true;
            bool aXminInB = InRange(a.xmin, b.xmin, b.xmax);
            bool aYmaxInB = InRange(a.ymax, b.ymin, b.ymax);
            if (aXminInB && aYmaxInB)
            {
                return result;
            }
            bool aYminInB = InRange(a.ymin, b.ymin, b.ymax);
            if (aXminInB && aYminInB)
            {
                return result;
            }
            bool aXmaxInB = InRange(a.xmax, b.xmin, b.xmax);
            if ((aYmaxInB || aYminInB) && aXmaxInB)
            {
                return result;
            }
            bool bXminInA = InRange(b.xmin, a.xmin, a.xmax);
            bool bYmaxInA = InRange(b.ymax, a.ymin, a.ymax);
            if (bXminInA && bYmaxInA)
            {
                return result;
            }
            bool bYminInA = InRange(b.ymin, a.ymin, a.ymax);
            if (bXminInA && bYminInA)
            {
                return result;
            }
            bool bXmaxInA = InRange(b.xmax, a.xmin, a.xmax);
            if ((bYmaxInA || bYminInA) && bXmaxInA)
            {
                return result;
            }
            // Cross case: a's x extent lies within b while b's y extent lies within a. Example: a
            // x[1,2] y[0,10] and b x[0,5] y[4,6] fail every corner test and return true here.
            if (aXminInB && aXmaxInB && !aYmaxInB && !aYminInB && bYmaxInA && bYminInA && !bXminInA && !bXmaxInA)
            {
                return result;
            }
            // Mirror of the previous case with a and b swapped.
            if (bXminInA && bXmaxInA && !bYmaxInA && !bYminInA && aYmaxInB && aYminInB && !aXminInB && !aXmaxInB)
            {
                return result;
            }
            result = false;
            return result;
        }

        /// <summary>
        /// Points on an edge count as inside, because every comparison is inclusive.
        /// </summary>
        public static bool PointInRect(TFloatPoint P, TFloatRect R)
        {
            bool result;
            if (P.x >= R.xmin && (P.x <= R.xmax) && (P.y >= R.ymin) && (P.y <= R.ymax))
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        public static void SwapInt(ref int a, ref int b)
        {
            int c = a;
            a = b;
            b = c;
        }

        /// <summary>
        /// Turn at P2 is the outgoing bearing minus the incoming one, rounded and wrapped into 0 to
        /// 359; a raw difference of -340 becomes 20. Any exception from Bearing gives 0.
        /// </summary>
        public static int TurnAngle1Rad(TFloatPoint P1, TFloatPoint P2, TFloatPoint P3)
        {
            int result;
            try
            {
                double bearingOut = Bearing(P2, P3);
                double bearingIn = Bearing(P1, P2);
                // Math.Round uses banker's rounding, so 2.5 gives 2; 359.6 rounds to 360 and then
                // wraps to 0.
                result = (int)Math.Round(bearingOut - bearingIn);
            }
            catch (Exception)
            {
                result = 0;
            }

            while (result < 0)
            {
                result = checked(result + 360);
            }
            while (result > 359)
            {
                result = checked(result - 360);
            }
            return result;
        }

        /// <summary>
        /// Converts all three points with Deg2Rad before handing them to TurnAngle1Rad, which works
        /// on radian coordinates.
        /// </summary>
        public static int TurnAngle1Deg(TFloatPoint P1, TFloatPoint P2, TFloatPoint P3)
        {
            Deg2Rad(ref P1);
            Deg2Rad(ref P2);
            Deg2Rad(ref P3);
            return TurnAngle1Rad(P1, P2, P3);
        }
    }
}
