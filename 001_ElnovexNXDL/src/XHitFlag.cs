using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Elnovex.XDL;

namespace Elnovex.NXDL
{
    /// <summary>
    /// This class owns an 8-byte native block holding Flag and Index as two ints. The block comes
    /// from Module1.@new and is released only through Module1.delete. Flag and Index dereference
    /// the pointer without a check, so use them only while it is non-null and before Dispose.
    /// </summary>
    public class XHitFlag : IDisposable
    {
        public unsafe tagXHitFlag* m_pHitFlag;

        /// <summary>
        /// A new hit flag starts with Flag 0 and Index -1. flag2 is set on both branches, so the
        /// finally block deletes the block only if an exception leaves the try first.
        /// </summary>
        public unsafe XHitFlag()
        {
            this.m_pHitFlag = (tagXHitFlag*)0;
            tagXHitFlag* tagXHitFlagPointer1 = (tagXHitFlag*)Module1.@new(8);
            bool flag2 = false;
            tagXHitFlag* tagXHitFlagPointer2;
            try
            {
                if ((tagXHitFlagPointer1 != null))
                {
                    tagXHitFlagPointer1->Flag = 0;
                    tagXHitFlagPointer1->Index = -1;
                    tagXHitFlagPointer2 = tagXHitFlagPointer1;
                    flag2 = true;
                }
                else
                {
                    tagXHitFlagPointer2 = (tagXHitFlag*)0;
                    flag2 = true;
                }
            }
            finally
            {
                if (!flag2)
                {
                    Module1.delete((void*)tagXHitFlagPointer1);
                }
            }
            this.m_pHitFlag = tagXHitFlagPointer2;
        }

        ~XHitFlag()
        {
            this.Dispose(false);
        }

        private unsafe void DestroyHitFlag()
        {
            tagXHitFlag* tagXHitFlagPointer1 = this.m_pHitFlag;
            if (tagXHitFlagPointer1 != null)
            {
                Module1.delete((void*)tagXHitFlagPointer1);
            }
            // The pointer is nulled after delete so that a second Dispose, or the finalizer, never
            // frees the block twice.
            this.m_pHitFlag = (tagXHitFlag*)0;
        }

        private unsafe void FinalizeHitFlag()
        {
            tagXHitFlag* tagXHitFlagPointer2 = this.m_pHitFlag;
            if (tagXHitFlagPointer2 != null)
            {
                Module1.delete((void*)tagXHitFlagPointer2);
            }
            this.m_pHitFlag = (tagXHitFlag*)0;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DestroyHitFlag();
            }
            else
            {
                this.FinalizeHitFlag();
            }
        }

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
                return (int)(this.m_pHitFlag->Index);
            }
            set
            {
                this.m_pHitFlag->Index = value;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Suppressing finalization after the block is freed stops the finalizer from running
            // Dispose(false) again.
            GC.SuppressFinalize(this);
        }

    }
}
