/*
 * Turns one packed colour into a 20-entry breathing table, then steps back and forth through it.
 * The constructor keeps the colour's hue and saturation and sets lightness from 0.5 down by 0.025
 * per entry. It writes each channel into the byte position named by the RGBCalibration indices.
 * GetNextColor walks the table with cidx and direction, which start at 0, so the first call
 * returns the brightest entry.
 */
using System.Drawing;

namespace RgbMotherboard
{
    /// <summary>
    /// 為了Ctrl5+之後沒有完整功能，撰寫呼吸燈獨立object。
    /// </summary>
    class myBreathObject
    {
        int cidx, direction;
        /// <summary>
        /// One row per step; the three columns are output byte positions, so calibration R, G and B
        /// must each be 0, 1 or 2.
        /// </summary>
        private byte[,] b_arry = new byte[20,3];
        private RGBCalibration m_RgbCal;

        #region Caller been used

        /// <summary>
        /// 傳進一個顏色，轉成呼吸燈的漸變色陣列。
        /// </summary>
        /// <param name="_bre_color">顏色命令</param>
        public myBreathObject(int _bre_color, RGBCalibration _rgb_cal)
        {
            iColor = _bre_color;
            if (iColor != 0)
            {
                m_RgbCal = new RGBCalibration(_rgb_cal.R, _rgb_cal.G, _rgb_cal.B);
                double h, s, l;
                double light = 0.5;
                // FromArgb reads the int as packed ARGB, and the derived lightness is discarded.
                // For 0x00FF0000, entry 1 uses lightness 0.475, which gives red 242.
                ColorUtil.RGB2HSL(Color.FromArgb(iColor), out h, out s, out l);
                Color tmpClr = new Color();
                for (int ix = 0; ix < 20; ix++)
                {                    
                    tmpClr = ColorUtil.HSL2RGB(h, s, light);
                    b_arry[ix, m_RgbCal.R] = tmpClr.R;
                    b_arry[ix, m_RgbCal.G] = tmpClr.G;
                    b_arry[ix, m_RgbCal.B] = tmpClr.B;
                    light -= 0.025;
                }
            }
            else
            {
                // A zero colour leaves the table all zero and m_RgbCal null.
                RGBCalibration RgbCal = new RGBCalibration(_rgb_cal.R, _rgb_cal.G, _rgb_cal.B);
                for (int ix = 0; ix < 20; ix++)
                {
                    b_arry[ix, RgbCal.R] = 0;
                    b_arry[ix, RgbCal.G] = 0;
                    b_arry[ix, RgbCal.B] = 0;
                }
            }
        }
        #endregion

        /// <summary>
        /// 取得下個呼吸燈色碼
        /// </summary>
        public byte[] GetNextColor(ref int iStage)
        {
            byte[] uchar = new byte[3];
            if (direction == 0)
            {
                if (cidx < 20)
                {
                    uchar[0] = b_arry[cidx, 0];
                    uchar[1] = b_arry[cidx, 1];
                    uchar[2] = b_arry[cidx, 2];
                    // iStage reports the table index just emitted, so the caller can tell its
                    // position in the cycle.
                    iStage = cidx;
                    cidx++;
                }
                else
                {
                    // Turning at 18 instead of 19 keeps the dimmest entry from repeating, so the
                    // output runs 17, 18, 19, 18, 17. The bright end likewise runs 1, 0, 1, giving
                    // a cycle of 38 calls.
                    cidx = 18;
                    uchar[0] = b_arry[cidx, 0];
                    uchar[1] = b_arry[cidx, 1];
                    uchar[2] = b_arry[cidx, 2];
                    iStage = cidx;
                    cidx--;
                    direction = 1;
                }
            }
            else
            {
                if (cidx > -1)
                {
                    uchar[0] = b_arry[cidx, 0];
                    uchar[1] = b_arry[cidx, 1];
                    uchar[2] = b_arry[cidx, 2];
                    iStage = cidx;
                    cidx--;
                }
                else
                {
                    cidx = 1;
                    uchar[0] = b_arry[cidx, 0];
                    uchar[1] = b_arry[cidx, 1];
                    uchar[2] = b_arry[cidx, 2];
                    iStage = cidx;
                    cidx++;
                    direction = 0;
                }
            }
            return uchar;
        }

        /// <summary>
        /// 呼吸燈色碼
        /// </summary>
        public int iColor { set; get; }
    }
}
