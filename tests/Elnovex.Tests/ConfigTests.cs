/*
 * Checks loading in the configuration editor against sample files in a samples folder next to the
 * test assembly. A render configuration fills the main form's global, data-set, group and source
 * lists. A map-scale configuration fills the PBI and RPF lists. A bad file of either kind is
 * refused, and whatever was loaded before it stays. One test edits a group through Configuration
 * and redraws it with DisPlayManager into bare ListViews, with no form.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Config;
using Elnovex.NXDL.NGR;
using Elnovex.NXDL.NXMilmap;
using Xunit;

namespace Elnovex.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// The path is built from the test run's base directory, not the working directory, so the
        /// samples must be copied beside the test assembly.
        /// </summary>
        static string Sample(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", name);
        }

        /// <summary>
        /// Gives every column's text of one row, the item's own text first, so a whole row can be
        /// compared as one string array.
        /// </summary>
        static string[] Row(ListView list, int index)
        {
            return list.Items[index].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
        }

        /// <summary>
        /// GetTempFileName creates an empty file, and the given text then replaces its content. The
        /// file is not deleted afterwards.
        /// </summary>
        static string TempFile(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void OpeningRenderConfigurationFillsGlobalDatasetAndGroupLists()
        {
            using (MainForm form = new MainForm())
            {
                Assert.True(form.OpenConfiguration(Sample("render.xml")));

                Assert.Equal(new[] { "MaxTileCount", "512" }, Row(form.listGlobal, 0));
                Assert.Equal(new[] { "BlueMarble", "True" }, Row(form.listGlobal, 1));
                Assert.Equal(new[] { "PBE", "Terrain" }, Row(form.listDataSet, 1));
                Assert.Equal(3, form.listGroup.Items.Count);
                Assert.Equal(new[] { "PBI", "1", "World" }, Row(form.listGroup, 0));
                // The fourth column of the PBP row holds four spaces; the group's colour shows as
                // that sub-item's back colour, checked next as opaque FF CC 00.
                Assert.Equal(new[] { "PBP", "3", "Names", "    ", "12", "2", "14" }, Row(form.listGroup, 2));
                Assert.Equal(System.Drawing.Color.FromArgb(255, 0xFF, 0xCC, 0x00), form.listGroup.Items[2].SubItems[3].BackColor);
            }
        }

        [Fact]
        public void OpeningMapScaleConfigurationFillsPbiAndRpfLists()
        {
            using (MainForm form = new MainForm())
            {
                Assert.True(form.OpenMilmapConfiguration(Sample("milmap.xml")));

                Assert.Equal(new[] { "PBI", "0", "/data/pbi/world" }, Row(form.listPBI, 0));
                Assert.Equal(3, form.listRPF.Items.Count);
                Assert.Equal(new[] { "JNC", "/data/rpf/jnc" }, Row(form.listRPF, 0));
                Assert.Equal(new[] { "JNC", "/data/rpf/jnc2" }, Row(form.listRPF, 1));
            }
        }

        [Fact]
        public void SelectingAGroupShowsItsSources()
        {
            using (MainForm form = new MainForm())
            {
                // The form is shown, and after the selection DoEvents pumps pending messages. The
                // test expects the source list to be filled by the time it is read.
                form.Show();
                form.OpenConfiguration(Sample("render.xml"));
                form.listGroup.Items[0].Selected = true;
                Application.DoEvents();

                Assert.Equal(2, form.listSource.Items.Count);
                Assert.Equal(new[] { "PBI", "Local", "/data/pbi/world" }, Row(form.listSource, 0));
                Assert.Equal(new[] { "PBI", "Http", "http://localhost:8080/pbi/world" }, Row(form.listSource, 1));
            }
        }

        [Fact]
        public void GroupWrittenBackIsShownAgain()
        {
            // Edits the third group item (index 2, the PBP row) and writes it into the first PBP
            // group by ref through Clone. The configuration is then reloaded with a null path and
            // that group, so only name and font should differ in the redrawn row.
            Configuration cfg = new Configuration();
            cfg.LoadConfigFile(Sample("render.xml"), null);
            GroupItem item = cfg.GROUPITEM_bitList[2];
            item.Name = "Places";
            item.Font = "20";
            XPBTDataGroup group = cfg.PBPGroups[0];
            item.Clone(ref group);

            cfg.LoadConfigFile(null, group);
            ListView global = new ListView(), dataSet = new ListView(), groups = new ListView(), sources = new ListView();
            DisPlayManager manager = new DisPlayManager();
            manager.ConfigDisPlay(cfg, global, dataSet, groups);
            manager.ConfigDisPlay_Source(cfg, sources);

            Assert.Equal(new[] { "PBP", "3", "Places", "    ", "20", "2", "14" }, Row(groups, 2));
            Assert.Equal(new[] { "PBP", "RPF", "/data/pbp/names" }, Row(sources, 0));
        }

        [Fact]
        public void UnsetPbpValuesShowEmpty()
        {
            // A PBP group with no font or levels. Its item shows them as null, Clone writes -1 for
            // each, and a MaxTileCount that is never set reads as "0".
            string path = TempFile("<XConfiguration><PBPGroups><XPBTDataGroup ID='7' Name='Bare' /></PBPGroups></XConfiguration>");
            Configuration cfg = new Configuration();
            Assert.True(cfg.LoadConfigFile(path, null));

            GroupItem item = cfg.GROUPITEM_bitList[0];
            Assert.Null(item.Font);
            Assert.Null(item.MinLevel);
            Assert.Null(item.MaxLevel);
            XPBTDataGroup group = cfg.PBPGroups[0];
            item.Clone(ref group);
            Assert.Equal(new[] { -1, -1, -1 }, new[] { group.PBPTextFontSize, group.PBPTextMinLevel, group.PBPTextMaxLevel });
            Assert.Equal(new[] { "MaxTileCount", "0" }, new[] { cfg.GLOBAL_bitList[0].Name, cfg.GLOBAL_bitList[0].Value });
        }

        [Theory]
        [InlineData(null)]
        [InlineData("not xml")]
        [InlineData("<Other />")]
        [InlineData("<XConfiguration MaxTileCount='many' />")]
        [InlineData("<XConfiguration><PBIGroups><XPBTDataGroup ID='1'><XPBTDataSource Type='Ftp' /></XPBTDataGroup></PBIGroups></XConfiguration>")]
        public void BadRenderConfigurationIsRefusedAndListsKept(string text)
        {
            // A null case stands for a file that is never written, so loading a missing path is
            // covered. The other cases are unparsable text, a wrong root, a non-numeric attribute
            // and a source type the loader refuses.
            string path = text == null ? Path.Combine(Path.GetTempPath(), "missing-render.xml") : TempFile(text);
            using (MainForm form = new MainForm())
            {
                form.OpenConfiguration(Sample("render.xml"));

                // After the refused load, the three groups from the good sample must still be
                // listed.
                Assert.False(form.OpenConfiguration(path));
                Assert.Equal(3, form.listGroup.Items.Count);
            }
        }

        [Theory]
        [InlineData(null)]
        [InlineData("<XMilmap><Scales>")]
        [InlineData("<Other />")]
        [InlineData("<XMilmap><Scales><Scale Type='PBI' Name='P' Level='high' /></Scales></XMilmap>")]
        [InlineData("<XMilmap><Scales><Scale Type='DTED' Name='D' /></Scales></XMilmap>")]
        public void BadMapScaleConfigurationIsRefusedAndScalesKept(string text)
        {
            // The same check for map-scale files: missing, truncated, wrong root, a non-numeric
            // Level, and a DTED scale. Count must stay at the 3 scales of the good sample.
            string path = text == null ? Path.Combine(Path.GetTempPath(), "missing-milmap.xml") : TempFile(text);
            NXMilmapConfig config = new NXMilmapConfig();
            Assert.True(config.Load(Sample("milmap.xml")));

            Assert.False(config.Load(path));
            Assert.Equal(3, config.Count);
        }

        [Fact]
        public void MapScaleConfigurationReadsScaleTypesLevelsAndSources()
        {
            NXMilmapConfig config = new NXMilmapConfig();
            Assert.True(config.Load(Sample("milmap.xml")));

            // The first scale comes back as a PBIScale with level 3. The second comes back as an
            // RPFScale whose XML keeps both DataSource elements in file order.
            PBIScale pbi = Assert.IsType<PBIScale>(config.Get(0));
            Assert.Equal(3, pbi.nLevel);
            RPFScale rpf = config.Get(1);
            Assert.Equal("RPFScale", rpf.GetTypeName());
            Assert.Equal("<Scale Type=\"RPF\" Name=\"JNC\"><DataSource>/data/rpf/jnc</DataSource><DataSource>/data/rpf/jnc2</DataSource></Scale>", rpf.GetXMLString());
        }
    }
}
