/*
 * A window that shows two loaded configurations in six list views laid out in a grid. The File
 * menu opens either kind of file through one dialog helper, which calls a loader that returns
 * false on failure. A loader swaps in the new configuration only when it loads, then hands it to a
 * display manager that fills the matching lists. Picking a row in the group list looks that group
 * up again in the current render configuration and fills the source list with its data.
 */
using System;
using System.Windows.Forms;
using Elnovex.NXDL.NGR;

namespace Config
{
    /// <summary>
    /// Shows a render configuration (GLOBAL, DATASET, GROUP, SOURCE) and a map scale
    /// configuration (PBI, RPF) in six list views.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// ShowSelectedGroupSources reads the group list's first three columns (Map, ID, Name) back
        /// by position, so these columns must stay in this order.
        /// </summary>
        internal ListView listGlobal = NewList("Name", "Value");
        internal ListView listDataSet = NewList("Map", "Default dataset");
        internal ListView listGroup = NewList("Map", "ID", "Name", "Color", "Font", "Min level", "Max level");
        internal ListView listSource = NewList("Map", "Type", "File");
        internal ListView listPBI = NewList("Name", "Level", "Data source");
        internal ListView listRPF = NewList("Name", "Data source");

        /// <summary>
        /// These hold the last configuration that loaded; a failed open keeps them, so the lists
        /// and the group lookup stay in step.
        /// </summary>
        Configuration m_config = new Configuration();
        DisPlayManager m_disPlayManager = new DisPlayManager();
        NXMilmapConfiguration m_milmapConfig = new NXMilmapConfiguration();
        NXMilmapDisPlayManager m_milmapDisPlayManager = new NXMilmapDisPlayManager();

        public MainForm()
        {
            Text = "Config";
            Width = 1000;
            Height = 700;

            // Three rows of 33.3 percent and two columns of 50 percent; Controls.Add below places
            // each box by column, then row.
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3 };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            for (int ii = 0; ii < 3; ii++)
                table.RowStyles.Add(new RowStyle(SizeType.Percent, 33.3f));
            table.Controls.Add(Box("GLOBAL", listGlobal), 0, 0);
            table.Controls.Add(Box("DATASET", listDataSet), 1, 0);
            table.Controls.Add(Box("GROUP", listGroup), 0, 1);
            table.Controls.Add(Box("SOURCE", listSource), 1, 1);
            table.Controls.Add(Box("PBI", listPBI), 0, 2);
            table.Controls.Add(Box("RPF", listRPF), 1, 2);
            Controls.Add(table);

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("Open &render configuration...", null, (s, e) => OpenWithDialog(OpenConfiguration));
            file.DropDownItems.Add("Open &map scale configuration...", null, (s, e) => OpenWithDialog(OpenMilmapConfiguration));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add("E&xit", null, (s, e) => Close());
            menu.Items.Add(file);
            MainMenuStrip = menu;
            // The menu is added after the Fill-docked table so the menu's top docking is laid out
            // first and the table fills the space below it.
            Controls.Add(menu);

            listGroup.SelectedIndexChanged += (s, e) => ShowSelectedGroupSources();
        }

        /// <summary>
        /// Each column starts 100 pixels wide. With MultiSelect off, SelectedItems holds at most
        /// one row. With HideSelection off, the chosen group stays highlighted when focus moves to
        /// another list.
        /// </summary>
        static ListView NewList(params string[] columns)
        {
            ListView list = new ListView { View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false, Dock = DockStyle.Fill };
            foreach (string column in columns)
                list.Columns.Add(column, 100);
            return list;
        }

        static GroupBox Box(string title, ListView list)
        {
            GroupBox box = new GroupBox { Text = title, Dock = DockStyle.Fill };
            box.Controls.Add(list);
            return box;
        }

        /// <summary>
        /// Cancelling the dialog does nothing, and only a false from the loader shows the error
        /// box. The using block disposes the dialog either way.
        /// </summary>
        void OpenWithDialog(Func<string, bool> open)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK && !open(dialog.FileName))
                    MessageBox.Show(this, "Could not load " + dialog.FileName, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The file is loaded into a fresh object, so a failed load returns false before m_config
        /// or any list is touched.
        /// </summary>
        internal bool OpenConfiguration(string path)
        {
            Configuration config = new Configuration();
            if (!config.LoadConfigFile(path, null))
                return false;

            m_config = config;
            // The source rows belong to a group of the previous configuration, so they are cleared
            // before the other lists are refilled.
            listSource.Items.Clear();
            m_disPlayManager.ConfigDisPlay(m_config, listGlobal, listDataSet, listGroup);
            return true;
        }

        internal bool OpenMilmapConfiguration(string path)
        {
            NXMilmapConfiguration config = new NXMilmapConfiguration();
            if (!config.LoadConfigFile(path))
                return false;

            m_milmapConfig = config;
            m_milmapDisPlayManager.NXMilmapDisPlay(m_milmapConfig, listPBI, listRPF);
            return true;
        }

        /// <summary>
        /// Runs on every selection change in the group list and finds the group by both its ID and
        /// its name. Find returns the first group that matches, or null, in which case nothing
        /// changes.
        /// </summary>
        void ShowSelectedGroupSources()
        {
            // SelectedIndexChanged also fires when a row is deselected, so an empty selection
            // returns here.
            if (listGroup.SelectedItems.Count == 0)
                return;

            ListViewItem row = listGroup.SelectedItems[0];
            string map = row.SubItems[0].Text;
            // Convert.ToInt32 throws FormatException if the ID cell is not a whole number.
            int id = Convert.ToInt32(row.SubItems[1].Text);
            string name = row.SubItems[2].Text;
            // The Map text picks the list: the PBI constant picks PBIGroups, the PBE constant
            // picks PBEGroups, and any other text picks PBPGroups.
            var groups = map == MapType.MapTypePBI ? m_config.PBIGroups
                : map == MapType.MapTypePBE ? m_config.PBEGroups : m_config.PBPGroups;
            XPBTDataGroup group = groups.Find(g => g.ID == id && g.Name == name);
            if (group == null)
                return;

            // This call with the chosen group must come before ConfigDisPlay_Source, which fills
            // listSource from m_config.
            m_config.LoadConfigFile(null, group);
            m_disPlayManager.ConfigDisPlay_Source(m_config, listSource);
        }
    }
}
