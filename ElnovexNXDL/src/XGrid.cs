/*
 * Wraps a native grid of RSize rows by CSize columns with a data type, owning a pointer to it that
 * each method forwards to a Module1 function. The size and type are read straight from fixed byte
 * offsets in the native object. Subset, the flips and the row and column getters each create a
 * fresh empty XGrid as output and let the native call fill it; the caller owns that result and
 * disposes it. Disposal destroys and frees the native grid once.
 */
using System;
using System.Runtime.InteropServices;

namespace Elnovex.NXDL
{
	public partial class XGrid : IDisposable
	{
		public unsafe Elnovex.XDL.XGrid* m_pGrid;

		public unsafe Elnovex.XDL.XGrid* m_pGridTmp;

		/// <summary>
		/// Allocates 64 bytes and constructs the native grid in place; bConstructed lets the finally
		/// block free the memory only if construction throws. m_pGridTmp keeps its default null.
		/// </summary>
		public unsafe XGrid(int RSize, int CSize, eDataType dataType)
		{
			Elnovex.XDL.XGrid* pMemory = (Elnovex.XDL.XGrid*)Module1.@new(64u);
			bool bConstructed = false;
			Elnovex.XDL.XGrid* ptr;
			try
			{
				if (pMemory != null)
				{
					// The native constructor runs inside the 64-byte block allocated above; a null
					// allocation leaves m_pGrid null.
					ptr = Module1.XGrid_XGrid(pMemory, RSize, CSize, (int)dataType);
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
			this.m_pGrid = ptr;
		}

		public unsafe XGrid()
		{
			Elnovex.XDL.XGrid* pMemory = (Elnovex.XDL.XGrid*)Module1.@new(64u);
			bool bConstructed = false;
			Elnovex.XDL.XGrid* ptr;
			try
			{
				if (pMemory != null)
				{
					ptr = Module1.XGrid_XGrid(pMemory);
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
			this.m_pGrid = ptr;
			this.m_pGridTmp = null;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Reform(int RSize, int CSize)
		{
			return Module1.XGrid_Reform(this.m_pGrid, RSize, CSize);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Subset(out XGrid gridNew, int R1, int R2, int C1, int C2)
		{
			// gridNew is assigned before the native call, so it exists even when the call returns
			// false.
			gridNew = new XGrid();
			return Module1.XGrid_Subset(this.m_pGrid, gridNew.m_pGrid, R1, R2, C1, C2);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool FlipVert(out XGrid gridNew)
		{
			gridNew = new XGrid();
			return Module1.XGrid_FlipVert(this.m_pGrid, gridNew.m_pGrid);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool FlipHorz(out XGrid gridNew)
		{
			gridNew = new XGrid();
			return Module1.XGrid_FlipHorz(this.m_pGrid, gridNew.m_pGrid);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool GetRowVector(out XGrid gridNew, int Row)
		{
			gridNew = new XGrid();
			// Row and column bounds are inclusive, so for a 5-column grid and Row 2 this asks for
			// rows 2 to 2 and columns 0 to 4.
			return Module1.XGrid_Subset(this.m_pGrid, gridNew.m_pGrid, Row, Row, 0, this.CSize - 1);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool GetColVector(out XGrid gridNew, int Col)
		{
			gridNew = new XGrid();
			// The column covers rows 0 to RSize - 1.
			return Module1.XGrid_Subset(this.m_pGrid, gridNew.m_pGrid, 0, this.RSize - 1, Col, Col);
		}

		/// <summary>
		/// Module1.XGrid_UnsetFillValue is passed for the remaining three arguments.
		/// </summary>
		public unsafe void FillValue(double val)
		{
			Module1.XGrid_FillValue(this.m_pGrid, val, Module1.XGrid_UnsetFillValue, Module1.XGrid_UnsetFillValue, Module1.XGrid_UnsetFillValue);
		}

		public unsafe int RSize
		{
			get
			{
				// Offsets 12, 16 and 20 follow the native layout of XGrid and must change together
				// with it.
				return *(int*)((byte*)this.m_pGrid + 12);
			}
		}

		public unsafe int CSize
		{
			get
			{
				return *(int*)((byte*)this.m_pGrid + 16);
			}
		}

		public unsafe eDataType DataType
		{
			get
			{
				return (eDataType)(*(int*)((byte*)this.m_pGrid + 20));
			}
		}

		private unsafe void ReleaseUnmanaged()
		{
			Elnovex.XDL.XGrid* ptr = this.m_pGrid;
			// The field is cleared before the native destructor runs, so a second Dispose finds
			// null and does nothing.
			this.m_pGrid = null;
			if (ptr != null)
			{
				Module1.XGrid_Destruct(ptr);
				Module1.delete((void*)ptr);
			}
		}

		private void ReleaseManaged()
		{
			this.ReleaseUnmanaged();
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
