/*
 * Converts between System.Drawing colours and HSL, with hue in degrees from 0 up to 360 and
 * saturation and lightness as fractions from 0 to 1. RGB2HSL scales each channel to 0..1 and
 * derives lightness from the largest and smallest channels. HSL2RGB builds two bounds, q1 and q,
 * from lightness and saturation. It then samples the piecewise ramp in QqhToRgb at hue offsets of
 * +120, 0 and -120 degrees for red, green and blue.
 */
using System;
using System.Drawing;

namespace RgbMotherboard
{
    static class ColorUtil
    {
        public static void RGB2HSL(Color _rgb, out double _h, out double _s, out double _l)
        {
            double r = _rgb.R / 255.0;
            double g = _rgb.G / 255.0;
            double b = _rgb.B / 255.0;
            double max = r;
            if (max < g)
            {
                max = g;
            }
            if (max < b)
            {
                max = b;
            }
            double min = r;
            if (min > g)
            {
                min = g;
            }
            if (min > b)
            {
                min = b;
            }
            // d is the chroma: for pure red (255,0,0), max is 1 and min is 0, so d is 1 and
            // lightness is 0.5.
            double d = max - min;
            _l = (max + min) / 2.0;

            // A near-zero chroma means a grey, where hue has no meaning and saturation is 0.
            if (Math.Abs(d) < 0.00001)
            {
                _s = 0;
                _h = 0; // どんな値でもいい
            }
            else
            {
                if (_l < 0.5)
                {
                    _s = d / (max + min);
                }
                else
                {
                    _s = d / (2.0 - max - min);
                }
                double dr = (max - r) / d;
                double dg = (max - g) / d;
                double db = (max - b) / d;
                // When two channels share the maximum, red wins over green and green over blue.
                // For pure red, db and dg are both 1, so hue is 0.
                if (r == max)
                {
                    _h = db - dg;
                }
                else if (g == max)
                {
                    _h = 2.0 + dr - db;
                }
                else
                {
                    _h = 4.0 + dg - dr;
                }
                _h = _h * 60.0;
                if (_h < 0)
                {
                    _h = _h + 360.0;
                }
            }
        }

        public static Color HSL2RGB(double _Hue, double _Sat, double _Light)
        {
            double r = 0.0;
            double g = 0.0;
            double b = 0.0;
            double q = 0.0;
            double q1 = 0.0;

            if (_Light <= 0.5) q = _Light * (1.0 + _Sat);
            else q = _Light + _Sat - _Light * _Sat;
            q1 = (2 * _Light) - q;
            if (_Sat == 0) // 無彩色
            {
                r = g = b = _Light;
            }
            else
            {
                r = QqhToRgb(q1, q, _Hue + 120);
                g = QqhToRgb(q1, q, _Hue);
                b = QqhToRgb(q1, q, _Hue - 120);
            }

            // Casting truncates, so a channel of 0.95 gives 0.95 * 255 = 242.25, stored as 242.
            int iRed = (int)(r * 255.0);
            int iGreen = (int)(g * 255.0);
            int iBlue = (int)(b * 255.0);
            return Color.FromArgb(iRed, iGreen, iBlue);
        }

        private static double QqhToRgb(double q1, double q2, double hue)
        {
            // Hue is wrapped by only one turn, so it must lie within one turn of the 0..360 range.
            if (hue > 360)
                hue -= 360;
            else if (hue < 0)
                hue += 360;

            if (hue < 60)
                return q1 + (q2 - q1) * hue / 60;
            if (hue < 180)
                return q2;
            if (hue < 240)
                return q1 + (q2 - q1) * (240 - hue) / 60;
            return q1;
        }
    }
}
