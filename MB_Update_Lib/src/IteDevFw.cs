/*
 * Queries the 5701 and 5702 devices and a 5702 dongle for presence and firmware version. All
 * queries go through one McuFwUpdate.FwUpdate object, held in a static field shared by every
 * instance and by CreateInstance. The constructor creates and initializes that object only when
 * none exists and its flag is true; CreateInstance creates one without calling Initial. Each query
 * returns false while the shared object is null. The 5701 and 5702 queries also require the
 * device's reported code to match the caller's code, and GetFwCodebyDriverId turns
 * ExceptionDriverID values into such codes.
 */
using System;
using McuFwUpdate;

namespace MB_Update_Lib
{
    public struct Ite_Device_FW
    {
        public bool bIsExist;
        public string szFwCode;
        public string szVersion;
    }

    public class IteDevFw
    {
        /// <summary>
        /// Whichever path creates this object first decides whether Initial ever runs, because
        /// neither path calls Initial on an object that already exists.
        /// </summary>
        static McuFwUpdate.FwUpdate m_instance;

        private IteDevFw_Info dev_5701_info = new IteDevFw_Info() { bIsExist = false, szFwCode = string.Empty, szVersion = string.Empty };
        private IteDevFw_Info dev_5702_info = new IteDevFw_Info();

        /// <summary>
        /// With bIsDistyFlag false and no object yet, nothing is created, so every query returns
        /// false until CreateInstance or a later constructor given true fills the field.
        /// </summary>
        public IteDevFw(bool bIsDistyFlag)
        {
            if (m_instance == null)
            {
                if (bIsDistyFlag == true)
                {
                    m_instance = new McuFwUpdate.FwUpdate();
                    m_instance.Initial();
                }
            }
        }

        public static McuFwUpdate.FwUpdate CreateInstance()
        {
            if (m_instance == null)
            {
                m_instance = new McuFwUpdate.FwUpdate();
            }
            return m_instance;
        }

        // Get Dongle Fw (5702)
        public bool GetDevIteDongleFwUpdateInfo(ref string szFwVersion)
        {
            // Unlike the 5701 and 5702 queries, no code is compared: any dongle reported present
            // counts. szFwVersion is overwritten only in that case and otherwise keeps the
            // caller's value.
            bool bIsExistDevice = false;
            string szBspVersion = string.Empty;

            if (m_instance != null)
            {
                if (m_instance.IsDongle5702Existed(ref szBspVersion) == true)
                {
                    bIsExistDevice = true;
                    szFwVersion = szBspVersion;
                }
            }
            return bIsExistDevice;
        }

        // Get Ite 5701 Fw
        public bool GetDevIte5701FwUpdateInfo(string szFwCode, ref string szFwVersion)
        {
            bool bIsExistDevice = false;
            string szBspVersion = string.Empty;
            string szDevFwCode = string.Empty;

            if (m_instance != null)
            {
                if (m_instance.Is5701Existed(ref szDevFwCode, ref szBspVersion) == true)
                {
                    // Both codes are upper-cased so the compare ignores case: "0x0e000301" matches
                    // a reported "0X0E000301". A null szFwCode throws here, but only after the
                    // device has been found.
                    string szUpper_FwCode = szFwCode.ToUpper();
                    string szUpper_DevFwCode = szDevFwCode.ToUpper();
                    // A present device with a different code still returns false, and szFwVersion
                    // keeps the caller's value.
                    if (szUpper_FwCode == szUpper_DevFwCode)
                    {
                        bIsExistDevice = true;
                        szFwVersion = szBspVersion;
                    }
                }
            }
            return bIsExistDevice;
        }

        // Get Ite 5702 Fw
        public bool GetDevIte5702FwUpdateInfo(string szFwCode, ref string szFwVersion)
        {
            bool bIsExistDevice = false;
            string szBspVersion = string.Empty;
            string szDevFwCode = string.Empty;

            if (m_instance != null)
            {
                // Matches the same way as the 5701 query, but against the code that Is5702Existed
                // reports.
                if (m_instance.Is5702Existed(ref szDevFwCode, ref szBspVersion) == true)
                {
                    string szUpper_FwCode = szFwCode.ToUpper();
                    string szUpper_DevFwCode = szDevFwCode.ToUpper();
                    if (szUpper_FwCode == szUpper_DevFwCode)
                    {
                        bIsExistDevice = true;
                        szFwVersion = szBspVersion;
                    }
                }
            }
            return bIsExistDevice;
        }

        /// <summary>
        /// Maps each 5701 ID to a code ending in 0301 and each 5702 ID to one ending in 0201, in
        /// the form the two queries compare. For example, ExDrv_FW_Update_5701_3 (1683) gives
        /// "0x0e000301". Any other ID, including ExDrv_Dongle_FW_Update_5702, falls through and
        /// returns an empty string.
        /// </summary>
        public string GetFwCodebyDriverId(ExceptionDriverID iDriverid)
        {
            string szFwCode = string.Empty;
            switch (iDriverid)
            {
                case ExceptionDriverID.ExDrv_FW_Update_5701_1:
                    szFwCode = "0x07000301";
                    break;
                case ExceptionDriverID.ExDrv_FW_Update_5701_2:
                    szFwCode = "0x06000301";
                    break;
                case ExceptionDriverID.ExDrv_FW_Update_5701_3:
                    szFwCode = "0x0e000301";
                    break;
                case ExceptionDriverID.ExDrv_FW_Update_5701_4:
                    szFwCode = "0x08000301";
                    break;
                case ExceptionDriverID.ExDrv_FW_Update_5701_5:
                    szFwCode = "0x0b000301";
                    break;
                case ExceptionDriverID.ExDrv_FW_Update_5701_6:
                    szFwCode = "0x0a000301";
                    break;
                case ExceptionDriverID.ExDrv_FW_Update_5701_7:
                    szFwCode = "0x0c000301";
                    break;
                case ExceptionDriverID.ExDrv_FW_Update_5701_8:
                    szFwCode = "0x09000301";
                    break;
                case ExceptionDriverID.ExDrv_FW_Update_5701_9:
                    szFwCode = "0x10000301";
                    break;
                case ExceptionDriverID.ExDrv_FW_Update_5701_10:
                    szFwCode = "0x11000301";
                    break;
                case ExceptionDriverID.ExDrv_FW_Update_5702_1:
                    szFwCode = "0x0c000201";
                    break;
                case ExceptionDriverID.ExDrv_FW_Update_5702_2:
                    szFwCode = "0x05000201";
                    break;
                case ExceptionDriverID.ExDrv_FW_Update_5702_3:
                    szFwCode = "0x0f000201";
                    break;
                case ExceptionDriverID.ExDrv_FW_Update_5702_4:
                    szFwCode = "0x0d000201";
                    break;
            }
            return szFwCode;
        }
    }

    /// <summary>
    /// Property-based copy of Ite_Device_FW; the parameterless constructor leaves bIsExist false
    /// and both strings null.
    /// </summary>
    public class IteDevFw_Info
    {
        public bool bIsExist { get; set; }
        public string szFwCode { get; set; }
        public string szVersion { get; set; }

        public IteDevFw_Info()
        {
        }
        public IteDevFw_Info(Ite_Device_FW Temp_info)
        {
            this.bIsExist = Temp_info.bIsExist;
            this.szFwCode = Temp_info.szFwCode;
            this.szVersion = Temp_info.szVersion;
        }
    }
}
