using System;
using System.Collections.Generic;
using Elnovex.NXDL.NXMilmap;
using Elnovex.NXDL.NGR;

namespace Config
{//-----[Extend Attribute] New Structure-----
    public class NXMilmapConfiguration : NXMilmapConfig
    {
        public List<PBI_Item> PBI_bitList
        {
            get { return m_pbi_bitList; }
            set { m_pbi_bitList = value; }
        }
        public List<RPF_Item> RPF_bitList
        {
            get { return m_rpf_bitList; }
            set { m_rpf_bitList = value; }
        }

        private List<PBI_Item> m_pbi_bitList = new List<PBI_Item>();
        private List<RPF_Item> m_rpf_bitList = new List<RPF_Item>();

        /// <summary>
        /// A null path skips loading and rebuilds the lists from whatever the base already holds.
        /// </summary>
        public bool LoadConfigFile(string strFilePath)
        {
            bool bSuccess = true;

            if (strFilePath != null)
            {
                bSuccess = base.Load(strFilePath);
            }
            
            PBI_bitList.Clear();
            RPF_bitList.Clear();
            for (int ii = 0; ii < base.Count; ii++)
            {
                //-----[Extend Attribute] 
                RPFScale m_xRPF = base.Get(ii);
                //------------------------

                if (m_xRPF.GetTypeName() == "PBIScale")
                {
                    for (int k = 0; k < m_xRPF.arrDataSrc.Count; k++)
                    {
                        PBI_Item m_NewPBI = new PBI_Item();
                        m_NewPBI.Type = m_xRPF.GetTypeName();
                        m_NewPBI.Name = m_xRPF.strName;
                        m_NewPBI.Level = 0;
                        // Each PBIScale entry adds one item per data source, but every item takes
                        // the first source; the display shows only the first item anyway.
                        m_NewPBI.DataSource = m_xRPF.arrDataSrc[0].ToString();
                        PBI_bitList.Add(m_NewPBI);
                    }
                }
                else
                {
                    // Other scale types add one item per data source, each with its own source.
                    for (int j = 0; j < m_xRPF.arrDataSrc.Count; j++)
                    {
                        RPF_Item m_NewRPF = new RPF_Item();
                        m_NewRPF.Type = m_xRPF.GetTypeName();
                        m_NewRPF.Name = m_xRPF.strName;
                        m_NewRPF.DataSource = m_xRPF.arrDataSrc[j].ToString();
                        RPF_bitList.Add(m_NewRPF);
                    }
                }
            }          
            return bSuccess;
        }
    }//-----------------------------------
}
