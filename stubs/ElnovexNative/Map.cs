// Stand-in for the native map engine that Elnovex.dll wraps (NativeMethods, the Elnovex.XDL.MILMAP
// types, HWND__, NXMilmapLayerBridge). The engine is not rebuilt; this only lets the project's
// code run: views get draw args with their own window ID and neutral values, a view's window
// paints its visible layers through their callbacks with the renderer current, messages reach the
// layers' OnWndProc, and a scale source counts the scales of the XMilmap XML it is made from.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

/// <summary>A native window handle.</summary>
public struct HWND__ { public int unused; }

namespace Elnovex.XDL.GR
{
	/// <summary>
	/// Header shared by the native render layers: kind at 0, visible flag at 9, 64-bit layer ID
	/// at 168.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 176)]
	public unsafe struct XRenderLayer
	{
		[FieldOffset(0)] public int nKind;
		[FieldOffset(9)] public bool bVisible;
		[FieldOffset(168)] public long nLayerID;

		public const int KindGrid = 1, KindBridge = 2, KindImageProcess = 3;
		static long s_nLastLayerID;

		internal static void Init(XRenderLayer* p, int kind)
		{
			p->nKind = kind;
			p->bVisible = true;
			p->nLayerID = ++s_nLastLayerID;
		}
	}
}

namespace Elnovex.XDL.MILMAP
{
	public struct XMilmapEngine { public int nViews; }

	public struct XMilmapScaleSource { public int nScales; }

	[StructLayout(LayoutKind.Explicit, Size = 200)]
	public struct XMilmapLayerGrid { [FieldOffset(0)] public Elnovex.XDL.GR.XRenderLayer header; }

	public struct XMilmapDrawArgs
	{
		public int nWinID;
		public double fDrawingRatio;
		public XVertex2d pixelSizeOrg, pixelSizeCur, pixelCurOrg;
		public double fAzimuthAngDeg;
		public bool bRotatable;
		public XVertex2d geoLL, geoUR, geoLR, geoUL;
		public int nScaleSrcIdx;
		public double col_alpha, col_red, col_green, col_blue;
		public float fBrightness, fSaturation, fContrast;
	}

	public struct XMilmapView
	{
		public XMilmapDrawArgs args;
	}
}

namespace Elnovex.NXDL.NXMilmap
{
	/// <summary>
	/// The native half of a managed NXMilmapLayer: the layer header and the four callbacks, as
	/// function pointers.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 208)]
	public unsafe struct NXMilmapLayerBridge
	{
		[FieldOffset(0)] public Elnovex.XDL.GR.XRenderLayer header;
		[FieldOffset(9)] public bool m_bVisibleFlag;
		[FieldOffset(168)] public long m_nLayerID;
		[FieldOffset(176)] public IntPtr OnRender;
		[FieldOffset(184)] public IntPtr OnOrthoRender;
		[FieldOffset(192)] public IntPtr OnWndProc;
		[FieldOffset(200)] public IntPtr OnClear;

		public NXMilmapLayerBridge* InitLayer()
		{
			fixed (NXMilmapLayerBridge* p = &this)
			{
				*p = default(NXMilmapLayerBridge);
				Elnovex.XDL.GR.XRenderLayer.Init(&p->header, Elnovex.XDL.GR.XRenderLayer.KindBridge);
				return p;
			}
		}
	}
}

public static unsafe class NativeMethods
{
	class View
	{
		public IntPtr hWnd;
		public Control control;
		public PaintEventHandler paint;
		public List<IntPtr> layers = new List<IntPtr>();
	}

	static readonly Dictionary<IntPtr, List<IntPtr>> s_engines = new Dictionary<IntPtr, List<IntPtr>>();
	static readonly Dictionary<IntPtr, View> s_views = new Dictionary<IntPtr, View>();
	static readonly Dictionary<IntPtr, bool[]> s_sources = new Dictionary<IntPtr, bool[]>();
	static readonly Elnovex.XDL.MILMAP.XMilmapDrawArgs* s_pNoArgs = NoArgs();
	static int s_nLastWinID;

