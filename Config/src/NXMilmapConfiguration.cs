/*
 * Loads a map scale configuration through the NXMilmapConfig base and sorts its scale entries into
 * two display lists by type name. Entries whose GetTypeName() returns "PBIScale" go to PBI_bitList
 * and all others go to RPF_bitList. Both lists are cleared and rebuilt on every call.
 */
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
        /// A null path skips the load, rebuilds from what the base already holds and returns true;
        /// the lists are rebuilt even when Load returns false.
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
                RPFScale xRPF = base.Get(ii);
                //------------------------

                if (xRPF.GetTypeName() == "PBIScale")
                {
                    // The number of PBI items equals the scale's data source count, and Level is
                    // always 0.
                    for (int k = 0; k < xRPF.arrDataSrc.Count; k++)
                    {
                        PBI_Item newPBI = new PBI_Item();
                        newPBI.Type = xRPF.GetTypeName();
                        newPBI.Name = xRPF.strName;
                        newPBI.Level = 0;
                        newPBI.DataSource = xRPF.arrDataSrc[0].ToString();
                        PBI_bitList.Add(newPBI);
                    }
                }
                else
                {
                    // One RPF_Item per data source, so a scale with three sources gives three rows
                    // with the same Type and Name, and a scale with none gives no row.
                    for (int j = 0; j < xRPF.arrDataSrc.Count; j++)
                    {
                        RPF_Item newRPF = new RPF_Item();
                        newRPF.Type = xRPF.GetTypeName();
                        newRPF.Name = xRPF.strName;
                        newRPF.DataSource = xRPF.arrDataSrc[j].ToString();
                        RPF_bitList.Add(newRPF);
                    }
                }
            }          
            return bSuccess;
        }
    }//-----------------------------------
}
