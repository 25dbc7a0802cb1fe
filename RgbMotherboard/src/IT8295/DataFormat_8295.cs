/*
 * Value structs for IT8295 lighting settings: a mode record with brightness bounds, one 32-bit
 * colour, three 16-bit times and two control bytes; a start and end colour pair with a transition
 * time; and one scene step. The constructors only copy their arguments into fields.
 */
using System;
using System.Drawing;

namespace RgbMotherboard.IT8295
{
    // cmd 0xf5
    struct DataFormat_8295
    {
        public DataFormat_8295(byte mode, byte maxBri, byte minBri, uint uColor, ushort tOn, ushort tIntev, ushort ct, byte cv0, byte cv1)
        {
            // Reserve0 has no constructor parameter, so it is set to zero here; a struct
            // constructor must assign every field before it returns.
            Reserve0 = 0;
            Mode_Sel = mode;
            MaxBrightness = maxBri;
            MinBrightness = minBri;
            dwColor = uColor;
            // tOn, tIntev and ct fill the three time fields in that order, so an argument's
            // position decides which field it lands in.
            wTime_base0 = tOn;
            wTime_base1 = tIntev;
            wTime_base2 = ct;
            CtrlVal0 = cv0;
            CtrlVal1 = cv1;
        }

        public byte Reserve0;
        public byte Mode_Sel;
        public byte MaxBrightness;
        public byte MinBrightness;
        public UInt32 dwColor;
        public ushort wTime_base0;
        public ushort wTime_base1;
        public ushort wTime_base2;
        public byte CtrlVal0;
        public byte CtrlVal1;
    }

    struct TransitionData_8295
    {
        public TransitionData_8295(Color _cs, Color _ce, ushort _ut)
        {
            cStart = _cs;
            cEnd = _ce;
            uTrTime = _ut;
        }

        public Color cStart;
        public Color cEnd;
        public ushort uTrTime;
    }

    struct ScenesData
    {
        public ScenesData(Color _c, SceneType _sm, ushort _st, int _sp, int _bri)
        {
            sColor = _c;
            sType = _sm;
            sTime = _st;
            iSpeed = _sp;
            iBrightenss = _bri;
        }

        public Color sColor;
        public SceneType sType;
        public ushort sTime;

        public int iSpeed;
        public int iBrightenss;
    }
}
