/*
 * Owns a small native hit-flag block allocated through Module1, exposes its Flag and Index fields
 * as properties, and frees the block through the dispose pattern. The constructor allocates and
 * initialises the block. Dispose or the finalizer deletes it and sets the pointer to null, so a
 * second Dispose does nothing. Flag and Index dereference m_pHitFlag directly and therefore need a
 * live block.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Elnovex.XDL;

namespace Elnovex.NXDL
{
    public class XHitFlag : IDisposable
    {
        public unsafe tagXHitFlag* m_pHitFlag;

        /// <summary>
        /// A new hit flag starts with Flag 0 and Index -1. bConstructed is set on both branches, so
        /// the finally block deletes the block only if an exception leaves the try first.
        /// </summary>
        public unsafe XHitFlag()
        {
            this.m_pHitFlag = null;
            // The block size passed here must cover the native Flag and Index fields that the
            // constructor writes next.
            tagXHitFlag* pMemory = (tagXHitFlag*)Module1.@new(8);
            bool bConstructed = false;
            tagXHitFlag* pHitFlag;
            try
            {
                if (pMemory != null)
                {
                    pMemory->Flag = 0;
                    pMemory->Index = -1;
                    pHitFlag = pMemory;
                    bConstructed = true;
                }
                else
                {
                    pHitFlag = null;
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
            this.m_pHitFlag = pHitFlag;
        }

        ~XHitFlag()
        {
            this.Dispose(false);
        }

        private unsafe void DestroyHitFlag()
        {
            if (this.m_pHitFlag != null)
            {
                Module1.delete(this.m_pHitFlag);
            }
            this.m_pHitFlag = null;
        }

        private unsafe void FinalizeHitFlag()
        {
            if (this.m_pHitFlag != null)
            {
                Module1.delete(this.m_pHitFlag);
            }
            this.m_pHitFlag = null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches delete the block and clear the pointer in the same way; the flag only
            // records whether the call came from Dispose() or from the finalizer.
            if (disposing)
            {
                this.DestroyHitFlag();
            }
            else
            {
                this.FinalizeHitFlag();
            }
        }

        /// <summary>
        /// Converts between eHitFlag and the native integer field. It must not be used after
        /// Dispose, when m_pHitFlag is null.
        /// </summary>
        public unsafe eHitFlag Flag
        {
            get
            {
                return (eHitFlag)(this.m_pHitFlag->Flag);
            }
            set
            {
                this.m_pHitFlag->Flag = (int)value;
            }
        }

        public unsafe int Index
        {
            get
            {
                return this.m_pHitFlag->Index;
            }
            set
            {
                this.m_pHitFlag->Index = value;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Once the block has been freed the finalizer has nothing left to do, so it is
            // suppressed.
            GC.SuppressFinalize(this);
        }

    }
}
