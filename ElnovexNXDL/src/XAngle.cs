/*
 * Holds one angle in radians and offers degree and degrees-minutes-seconds views, arithmetic and
 * comparison operators, and copying to and from a native angle through a raw pointer. Every
 * operator and factory builds a new instance. Only the deg setter, Normalize and direct writes to
 * rad change an existing object. The native angle is treated as a double at offset 0: the pointer
 * constructor reads it and GetUnmanObj writes it back.
 */
using System;
using System.Runtime.InteropServices;
using Elnovex.XDL;

namespace Elnovex.NXDL
{
    public class XAngle
    {
        /// <summary>
        /// The only state of the object; deg, the DMS helpers and every operator are derived from
        /// it.
        /// </summary>
        public double rad; //    Radians

        public double deg
        {
            get
            {
                return (rad * XConstants.Rad2Deg);
            }
            set
            {
                rad = value * XConstants.Deg2Rad;
            }
        }

        /// <summary>
        /// Reads the first 8 bytes behind the pointer as the radian value, so the pointer must
        /// refer to a valid native angle.
        /// </summary>
        public unsafe XAngle(Elnovex.XDL.XAngle* ang)
        {
            rad = *(double*)ang;// ang->rad;
        }

        public XAngle(double rad)
        {
            this.rad = rad;
        }

        public XAngle()
        {
            this.rad = 0.0;
        }

        /// <summary>
        /// Splits the magnitude into whole degrees, whole minutes and fractional seconds. The sign
        /// is dropped, so all three outputs are non-negative. For 45.25° the fraction 0.25 gives 15
        /// minutes and 0 seconds, up to floating-point rounding.
        /// </summary>
        public void GetDms(ref int Deg, ref int Min, ref double sec)
        {
            double rAngFrac, rAngAbs;

            double val = rad * XConstants.Rad2Deg;
            rAngAbs = Math.Abs(val);
            rAngFrac = (rAngAbs - Math.Floor(rAngAbs)) * 60.0;
            double rSec = (rAngFrac - Math.Floor(rAngFrac)) * 60.0;
            Deg = (int)(rAngAbs);
            Min = (int)(rAngFrac);
            sec = rSec;
        }

        /// <summary>
        /// Only the degree part carries the sign, written before it for any negative angle. For
        /// example, -30.5125° prints as -30ﾟ30'45.000", and -0.5° as -0ﾟ30'0.000".
        /// </summary>
        public string GetDmsString()
        {
            double rAngAbs, rAngFrac;

            double val = rad * XConstants.Rad2Deg;
            rAngAbs = Math.Abs(val);
            rAngFrac = (rAngAbs - Math.Floor(rAngAbs)) * 60.0;
            double sec = (rAngFrac - Math.Floor(rAngFrac)) * 60.0;

            return String.Format("{0}{1}ﾟ{2}'{3:f3}\"", val < 0 ? "-" : "", (int)(rAngAbs), (int)(rAngFrac), sec);
        }

        /// <summary>
        /// Shifts by 2π at most once, and only when rad lies strictly outside [-2π, 2π]. For
        /// example, 7 rad becomes about 0.717, but 13 rad only becomes about 6.717, which is still
        /// above 2π.
        /// </summary>
        public void Normalize()
        {
            if (this.rad > XConstants.TwoPI)
            {
                this.rad = this.rad - XConstants.TwoPI;
            }

            if (this.rad < (-XConstants.TwoPI))
            {
                this.rad = this.rad + XConstants.TwoPI;
            }
        }

        public static XAngle FromRadian(double val)
        {
            return new XAngle(val);
        }

        public static XAngle FromDegree(double val)
        {
            XAngle Ang = new XAngle();
            Ang.rad = val * XConstants.Deg2Rad;
            return Ang;
        }

        /// <summary>
        /// Each part is made positive before summing, so the result is never negative. FromDms(-30,
        /// 30, 0) gives +30.5°, so a negative angle loses its sign in a GetDms/FromDms round trip.
        /// </summary>
        public static XAngle FromDms(int Deg, int Min, double Sec)
        {
            XAngle Ang = new XAngle();
            Ang.rad = ((Math.Abs(Min) / 60.0) + (Math.Abs(Deg)) + (Math.Abs(Sec) / 3600.0)) * XConstants.Deg2Rad;
            return Ang;
        }

        public static XAngle Abs(XAngle Ang)
        {
            return new XAngle(Math.Abs(Ang.rad));
        }

        /// <summary>
        /// The double operands in these operators are raw radians: angle + 1.0 adds one radian, not
        /// one degree.
        /// </summary>
        public static XAngle operator -(double a, XAngle b)
        {
            return (new XAngle(a - b.rad));
        }

        public static XAngle operator -(XAngle a, double b)
        {
            return (new XAngle(a.rad - b));
        }

        public static XAngle operator -(XAngle a, XAngle b)
        {
            return (new XAngle(a.rad - b.rad));
        }

        public XAngle op_Subtraction(XAngle a)
        {
            return (new XAngle(this.rad - a.rad));
        }

        public static XAngle operator +(double a, XAngle b)
        {
            return (new XAngle(b.rad + a));
        }

        public static XAngle operator +(XAngle a, double b)
        {
            return (new XAngle(a.rad + b));
        }

        public static XAngle operator +(XAngle a, XAngle b)
        {
            return (new XAngle(a.rad + b.rad));
        }

        public static XAngle operator *(double a, XAngle b)
        {
            return (new XAngle(b.rad * a));
        }

        public static XAngle operator *(XAngle a, double b)
        {
            return (new XAngle(a.rad * b));
        }

        /// <summary>
        /// Angle-by-angle multiplication and division work directly on the radian values; for
        /// example, 2 rad * 3 rad gives 6 rad.
        /// </summary>
        public static XAngle operator *(XAngle a, XAngle b)
        {
            return (new XAngle(a.rad * b.rad));
        }

        public static XAngle operator /(double a, XAngle b)
        {
            return (new XAngle(a / b.rad));
        }

        public static XAngle operator /(XAngle a, double b)
        {
            return (new XAngle(a.rad / b));
        }

        public static XAngle operator /(XAngle a, XAngle b)
        {
            return (new XAngle(a.rad / b.rad));
        }

        /// <summary>
        /// Only &lt; and &gt; are defined. == is not overloaded, so it compares references, and
        /// values must be compared with IsEqual.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <(XAngle a, XAngle b)
        {
            return (a.rad < b.rad);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >(XAngle a, XAngle b)
        {
            return (a.rad > b.rad);
        }

        /// <summary>
        /// Compares radians exactly, with no tolerance. A null argument gives false on an instance
        /// call, and a NaN angle never equals anything, not even itself.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsEqual(XAngle val)
        {
            if (val == null)
            {
                return (this == null);
            }
            if (this == null)
            {
                return false;
            }
            return (this.rad == val.rad);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsNaN(XAngle a)
        {
            return (double.IsNaN(a.rad));
        }

        /// <summary>
        /// Writes rad into the first 8 bytes at a and returns the same pointer, so the call can be
        /// passed straight into a native call.
        /// </summary>
        public unsafe Elnovex.XDL.XAngle* GetUnmanObj(Elnovex.XDL.XAngle* a)
        {
            *((double*)a) = this.rad;
            return a;
        }
    }
}
