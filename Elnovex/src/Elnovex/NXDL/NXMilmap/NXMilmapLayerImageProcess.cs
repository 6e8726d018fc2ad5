/*
 * Wraps a native image-process layer created and destroyed through Module1. Initialize stores the
 * native pointer twice, typed in m_pLayer2 and as an IntPtr in the base m_pLayer, and creates the
 * composite manager at the same time. The other members check m_pLayer2 first and return false, -1
 * or null while no layer exists. Dispose(true) destroys the native layer and drops the manager;
 * Dispose(false) only drops the manager, and both then pass on to the base.
 */
namespace Elnovex.NXDL.NXMilmap;

using global::Elnovex.NXDL;
using global::Elnovex.NXDL.NGR;
using global::Elnovex.NXDL.NRS;
using global::Elnovex.XDL.MILMAP;
using global::System;
using global::System.ComponentModel;
using global::System.Runtime.ExceptionServices;
using global::System.Runtime.InteropServices;
using global::System.Security.Permissions;

public class NXMilmapLayerImageProcess : NXRenderLayer
{
    /// <summary>
    /// Created in Initialize together with the native layer; GetXDMCompManager hands it out only
    /// while m_pLayer2 is set.
    /// </summary>
    private XDMCompManager m_XDMCompManager;
    public unsafe XImageProcessLayer* m_pLayer2;

    public unsafe NXMilmapLayerImageProcess()
    {
        // bConstructed stays false if an assignment throws, so the finally block disposes the base
        // and no half-built object is left holding resources.
        bool bConstructed = false;
        try
        {
            this.m_pLayer = IntPtr.Zero;
            this.m_pLayer2 = null;
            this.m_XDMCompManager = null;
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

    private unsafe void DestroyLayer()
    {
        if (this.m_pLayer2 != null)
        {
            Module1.XImageProcessLayer_Destroy(this.m_pLayer2);
            // Clearing the pointer after destroying it means a repeated Dispose skips the native
            // destroy.
            this.m_pLayer2 = null;
        }
        this.ReleaseLayer();
    }

    private void ReleaseLayer()
    {
        this.m_XDMCompManager = null;
    }

    /// <summary>
    /// Makes the native image-process layer and the composite manager; a layer that has them
    /// keeps them.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public override unsafe bool Initialize()
    {
        // This guard makes repeated calls return true without creating a second layer or replacing
        // the manager.
        if (this.m_pLayer2 == null)
        {
            XImageProcessLayer* layerPtr = Module1.XImageProcessLayer_Create();
            if (layerPtr == null)
            {
                // When native creation fails nothing is assigned, so the layer stays empty and
                // Initialize can be called again.
                return false;
            }
            this.m_pLayer2 = layerPtr;
            // The base class sees the same native pointer through m_pLayer.
            this.m_pLayer = new IntPtr(layerPtr);
            this.m_XDMCompManager = new XDMCompManager();
        }
        return true;
    }

    public override unsafe long GetLayerID()
    {
        XImageProcessLayer* layerPtr = this.m_pLayer2;
        if (layerPtr == null)
        {
            return -1L;
        }
        // Returns the 64-bit value stored at byte offset 168 of the native layer; -1 means no
        // layer exists.
        return *(long*)((byte*) layerPtr + 168);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool AddXDMComposite(ref XDMComposite pComposite)
    {
        if (this.m_pLayer2 == null)
        {
            return false;
        }
        this.m_XDMCompManager.AddXDMComposite(ref pComposite);
        return true;
    }

    public unsafe XDMCompManager GetXDMCompManager()
    {
        return ((this.m_pLayer2 != null) ? this.m_XDMCompManager : null);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool EnableShaderAlgorithm([MarshalAs(UnmanagedType.U1)] bool bEnable)
    {
        XImageProcessLayer* layerPtr = this.m_pLayer2;
        if (layerPtr == null)
        {
            return false;
        }
        // The native call's result is returned unchanged.
        return Module1.XImageProcessLayer_EnableShaderAlgorithm(layerPtr, bEnable);
    }

    public override unsafe bool LayerVisible
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            XImageProcessLayer* layerPtr = this.m_pLayer2;
            if (layerPtr == null)
            {
                return false;
            }
            // Visibility is one byte at offset 9 of the native layer, and any nonzero value reads
            // as visible; the setter writes the same byte and ignores the value when no layer
            // exists.
            return *((byte*) layerPtr + 9) != 0;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            XImageProcessLayer* layerPtr = this.m_pLayer2;
            if (layerPtr != null)
            {
                *(bool*)((byte*) layerPtr + 9) = value;
            }
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // Only the disposing path frees the native layer; the finalizer path clears just the
        // managed manager reference.
        if (disposing)
        {
            try
            {
                this.DestroyLayer();
            }
            finally
            {
                // The finally block makes base disposal run even if the native destroy throws, and
                // the corrupted-state attribute lets such native faults reach this method's
                // handlers.
                base.Dispose(true);
            }
        }
        else
        {
            try
            {
                this.ReleaseLayer();
            }
            finally
            {
                base.Dispose(false);
            }
        }
    }
}
