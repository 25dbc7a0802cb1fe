/*
 * Overwrites the file at usdata2Xml with the usdata2.xml copy embedded in the assembly, logging
 * any failure instead of throwing.
 */
using System;
using System.IO;
using System.Reflection;
using RGBFI;
namespace RgbMotherboard
{
	public partial class RGB_Motherboard:IRGBDev, ICorrection, IDStripLight
	{
		private void restoreUsdata2Xml()
		{
			try
			{
				using (Stream ss = Assembly.GetExecutingAssembly().GetManifestResourceStream("RgbMotherboard.xmlFiles.usdata2.xml"))
				using (FileStream resUsd2 = new FileStream(usdata2Xml, FileMode.Create))
				{
					// If the resource is missing, ss is null and this loop throws; the catch below
					// logs it.
					for (int i = 0; i < ss.Length; i++)
						resUsd2.WriteByte((byte)ss.ReadByte());
					resUsd2.Close();
				}
			}
			catch (Exception e) { LogFile.wrLog("[ex336]: restoreUsdata2Xml(), " + e.Message, false); }//No throw
		}
	}
}
