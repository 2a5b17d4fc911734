/*
 * Geodesy and plane-geometry helpers: parsing unit names and giving distance factors, clamped
 * inverse trig, wrapping angles into one turn, point orientation and ring winding, and bearings
 * and great-circle distances. The Earth course and distance routines work in radians, with x as
 * longitude and y as latitude. Their Deg and Grad variants convert both points with Deg2Rad or
 * Grad2Rad first, then call the Rad version. The clamped AsinF and wrapping Fmod2pi are what the
 * spherical formulas build on.
 */
using System;

namespace TeldeRix.Network
{
    public static partial class __Global
    {
        public static TCoordinateUnit UnitString2CoordinateUnit(string c)
        {
            TCoordinateUnit result = default;
            // Matching happens after LowerCase, so "KM" and "km" give the same unit. Any
            // unrecognised string falls through to cuM rather than failing.
            c = LowerCase(c);
            if (c == "mm")
            {
                result = TCoordinateUnit.cuMm;
            }
            else if (c == "cm")
            {
                result = TCoordinateUnit.cuCm;
            }
            else if (c == "m")
            {
                result = TCoordinateUnit.cuM;
            }
            else if (c == "km")
            {
                result = TCoordinateUnit.cuKm;
            }
            else if (c == "mi")
            {
                result = TCoordinateUnit.cuMiles;
            }
            else if (c == "in")
            {
                result = TCoordinateUnit.cuInch;
            }
            else if (c == "ft")
            {
                result = TCoordinateUnit.cuFt;
            }
            else if (c == "yard")
            {
                result = TCoordinateUnit.cuYard;
            }
            else if (c == "survey_ft")
            {
                result = TCoordinateUnit.cuSurveyft;
            }
            else if (c == "nmi")
            {
                result = TCoordinateUnit.cuNmi;
            }
            else if (c == "link")
            {
                result = TCoordinateUnit.cuLink;
            }
            else if (c == "chain")
            {
                result = TCoordinateUnit.cuChain;
            }
            else if (c == "rod")
            {
                result = TCoordinateUnit.cuRod;
            }
            else
            {
                result = TCoordinateUnit.cuM;
            }

            return result;
        }

        public static double AsinF(double x)
        {
            // Clamping keeps inputs that rounding has pushed just past ±1 from making Math.Asin
            // return NaN. The distance formulas below depend on this near antipodal points.
            return Math.Asin(Math.Max(-1.0, Math.Min(x, 1.0)));
        }

        public static double AcosF(double x)
        {
            return Math.Acos(Math.Max(-1.0, Math.Min(x, 1.0)));
        }

        public static double Fmod2pi(double x)
        {
            // mod 2pi for any x
            double result = default;
            // Negative x adds enough whole turns to land back in [0, 2π). Non-negative x subtracts
            // the turns counted by Int of the quotient.
            if (x >= 0)
            {
                result = x - Int(x / (2.0 * PI)) * (2.0 * PI);
            }
            else
            {
                result = x + Int(1.0 - x / (2.0 * PI)) * (2.0 * PI);
            }

            return result;
        }

        /// <summary>
        /// Returns the counterclockwise angle of (x, y) from the positive x axis, in degrees within
        /// [0, 360). Zero axes are handled first so arctan never divides by zero. For example, (1,
        /// -1) gives 360 − 45 = 315 and (-1, -1) gives 180 + 45 = 225. The origin gives 0.
        /// </summary>
        public static double angle_xy(double x, double y)
        {
            double dangle = default;

            if (y == 0)
            {
                if (x < 0)
                {
                    dangle = 180.0;
                }
                else
                {
                    dangle = 0.0;
                }
            }
            else if (y > 0)
            {
                if (x == 0)
                {
                    dangle = 90.0;
                }
                else if (x > 0)
                {
                    dangle = 0.0 + 57.29577951308232 * arctan(y / x);
                }
                else if (x < 0)
                {
                    dangle = 180 + 57.29577951308232 * arctan(y / x);
                }
            }
            else // y < 0 
            {
                if (x == 0)
                {
                    dangle = 270;
                }
                else if (x > 0)
                {
                    dangle = 360 + 57.29577951308232 * arctan(y / x);
                }
                else if (x < 0)
                {
                    dangle = 180 + 57.29577951308232 * arctan(y / x);
                }
            }

            return dangle;
        }

