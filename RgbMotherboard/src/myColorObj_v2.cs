/*
 * Holds one colour in two byte arrays laid out by an RGBCalibration: the raw channels and a
 * brightness-adjusted copy, both returned by reference. The adjusted copy is made at construction
 * in one of three ways. It can replace the HSL lightness with one of five levels through
 * ColorUtil, multiply each channel by a given fraction, or copy the raw values unchanged. RGB_Val
 * is a cached 0xRRGGBB value written by Set and by some constructors, not computed on each read.
 */
using System;
using RgbCommon;
using System.Drawing;

namespace RgbMotherboard
{
    class myColorObj_v2
    {
        /// <summary>
        /// Only the parameterless constructor uses these defaults, and every other constructor
        /// replaces them from the calibration. Its three values must be distinct indices 0..2, or
        /// one channel overwrites another.
        /// </summary>
        int R_Cal = 1;      // Index of redcolor for RGB array
        int G_Cal = 0;      // Index of green for RGB array
        int B_Cal = 2;      // Index of blue  for RGB array

        private byte[] RGB_Array = new byte[3] { 0, 0, 0 }; // Contain R,G,B value (0 ~ 255)
        private byte[] BriLv_RGB_Array = new byte[3] { 0, 0, 0 }; // Brightlv modify RGB (0 ~ 255)
        /// <summary>
        /// Used only by SetBrightness, for levels 0..4.
        /// </summary>
        private double[] Bright_Percentage = new double[] { 0.2, 0.4, 0.6, 0.8, 1.0 };   // Brightlv adjust range
        /// <summary>
        /// These replace the HSL lightness for levels 0..4 in the briLv constructors, and a level
        /// outside that range throws when the array is indexed.
        /// </summary>
        private double[] Lightness = new double[] { 0.1, 0.2, 0.3, 0.4, 0.5 };  // Brightness adjust rage(HSL)

        public byte R
        {
            get { return RGB_Array[R_Cal]; }
        }
        public byte G
        {
            get { return RGB_Array[G_Cal]; }
        }
        public byte B
        {
            get { return RGB_Array[B_Cal]; }
        }
        private int rgb_val;
        public int RGB_Val
        {
            get { return rgb_val; }
        }
        public myColorObj_v2()
        {
        }
        public myColorObj_v2( byte _R, byte _G, byte _B,RGBCalibration _Cal)
        {
            R_Cal = _Cal.R;
            G_Cal = _Cal.G;
            B_Cal = _Cal.B;
            RGB_Array[R_Cal] = _R;
            RGB_Array[G_Cal] = _G;
            RGB_Array[B_Cal] = _B;
            // With no level given, the adjusted copy starts equal to the raw channels.
            Array.Copy(RGB_Array, BriLv_RGB_Array, RGB_Array.Length);
            rgb_val = (RGB_Array[R_Cal] << 16) | (RGB_Array[G_Cal] << 8) | RGB_Array[B_Cal];
        }

        public myColorObj_v2(byte _R, byte _G, byte _B, int briLv, RGBCalibration _Cal)
        {
            R_Cal = _Cal.R;
            G_Cal = _Cal.G;
            B_Cal = _Cal.B;
            RGB_Array[R_Cal] = _R;
            RGB_Array[G_Cal] = _G;
            RGB_Array[B_Cal] = _B;
            rgb_val = (RGB_Array[R_Cal] << 16) | (RGB_Array[G_Cal] << 8) | RGB_Array[B_Cal];
            // Black skips the HSL round trip and stays black. For any other colour, hue and
            // saturation are kept and only the lightness is swapped for the level's value.
            if (rgb_val != 0)
            {
                double H, S, L;
                ColorUtil.RGB2HSL(Color.FromArgb(rgb_val), out H, out S, out L);
                Color briLvRgb = ColorUtil.HSL2RGB(H, S, Lightness[briLv]);
                BriLv_RGB_Array[R_Cal] = briLvRgb.R;
                BriLv_RGB_Array[G_Cal] = briLvRgb.G;
                BriLv_RGB_Array[B_Cal] = briLvRgb.B;
            }
            else
            {
                BriLv_RGB_Array[R_Cal] = 0;
                BriLv_RGB_Array[G_Cal] = 0;
                BriLv_RGB_Array[B_Cal] = 0;
            }
        }

