/*
 * Provides a two-component double vector with component-wise arithmetic that returns new
 * instances, a dot product, length helpers, normalization in place or to a copy, and copying to
 * and from a native vertex through a raw pointer.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Elnovex.XDL;

namespace Elnovex.NXDL
{
    /// <summary>
    /// The native vertex layout is x at offset 0 and y at offset 8. The pointer constructor and
    /// GetUnmanObj must keep to that layout. == compares references; use IsEqual for values.
    /// </summary>
    public class XVertex2d
    {
        /// <summary>
        /// These fields are public and mutable. The operators read them but never change their
        /// operands.
        /// </summary>
        public double x;
        public double y;

        public unsafe XVertex2d(Elnovex.XDL.XVertex2d* val)
        {
            this.x = *((double*)val);
            this.y = *((double*)(((byte*)val) + 8));
        }

        public XVertex2d(XVertex2d val)
        {
            this.x = val.x;
            this.y = val.y;
        }

        public XVertex2d(double xVal, double yVal)
        {
            this.x = xVal;
            this.y = yVal;
        }

        public XVertex2d()
        {
            this.y = 0.0;
            this.x = 0.0;
        }

        // addition v1 + v2
        public static XVertex2d operator +(XVertex2d v1, XVertex2d v2)
        {
            return (new XVertex2d(v1.x + v2.x, v1.y + v2.y));
        }

        // negation -v1
        public static XVertex2d operator -(XVertex2d v1)
        {
            return (new XVertex2d(-v1.x, -v1.y));
        }

        // subtraction
        public static XVertex2d operator -(XVertex2d v1, XVertex2d v2)
        {
            return (new XVertex2d(v1.x - v2.x, v1.y - v2.y));
        }

        // scalar multiplication
        public static XVertex2d operator *(double times, XVertex2d v1)
        {
            return (new XVertex2d(v1.x * times, v1.y * times));
        }

        public static XVertex2d operator *(XVertex2d v1, double times)
        {
            return (new XVertex2d(v1.x * times, v1.y * times));
        }

        /// <summary>
        /// Division by zero follows IEEE rules: (1, 0) / 0 gives (+∞, NaN).
        /// </summary>
        public static XVertex2d operator /(XVertex2d v1, double divisor)
        {
            return (new XVertex2d(v1.x / divisor, v1.y / divisor));
        }

        /// <summary>
        /// Compares both components exactly, with no tolerance. A null argument yields false on an
        /// instance call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsEqual(XVertex2d val)
        {
            if (val == null)
            {
                return (this == null);
            }
            if (this == null)
            {
                return false;
            }
            return ((this.x == val.x) && (this.y == val.y));
        }

        public double dotProduct(XVertex2d v1)
        {
            return ((this.y * v1.y) + (this.x * v1.x));
        }

        public static double dotProduct(XVertex2d v1, XVertex2d v2)
        {
            return ((v1.y * v2.y) + (v1.x * v2.x));
        }

        /// <summary>
        /// Divides in place by the Euclidean length, so (3, 4) with length 5 becomes (0.6, 0.8). A
        /// zero vector divides 0 by 0 and ends up as (NaN, NaN).
        /// </summary>
        public void Normalize()
        {
            double length = System.Math.Sqrt((this.x * this.x) + (this.y * this.y));
            this.x /= length;
            this.y /= length;
        }

        /// <summary>
        /// Uses the same computation as Normalize, but returns a new vector and leaves this one
        /// unchanged.
        /// </summary>
        public XVertex2d GetNormalize()
        {
            double length = System.Math.Sqrt((this.x * this.x) + (this.y * this.y));
            return new XVertex2d(this.x / length, this.y / length);
        }

        /// <summary>
        /// norm and Length return the same value. norm2 skips the square root, which is enough when
        /// only comparing lengths.
        /// </summary>
        public double norm()
        {
            return System.Math.Sqrt((this.x * this.x) + (this.y * this.y));
        }

        public double norm2()
        {
            return ((this.x * this.x) + (this.y * this.y));
        }

        public double Length
        {
            get
            {
                return System.Math.Sqrt(((this.x * this.x) + (this.y * this.y)));
            }
        }

        /// <summary>
        /// Returns the pointer it was given, so the call can be nested inside a native call.
        /// </summary>
        public unsafe Elnovex.XDL.XVertex2d* GetUnmanObj(Elnovex.XDL.XVertex2d* a)
        {
            *((double*)a) = this.x;
            *((double*)(((byte*)a) + 8)) = this.y;
            return a;
        }
    }

}
