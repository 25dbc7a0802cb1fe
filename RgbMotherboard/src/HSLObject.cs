using System.Drawing;

namespace RgbMotherboard
{
    class HSLObject
    {
        /// <summary>
        /// Property:BrightnessLv
        /// Higher Lv is brighter
        /// </summary>
        private uint bri_lv;
        /// <summary>
        /// Change the _bri_lv to Lightness of HSL
        /// </summary>
        private double Lightness;
        /// <summary>
        /// Hue of HSL for color object;
        /// </summary>
        private double Hue;
        private int iStep;

        /// <summary>
        /// 用來轉成send數值
        /// </summary>
        private myColorObj cobj;

        private double light2 = 0.5;
        private double step2 = 1.0;

        /// <summary>
        /// 定義亮度LV
        /// </summary>
        private static double[] Brightness = new double[10] { 0.1, 0.2, 0.3, 0.4, 
		            0.5, 0.6, 0.7, 0.8,
		            0.9, 1.0};

        /// <summary>
        /// 初始化_Hue:HSL shift value
        /// 初始化_Bri_Lv:Bright Lv
        /// 初始化Step:Change color step
        /// </summary>
        public void Init_Obj(double start_hue,uint Bri_Lv, int Step,RGBCalibration _rgbCal)
        {
            cobj = new myColorObj(_rgbCal);
            Hue = start_hue;
            // Levels above 9 are clamped so that the 10-entry Brightness table is never overrun.
            if (Bri_Lv > 0x9) { Bri_Lv = 0x9; }
            this.bri_lv = Bri_Lv;
            // Lightness is capped at 0.5, so full brightness never fades toward white. Level 4
            // gives 0.5*0.5 = 0.25.
            this.Lightness = 0.5 * Brightness[Bri_Lv];
            this.iStep = Step;

            // This is the per-call lightness change for the blue patch. Step 5 gives 0.05.
            step2 = 0.01 * Step;
        }

        /// <summary>
        /// This overload leaves cobj unset, so GetColorArray then returns black.
        /// </summary>
        public void Init_Obj(double start_hue, uint Bri_Lv, int Step)
        {
            Hue = start_hue;
            if (Bri_Lv > 0x9) { Bri_Lv = 0x9; }
            this.bri_lv = Bri_Lv;
            this.Lightness = 0.5 * Brightness[Bri_Lv];
            this.iStep = Step;

            step2 = 0.01 * Step;
        }

        /// <summary>
        /// 把Color HSL對應到RGB顏色輸出object
        /// </summary>
        public Color GetColor()
        {            
            double l_value =0.0;
            l_value = Lightness;
            /// Change the color
            Color tmp = ColorUtil.HSL2RGB(Hue, 1, l_value);
            /// Change Hue by step
            Hue += iStep;
            // Only one 360 is subtracted, so Hue stays in [0, 360) when Step is between 0 and 360.
            if (Hue >= 360) { Hue -= 360; }

            return tmp;
        }

        /// <summary>
        /// 2018/09/11
        /// 增加bPatchBlue參數:畫面偶數格取顏色時，不要取到藍色
        /// 2018/12/20，隔壁在寫法時，會搞亂亮度。
        /// </summary>
        public Color GetColor(bool bPatchBlue = false)
        {
            double l_value =0.0;
            // Between hues 220 and 239 lightness rises, and between 241 and 260 it falls. light2
            // carries over between calls and is not reset from Lightness.
            if (bPatchBlue && Hue > 219 && Hue < 240)
            {
                l_value = light2 += step2;
            }
            else if (bPatchBlue && Hue > 240 && Hue < 261)
            {
                l_value = light2 -= step2;
            }
            else
            {
                l_value = Lightness;                
            }
            /// Change the color
            Color tmp = ColorUtil.HSL2RGB(Hue, 1, l_value);
            /// Change Hue by step
            Hue += iStep;
            if (Hue >= 360) { Hue -= 360; }

            return tmp;
        }


        /// <summary>
        /// 把Color HSL對應到RGB顏色、顏色命令對應到color object
        /// </summary>
        public byte[] GetColorArray()
        {
            byte[] tmp;
            if (cobj != null)
            {
                // Each call returns the current hue and then advances it, as GetColor does.
                Color tmp2 = ColorUtil.HSL2RGB(Hue, 1, Lightness);
                cobj.Set(tmp2);

                tmp = cobj.GetArray();

                Hue += iStep;
                if (Hue >= 360) { Hue -= 360; }
            }
            else
                tmp = new byte[3] { 0,0,0};

            return tmp;
        }

    }
}
