/*
 * Shows the two lists of NXMilmapConfiguration in two ListViews. The display wrappers take the
 * configuration's lists by reference. The PBI view gets at most one row, built from the first PBI
 * item, while the RPF view gets one row per RPF item with its name and data source.
 */
using System;
using Elnovex.NXDL.NXMilmap;
using System.Windows.Forms;

namespace Config
{//-----[Extend Attribute] New Structure-----
    public class NXMilmapDisPlayManager
    {
        private DisplayConfiguration_PBI_Item m_displayConfiguration_PBI_Item;
        private DisplayConfiguration_RPF_Item m_displayConfiguration_RPF_Item;

        public NXMilmapDisPlayManager()
        {
            m_displayConfiguration_PBI_Item = new DisplayConfiguration_PBI_Item();
            m_displayConfiguration_RPF_Item = new DisplayConfiguration_RPF_Item();
        }
        /// <summary>
        /// Setting a property replaces the wrapper; NXMilmapDisPlay then assigns the
        /// configuration's list to whichever wrapper is current, so a null wrapper would throw
        /// NullReferenceException there.
        /// </summary>
        public DisplayConfiguration_PBI_Item DisplayConfiguration_PBI_Item
        {
            get { return m_displayConfiguration_PBI_Item; }
            set { m_displayConfiguration_PBI_Item = value; }
        }
        public DisplayConfiguration_RPF_Item DisplayConfiguration_RPF_Item
        {
            get { return m_displayConfiguration_RPF_Item; }
            set { m_displayConfiguration_RPF_Item = value; }
        }

        void ResizeListViewColumns(ListView lv)
        {
            foreach (ColumnHeader column in lv.Columns)
            {
                column.Width = -2;
            }
        }

        public void NXMilmapDisPlay(NXMilmapConfiguration cfg, ListView listUIcomponent_PBI, ListView listUIcomponent_RPF)
        {
            //-----[Extend Attribute] For PBI Information------------
            this.DisplayConfiguration_PBI_Item.ItemList = cfg.PBI_bitList;
            listUIcomponent_PBI.Items.Clear();

            // Only the first PBI item is shown, as name, level and data source; the Count check
            // keeps an empty list from throwing on index 0.
            if (this.DisplayConfiguration_PBI_Item.ItemList.Count != 0)
            {
                listUIcomponent_PBI.Items.Add(this.DisplayConfiguration_PBI_Item.ItemList[0].Name);
                listUIcomponent_PBI.Items[0].SubItems.Add(this.DisplayConfiguration_PBI_Item.ItemList[0].Level.ToString());
                listUIcomponent_PBI.Items[0].SubItems.Add(this.DisplayConfiguration_PBI_Item.ItemList[0].DataSource);
            }
            //-------------------------------------------------------

            //-----[Extend Attribute] For RPF Information------------
            this.DisplayConfiguration_RPF_Item.ItemList = cfg.RPF_bitList;
            listUIcomponent_RPF.Items.Clear();
            // Because the view was cleared, Items[ii] reaches the row just added; an empty list
            // leaves the view empty.
            for (int ii = 0; ii < this.DisplayConfiguration_RPF_Item.ItemList.Count; ii++)
            {
                listUIcomponent_RPF.Items.Add(this.DisplayConfiguration_RPF_Item.ItemList[ii].Name);
                listUIcomponent_RPF.Items[ii].SubItems.Add(this.DisplayConfiguration_RPF_Item.ItemList[ii].DataSource);
            }
            //-------------------------------------------------------
        }
    }//------------------
}
