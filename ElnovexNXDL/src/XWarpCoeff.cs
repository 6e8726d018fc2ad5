/*
 * Wraps a native warp-coefficient object held through a pointer: the constructor builds it in
 * native memory, CreateRotation forwards an angle and a centre point to the native call, and
 * disposal destroys and frees it.
 */
using System;
using System.Runtime.InteropServices;

namespace Elnovex.NXDL
{
	public partial class XWarpCoeff : IDisposable
	{
		public unsafe Elnovex.XDL.XWarpCoeff* m_pWC;

		/// <summary>
		/// Allocates 192 bytes and constructs the native object in place; bConstructed makes the
		/// finally block free the memory only if construction throws. A null allocation leaves
		/// m_pWC null.
		/// </summary>
		public unsafe XWarpCoeff()
		{
			Elnovex.XDL.XWarpCoeff* pMemory = (Elnovex.XDL.XWarpCoeff*)Module1.@new(192u);
			bool bConstructed = false;
			Elnovex.XDL.XWarpCoeff* ptr;
			try
			{
				if (pMemory != null)
				{
					ptr = Module1.XWarpCoeff_XWarpCoeff(pMemory);
					bConstructed = true;
				}
				else
				{
					ptr = null;
					bConstructed = true;
				}
			}
			finally
			{
				if (!bConstructed)
				{
					Module1.delete(pMemory);
				}
			}
			this.m_pWC = ptr;
		}

		public unsafe void CreateRotation(double angle, double centerX, double centerY)
		{
			Module1.XWarpCoeff_CreateRotation(this.m_pWC, angle, centerX, centerY);
		}

		private unsafe void ReleaseUnmanaged()
		{
			Elnovex.XDL.XWarpCoeff* ptr = this.m_pWC;
			// Clearing the field before the native destructor runs makes a second Dispose find
			// null and do nothing.
			this.m_pWC = null;
			if (ptr != null)
			{
				Module1.XWarpCoeff_Destruct(ptr);
				Module1.delete((void*)ptr);
			}
		}

		private void ReleaseManaged()
		{
			this.ReleaseUnmanaged();
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches end in ReleaseUnmanaged, since ReleaseManaged only calls it.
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
