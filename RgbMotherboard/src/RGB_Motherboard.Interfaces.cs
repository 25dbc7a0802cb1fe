using RGBFI;
namespace RgbMotherboard
{
	public partial class RGB_Motherboard : IRGBDev, ICorrection, IDStripLight
	{
	}
}
