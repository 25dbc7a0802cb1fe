// Stand-in for the host program's CPUID reader (Norrano.Processor native engine): reads the vendor and
// the CPUID signature (family/model/stepping) of this machine from /proc/cpuinfo, or from the
// EZTUNE_CPU setting ("AuthenticAMD:0x00A60F12") when it is set.
using System;
using System.IO;
using System.Linq;

namespace Norrano.Processor
{
    public enum ProcessorVendors { Unknown, Intel, Amd, AMD = Amd }

    public static class ProcessorInterpretor
    {
        public static void GetManuature(out ProcessorVendors vendor, out uint signature)
        {
            string id = null; uint family = 0, model = 0, stepping = 0;
            signature = 0;
            var setting = Environment.GetEnvironmentVariable("EZTUNE_CPU");
            if (!string.IsNullOrEmpty(setting))
            {
                var parts = setting.Split(':');
                id = parts[0];
                if (parts.Length > 1) signature = Convert.ToUInt32(parts[1], 16);
            }
            else if (File.Exists("/proc/cpuinfo"))
            {
                foreach (var line in File.ReadLines("/proc/cpuinfo").TakeWhile(l => l.Trim().Length > 0))
                {
                    var kv = line.Split(new[] { ':' }, 2); if (kv.Length < 2) continue;
                    var k = kv[0].Trim(); var v = kv[1].Trim();
                    if (k == "vendor_id") id = v;
                    else if (k == "cpu family") family = uint.Parse(v);
                    else if (k == "model") model = uint.Parse(v);
                    else if (k == "stepping") uint.TryParse(v, out stepping);
                }
                uint baseFamily = Math.Min(family, 0xF), extFamily = family - baseFamily;
                signature = (extFamily << 20) | ((model >> 4) << 16) | (baseFamily << 8) | ((model & 0xF) << 4) | (stepping & 0xF);
            }
            vendor = id == "GenuineIntel" ? ProcessorVendors.Intel : id == "AuthenticAMD" ? ProcessorVendors.Amd : ProcessorVendors.Unknown;
        }
    }
}
