/*
 * Defines the shapes of update entries exchanged as JSON through Newtonsoft.Json. Each update item
 * carries its name, current and new version, type, product category, group, download status and a
 * nested detail block. Properties marked with StringEnumConverter serialize their enum values as
 * member names rather than numbers, so renaming an enum member changes the JSON format.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace LorroRen
{
    public enum SetupStatus
    {
        Idle = 0,
        Downloading = 1,
        Installing = 2,
        Completed = 3
    }

    public enum UpdateGroup
    {
        Norrano = 0,
        ThirdPartyRgbDevicesExtensions = 1,
        Seltevia = 2,
        Aero = 3
    }

    public enum UpdateType
    {
        Driver = 0,
        Software = 1,
        Firmware = 2,
        Bios = 3,
        /// <summary>
        /// Takes the value 4 implicitly, following Bios = 3.
        /// </summary>
        GameWin
    }

    public class StatusInfo
    {
        /// <summary>
        /// Written as text, for example Downloading becomes "Downloading" instead of 1.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public SetupStatus StatusMsg { get; set; }
        /// <summary>
        /// No range is enforced here.
        /// </summary>
        public int ProgressValue { get; set; }
    }

    public class DetailInformation
    {
        public string Version { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public UpdateType Category { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public Category_ID_Enum ProductType { get; set; }
        public string ReleasedDate { get; set; }
        public string FileSize { get; set; }
        public string Descriptions { get; set; }
    }

    public class UpdateItemInfo
    {
        /// <summary>
        /// Keeps false when the JSON has no isSelected property, because the initializer runs
        /// before deserialization fills the properties it finds.
        /// </summary>
        public bool isSelected { get; set; } = false;
        public string Name { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public UpdateType ItemType { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public Category_ID_Enum Product { get; set; }
        public string Version { get; set; }
        public string NewVersion { get; set; }
        public DetailInformation ItemDescription { get; set; }
        public string FileSize { get; set; }
        public bool RequireRestart { get; set; }
        public StatusInfo Status { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public UpdateGroup GroupName { get; set; }
        public string Link { get; set; }
    }
}