	static Elnovex.XDL.MILMAP.XMilmapDrawArgs* NoArgs()
	{
		Elnovex.XDL.MILMAP.XMilmapDrawArgs* p = (Elnovex.XDL.MILMAP.XMilmapDrawArgs*)@new((uint)sizeof(Elnovex.XDL.MILMAP.XMilmapDrawArgs));
		p->nWinID = -1;
		return p;
	}

	public static void* @new(uint size)
	{
		return Module1.@new(size);
	}

	public static void delete(void* p)
	{
		Module1.delete(p);
	}

	public static void glVertex3d(double x, double y, double z)
	{
		Module1.glVertex3d(x, y, z);
	}

	#region engine

	public static Elnovex.XDL.MILMAP.XMilmapEngine* XMilmapEngine_Create()
	{
		Elnovex.XDL.MILMAP.XMilmapEngine* p = (Elnovex.XDL.MILMAP.XMilmapEngine*)@new((uint)sizeof(Elnovex.XDL.MILMAP.XMilmapEngine));
		s_engines[(IntPtr)p] = new List<IntPtr>();
		return p;
	}

	public static void XMilmapEngine_Destroy(Elnovex.XDL.MILMAP.XMilmapEngine* engine)
	{
		if (!s_engines.TryGetValue((IntPtr)engine, out List<IntPtr> views))
			return;
		foreach (IntPtr view in views.ToArray())
			XMilmapEngine_DestoryView(engine, (Elnovex.XDL.MILMAP.XMilmapView*)view);
		s_engines.Remove((IntPtr)engine);
		delete(engine);
	}

	/// <summary>
	/// Makes a view on the window: draw args with a new window ID, and the window's paint draws
	/// the view's layers.
	/// </summary>
	public static Elnovex.XDL.MILMAP.XMilmapView* XMilmapEngine_AddView(Elnovex.XDL.MILMAP.XMilmapEngine* engine, HWND__* hWnd)
	{
		if (!s_engines.TryGetValue((IntPtr)engine, out List<IntPtr> views) || hWnd == null)
			return null;
		Elnovex.XDL.MILMAP.XMilmapView* p = (Elnovex.XDL.MILMAP.XMilmapView*)@new((uint)sizeof(Elnovex.XDL.MILMAP.XMilmapView));
		Elnovex.XDL.MILMAP.XMilmapDrawArgs* args = &p->args;
		args->nWinID = ++s_nLastWinID;
		args->fDrawingRatio = 1.0;
		args->pixelSizeOrg.x = args->pixelSizeOrg.y = 1.0;
		args->pixelSizeCur = args->pixelSizeOrg;
		args->nScaleSrcIdx = -1;
		args->col_alpha = 1.0;
		args->fBrightness = args->fSaturation = args->fContrast = 1.0f;

		int nWinID = args->nWinID;
		View view = new View { hWnd = (IntPtr)hWnd, control = Control.FromHandle((IntPtr)hWnd) };
		view.paint = (s, e) => Render(view, nWinID);
		if (view.control != null)
			view.control.Paint += view.paint;
		s_views[(IntPtr)p] = view;
		views.Add((IntPtr)p);
		engine->nViews = views.Count;
		return p;
	}

	/// <summary>The view leaves the engine and its layers get OnClear.</summary>
	public static bool XMilmapEngine_DestoryView(Elnovex.XDL.MILMAP.XMilmapEngine* engine, Elnovex.XDL.MILMAP.XMilmapView* pView)
	{
		if (!s_engines.TryGetValue((IntPtr)engine, out List<IntPtr> views) || !views.Remove((IntPtr)pView))
			return false;
		View view = s_views[(IntPtr)pView];
		s_views.Remove((IntPtr)pView);
		engine->nViews = views.Count;
		if (view.control != null)
			view.control.Paint -= view.paint;
		foreach (Elnovex.NXDL.NXMilmap.NXMilmapLayerBridge* bridge in Bridges(view))
			if (bridge->OnClear != IntPtr.Zero)
				((delegate* unmanaged[Cdecl]<byte>)bridge->OnClear)();
		return true;
	}

