/*
 * Pairs a zone number with that zone's scene list read from config.
 */
using System.Collections.Generic;
using RgbCommon;

namespace RgbMotherboard
{
	internal class ScnData
	{
		public int iZone = -1;

		public List<ScenesData_v2> lstSD = new List<ScenesData_v2>();
	}
}
