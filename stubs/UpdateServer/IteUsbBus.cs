// Stand-in for the USB HID bus that McuFwUpdate.FwUpdate talks to (the ITE 5701/5702 RGB
// controllers and the 5702 receiver dongle). Devices are emulated: each keeps the firmware code and
// BSP version its firmware would report; Plug/Unplug change what the next enumeration sees.
using System.Collections.Generic;
using System.Linq;

namespace McuFwUpdate
{
    public class IteUsbDevice
    {
        public ushort Vid = FwUpdate.ITE_VID;
        public ushort Pid;
        public bool IsDongle;
        public string FwCode = string.Empty;
        public string BspVersion = string.Empty;
    }

    public static class IteUsbBus
    {
        static readonly List<IteUsbDevice> m_Plugged = new List<IteUsbDevice>();

        public static void Plug(IteUsbDevice Dev) { lock (m_Plugged) m_Plugged.Add(Dev); }
        public static void Unplug(IteUsbDevice Dev) { lock (m_Plugged) m_Plugged.Remove(Dev); }
        public static List<IteUsbDevice> Enumerate() { lock (m_Plugged) return m_Plugged.ToList(); }
    }
}