	/// <summary>
	/// Hands a message to the layers of the view whose window it is for. The engine does nothing
	/// with it itself, so it answers false and the message goes on.
	/// </summary>
	public static bool XMilmapEngine_PreTranslateMessage(Elnovex.XDL.MILMAP.XMilmapEngine* engine, HWND__* hWnd, uint msg, int wParam, int lParam)
	{
		if (!s_engines.TryGetValue((IntPtr)engine, out List<IntPtr> views))
			return false;
		foreach (IntPtr p in views)
		{
			View view = s_views[p];
			if (view.hWnd != (IntPtr)hWnd)
				continue;
			System.Drawing.Point cursor = view.control != null ? view.control.PointToClient(Cursor.Position) : Cursor.Position;
			foreach (Elnovex.NXDL.NXMilmap.NXMilmapLayerBridge* bridge in Bridges(view))
				if (bridge->m_bVisibleFlag && bridge->OnWndProc != IntPtr.Zero)
					((delegate* unmanaged[Cdecl]<void*, uint, int, int, uint, int, int, byte>)bridge->OnWndProc)(hWnd, msg, wParam, lParam, (uint)Environment.TickCount, cursor.X, cursor.Y);
		}
		return false;
	}

	static List<IntPtr> BridgeList(View view)
	{
		return view.layers.FindAll(l => ((Elnovex.XDL.GR.XRenderLayer*)l)->nKind == Elnovex.XDL.GR.XRenderLayer.KindBridge);
	}

	static Elnovex.NXDL.NXMilmap.NXMilmapLayerBridge*[] Bridges(View view)
	{
		List<IntPtr> list = BridgeList(view);
		Elnovex.NXDL.NXMilmap.NXMilmapLayerBridge*[] bridges = new Elnovex.NXDL.NXMilmap.NXMilmapLayerBridge*[list.Count];
		for (int i = 0; i < list.Count; i++)
			bridges[i] = (Elnovex.NXDL.NXMilmap.NXMilmapLayerBridge*)list[i];
		return bridges;
	}

	/// <summary>
	/// Draws a view: every visible layer's OnRender, then every visible layer's OnOrthoRender,
	/// with the renderer's OpenGL flag set meanwhile.
	/// </summary>
	static void Render(View view, int nWinID)
	{
		Elnovex.XDL.GR.XDLgrGlobal* renderer = Module1.XDLGR_glR();
		renderer->pOpenGL = 1;
		try
		{
			foreach (bool ortho in new[] { false, true })
				foreach (Elnovex.NXDL.NXMilmap.NXMilmapLayerBridge* bridge in Bridges(view))
				{
					IntPtr callback = ortho ? bridge->OnOrthoRender : bridge->OnRender;
					if (bridge->m_bVisibleFlag && callback != IntPtr.Zero)
						((delegate* unmanaged[Cdecl]<int, byte>)callback)(nWinID);
				}
		}
		finally
		{
			renderer->pOpenGL = 0;
		}
	}

	#endregion

	#region view

	public static void XMilmapView_SetScaleSource(Elnovex.XDL.MILMAP.XMilmapView* pView, Elnovex.XDL.MILMAP.XMilmapScaleSource* pSource)
	{
		if (pView != null)
			pView->args.nScaleSrcIdx = pSource != null && pSource->nScales > 0 ? 0 : -1;
	}

	public static void XMilmapView_AddRenderLayer(Elnovex.XDL.MILMAP.XMilmapView* pView, Elnovex.XDL.GR.XRenderLayer* pLayer)
	{
		if (pLayer != null && s_views.TryGetValue((IntPtr)pView, out View view))
			view.layers.Add((IntPtr)pLayer);
	}

	internal static void RemoveRenderLayer(Elnovex.XDL.GR.XRenderLayer* pLayer)
	{
		foreach (View view in s_views.Values)
			view.layers.Remove((IntPtr)pLayer);
	}

