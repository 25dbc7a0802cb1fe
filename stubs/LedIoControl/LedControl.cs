// Stand-in for LedIoControl.dll, the library that drives the RGB and ARGB headers of the board's IT86xx
// Super I/O chip, which RgbMotherboard loads by name. It holds no chip: each call is appended to the
// file named by LEDIOCONTROL_LOG as "Method arg arg ..." and answers 0 (done).
using System;
using System.IO;

namespace LedIoControl
{
    public class LedControl
    {
        public LedControl(uint ledIdV3, uint ledIdV4) { Log("LedControl", ledIdV3, ledIdV4); }

        public int Set_IT86xx_LedMode(int zone, int mode, int color) { return Log("Set_IT86xx_LedMode", zone, mode, color); }
        public int Set_IT86xx_LedMode_ARGB(int zone, int mode, int color) { return Log("Set_IT86xx_LedMode_ARGB", zone, mode, color); }
        public int Set_IT86xx_LedMode_ARGB_PWM_SYNC(int zone, int mode, int color) { return Log("Set_IT86xx_LedMode_ARGB_PWM_SYNC", zone, mode, color); }
        public int Set_IT86xx_LedSpeedBrightness_ARGB(int zone, int mode, int value) { return Log("Set_IT86xx_LedSpeedBrightness_ARGB", zone, mode, value); }
        public int Set_IT86xx_LedSpeedBrightness_PWM(int zone, int mode, int value) { return Log("Set_IT86xx_LedSpeedBrightness_PWM", zone, mode, value); }
        public int Adjust_IT86xx_RGB_ARGB(int zone, int value) { return Log("Adjust_IT86xx_RGB_ARGB", zone, value); }

        static int Log(string method, params object[] args)
        {
            string file = Environment.GetEnvironmentVariable("LEDIOCONTROL_LOG");
            if (!string.IsNullOrEmpty(file))
                File.AppendAllText(file, method + " " + string.Join(" ", args) + Environment.NewLine);
            return 0;
        }
    }
}
