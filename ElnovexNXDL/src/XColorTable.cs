/*
 * Keeps a 256-entry colour lookup table as three parallel byte arrays for red, green and blue,
 * written and read per index through SetCLT and GetCLT; disposal has nothing to release.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Elnovex.NXDL
{
	public class XColorTable : IDisposable
	{
		private byte[] m_R;

		private byte[] m_G;

		private byte[] m_B;

		public XColorTable()
		{
			this.m_R = new byte[256];
			this.m_G = new byte[256];
			this.m_B = new byte[256];
		}

		private void ReleaseManaged()
		{
		}

		private void ReleaseUnmanaged()
		{
		}

		public void SetCLT(int Idx, byte r, byte g, byte b)
		{
			// Idx must lie in 0 to 255 for all three arrays; outside that range the array access
			// throws IndexOutOfRangeException.
			this.m_R[Idx] = r;
			this.m_G[Idx] = g;
			this.m_B[Idx] = b;
		}

		public void SetCLT(int Idx, Color color)
		{
			this.m_R[Idx] = color.R;
			this.m_G[Idx] = color.G;
			this.m_B[Idx] = color.B;
		}

		public void GetCLT(int Idx, ref byte r, ref byte g, ref byte b)
		{
			r = this.m_R[Idx];
			g = this.m_G[Idx];
			b = this.m_B[Idx];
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
