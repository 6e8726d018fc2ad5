/*
 * Represents a ground control point that pairs a 2D image coordinate with a 3D reference
 * coordinate, plus an ID and a Used flag. It can be built empty, copied from another instance, or
 * read from a native tagXGCP struct through a pointer, and op_Assign copies one point's values
 * into an existing one.
 */
using Elnovex.XDL;
using System;
using System.Runtime.InteropServices;

namespace Elnovex.NXDL
{
	public class XGCP : IDisposable
	{
		private XVertex2d m_imgCoord;

		private XVertex3d m_refCoord;

		private bool m_Used;

		private int m_ID;

		public XGCP(XGCP other)
		{
			this.m_ID = other.m_ID;
			this.m_imgCoord = new XVertex2d(other.m_imgCoord);
			this.m_refCoord = new XVertex3d(other.m_refCoord);
			this.m_Used = other.m_Used;
		}

		/// <summary>
		/// pObj must point to a valid native struct; its used field counts as true for any non-zero
		/// value.
		/// </summary>
		public unsafe XGCP(tagXGCP* pObj)
		{
			this.m_imgCoord = new XVertex2d();
			this.m_refCoord = new XVertex3d();
			this.m_ID = pObj->ID;
			this.m_imgCoord.x = pObj->imgCoord.x;
			this.m_imgCoord.y = pObj->imgCoord.y;
			this.m_refCoord.x = pObj->refCoord.x;
			this.m_refCoord.y = pObj->refCoord.y;
			this.m_refCoord.z = pObj->refCoord.z;
			this.m_Used = pObj->used != 0;
		}

		public XGCP()
		{
			// A new point starts as used, with ID 0.
			this.m_Used = true;
			this.m_ID = 0;
			this.m_imgCoord = new XVertex2d();
			this.m_refCoord = new XVertex3d();
		}

		private void ReleaseManaged()
		{
		}

		private void ReleaseUnmanaged()
		{
		}

		public XGCP op_Assign(XGCP other)
		{
			this.m_ID = other.m_ID;
			// The image vertex is updated in place while the reference vertex is replaced by a new
			// one; returning this lets assignments chain.
			this.m_imgCoord.x = other.m_imgCoord.x;
			this.m_imgCoord.y = other.m_imgCoord.y;
			this.m_refCoord = new XVertex3d();
			this.m_refCoord.x = other.m_refCoord.x;
			this.m_refCoord.y = other.m_refCoord.y;
			this.m_refCoord.z = other.m_refCoord.z;
			this.m_Used = other.m_Used;
			return this;
		}

		public XVertex2d imgCoord
		{
			get
			{
				return this.m_imgCoord;
			}
			set
			{
				this.m_imgCoord = value;
			}
		}

		public XVertex3d refCoord
		{
			get
			{
				return this.m_refCoord;
			}
			set
			{
				this.m_refCoord = value;
			}
		}

		public bool Used
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_Used;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.m_Used = value;
			}
		}

		public int ID
		{
			get
			{
				return this.m_ID;
			}
			set
			{
				this.m_ID = value;
			}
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
