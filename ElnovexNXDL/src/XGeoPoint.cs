/*
 * Stores a geographic position as longitude, latitude and height and keeps two Cartesian forms in
 * step with them: ecr on the ellipsoid and eec on a sphere. Every setter, whether it takes angles,
 * radians, degrees or either Cartesian vector, ends in llh, which rewrites the angles and height
 * and recomputes both vectors, so the five values agree after any set. The static From methods
 * build a zero point and then apply one setter.
 */
using System;
using System.Runtime.InteropServices;

namespace Elnovex.NXDL
{
	public partial class XGeoPoint : IDisposable
	{
		private XAngle m_lat;

		private XAngle m_lon;

		private double m_hgt;

		private XVertex3d m_ecr;

		private XVertex3d m_eec;

		/// <summary>
		/// Copies only the angles and height of point and rebuilds both vectors from them through
		/// llh.
		/// </summary>
		public XGeoPoint(ref XGeoPoint point)
		{
			this.m_lat = new XAngle(0.0);
			this.m_lon = new XAngle(0.0);
			this.m_hgt = 0.0;
			this.m_ecr = new XVertex3d(0.0, 0.0, 0.0);
			this.m_eec = new XVertex3d(0.0, 0.0, 0.0);
			this.m_lon.rad = point.m_lon.rad;
			this.m_lat.rad = point.m_lat.rad;
			this.m_hgt = point.m_hgt;
			this.llh(this.m_lon, this.m_lat, this.m_hgt);
		}

		public XGeoPoint()
		{
			this.m_lat = new XAngle(0.0);
			this.m_lon = new XAngle(0.0);
			this.m_hgt = 0.0;
			this.m_ecr = new XVertex3d(0.0, 0.0, 0.0);
			this.m_eec = new XVertex3d(0.0, 0.0, 0.0);
			this.llh(this.m_lon, this.m_lat, 0.0);
		}

		private void ReleaseUnmanaged()
		{
		}

		private void ReleaseManaged()
		{
		}

		/// <summary>
		/// Copies the radian values and the height into the point, then recomputes ecr on the
		/// WGS-84 ellipsoid and eec on a sphere of radius EarthR1, both in metres.
		/// </summary>
		public void llh(XAngle lon, XAngle lat, double hgt)
		{
			this.m_lon.rad = lon.rad;
			this.m_lat.rad = lat.rad;
			this.m_hgt = hgt;
			// Example: lat = 0, lon = 0, hgt = 0 gives n = EarthR1, so ecr and eec are both
			// (EarthR1, 0, 0).
			double cosLat = Math.Cos(lat.rad), sinLat = Math.Sin(lat.rad);
			double cosLon = Math.Cos(lon.rad), sinLon = Math.Sin(lon.rad);
			// n is the prime vertical radius of curvature at this latitude; the z term scales it
			// by (1 - EarthEccen2) for the flattening at the poles.
			double n = XConstants.EarthR1 / Math.Sqrt(1.0 - XConstants.EarthEccen2 * sinLat * sinLat);
			this.m_ecr = new XVertex3d((n + hgt) * cosLat * cosLon, (n + hgt) * cosLat * sinLon, (n * (1.0 - XConstants.EarthEccen2) + hgt) * sinLat);
			double r = XConstants.EarthR1 + hgt;
			this.m_eec = new XVertex3d(r * cosLat * cosLon, r * cosLat * sinLon, r * sinLat);
		}

		/// <summary>
		/// Sets the point from its ECEF position on the WGS-84 ellipsoid; the angles, the height
		/// and eec follow.
		/// </summary>
		public void SetEcr(XVertex3d pos)
		{
			double x = pos.x, y = pos.y, z = pos.z;
			double p = Math.Sqrt(x * x + y * y);
			// Starts from the latitude the point would have at zero height, then refines it with
			// ten fixed iterations of the latitude equation; no convergence test is made.
			double lat = Math.Atan2(z, p * (1.0 - XConstants.EarthEccen2));
			for (int i = 0; i < 10; i++)
			{
				double sin = Math.Sin(lat);
				double n = XConstants.EarthR1 / Math.Sqrt(1.0 - XConstants.EarthEccen2 * sin * sin);
				lat = Math.Atan2(z + XConstants.EarthEccen2 * n * sin, p);
			}
			double sinLat = Math.Sin(lat);
			// Height is the distance along the normal above the ellipsoid, taken at the refined
			// latitude.
			double hgt = p * Math.Cos(lat) + z * sinLat - XConstants.EarthR1 * Math.Sqrt(1.0 - XConstants.EarthEccen2 * sinLat * sinLat);
			// Longitude is atan2(y, x), which gives 0 on the polar axis where x and y are both
			// zero, while latitude there comes out as plus or minus pi/2.
			this.llh(new XAngle(Math.Atan2(y, x)), new XAngle(lat), hgt);
			// llh rebuilds ecr from the derived angles, so the input vector is stored again
			// afterwards to keep the caller's exact values instead of the round-tripped ones.
			this.m_ecr = new XVertex3d(x, y, z);
		}

		/// <summary>
		/// Sets the point from its position on the sphere of radius EarthR1; the angles, the
		/// height and ecr follow.
		/// </summary>
		public void SetEec(XVertex3d pos)
		{
			double x = pos.x, y = pos.y, z = pos.z;
			double r = Math.Sqrt(x * x + y * y + z * z);
			// The r == 0 guard avoids 0/0 at the centre, which then gets latitude 0 and height
			// -EarthR1.
			double lat = r == 0.0 ? 0.0 : Math.Asin(z / r);
			this.llh(new XAngle(Math.Atan2(y, x)), new XAngle(lat), r - XConstants.EarthR1);
			this.m_eec = new XVertex3d(x, y, z);
		}

