/*
 * Provides a four-component double vector with component-wise arithmetic that returns new
 * instances, exact equality, length helpers and normalization, plus copying to and from a native
 * vertex through a raw pointer. Unlike the 2d and 3d vectors it has no negation operator and no
 * dot product. Its normalization calls norm() instead of repeating the length formula.
 */
using System.Runtime.InteropServices;
using Elnovex.XDL;

namespace Elnovex.NXDL
{
    /// <summary>
    /// The native vertex layout is x, y, z and w at offsets 0, 8, 16 and 24. The pointer constructor
    /// and GetUnmanObj must keep to that layout. == compares references; use IsEqual for values.
    /// </summary>
    public class XVertex4d
    {
        /// <summary>
        /// w is handled like the other three components: it is scaled, added and included in the
        /// length, not used as a divisor for the others.
        /// </summary>
        public double x;
        public double y;
        public double z;
        public double w;

        public unsafe XVertex4d(Elnovex.XDL.XVertex4d* val)
        {
            this.x = *((double*)val);
            this.y = *((double*)(((byte*)val) + 8));
            this.z = *((double*)(((byte*)val) + 16));
            this.w = *((double*)(((byte*)val) + 24));
        }

        public XVertex4d(XVertex4d val)
        {
            this.x = val.x;
            this.y = val.y;
            this.z = val.z;
            this.w = val.w;
        }

        public XVertex4d(double xVal, double yVal, double zVal, double wVal)
        {
            this.x = xVal;
            this.y = yVal;
            this.z = zVal;
            this.w = wVal;
        }

        public XVertex4d()
        {
            this.w = 0.0;
            this.z = 0.0;
            this.y = 0.0;
            this.x = 0.0;
        }

        // addition v1 + v2
        public static XVertex4d operator +(XVertex4d v1, XVertex4d v2)
        {
            return (new XVertex4d(v1.x + v2.x, v1.y + v2.y, v1.z + v2.z, v1.w + v2.w));
        }

        // subtraction
        public static XVertex4d operator -(XVertex4d v1, XVertex4d v2)
        {
            return (new XVertex4d(v1.x - v2.x, v1.y - v2.y, v1.z - v2.z, v1.w - v2.w));
        }

        // scalar multiplication
        public static XVertex4d operator *(double times, XVertex4d v1)
        {
            return (new XVertex4d(v1.x * times, v1.y * times, v1.z * times, v1.w * times));
        }

        public static XVertex4d operator *(XVertex4d v1, double times)
        {
            return (new XVertex4d(v1.x * times, v1.y * times, v1.z * times, v1.w * times));
        }

        /// <summary>
        /// Divides every component, w included, so a zero divisor gives infinities or NaN under
        /// IEEE rules.
        /// </summary>
        public static XVertex4d operator /(XVertex4d v1, double divisor)
        {
            return (new XVertex4d(v1.x / divisor, v1.y / divisor, v1.z / divisor, v1.w / divisor));
        }

        /// <summary>
        /// Compares all four components exactly, with no tolerance. A null argument yields false on
        /// an instance call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsEqual(XVertex4d val)
        {
            if (val == null)
            {
                return (this == null);
            }
            if (this == null)
            {
                return false;
            }
            return ((((this.x == val.x) && (this.y == val.y)) && (this.z == val.z)) && (this.w == val.w));
        }

        /// <summary>
        /// Divides all four components by norm(), so (1, 1, 1, 1) with length 2 becomes (0.5, 0.5,
        /// 0.5, 0.5). A zero vector ends up all NaN.
        /// </summary>
        public void Normalize()
        {
            double length = this.norm();
            this.x /= length;
            this.y /= length;
            this.z /= length;
            this.w /= length;
        }

        /// <summary>
        /// Works like Normalize, but returns a new vector and leaves this one unchanged.
        /// </summary>
        public XVertex4d GetNormalize()
        {
            double length = this.norm();
            return new XVertex4d(this.x / length, this.y / length, this.z / length, this.w / length);
        }

        public double norm()
        {
            return System.Math.Sqrt((((this.x * this.x) + (this.y * this.y)) + (this.z * this.z)) + (this.w * this.w));
        }

        /// <summary>
        /// Gives the squared length, without the square root that norm and Length apply.
        /// </summary>
        public double norm2()
        {
            return (((this.x * this.x) + (this.y * this.y)) + (this.z * this.z)) + (this.w * this.w);
        }

        public double Length
        {
            get
            {
                return System.Math.Sqrt((((this.x * this.x) + (this.y * this.y)) + (this.z * this.z)) + (this.w * this.w));
            }
        }

        /// <summary>
        /// Returns its argument after writing, so the call can be nested inside a native call.
        /// </summary>
        public unsafe Elnovex.XDL.XVertex4d* GetUnmanObj(Elnovex.XDL.XVertex4d* a)
        {
            *((double*)a) = this.x;
            *((double*)(((byte*)a) + 8)) = this.y;
            *((double*)(((byte*)a) + 16)) = this.z;
            *((double*)(((byte*)a) + 24)) = this.w;
            return a;
        }
    }
}
