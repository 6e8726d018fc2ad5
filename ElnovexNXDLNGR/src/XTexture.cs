/*
 * Wraps one native texture pointer. CreateTexture turns a bitmap into a packed RGB or RGBA byte
 * buffer and passes it to the native create call. SendTextureToDevice and FreeTextureInDevice move
 * that texture onto and off the GL device, and Bind uploads it on first use before binding it. The
 * mipmap, alpha, wrap and filter properties are read only by CreateTexture, so they must be set
 * before it. While the pointer is null, each read-only property returns 0, -1 or false. A second
 * class keeps a locked stack of handlers that run when the app domain unloads or the process
 * exits.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Drawing;
namespace Elnovex.NXDL.NGR
{
	public class XTexture : IDisposable
	{
		#region constructor/destructor

		/// <summary>
		/// Starts with no texture. TransparentColor is read only when ApplyAlpha is set.
		/// </summary>
		unsafe public XTexture()
		{
			m_pTexture = null;
			m_bMipmap = false;
			m_eFilterType = eTexFilterType.None;
			m_eWrapType = eTexWrapType.Clamp;
			m_bApplyAlpha = false;
			m_TransparentColor = Color.Black;

		}
		
		/// <summary>
		/// Releases the native texture if Dispose was never called. Dispose suppresses this
		/// finalizer.
		/// </summary>
		unsafe ~XTexture()
		{
			DestroyTexture();
		}

		#endregion
		#region members

		/// <summary>
		/// Null means no texture. Every device call and property checks it first.
		/// </summary>
		unsafe Elnovex.XDL.GR.tagXTexture* m_pTexture;
		bool m_bMipmap;
		bool m_bApplyAlpha;
		System.Drawing.Color m_TransparentColor;
		eTexWrapType m_eWrapType;
		eTexFilterType m_eFilterType;
		#endregion

		#region functions

		unsafe private void DestroyTexture()
		{
			if (m_pTexture != null)
				Module1.XGRT2_Destroy(m_pTexture);
			
			// Nulling the pointer makes a second call do nothing.
			m_pTexture = null;
		}

		/// <summary>
		/// Makes the native texture from a bitmap, replacing any texture held before. With
		/// ApplyAlpha the pixels are RGBA and those of TransparentColor get alpha 0; without it
		/// they are RGB. Mipmap, WrapType and FilterType go with it to the device. A null bitmap
		/// gives false.
		/// </summary>
		unsafe public bool CreateTexture(Bitmap bitmap)
		{
			// Releasing first means a null bitmap or a failed create leaves no old texture behind.
			DestroyTexture();
			if (bitmap == null)
				return false;

			int width = bitmap.Width, height = bitmap.Height, channels = m_bApplyAlpha ? 4 : 3;
			byte[] pixels = new byte[width * height * channels];
			// Locking as Format32bppArgb makes every source pixel four bytes, whatever the
			// bitmap's own format.
			System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height),
				System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			try
			{
				for (int y = 0; y < height; y++)
				{
					// Uses Stride rather than width * 4 because rows can be padded.
					byte* row = (byte*)data.Scan0 + y * data.Stride;
					for (int x = 0; x < width; x++)
					{
						// The locked bytes lie in memory as blue, green, red, alpha.
						byte b = row[x * 4], g = row[x * 4 + 1], r = row[x * 4 + 2], a = row[x * 4 + 3];
						// With width 3 and 4 channels, pixel x 1, y 1 starts at (1 * 3 + 1) * 4 =
						// 16.
						int i = (y * width + x) * channels;
						pixels[i] = r;
						pixels[i + 1] = g;
						pixels[i + 2] = b;
						// Compares only red, green and blue; any other pixel keeps its source
						// alpha.
						if (m_bApplyAlpha)
							pixels[i + 3] = (r == m_TransparentColor.R && g == m_TransparentColor.G && b == m_TransparentColor.B) ? (byte)0 : a;
					}
				}
			}
			finally
			{
				bitmap.UnlockBits(data);
			}

			fixed (byte* p = pixels)
			{
				// The fixed block pins the buffer only for the create call.
				m_pTexture = Module1.XGRT2_Create(p, width, height, channels, m_bMipmap, (int)m_eWrapType, (int)m_eFilterType);
			}
			return m_pTexture != null;
		}

		unsafe public bool SendTextureToDevice()
		{
			if (m_pTexture == null)
				return false;
			// An already sent texture returns true without checking the renderer.
			if (m_pTexture->bSent == 0)
			{
				// Uploading needs the global renderer with a nonzero GL context.
				Elnovex.XDL.GR.XDLgrGlobal* pRenderer = Module1.XDLGR_glR();
				if (pRenderer == null)
					return false;
				if (pRenderer->pOpenGL == 0)
					return false;

				if (Module1.XGRT2_SendTextureToDevice(m_pTexture, false, 0) == false)
					return false;
			}
			return true;
		}

		unsafe public bool FreeTextureInDevice()
		{
			if (m_pTexture == null)
				return false;
			// A texture that was never sent counts as freed.
			if (m_pTexture->bSent != 0)
			{
				Elnovex.XDL.GR.XDLgrGlobal* pRenderer = Module1.XDLGR_glR();
				if (pRenderer == null)
					return false;
				if (pRenderer->pOpenGL == 0)
					return false;

				if (Module1.XGRT2_FreeTextureInDevice(m_pTexture) == false)
					return false;
			}
			return true;
		}

		unsafe public bool Bind()
		{
			if (m_pTexture == null)
				return false;
			// Bind uploads lazily, so a caller can skip SendTextureToDevice.
			if (m_pTexture->bSent == 0)
				if (this.SendTextureToDevice() == false)
					return false;

			Module1.glBindTexture((uint)OpenGL.eGLTexTarget.TEXTURE_2D, (uint)m_pTexture->texid);
			return true;
		}
		#endregion

		#region properties

		/// <summary>
		/// Changing these after CreateTexture has no effect until the texture is created again.
		/// </summary>
		public bool Mipmap {get {return m_bMipmap;} set { m_bMipmap = value;}}
		public bool ApplyAlpha { get { return m_bApplyAlpha;} set{ m_bApplyAlpha = value;}}
		public System.Drawing.Color TransparentColor { get { return m_TransparentColor; } set { m_TransparentColor = value; }}
		public eTexWrapType WrapType { get { return m_eWrapType; } set { m_eWrapType = value; } }
		public eTexFilterType FilterType { get { return m_eFilterType; } set { m_eFilterType = value; } }

		unsafe public int Width { get { return m_pTexture == null ? 0 : m_pTexture->width; } }
		unsafe public int Height { get { return m_pTexture == null ? 0 : m_pTexture->height; } }
		/// <summary>
		/// Returns -1 with no texture so it is not mistaken for an id.
		/// </summary>
		unsafe public int GLTextureID { get { return m_pTexture == null ? -1 : m_pTexture->texid; } }
		unsafe public bool Loaded { get { return m_pTexture != null; } }
		unsafe public bool InDevice { get { return m_pTexture != null && m_pTexture->bSent != 0; } }
		unsafe public int DataSize { get { return m_pTexture == null ? 0 : m_pTexture->texsize; } }
		unsafe public int Pixelformat { get { return m_pTexture == null ? 0 : m_pTexture->pixelformat; } }
		#endregion

		#region IDisposable Members
		unsafe private void DestroyRenderer()
		{
			if (m_pTexture != null)
				Module1.XGRT2_Destroy(m_pTexture);

			m_pTexture = null;
		}
		[HandleProcessCorruptedStateExceptions()]
		protected virtual unsafe void Dispose(bool disposing)
		{
			if (disposing)
			{ // destroy unmanaged items:
				if (m_pTexture != null)
					Module1.XGRT2_Destroy(m_pTexture);

				m_pTexture = null;
			}
			else
			{ // unmanaged only
				DestroyRenderer();
			}
		}


		public void Dispose()
		{
			Dispose(true);
			// Stops the finalizer from running after the texture is released here.
			GC.SuppressFinalize(this);
		}
		#endregion
	} // end of class XTexture
} // end of namespace

namespace CrtImplementationDetails
{
	using Elnovex;
	using Elnovex.NXDL;
	using System;
	using System.Collections;
	using System.CodeDom.Compiler;
	using System.Diagnostics.CodeAnalysis;
	using System.Diagnostics.Tracing;
	using System.IO.Compression;
	using System.Resources;
	using System.Runtime;
	using System.Runtime.CompilerServices;
	using System.Runtime.ConstrainedExecution;
	using System.Runtime.ExceptionServices;
	using System.Runtime.Versioning;
	using System.Runtime.InteropServices.ComTypes;
	using System.Security;
	using System.Threading;

	/// <summary>
	/// A single instance holds the handlers to run at domain unload or process exit.
	/// </summary>
	internal class ModuleUninitializer : Stack
	{
		[SecurityCritical]
		private static object @lock = new object();

		[SecurityCritical]
		internal static ModuleUninitializer _ModuleUninitializer;

		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler value = new EventHandler(this.SingletonDomainUnload);

			// Subscribing to both events runs the handlers whichever of the two ends the domain.
			AppDomain.CurrentDomain.DomainUnload += value;
			AppDomain.CurrentDomain.ProcessExit += value;
		}

		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool lockTaken = false;

			try
			{
				Monitor.Enter(@lock, ref lockTaken);
				// Prepares the handler ahead of time so it can run while the domain unloads.
				RuntimeHelpers.PrepareDelegate(handler);
				Push(handler);
			}
			finally
			{
				if (lockTaken)
					Monitor.Exit(@lock);
			}
		}

		[PrePrepareMethod]
		[SecurityCritical]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool lockTaken = false;

			try
			{
				Monitor.Enter(@lock, ref lockTaken);
				// A Stack enumerates last pushed first, so handlers run in reverse order of
				// adding.
				foreach (EventHandler handler in this)
					handler(source, arguments);
			}
			finally
			{
				if (lockTaken)
					Monitor.Exit(@lock);
			}
		}

		[SecurityCritical]
		static ModuleUninitializer()
		{
			// The static constructor creates the one instance and subscribes it to the events.
			ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
		}
	}

	[Serializable]
	internal class OpenMPWithMultipleAppdomainsException : Exception
	{
		protected OpenMPWithMultipleAppdomainsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		public OpenMPWithMultipleAppdomainsException()
		{
		}
	}
}