		public static XGeoPoint FromAngle(XAngle lon, XAngle lat, double alt)
		{
			XGeoPoint xGeoPoint = new XGeoPoint();
			xGeoPoint.llh(lon, lat, alt);
			return xGeoPoint;
		}

		public static XGeoPoint FromRadian(double lon, double lat, double alt)
		{
			XGeoPoint xGeoPoint = new XGeoPoint();
			xGeoPoint.llhr(lon, lat, alt);
			return xGeoPoint;
		}

		public static XGeoPoint FromDegree(double lon, double lat, double alt)
		{
			XGeoPoint xGeoPoint = new XGeoPoint();
			xGeoPoint.llhd(lon, lat, alt);
			return xGeoPoint;
		}

		public static XGeoPoint FromEcr(double x, double y, double z)
		{
			XGeoPoint xGeoPoint = new XGeoPoint();
			xGeoPoint.ecr = new XVertex3d(x, y, z);
			return xGeoPoint;
		}

		public static XGeoPoint FromEcr(ref XVertex3d pos)
		{
			XGeoPoint xGeoPoint = new XGeoPoint();
			xGeoPoint.ecr = pos;
			return xGeoPoint;
		}

		public static XGeoPoint FromEec(double x, double y, double z)
		{
			XGeoPoint xGeoPoint = new XGeoPoint();
			xGeoPoint.eec = new XVertex3d(x, y, z);
			return xGeoPoint;
		}

		public static XGeoPoint FromEec(ref XVertex3d pos)
		{
			XGeoPoint xGeoPoint = new XGeoPoint();
			xGeoPoint.eec = pos;
			return xGeoPoint;
		}

		public void llhd(double lon, double lat, double hgt)
		{
			// Converts both degree values to radians, then recomputes the vectors through llh.
			this.m_lon.rad = lon * XConstants.Deg2Rad;
			this.m_lat.rad = lat * XConstants.Deg2Rad;
			this.m_hgt = hgt;
			this.llh(this.m_lon, this.m_lat, hgt);
		}

		/// <summary>
		/// Returns longitude in x and latitude in y, both in degrees, and height in z; a longitude
		/// of pi radians gives x = 180.
		/// </summary>
		public XVertex3d llhd()
		{
			return new XVertex3d(this.m_lon.rad * XConstants.Rad2Deg, this.m_lat.rad * XConstants.Rad2Deg, this.m_hgt);
		}

		public void llhr(double lon, double lat, double hgt)
		{
			this.m_lat.rad = lat;
			this.m_lon.rad = lon;
			this.m_hgt = hgt;
			this.llh(this.m_lon, this.m_lat, hgt);
		}

		public XVertex3d llhr()
		{
			return new XVertex3d(this.m_lon.rad, this.m_lat.rad, this.m_hgt);
		}

		public XAngle lon
		{
			get
			{
				return this.m_lon;
			}
			set
			{
				this.llh(value, this.m_lat, this.m_hgt);
			}
		}

		public double lond
		{
			get
			{
				return this.m_lon.rad * XConstants.Rad2Deg;
			}
			set
			{
				// Passes the current latitude back in degrees, converted from its stored radians,
				// so llhd can convert it again.
				this.llhd(value, this.m_lat.rad * XConstants.Rad2Deg, this.m_hgt);
			}
		}

		public double lonr
		{
			get
			{
				return this.m_lon.rad;
			}
			set
			{
				// Writes the new radians into the stored angle first; llh then copies that angle
				// onto itself and refreshes the vectors.
				this.m_lon.rad = value;
				this.llh(this.m_lon, this.m_lat, this.m_hgt);
			}
		}

		public XAngle lat
		{
			get
			{
				return this.m_lat;
			}
			set
			{
				this.llh(this.m_lon, value, this.m_hgt);
			}
		}

		public double latd
		{
			get
			{
				return this.m_lat.rad * XConstants.Rad2Deg;
			}
			set
			{
				this.llhd(this.m_lon.rad * XConstants.Rad2Deg, value, this.m_hgt);
			}
		}

		public double latr
		{
			get
			{
				return this.m_lat.rad;
			}
			set
			{
				this.m_lat.rad = value;
				this.llh(this.m_lon, this.m_lat, this.m_hgt);
			}
		}

		public double hgt
		{
			get
			{
				return this.m_hgt;
			}
			set
			{
				this.m_hgt = value;
				this.llh(this.m_lon, this.m_lat, value);
			}
		}

		public XVertex3d ecr
		{
			get
			{
				return this.m_ecr;
			}
			set
			{
				this.SetEcr(value);
			}
		}

		public XVertex3d eec
		{
			get
			{
				return this.m_eec;
			}
			set
			{
				this.SetEec(value);
			}
		}

		public bool IsEqual(XGeoPoint val)
		{
			// Two points count as equal when their ecr vectors match under XVertex3d.IsEqual; the
			// angles, height and eec are not compared, and a null argument gives false.
			return val != null && (this != null && this.m_ecr.IsEqual(val.m_ecr));
		}

		public unsafe Elnovex.XDL.XGeoPoint* GetUnmanObj(Elnovex.XDL.XGeoPoint* dest)
		{
			// Only the longitude, latitude and height are passed; dest must point to memory for
			// the native point and is returned as given.
			Module1.XGeoPoint_XGeoPoint(dest, this.m_lon.rad, this.m_lat.rad, this.m_hgt);
			return dest;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (!disposing)
			{
				this.ReleaseUnmanaged();
				return;
			}
			this.ReleaseManaged();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
