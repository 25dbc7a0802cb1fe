using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MB.CPNT.EZTune.Utilities.Temperature;
using Norrano.EnvironmentControl.Common.Mainboard;

namespace MB.CPNT.EZTune.Fan
{
    public delegate void TemperatureInputSelectionChangedRoutedEventHandler(object sender, TemperatureInputSelectionChangedRoutedEventArgs e);

    /// <summary>A board sensor button: which input it shows, where it sits and its reading.</summary>
    public class TemperatureToggleButton : ToggleButton
    {
        public int TemperatureInputIndex { get; set; } = -1;
        public string TemperatureTitle { get => Content as string; set => Content = value; }
        public TemperatureInputPositions TemperatureInputPosition { get; set; }
        public MotherboardLayoutComponentPositions ComponentPosition { get; set; }
        public Dock DockPosition { get; set; }
        public bool ECControlStatus { get; set; }
        public double TemperatureValue { get; set; }
        public new bool IsChecked { get => base.IsChecked == true; set => base.IsChecked = value; }
    }
}

namespace MB.CPNT.EZTune.Utilities.Temperature
{
    /// <summary>Canvas points of the sensor spots on the board picture, by form factor.</summary>
    public static class TemperatureCoordinateAssistant
    {
        public static System.Windows.Point To(MotherboardFormFactors formFactor, MotherboardLayoutComponentPositions position)
        {
            // Board pictures are 300 x 360 (ATX); Micro-ATX and Mini-ITX pictures are shorter.
            double h = formFactor == MotherboardFormFactors.MiniITX ? 0.6 : formFactor == MotherboardFormFactors.MicroATX ? 0.8 : 1.0;
            int i = (int)position;
            return new System.Windows.Point(20 + (i % 4) * 70, ((i / 4) * 55 + 20) * h);
        }
    }

    public enum MotherboardLayoutComponentPositions
    {
        Unknown, None, NotExist, CPU, PCH, PCIEX16, PCIEX16Slot, PCIEX16_2, FrontOfCPU, RightSideOfCPU, LeftSideBottomOfCPU,
        BackOfLastPCIeSlot, FrontOfLastPCIeSlot, BottomLeftCornerOfPCH, BottomLeftCornerOfPCH2, LeftSideOfPCH,
        LeftSideOfATXPowerConnector24pin, LeftSideOfATXPowerConnector24pin2, LeftSideOfATXPowerConnector24pin3,
        RightSideOfATXPowerConnector24pin, RightSideOfDDR1, RightSideOfDDR2, RightSideOfF_PANEL1, RightSideOfF_PANEL2
    }

    public enum TemperatureInputPositions { None, Processor, System_1, System_2, PCH, PCIEX16_1, PCIEX16_2, VRM, VSOC, EC_1, EC_2, GraphicsCard, Memory }
}
