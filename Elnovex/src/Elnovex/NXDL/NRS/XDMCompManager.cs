using System;
using System.Collections.Generic;

namespace Elnovex.NXDL.NRS
{
    /// <summary>
    /// One composite of an image-process layer.
    /// </summary>
    public class XDMComposite
    {
    }

    /// <summary>
    /// Keeps the composites added to an image-process layer, in the order they were added.
    /// </summary>
    public class XDMCompManager
    {
        private List<XDMComposite> m_Composites = new List<XDMComposite>();

        public void AddXDMComposite(ref XDMComposite pComposite)
        {
            m_Composites.Add(pComposite);
        }

        public int Count
        {
            get { return m_Composites.Count; }
        }
    }
}
