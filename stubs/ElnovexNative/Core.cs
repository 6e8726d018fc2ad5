// Stand-in for the native core library (the unmanaged part that ElnovexNXDL wraps): its structs,
// with the byte layouts the managed code reads, and its entry points, doing the work in managed
// code on memory from the process heap. Only what the wrappers call is here.
using System;
using System.Runtime.InteropServices;

namespace Elnovex.XDL
{
	/// <summary>Two doubles: x, y.</summary>
	public struct XVertex2d { public double x, y; }

	/// <summary>Three doubles: x, y, z.</summary>
	public struct XVertex3d { public double x, y, z; }

	/// <summary>Four doubles: x, y, z, w.</summary>
	public struct XVertex4d { public double x, y, z, w; }

	/// <summary>Two ints: x, y.</summary>
	public struct XVertex2i { public int x, y; }

	public struct XAngle { public double rad; }

	public struct XGeoPoint { public double lon, lat, hgt; }

	public struct tagXGCP
	{
		public XVertex2d imgCoord;
		public XVertex3d refCoord;
		public int used;
		public int ID;
	}

	public struct tagXHitFlag { public int Flag, Index; }

	/// <summary>
	/// A grid of RSize x CSize cells of DataType, row after row in Data.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 64)]
	public unsafe struct XGrid
	{
		[FieldOffset(12)] public int RSize;
		[FieldOffset(16)] public int CSize;
		[FieldOffset(20)] public int DataType;
		[FieldOffset(24)] public int CellSize;
		[FieldOffset(32)] public byte* Data;
	}

	/// <summary>
	/// First-order warp: x' = a[0] + a[1] x + a[2] y, y' = b[0] + b[1] x + b[2] y.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 192)]
	public unsafe struct XWarpCoeff
	{
		public fixed double a[10];
		public fixed double b[10];
		public int nOrder;
	}

	/// <summary>
	/// The percent thread: valid flag at 4, running flag at 8, percent range at 20 and 24,
	/// priority at 28.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 32)]
	public struct XThread
	{
		[FieldOffset(4)] public int bValid;
		[FieldOffset(8)] public int bRunning;
		[FieldOffset(20)] public int nMin;
		[FieldOffset(24)] public int nMax;
		[FieldOffset(28)] public int nPriority;
	}

	/// <summary>A native object with a lock count; an unlocked object may be released.</summary>
	public struct XObject { public int nLock; }

	public enum eVCType
	{
		VC_DISPLAYBASE = 1,
		VC_DISPLAYLAYER = 2,
	}

	public static unsafe class xObject
	{
		public static void UnlockXObject(XObject* pObj)
		{
			if (pObj != null && pObj->nLock > 0)
				pObj->nLock--;
		}

		public static void ReleaseXObject(XObject* pObj)
		{
			Module1.delete(pObj);
		}
	}
}

public static unsafe partial class Module1
{
	/// <summary>Value of an unset fill channel: such a channel takes the first value.</summary>
	public static readonly double XGrid_UnsetFillValue = double.NaN;

	public static void* @new(uint size)
	{
		byte* p = (byte*)Marshal.AllocHGlobal((int)size);
		for (uint i = 0; i < size; i++)
			p[i] = 0;
		return p;
	}

	public static void delete(void* p)
	{
		if (p != null)
			Marshal.FreeHGlobal((IntPtr)p);
	}

	public static void XGeoPoint_XGeoPoint(Elnovex.XDL.XGeoPoint* dest, double lon, double lat, double hgt)
	{
		dest->lon = lon;
		dest->lat = lat;
		dest->hgt = hgt;
	}

	#region XWarpCoeff

	public static Elnovex.XDL.XWarpCoeff* XWarpCoeff_XWarpCoeff(Elnovex.XDL.XWarpCoeff* p)
	{
		*p = default(Elnovex.XDL.XWarpCoeff);
		p->a[1] = 1.0;
		p->b[2] = 1.0;
		p->nOrder = 1;
		return p;
	}

