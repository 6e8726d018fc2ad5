/*
 * Describes one scale as a name plus a list of data-source entries, and writes it as a Scale XML
 * element. PBIScale adds a level and marks its element with Type PBI. NXMilmapConfig.GetXMLString
 * concatenates these elements, and NXMilmapConfig.Load rebuilds the two classes from them,
 * choosing by the Type attribute.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;

namespace Elnovex.NXDL.NXMilmap
{
    public class RPFScale : IDisposable
    {
        public String strName;
        /// <summary>
        /// Entries may be any object. GetXMLString writes each one through Convert.ToString, while
        /// Load fills the list with strings.
        /// </summary>
        public ArrayList arrDataSrc;
        public RPFScale()
        {
            strName = "RPF";
            arrDataSrc = new ArrayList();
        }
        private void ReleaseOnDispose()
        {
            IDisposable disposable = arrDataSrc as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
        private void ReleaseOnFinalize()
        {
            IDisposable disposable = arrDataSrc as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
        public virtual String GetXMLString()
        {
            // A scale with no data sources writes nothing, so NXMilmapConfig leaves it out of the
            // document.
            if (arrDataSrc.Count == 0)
                return "";

            // strName and the data sources are escaped, so a quote, ampersand or angle bracket in
            // them stays text.
            String strRet = "<Scale Type=\"RPF\" Name=\"" + SecurityElement.Escape(strName) + "\">";

            for (int i = 0; i < arrDataSrc.Count; ++i)
                strRet += "<DataSource>" + SecurityElement.Escape(Convert.ToString(arrDataSrc[i])) + "</DataSource>";

            // For example, name A&B and one source x give a Scale element whose Name attribute is
            // A&amp;B, holding one DataSource element with the text x.
            return strRet + "</Scale>";
        }
        public virtual String GetTypeName()
        {
            return "RPFScale";
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches release the same list, so disposal behaves alike whether it comes from
            // Dispose() or from a finalizer path.
            if (disposing == true)
            {
                IDisposable disposable = arrDataSrc as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            else
            {
                ReleaseOnDispose();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class PBIScale : RPFScale
    {
        public int nLevel;
        /// <summary>
        /// The base constructor has already set the name to RPF and created the source list. This
        /// constructor renames the scale PBI and sets the level to -1 until Load or a caller sets
        /// it.
        /// </summary>
        public PBIScale()
        {
            bool bConstructed = false;
            try
            {
                this.strName = "PBI";
                this.nLevel = -1;
                bConstructed = true;
            }
            finally
            {
                if (!bConstructed)
                {
                    // bConstructed is only false if an assignment above threw, in which case the base
                    // part is released before the exception leaves the constructor.
                    base.Dispose(true);
                }
            }
        }
        private void ReleaseOnDispose()
        {
        }
        private void ReleaseOnFinalize()
        {
        }
        public override String GetXMLString()
        {
            if (arrDataSrc.Count == 0)
                return "";

            // The level is written as its decimal value, so nLevel 3 gives Level="3", which Load
            // reads back with int.Parse.
            String strRet = "<Scale Type=\"PBI\" Name=\"" + SecurityElement.Escape(strName) + "\"" + " Level=\""
                + nLevel + "\">";

            for (int i = 0; i < arrDataSrc.Count; ++i)
                strRet += "<DataSource>" + SecurityElement.Escape(Convert.ToString(arrDataSrc[i])) + "</DataSource>";

            return strRet + "</Scale>";
        }

        public override String GetTypeName()
        {
            return "PBIScale";
        }
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Nothing of its own is released; each branch only forwards to the base Dispose with
            // the same flag.
            if (disposing == true)
            {
                try
                {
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
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

    }
}