        public static int Orientation(TFloatPoint P0, TFloatPoint P1, TFloatPoint P2)
        {
            double dx1 = default, dx2 = default, dy1 = default, dy2 = default;
            int ret_value = default;

            dx1 = P1.x - P0.x;
            dy1 = P1.y - P0.y;
            dx2 = P2.x - P0.x;
            dy2 = P2.y - P0.y;

            // cp is the cross product of P0→P1 and P0→P2. A positive value returns 1, a negative
            // value returns -1.
            double cp = dx1 * dy2 - dy1 * dx2;
            if (cp > 0)
            {
                ret_value = 1;
            }
            else if (cp < 0)
            {
                ret_value = -1;
            }
            else if (dx1 * dx2 < 0 | dy1 * dy2 < 0)
            {
                ret_value = -1;
            }
            else if (dx1 * dx1 + dy1 * dy1 < dx2 * dx2 + dy2 * dy2)
            {
                ret_value = 1;
            }
            else
            {
                ret_value = 0;
            }

            return ret_value;
        }

        public static double CourseEarthRad(TFloatPoint A, TFloatPoint B)
        {
            // Computes the initial great-circle course from A to B. The arctan2 result is wrapped
            // by Fmod2pi into [0, 2π).
            return Fmod2pi(
                arctan2(Sin(A.x - B.x) * Cos(B.y),
                    Cos(A.y) * Sin(B.y) - Sin(A.y) * Cos(B.y) * Cos(A.x - B.x)));
        }

        public static double CourseEarthDeg(TFloatPoint A, TFloatPoint B)
        {
            Deg2Rad(ref A);
            Deg2Rad(ref B);
            return CourseEarthRad(A, B);
        }

        public static double CourseEarthGrad(TFloatPoint A, TFloatPoint B)
        {
            Grad2Rad(ref A);
            Grad2Rad(ref B);
            return CourseEarthRad(A, B);
        }

        /// <summary>
        /// Planar bearing in degrees for non-geographic coordinates. Same-x cases are decided
        /// directly, and coincident points return 0.
        /// </summary>
        public static double CourseNonEarth(TFloatPoint A, TFloatPoint B)
        {
            double dDegree = default;

            if (B.x == A.x && B.y > A.y)
            {
                return 0;
            }
            else if (B.x == A.x && B.y < A.y)
            {
                return 180;
            }
            else if (B.x == A.x)
            {
                return 0;
            }
            else
            {
                // The arctan2 angle in degrees is shifted by 270 and wrapped below 360. For
                // example, B due east gives 0 + 270 = 270, and B due west gives 180 + 270 − 360 =
                // 90.
                dDegree = 270 + (arctan2(B.y - A.y, B.x - A.x) / PI * 180);

                if (dDegree >= 360)
                {
                    dDegree -= 360;
                }

                return dDegree;
            }
        }

        /// <summary>
        /// Decides the winding of the whole ring from the turn at a single vertex. The vertex
        /// chosen has the lowest y, with ties going to the highest x. Such a vertex is convex, so
        /// the turn there matches the ring's orientation. Points[0] is read unconditionally, so
        /// PointCount must be at least 1.
        /// </summary>
        public static bool IsClockwise(ref TFloatPointArrayEx2 list)
        {
            int i = default, BP = default, NP = default, PP = default;
            double px = default, py = default, cx = default, cy = default, nx = default, ny = default;
            bool ret_value = default;

            py = list.Points[0].y;
            px = list.Points[0].x;

            for (i = 1; i < list.PointCount; i++)
            {
                if (list.Points[i].y < py || (list.Points[i].y == py && list.Points[i].x > px))
                {
                    py = list.Points[i].y;
                    px = list.Points[i].x;
                    BP = i;
                }
            }

            // Adding PointCount before the modulo keeps the neighbour indices non-negative when BP
            // is 0. The checked arithmetic throws OverflowException instead of wrapping.
            PP = checked(BP + list.PointCount - 1) % list.PointCount;
            NP = checked(BP + list.PointCount + 1) % list.PointCount;
            cx = list.Points[PP].x;
            cy = list.Points[PP].y;
            px = list.Points[BP].x;
            py = list.Points[BP].y;
            nx = list.Points[NP].x;
            ny = list.Points[NP].y;

            // This is the cross product of (previous→lowest) and (previous→next). A positive
            // value, a counterclockwise turn with y up, returns false. Zero or negative returns
            // true.
            if (cx * py - cy * px + cy * nx - cx * ny + px * ny - nx * py > 0)
            {
                ret_value = false;
            }
            else
            {
                ret_value = true;
            }

            return ret_value;
        }

