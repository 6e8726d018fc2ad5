using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using NXGR = Elnovex.NXDL.NGR;
using MILMAP = Elnovex.XDL.MILMAP;

namespace Elnovex.NXDL.NXMilmap
{
    /// <summary>
    /// The map control: it joins the one shared engine when its window is created and leaves it
    /// when the window goes, and draws the render layers added to it.
    /// </summary>
    public class NXMilmapView : UserControl
    {
        public static NXMilmapEngine m_MapEngine;

        public unsafe MILMAP.XMilmapView* m_pMilmapView;
        public unsafe MILMAP.XMilmapLayerGrid* m_pGridLayer;

        /// <summary>
        /// Keeps the layers, whose callbacks the native view holds, reachable while it draws them.
        /// </summary>
        private ArrayList m_RenderLayers;

        public event NXMilMapView_Event_Keyboard OnKeyboard;
        public event NXMilMapView_Event_Mouse OnMouse;
        public event NXMilmapView_RenderEvent OnRender;

        public unsafe NXMilmapView()
        {
            m_pMilmapView = null;
            m_pGridLayer = null;
            m_RenderLayers = new ArrayList();
            if (m_MapEngine == null)
                m_MapEngine = new NXMilmapEngine();

            KeyDown += (sender, e) => RaiseKeyboard(e);
            KeyUp += (sender, e) => RaiseKeyboard(e);
            MouseDown += (sender, e) => RaiseMouse(e);
            MouseUp += (sender, e) => RaiseMouse(e);
            MouseMove += (sender, e) => RaiseMouse(e);
            MouseWheel += (sender, e) => RaiseMouse(e);
        }

        public IntPtr GetHandle()
        {
            return Handle;
        }

        /// <summary>
        /// Initializes the layer when it has no native layer yet, then adds it to the native view;
        /// false before the view has joined the engine or when the layer cannot initialize.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool AddRenderLayer(NXGR.NXRenderLayer layer)
        {
            if (layer == null || m_pMilmapView == null)
                return false;

            if (layer.m_pLayer == IntPtr.Zero && layer.Initialize() == false)
                return false;

            NativeMethods.XMilmapView_AddRenderLayer(m_pMilmapView, (Elnovex.XDL.GR.XRenderLayer*)layer.m_pLayer.ToPointer());
            m_RenderLayers.Add(layer);
            return true;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            NXMilmapView view = this;
            m_MapEngine.AddView(ref view);
        }

        protected override unsafe void OnHandleDestroyed(EventArgs e)
        {
            NXMilmapView view = this;
            if (m_MapEngine.DestoryView(ref view))
                m_pMilmapView = null;
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// The engine draws the layers while the window paints; OnRender follows.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (OnRender != null)
                OnRender();
        }

        private void RaiseKeyboard(KeyEventArgs e)
        {
            if (OnKeyboard != null && OnKeyboard(this, e))
                e.Handled = true;
        }

        private void RaiseMouse(MouseEventArgs e)
        {
            if (OnMouse != null)
                OnMouse(this, e);
        }
    }
}
