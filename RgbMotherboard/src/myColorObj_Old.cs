/*
 * Holds one colour as three bytes, with the position of each channel in the array set by the
 * shared static calibration indices. Callers can read the channels by name, or take the raw array
 * in its stored order. Brightness is applied by multiplying each non-zero channel by one of ten
 * fixed fractions, either when the object is built or later through SetBrightness.
 */
using System;
using System.Drawing;

namespace RgbMotherboard
{
    class myColorObj_Old
    {
        /// <summary>
        /// These indices are shared by every instance, and with these defaults the array holds
        /// green, red, blue. Changing them also changes how arrays that already exist are read.
        /// </summary>
        static public int R_Cal = 1;
        static public int G_Cal = 0;
        static public int B_Cal = 2;

        private byte[] RGB_Array = new byte[3];
        /// <summary>
        /// Indexed by brightness level 0..9, and level 9 leaves the values unchanged.
        /// </summary>
        private double[] Bright_Percentage = new double[] { 0.05, 0.1, 0.2, 0.3, 0.4, 0.6, 0.7, 0.8, 0.9, 1.0 };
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
        public Int32 RGB_Val
        {
            // Reads through the calibration indices, so the packed value is 0xRRGGBB whatever
            // order the array uses.
            get { return (RGB_Array[R_Cal] << 16) | (RGB_Array[G_Cal] << 8) | RGB_Array[B_Cal]; }
        }
        public myColorObj_Old()
        {
        }
        public myColorObj_Old(byte _R, byte _G, byte _B, Int32 bri)
        {
            // A level outside 0..9 falls back to full brightness. The byte casts truncate: R=255
            // at level 0 gives 255*0.05=12.75, which is stored as 12.
            if (bri < 0 || bri > 9)
            {
                bri = 9;
            }
            if (_R != 0)
            {
                double tmp = _R * Bright_Percentage[bri];
                RGB_Array[R_Cal] = (byte)tmp;
            }
            else
            {
                RGB_Array[R_Cal] = 0;
            }

            if (_G != 0)
            {
                double tmp = _G * Bright_Percentage[bri];
                RGB_Array[G_Cal] = (byte)tmp;
            }
            else
            {
                RGB_Array[G_Cal] = 0;
            }

            if (_B != 0)
            {
                double tmp = _B * Bright_Percentage[bri];
                RGB_Array[B_Cal] = (byte)tmp;
            }
            else
            {
                RGB_Array[B_Cal] = 0;
            }
        }
        public myColorObj_Old(Color _color)
        {
            Set(_color);
        }
        public byte[] GetArray()
        {
            // Returns the internal array itself, so any change the caller makes alters this
            // colour.
            return RGB_Array;
        }
        public void SetBrightness(Int32 bright_level)
        {
            // Unlike the constructor, an invalid level is ignored here. Scaling applies to the
            // values already stored, so calls compound: 200 at level 4 becomes 80, and a second
            // call makes it 32.
            if (bright_level < 0 || bright_level > 9)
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
        public void Set(Color _color)
        {
            RGB_Array[R_Cal] = _color.R;
            RGB_Array[G_Cal] = _color.G;
            RGB_Array[B_Cal] = _color.B;
        }
    }
}
