// Stand-in for the graphics part of the native core library that ElnovexNXDLNGR wraps: the
// renderer global, native textures, and the gl* entry points, which call the machine's real
// OpenGL (libGL.so.1). A renderer is not rebuilt: XDLGR_glR answers a renderer with OpenGL only
// while the map engine's stand-in draws a view.
using System;
using System.Runtime.InteropServices;

namespace Elnovex.XDL.GR
{
	public struct XDLgrGlobal
	{
		/// <summary>Non-zero while an OpenGL context is in use.</summary>
		public long pOpenGL;
	}

	public unsafe struct tagXTexture
	{
		public int width;
		public int height;
		public int texsize;
		public int pixelformat;
		public int texid;
		public int bSent;
		public int bMipmap;
		public int nWrapType;
		public int nFilterType;
		public byte* pixels;
	}
}

namespace OpenGL
{
	public enum eGLTexTarget : uint
	{
		TEXTURE_2D = 0x0DE1,
	}
}

public static unsafe partial class Module1
{
	const string GL = "libGL.so.1";

	static Elnovex.XDL.GR.XDLgrGlobal* s_pRenderer;
	static int s_nLastTextureID;

	/// <summary>The renderer global; its pOpenGL is set only while a view is drawn.</summary>
	public static Elnovex.XDL.GR.XDLgrGlobal* XDLGR_glR()
	{
		if (s_pRenderer == null)
			s_pRenderer = (Elnovex.XDL.GR.XDLgrGlobal*)@new((uint)sizeof(Elnovex.XDL.GR.XDLgrGlobal));
		return s_pRenderer;
	}

	/// <summary>
	/// Makes a native texture from pixel rows of 3 (RGB) or 4 (RGBA) bytes a pixel.
	/// </summary>
	public static Elnovex.XDL.GR.tagXTexture* XGRT2_Create(byte* pixels, int width, int height, int channels, bool bMipmap, int nWrapType, int nFilterType)
	{
		if (pixels == null || width <= 0 || height <= 0 || (channels != 3 && channels != 4))
			return null;
		Elnovex.XDL.GR.tagXTexture* tex = (Elnovex.XDL.GR.tagXTexture*)@new((uint)sizeof(Elnovex.XDL.GR.tagXTexture));
		tex->width = width;
		tex->height = height;
		tex->texsize = width * height * channels;
		tex->pixelformat = channels == 4 ? 0x1908 : 0x1907;
		tex->bMipmap = bMipmap ? 1 : 0;
		tex->nWrapType = nWrapType;
		tex->nFilterType = nFilterType;
		tex->pixels = (byte*)@new((uint)tex->texsize);
		Buffer.MemoryCopy(pixels, tex->pixels, tex->texsize, tex->texsize);
		return tex;
	}

	/// <summary>
	/// Gives the texture an id and uploads it to level nLevel of that texture; with bFreeData the
	/// pixels are dropped from memory afterwards.
	/// </summary>
	public static bool XGRT2_SendTextureToDevice(Elnovex.XDL.GR.tagXTexture* tex, bool bFreeData, int nLevel)
	{
		if (tex == null || tex->pixels == null)
			return false;
		tex->texid = ++s_nLastTextureID;
		uint target = (uint)OpenGL.eGLTexTarget.TEXTURE_2D;
		glBindTexture(target, (uint)tex->texid);
		glTexParameteri(target, 0x2802, tex->nWrapType);
		glTexParameteri(target, 0x2803, tex->nWrapType);
		int filter = tex->nFilterType == 0 ? 0x2600 : 0x2601;
		glTexParameteri(target, 0x2800, filter);
		glTexParameteri(target, 0x2801, tex->bMipmap != 0 && tex->nFilterType >= 2 ? 0x2703 : filter);
		glTexParameteri(target, 0x8191, tex->bMipmap);
		if (tex->nFilterType == 3)
			glTexParameterf(target, 0x84FE, 16.0f);
		glTexImage2D(target, nLevel, tex->pixelformat, tex->width, tex->height, 0, (uint)tex->pixelformat, 0x1401, tex->pixels);
		tex->bSent = 1;
		if (bFreeData)
		{
			delete(tex->pixels);
			tex->pixels = null;
		}
		return true;
	}

	public static bool XGRT2_FreeTextureInDevice(Elnovex.XDL.GR.tagXTexture* tex)
	{
		if (tex == null)
			return false;
		uint id = (uint)tex->texid;
		glDeleteTextures(1, &id);
		tex->texid = 0;
		tex->bSent = 0;
		return true;
	}

	public static void XGRT2_Destroy(Elnovex.XDL.GR.tagXTexture* tex)
	{
		if (tex == null)
			return;
		delete(tex->pixels);
		delete(tex);
	}

	#region OpenGL

	[DllImport(GL)] public static extern void glVertex2d(double x, double y);
	[DllImport(GL)] public static extern void glVertex3d(double x, double y, double z);
	[DllImport(GL)] public static extern void glTranslated(double x, double y, double z);
	[DllImport(GL)] public static extern void glRotated(double angle, double x, double y, double z);
	[DllImport(GL)] public static extern void glScaled(double x, double y, double z);
	[DllImport(GL)] public static extern void glColor3f(float r, float g, float b);
	[DllImport(GL)] public static extern void glColor4f(float r, float g, float b, float a);
	[DllImport(GL)] public static extern void glColor3d(double r, double g, double b);
	[DllImport(GL)] public static extern void glColor4d(double r, double g, double b, double a);
	[DllImport(GL)] public static extern void glTexCoord2d(double s, double t);
	[DllImport(GL)] public static extern void glTexCoord3d(double s, double t, double r);
	[DllImport(GL)] public static extern void glTexCoord2f(float s, float t);
	[DllImport(GL)] public static extern void glNormal3d(double nx, double ny, double nz);
	[DllImport(GL)] public static extern void glBegin(uint mode);
	[DllImport(GL)] public static extern void glEnd();
	[DllImport(GL)] public static extern void glPushMatrix();
	[DllImport(GL)] public static extern void glPopMatrix();
	[DllImport(GL)] public static extern void glEnable(uint cap);
	[DllImport(GL)] public static extern void glDisable(uint cap);
	[DllImport(GL)] public static extern void glBindTexture(uint target, uint texture);
	[DllImport(GL)] public static extern void glBlendFunc(uint sfactor, uint dfactor);
	[DllImport(GL)] public static extern void glAlphaFunc(uint func, float reference);
	[DllImport(GL)] public static extern void glLineWidth(float width);
	[DllImport(GL)] public static extern void glPointSize(float size);
	[DllImport(GL)] public static extern void glMatrixMode(uint mode);
	[DllImport(GL)] public static extern void glFrontFace(uint mode);
	[DllImport(GL)] public static extern void glLineStipple(int factor, ushort pattern);
	[DllImport(GL)] public static extern uint glGetError();
	[DllImport(GL)] public static extern uint glGenLists(int range);
	[DllImport(GL)] public static extern void glNewList(uint list, uint mode);
	[DllImport(GL)] public static extern void glEndList();
	[DllImport(GL)] public static extern void glCallList(uint list);
	[DllImport(GL)] static extern void glTexParameteri(uint target, uint name, int param);
	[DllImport(GL)] static extern void glTexParameterf(uint target, uint name, float param);
	[DllImport(GL)] static extern void glTexImage2D(uint target, int level, int internalFormat, int width, int height, int border, uint format, uint type, void* pixels);
	[DllImport(GL)] static extern void glDeleteTextures(int n, uint* textures);

	#endregion
}
