/*
 * Reads a render configuration from an XML file whose root must be named XConfiguration.
 * ReadGroups builds the three group lists into locals first. The root's attributes are then read
 * and every property is assigned, and the method returns true. The listed parse, IO and format
 * exceptions become a false return.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace Elnovex.NXDL.NGR
{
	/// <summary>
	/// One data source of a map group: where its tiles come from.
	/// </summary>
	public class XPBTDataSource
	{
		public ePBTSourceType Type { get; set; }
		public string URL { get; set; }
	}

	/// <summary>
	/// A map group; the PBPText members are -1 when the file leaves them unset.
	/// </summary>
	public class XPBTDataGroup
	{
		public int ID { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// Starts as an empty list, so a group with no source elements still has a usable Sources.
		/// </summary>
		public List<XPBTDataSource> Sources { get; set; } = new List<XPBTDataSource>();
		public int PBPTextMaxLevel { get; set; } = -1;
		public int PBPTextMinLevel { get; set; } = -1;
		public int PBPTextFontSize { get; set; } = -1;
		public Color PBPTextColor { get; set; }
	}

	/// <summary>
	/// Render configuration read from an XML file whose element and attribute names are the
	/// member names.
	/// </summary>
	public class XConfiguration
	{
		public int MaxTileCount { get; set; }
		public bool BlueMarble { get; set; }
		public string DefaultPBIDataset { get; set; }
		public string DefaultPBEDataset { get; set; }
		public string DefaultPBPDataset { get; set; }
		public List<XPBTDataGroup> PBIGroups { get; set; } = new List<XPBTDataGroup>();
		public List<XPBTDataGroup> PBEGroups { get; set; } = new List<XPBTDataGroup>();
		public List<XPBTDataGroup> PBPGroups { get; set; } = new List<XPBTDataGroup>();

		/// <summary>
		/// A missing or malformed file gives false and leaves the current values as they were.
		/// </summary>
		public bool LoadConfigFile(string path)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(path);
				XmlElement root = doc.DocumentElement;
				// Another root name gives false before any property is assigned.
				if (root.Name != "XConfiguration")
					return false;

				List<XPBTDataGroup> pbi = ReadGroups(root, "PBIGroups");
				List<XPBTDataGroup> pbe = ReadGroups(root, "PBEGroups");
				List<XPBTDataGroup> pbp = ReadGroups(root, "PBPGroups");

				// A missing MaxTileCount gives 0. A value that is present but not a number throws
				// FormatException, which the catch turns into false.
				MaxTileCount = ReadInt(root, "MaxTileCount", 0);
				// A missing BlueMarble gives false. bool.Parse takes "true" or "false" in any
				// letter case, while "1" throws FormatException.
				BlueMarble = root.HasAttribute("BlueMarble") && bool.Parse(root.GetAttribute("BlueMarble"));
				DefaultPBIDataset = root.GetAttribute("DefaultPBIDataset");
				DefaultPBEDataset = root.GetAttribute("DefaultPBEDataset");
				DefaultPBPDataset = root.GetAttribute("DefaultPBPDataset");
				PBIGroups = pbi;
				PBEGroups = pbe;
				PBPGroups = pbp;
				return true;
			}
			catch (Exception e) when (e is XmlException || e is System.IO.IOException || e is UnauthorizedAccessException
				|| e is FormatException || e is ArgumentException || e is OverflowException)
			{
				return false;
			}
		}

		/// <summary>
		/// GetElementsByTagName searches all descendants, not only children. So every list element
		/// with this name at any depth is read and their groups are joined in document order. For
		/// example, two PBIGroups elements holding 2 and 3 groups give 5. Each group likewise takes
		/// every XPBTDataSource element anywhere inside it.
		/// </summary>
		static List<XPBTDataGroup> ReadGroups(XmlElement root, string listName)
		{
			List<XPBTDataGroup> groups = new List<XPBTDataGroup>();
			foreach (XmlElement list in root.GetElementsByTagName(listName))
			{
				foreach (XmlElement node in list.GetElementsByTagName("XPBTDataGroup"))
				{
					XPBTDataGroup group = new XPBTDataGroup();
					group.ID = ReadInt(node, "ID", 0);
					group.Name = node.GetAttribute("Name");
					group.PBPTextFontSize = ReadInt(node, "PBPTextFontSize", -1);
					group.PBPTextMinLevel = ReadInt(node, "PBPTextMinLevel", -1);
					group.PBPTextMaxLevel = ReadInt(node, "PBPTextMaxLevel", -1);
					// Without the attribute, PBPTextColor keeps the default Color, which is
					// Color.Empty.
					if (node.HasAttribute("PBPTextColor"))
						group.PBPTextColor = ColorTranslator.FromHtml(node.GetAttribute("PBPTextColor"));
					foreach (XmlElement src in node.GetElementsByTagName("XPBTDataSource"))
					{
						XPBTDataSource source = new XPBTDataSource();
						// Enum.Parse is case-sensitive and also accepts a number. An unknown or
						// missing Type throws ArgumentException, so the whole load gives false.
						source.Type = (ePBTSourceType)Enum.Parse(typeof(ePBTSourceType), src.GetAttribute("Type"));
						source.URL = src.GetAttribute("URL");
						group.Sources.Add(source);
					}
					groups.Add(group);
				}
			}
			return groups;
		}

		/// <summary>
		/// The unset value is used only when the attribute is absent. An empty or non-numeric value
		/// throws FormatException instead.
		/// </summary>
		static int ReadInt(XmlElement node, string name, int unset)
		{
			return node.HasAttribute(name) ? int.Parse(node.GetAttribute(name)) : unset;
		}
	}
}
