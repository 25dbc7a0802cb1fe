namespace MB.CPNT.EZTune.EnvironmentControlService { }
namespace MB.CPNT.EZTune.Message { }
namespace MB.CPNT.EZTune.Setting { }
namespace MB.CPNT.EZTune.Utilities.Fan { }
namespace MB.CPNT.Util { }
namespace Norrano.Engine.EnvironmentControl.TipLog { }
namespace Norrano.EnvironmentControl.Common.Components { }
namespace Norrano.EnvironmentControl.Common.Device.Thermometer { }
namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.AMD { }
namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd { }
namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel { }
namespace Norrano.EnvironmentControl.Common.Mainboard.NewGenerationController { }
namespace Norrano.EnvironmentControl.Common.PlatformConfiguration { }
namespace Norrano.EnvironmentControl.EasyTune.HardwareMonitor { }
namespace Norrano.Globalization.EnvironmentControl { }
namespace Norrano.Globalization.ResourceTranslator { }
namespace Norrano.Globalization.ResourceTranslator.WPF4DotNet { }
namespace Norrano.IC.Profile { }
namespace Norrano.EnvironmentControl.Resource { }
namespace MB.CPNT.EZTune.Properties { public class Resources {} }
namespace MB.CPNT.EZTune.Utilities { public static class Definition {} }
namespace MB.CPNT.EZTune.Fan { public enum FanUserOperationModes { None } }
