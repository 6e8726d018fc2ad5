/*
 * Declares the callback signatures for map-view keyboard and mouse input and for layer clear,
 * render and window-message events. Every bool-returning delegate marshals its result as a
 * one-byte value (U1) for native callers. The public forms carry managed senders and argument
 * objects, while the internal Inner forms carry only plain integers or a raw window handle with
 * message fields.
 */
namespace Elnovex.NXDL.NXMilmap;

using global::Elnovex.XDL.MILMAP;
using global::System;
using global::System.ComponentModel;
using global::System.Runtime.InteropServices;
using global::System.Windows.Forms;

[return: MarshalAs(UnmanagedType.U1)]
public delegate bool NXMilMapView_Event_Keyboard(NXMilmapView sender, KeyEventArgs e);

[return: MarshalAs(UnmanagedType.U1)]
public delegate bool NXMilMapView_Event_Mouse(NXMilmapView sender, MouseEventArgs e);

[return: MarshalAs(UnmanagedType.U1)]
public delegate bool NXMilmapLayerClearEvent(NXMilmapLayer layer);

[return: MarshalAs(UnmanagedType.U1)]
internal delegate bool NXMilmapLayerClearEventInner();

[return: MarshalAs(UnmanagedType.U1)]
public delegate bool NXMilmapLayerRenderEvent(object sender, NXMilmapDrawArgs e);

[return: MarshalAs(UnmanagedType.U1)]
internal delegate bool NXMilmapLayerRenderEventInner(int nViewAreaID);

[return: MarshalAs(UnmanagedType.U1)]
public delegate bool NXMilmapLayerWndProcEvent(object sender, NXMilmapDrawArgs e, ref Message m);

[return: MarshalAs(UnmanagedType.U1)]
internal unsafe delegate bool NXMilmapLayerWndProcEventInner(void* hWnd, uint msg, int wParam, int lParam, uint time, int cx, int cy);

/// <summary>
/// Takes no arguments and returns nothing, so it needs no marshaling attribute.
/// </summary>
public delegate void NXMilmapView_RenderEvent();
