// Stand-in for the native image-process layer of the map engine (XImageProcessLayer and its
// shader switch, Module1.XImageProcessLayer_EnableShaderAlgorithm): a render layer with the
// visible flag at byte 9 and the 64-bit layer ID at byte 168 that keeps the switch's state. It
// processes no image.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Elnovex.XDL.MILMAP
{
	[StructLayout(LayoutKind.Explicit, Size = 184)]
	public struct XImageProcessLayer
	{
		[FieldOffset(0)] public Elnovex.XDL.GR.XRenderLayer header;
		[FieldOffset(176)] public bool bShaderAlgorithm;
	}
}

public static unsafe partial class Module1
{
	static readonly HashSet<IntPtr> s_imageProcessLayers = new HashSet<IntPtr>();

	public static Elnovex.XDL.MILMAP.XImageProcessLayer* XImageProcessLayer_Create()
	{
		Elnovex.XDL.MILMAP.XImageProcessLayer* p = (Elnovex.XDL.MILMAP.XImageProcessLayer*)@new((uint)sizeof(Elnovex.XDL.MILMAP.XImageProcessLayer));
		Elnovex.XDL.GR.XRenderLayer.Init(&p->header, Elnovex.XDL.GR.XRenderLayer.KindImageProcess);
		s_imageProcessLayers.Add((IntPtr)p);
		return p;
	}

	/// <summary>Takes the layer off the views that draw it and frees it.</summary>
	public static void XImageProcessLayer_Destroy(Elnovex.XDL.MILMAP.XImageProcessLayer* p)
	{
		if (!s_imageProcessLayers.Remove((IntPtr)p))
			return;
		NativeMethods.RemoveRenderLayer((Elnovex.XDL.GR.XRenderLayer*)p);
		delete(p);
	}

	/// <summary>Turns the layer's shader algorithm on or off; true for a layer made here.</summary>
	public static bool XImageProcessLayer_EnableShaderAlgorithm(Elnovex.XDL.MILMAP.XImageProcessLayer* p, bool bEnable)
	{
		if (!s_imageProcessLayers.Contains((IntPtr)p))
			return false;
		p->bShaderAlgorithm = bEnable;
		return true;
	}
}