	public static void XWarpCoeff_Destruct(Elnovex.XDL.XWarpCoeff* p)
	{
	}

	/// <summary>Rotation by angle (radians) about (centerX, centerY).</summary>
	public static void XWarpCoeff_CreateRotation(Elnovex.XDL.XWarpCoeff* p, double angle, double centerX, double centerY)
	{
		double c = Math.Cos(angle), s = Math.Sin(angle);
		*p = default(Elnovex.XDL.XWarpCoeff);
		p->a[0] = centerX - c * centerX + s * centerY;
		p->a[1] = c;
		p->a[2] = -s;
		p->b[0] = centerY - s * centerX - c * centerY;
		p->b[1] = s;
		p->b[2] = c;
		p->nOrder = 1;
	}

	#endregion

	#region XThread

	public static Elnovex.XDL.XThread* XThread_XThread(Elnovex.XDL.XThread* p)
	{
		*p = default(Elnovex.XDL.XThread);
		p->bValid = 1;
		p->nMax = 100;
		return p;
	}

	public static void XThread_Destruct(Elnovex.XDL.XThread* p)
	{
		p->bValid = 0;
		p->bRunning = 0;
	}

	public static bool XThread_Resume(Elnovex.XDL.XThread* p)
	{
		if (p == null || p->bValid == 0)
			return false;
		p->bRunning = 1;
		return true;
	}

	public static bool XThread_Terminate(Elnovex.XDL.XThread* p)
	{
		if (p == null || p->bValid == 0)
			return false;
		p->bRunning = 0;
		return true;
	}

	public static void XThread_SetPriority(Elnovex.XDL.XThread* p, int priority)
	{
		if (p != null)
			p->nPriority = priority;
	}

	#endregion

	#region XGrid

	// Per data type, in the order of eDataType: the size of one component and the components in
	// a cell. Component kinds: 0 byte, 1 sbyte, 2 ushort, 3 short, 4 uint, 5 int, 6 float, 7 double.
	static readonly int[] s_componentKind = { 0, 1, 2, 3, 4, 5, 6, 7, 0, 1, 2, 3, 4, 5, 6, 7, 0, 0, 0, 0, 0, 0, 0, 2, 2, 2, 2, 2, 2 };
	static readonly int[] s_componentCount = { 1, 1, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2, 2, 2, 1, 3, 3, 4, 4, 4, 4, 1, 1, 1, 1, 1, 1 };
	static readonly int[] s_kindSize = { 1, 1, 2, 2, 4, 4, 4, 8 };

	static bool Allocate(Elnovex.XDL.XGrid* p, int rSize, int cSize, int dataType)
	{
		if (rSize < 0 || cSize < 0 || dataType < 0 || dataType >= s_componentKind.Length)
			return false;
		p->RSize = rSize;
		p->CSize = cSize;
		p->DataType = dataType;
		p->CellSize = s_kindSize[s_componentKind[dataType]] * s_componentCount[dataType];
		p->Data = (byte*)@new((uint)(rSize * cSize * p->CellSize));
		return true;
	}

	public static Elnovex.XDL.XGrid* XGrid_XGrid(Elnovex.XDL.XGrid* p)
	{
		*p = default(Elnovex.XDL.XGrid);
		Allocate(p, 0, 0, 0);
		return p;
	}

	public static Elnovex.XDL.XGrid* XGrid_XGrid(Elnovex.XDL.XGrid* p, int rSize, int cSize, int dataType)
	{
		*p = default(Elnovex.XDL.XGrid);
		if (!Allocate(p, rSize, cSize, dataType))
			Allocate(p, 0, 0, 0);
		return p;
	}

	public static void XGrid_Destruct(Elnovex.XDL.XGrid* p)
	{
		delete(p->Data);
		p->Data = null;
		p->RSize = p->CSize = 0;
	}

