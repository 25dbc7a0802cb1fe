using System.Collections.Generic;
using ElmeLia;
using Xunit;

namespace Tests
{
    public class Part002Tests
    {
        [Fact]
        public void GetFwVersion_ReportsMonitorFirmware()
        {
            IGBT_Update_Comm_Interface fw = Ite_Monitor_Fw_Fun.Instance;
            fw.Get_Fw_Version(out int index, out Dictionary<string, string> info);
            Assert.Equal((int)Firmware_Index.ITE_LED_FW, index);
            Assert.Equal("True", info["bIsExist"]);
            Assert.Equal("1.1.0", info["szVersion"]);
            Assert.Equal(3, info.Count);
        }
    }
}
