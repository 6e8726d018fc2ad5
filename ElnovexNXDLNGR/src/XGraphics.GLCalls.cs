/*
 * Wraps OpenGL-style calls as instance methods of an abstract graphics class. Each method forwards
 * its arguments to the static Module1 method of the same name, converting int enum values to uint,
 * doubles to float where needed, and splitting vertex, angle and color objects into components.
 * The vertex and translate overloads are virtual, so a subclass can redirect them, and subclasses
 * must also supply xglVertex3d. Dispose(true) leads to ReleaseManaged, while a call with false
 * leads to ReleaseUnmanaged.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Elnovex.NXDL;

namespace Elnovex.NXDL.NGR
{
    public abstract partial class XGraphics : IDisposable
    {
        public XGraphics()
        { }

        private void ReleaseManaged()
        {
        }

        private void ReleaseUnmanaged()
        {
        }

        /// <summary>
        /// Both overloads are left to each concrete subclass; nothing in this class calls them.
        /// </summary>
        public abstract void xglVertex3d(double x, double y, double z);
        public abstract void xglVertex3d(XVertex3d v);

        #region override methods

        /// <summary>
        /// Virtual, unlike the rotate, scale and color wrappers, so a subclass can intercept vertex
        /// output.
        /// </summary>
        public virtual void glVertex2d(double x, double y)
        {
            Module1.glVertex2d(x, y);
        }

        public virtual void glVertex2d(XVertex2d v)
        {
            // A null vertex issues no call, so no vertex is emitted for it between glBegin and
            // glEnd.
            if (v != null) Module1.glVertex2d(v.x, v.y);
        }

        public virtual void glVertex3d(double x, double y, double z)
        {
            Module1.glVertex3d(x, y, z);
        }

        public virtual void glVertex3d(XVertex3d v)
        {
            if (v != null) Module1.glVertex3d(v.x, v.y, v.z);
        }

        /// <summary>
        /// The 2D form passes z = 0, so the translation stays in the XY plane.
        /// </summary>
        public virtual void glTranslated(double x, double y)
        {
            Module1.glTranslated(x, y, 0);
        }

        public virtual void glTranslated(XVertex2d v)
        {
            if (v != null) Module1.glTranslated(v.x, v.y, 0);
        }

        public virtual void glTranslated(double x, double y, double z)
        {
            Module1.glTranslated(x, y, z);
        }

        public virtual void glTranslated(XVertex3d v)
        {
            if (v != null) Module1.glTranslated(v.x, v.y, v.z);
        }

        public void glRotated(double degree, double x, double y, double z)
        {
            Module1.glRotated(degree, x, y, z);
        }

        public void glRotated(XAngle ang, XVertex3d axis)
        {
            // Both arguments must be non-null or the rotation is skipped, and ang.deg is passed as
            // the angle in degrees.
            if(ang != null && axis != null) Module1.glRotated(ang.deg, axis.x, axis.y, axis.z);
        }

        public void glScaled(double x, double y, double z)
        {
            Module1.glScaled(x, y, z);
        }

        public void glScaled(XVertex3d scale)
        {
            if(scale != null) Module1.glScaled(scale.x, scale.y, scale.z);
        }

        public void glColor(Color color)
        {
            // Color channels are bytes from 0 to 255, and dividing by 0xFF maps them to 0.0–1.0.
            // For example, R = 128 gives about 0.502 and an opaque A = 255 gives 1.0.
            Module1.glColor4d((double)color.R / 0xFF, (double)color.G / 0xFF,
                 (double)color.B / 0xFF, (double)color.A / 0xFF);
        }

        public void glColor3f(float r, float g, float b)
        {
            Module1.glColor3f(r, g, b);
        }
        public void glColor4f(float r, float g, float b, float a)
        {
            Module1.glColor4f(r, g, b, a);
        }
        public void glColor3d(double r, double g, double b)
        {
            Module1.glColor3d(r, g, b);
        }
        public void glColor4d(double r, double g, double b, double a)
        {
            Module1.glColor4d(r, g, b, a);
        }
        public void glTexCoord2d(double s, double t)
        {
            Module1.glTexCoord2d(s, t);
        }

        /// <summary>
        /// The vertex's x becomes the s coordinate and y becomes t.
        /// </summary>
        public void glTexCoord2d(XVertex2d st)
        {
            Module1.glTexCoord2d(st.x, st.y);
        }
        public void glTexCoord3d(double s, double t, double r)
        {
            Module1.glTexCoord3d(s, t, r);
        }

        public void glTexCoord2f(float s, float t)
        {
            Module1.glTexCoord2f(s, t);
        }

        public void glNormal3d(double nx, double ny, double nz)
        {
            Module1.glNormal3d(nx, ny, nz);
        }

        public void glNormal3d(XVertex3d n)
        {
            Module1.glNormal3d(n.x, n.y, n.z);
        }
        #endregion
		
		#region static render states

        /// <summary>
        /// The int mode is cast to uint, the type the underlying call takes; the other int-taking
        /// state wrappers below do the same.
        /// </summary>
        public void glBegin(int mode)
        {
            Module1.glBegin((uint)mode);
        }

        /// <summary>
        /// Closes the primitive opened by glBegin, and calls in between are only the vertex-related
        /// ones OpenGL permits there.
        /// </summary>
        public void glEnd()
        {
            Module1.glEnd();
        }

        /// <summary>
        /// Every push needs a matching glPopMatrix on the same matrix stack.
        /// </summary>
        public void glPushMatrix()
        {
            Module1.glPushMatrix();
        }

        public void glPopMatrix()
        {
            Module1.glPopMatrix();
        }

        public void glEnable(int cap)
        {
            Module1.glEnable((uint)cap);
        }

        public void glDisable(int cap)
        {
            Module1.glDisable((uint)cap);
        }

        public void glBindTexture(int target, uint texture)
        {
            Module1.glBindTexture((uint)target, texture);
        }

        public void glBlendFunc(int sfactor, int dfactor)
        {
            Module1.glBlendFunc((uint)sfactor, (uint)dfactor);
        }

        public void glAlphaFunc(int func, float arg_ref)
        {
            Module1.glAlphaFunc((uint)func, arg_ref);
        }

        /// <summary>
        /// The width is narrowed to float, so precision beyond float is lost.
        /// </summary>
        public void glLineWidth(double width)
        {
            Module1.glLineWidth((float)width);
        }

        public void glPointSize(double size)
        {
            Module1.glPointSize((float)size);
        }

        public void glMatrixMode(int cap)
        {
            Module1.glMatrixMode((uint)cap);
        }

        public void glFrontFace(int mode)
        {
            Module1.glFrontFace((uint)mode);
        }

        public void glLineStipple(int factor, ushort pattern)
        {
            Module1.glLineStipple(factor, pattern);
        }

        public int glGetError()
        {
            return (int)Module1.glGetError();
        }

        /// <summary>
        /// OpenGL returns the first of range consecutive list names, or 0 if they cannot be
        /// allocated.
        /// </summary>
        public int glGenLists(int range)
        {
            return (int)Module1.glGenLists(range);
        }

        /// <summary>
        /// Commands issued until glEndList are recorded into the list, and glCallList replays them
        /// later.
        /// </summary>
        public void glNewList(int list, int mode)
        {
            Module1.glNewList((uint)list, (uint)mode);
        }

        public void glEndList()
        {
            Module1.glEndList();
        }

        public void glCallList(int list)
        {
            Module1.glCallList((uint)list);
        }

        #endregion

        /// <summary>
        /// The disposing flag is true when the call comes from Dispose() and selects the managed
        /// release; false selects the unmanaged one. The bool is marshaled as a single byte.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseManaged();
			}
			else
			{
				ReleaseUnmanaged();
			}
		}

        public void Dispose()
        {
            Dispose(true);
            // Tells the garbage collector not to finalize this object, since its cleanup has
            // already been run.
            GC.SuppressFinalize(this);
        }
    }
}
