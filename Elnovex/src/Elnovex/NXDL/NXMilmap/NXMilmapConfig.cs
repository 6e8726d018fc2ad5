/*
 * Holds an ordered list of RPFScale objects (PBIScale included) that can be edited by index or by
 * instance, written out as one XMilmap XML string, and read back from a file. GetXMLString wraps
 * each scale's own GetXMLString inside a Scales element. NXMilmapEngine.SetScaleSource passes that
 * string to the native scale source it creates. Load parses the same layout and swaps in the new
 * list only after every Scale element has been read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Xml;


namespace Elnovex.NXDL.NXMilmap
{ 
    public class NXMilmapConfig : IDisposable
    {
        /// <summary>
        /// Ordered list of scales, created in the constructor and replaced (not merged) by a
        /// successful Load. The same instance may appear more than once, because Add does not check
        /// for duplicates.
        /// </summary>
        ArrayList arrScales;

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Add(RPFScale scale)
        {
            if (scale == null)
                return false;

            arrScales.Add(scale);
            return true;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool InsertOf(int nIdx, RPFScale scale)
        {
            // nIdx may equal Count, which appends. With 3 scales, InsertOf(3, s) adds s at the
            // end, while InsertOf(4, s) returns false.
            if (scale == null || nIdx < 0 || nIdx > arrScales.Count)
                return false;

            arrScales.Insert(nIdx, scale);
            return true;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(int nIdx)
        {
            if (nIdx < 0 || nIdx >= arrScales.Count)
                return false;

            arrScales.RemoveAt(nIdx);
            return true;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(RPFScale scale)
        {
            if (scale == null)
                return false;

            // Removes only the first occurrence of the scale. It returns true whether or not the
            // scale was in the list.
            arrScales.Remove(scale);
            return true;
        }
        public RPFScale Get(int nIdx)
        {
            if (nIdx < 0 || nIdx >= arrScales.Count)
                return null;
            return (RPFScale)arrScales[nIdx];
        }
        public int GetIdx(RPFScale scale)
        {
            // Returns -1 when the scale is not in the list, and the first index when it appears
            // more than once.
            return arrScales.IndexOf(scale);
        }
        public int Count
        {
            get
            {
                return arrScales.Count;
            }
        }

        /// <summary>
        /// Reads the XMilmap XML that GetXMLString writes back into the scale list; a missing or
        /// malformed file gives false and keeps the list as it was.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Load(String strFilePath)
        {
            ArrayList arrLoaded = new ArrayList();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(strFilePath);
                if (doc.DocumentElement.Name != "XMilmap")
                    return false;

                foreach (XmlElement node in doc.DocumentElement.SelectNodes("Scales/Scale"))
                {
                    RPFScale scale;
                    // A PBI scale needs a numeric Level attribute. A missing or non-numeric value
                    // makes int.Parse throw, and the catch below turns that into false. Any Type
                    // other than PBI or RPF also fails the whole load.
                    if (node.GetAttribute("Type") == "PBI")
                        scale = new PBIScale { nLevel = int.Parse(node.GetAttribute("Level")) };
                    else if (node.GetAttribute("Type") == "RPF")
                        scale = new RPFScale();
                    else
                        return false;

                    scale.strName = node.GetAttribute("Name");
                    foreach (XmlElement src in node.SelectNodes("DataSource"))
                        scale.arrDataSrc.Add(src.InnerText);
                    arrLoaded.Add(scale);
                }
            }
            catch (Exception e) when (e is XmlException || e is System.IO.IOException
                || e is UnauthorizedAccessException || e is FormatException || e is ArgumentException
                || e is OverflowException)
            {
                return false;
            }

            // Reached only after every Scale element parsed. The scales held before are dropped,
            // not merged with the loaded ones.
            arrScales = arrLoaded;
            return true;
        }

        public NXMilmapConfig()
        {
            arrScales = new ArrayList();
        }
        private void ReleaseOnDispose()
        {
            IDisposable disposable = arrScales as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
        private void ReleaseOnFinalize()
        {
            IDisposable disposable = arrScales as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }

        internal String GetXMLString()
        {
            // An empty list yields an empty string rather than an XMilmap document with an empty
            // Scales element.
            if (arrScales.Count == 0)
                return "";

            String strRet = "<?xml version=\"1.0\"?>"
                + "<XMilmap Version=\"1.2\">" + "<Scales>";

            // A scale with no data sources returns an empty string from its own GetXMLString, so
            // it leaves no Scale element. Two scales where one has no sources give a document with
            // a single Scale.
            for (int i = 0; i < arrScales.Count; ++i)
                strRet += ((RPFScale)arrScales[i]).GetXMLString();
            
            return strRet + "</Scales></XMilmap>";
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing == true)
            {
                IDisposable disposable = arrScales as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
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
