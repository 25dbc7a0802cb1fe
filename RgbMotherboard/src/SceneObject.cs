/*
 * Loads per-zone scene lists from the XML config whose path GetCfgXmlPath sets, hands out one
 * zone's list, and writes edits back to the file. GetScenData records the matched index and zone
 * in LstIdx and zone_sel. SetScenData relies on both, so the wanted zone must be selected with
 * GetScenData first. SetScenData replaces the in-memory list and queues a background save under
 * saveLock. That save rewrites the matching zone's scene attributes in the file.
 */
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
	internal class SceneObject
	{
		public int LstIdx = -1;

		public int zone_sel = -1;

		public List<ScnData> lstScnData = new List<ScnData>();

		/// <summary>
		/// While this is empty or names no existing file, LoadScenesData returns false and
		/// SaveToCfgXml skips the write.
		/// </summary>
		private string cfgxml_path = "";

		/// <summary>
		/// Serializes queued saves so they cannot interleave their writes to save_zone or to the
		/// file.
		/// </summary>
		private readonly object saveLock = new object();

		/// <summary>
		/// Set inside the lock just before SaveToCfgXml runs, because that method takes only the
		/// list and reads the zone from here.
		/// </summary>
		private int save_zone = -1;

		public void GetCfgXmlPath(string xml_file)
		{
			cfgxml_path = xml_file;
		}

		/// <summary>
		/// Returns false when the path is unusable or when no zone ends up loaded. A zone whose
		/// node throws is logged and dropped. A scene that fails to parse is logged and left out of
		/// its zone, but the zone is still kept.
		/// </summary>
		public bool LoadScenesData()
		{
			bool result = true;
			string zoneNo = "";
			XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
			if (string.IsNullOrWhiteSpace(cfgxml_path) || !File.Exists(cfgxml_path))
			{
				LogFile.wrLog("[warr_56]: cfgxml_path = " + cfgxml_path + " ,is null or invalid path .", false);
				return false;
			}
			// Clearing first makes a reload replace the stored zones instead of appending
			// duplicates.
			if (lstScnData.Count > 0)
			{
				lstScnData.Clear();
			}
			xmlReaderSettings.IgnoreComments = true;
			using (XmlReader reader = XmlReader.Create(cfgxml_path, xmlReaderSettings))
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(reader);
				foreach (XmlNode zoneNode in xmlDocument.SelectSingleNode("html/mb_config/scenes").ChildNodes)
				{
					try
					{
						ScnData scnData = new ScnData();
						// A child that is not an element fails this cast and is logged by the
						// outer catch; an element with an empty or missing "no" is skipped.
						zoneNo = ((XmlElement)zoneNode).GetAttribute("no");
						if (string.IsNullOrWhiteSpace(zoneNo))
						{
							continue;
						}
						scnData.iZone = int.Parse(zoneNo);
						foreach (XmlNode sceneNode in zoneNode.ChildNodes)
						{
							try
							{
								ScenesData_v2 scene = new ScenesData_v2();
								XmlElement sceneElement = (XmlElement)sceneNode;
								string modeText = sceneElement.GetAttribute("pt");
								string colorText = sceneElement.GetAttribute("color");
								string spLvText = sceneElement.GetAttribute("spLv");
								string briLvText = sceneElement.GetAttribute("briLv");
								string periodText = sceneElement.GetAttribute("period");
								scene.scnMode = int.Parse(modeText);
								// The color is read as hex text; for example "000000FF" gives 255.
								// The save writes it back with "X8", as eight hex digits.
								scene.scnColor = int.Parse(colorText, NumberStyles.HexNumber);
								scene.scnSpLv = int.Parse(spLvText);
								scene.scnBriLv = int.Parse(briLvText);
								scene.scnTime = int.Parse(periodText);
								scnData.lstSD.Add(scene);
							}
							catch (Exception ex)
							{
								LogFile.wrLog("[ex585]: Load scene data fail, " + ex.Message, false);
							}
						}
						lstScnData.Add(scnData);
					}
					catch (Exception ex)
					{
						LogFile.wrLog("[ex389]: Load scene data fail, " + ex.Message, false);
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
		/// Returns a copy, so the caller's edits reach the stored data only through SetScenData.
		/// The first zone with a matching number wins. Returns null if none matches, and LstIdx and
		/// zone_sel then keep their earlier values.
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

		/// <summary>
		/// Does nothing until a GetScenData call has matched a zone. Otherwise it stores a copy of
		/// _lst at the last selected index.
		/// </summary>
		public void SetScenData(List<ScenesData_v2> _lst)
		{
			if (LstIdx != -1 && LstIdx < lstScnData.Count)
			{
				lstScnData[LstIdx].lstSD = _lst.ToList();
				// The save runs on a worker thread with the zone and list taken when it was
				// queued.
				List<ScenesData_v2> lst = lstScnData[LstIdx].lstSD;
				int zone = zone_sel;
				// The task is not awaited, so this returns before the file is written; failures
				// inside the save are logged there.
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

		/// <summary>
		/// Writes the list by position, so scene node k gets entry k. Extra list entries are
		/// ignored. If the zone has more scene nodes than entries, the index throws, the catch logs
		/// it and nothing is saved.
		/// </summary>
		private void SaveToCfgXml(List<ScenesData_v2> _lst)
		{
			XmlDocument xmlDocument = new XmlDocument();
			int sceneIdx = 0;
			bool zoneFound = false;
			if (!File.Exists(cfgxml_path))
			{
				return;
			}
			try
			{
				xmlDocument.Load(cfgxml_path);
				// The zone node is found by its "no" attribute matching save_zone as text.
				foreach (XmlNode zoneNode in xmlDocument.SelectSingleNode("html/mb_config/scenes").ChildNodes)
				{
					if (((XmlElement)zoneNode).GetAttribute("no") == save_zone.ToString())
					{
						sceneIdx = 0;
						zoneFound = true;
						{
							foreach (XmlNode sceneNode in zoneNode.ChildNodes)
							{
								sceneNode.Attributes["pt"].Value = _lst[sceneIdx].scnMode.ToString();
								sceneNode.Attributes["color"].Value = _lst[sceneIdx].scnColor.ToString("X8");
								sceneNode.Attributes["spLv"].Value = _lst[sceneIdx].scnSpLv.ToString();
								sceneNode.Attributes["briLv"].Value = _lst[sceneIdx].scnBriLv.ToString();
								sceneNode.Attributes["period"].Value = _lst[sceneIdx].scnTime.ToString();
								sceneIdx++;
							}
							// Only the first zone whose number matches is rewritten.
							break;
						}
					}
				}
				if (zoneFound)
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
