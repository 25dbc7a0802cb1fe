using System;
using System.Collections.Generic;
using System.Linq;

namespace McuFwUpdate
{
    /// <summary>
    /// Finds the ITE 5701 (on-board RGB MCU) and 5702 (receiver / dongle) controllers and reads
    /// their firmware code and BSP version. Initial enumerates the USB bus once.
    /// </summary>
    public class FwUpdate
    {
        public const ushort ITE_VID = 0x048D;
        List<IteUsbDevice> m_Devices = new List<IteUsbDevice>();

        public void Initial()
        {
            m_Devices = IteUsbBus.Enumerate().Where(d => d.Vid == ITE_VID).ToList();
        }

        public bool Is5701Existed(ref string szFwCode, ref string szBspVersion)
        {
            return Find(0x5701, false, ref szFwCode, ref szBspVersion);
        }

        public bool Is5702Existed(ref string szFwCode, ref string szBspVersion)
        {
            return Find(0x5702, false, ref szFwCode, ref szBspVersion);
        }

        public bool IsDongle5702Existed(ref string szBspVersion)
        {
            string szFwCode = string.Empty;
            return Find(0x5702, true, ref szFwCode, ref szBspVersion);
        }

        bool Find(ushort Pid, bool bDongle, ref string szFwCode, ref string szBspVersion)
        {
            IteUsbDevice dev = m_Devices.FirstOrDefault(d => d.Pid == Pid && d.IsDongle == bDongle);
            if (dev == null)
            {
                return false;
            }
            szFwCode = dev.FwCode;
            szBspVersion = dev.BspVersion;
            return true;
        }
    }
}
