/*
 * Sends one static colour to the board's LEDs, either whole-board or per zone through coll97, or
 * through mixCtrlObj, and checks LedIdv4 against fixed IDs for one board identity.
 */
using RGBFI;

namespace RgbMotherboard
{
    public partial class RGB_Motherboard : IRGBDev, ICorrection, IDStripLight
    {
        private uint set_led_color_by_usb(uint rgb)
        {
            uint ret = 0;
            // The colour is cast to int for the effect calls; values above int.MaxValue become
            // negative.
            int _colorful = (int)rgb;
            // A zero iSpecial uses SetLedEffect; any other value is passed on to SetLedEffectEx.
            if (iSpecial == 0) {
                ret = coll97.SetLedEffect(RgbCommon.LMode_8297.Static, _colorful, -1, 9, -1, true);
            } else {
                coll97.SetLedEffectEx( RgbCommon.LMode_8297.Static, _colorful, -1, 9, iSpecial, true);
            }
            return ret;
        }

        private uint set_divis_color_by_usb(int divis, uint _color)
        {
            return coll97.AdvancedSetMode(divis, RgbCommon.LMode_8297.Static, _color, 0, 9);
        }

        private uint set_color(uint rgb)
        {
            int _colorful = (int)rgb;
            return mixCtrlObj.SetLedEffect3(RgbCommon.PatternType.Static, _colorful, -1, 9, -1, true);
        }

        private bool match_id(RgbCommon.MBIdentify _mbid)
        {
            bool match_ok = false;
            // Only Zebra_8297 has IDs to compare, so every other identity returns false.
            if (_mbid == RgbCommon.MBIdentify.Zebra_8297)
            {
                if (LedIdv4 == 40894943  || LedIdv4 == 39846367
                      || LedIdv4 == 22020575)
                    match_ok = true;
            }

            return match_ok;
        }

    }
}
