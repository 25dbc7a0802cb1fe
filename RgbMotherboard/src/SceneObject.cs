using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using RgbCommon;
using System.Threading.Tasks;

namespace RgbMotherboard
{
	/// <summary>
	/// Holds scenes per zone from the settings XML. LstIdx and zone_sel record the zone last chosen
	/// by GetScenData and decide where SetScenData writes.
	/// </summary>
	internal class SceneObject
	{
		public int LstIdx = -1;

		public int zone_sel = -1;

		public List<ScnData> lstScnData = new List<ScnData>();

		private string cfgxml_path = "";

		private readonly object saveLock = new object();

		private int save_zone = -1;

		public void GetCfgXmlPath(string xml_file)
		{
			cfgxml_path = xml_file;
		}

		/// <summary>
		/// Returns false when the path is blank or missing, or when no zone was loaded.
		/// </summary>
		public bool LoadScenesData()
		{
			bool result = true;
			string text = "";
			XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
			if (string.IsNullOrWhiteSpace(cfgxml_path) || !File.Exists(cfgxml_path))
			{
				LogFile.wrLog("[warr_56]: cfgxml_path = " + cfgxml_path + " ,is null or invalid path .", false);
				return false;
			}
			// Reloading replaces the earlier contents rather than appending to them.
			if (lstScnData.Count > 0)
			{
				lstScnData.Clear();
			}
			xmlReaderSettings.IgnoreComments = true;
			using (XmlReader reader = XmlReader.Create(cfgxml_path, xmlReaderSettings))
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(reader);
				// Throws if the scenes node is absent, because SelectSingleNode then returns null
				// and this part is outside the try blocks.
				foreach (XmlNode xmlNode in xmlDocument.SelectSingleNode("html/mb_config/scenes").ChildNodes)
				{
					try
					{
						ScnData scnData = new ScnData();
						text = ((XmlElement)xmlNode).GetAttribute("no");
						// Zones with no "no" attribute are skipped and never added.
						if (string.IsNullOrWhiteSpace(text))
						{
							continue;
						}
						scnData.iZone = int.Parse(text);
						foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
						{
							// A malformed scene entry is logged and dropped, and the rest of the
							// zone still loads, so the list can be shorter than the node count.
							try
							{
								ScenesData_v2 scenesData_ = new ScenesData_v2();
								XmlElement xmlElement = (XmlElement)xmlNode2;
								string attribute = xmlElement.GetAttribute("pt");
								string attribute2 = xmlElement.GetAttribute("color");
								string attribute3 = xmlElement.GetAttribute("spLv");
								string attribute4 = xmlElement.GetAttribute("briLv");
								string attribute5 = xmlElement.GetAttribute("period");
								scenesData_.scnMode = int.Parse(attribute);
								// Colour is stored as hex; SaveToCfgXml writes it back with eight
								// hex digits.
								scenesData_.scnColor = int.Parse(attribute2, NumberStyles.HexNumber);
								scenesData_.scnSpLv = int.Parse(attribute3);
								scenesData_.scnBriLv = int.Parse(attribute4);
								scenesData_.scnTime = int.Parse(attribute5);
								scnData.lstSD.Add(scenesData_);
							}
							catch (Exception ex)
							{
								LogFile.wrLog("[ex585]: Load scene data fail, " + ex.Message, false);
							}
						}
						lstScnData.Add(scnData);
					}
					catch (Exception ex2)
					{
						LogFile.wrLog("[ex389]: Load scene data fail, " + ex2.Message, false);
					}
				}
			}
			if (lstScnData.Count == 0)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns a copy, so edits reach storage only through SetScenData. Returns null for an
		/// unknown zone and leaves the previous selection unchanged.
		/// </summary>
		public List<ScenesData_v2> GetScenData(int _real_zone)
		{
			for (int i = 0; i < lstScnData.Count; i++)
			{
				if (lstScnData[i].iZone == _real_zone)
				{
					LstIdx = i;
					zone_sel = lstScnData[i].iZone;
					return lstScnData[i].lstSD.ToList();
				}
			}
			return null;
		}

		public void SetScenData(List<ScenesData_v2> _lst)
		{
			// Does nothing until GetScenData has selected a zone.
			if (LstIdx != -1 && LstIdx < lstScnData.Count)
			{
				lstScnData[LstIdx].lstSD = _lst.ToList();
				// The save runs on a worker thread with the zone and list taken when it was
				// queued.
				List<ScenesData_v2> lst = lstScnData[LstIdx].lstSD;
				int zone = zone_sel;
				Task.Factory.StartNew(delegate
				{
					lock (saveLock)
					{
						save_zone = zone;
						SaveToCfgXml(lst);
					}
				});
			}
		}

		private void SaveToCfgXml(List<ScenesData_v2> _lst)
		{
			XmlDocument xmlDocument = new XmlDocument();
			int num = 0;
			bool flag = false;
			if (!File.Exists(cfgxml_path))
			{
				return;
			}
			try
			{
				xmlDocument.Load(cfgxml_path);
				// The zone node is found by its "no" attribute matching save_zone as text.
				foreach (XmlNode childNode in xmlDocument.SelectSingleNode("html/mb_config/scenes").ChildNodes)
				{
					if (((XmlElement)childNode).GetAttribute("no") == save_zone.ToString())
					{
						num = 0;
						flag = true;
						{
							// Scene nodes are paired with _lst by position. More nodes than list
							// items throws and is logged, and then nothing is saved.
							foreach (XmlNode childNode2 in childNode.ChildNodes)
							{
								XmlAttribute xmlAttribute = childNode2.Attributes["pt"];
								int num2 = _lst[num].scnMode;
								xmlAttribute.Value = num2.ToString();
								XmlAttribute xmlAttribute2 = childNode2.Attributes["color"];
								num2 = _lst[num].scnColor;
								xmlAttribute2.Value = num2.ToString("X8");
								XmlAttribute xmlAttribute3 = childNode2.Attributes["spLv"];
								num2 = _lst[num].scnSpLv;
								xmlAttribute3.Value = num2.ToString();
								XmlAttribute xmlAttribute4 = childNode2.Attributes["briLv"];
								num2 = _lst[num].scnBriLv;
								xmlAttribute4.Value = num2.ToString();
								XmlAttribute xmlAttribute5 = childNode2.Attributes["period"];
								num2 = _lst[num].scnTime;
								xmlAttribute5.Value = num2.ToString();
								num++;
							}
							break;
						}
					}
				}
				// The file is saved only when a matching zone node was found.
				if (flag)
				{
					xmlDocument.Save(cfgxml_path);
				}
			}
			catch (Exception ex)
			{
				LogFile.wrLog("[ex681]: SaveToCfgXml(), " + ex.Message, false);
			}
		}
	}
}
