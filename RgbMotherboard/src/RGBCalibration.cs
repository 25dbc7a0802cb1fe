/*
 * Holds per-channel calibration bytes, keeping the low eight bits of each int argument.
 */
namespace RgbMotherboard
{
	internal struct RGBCalibration
	{
		public byte R;

		public byte G;

		public byte B;

		public RGBCalibration(int cal_r, int cal_g, int cal_b)
		{
			R = (byte)cal_r;
			G = (byte)cal_g;
			B = (byte)cal_b;
		}
	}
}
