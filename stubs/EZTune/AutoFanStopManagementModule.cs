// Stand-in for the host program's hardware-monitor engine service (reached over .NET remoting in the
// real program) that holds the fans' auto-stop settings. The emulated service keeps the settings it
// was given in memory: Read copies them out, Write stores them; Available/EngineSupported emulate a
// service that is not running or an engine without auto-stop support.
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;

namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode
{
    public static class AutoFanStopService
    {
        public static bool Available = true, EngineSupported = true;
        public static List<AutoFanStopConfig> Fans = new List<AutoFanStopConfig>();
        public static List<List<AutoFanStopConfig>> Writes = new List<List<AutoFanStopConfig>>();
        internal static List<AutoFanStopConfig> Copy(List<AutoFanStopConfig> src) => src.ConvertAll(c => (AutoFanStopConfig)c.Clone());
    }

    public class AutoFanStopManagementModule : IDisposable
    {
        public AutoFanStopManagementModule() { Check(); }
        static void Check() { if (!AutoFanStopService.Available) throw new RemotingException("auto fan stop service is not running"); }
        public bool IsSupported { get { Check(); return AutoFanStopService.EngineSupported && AutoFanStopService.Fans.Count > 0; } }
        public bool IsEngineSupported { get { Check(); return AutoFanStopService.EngineSupported; } }
        public void Read(ref List<AutoFanStopConfig> configs) { Check(); configs.AddRange(AutoFanStopService.Copy(AutoFanStopService.Fans)); }
        public bool Write(List<AutoFanStopConfig> configs)
        {
            Check();
            if (configs.Count != AutoFanStopService.Fans.Count) return false;
            AutoFanStopService.Fans = AutoFanStopService.Copy(configs);
            AutoFanStopService.Writes.Add(AutoFanStopService.Copy(configs));
            return true;
        }
        public void Dispose() { }
    }
}
