using System;
using System.Runtime.InteropServices;

namespace Elnovex.NXDL
{
	public partial class XGrid : IDisposable
	{
		public unsafe Elnovex.XDL.XGrid* m_pGrid;

		public unsafe Elnovex.XDL.XGrid* m_pGridTmp;

		/// <summary>
		/// Allocates 64 bytes and constructs the native grid in place; the flag frees the memory
		/// only if construction throws. m_pGridTmp keeps its default null.
		/// </summary>
		public unsafe XGrid(int RSize, int CSize, eDataType dataType)
		{
			Elnovex.XDL.XGrid* ptr2 = (Elnovex.XDL.XGrid*)Module1.@new(64u);
			bool flag = false;
			Elnovex.XDL.XGrid* ptr;
			try
			{
				if (ptr2 != null)
				{
					ptr = Module1.bhl(ptr2, RSize, CSize, (int)dataType);
					flag = true;
				}
				else
				{
					ptr = null;
					flag = true;
				}
			}
			finally
			{
				if (!flag)
				{
					Module1.delete((void*)ptr2);
				}
			}
			this.m_pGrid = ptr;
		}

		public unsafe XGrid()
		{
			Elnovex.XDL.XGrid* ptr2 = (Elnovex.XDL.XGrid*)Module1.@new(64u);
			bool flag = false;
			Elnovex.XDL.XGrid* ptr;
			try
			{
				if (ptr2 != null)
				{
					ptr = Module1.bhl(ptr2);
					flag = true;
				}
				else
				{
					ptr = null;
					flag = true;
				}
			}
			finally
			{
				if (!flag)
				{
					Module1.delete((void*)ptr2);
				}
			}
			this.m_pGrid = ptr;
			this.m_pGridTmp = null;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Reform(int RSize, int CSize)
		{
			return Module1.bhn(this.m_pGrid, RSize, CSize);
		}

		/// <summary>
		/// gridNew is always a new grid, assigned before the native call, so it is non-null even
		/// when false is returned.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Subset(out XGrid gridNew, int R1, int R2, int C1, int C2)
		{
			XGrid xGrid = new XGrid();
			gridNew = xGrid;
			return Module1.bhk(this.m_pGrid, xGrid.m_pGrid, R1, R2, C1, C2);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool FlipVert(out XGrid gridNew)
		{
			XGrid xGrid = new XGrid();
			gridNew = xGrid;
			return Module1.bhj(this.m_pGrid, xGrid.m_pGrid);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool FlipHorz(out XGrid gridNew)
		{
			XGrid xGrid = new XGrid();
			gridNew = xGrid;
			return Module1.bhi(this.m_pGrid, xGrid.m_pGrid);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool GetRowVector(out XGrid gridNew, int Row)
		{
			Elnovex.XDL.XGrid* ptr = this.m_pGrid;
			XGrid xGrid = new XGrid();
			gridNew = xGrid;
			// Row and column bounds are inclusive: with CSize 100 the row covers columns 0 to 99.
			int cSize = *(int*)((byte*)ptr + 16);
			return Module1.bhk(ptr, xGrid.m_pGrid, Row, Row, 0, cSize - 1);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool GetColVector(out XGrid gridNew, int Col)
		{
			Elnovex.XDL.XGrid* ptr = this.m_pGrid;
			XGrid xGrid = new XGrid();
			gridNew = xGrid;
			// RSize is read from byte offset 12, so the column covers rows 0 to RSize - 1.
			int rSize = *(int*)((byte*)ptr + 12);
			return Module1.bhk(ptr, xGrid.m_pGrid, 0, rSize - 1, Col, Col);
		}

		/// <summary>
		/// Module1.aqm is passed for the remaining three arguments.
		/// </summary>
		public unsafe void FillValue(double val)
		{
			Elnovex.XDL.XGrid* ptr = this.m_pGrid;
			double value = val;
			double value2 = Module1.aqm;
			Module1.bck(ptr, value, value2, value2, Module1.aqm);
		}

		/// <summary>
		/// RSize, CSize and DataType read byte offsets 12, 16 and 20, which must match the native
		/// grid layout.
		/// </summary>
		public unsafe int RSize
		{
			get
			{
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