	public static Elnovex.XDL.MILMAP.XMilmapDrawArgs* XMilmapView_GetMilmapDrawArgs(Elnovex.XDL.MILMAP.XMilmapView* pView)
	{
		return pView != null ? &pView->args : s_pNoArgs;
	}

	public static Elnovex.XDL.MILMAP.XMilmapLayerGrid* XMilmapLayerGrid_XMilmapLayerGrid(Elnovex.XDL.MILMAP.XMilmapLayerGrid* p)
	{
		Elnovex.XDL.GR.XRenderLayer.Init(&p->header, Elnovex.XDL.GR.XRenderLayer.KindGrid);
		return p;
	}

	#endregion

	#region draw args

	/// <summary>Asks the window of the view these draw args belong to for a repaint.</summary>
	public static void XMilmapDrawArgs_Invalidate(Elnovex.XDL.MILMAP.XMilmapDrawArgs* args)
	{
		foreach (KeyValuePair<IntPtr, View> view in s_views)
			if (&((Elnovex.XDL.MILMAP.XMilmapView*)view.Key)->args == args && view.Value.control != null)
				view.Value.control.Invalidate();
	}

	public static double XMilmapDrawArgs_GetDrawingRatio(Elnovex.XDL.MILMAP.XMilmapDrawArgs* args)
	{
		return args->fDrawingRatio;
	}

	public static void XMilmapDrawArgs_SetDrawingRatio(Elnovex.XDL.MILMAP.XMilmapDrawArgs* args, double value)
	{
		args->fDrawingRatio = value;
	}

	public static void XMilmapDrawArgs_SetBrightness(Elnovex.XDL.MILMAP.XMilmapDrawArgs* args, float value)
	{
		args->fBrightness = value;
	}

	public static void XMilmapDrawArgs_SetSaturation(Elnovex.XDL.MILMAP.XMilmapDrawArgs* args, float value)
	{
		args->fSaturation = value;
	}

	public static void XMilmapDrawArgs_SetContrast(Elnovex.XDL.MILMAP.XMilmapDrawArgs* args, float value)
	{
		args->fContrast = value;
	}

	#endregion

	#region scale source

	/// <summary>
	/// A scale source from XMilmap XML: one scale for each Scale element, usable when it has a
	/// DataSource. XML that does not parse gives null.
	/// </summary>
	public static Elnovex.XDL.MILMAP.XMilmapScaleSource* XMilmapScaleSource_Create(string xml)
	{
		XmlDocument doc = new XmlDocument();
		try
		{
			doc.LoadXml(xml);
		}
		catch (XmlException)
		{
			return null;
		}
		XmlNodeList scales = doc.SelectNodes("/XMilmap/Scales/Scale");
		bool[] usable = new bool[scales.Count];
		for (int i = 0; i < usable.Length; i++)
			usable[i] = scales[i].SelectNodes("DataSource").Count > 0;
		Elnovex.XDL.MILMAP.XMilmapScaleSource* p = (Elnovex.XDL.MILMAP.XMilmapScaleSource*)@new((uint)sizeof(Elnovex.XDL.MILMAP.XMilmapScaleSource));
		p->nScales = usable.Length;
		s_sources[(IntPtr)p] = usable;
		return p;
	}

	public static void XMilmapScaleSource_Destroy(Elnovex.XDL.MILMAP.XMilmapScaleSource* p)
	{
		if (s_sources.Remove((IntPtr)p))
			delete(p);
	}

	public static int XMilmapScaleSource_GetNumOfScales(Elnovex.XDL.MILMAP.XMilmapScaleSource* p)
	{
		return p->nScales;
	}

	public static bool XMilmapScaleSource_IsScaleUsable(Elnovex.XDL.MILMAP.XMilmapScaleSource* p, int nScaleIndex)
	{
		return s_sources.TryGetValue((IntPtr)p, out bool[] usable) && nScaleIndex >= 0 && nScaleIndex < usable.Length && usable[nScaleIndex];
	}

	#endregion
}
