/*
 * Declares option values for the renderer. Mouse controls and stereo color masks are bit flags,
 * and each combined mask is the OR of its single bits, so RedBlue 5 is Red 4 | Blue 1. Wrap types
 * reach the native texture call as ints.
 */
namespace Elnovex.NXDL.NGR
{
	public enum eMouseControl : int
	{
		Pan = 1,
		Zoom = 2,
		Rotate = 4,
	}
	public enum ePBTSourceType : int
	{
		Local=0,
		Socket=1,
		Http=2,
		XNS=4,
		RPF=5,
	}

	public enum eRenderType:int
	{
		GL=0,
	}

	public enum eStereoColorMask : int
	{
		Blue = 1,
		Green = 2,
		Red = 4,
		RedGreenBlue = 7,
		GreenBlue = 3,
		RedBlue = 5,
		RedGreen = 6,
	}

	public enum eStereoType:int{
		Anaglyph=0,
		Interleave=1,
		Shutter,
		None,
	}
	public enum eTexFilterType:int{
		None=0,
		Bilinear=1,
		Trilinear=2,
		Anisotropic=3,
	}
	public enum eTexWrapType:int{
		ClampToEdge = 0x812F,
		Repeat = 0x2901,
		Clamp	= 0x2900,
	}
	public enum eTextAlign:int
	{
		Align_Center=0,
		Align_Left,
		Align_Right,
	}



}
