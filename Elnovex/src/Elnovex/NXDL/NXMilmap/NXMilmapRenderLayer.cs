/*
 * Exposes the native per-view draw state of a map view to managed drawing code. NXMilmapDrawArgs
 * keeps a pointer to a native XMilmapDrawArgs in m_pNative, either found by matching a window ID
 * against the views of the engine in NXMilmapView.m_MapEngine or set directly through SetPtr. Each
 * property reads the pointer anew on every call and falls back to a fixed default when it is null,
 * so an instance without native state stays usable. SetPtr also gives the args an XMilmapGraphics,
 * which sends vertices straight to OpenGL.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

using XDef = Elnovex.NXDL;
using NXGR = Elnovex.NXDL.NGR;
using MILMAP = Elnovex.XDL.MILMAP;

namespace Elnovex.NXDL.NXMilmap
{
    public class XMilmapGraphics : NXGR.XGraphics
    {
        /// <summary>
        /// The draw args this graphics object was made for; released by setting it to null on
        /// dispose.
        /// </summary>
        NXMilmapDrawArgs m_DrawArgs;

        public XMilmapGraphics(NXMilmapDrawArgs args)
        {
            bool bConstructed = false;
            try
            {
                m_DrawArgs = args;
                bConstructed = true;
            }
            finally
            {
                // If the assignment above threw, the base part is disposed before the exception
                // leaves the constructor.
                if (!bConstructed)
                {
                    base.Dispose(true);
                }
            }
        }
        private void ReleaseOnDispose()
        {
            ReleaseOnFinalize();
        }
        private void ReleaseOnFinalize()
        {
            m_DrawArgs = null;
        }
        public override void xglVertex3d(Double x, Double y, Double z)
        {
            // Coordinates go to glVertex3d unchanged; no conversion or map transform happens on
            // the managed side.
            NativeMethods.glVertex3d(x, y, z);
        }
        public override void xglVertex3d(Elnovex.NXDL.XVertex3d v)
        {
            NativeMethods.glVertex3d(v.x, v.y, v.z);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The derived release runs first and base.Dispose sits in finally, so the base part is
            // released even if the derived release throws.
            if (disposing == true)
            {
                try
                {
                    ReleaseOnDispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    ReleaseOnFinalize();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }

    public class NXMilmapDrawArgs : NXGR.NXDrawArgs
    {
        public unsafe NXMilmapDrawArgs(int ViewAreaID)
        {
            bool bConstructed = false;
            try
            {
                // Starting with no pointer and no Graphics means that, when no view matches
                // ViewAreaID, every property below returns its default.
                m_pNative = IntPtr.Zero;
                this.Graphics = null;

                // The engine must exist before these args are built, since
                // NXMilmapView.m_MapEngine is used directly. Listed views carry a non-null native
                // view, because AddView takes failed views off the list.
                for (int i = 0; i < NXMilmapView.m_MapEngine.m_MapViews.Count; ++i)
                {
                    NXMilmapView mapView = (NXMilmapView)NXMilmapView.m_MapEngine.m_MapViews[i];

                    MILMAP.XMilmapDrawArgs* pMila = NativeMethods.XMilmapView_GetMilmapDrawArgs(mapView.m_pMilmapView);
                    // The loop does not stop at a match. If two views share the ID, the last one
                    // wins, and SetPtr runs once for each match.
                    if (pMila->nWinID == ViewAreaID)
                    {
                        SetPtr(new IntPtr(pMila));
                    }
                }
                bConstructed = true;
            }
            finally
            {
                if (!bConstructed)
                {
                    base.Dispose(true);
                }
            }
        }
        /// <summary>
        /// Leaves the args without native state until SetPtr is called; until then every property
        /// returns its default.
        /// </summary>
        public NXMilmapDrawArgs()
        {
            bool bConstructed = false;
            try
            {
                m_pNative = IntPtr.Zero;
                this.Graphics = null;
                bConstructed = true;
            }
            finally
            {
                if (!bConstructed)
                {
                    base.Dispose(true);
                }
            }
        }
        public void SetPtr(IntPtr ntv)
        {
            // Each call makes a new XMilmapGraphics bound to this object, replacing the Graphics
            // set before.
            m_pNative = ntv;
            this.Graphics = new XMilmapGraphics(this);
        }
        public unsafe void Invalidate()
        {
            MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
            if (pMila == null)
                return;

            NativeMethods.XMilmapDrawArgs_Invalidate(pMila);
        }
        public unsafe Double DrawingRatio
        {
            get
            {
                // Without native state the ratio reads as 1.0 and setting it does nothing. With
                // native state, the setter goes through a native function rather than writing the
                // field.
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return 1.0;

                return NativeMethods.XMilmapDrawArgs_GetDrawingRatio(pMila);
            }
            set
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return;

                NativeMethods.XMilmapDrawArgs_SetDrawingRatio(pMila, value);
            }
        }
        public unsafe XDef.XVertex2d PixelSizeOrg
        {
            get
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return new XDef.XVertex2d(0, 0);

                // The values are copied into a new XVertex2d, so the result is a snapshot that
                // does not follow later native changes.
                return new XDef.XVertex2d(pMila->pixelSizeOrg.x, pMila->pixelSizeOrg.y);
            }
        }
        public unsafe XDef.XVertex2d PixelSizeCur
        {
            get
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return new XDef.XVertex2d(0, 0);

                return new XDef.XVertex2d(pMila->pixelSizeCur.x, pMila->pixelSizeCur.y);
            }
        }
        public unsafe XDef.XVertex2d CenterPos
        {
            get
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return new XDef.XVertex2d(0, 0);

                // The centre is taken from the native pixelCurOrg field.
                return new XDef.XVertex2d(pMila->pixelCurOrg.x, pMila->pixelCurOrg.y);
            }
        }
        public unsafe XDef.XAngle AzimuthAng
        {
            get
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                // Unlike the pixel vertices, which fall back to (0, 0), the angle and the four
                // geographic corners give null without native state, so callers must check for
                // null.
                if (pMila == null)
                    return null;

                return XDef.XAngle.FromDegree(pMila->fAzimuthAngDeg);
            }
        }
        public unsafe bool Rotatable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return false;

                return pMila->bRotatable;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return;

                // This setter writes the native field directly, unlike the ratio, brightness,
                // saturation and contrast setters, which call native functions.
                pMila->bRotatable = value;
            }
        }
        public unsafe XDef.XVertex2d LLGeo
        {
            get
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return null;

                return new XDef.XVertex2d(pMila->geoLL.x, pMila->geoLL.y);
            }
        }
        public unsafe XDef.XVertex2d URGeo
        {
            get
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return null;

                return new XDef.XVertex2d(pMila->geoUR.x, pMila->geoUR.y);
            }
        }
        public unsafe XDef.XVertex2d LRGeo
        {
            get
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return null;

                return new XDef.XVertex2d(pMila->geoLR.x, pMila->geoLR.y);
            }
        }
        public unsafe XDef.XVertex2d ULGeo
        {
            get
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return null;

                return new XDef.XVertex2d(pMila->geoUL.x, pMila->geoUL.y);
            }
        }
        public unsafe int ScaleIndex
        {
            get
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return -1;

                return pMila->nScaleSrcIdx;
            }
        }
        public unsafe System.Drawing.Color BackColor
        {
            get
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return System.Drawing.Color.Black;

                // Each native channel is multiplied by 255 and truncated: 0.5 gives 127 and 1.0
                // gives 255. Color.FromArgb throws ArgumentException for a result outside 0 to
                // 255, so a channel of 1.004 (giving 256) makes this getter throw.
                int a = (int)(pMila->col_alpha * 255.0);
                int r = (int)(pMila->col_red * 255.0);
                int g = (int)(pMila->col_green * 255.0);
                int b = (int)(pMila->col_blue * 255.0);
                return System.Drawing.Color.FromArgb(a, r, g, b);
            }
        }
        public unsafe float Brightness
        {
            get
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                // Brightness, Saturation and Contrast all read as 1.0 without native state, and
                // their setters then do nothing. Otherwise they read the native field and set
                // through a native function.
                if (pMila == null)
                    return 1.0f;

                return pMila->fBrightness;
            }
            set
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return;

                NativeMethods.XMilmapDrawArgs_SetBrightness(pMila, value);
            }
        }
        public unsafe float Saturation
        {
            get
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return 1.0f;

                return pMila->fSaturation;
            }
            set
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return;

                NativeMethods.XMilmapDrawArgs_SetSaturation(pMila, value);
            }
        }
        public unsafe float Contrast
        {
            get
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return 1.0f;

                return pMila->fContrast;
            }
            set
            {
                MILMAP.XMilmapDrawArgs* pMila = (MILMAP.XMilmapDrawArgs*)m_pNative.ToPointer();
                if (pMila == null)
                    return;

                NativeMethods.XMilmapDrawArgs_SetContrast(pMila, value);
            }
        }
        private void ReleaseOnDispose()
        {
            ReleaseOnFinalize();
        }
        private void ReleaseOnFinalize()
        {
            // Only the references are dropped; nothing native is freed here, since the pointer was
            // either looked up from a view or handed in through SetPtr.
            m_pNative = IntPtr.Zero;
            this.Graphics = null;
        }
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing == true)
            {
                try
                {
                    ReleaseOnDispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    ReleaseOnFinalize();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
