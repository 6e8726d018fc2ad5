using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Elnovex.NXDL.NGR
{
	/// <summary>
	/// Base of the render layers a view draws: m_pLayer is the native layer, zero until
	/// Initialize makes it.
	/// </summary>
	public abstract class NXRenderLayer : IDisposable
	{
		public IntPtr m_pLayer;

		public abstract Int64 GetLayerID();

		public abstract bool Initialize();

		public abstract bool LayerVisible { get; set; }

		~NXRenderLayer()
		{
			Dispose(false);
		}

		private void ReleaseManaged()
		{
			m_pLayer = IntPtr.Zero;
		}

		private void ReleaseUnmanaged()
		{
			m_pLayer = IntPtr.Zero;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseManaged();
			}
			else
			{
				ReleaseUnmanaged();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Base of the arguments a layer's draw events get: m_pNative is the native draw args, and
	/// Graphics draws into the view.
	/// </summary>
	public abstract class NXDrawArgs : IDisposable
	{
		public IntPtr m_pNative;

		public XGraphics Graphics { get; protected set; }

		private void ReleaseManaged()
		{
			Graphics = null;
		}

		private void ReleaseUnmanaged()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseManaged();
			}
			else
			{
				ReleaseUnmanaged();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
