// Host interfaces RGBFI.* that RGB_Motherboard implements for its host program (they stood nowhere in the first commit).
using System.Collections.Generic;
using RgbCommon;

namespace RGBFI
{
    /// <summary>The RGB device as its host drives it.</summary>
    public interface IRGBDev
    {
        IRGBValCollection RGBs { get; set; }
        int Apply(int Option);
        void Free();
        void QueryInfo(int Option);
        int SetAllLedColor(uint rgb_val);
        int SetZoneEffect(int iZone, int iPattern, int iColor, int iBriLv, int iSpLv);
        uint EasySetRGB(string jStr);
        int GetMbId();
        int GetMcuType();
        uint GetLedId();
        ulong GetLedId64();
        string GetLedSetting();
        string GetLedLayoutInfo();
        void GetPinConfiguration(out int pinCfg);
        void SaveSetting(int save_opt);
        void save_led_parameters(int _enable_);
        int GetPwrStateSettingVal();
        string GetLedSuspOptItem();
    }

    /// <summary>Colour correction: the host lights a strip and reports which colour the user sees.</summary>
    public interface ICorrection
    {
        int PrepareCorrection(StripLight strip);
        void CorrectionStep1();
        void CorrectionStep2();
        void CorrectionStep3();
        int WhatColorSee(int step, int color_see);
        int CorrectionDone();
        int WhiteLightSwitch(bool bOn);
        int GetRGBSequence(ref int[] rgbSeq);
    }

    /// <summary>Digital (addressable) LED strips and Gen2 ARGB headers.</summary>
    public interface IDStripLight
    {
        int InitStrip(int select_strip, int led_count);
        int DirectControlStart(int select_strip);
        void UpdatePattern(int select_strip, byte[] buf);
        int Gen2StripSupported();
        int SupportGen2ARGB();
        int Gen2ARGBScanComplete();
        int GetGen2ScanState();
        string GetDStripCfg();
        string GetDStripPhInfo(int _strip);
    }
    public interface IRGBValCollection
    {
        int Count { get; }
        RGBVal this[int index] { get; }
        void Add(RGBVal val);
    }

    /// <summary>One zone's colour.</summary>
    public class RGBVal
    {
        public byte R, G, B;
        public RGBVal(int r, int g, int b) { R = (byte)r; G = (byte)g; B = (byte)b; }
        public uint RGBtoUInt32() => (uint)(R << 16 | G << 8 | B);
    }

    public class RGBValCollection : List<RGBVal>, IRGBValCollection { }

    /// <summary>The LED strip that a colour correction lights.</summary>
    public enum StripLight { Strip0, Strip1, Strip2, Strip3, Strip4, Strip5, Strip6, Strip7 }
}
