/*
 * Provides a three-component double vector with arithmetic operators that return new instances,
 * dot and cross products, the angle between two vectors, length helpers and normalization, plus
 * copying to and from a native vertex through a raw pointer. GetAngle returns its result as an
 * XAngle in radians.
 */
using System;
using System.Runtime.InteropServices;
using Elnovex.XDL;

namespace Elnovex.NXDL
{
    /// <summary>
    /// The native vertex layout is x, y and z at offsets 0, 8 and 16. The pointer constructor and
    /// GetUnmanObj must keep to that layout. == compares references; use IsEqual for values.
    /// </summary>
    public class XVertex3d
    {
        /// <summary>
        /// Normalize is the only member that changes an existing vector; the operators, both
        /// products and GetNormalize all return new objects.
        /// </summary>
        public double x;
        public double y;
        public double z;

        public unsafe XVertex3d(Elnovex.XDL.XVertex3d* val)
        {
            this.x = *((double*)val);
            this.y = *((double*)(((byte*)val) + 8));
            this.z = *((double*)(((byte*)val) + 16));
        }

        public XVertex3d(XVertex3d val)
        {
            this.x = val.x;
            this.y = val.y;
            this.z = val.z;
        }

        public XVertex3d(double xVal, double yVal, double zVal)
        {
            this.x = xVal;
            this.y = yVal;
            this.z = zVal;
        }

        public XVertex3d()
        {
            this.z = 0.0;
            this.y = 0.0;
            this.x = 0.0;
        }

        // addition v1 + v2
        public static XVertex3d operator +(XVertex3d v1, XVertex3d v2)
        {
            return (new XVertex3d(v1.x + v2.x, v1.y + v2.y, v1.z + v2.z));
        }

        // negation -v1
        public static XVertex3d operator -(XVertex3d v1)
        {
            return (new XVertex3d(-v1.x, -v1.y, -v1.z));
        }

        // subtraction
        public static XVertex3d operator -(XVertex3d v1, XVertex3d v2)
        {
            return (new XVertex3d(v1.x - v2.x, v1.y - v2.y, v1.z - v2.z));
        }

        // scalar multiplication
        public static XVertex3d operator *(double times, XVertex3d v1)
        {
            return (new XVertex3d(v1.x * times, v1.y * times, v1.z * times));
        }

        public static XVertex3d operator *(XVertex3d v1, double times)
        {
            return (new XVertex3d(v1.x * times, v1.y * times, v1.z * times));
        }

        public static XVertex3d operator /(XVertex3d v1, double divisor)
        {
            return (new XVertex3d(v1.x / divisor, v1.y / divisor, v1.z / divisor));
        }
        /// <summary>
        /// Compares all three components exactly, with no tolerance. A null argument yields false
        /// on an instance call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsEqual(XVertex3d val)
        {
            if (val == null)
            {
                return (this == null);
            }
            if (this == null)
            {
                return false;
            }
            return (((this.x == val.x) && (this.y == val.y)) && (this.z == val.z));
        }

        public double dotProduct(XVertex3d v1)
        {
            return (((this.y * v1.y) + (this.x * v1.x)) + (this.z * v1.z));
        }

        public static double dotProduct(XVertex3d v1, XVertex3d v2)
        {
            return (((v1.y * v2.y) + (v1.x * v2.x)) + (v1.z * v2.z));
        }

        /// <summary>
        /// Computes this × v. With this = (1, 0, 0) and v = (0, 1, 0) the result is (0, 0, 1), the
        /// same as the static crossProduct(this, v). Swapping the operands flips the sign.
        /// </summary>
        public XVertex3d crossProduct(XVertex3d v)
        {
            XVertex3d d = new XVertex3d();
            d.x = (v.z * this.y) - (v.y * this.z);
            d.y = (v.x * this.z) - (v.z * this.x);
            d.z = (v.y * this.x) - (v.x * this.y);
            return d;
        }

        public static XVertex3d crossProduct(XVertex3d v1, XVertex3d v2)
        {
            return (new XVertex3d((v1.y * v2.z) - (v1.z * v2.y), (v1.z * v2.x) - (v1.x * v2.z), (v1.x * v2.y) - (v1.y * v2.x)));
        }

        /// <summary>
        /// Divides each component in place by the length. A zero vector divides 0 by 0 and becomes
        /// all NaN.
        /// </summary>
        public void Normalize()
        {
            double length = System.Math.Sqrt(((this.x * this.x) + (this.y * this.y)) + (this.z * this.z));
            this.x /= length;
            this.y /= length;
            this.z /= length;
        }

        public XVertex3d GetNormalize()
        {
            double length = System.Math.Sqrt(((this.x * this.x) + (this.y * this.y)) + (this.z * this.z));
            return new XVertex3d(this.x / length, this.y / length, this.z / length);
        }

        /// <summary>
        /// norm and Length return the same value. norm2 is the squared length without the square
        /// root.
        /// </summary>
        public double norm()
        {
            return System.Math.Sqrt(((this.x * this.x) + (this.y * this.y)) + (this.z * this.z));
        }

        public double norm2()
        {
            return (((this.x * this.x) + (this.y * this.y)) + (this.z * this.z));
        }

        /// <summary>
        /// Uses acos(dot / (|v1|·|v2|)), so the result lies in [0, π]; (1, 0, 0) and (0, 1, 0) give
        /// π/2. A zero-length operand gives 0/0 and a NaN angle, which XAngle.IsNaN detects.
        /// Rounding can push the ratio slightly beyond ±1, where Acos also returns NaN.
        /// </summary>
        public static XAngle GetAngle(XVertex3d v1, XVertex3d v2)
        {
            double dot = ((v1.y * v2.y) + (v1.x * v2.x)) + (v1.z * v2.z);
            double length1 = System.Math.Sqrt((((v1.x * v1.x) + (v1.y * v1.y)) + (v1.z * v1.z)));
            double length2 = System.Math.Sqrt((((v2.x * v2.x) + (v2.y * v2.y)) + (v2.z * v2.z)));
            return new XAngle(System.Math.Acos(dot / (length2 * length1)));
        }

        public double Length
        {
            get
            {
                return System.Math.Sqrt((((this.x * this.x) + (this.y * this.y)) + (this.z * this.z)));
            }
        }

        /// <summary>
        /// Returns the same pointer after writing, so it can be passed straight into a native call.
        /// </summary>
        public unsafe Elnovex.XDL.XVertex3d* GetUnmanObj(Elnovex.XDL.XVertex3d* a)
        {
            *((double*)a) = this.x;
            *((double*)(((byte*)a) + 8)) = this.y;
            *((double*)(((byte*)a) + 16)) = this.z;
            return a;
        }
    }
}
