/*
 * Wraps a native map engine created in the constructor, together with the map views registered
 * with it and the scale source they draw from. AddView attaches a window to the engine, gives it
 * the current scale source and a grid render layer, and keeps the view in m_MapViews.
 * SetScaleSource builds a new native source from an NXMilmapConfig and points every listed view at
 * it. The constructor also installs an NXMilmapMessageFilter, which forwards wheel and key
 * messages to the engine reached through NXMilmapView.m_MapEngine. Disposing destroys the source,
 * then the engine, and then removes the filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Windows.Forms;

using MILMAP = Elnovex.XDL.MILMAP;

namespace Elnovex.NXDL.NXMilmap
{
    public partial class NXMilmapEngine : IDisposable
    {
        /// <summary>
        /// Views that were added successfully. NXMilmapDrawArgs walks this list to find the native
        /// draw args for a window ID.
        /// </summary>
        public ArrayList m_MapViews;
        private unsafe MILMAP.XMilmapEngine* m_pMapEngine;
        private unsafe MILMAP.XMilmapScaleSource* m_pSource;
        private NXMilmapMessageFilter m_MessageFilter;

        /// <summary>
        /// Read once from Xfn.DesignMode at construction. While it is true, AddView and DestoryView
        /// return true without touching the native engine.
        /// </summary>
        private bool DesignMode;

        public unsafe NXMilmapEngine()
        {
            m_MapViews = new ArrayList();
            DesignMode = Xfn.DesignMode;
            m_pMapEngine = NativeMethods.XMilmapEngine_Create();
            m_pSource = null;
            m_MessageFilter = new NXMilmapMessageFilter();
        }

        /// <summary>
        /// Hands the message to the native engine; true means the engine has handled it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool PreTranslateMessage(ref Message msg)
        {
            if (m_pMapEngine == null)
                return false;

            return NativeMethods.XMilmapEngine_PreTranslateMessage(m_pMapEngine, (HWND__*)msg.HWnd.ToPointer(),
                (uint)msg.Msg, msg.WParam.ToInt32(), msg.LParam.ToInt32());
        }

        /// <summary>
        /// Gives the engine its scale source, made from the config's XML, and sets it on the views
        /// already added. A null or empty config leaves the engine without a source and gives false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetScaleSource(NXMilmapConfig config)
        {
            MILMAP.XMilmapScaleSource* pSource = null;
            if (config != null)
                pSource = NativeMethods.XMilmapScaleSource_Create(config.GetXMLString());

            // Every listed view is pointed at the new source (or at null) before the old source is
            // destroyed below, so no listed view still refers to the old one at that point.
            for (int i = 0; i < m_MapViews.Count; ++i)
                NativeMethods.XMilmapView_SetScaleSource(((NXMilmapView)m_MapViews[i]).m_pMilmapView, pSource);

            if (m_pSource != null)
                NativeMethods.XMilmapScaleSource_Destroy(m_pSource);
            m_pSource = pSource;
            return pSource != null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool AddView(ref NXMilmapView view)
        {
            if (DesignMode == true)
                return true;

            if (m_pMapEngine == null)
                return false;

            // Contains compares with Equals, so the same view cannot be added twice; a second call
            // returns false.
            if (m_MapViews.Contains(view) == true)
                return false;

            // The view is already in m_MapViews before the native call; a failed AddView takes it
            // off the list again, so it can be added later.
            m_MapViews.Add(view);

            MILMAP.XMilmapView* pMapView;
            MILMAP.XMilmapLayerGrid* pGridLayer;

            HWND__* hWnd = (HWND__*)view.GetHandle().ToPointer();

            pMapView = NativeMethods.XMilmapEngine_AddView(m_pMapEngine, hWnd);
            // Stored on the view before the null check, so after a failed AddView the view holds a
            // null native pointer.
            view.m_pMilmapView = pMapView;

            if (pMapView == null)
            {
                m_MapViews.Remove(view);
                return false;
            }

            // A view added after SetScaleSource gets the current source here; a view added before
            // it got the source from SetScaleSource's loop.
            if (m_pSource != null)
            {
                NativeMethods.XMilmapView_SetScaleSource(pMapView, m_pSource);
            }

            // The grid layer lives in 200 bytes of native memory from new and is constructed in
            // place. If the constructor call throws, bConstructed stays false and the finally
            // block frees that memory before the exception leaves.
            MILMAP.XMilmapLayerGrid* pGridMemory = (MILMAP.XMilmapLayerGrid*)NativeMethods.@new(200u);
            bool bConstructed = false;
            try
            {
                if (pGridMemory != null)
                    pGridLayer = NativeMethods.XMilmapLayerGrid_XMilmapLayerGrid(pGridMemory);
                else
                    pGridLayer = null;
                bConstructed = true;
            }
            finally
            {
                if (bConstructed == false)
                {
                    NativeMethods.delete(pGridMemory);
                }
            }

            view.m_pGridLayer = pGridLayer;

            NativeMethods.XMilmapView_AddRenderLayer(view.m_pMilmapView, (XDL.GR.XRenderLayer*)pGridLayer);
            return true;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool DestoryView(ref NXMilmapView view)
        {
            if (DesignMode == true)
                return true;

            if (m_pMapEngine == null)
                return false;

            if (m_MapViews.Contains(view) == false)
                return false;

            // The view stays in m_MapViews when the native engine refuses to destroy it, so a
            // later call can try again.
            if (NativeMethods.XMilmapEngine_DestoryView(m_pMapEngine, view.m_pMilmapView) == false)
                return false;

            m_MapViews.Remove(view);
            return true;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsScaleUsable(int nScaleIndex)
        {
            // Without a scale source every index counts as unusable, and GetNumofScale below
            // reports 0.
            if (m_pSource == null)
                return false;

            return NativeMethods.XMilmapScaleSource_IsScaleUsable(m_pSource, nScaleIndex);
        }
        public unsafe int GetNumofScale()
        {
            if (m_pSource == null)
                return 0;

            return NativeMethods.XMilmapScaleSource_GetNumOfScales(m_pSource);
        }

        private void ReleaseOnDispose()
        {
            ReleaseOnFinalize();
        }

        private unsafe void ReleaseOnFinalize()
        {
            // Each pointer is set to null after its release, so a repeated call makes no second
            // native destroy. Disposing the filter also removes it from the application's message
            // filters.
            if (m_pSource != null)
                NativeMethods.XMilmapScaleSource_Destroy(m_pSource);
            m_pSource = null;

            if (m_pMapEngine != null)
                NativeMethods.XMilmapEngine_Destroy(m_pMapEngine);
            m_pMapEngine = null;
            m_MapViews.Clear();

            if (m_MessageFilter != null)
                m_MessageFilter.Dispose();
            m_MessageFilter = null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches end in ReleaseOnFinalize, so disposal does the same work whether or
            // not it comes through Dispose().
            if (disposing == true)
            {
                ReleaseOnDispose();
            }
            else
            {
                ReleaseOnFinalize();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
