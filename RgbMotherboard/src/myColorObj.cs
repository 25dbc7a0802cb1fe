/*
 * Holds one color as three bytes placed in the slots given by an RGBCalibration, and scales
 * channels with a ten-step brightness table. The R, G, B and RGB_Val getters read back through
 * those slot indices, so callers see plain red, green and blue, while GetArray exposes the
 * reordered bytes.
 */
using RgbCommon;

namespace RgbMotherboard
{
    class myColorObj
    {
        /// <summary>
        /// Slot indices into RGB_Array for each channel; the defaults store G, R, B in slots 0, 1,
        /// 2. A calibration must give distinct indices from 0 to 2, or two channels share a byte or
        /// indexing throws.
        /// </summary>
        int R_Cal = 1, G_Cal = 0, B_Cal = 2;
        byte[] RGB_Array = new byte[3];

        /// <summary>
        /// Levels 0 to 9 map to fractions of full value; level 9 is 1.0.
        /// </summary>
        double[] Bright_Percentage = { 0.05, 0.1, 0.2, 0.3, 0.4, 0.6, 0.7, 0.8, 0.9, 1 };

        public byte R
        {
            get
            {
                return this.RGB_Array[R_Cal];
            }
        }
        public byte G
        {
            get
            {
                return this.RGB_Array[G_Cal];
            }
        }
        public byte B
        {
            get
            {
                return this.RGB_Array[B_Cal];
            }
        }

        public int RGB_Val
        {
            get
            {
                // Packs as 0xRRGGBB whatever the slot order; for example, R 255, G 128, B 0 gives
                // 0xFF8000.
                return ((this.RGB_Array[R_Cal] << 16) | (this.RGB_Array[G_Cal] << 8) | (this.RGB_Array[B_Cal]));
            }
        }

        public myColorObj()
        {
        }

        /// <summary>
        /// Out-of-range levels fall back to 9. The byte cast truncates, so 255 at level 0 gives 12.
        /// </summary>
        public myColorObj(byte _R, byte _G, byte _B, int bri_Lv, RGBCalibration _Cal)
        {
            double d_temp;

            R_Cal = _Cal.R;
            G_Cal = _Cal.G;
            B_Cal = _Cal.B;

            if (bri_Lv < 0 || bri_Lv > 9)
                bri_Lv = 9;

            if (_R != 0)
            {
                d_temp = _R * Bright_Percentage[bri_Lv];
                RGB_Array[R_Cal] = (byte)d_temp;
            }
            else
            {
                RGB_Array[R_Cal] = 0;
            }
            if (_G != 0)
            {
                d_temp = _G * Bright_Percentage[bri_Lv];
                RGB_Array[G_Cal] = (byte)d_temp;
            }
            else
            {
                RGB_Array[G_Cal] = 0;
            }

            if (_B != 0)
            {
                d_temp = _B * Bright_Percentage[bri_Lv];
                RGB_Array[B_Cal] = (byte)d_temp;
            }
            else
            {
                RGB_Array[B_Cal] = 0;
            }
        }

        public myColorObj(System.Drawing.Color _color, RGBCalibration _Cal)
        {
            R_Cal = _Cal.R;
            G_Cal = _Cal.G;
            B_Cal = _Cal.B;

            Set(_color);
        }

        public myColorObj(RGBCalibration _Cal)
        {
            R_Cal = _Cal.R;
            G_Cal = _Cal.G;
            B_Cal = _Cal.B;
        }

        public byte[] GetArray()
        {
            // Returns the internal array itself, so writes through it change this color.
            return this.RGB_Array;
        }

        /// <summary>
        /// Scales the current values, so repeated calls compound: 100 at level 2 gives 20, then 4.
        /// Out-of-range levels are ignored.
        /// </summary>
        public void SetBrightness(int bright_level)
        {
            byte tmpV;
            double d_temp;

            if (bright_level < 0 || bright_level > 9)
                return;

            tmpV = RGB_Array[R_Cal];
            if (tmpV != 0)
            {
                d_temp = tmpV * Bright_Percentage[bright_level];
                RGB_Array[R_Cal] = (byte)d_temp;
            }

            tmpV = RGB_Array[G_Cal];
            if (tmpV != 0)
            {
                d_temp = tmpV * Bright_Percentage[bright_level];
                RGB_Array[G_Cal] = (byte)d_temp;
            }

            tmpV = RGB_Array[B_Cal];
            if (tmpV != 0)
            {
                d_temp = tmpV * Bright_Percentage[bright_level];
                RGB_Array[B_Cal] = (byte)d_temp;
            }
        }

        /// <summary>
        /// Copies the raw channel values without applying any brightness.
        /// </summary>
        public void Set(System.Drawing.Color _color)
        {
            RGB_Array[R_Cal] = _color.R;
            RGB_Array[G_Cal] = _color.G;
            RGB_Array[B_Cal] = _color.B;
        }
    }   //myColorObj Class
}
