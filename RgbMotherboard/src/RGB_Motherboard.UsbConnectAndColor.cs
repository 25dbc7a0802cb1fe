/*
 * Finds LED controller chips over USB and sets static colors on them. ConnectMCU_2 tries each
 * product id in KeyN in turn, with up to three attempts each. For every device found on USB it
 * builds an MCU_8297 and adds it to coll97. Once coll97 holds one, it records the chip family in
 * LedCtrlBy, sets bCtrlFromUsb and stops. The color methods then send static effects through
 * coll97 or mixCtrlObj.
 */
using RgbCommon;

namespace RgbMotherboard
{
	public partial class RGB_Motherboard : RGBFI.IRGBDev, RGBFI.ICorrection, RGBFI.IDStripLight
	{
		private void ConnectMCU_2()
		{
			//vid, pid, usage page, interface
			ushort[] KeyN = new ushort[] { 0x8297, 0x5702, 0x5711 };	//33431 22274 22289

			foreach (ushort k in KeyN)
			{
				for (int x = 0; x < 3; x++)
				{
					// DevsCount is overwritten on every attempt; devices are only handled when it
					// is at least 1.
					DevsCount = connect_to_mcu(0x48D, k, 0xFF89, 0xCC);
					if (DevsCount >= 1)
					{
						coll97.mCurrentPath = CurrentPath1;
						foreach (RgbCommon.Connected_Devices cdev in cdevlist)
						{
							LogFile.wrLog(string.Format("[msg_5211]: cdev.device = {0}", cdev.device), false);
							if (cdev.device == RgbCommon.McuOnDevice.MCU_ON_USB)
							{
								// found a device, get dev_num.
								IT8297_5702.MCU_8297 vMCU;
								if (k == 0x8297)    //IT8297
								{
									vMCU = new IT8297_5702.MCU_8297(cdev.devNum, MyReportLength[cdev.devNum].FeatureLength, LedIdv4, MB_Id, this.CurrentPath1, this.modelName);
								}
								else //IT5702, IT5711
								{
									vMCU = new IT8297_5702.MCU_8297(cdev.devNum, MyReportLength[cdev.devNum].FeatureLength, LedIdv4, MB_Id, this.CurrentPath1, this.modelName, LedCtrlBy);
								}

								coll97.Add(vMCU);
							}
						}
						// Only a non-empty coll97 ends the search, so devices found but not on USB
						// lead to the next attempt.
						if (coll97.McuCount > 0)
						{
							if (k == 0x5711)
							{
								LedCtrlBy = LED_CTRL_BY.IT5711;
							}
							else if (k == 0x5702)
							{
								LedCtrlBy = LED_CTRL_BY.IT5702;
							}
							else if (k == 0x8950)
							{
								LedCtrlBy = LED_CTRL_BY.IT82950;
							}
							else if (k == 0x8297)
							{
								LedCtrlBy = LED_CTRL_BY.IT8297BX;
							}
							bCtrlFromUsb = true;
							return;
						}
					}
				}
			}
		}

		private uint set_led_color_by_usb(uint rgb)
		{
			uint retval = 0;
			// The cast keeps the bits, so values above int.MaxValue become negative.
			int _color = (int)rgb;

			//在USB连接的情况下， 使用如下代码

			if (iSpecial == 0)
				retval = coll97.SetLedEffect(LMode_8297.Static, _color, -1, 9);
			else
				coll97.SetLedEffectEx(LMode_8297.Static, _color, -1, 9, iSpecial);

			return retval;
		}

		private uint set_divis_color_by_usb(int divis, uint _color)
		{
			return coll97.AdvancedSetMode(divis, LMode_8297.Static, _color, 0, 9);
		}

		private uint set_color(uint rgb)
		{
			int _color = (int)rgb;
			return mixCtrlObj.SetLedEffect3(RgbCommon.PatternType.PattST, _color);
		}

		private bool match_id(RgbCommon.MBIdentify _mbid)
		{
			bool bRes = false;
			// Any other board identity gives false, as does an LedIdv4 outside the three listed
			// values.
			if (_mbid == MBIdentify.MBID_1C_USE_5711)
			{
				if (LedIdv4 == 40894943 || LedIdv4 == 39846367 || LedIdv4 == 0x015001DF)
				{
					bRes = true;
				}
			}

			return bRes;
		}
	}
}
