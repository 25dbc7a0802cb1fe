// Part 002: ElmeLia monitor firmware version through IGBT_Update_Comm_Interface.
using System;
using System.Collections.Generic;
using ElmeLia;

namespace Host
{
    static partial class Program
    {
        static partial void Register002()
        {
            // elme-fw: asks Ite_Monitor_Fw_Fun for the monitor firmware version and prints index and details.
            Commands["elme-fw"] = args =>
            {
                IGBT_Update_Comm_Interface fw = Ite_Monitor_Fw_Fun.Instance;
                fw.Get_Fw_Version(out int index, out Dictionary<string, string> info);
                Console.WriteLine("fwIndex={0} ({1})", index, (Firmware_Index)index);
                foreach (var kv in info) Console.WriteLine("{0}={1}", kv.Key, kv.Value);
                return 0;
            };
        }
    }
}
