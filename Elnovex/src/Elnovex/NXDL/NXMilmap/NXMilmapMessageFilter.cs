/*
 * Registers itself as an application message filter when constructed and removes itself when
 * disposed. In between, it routes mouse-wheel, key-down and key-up messages to the engine held in
 * NXMilmapView.m_MapEngine before they are dispatched. Returning true from PreFilterMessage stops
 * that message from reaching its window.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Elnovex.NXDL.NXMilmap
{
    public class NXMilmapMessageFilter : IMessageFilter, IDisposable
    {
        public NXMilmapMessageFilter()
        {
            // Message filters belong to the message loop of the calling thread, so the filter only
            // sees messages of the thread it was created on.
            Application.AddMessageFilter(this);
        }
        private void ReleaseOnDispose()
        {
            Application.RemoveMessageFilter(this);
        }
        private void ReleaseOnFinalize()
        {
            Application.RemoveMessageFilter(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool PreFilterMessage(ref Message m)
        {
            // Every message but the wheel and key ones passes through untouched.
            if (m.Msg != XWndMsg.XWM_MOUSEWHEEL && m.Msg != XWndMsg.XWM_KEYDOWN && m.Msg != XWndMsg.XWM_KEYUP)
                return false;

            if (NXMilmapView.m_MapEngine != null)
                return NXMilmapView.m_MapEngine.PreTranslateMessage(ref m);

            // When no engine exists these three messages pass through too, so the windows still get
            // their keys and wheel.
            return false;
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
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
