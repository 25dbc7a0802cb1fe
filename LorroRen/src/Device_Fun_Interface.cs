using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace LorroRen
{
    //=============================================================================================         
    ////Delegate Assignments 

    public delegate void UICulture(string CurrentUICulture);                    // Delegate to change UI Language
    public delegate void SyncRGB(UInt32 uiColor);                               // Delegate to change RGB Color 
    public delegate void ucSyncUI(UI_Ini_Device_Args_Class DevInfo);            // Delegate to change UI within  the usercontrol Event
    public delegate void ucSyncDevice(List<Device_Sync_Info> lsDevInfo);        // Delegate to change Device. 
    public delegate bool ucCheckUSBDeviceOwner(out Device_Capability_Desp devInfo, String devpath); // Check the usb device ower with the usercontrol 

    //===========================================================================================   
    // the Device_Capability_Desp class contains the device basic information,it used for the event args and do the contols work. 

    public interface IGBT_Device_Capability_Desp_Interface
    {
        int Support_Flag { get; set; }
        int Device_ID { get; set; }
        int Device_Category_ID { get; set; }
        String Device_Desp_Name { get; set; }
        Dictionary<string, string> Ext_Desp { get; set; }
    }

    public class Device_Capability_Desp : IGBT_Device_Capability_Desp_Interface
    {
        public int Support_Flag { get; set; }                               // it is the support function flags. it is different with the category.
        public int Device_ID { get; set; }                                  // it is the device UID.
        public int Device_Category_ID { get; set; }                         // it is the device category ,Data came frome the Category_ID_Enum                            
        public String Device_Desp_Name { get; set; }                        // it is the device Despriction Name.
        public Dictionary<string, string> Ext_Desp { get; set; }            // it will append the additional information
    }

    // they are the window messages information used to check the windows information
    public enum winMsg
    {
        WM_DISPLAYCHANGE = 0x007E,   // 126
        WM_DEVICECHANGE = 0x0219,   // 537                                                             
        DBT_DEVICEARRIVAL = 0x8000,   // 32768
        WM_POWERBROADCAST = 0x0218,   // 536
        WM_HOTKEY = 0x0312,   // 786
        WM_INPUT = 0x00FF,   // 255
        WM_SIZING = 0x0214,   //532 
        WM_SIZE = 5,
        WM_DPICHANGED = 0x2e0,   // 736

        PBT_APMQUERYSUSPEND = 0x0000,
        PBT_APMQUERYSTANDBY = 0x0001,
        PBT_APMQUERYSUSPENDFAILED = 0x0002,
        PBT_APMQUERYSTANDBYFAILED = 0x0003,
        PBT_APMSUSPEND = 0x0004,
        PBT_APMSTANDBY = 0x0005,
        PBT_APMRESUMECRITICAL = 0x0006,
        PBT_APMRESUMESUSPEND = 0x0007,
        PBT_APMRESUMESTANDBY = 0x0008,

        PBT_APMBATTERYLOW = 0x0009,
        PBT_APMPOWERSTATUSCHANGE = 0x000A,
        PBT_APMOEMEVENT = 0x000B,
        PBT_APMRESUMEAUTOMATIC = 0x0012,

        PBT_POWERSETTINGCHANGE = 0x00008013,    //32787

        WH_KEYBOARD_LL = 13,
        WM_SYSCOMMAND = 0x0112,   //274
        SC_SCREENSAVE = 0xF140,   //61760
        SC_CLOSE = 0xF060,   //61536
        SC_MONITORPOWER = 0xF170,   //61808
        SC_MAXIMIZE = 0xF030,   //61488

        MONITORON = -1,
        MONITOROFF = 2,
        MONITORSTANBY = 1,
        SIZE_RESTORED = 0,
        SIZE_MAXIMIZED = 2,
    }


    //================================================================================================================

    // It is the Background Event Framework interface fomat.
    // only one interface situation can be used (interface or recover interface),we can not change the recover interface in the running time. 
    // recover device interface Event
    public delegate void IXTELIO_Capability_Event_delegate(List<Device_Capability_Desp> ltEventargs);

    // WMI Event
    public delegate void IXTELIO_WMI_Event_delegate(NB_WMI_Notify_Data data);
    public delegate void IXTELIO_WMI_Method_delegate(NB_WMI_Method_Data data);

    // The recover interface for most of the device control.(only one interface this framework)
    public interface IGBT_Device_Interface
    {
        bool Get_Device_Capility(Capability_Keys Cap_key, String Get_Cap_args_json_string);     // Get device capibility from background
        bool Execute_Capility_Fun(Capability_Keys Cap_key, String Set_Cap_args_json_string);    // Set device to execute commands. 
        
        event IXTELIO_Capability_Event_delegate Device_Event;                                       // Event to UI
    }

    // PlugandPlay Capability interface
    public interface IGBT_UWP_Capability_interface
    {
        int Support_Flag { get; }           // this interface should contains flag for lasses to check the capability
        bool IsSupport();                   // if the device is online
        bool Get_SetCapability(string Command, out Device_Capability_Desp retDesc); // get the input string from UI to execut something
        event IXTELIO_Capability_Event_delegate Capability_Event;                       // for tring to use interface
    }

    public interface IXTELIO_UI_Control_Fun_Interface
    {
        System.Windows.Controls.UserControl UI_Control { get; set; }
        Device_Capability_Desp Eventargs { get; set; }
        bool Ini_User_Control(List<Device_Capability_Desp> mEventargs, IXTELIO_Capability_Event_delegate mUI_Event);
        void Sync_UI(object obUI);
    }

    //=============================================================================================
    // It is the interface to control the UI static and refreash UI state from background

    // User control Device  and Action function data arguments 
    public interface IUI_Ini_Device_Args_Interface
    {
        Capability_Keys FunctionPage { get; set; }          // it is the action with the device (get/set)
        int Device_ID { get; set; }                         // it is the device ID to check the capability
        Dictionary<string, string> Ext_Desp { get; set; }   // it will append the additional information
    }

    public class UI_Ini_Device_Args_Class : IUI_Ini_Device_Args_Interface
    {
        public Capability_Keys FunctionPage { get; set; }
        public int Device_ID { get; set; }
        public Dictionary<string, string> Ext_Desp { get; set; }
    }

    // user control interface
    public interface IGBT_Usercontrol_Interface
    {
        event IXTELIO_Capability_Event_delegate UI_Event;       // the delegate function for UI call
        void SyncUI(UI_Ini_Device_Args_Class DevInfo);      // its need to do when need the backend to change the UI infromation
        void SyncDevice(List<Device_Sync_Info> lsDevInfo);  // Sometime we need to change the other device, we can call back function to do it.
        void SyncRGB(UInt32 uiColor);                       // it is mainly to do when the device support sync capability. although the device did not sync, it will call this function to change light.

        bool CheckUSBDeviceOwner(out Device_Capability_Desp devInfo, String devpath); // check the deivce it is to do or not 
        void UICulture(String CurrentUICulture);  // change the UI language
        event IXTELIO_Capability_Event_delegate device_Plug_Event;

        List<Device_Capability_Desp> lstEventArgs { get; set; }  
        void Message_handler(int message, IntPtr wParam, IntPtr lParam);  // it is the windows message to get information from the window system.               

        System.Windows.Controls.Page Get_Setting_Page();     // the usercontrol can append the page to apply the system
    }

    //================================================================================================================
    // support the Category ID, this ID use for tool differ many kinds of product
    public enum Category_ID_Enum
    {
        Unknown = -1,
        MB = 0,
        VgaCard,
        Ram,
        CpuCooler,
        Case,
        Keyboard,
        Mouse,
        Headphone,
        LedPad,
        FanBox,
        VGA_Bridge, // it is the bridge to use the VGA action.
        Monitor,
        MDot2SSD,
        PCIeSSD,
        UsbDongle,
        GamingBox,
        VgaCard2Fan,
        WaterCoolingFan,
        NoteBook,
        AllinOne,
        PSU,
        Storage,
        AverMediaCard,
        AverMediaBox,
        GenericCorsairDev,
        Dynamic_Keyboard,
        Dynamic_Mouse,
        Dynamic_MB,
        Dynamic_Other,
        CorsairDevice,
        Monitor_2,
        UwpApp
    };

    // support the capability keys, it can support some function, the tool will do the checking 
    public enum Capability_Keys
    {
        Get_All_Support = 0,        // use to get all the support funciton.
        Cap_General = 0x0001,       // General means, can be used in the common tool UI
        Cap_Dashboard = 2,
        Cap_Performance = 4,
        Cap_FanControl = 8,
        Cap_RGB = 0x10,     //16
        Cap_Recovery = 0x20,  //32   
        Cap_Update = 0x40,  // 64
        Cap_Macro = 0x80,   //128
        Cap_MouseTool = 0x100,  // 256
        Cap_KeyBoardTool = 0x200,  //512
        Cap_Sidekick = 0x400, //1024,     // all item capability in one column list
        Cap_SsdTool = 0x800,    //2048,      // ssdTool capability
        Cap_HwInfo = 0x1000,   //4096       //  get HwInfo
        Cap_LCDPanel = 0x2000, //8192,      // LCDPanel capability
        Cap_DPSU = 0x4000,  //16384,  (0x00004000)     // DPSU capability
        Cap_AmbientLED = 0x8000, // 32768 (0x00008000)
        Cap_AI = 0x10000, //65536(0x00010000)
        Cap_Wifi = 0x20000,
        Cap_AI_P = 0x40000, //262144 (0x00040000)
        Cap_Dolby = 0x00080000, // 0x00080000
        Cap_GPUSel = 0x00100000,       // gpu seletion mode
        Cap_AIVISUAL = 0x00200000,
    }

    //===========
    public enum UI_Ids
    {
        UI_Get = 0,
        UI_Set = 1,
        Lib_Get = 2,
        Lib_Set = 3
    };

    // avoid the UI used the relative information, we need the UI get deviceID and the SetID with each action.
    public interface IUI_Args_Class
    {
        int UI_ID { get; set; }
        Dictionary<string, string> Ext_Args { get; set; }
    }
    public class UI_Args_Class : IUI_Args_Class
    {
        public int UI_ID { get; set; }          // it can tell the control the device the User Control the device
        public Dictionary<string, string> Ext_Args { get; set; } // it is the additional area because the sometime we need to add new information. 

        public UI_Args_Class()
        {
            Ext_Args = new Dictionary<string, string>();
        }
    }

    //-------------
    public class Device_Sync_Info : IGBT_Device_Sync_Interface
    {
        public SyncRGB syncRGB { get; set; }                // if the device can support sync with the UI
        public Capability_Keys Support_Flag { get; set; }
        public int Device_ID { get; set; }    
        public Category_ID_Enum Device_Category_ID { get; set; }
    }

    //-------------
    public interface IGBT_Device_Sync_Interface
    {
        SyncRGB syncRGB { get; set; }           // if the device can support sync with the UI
        Capability_Keys Support_Flag { get; set; }
        int Device_ID { get; set; }         // each device has uinque ID
        Category_ID_Enum Device_Category_ID { get; set; }
    }

    public interface IGBT_NB_WMI_Notify_Data_Interface
    {
        string WMI_Type_Name { get; set; }  //method notify type name
        UInt32 WMI_Data { get; set; }        
    }

    public interface IGBT_NB_WMI_Method_Data_Interface
    {
        int WMI_Number { get; set; }        //method call num
        int WMI_Data { get; set; }          //method input value ,may be null
        string WMI_String { get; set; }         // result string
        Dictionary<string, int> WMI_Dictionary { get; set; }   // result dictionary 
    }

    public class NB_WMI_Notify_Data : IGBT_NB_WMI_Notify_Data_Interface
    {
        public string WMI_Type_Name { get; set; }
        public UInt32 WMI_Data { get; set; }
    }

    public class NB_WMI_Method_Data : IGBT_NB_WMI_Method_Data_Interface
    {
        public int WMI_Number { get; set; }
        public int WMI_Data { get; set; }
        public string WMI_String { get; set; }
        public Dictionary<string, int> WMI_Dictionary { get; set; }
    }
}
