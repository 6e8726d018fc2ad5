/*
 * Wraps a native map layer bridge as a managed render layer. Initialize allocates the bridge,
 * keeps the pointer it returns in m_pLayer2 and m_pLayer, and gives native code function pointers
 * to four private delegates. Native callbacks then enter Clear, Render, RenderOrthoMode or
 * WndProc, which build draw arguments and raise the matching public event. Initialize must run
 * before Dispose, since disposing nulls the delegates and Initialize then returns false.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Elnovex.NXDL.NXMilmap
{
	public class NXMilmapLayer : Elnovex.NXDL.NGR.NXRenderLayer
	{
		unsafe public NXMilmapLayerBridge* m_pLayer2;

		/// <summary>
		/// These fields keep the delegates reachable, and a pointer from
		/// GetFunctionPointerForDelegate works only while its delegate is alive.
		/// </summary>
		private NXMilmapLayerRenderEventInner OnRenderInner;
		private NXMilmapLayerRenderEventInner OnOrthoRenderInner;
		private NXMilmapLayerWndProcEventInner OnWndProcInner;
		private NXMilmapLayerClearEventInner OnClearInner;

		unsafe public NXMilmapLayer() 
		{
			IntPtr pLayerPtr = new IntPtr( 0 );									// m_pLayer 為 NXRenderLayer 預設內部變數	
			m_pLayer = pLayerPtr;												// 註冊到 NXRenderLayer 找 Layer 指標的地方
			m_pLayer2 = null;													// 保留給自定 Layer 用的指標，此第規則是為多重繼承預留的

			// 註冊事件
			OnClearInner = new NXMilmapLayerClearEventInner(Clear);				
			OnRenderInner = new NXMilmapLayerRenderEventInner(Render);
			OnOrthoRenderInner = new NXMilmapLayerRenderEventInner(RenderOrthoMode);
			OnWndProcInner = new NXMilmapLayerWndProcEventInner(WndProc);
		}

		unsafe private void InternalDispose()
		{
			ClearEventInner(); 
		}

		private void ClearEventInner()
		{
			// 釋放內部事件
			OnClearInner = null;
			OnRenderInner = null;
			OnOrthoRenderInner = null;
			OnWndProcInner = null;
		}

		/// <summary>
		/// Reads the ID from the bridge, so it returns -1 until Initialize has set m_pLayer2.
		/// </summary>
		unsafe public override Int64 GetLayerID()
		{
			NXMilmapLayerBridge* pMilmap = m_pLayer2;
		
			if ( pMilmap != null )
				return pMilmap->m_nLayerID;
			else
				return (Int64)(-1);
		}
		unsafe public override bool Initialize()
		{
			if ( OnRenderInner == null)
			{
				return false;
			}
			else
			{
				// 註冊底層 Layer
				NXMilmapLayerBridge* pBridge = (NXMilmapLayerBridge *)Marshal.AllocHGlobal(sizeof(NXMilmapLayerBridge));
				// Lets the finally block free the allocation only when InitLayer throws.
				bool bInitialized = false;
				try
				{
					m_pLayer2 = pBridge->InitLayer();
					bInitialized = true;
				}
				finally
				{
					if (!bInitialized)
						Marshal.FreeHGlobal(new IntPtr(pBridge));
				}
				
				// 連結底層事件到該 Layer 內部的事件
				(* m_pLayer2).OnRender = Marshal.GetFunctionPointerForDelegate(OnRenderInner);
				(* m_pLayer2).OnOrthoRender = Marshal.GetFunctionPointerForDelegate(OnOrthoRenderInner);
				(* m_pLayer2).OnWndProc = Marshal.GetFunctionPointerForDelegate(OnWndProcInner);
				(* m_pLayer2).OnClear = Marshal.GetFunctionPointerForDelegate(OnClearInner);
				
				// Set after all four callbacks are wired, so the base class never sees a layer
				// pointer without them.
				m_pLayer = new IntPtr( m_pLayer2 );					// m_pLayer 為 NXRenderLayer 預設內部變數	
				return true;
			}
		}

		#region OnRender 事件
		public event NXMilmapLayerRenderEvent OnRender;

		/// <summary>
		/// Returns the handler's result, or false when nothing subscribed; the three raise methods
		/// below follow the same pattern.
		/// </summary>
		protected bool raise_OnRender(Object sender, NXMilmapDrawArgs e)
		{
			if (OnRender != null)
				return OnRender(sender, e);
			else
				return false;
		}
		#endregion

		/// <summary>
		/// Before Initialize there is no bridge, so the getter reports false and the setter does
		/// nothing.
		/// </summary>
		unsafe public override bool LayerVisible 
		{ 	// bool , 此為直接控制 VisibleFlag
			get
			{
				if (m_pLayer2 == null)
					return false;
				else 
					return m_pLayer2->m_bVisibleFlag; 
			}
			set
			{
				if (m_pLayer2 != null )
				{
					m_pLayer2->m_bVisibleFlag = value;
				}
			}
		}

		#region OnOrthoRender 事件
		public event NXMilmapLayerRenderEvent OnOrthoRender;

		protected bool raise_OnOrthoRender(Object sender, NXMilmapDrawArgs e)
		{
			if (OnOrthoRender != null)
				return OnOrthoRender(sender, e);
			else
				return false;
		}
		#endregion

		#region OnWndProc 事件
		public event NXMilmapLayerWndProcEvent OnWndProc;

		protected bool raise_OnWndProc(Object sender, NXMilmapDrawArgs e, ref Message m)
		{
			if (OnWndProc != null)
				return OnWndProc(sender, e,ref m);
			else
				return false;
		}
		#endregion

		#region OnClear 事件
		public event NXMilmapLayerClearEvent OnClear;

		protected bool raise_OnClear(NXMilmapLayer layer)
		{
			if (OnClear != null)
				return OnClear(layer);
			else
				return false;
		}
		#endregion

		#region internal 事件註冊
		/// <summary>
		/// Each native callback returns true whatever the event handlers return.
		/// </summary>
		private bool Clear()
		{
			raise_OnClear(this);
			return true;
		}
		private bool Render(int nViewAreaID)
		{
			NXMilmapDrawArgs pRenderArgs = new NXMilmapDrawArgs(nViewAreaID);
			raise_OnRender(this, pRenderArgs);
			
			return true;
		}
		private bool RenderOrthoMode(int nViewAreaID)
		{
			NXMilmapDrawArgs pRenderArgs = new NXMilmapDrawArgs(nViewAreaID);
			raise_OnOrthoRender(this, pRenderArgs);
			return true;
		}
		/// <summary>
		/// Copies the native message into a Message; time, cx and cy are not passed on, and changes
		/// a handler makes to m through ref stay on the managed side.
		/// </summary>
		unsafe private bool WndProc( void* hWnd, uint msg, int wParam, int lParam, uint time, int cx, int cy)
		{
			NXMilmapDrawArgs pRenderArgs; 
			{
				Message m = new Message();
				m.HWnd = new IntPtr( hWnd);
				m.Msg = (int) msg;
				m.LParam = new IntPtr(lParam);
				m.WParam = new IntPtr(wParam);
		
				 pRenderArgs = new NXMilmapDrawArgs();
				 raise_OnWndProc(this, pRenderArgs, ref m);
			}
			return true;
		}
		#endregion

		#region Dispose
		// Clean up any resources being used.
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// Both branches null the callback delegates and then call base Dispose in finally, so
			// the base cleanup runs even if clearing throws.
			if( disposing )
			{
				try{ InternalDispose(); }
				finally{ base.Dispose( true ); }
			}
			else
			{
				try{ ClearEventInner(); }
				finally{ base.Dispose(false); } 
			}
		}
		#endregion
	}
}
