namespace Elnovex.NXDL
{
	/// <summary>
	/// Cell types of a grid; the values are the native core's type codes.
	/// </summary>
	public enum eDataType : int
	{
		PINT08 = 0,
		SINT08,
		PINT16,
		SINT16,
		PINT32,
		SINT32,
		REAL32,
		REAL64,
		PINT08C,
		SINT08C,
		PINT16C,
		SINT16C,
		PINT32C,
		SINT32C,
		REAL32C,
		REAL64C,
		GRAY,
		RGB,
		BGR,
		RGBA,
		BGRA,
		ARGB,
		ABGR,
		RGB565,
		BGR565,
		RGBA5551,
		BGRA5551,
		ARGB1555,
		ABGR1555,
	}

	public enum eHitFlag : int
	{
		None = 0,
		Hit = 1,
	}

	public enum eThreadPriority : int
	{
		Lowest = -2,
		BelowNormal = -1,
		Normal = 0,
		AboveNormal = 1,
		Highest = 2,
	}
}
