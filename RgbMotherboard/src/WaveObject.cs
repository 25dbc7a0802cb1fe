/*
 * Builds twelve HSLObject instances at hues 30 degrees apart, each given a step chosen from the
 * speed level. The getters pack three bytes from each into a 36-byte buffer, or their colors into
 * a Color array. Init_Data must run before any getter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
namespace RgbMotherboard
{
	internal class WaveObject
	{
		/// <summary>
		/// Shared by both byte getters and returned directly, so every call overwrites and returns
		/// this same array.
		/// </summary>
		private byte[] ary = new byte[36];

		private List<HSLObject> lstWavColor = new List<HSLObject>(12);

		public int iDirect
		{
			get;
			private set;
		}

		public int wStep
		{
			get;
			private set;
		}

		public void Init_Data(int Brightness_Lv, int sp_lv, int Direction, RGBCalibration _rgbCal)
		{
			iDirect = Direction;
			// Speed levels 4 to 6 give step 5 and 7 to 9 give 10; any other value gives 3.
			switch (sp_lv)
			{
			case 4:
			case 5:
			case 6:
				wStep = 5;
				break;
			default:
				wStep = 3;
				break;
			case 7:
			case 8:
			case 9:
				wStep = 10;
				break;
			}
			if (lstWavColor.Count > 0)
			{
				lstWavColor.Clear();
			}
			int i = 0;
			int hue = 0;
			// The hues run 0, 30, and so on up to 330.
			while (i < 12)
			{
				HSLObject hSLObject = new HSLObject();
				hSLObject.Init_Obj(hue, (uint)Brightness_Lv, wStep, _rgbCal);
				lstWavColor.Add(hSLObject);
				i++;
				hue += 30;
			}
		}

		public byte[] GetWaveData()
		{
			for (int i = 0; i < 12; i++)
			{
				Array.Copy(lstWavColor[i].GetColorArray(), 0, ary, i * 3, 3);
			}
			// This flips all 36 bytes, so each triplet's byte order flips too: the last color's
			// bytes 1,2,3 come first as 3,2,1.
			if (iDirect != 0)
			{
				Array.Reverse(ary);
			}
			return ary;
		}

		public byte[] GetWaveData1()
		{
			int colorIndex;
			if (iDirect == 0)
			{
				colorIndex = 0;
				while (colorIndex < 12)
				{
					Array.Copy(lstWavColor[colorIndex].GetColorArray(), 0, ary, colorIndex * 3, 3);
					colorIndex++;
				}
			}
			else
			{
				// Unlike GetWaveData, this reverses the color order but keeps each three-byte
				// group intact.
				colorIndex = 11;
				for (int i = 0; i < 12; i++)
				{
					Array.Copy(lstWavColor[colorIndex].GetColorArray(), 0, ary, i * 3, 3);
					colorIndex--;
				}
			}
			return ary;
		}

		/// <summary>
		/// color_count must be at most 12 and at most cArray's length. Reversal applies only when
		/// iDirect is exactly 1 and flips the whole array, beyond color_count too.
		/// </summary>
		public void GetColorArray(int color_count, ref Color[] cArray)
		{
			for (int i = 0; i < color_count; i++)
			{
				cArray[i] = lstWavColor[i].GetColor(false);
			}
			if (iDirect == 1)
			{
				Array.Reverse(cArray);
			}
		}
	}
}
