/*
 * Holds an integer 2D vector with arithmetic operators, dot products, lengths and copies to and
 * from the native vertex struct.
 */
using Elnovex.XDL;
using System;

namespace Elnovex.NXDL
{
	public class XVertex2i
	{
		public int x;

		public int y;

		public unsafe XVertex2i(Elnovex.XDL.XVertex2i* val)
		{
			this.x = val->x;
			this.y = val->y;
		}

		public XVertex2i(XVertex2i val)
		{
			this.x = val.x;
			this.y = val.y;
		}

		public XVertex2i(int xVal, int yVal)
		{
			this.x = xVal;
			this.y = yVal;
		}

		public XVertex2i()
		{
			this.y = 0;
			this.x = 0;
		}

		public static XVertex2i operator +(XVertex2i v1, XVertex2i v2)
		{
			return new XVertex2i(v1.x + v2.x, v1.y + v2.y);
		}

		public static XVertex2i operator -(XVertex2i v1)
		{
			return new XVertex2i(-v1.x, -v1.y);
		}

		public static XVertex2i operator -(XVertex2i v1, XVertex2i v2)
		{
			return new XVertex2i(v1.x - v2.x, v1.y - v2.y);
		}

		public static XVertex2i operator *(double times, XVertex2i v1)
		{
			// Scaling with the factor on the left truncates toward zero: 0.5 * (3, 3) gives (1,
			// 1).
			return new XVertex2i((int)(v1.x * times), (int)(v1.y * times));
		}

		public static XVertex2i operator *(XVertex2i v1, double times)
		{
			// With the factor on the right, 0.5 is added before the cast: (3, 3) * 0.5 gives 1.5 +
			// 0.5 = 2, so (2, 2); for negative results the cast still truncates toward zero.
			return new XVertex2i((int)(v1.x * times + 0.5), (int)(v1.y * times + 0.5));
		}

		public static XVertex2i operator /(XVertex2i v1, double divisor)
		{
			return new XVertex2i((int)(v1.x / divisor + 0.5), (int)(v1.y / divisor + 0.5));
		}

		public double dotProduct(XVertex2i v1)
		{
			return v1.y * this.y + v1.x * this.x;
		}

		public static double dotProduct(XVertex2i v1, XVertex2i v2)
		{
			return v1.y * v2.y + v1.x * v2.x;
		}

		public void Normalize()
		{
			// Components are truncated after division, so only an axis-aligned vector keeps a
			// non-zero result: (3, 4) with length 5 becomes (0, 0), while (5, 0) becomes (1, 0).
			double length = Math.Sqrt(this.x * this.x + this.y * this.y);
			this.x = (int)(this.x / length);
			this.y = (int)(this.y / length);
		}

		public XVertex2i GetNormalize()
		{
			double length = Math.Sqrt(this.x * this.x + this.y * this.y);
			return new XVertex2i((int)(this.x / length), (int)(this.y / length));
		}

		public double norm()
		{
			return Math.Sqrt(this.x * this.x + this.y * this.y);
		}

		public double norm2()
		{
			// Squares are summed in int arithmetic before conversion to double, so components
			// beyond about 46340 overflow.
			return this.x * this.x + this.y * this.y;
		}

		public bool IsEqual(XVertex2i val)
		{
			return val != null && this != null && val.x == this.x && val.y == this.y;
		}

		public double Length
		{
			get
			{
				return Math.Sqrt(this.x * this.x + this.y * this.y);
			}
		}

		public unsafe Elnovex.XDL.XVertex2i* GetUnmanObj(Elnovex.XDL.XVertex2i* dest)
		{
			dest->x = this.x;
			dest->y = this.y;
			return dest;
		}
	}
}
