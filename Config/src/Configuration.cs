/*
 * Loads a configuration file through the XConfiguration base and flattens it into four lists that
 * a ListView can show: two global settings, three default datasets, every group of the PBI, PBE
 * and PBP categories, and the sources of one chosen group. LoadConfigFile rebuilds all four lists
 * on each call, so they mirror the base state as of the last call. GroupItem copies a group's name
 * and ID out of an XPBTDataGroup, and Clone(ref) writes edited values back as integers. MapType
 * supplies the category tags stored in each item's MAP field.
 */
using System;
using System.Collections.Generic;
using Elnovex.NXDL.NGR;
using System.Windows;
using System.Windows.Media;

namespace Config
{
    public class Configuration : XConfiguration
    {
        /// <summary>
        /// Scratch holder for the PBP text color while it is turned into a WPF brush; after a load
        /// it keeps the color of the last PBP group, and is unchanged if there were none.
        /// </summary>
        System.Drawing.Color m_pbpColor;
        
        /// <summary>
        /// Each list property hands out the backing list itself, not a copy, so a caller that keeps
        /// the reference sees LoadConfigFile clear and refill it.
        /// </summary>
        public List<Global> GLOBAL_bitList
        {
            get { return m_global_bitList; }
            set { m_global_bitList = value; }
        }
        public List<GroupItem> GROUPITEM_bitList
        {
            get { return m_groupItem_bitList; }
            set { m_groupItem_bitList = value; }
        }
        public List<SourceItem> SOURCEITEM_bitList
        {
            get { return m_sourceItem_bitList; }
            set { m_sourceItem_bitList = value; }
        }
        public List<DataSet> DATASET_bitList
        {
            get { return m_dataSet_bitList; }
            set { m_dataSet_bitList = value; }
        }

        /// <summary>
        /// Rebuilds all four lists from the base configuration. A null strFilePath skips loading,
        /// rebuilds from what the base already holds and returns true; otherwise the base load's
        /// result is returned, and the lists are rebuilt even when that result is false. A null
        /// xItem leaves SOURCEITEM_bitList empty.
        /// </summary>
        public bool LoadConfigFile(string strFilePath,XPBTDataGroup xItem)
        {
            bool bSuccess = true;

            if (strFilePath != null)
            {
                bSuccess = base.LoadConfigFile(strFilePath);
            }

            // Clearing first stops repeated calls from piling up entries, and also empties any
            // display wrapper that shares these lists by reference.
            GLOBAL_bitList.Clear();
            DATASET_bitList.Clear();
            GROUPITEM_bitList.Clear();
            SOURCEITEM_bitList.Clear();
            
            // Exactly two Global entries, in this order; DisPlayManager.ConfigDisPlay reads
            // indexes 0 and 1 without checking Count.
            GLOBAL_bitList.Add(new Global { Name = "MaxTileCount", Value = base.MaxTileCount.ToString() });
            GLOBAL_bitList.Add(new Global { Name = "BlueMarble", Value = base.BlueMarble.ToString() });

            // Exactly three DataSet rows, one per category, which ConfigDisPlay reads as indexes 0
            // to 2.
            DATASET_bitList.Add(new DataSet { DataSet_MAP = MapType.MapTypePBI, DataSet_DefaultDataSet = base.DefaultPBIDataset });
            DATASET_bitList.Add(new DataSet { DataSet_MAP = MapType.MapTypePBE, DataSet_DefaultDataSet = base.DefaultPBEDataset });
            DATASET_bitList.Add(new DataSet { DataSet_MAP = MapType.MapTypePBP, DataSet_DefaultDataSet = base.DefaultPBPDataset });

            // Group rows go in PBI first, then PBE, then PBP, and the combined list keeps that
            // order; MAP records the category each row came from.
            foreach (XPBTDataGroup xData in base.PBIGroups)
            {
                GroupItem gp = new GroupItem();
                gp.Clone(xData);
                gp.MAP = MapType.MapTypePBI;
                GROUPITEM_bitList.Add(gp);
            }

            foreach (XPBTDataGroup xData in base.PBEGroups)
            {
                GroupItem gp = new GroupItem();
                gp.Clone(xData);
                gp.MAP = MapType.MapTypePBE;
                GROUPITEM_bitList.Add(gp);
            }

            foreach (XPBTDataGroup xData in base.PBPGroups)
            {
                GroupItem gp = new GroupItem();
                gp.Clone(xData);
                gp.MAP = MapType.MapTypePBP;
                // Only PBP rows get the text attributes, as strings; -1 marks an unset value and
                // becomes null below, the reverse of the mapping Clone(ref) applies when writing
                // back.
                gp.MaxLevel = xData.PBPTextMaxLevel.ToString();
                gp.MinLevel = xData.PBPTextMinLevel.ToString();
                gp.Font = xData.PBPTextFontSize.ToString();
                if (gp.MaxLevel == "-1")
                {
                    gp.MaxLevel = null;
                }
                if (gp.MinLevel == "-1")
                {
                    gp.MinLevel = null;
                }
                if (gp.Font == "-1")
                {
                    gp.Font = null;
                }
                m_pbpColor = xData.PBPTextColor;
                // Alpha is forced to 255 and only R, G and B are kept, so the brush is always
                // opaque; ARGB (0, 200, 0, 0) becomes (255, 200, 0, 0), opaque red.
                System.Windows.Media.SolidColorBrush PBPTextBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, m_pbpColor.R, m_pbpColor.G, m_pbpColor.B));
                // Four spaces leave the color cell's text blank, so in the group ListView that
                // cell shows only the BackColor that ConfigDisPlay takes from Color4.
                gp.Color = "    ";
                gp.Color4 = PBPTextBrush;
                GROUPITEM_bitList.Add(gp);
            }

