// Board layout types of Norrano.EnvironmentControl named by the fan panels, with only the members they call.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;

namespace Norrano.EnvironmentControl.Common.Mainboard
{
    public enum MotherboardFormFactors { Unknown, ATX, MicroATX, MiniITX }


    /// <summary>Decodes a health number: bits 0..31 hold the group number, as the panels read it, bits 32..33 the
    /// form factor (1 ATX, 2 Micro-ATX, 3 Mini-ITX); the group number's second byte is the temperature input count.</summary>
    public static class MotherboardFormFactorConverter
    {
        static bool Decode<T>(ulong health, bool check, out T description, out MotherboardFormFactors formFactor) where T : MotherboardGroupIdentificationBasicDescription, new()
        {
            description = null;
            formFactor = (MotherboardFormFactors)((health >> 32) & 0x3);
            if (formFactor == MotherboardFormFactors.Unknown) formFactor = MotherboardFormFactors.ATX;
            ulong group = health & 0xFFFFFFFF;
            if (check && (health <= 0xFFFF || group == 0)) return false;
            description = new T { GroupNumber = group, TemperatureInputCount = (int)((group >> 8) & 0xFF) };
            return true;
        }
        public static bool To(ulong health, out MotherboardGroupIdentificationDescription d, out MotherboardFormFactors f) => Decode(health, true, out d, out f);
        public static bool ToWithoutCheck(ulong health, out MotherboardGroupIdentificationDescription d, out MotherboardFormFactors f) => Decode(health, false, out d, out f);
        public static bool To(ulong health, out AmdMotherboardGroupIdentificationDescription d, out MotherboardFormFactors f) => Decode(health, true, out d, out f);
        public static bool ToWithoutCheck(ulong health, out AmdMotherboardGroupIdentificationDescription d, out MotherboardFormFactors f) => Decode(health, false, out d, out f);
    }
}

namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber
{
    public class MotherboardGroupIdentificationBasicDescription
    {
        public ulong GroupNumber { get; set; }
        public int TemperatureInputCount { get; set; }
    }

    public static class MotherboardGroupBasicParser
    {
        public static bool ToDescription(ulong health, out MotherboardGroupIdentificationBasicDescription description)
        {
            var ok = MotherboardFormFactorConverter.ToWithoutCheck(health, out MotherboardGroupIdentificationDescription d, out _);
            description = d; return ok;
        }
    }
}

namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel
{
    using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
    public enum MotherboardGroupIdentification : uint
    {
        MGID_0000_0000 = 0,
        MGID9008090A = 0x9008090A, MGID9008090B = 0x9008090B, MGID900A0909 = 0x900A0909, MGID900A090A = 0x900A090A,
        MGID9108090A = 0x9108090A, MGID910A090A = 0x910A090A, MGIDA008090B = 0xA008090B, MGIDA009090B = 0xA009090B,
        MGIDA00A080B = 0xA00A080B, MGIDA00A090B = 0xA00A090B, MGIDA00B090B = 0xA00B090B, MGIDA108090B = 0xA108090B, MGIDA10A090B = 0xA10A090B
    }

    public class MotherboardGroupIdentificationDescription : MotherboardGroupIdentificationBasicDescription { }

    public static class MotherboardGroupParser
    {
        public static MotherboardGroupIdentification To(ulong groupNumber) => (MotherboardGroupIdentification)(uint)groupNumber;
        public static void Copy(MotherboardGroupIdentificationBasicDescription source, ref MotherboardGroupIdentificationBasicDescription destination)
        {
            if (source == null) return;
            if (destination == null) destination = new MotherboardGroupIdentificationDescription();
            destination.GroupNumber = source.GroupNumber; destination.TemperatureInputCount = source.TemperatureInputCount;
        }
    }
}

namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd
{
    public class AmdMotherboardGroupIdentificationDescription : MotherboardGroupIdentificationBasicDescription { }

    public static class AmdMotherboardGroupParser
    {
        public static uint To(ulong groupNumber) => (uint)groupNumber;
        public static void Copy(MotherboardGroupIdentificationBasicDescription source, ref MotherboardGroupIdentificationBasicDescription destination) => MotherboardGroupParser.Copy(source, ref destination);
    }
}