        public static double DistFactor(TCoordinateUnit c)
        {
            double d = default;

            // The linear factors put cuKm at 1 and cuM at 1e-3. The three angular units share the
            // single factor cEarthRadius. Any unit without a case throws.
            switch (c)
            {
                case TCoordinateUnit.cuMm:
                    d = 1.0e-6;
                    break;
                case TCoordinateUnit.cuCm:
                    d = 1.0e-5;
                    break;
                case TCoordinateUnit.cuDm:
                    d = 1.0e-4;
                    break;
                case TCoordinateUnit.cuM:
                    d = 1.0e-3;
                    break;
                case TCoordinateUnit.cuKm:
                    d = 1.0;
                    break;
                case TCoordinateUnit.cuLink:
                    d = 0.00020116840260000005;
                    break;
                case TCoordinateUnit.cuFt:
                    d = 0.00030480000000000004;
                    break;
                case TCoordinateUnit.cuYard:
                    d = 9.144e-4;
                    break;
                case TCoordinateUnit.cuSurveyft:
                    d = 0.00030480061000000004;
                    break;
                case TCoordinateUnit.cuInch:
                    d = 2.54e-5;
                    break;
                case TCoordinateUnit.cuChain:
                    d = 0.0020116840260000005;
                    break;
                case TCoordinateUnit.cuRod:
                    d = 0.005029210065;
                    break;
                case TCoordinateUnit.cuMiles:
                    d = cKmPerMile;
                    break;
                case TCoordinateUnit.cuPoint:
                    d = 3.527777777777778e-07;
                    break;
                case TCoordinateUnit.cuNmi:
                    d = 1.853184;
                    break;
                case TCoordinateUnit.cuRadian:
                case TCoordinateUnit.cuDegree:
                case TCoordinateUnit.cuGradian:
                    d = cEarthRadius;
                    break;
                default:
                    throw new Exception("Undefined distance factor for Coordinate Unit: cuLink");
            }

            return d;
        }

        public static double Earthdist1Rad(TFloatPoint A, TFloatPoint B)
        {
            // Haversine central angle between A and B, in radians on a unit sphere. For example,
            // A=(0,0), B=(0,π/2) gives sqrt(0.5), then asin = π/4, and doubled gives π/2.
            return 2 * AsinF(Sqrt(Sqr(Sin((A.y - B.y) / 2)) + Cos(A.y) * Cos(B.y) * Sqr(Sin((A.x - B.x) / 2))));
        }

        public static double Earthdist1Deg(TFloatPoint A, TFloatPoint B)
        {
            Deg2Rad(ref A);
            Deg2Rad(ref B);
            return Earthdist1Rad(A, B);
        }

        public static double Earthdist1Grad(TFloatPoint A, TFloatPoint B)
        {
            Grad2Rad(ref A);
            Grad2Rad(ref B);
            return Earthdist1Rad(A, B);
        }

        /// <summary>
        /// Same haversine formula as Earthdist1Rad, taking the four coordinates as separate doubles
        /// instead of points.
        /// </summary>
        public static double Earthdist2Rad(double Ax, double Ay, double Bx, double By)
        {
            return 2 * AsinF(Sqrt(Sqr(Sin((Ay - By) / 2)) + Cos(Ay) * Cos(By) * Sqr(Sin((Ax - Bx) / 2))));
        }
    }
}