        /// <summary>
        /// rgb_val is not set here, so RGB_Val reads 0 for objects built this way. A briPerc
        /// between 0 and 1 keeps each product within 0..255; for example G=150 at 0.5 gives 75.
        /// </summary>
        public myColorObj_v2(byte _R, byte _G, byte _B, double briPerc, RGBCalibration _Cal)
        {
            R_Cal = _Cal.R;
            G_Cal = _Cal.G;
            B_Cal = _Cal.B;
            RGB_Array[R_Cal] = _R;
            RGB_Array[G_Cal] = _G;
            RGB_Array[B_Cal] = _B;
            if (_R != 0)
            {
                double tmp = _R * briPerc;
                BriLv_RGB_Array[R_Cal] = (byte)tmp;
            }
            else
            {
                BriLv_RGB_Array[R_Cal] = 0;
            }

            if (_G != 0)
            {
                double tmp = _G * briPerc;
                BriLv_RGB_Array[G_Cal] = (byte)tmp;
            }
            else
            {
                BriLv_RGB_Array[G_Cal] = 0;
            }

            if (_B != 0)
            {
                double tmp = _B * briPerc;
                BriLv_RGB_Array[B_Cal] = (byte)tmp;
            }
            else
            {
                BriLv_RGB_Array[B_Cal] = 0;
            }
        }

        public myColorObj_v2(Color _color, RGBCalibration _Cal)
        {
            R_Cal = _Cal.R;
            G_Cal = _Cal.G;
            B_Cal = _Cal.B;
            Set(_color);
            Array.Copy(RGB_Array, BriLv_RGB_Array, RGB_Array.Length);
        }

        public myColorObj_v2(Color _color, int briLv, RGBCalibration _Cal)
        {
            R_Cal = _Cal.R;
            G_Cal = _Cal.G;
            B_Cal = _Cal.B;
            Set(_color);
            // Set has just refreshed rgb_val, so this tests the new colour. The else branch copies
            // components that are all zero.
            if (rgb_val != 0)
            {
                double H, S, L;
                ColorUtil.RGB2HSL(_color, out H, out S, out L);
                Color briLvRgb = ColorUtil.HSL2RGB(H, S, Lightness[briLv]);
                BriLv_RGB_Array[R_Cal] = briLvRgb.R;
                BriLv_RGB_Array[G_Cal] = briLvRgb.G;
                BriLv_RGB_Array[B_Cal] = briLvRgb.B;
            }
            else
            {
                BriLv_RGB_Array[R_Cal] = _color.R;
                BriLv_RGB_Array[G_Cal] = _color.G;
                BriLv_RGB_Array[B_Cal] = _color.B;
            }
        }

        /// <summary>
        /// Both arrays stay all zeros until Set or SetBrightness is called.
        /// </summary>
        public myColorObj_v2(RGBCalibration _Cal)
        {
            R_Cal = _Cal.R;
            G_Cal = _Cal.G;
            B_Cal = _Cal.B;
        }

        public byte[] GetArray()
        {
            return RGB_Array;
        }

        /// <summary>
        /// Returns the internal adjusted array by reference. It stays all zeros for objects built
        /// with the parameterless or calibration-only constructors.
        /// </summary>
        public byte[] GetApplyBriLvArray()
        {
            return BriLv_RGB_Array;
        }

        public void SetBrightness(int bright_level)
        {
            // Scales only the raw array, not the adjusted copy, and leaves rgb_val as it was.
            // Repeated calls compound: 100 at level 2 gives 60, and a second call gives 36.
            if (bright_level < 0 || bright_level > 4)
            {
                return;
            }
            if (RGB_Array[R_Cal] != 0)
            {
                double tmp = RGB_Array[R_Cal] * Bright_Percentage[bright_level];
                RGB_Array[R_Cal] = (byte)tmp;
            }

            if (RGB_Array[G_Cal] != 0)
            {
                double tmp = RGB_Array[G_Cal] * Bright_Percentage[bright_level];
                RGB_Array[G_Cal] = (byte)tmp;
            }

            if (RGB_Array[B_Cal] != 0)
            {
                double tmp = RGB_Array[B_Cal] * Bright_Percentage[bright_level];
                RGB_Array[B_Cal] = (byte)tmp;
            }
        }

        /// <summary>
        /// Writes through the calibration indices and refreshes rgb_val, but leaves the adjusted
        /// array untouched.
        /// </summary>
        public void Set(Color _color)
        {
            RGB_Array[R_Cal] = _color.R;
            RGB_Array[G_Cal] = _color.G;
            RGB_Array[B_Cal] = _color.B;
            rgb_val = (RGB_Array[R_Cal] << 16) | (RGB_Array[G_Cal] << 8) | RGB_Array[B_Cal];
        }
    }
}
