using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LorroRen;

namespace MB_Update_Lib
{
    /// <summary>
    /// BIOS update lookup: the BIOS server keeps one table per BIOS part number, &lt;PartNumber&gt;.csv,
    /// with a header then rows Version,File,Date,Description.
    /// </summary>
    public class Bios_Lib
    {
        /// <summary>
        /// Adds one BIOS item: to lstUpdateItems when the newest listed version is newer than the board's,
        /// else to noUpdateItems. False when the table can't be fetched or lists nothing.
        /// </summary>
        public bool Get_Bois_Update_ItemS_NewRule(string ModelName, string BiosPartNumber, string BiosVersion, ref List<UpdateItemInfo> lstUpdateItems, ref List<UpdateItemInfo> noUpdateItems, bool isRegInternalServer)
        {
            string szUrl = Driver_RAW_Table_Class.Server_Url(isRegInternalServer ? Tool_Fun.Web_Addr_BIOS_TEST : Tool_Fun.Web_Addr_BIOS);
            string szTable = Path.Combine(Path.GetTempPath(), BiosPartNumber + "_BIOS.csv");
            Http_Network net = new Http_Network();
            if (net.DL_FILE_Direct(szUrl + BiosPartNumber + ".csv", szTable) <= 0)
            {
                return false;
            }
            string[] newest = null;
            foreach (string[] row in Driver_Fun.Get_Driver_info(szTable).Skip(1).Where(r => r.Length >= 2 && r[0].Trim() != ""))
            {
                if (newest == null || Driver_RAW_Table_Class.Compare_Ver(row[0].Trim(), newest[0].Trim()) > 0) newest = row;
            }
            if (newest == null)
            {
                return false;
            }
            string szLink = szUrl + newest[1].Trim();
            string szHeader;
            UpdateItemInfo item = new UpdateItemInfo
            {
                Name = ModelName + " BIOS",
                ItemType = UpdateType.Bios,
                Product = Category_ID_Enum.MB,
                Version = BiosVersion,
                NewVersion = newest[0].Trim(),
                Link = szLink,
                FileSize = Tool_Fun.Get_Size_Str(net.Check_WEB_Exists(szLink, out szHeader)),
                RequireRestart = true,
                ItemDescription = new DetailInformation { Version = newest[0].Trim(), Category = UpdateType.Bios, ProductType = Category_ID_Enum.MB, ReleasedDate = newest.Length > 2 ? newest[2].Trim() : "", Descriptions = newest.Length > 3 ? newest[3].Trim() : "" },
                Status = new StatusInfo { StatusMsg = SetupStatus.Idle }
            };
            item.ItemDescription.FileSize = item.FileSize;
            if (Driver_RAW_Table_Class.Compare_Ver(BiosVersion, item.NewVersion) < 0) lstUpdateItems.Add(item);
            else noUpdateItems.Add(item);
            return true;
        }
    }
}
