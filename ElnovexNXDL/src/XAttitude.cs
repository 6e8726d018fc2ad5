/*
 * Holds a yaw, pitch and roll as three XAngle values behind plain get/set properties. Disposal
 * releases each angle that implements IDisposable, and the Dispose(true) and Dispose(false) paths
 * end in the same release.
 */
using System;
using System.Runtime.InteropServices;

namespace Elnovex.NXDL
{
	public class XAttitude : IDisposable
	{
		private XAngle m_yaw;

		private XAngle m_pitch;

		private XAngle m_roll;

		public XAngle yaw
		{
			get
			{
				return this.m_yaw;
			}
			set
			{
				this.m_yaw = value;
			}
		}

		public XAngle pitch
		{
			get
			{
				return this.m_pitch;
			}
			set
			{
				this.m_pitch = value;
			}
		}

		public XAngle roll
		{
			get
			{
				return this.m_roll;
			}
			set
			{
				this.m_roll = value;
			}
		}

		public XAttitude(XAngle y, XAngle p, XAngle r)
		{
			// Builds new angles from the radian values of the arguments, whereas the property
			// setters store the value they are given as is.
			this.m_yaw = new XAngle(y.rad);
			this.m_pitch = new XAngle(p.rad);
			this.m_roll = new XAngle(r.rad);
		}

		public XAttitude()
		{
			this.m_yaw = new XAngle();
			this.m_pitch = new XAngle();
			this.m_roll = new XAngle();
		}

		private void ReleaseManaged()
		{
			this.ReleaseUnmanaged();
		}

		private void ReleaseUnmanaged()
		{
			// The as-cast yields null for an angle that does not implement IDisposable, so such an
			// angle is skipped.
			IDisposable disposable = this.m_yaw as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
			IDisposable disposable2 = this.m_pitch as IDisposable;
			if (disposable2 != null)
			{
				disposable2.Dispose();
			}
			IDisposable disposable3 = this.m_roll as IDisposable;
			if (disposable3 != null)
			{
				disposable3.Dispose();
			}
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (!disposing)
			{
				this.ReleaseUnmanaged();
				return;
			}
			this.ReleaseUnmanaged();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
