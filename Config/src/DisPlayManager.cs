/*
 * Copies the lists built by Configuration.LoadConfigFile into WinForms ListView controls. Each
 * display wrapper takes the Configuration's list by reference, so the wrapper and the
 * Configuration share one List object. ConfigDisPlay fills the global, dataset and group views and
 * must run after a load, because it indexes two global and three dataset entries without checking
 * Count. ConfigDisPlay_Source fills the source view and handles a list of any length, including an
 * empty one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Elnovex.NXDL.NGR;
using System.Windows;
using System.Windows.Media;

namespace Config
{
    public class DisPlayManager
    {
        DisplayConfiguration_GROUPITEM m_displayConfiguration_Group;
        DisplayConfiguration_GLOBAL m_displayConfiguration_GLOBAL;
        DisplayConfiguration_DATASET m_displayConfiguration_DATASET;
        DisplayConfiguration_Source m_displayConfiguration_Source;
        /// <summary>
        /// A width of -2 makes WinForms size each column to fit both its header and its contents;
        /// in this class only the global view is resized this way.
        /// </summary>
        void ResizeListViewColumns(ListView lv)
        {
            foreach (ColumnHeader column in lv.Columns)
            {
                column.Width = -2;
            }
        }
        public DisPlayManager()
        {
            m_displayConfiguration_Group = new DisplayConfiguration_GROUPITEM();
            m_displayConfiguration_GLOBAL = new DisplayConfiguration_GLOBAL();
            m_displayConfiguration_DATASET = new DisplayConfiguration_DATASET();
            m_displayConfiguration_Source = new DisplayConfiguration_Source();
        }

        public void ConfigDisPlay_Source(Configuration cfg, ListView listUIcomponent_Source)
        {
            // Each row shows MAP, then Type and FileSelection as sub-items, in that column order.
            m_displayConfiguration_Source.ItemList = cfg.SOURCEITEM_bitList;
            // Clearing first makes the row just added sit at index ii, which the Items[ii] lookups
            // depend on.
            listUIcomponent_Source.Items.Clear();
            for (int ii = 0; ii < m_displayConfiguration_Source.ItemList.Count; ii++)
            {
                listUIcomponent_Source.Items.Add(m_displayConfiguration_Source.ItemList[ii].MAP);
                // Turning item style off lets each sub-item keep its own colors; this view sets
                // none, but the group view below needs it for its color cell.
                listUIcomponent_Source.Items[ii].UseItemStyleForSubItems = false;
                listUIcomponent_Source.Items[ii].SubItems.Add(m_displayConfiguration_Source.ItemList[ii].Type);
                listUIcomponent_Source.Items[ii].SubItems.Add(m_displayConfiguration_Source.ItemList[ii].FileSelection);
            }
        }

        public void ConfigDisPlay(Configuration cfg, ListView listUIcomponent_GLOBAL, ListView listUIcomponent_DATASET, ListView listUIcomponent_GROUP)
        {
            m_displayConfiguration_GLOBAL.ItemList = cfg.GLOBAL_bitList;
            listUIcomponent_GLOBAL.Items.Clear();
            // The fixed count of two matches the two Global entries LoadConfigFile adds; on an
            // empty list, before any load, ItemList[0] throws ArgumentOutOfRangeException.
            for (int ii = 0; ii < 2; ii++)
            {
                listUIcomponent_GLOBAL.Items.Add(m_displayConfiguration_GLOBAL.ItemList[ii].Name);
                listUIcomponent_GLOBAL.Items[ii].SubItems.Add(m_displayConfiguration_GLOBAL.ItemList[ii].Value);
            }
            ResizeListViewColumns(listUIcomponent_GLOBAL);
            listUIcomponent_GLOBAL.Refresh();

            m_displayConfiguration_DATASET.ItemList = cfg.DATASET_bitList;
            listUIcomponent_DATASET.Items.Clear();
            // Three rows, one per category, as LoadConfigFile adds them; the same rule applies to
            // an empty list.
            for (int ii = 0; ii < 3; ii++)
            {
                listUIcomponent_DATASET.Items.Add(m_displayConfiguration_DATASET.ItemList[ii].DataSet_MAP);
                listUIcomponent_DATASET.Items[ii].SubItems.Add(m_displayConfiguration_DATASET.ItemList[ii].DataSet_DefaultDataSet);
            }

            m_displayConfiguration_Group.ItemList = cfg.GROUPITEM_bitList;
            listUIcomponent_GROUP.Items.Clear();
            // Every group row gets MAP, ID and Name; PBP rows get four more cells.
            for (int ii = 0; ii < m_displayConfiguration_Group.ItemList.Count; ii++)
            {
                listUIcomponent_GROUP.Items.Add(m_displayConfiguration_Group.ItemList[ii].MAP);
                listUIcomponent_GROUP.Items[ii].UseItemStyleForSubItems = false;
                listUIcomponent_GROUP.Items[ii].SubItems.Add(m_displayConfiguration_Group.ItemList[ii].ID);
                listUIcomponent_GROUP.Items[ii].SubItems.Add(m_displayConfiguration_Group.ItemList[ii].Name);
                //------ [Extend Attribute] Group Render------------------------------
                if (m_displayConfiguration_Group.ItemList[ii].MAP == MapType.MapTypePBP)
                {
                    // Sub-item indexes count the row's own text as 0, so after ID (1) and Name (2)
                    // the color cell is 3. Its BackColor is the opaque Color4 color, and it shows
                    // only because UseItemStyleForSubItems was turned off above.
                    listUIcomponent_GROUP.Items[ii].SubItems.Add(m_displayConfiguration_Group.ItemList[ii].Color);
                    listUIcomponent_GROUP.Items[ii].SubItems[3].BackColor = System.Drawing.Color.FromArgb(255, m_displayConfiguration_Group.ItemList[ii].Color4.Color.R,
                                                                                                    m_displayConfiguration_Group.ItemList[ii].Color4.Color.G,
                                                                                                    m_displayConfiguration_Group.ItemList[ii].Color4.Color.B);
                    // Font, MinLevel and MaxLevel become cells 4 to 6, so a PBP row has seven
                    // cells and a PBI or PBE row has three.
                    listUIcomponent_GROUP.Items[ii].SubItems.Add(m_displayConfiguration_Group.ItemList[ii].Font);
                    listUIcomponent_GROUP.Items[ii].SubItems.Add(m_displayConfiguration_Group.ItemList[ii].MinLevel);
                    listUIcomponent_GROUP.Items[ii].SubItems.Add(m_displayConfiguration_Group.ItemList[ii].MaxLevel);
                }
                //--------------------------------------------------------------------
            }
        }
    }

    /// <summary>
    /// Each wrapper holds only a list reference; assigning ItemList does not copy the items.
    /// </summary>
    public class DisplayConfiguration_GLOBAL
    {
        public List<Global> ItemList
        {
            get { return m_itemList; }
            set { m_itemList = value; }
        }
        List<Global> m_itemList = new List<Global>();
    }

    public class DisplayConfiguration_GROUPITEM
    {
        public List<GroupItem> ItemList
        {
            get { return m_itemList; }
            set { m_itemList = value; }
        }
        List<GroupItem> m_itemList = new List<GroupItem>();
    }

    public class DisplayConfiguration_Source
    {
        public List<SourceItem> ItemList
        {
            get { return m_itemList; }
            set { m_itemList = value; }
        }
        List<SourceItem> m_itemList = new List<SourceItem>();
    }

    public class DisplayConfiguration_DATASET
    {
        public List<DataSet> ItemList
        {
            get { return m_itemList; }
            set { m_itemList = value; }
        }
        List<DataSet> m_itemList = new List<DataSet>();
    }

    //-----[Extend Attribute]-------
    public class DisplayConfiguration_PBI_Item
    {
        /// <summary>
        /// NXMilmapDisPlayManager points this at NXMilmapConfiguration.PBI_bitList; RPF_Item lists
        /// are handled the same way.
        /// </summary>
        public List<PBI_Item> ItemList
        {
            get { return m_itemList; }
            set { m_itemList = value; }
        }
        List<PBI_Item> m_itemList = new List<PBI_Item>();
    }

    public class DisplayConfiguration_RPF_Item
    {
        public List<RPF_Item> ItemList
        {
            get { return m_itemList; }
            set { m_itemList = value; }
        }
        List<RPF_Item> m_itemList = new List<RPF_Item>();
    }
    //------------------------------
}
