/*
 * Renders a stacking animation in which each call to Get_Pattern_Byte_Array produces one frame. In
 * each frame one lit LED moves from the start toward a boundary, LEDs past the boundary show the
 * previous color, and the rest show the background. When the moving LED reaches the boundary, the
 * boundary drops by one and the next rainbow color starts, so the strip fills up from its end.
 * Once the boundary goes below zero, the round restarts.
 */
using System;
using RgbCommon;
using System.Threading;

namespace RgbMotherboard.IT8297_5702
{
    class Pattern_Color_Stack
    {

        private static uint[] mColors = new uint[]{
            0xffff0000, // Red
            0xffff7f00, // Orange
            0xffffff00, // Yellow
            0xff00ff00, // Green
            0xff0000ff, // Blue
            0xff4b0082, // Indigo
            0xff9400d3  // Violet
        };

        private LedGroupInfo ginfo;
        /// <summary>
        /// Delay in milliseconds for each frame, indexed by ginfo.iSpLv, so a higher level gives a
        /// faster animation.
        /// </summary>
        int[] ColorStackTiming = new int[] { 110, 90, 70, 50, 30 };
        private uint Background_Color = 0xff000000;
        /// <summary>
        /// Scale factors indexed by ginfo.iBriLv; for example, level 2 turns 255 into 153.
        /// </summary>
        private double[] Bright_Percentage = new double[] { 0.2, 0.4, 0.6, 0.8, 1.00 };
        private int Color_Index;
        private int Color_Array_Length;
        private int Buf_Length;
        /// <summary>
        /// Index of the moving LED. LEDs with an index above Current_End belong to the stack that
        /// is already filled.
        /// </summary>
        private int Current_Pos;
        private int Current_End;
        private RGBCalibration _rgb_cal;

        /// <summary>
        /// constructor for Color_Stack pattern.
        /// </summary>
        /// <param name="mginfo">led group info</param>
        /// <param name="mBuf_Length">Length of for LED settings array. </param>
        public Pattern_Color_Stack(LedGroupInfo mginfo, int mBuf_Length,RGBCalibration m_rgb_cal)
        {
            this.ginfo = mginfo;

            this.Buf_Length = mBuf_Length;
            // Each LED takes three bytes, so a 12-byte buffer gives 4 LEDs and sets Current_End to
            // 3.
            this.Color_Array_Length = Buf_Length / 3;
            
            this.Current_End = Color_Array_Length - 1;

            _rgb_cal = m_rgb_cal;
        }


        /// <summary>
        /// get gradient color by byte array.
        /// </summary>
        /// <param name="mtmpBuf">Pass in the LED setting array.</param>
        public void Get_Pattern_Byte_Array(ref byte[] mtmpBuf)
        {
            int i = 0;
            Array.Clear(mtmpBuf, 0, mtmpBuf.Length);

            for (int j = 0; j < this.Color_Array_Length; j++)
            {
                uint R = 0, G = 0, B = 0;
                if (j == this.Current_Pos)
                {
                    this.Get_RGB_Value(mColors[Color_Index], out R, out G, out B);
                }
                else if (j <= this.Current_End)
                {
                    this.Get_RGB_Value(this.Background_Color, out R, out G, out B);
                }
                else
                {
                    // LEDs in the stack keep the color from the pass before; in the first pass
                    // (Color_Index 0) they use the current color.
                    if (Color_Index == 0)
                        this.Get_RGB_Value(mColors[Color_Index], out R, out G, out B);
                    else
                        this.Get_RGB_Value(mColors[Color_Index - 1], out R, out G, out B);
                }

                // Writes a color only when all three bytes fit, so any trailing bytes short of a
                // full LED stay zero.
                if (i + 2 < mtmpBuf.Length)
                {
                    mtmpBuf[i] = (byte)R;
                    mtmpBuf[++i] = (byte)G;
                    mtmpBuf[++i] = (byte)B;
                    ++i;
                }
            }

            // timing control
            if (this.Current_Pos < this.Current_End)
            {
                ++this.Current_Pos;
            }
            else
            {
                // With 4 LEDs, the pass that ends at LED 3 moves Current_End to 2 and switches to
                // the next color, so LED 3 keeps the old color.
                if (this.Current_End >= 0)
                {
                    --this.Current_End;
                    Get_Color_Index(ref this.Color_Index);
                }
                else
                {
                    // start new round
                    this.Current_End = this.Color_Array_Length - 1;
                    Color_Index = 0;
                }
                this.Current_Pos = 0;
            }

            // Blocks the calling thread for the whole delay, because the condition never becomes
            // true.
            SpinWait.SpinUntil(() => false, ColorStackTiming[ginfo.iSpLv]);
        }

        private void Get_RGB_Value(uint Color_Value, out uint R, out uint G, out uint B)
        {
            uint[] tmp_buf = new uint[3];

            R = 0;
            G = 0;
            B = 0;

            // An exception here, such as a calibration value outside 0–2 or a level with no table
            // entry, leaves the LED black.
            try
            {
                // calibration order
                tmp_buf[_rgb_cal.R] = (Color_Value & 0x00ff0000) >> 16;
                tmp_buf[_rgb_cal.G] = (Color_Value & 0x0000ff00) >> 8;
                tmp_buf[_rgb_cal.B] = (Color_Value & 0x000000ff);

                // The calibration values put each channel into an output slot, so R, G and B here
                // are in the slot order the calibration sets, not in red-green-blue order.
                R = (uint)(tmp_buf[0] * Bright_Percentage[ginfo.iBriLv]);
                G = (uint)(tmp_buf[1] * Bright_Percentage[ginfo.iBriLv]);
                B = (uint)(tmp_buf[2] * Bright_Percentage[ginfo.iBriLv]);
            }
            catch (Exception)
            {
                R = 0;
                G = 0;
                B = 0;
            }
        }

        private void Get_Color_Index(ref int Index_value)
        {
            try
            {
                // Steps through the seven colors in turn and wraps from the last one back to 0.
                if (Index_value < mColors.Length - 1)
                {
                    Index_value += 1;
                }
                else
                {
                    Index_value = 0;
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