	/// <summary>New size, keeping the cells that lie inside both sizes.</summary>
	public static bool XGrid_Reform(Elnovex.XDL.XGrid* p, int rSize, int cSize)
	{
		if (p == null || rSize < 0 || cSize < 0)
			return false;
		Elnovex.XDL.XGrid old = *p;
		Allocate(p, rSize, cSize, old.DataType);
		int rows = Math.Min(rSize, old.RSize), bytes = Math.Min(cSize, old.CSize) * old.CellSize;
		for (int r = 0; r < rows; r++)
			Buffer.MemoryCopy(old.Data + r * old.CSize * old.CellSize, p->Data + r * cSize * p->CellSize, bytes, bytes);
		delete(old.Data);
		return true;
	}

	/// <summary>Rows r1 to r2 and columns c1 to c2, bounds included.</summary>
	public static bool XGrid_Subset(Elnovex.XDL.XGrid* src, Elnovex.XDL.XGrid* dst, int r1, int r2, int c1, int c2)
	{
		if (src == null || dst == null || r1 < 0 || c1 < 0 || r2 < r1 || c2 < c1 || r2 >= src->RSize || c2 >= src->CSize)
			return false;
		XGrid_Destruct(dst);
		Allocate(dst, r2 - r1 + 1, c2 - c1 + 1, src->DataType);
		int bytes = dst->CSize * dst->CellSize;
		for (int r = r1; r <= r2; r++)
			Buffer.MemoryCopy(src->Data + (r * src->CSize + c1) * src->CellSize, dst->Data + (r - r1) * bytes, bytes, bytes);
		return true;
	}

	static bool Flip(Elnovex.XDL.XGrid* src, Elnovex.XDL.XGrid* dst, bool vertical)
	{
		if (src == null || dst == null)
			return false;
		XGrid_Destruct(dst);
		Allocate(dst, src->RSize, src->CSize, src->DataType);
		int cell = src->CellSize;
		for (int r = 0; r < src->RSize; r++)
			for (int c = 0; c < src->CSize; c++)
			{
				int rTo = vertical ? src->RSize - 1 - r : r, cTo = vertical ? c : src->CSize - 1 - c;
				Buffer.MemoryCopy(src->Data + (r * src->CSize + c) * cell, dst->Data + (rTo * src->CSize + cTo) * cell, cell, cell);
			}
		return true;
	}

	/// <summary>Flip vertically: the first row becomes the last.</summary>
	public static bool XGrid_FlipVert(Elnovex.XDL.XGrid* src, Elnovex.XDL.XGrid* dst)
	{
		return Flip(src, dst, true);
	}

	/// <summary>Flip horizontally: the first column becomes the last.</summary>
	public static bool XGrid_FlipHorz(Elnovex.XDL.XGrid* src, Elnovex.XDL.XGrid* dst)
	{
		return Flip(src, dst, false);
	}

	/// <summary>Fill every cell: component i takes value i, or v0 where that value is XGrid_UnsetFillValue.</summary>
	public static void XGrid_FillValue(Elnovex.XDL.XGrid* p, double v0, double v1, double v2, double v3)
	{
		double[] values = { v0, v1, v2, v3 };
		int kind = s_componentKind[p->DataType], count = s_componentCount[p->DataType], size = s_kindSize[kind];
		for (int cell = 0; cell < p->RSize * p->CSize; cell++)
			for (int i = 0; i < count; i++)
			{
				double v = double.IsNaN(values[i]) ? v0 : values[i];
				byte* at = p->Data + cell * p->CellSize + i * size;
				switch (kind)
				{
					case 0: *at = (byte)v; break;
					case 1: *(sbyte*)at = (sbyte)v; break;
					case 2: *(ushort*)at = (ushort)v; break;
					case 3: *(short*)at = (short)v; break;
					case 4: *(uint*)at = (uint)v; break;
					case 5: *(int*)at = (int)v; break;
					case 6: *(float*)at = (float)v; break;
					default: *(double*)at = v; break;
				}
			}
	}

	#endregion
}