            // Sources are listed only for groups that match xItem on both ID and Name. All three
            // categories are searched, so a group with the same ID and Name in two categories adds
            // the sources of both, each tagged with its own category.
            if (null != xItem)
            {
                foreach (XPBTDataGroup xData in base.PBIGroups)
                {
                    if (xItem.ID == xData.ID && xItem.Name == xData.Name)
                    {
                        foreach (XPBTDataSource xsData in xData.Sources)
                        {
                            SourceItem si = new SourceItem();
                            // All source rows from one group share its ID; NeverID joins the
                            // category label and that ID, so group 7 in PBI gives "PBI GroupID :
                            // 7".
                            si.Id = xData.ID.ToString();
                            si.MAP = MapType.MapTypePBI;
                            si.Type = xsData.Type.ToString();
                            si.FileSelection = xsData.URL;
                            si.SourceTypeID = "Source Type";
                            si.NeverID ="PBI GroupID : "+ xData.ID;
                            SOURCEITEM_bitList.Add(si);
                        }
                    }
                }

                foreach (XPBTDataGroup xData in base.PBEGroups)
                {
                    if (xItem.ID == xData.ID && xItem.Name == xData.Name)
                    {
                        foreach (XPBTDataSource xsData in xData.Sources)
                        {
                            SourceItem si = new SourceItem();
                            si.Id = xData.ID.ToString();
                            si.MAP = MapType.MapTypePBE;
                            si.Type = xsData.Type.ToString();
                            si.FileSelection = xsData.URL;
                            si.SourceTypeID = "Source Type";
                            si.NeverID = "PBE GroupID : " + xData.ID;
                            SOURCEITEM_bitList.Add(si);
                        }
                    }
                }

                foreach (XPBTDataGroup xData in base.PBPGroups)
                {
                    if (xItem.ID == xData.ID && xItem.Name == xData.Name)
                    {
                        foreach (XPBTDataSource xsData in xData.Sources)
                        {
                            SourceItem si = new SourceItem();
                            si.Id = xData.ID.ToString();
                            si.MAP = MapType.MapTypePBP;
                            si.Type = xsData.Type.ToString();
                            si.FileSelection = xsData.URL;
                            si.SourceTypeID = "Source Type";
                            si.NeverID = "PBP GroupID : " + xData.ID;
                            SOURCEITEM_bitList.Add(si);
                        }
                    }
                }
            }

            return bSuccess;
        }

        private List<Global> m_global_bitList = new List<Global>();
        private List<GroupItem> m_groupItem_bitList = new List<GroupItem>();
        private List<SourceItem> m_sourceItem_bitList = new List<SourceItem>();
        private List<DataSet> m_dataSet_bitList = new List<DataSet>();
    }

    public class MapType
    {
        /// <summary>
        /// Category tags held in the MAP fields; ConfigDisPlay compares MAP with MapTypePBP to
        /// decide whether a group row gets its extra columns.
        /// </summary>
        public const string MapTypePBI = @"PBI";
        public const string MapTypePBE = @"PBE";
        public const string MapTypePBP = @"PBP";
    }
    public class Global
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
    public class DataSet
    {
        public string DataSet_MAP { get; set; }
        public string DataSet_DefaultDataSet { get; set; }
    }
    public class SourceItem
    {
        public string MAP { get; set; }
        public string Id { get; set; }
        public string NeverID { get; set; }
        //-----[Extend Attribute]-----
        public string SourceTypeID { get; set; }
        //--------------------------------
        public string Type { get; set; }
        public string FileSelection { get; set; }
    }

    public class GroupItem
    {
        public string MAP { get; set; }
        public string ID { get; set; }
        /// <summary>
        /// Set by LoadConfigFile and read by ConfigDisPlay for PBP rows only.
        /// </summary>
        public SolidColorBrush Color4 { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        //-----[Extend Attribute]-----
        public string Font { get; set; }
        public string MinLevel { get; set; }
        public string MaxLevel { get; set; }
        //-----------------------------
        public void Clone(XPBTDataGroup inData)
        {
            // Copies only Name and ID, with ID turned into a string; MAP and the PBP text fields
            // are left for the caller to set.
            this.Name = inData.Name;
            this.ID = inData.ID.ToString();
        }

        /// <summary>
        /// Writes back to the data group; a null MinLevel, MaxLevel or Font goes back as -1, the
        /// unset value, and a non-numeric string throws FormatException.
        /// </summary>
        public void Clone(ref XPBTDataGroup inData)
        {
            inData.Name = this.Name;
            // A null ID becomes 0 here, since Convert.ToInt32 returns 0 for a null string.
            inData.ID = Convert.ToInt32(this.ID);
            //-----[Extend Attribute]-----
            inData.PBPTextMaxLevel = this.MaxLevel == null ? -1 : Convert.ToInt32(this.MaxLevel);
            inData.PBPTextMinLevel = this.MinLevel == null ? -1 : Convert.ToInt32(this.MinLevel);
            inData.PBPTextFontSize = this.Font == null ? -1 : Convert.ToInt32(this.Font);
            //----------------------------
        }
    }

    //-----[Extend Attribute]-----
    public class PBI_Item
    {
        public string Type { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// An integer, unlike the string fields of GroupItem; NXMilmapConfiguration always sets it
        /// to 0.
        /// </summary>
        public Int32 Level { get; set; }
        public string DataSource { get; set; }
    }
    //----------------------------

    //-----[Extend Attribute]-----
    public class RPF_Item
    {
        public string Type { get; set; }
        public string Name { get; set; }
        public string DataSource { get; set; }
    }
    //----------------------------
}
