/*
 * Lays out the fan panel's temperature-sensor toggle buttons for three board layouts. Each method
 * sets the buttons' titles, input numbers, EC-control flags, enabled states and visibility, then
 * places them on the board picture's canvas. Every method walks its buttons in a fixed order with
 * one running counter: RetrieveTemperatureTitle reads the title for the counter's current value,
 * that same value becomes the button's TemperatureInputIndex, and only then does the counter
 * advance. Layout-position arguments equal to None decide which optional buttons are hidden. The
 * first method uses fixed canvas coordinates, while the other two turn each button's
 * ComponentPosition into a point through TemperatureCoordinateAssistant.To.
 */
using MB.CPNT.EZTune.Utilities.Temperature;
using Norrano.EnvironmentControl.Common.Mainboard;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MB.CPNT.EZTune.Fan
{
    public partial class FanPositionTemperatureInPanel : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Six-input layout: system1, system2, CPU, first PCIe x16, VRM and PCH become inputs 0 to
        /// 5 in that order, all enabled and none under EC control. The pch and vrm arguments only
        /// decide whether those two buttons are shown. The VRM argument also picks one of two fixed
        /// spots, while PCH always lands on the same point.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount6ATX4MGID4XXX06XX(MotherboardLayoutComponentPositions pchMotherboardLayoutPosition, MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition)
        {
            // Running input number. Each block reads the title for it and stores it before the
            // post-increment moves it on, so the order of the blocks fixes which sensor gets which
            // number.
            int nTemperarureIndex = 0;
            string szTemperatureTitle = string.Empty;

            // RetrieveTemperatureTitle fills szTemperatureTitle for the current number before the
            // button takes that number, so the title and the index of each button match.
            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.system1ToggleButton.TemperatureTitle = szTemperatureTitle;
            // Post-increment: system1 stores 0 and the counter becomes 1 for the system2 block.
            this.system1ToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            // In this layout every input is marked as not under EC control and left enabled.
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.system2ToggleButton.TemperatureTitle = szTemperatureTitle;
            this.system2ToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_2;
            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.cpuToggleButton.TemperatureTitle = szTemperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.pcieX16ToggleButton.TemperatureTitle = szTemperatureTitle;
            this.pcieX16ToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = true;

            // VRM and PCH take numbers 4 and 5 even when their position argument is None and the
            // button is hidden further down, so the numbers of the other inputs never shift.
            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.vrmToggleButton.TemperatureTitle = szTemperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.pchToggleButton.TemperatureTitle = szTemperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;

            // The first four buttons are always shown in this layout; each Visibility is written
            // only when it is not already Visible.
            if (this.system1ToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                this.system1ToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
            if (this.system2ToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                this.system2ToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
            if (this.cpuToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                this.cpuToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
            if (this.pcieX16ToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                this.pcieX16ToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
            // A None VRM position hands the button to HideUnusedTemperatureToggleButton, but the
            // title, number and enabled state set above stay on it.
            if (MotherboardLayoutComponentPositions.None != vrmMotherboardLayoutPosition)
            {
                if (this.vrmToggleButton.Visibility != System.Windows.Visibility.Visible)
                {
                    this.vrmToggleButton.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                HideUnusedTemperatureToggleButton(this.vrmToggleButton);
            }
            // Same rule for PCH: None hides it and any other value shows it.
            if (MotherboardLayoutComponentPositions.None != pchMotherboardLayoutPosition)
            {
                if (this.pchToggleButton.Visibility != System.Windows.Visibility.Visible)
                {
                    this.pchToggleButton.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                HideUnusedTemperatureToggleButton(this.pchToggleButton);
            }

            // EC1, EC2 and the second PCIe x16 input are outside this six-input layout. They are
            // disabled, cleared of EC control and hidden, and the VGA and Misc buttons are hidden
            // too.
            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;

            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;

            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;

            HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            HideButton4VGA();
            HideButton4Misc();

            // Fixed canvas coordinates in the picture's units. Unlike the other two methods,
            // nothing here goes through TemperatureCoordinateAssistant or ComponentPosition.
            Canvas.SetLeft(this.system1ToggleButton, 30.0d);
            Canvas.SetTop(this.system1ToggleButton, 490.0d);

            Canvas.SetLeft(this.cpuToggleButton, 220.0d);
            Canvas.SetTop(this.cpuToggleButton, 150.0d);

            Canvas.SetLeft(this.pcieX16ToggleButton, 120.0d);
            Canvas.SetTop(this.pcieX16ToggleButton, 328.0d);

            // Only FrontOfCPU moves the VRM button, to (220, 20). Every other value, None
            // included, gives (30, 150).
            switch (vrmMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(this.vrmToggleButton, 220.0d);
                    Canvas.SetTop(this.vrmToggleButton, 20.0d);
                    break;
                default:
                    Canvas.SetLeft(this.vrmToggleButton, 30.0d);
                    Canvas.SetTop(this.vrmToggleButton, 150.0d);
                    break;
            }

            // PCH is placed at (330, 400) whatever its position argument, which here only affects
            // visibility.
            Canvas.SetLeft(this.pchToggleButton, 330.0d);
            Canvas.SetTop(this.pchToggleButton, 400.0d);

            // System2 sits on the same row as system1 (y 490), further to the right.
            Canvas.SetLeft(this.system2ToggleButton, 380.0d);
            Canvas.SetTop(this.system2ToggleButton, 490.0d);
        }

        /// <summary>
        /// Nine-input ATX layout split into two groups by bEnableIt8686. System1, PCH, CPU, first
        /// PCIe x16, VRM and EC1 are not under EC control and are enabled when the flag is true.
        /// Second PCIe x16, EC2 and system2 are under EC control and are enabled only when it is
        /// false. So exactly one group is usable at a time, and the same flag goes to the VGA and
        /// Misc helpers.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount9ATX4MGID9XXX09XX(
            bool bEnableIt8686,
            MotherboardLayoutComponentPositions pchMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions ec1MotherboardLayoutPosition,
            MotherboardLayoutComponentPositions ec2MotherboardLayoutPosition)
        {
            // Numbers follow the block order: system1 0, PCH 1, CPU 2, PCIe x16 3, VRM 4, EC1 5,
            // second PCIe x16 6. EC2 takes 7 only when its position is not None, so system2 ends
            // up as 8 or 7.
            int nTemperarureIndex = 0;
            string szTemperatureTitle = string.Empty;

            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.system1ToggleButton.TemperatureTitle = szTemperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            // IsEnabled follows the flag directly for the non-EC group.
            this.system1ToggleButton.IsEnabled = bEnableIt8686;
            // ComponentPosition is stored on each button so the placement pass at the end can look
            // up its point from the button itself.
            this.system1ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;

            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            // PCH takes number 1 even when its position is None. It is hidden further down, but
            // its number is still used up.
            this.pchToggleButton.TemperatureTitle = szTemperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = bEnableIt8686;
            this.pchToggleButton.ComponentPosition = pchMotherboardLayoutPosition;

            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.cpuToggleButton.TemperatureTitle = szTemperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = bEnableIt8686;
            this.cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;

            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.pcieX16ToggleButton.TemperatureTitle = szTemperatureTitle;
            this.pcieX16ToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = bEnableIt8686;
            this.pcieX16ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCIEX16;

            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.vrmToggleButton.TemperatureTitle = szTemperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = bEnableIt8686;
            this.vrmToggleButton.ComponentPosition = vrmMotherboardLayoutPosition;


            // EC1 belongs to the non-EC group: ECControlStatus false and enabled with the flag.
            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.ec1ToggleButton.TemperatureTitle = szTemperatureTitle;
            this.ec1ToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.ec1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.EC_1;
            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = bEnableIt8686;
            this.ec1ToggleButton.ComponentPosition = ec1MotherboardLayoutPosition;


            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.pcie2ndX16ToggleButton.TemperatureTitle = szTemperatureTitle;
            this.pcie2ndX16ToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.pcie2ndX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_2;
            // From here on the inputs are flagged for EC control and their enabled state is the
            // inverse of the flag. For example, with bEnableIt8686 true they are shown but
            // disabled.
            this.pcie2ndX16ToggleButton.ECControlStatus = true;
            this.pcie2ndX16ToggleButton.IsEnabled = !bEnableIt8686;
            this.pcie2ndX16ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCIEX16_2;

            // Without an EC2 position, EC2 is skipped entirely: it takes no number, and its title,
            // number, state and ComponentPosition keep whatever they held before this call.
            if (MotherboardLayoutComponentPositions.None != ec2MotherboardLayoutPosition)
            {
                RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
                this.ec2ToggleButton.TemperatureTitle = szTemperatureTitle;
                this.ec2ToggleButton.TemperatureInputIndex = nTemperarureIndex++;
                this.ec2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.EC_2;
                this.ec2ToggleButton.ECControlStatus = true;
                this.ec2ToggleButton.IsEnabled = !bEnableIt8686;
                this.ec2ToggleButton.ComponentPosition = ec2MotherboardLayoutPosition;
            }

            // System2 takes the next free number after EC1, second PCIe x16 and, if present, EC2:
            // 8 with EC2, 7 without.
            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.system2ToggleButton.TemperatureTitle = szTemperatureTitle;
            this.system2ToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_2;
            this.system2ToggleButton.ECControlStatus = true;
            this.system2ToggleButton.IsEnabled = !bEnableIt8686;
            this.system2ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH;

            Point ptNew;
            // The form factor is fixed to ATX for every coordinate lookup in this method.
            MotherboardFormFactors mb = MotherboardFormFactors.ATX;
            // The VGA and Misc buttons are placed through their own helpers. Their points come
            // from the PCIe x16 slot and from the left side of the 24-pin ATX power connector, and
            // the enable flag is passed along.
            ptNew = TemperatureCoordinateAssistant.To(mb, MotherboardLayoutComponentPositions.PCIEX16Slot);
            ChangePosition4VGA(bEnableIt8686, ptNew.X, ptNew.Y);
            ptNew = TemperatureCoordinateAssistant.To(mb, MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin3);
            ChangePosition4Misc(bEnableIt8686, ptNew.X, ptNew.Y);

            // Every button is made visible except PCH and EC2, which are hidden when their
            // position argument is None.
            if (this.system1ToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                this.system1ToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
            if (MotherboardLayoutComponentPositions.None != pchMotherboardLayoutPosition)
            {
                if (this.pchToggleButton.Visibility != System.Windows.Visibility.Visible)
                {
                    this.pchToggleButton.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                HideUnusedTemperatureToggleButton(this.pchToggleButton);
            }
            if (this.cpuToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                this.cpuToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
            if (this.pcieX16ToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                this.pcieX16ToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
            if (this.vrmToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                this.vrmToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
            // EC1 and second PCIe x16 are shown in both flag states; the flag shows up only in
            // their enabled state.
            if (this.ec1ToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                this.ec1ToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
            if (this.pcie2ndX16ToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                this.pcie2ndX16ToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
            if (MotherboardLayoutComponentPositions.None != ec2MotherboardLayoutPosition)
            {
                if (this.ec2ToggleButton.Visibility != System.Windows.Visibility.Visible)
                {
                    this.ec2ToggleButton.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            }
            if (this.system2ToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                this.system2ToggleButton.Visibility = System.Windows.Visibility.Visible;
            }

            // Each button is placed at the point TemperatureCoordinateAssistant.To gives for its
            // stored ComponentPosition on ATX.
            ptNew = TemperatureCoordinateAssistant.To(mb, this.system1ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.system1ToggleButton, ptNew.X);
            Canvas.SetTop(this.system1ToggleButton, ptNew.Y);

            // PCH's point is looked up from its ComponentPosition even when None was passed and
            // the button is hidden.
            ptNew = TemperatureCoordinateAssistant.To(mb, this.pchToggleButton.ComponentPosition);
            Canvas.SetLeft(this.pchToggleButton, ptNew.X);
            Canvas.SetTop(this.pchToggleButton, ptNew.Y);

            ptNew = TemperatureCoordinateAssistant.To(mb, this.cpuToggleButton.ComponentPosition);
            Canvas.SetLeft(this.cpuToggleButton, ptNew.X);
            Canvas.SetTop(this.cpuToggleButton, ptNew.Y);

            ptNew = TemperatureCoordinateAssistant.To(mb, this.pcieX16ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.pcieX16ToggleButton, ptNew.X);
            Canvas.SetTop(this.pcieX16ToggleButton, ptNew.Y);

            ptNew = TemperatureCoordinateAssistant.To(mb, this.vrmToggleButton.ComponentPosition);
            Canvas.SetLeft(this.vrmToggleButton, ptNew.X);
            Canvas.SetTop(this.vrmToggleButton, ptNew.Y);

            ptNew = TemperatureCoordinateAssistant.To(mb, this.ec1ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.ec1ToggleButton, ptNew.X);
            Canvas.SetTop(this.ec1ToggleButton, ptNew.Y);
            // Dock.Left is set only for FrontOfCPU. Nothing else here assigns DockPosition, so any
            // other position keeps the dock the button already had.
            if (this.ec1ToggleButton.ComponentPosition == MotherboardLayoutComponentPositions.FrontOfCPU)
            {
                this.ec1ToggleButton.DockPosition = Dock.Left;
            }

            ptNew = TemperatureCoordinateAssistant.To(mb, this.pcie2ndX16ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.pcie2ndX16ToggleButton, ptNew.X);
            Canvas.SetTop(this.pcie2ndX16ToggleButton, ptNew.Y);

            // EC2 is placed from its ComponentPosition even when it was skipped above; in that
            // case the value is the one left by an earlier call.
            ptNew = TemperatureCoordinateAssistant.To(mb, this.ec2ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.ec2ToggleButton, ptNew.X);
            Canvas.SetTop(this.ec2ToggleButton, ptNew.Y);
            if (this.ec2ToggleButton.ComponentPosition == MotherboardLayoutComponentPositions.FrontOfCPU)
            {
                this.ec2ToggleButton.DockPosition = Dock.Left;
            }

            ptNew = TemperatureCoordinateAssistant.To(mb, this.system2ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.system2ToggleButton, ptNew.X);
            Canvas.SetTop(this.system2ToggleButton, ptNew.Y);
        }

        /// <summary>
        /// Six-input layout for a form factor chosen by the caller, where the counter advances only
        /// for sensors that exist: a None position argument hides the button and skips its number.
        /// For example, with no PCH position, system1 is 0, CPU 1, PCIe x16 2, VRM 3 and system2 4.
        /// Every input that is present is enabled and none is under EC control.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount6ATX4MGID9XXX06XX(
            MotherboardFormFactors newFormFactor,
            MotherboardLayoutComponentPositions pchMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions pciX16MotherboardLayoutPosition,
            MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions system2MotherboardLayoutPosition)
        {
            int nTemperarureIndex = 0;
            string szTemperatureTitle = string.Empty;
            // The caller's form factor is used for every coordinate lookup below, instead of the
            // fixed ATX of the nine-input method.
            MotherboardFormFactors mb = newFormFactor;
            Point newPoint;

            // System1 and CPU are always numbered, enabled and shown; the other four depend on
            // their arguments.
            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.system1ToggleButton.TemperatureTitle = szTemperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;
            // System1 is always anchored in front of the last PCIe slot, whatever the board.
            this.system1ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;
            if (this.system1ToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                this.system1ToggleButton.Visibility = System.Windows.Visibility.Visible;
            }

            // When PCH is skipped it is only hidden, so its title, number and ComponentPosition
            // keep earlier values.
            if (MotherboardLayoutComponentPositions.None != pchMotherboardLayoutPosition)
            {
                RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
                this.pchToggleButton.TemperatureTitle = szTemperatureTitle;
                this.pchToggleButton.TemperatureInputIndex = nTemperarureIndex++;
                this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
                this.pchToggleButton.ECControlStatus = false;
                this.pchToggleButton.IsEnabled = true;
                this.pchToggleButton.ComponentPosition = pchMotherboardLayoutPosition;
                if (this.pchToggleButton.Visibility != System.Windows.Visibility.Visible)
                {
                    this.pchToggleButton.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                HideUnusedTemperatureToggleButton(this.pchToggleButton);
            }

            // CPU takes the next free number: 2 when PCH is present, 1 when it is not.
            RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
            this.cpuToggleButton.TemperatureTitle = szTemperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = nTemperarureIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;
            this.cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;
            if (this.cpuToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                this.cpuToggleButton.Visibility = System.Windows.Visibility.Visible;
            }

            // Here the first PCIe x16 position comes from the caller and may be None, unlike the
            // other layouts where this input is always present.
            if (MotherboardLayoutComponentPositions.None != pciX16MotherboardLayoutPosition)
            {
                RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
                this.pcieX16ToggleButton.TemperatureTitle = szTemperatureTitle;
                this.pcieX16ToggleButton.TemperatureInputIndex = nTemperarureIndex++;
                this.pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
                this.pcieX16ToggleButton.ECControlStatus = false;
                this.pcieX16ToggleButton.IsEnabled = true;
                this.pcieX16ToggleButton.ComponentPosition = pciX16MotherboardLayoutPosition;

                if (this.pcieX16ToggleButton.Visibility != System.Windows.Visibility.Visible)
                {
                    this.pcieX16ToggleButton.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);
            }

            if (MotherboardLayoutComponentPositions.None != vrmMotherboardLayoutPosition)
            {
                RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
                this.vrmToggleButton.TemperatureTitle = szTemperatureTitle;
                this.vrmToggleButton.TemperatureInputIndex = nTemperarureIndex++;
                this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
                this.vrmToggleButton.ECControlStatus = false;
                this.vrmToggleButton.IsEnabled = true;
                this.vrmToggleButton.ComponentPosition = vrmMotherboardLayoutPosition;
                if (this.vrmToggleButton.Visibility != System.Windows.Visibility.Visible)
                {
                    this.vrmToggleButton.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                HideUnusedTemperatureToggleButton(this.vrmToggleButton);
            }

            // The system2 button is reused for the VSOC input and docked to the left. Its position
            // comes from the caller, and a None position hides it without giving it a number.
            if (MotherboardLayoutComponentPositions.None != system2MotherboardLayoutPosition)
            {
                RetrieveTemperatureTitle(nTemperarureIndex, out szTemperatureTitle);
                this.system2ToggleButton.TemperatureTitle = szTemperatureTitle;
                this.system2ToggleButton.TemperatureInputIndex = nTemperarureIndex++;
                this.system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.VSOC;
                this.system2ToggleButton.ECControlStatus = false;
                this.system2ToggleButton.IsEnabled = true;
                this.system2ToggleButton.ComponentPosition = system2MotherboardLayoutPosition;
                this.system2ToggleButton.DockPosition = Dock.Left;
                if (this.system2ToggleButton.Visibility != System.Windows.Visibility.Visible)
                {
                    this.system2ToggleButton.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                HideUnusedTemperatureToggleButton(this.system2ToggleButton);
            }

            // EC1, EC2 and the second PCIe x16 input are disabled, cleared of EC control and
            // hidden, and so are the VGA and Misc buttons. None of them takes a number here.
            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;

            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;

            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;

            HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            HideButton4VGA();
            HideButton4Misc();

            // A button is moved only if its stored ComponentPosition is not None. This method
            // assigns that value only when the matching argument was not None, so a skipped button
            // is judged by what an earlier call left on it.
            if (MotherboardLayoutComponentPositions.None != this.system1ToggleButton.ComponentPosition)
            {
                newPoint = TemperatureCoordinateAssistant.To(mb, this.system1ToggleButton.ComponentPosition);
                Canvas.SetLeft(this.system1ToggleButton, newPoint.X);
                Canvas.SetTop(this.system1ToggleButton, newPoint.Y);
            }

            if (MotherboardLayoutComponentPositions.None != this.pchToggleButton.ComponentPosition)
            {
                newPoint = TemperatureCoordinateAssistant.To(mb, this.pchToggleButton.ComponentPosition);
                Canvas.SetLeft(this.pchToggleButton, newPoint.X);
                Canvas.SetTop(this.pchToggleButton, newPoint.Y);
            }

            if (MotherboardLayoutComponentPositions.None != this.cpuToggleButton.ComponentPosition)
            {
                newPoint = TemperatureCoordinateAssistant.To(mb, this.cpuToggleButton.ComponentPosition);
                Canvas.SetLeft(this.cpuToggleButton, newPoint.X);
                Canvas.SetTop(this.cpuToggleButton, newPoint.Y);
            }

            if (MotherboardLayoutComponentPositions.None != this.pcieX16ToggleButton.ComponentPosition)
            {
                newPoint = TemperatureCoordinateAssistant.To(mb, this.pcieX16ToggleButton.ComponentPosition);
                Canvas.SetLeft(this.pcieX16ToggleButton, newPoint.X);
                Canvas.SetTop(this.pcieX16ToggleButton, newPoint.Y);
            }

            // VRM is placed from the caller's position through the same form-factor lookup as the
            // others, with no fixed fallback spot as in the first method.
            if (MotherboardLayoutComponentPositions.None != this.vrmToggleButton.ComponentPosition)
            {
                newPoint = TemperatureCoordinateAssistant.To(mb, this.vrmToggleButton.ComponentPosition);
                Canvas.SetLeft(this.vrmToggleButton, newPoint.X);
                Canvas.SetTop(this.vrmToggleButton, newPoint.Y);
            }

            // System2 is placed last, and because it docks left its point marks where the VSOC
            // button hangs off that component.
            if (MotherboardLayoutComponentPositions.None != this.system2ToggleButton.ComponentPosition)
            {
                newPoint = TemperatureCoordinateAssistant.To(mb, this.system2ToggleButton.ComponentPosition);
                Canvas.SetLeft(this.system2ToggleButton, newPoint.X);
                Canvas.SetTop(this.system2ToggleButton, newPoint.Y);
            }
        }
    }
}
