// The program's own shared types that the first commit names but does not hold: enums, device interface, configs.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Norrano.ULightingEffects
{
    public enum UleDeviceTypes { None = 0, MemoryModule, SSDModuleM2, PCIeSSDModule, AverMedia, CorsairGenericDeviceUsed }
    public enum UleLightingEffectModes
    {
        Off = 0, Still, Breath, Flash, DFlash, Cycle, Rainbow, Flow, Twinkling, RainbowM,
        SELTEVIA_Rainbow, SELTEVIA_Cold_Rainbow, Seltevia_Breath_Wave_V2, Seltevia_Color_Ripple, Seltevia_Mono_Ripple, Unknown = 255
    }
    public enum UleMemDeviceVendor
    {
        Unknown = 0, Corsair, CorsairV2, ENE, G_SKILL, Galax, Kingston, Kingston_D5, NuvoTon, Patriot, Patriot_UH, Realtek,
        Seltevia, SelteviaV2, Seltevia_ENE, Seltevia_Mixed, Sonix, Apacer, Use_IT8232, Use_IT8295
    }
    public enum UleMiscDeviceVendor
    {
        Unknown = 0, Adata, DATABYTE, EC_MousePad, ENE, FLEXMIX, JMICRON, Kingston, MAXSUN, Patriot, Phison, SureFire, ViperGaming, WD, WD_D50, WD_P40, XPG_Adata
    }
    public enum UleDiskDeviceVendor { Unknown = 0, ENE, Patriot, Phison }
    public enum UleMcuTypes { None = 0, Mcu_IT7236 }
    public enum UleMBIdentifyNumber { None = 0, A_X399 }
    public enum UleAverMediaDevice { Unknown = 0, Addon_Card, Video_Capture_Box }

    /// <summary>What every lighting device object offers to PeripheralDeviceManagement.</summary>
    public interface IUleDevice
    {
        bool IsSupported { get; }
        UleMemDeviceVendor Vendor { get; }
        UleDeviceTypes Type { get; }
        uint SetLedEffect(UleLightingEffectModes effectMode, int newColor, int newBrightness, int newSpeed);
        uint DarkOff();
    }

    /// <summary>One memory module as read from its SPD.</summary>
    public class UleRamModuleInformation
    {
        public string Manufacture { get; set; }
        public string PartNumber { get; set; }
        public UleRamModuleInformation(string manufacture, string partNumber) { Manufacture = manufacture; PartNumber = partNumber; }
    }
}
