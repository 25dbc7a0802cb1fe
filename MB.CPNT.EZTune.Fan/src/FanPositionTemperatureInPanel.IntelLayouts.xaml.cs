/*
 * Sets up the fan screen's temperature toggle buttons for several Intel board layouts. Each
 * routine gives the buttons it uses consecutive sensor indexes and matching titles, disables and
 * hides the other buttons, then places the visible ones on the canvas. The two group-matching
 * routines parse the description's group number, choose layout positions for the groups they
 * recognise, pass them to ChangePosition4TemperatureInputCount9, and return whether a group
 * matched. The six- and four-input routines get canvas coordinates from the form factor and each
 * button's ComponentPosition, while the mini-ITX routine uses fixed coordinates. Every routine
 * writes the same toggle-button fields, so the routine that runs last decides what the panel
 * shows.
 */
using Norrano;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.IC.Profile;
using MB.CPNT.EZTune.Utilities.Temperature;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// Interaction logic for FanPositionTemperatureInPanel.xaml
    /// </summary>
    public partial class FanPositionTemperatureInPanel : UserControl, IComponentConnector
    {
        /// <summary>
        /// Returns true only when the parsed group is one of the six identifiers listed below,
        /// after passing that group's layout to the nine-input routine. Any other group returns
        /// false and this method changes no buttons. An exception thrown while parsing or during
        /// the nine-input call is caught and also returns false.
        /// </summary>
        bool ChangePosition4IntelTemperatureInputCount4MGID9XXXXXXX(MotherboardGroupIdentificationBasicDescription newDescription)
        {
            // Starts as false because the switch has no default branch, so a group that matches no
            // case falls through and returns false.
            bool result = false;
            MotherboardGroupIdentification newDescriptionMotherboardGroupIdentification;
            // The PCH, VRM and second PCIe x16 positions are never reassigned in this method, so
            // every matched group shares them. Each case sets the EC1 and EC2 positions itself.
            MotherboardLayoutComponentPositions pchMotherboardLayoutPosition = MotherboardLayoutComponentPositions.PCH;
            MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition = MotherboardLayoutComponentPositions.FrontOfCPU;
            MotherboardLayoutComponentPositions ec1MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin2;
            MotherboardLayoutComponentPositions pcieX16_2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.PCIEX16_2;
            MotherboardLayoutComponentPositions ec2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;
            try
            {
                // A parse failure throws into the catch below, so an unrecognised group number
                // gives the same false result as an unlisted group.
                newDescriptionMotherboardGroupIdentification = MotherboardGroupParser.To(newDescription.GroupNumber);

                switch (newDescriptionMotherboardGroupIdentification)
                {
                    // These three groups put the EC1 sensor left of the PCH and the EC2 sensor left
                    // of the 24-pin power connector.
                    case MotherboardGroupIdentification.MGID9008090A:
                    case MotherboardGroupIdentification.MGID9008090B:
                    case MotherboardGroupIdentification.MGID9108090A:
                        ec1MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideOfPCH;
                        ec2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;

                        // The sixth position is passed as a literal here, not as a local, so
                        // neither case in this method can change it. The leading true is passed
                        // the same way in every call in this file.
                        ChangePosition4TemperatureInputCount9(true, pchMotherboardLayoutPosition, vrmMotherboardLayoutPosition, ec1MotherboardLayoutPosition,
                            pcieX16_2MotherboardLayoutPosition, ec2MotherboardLayoutPosition, MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);
                        result = true;
                        break;
                    // These three groups put the EC1 and EC2 sensors beside the memory slots, on
                    // the right side of DDR1 and DDR2.
                    case MotherboardGroupIdentification.MGID900A0909:
                    case MotherboardGroupIdentification.MGID900A090A:
                    case MotherboardGroupIdentification.MGID910A090A:
                        ec1MotherboardLayoutPosition = MotherboardLayoutComponentPositions.RightSideOfDDR1;
                        ec2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.RightSideOfDDR2;

                        ChangePosition4TemperatureInputCount9(true, pchMotherboardLayoutPosition, vrmMotherboardLayoutPosition, ec1MotherboardLayoutPosition,
                            pcieX16_2MotherboardLayoutPosition, ec2MotherboardLayoutPosition, MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);
                        result = true;
                        break;
                };
            }
            catch (Exception)
            {
                result = false;
            }

            return (result);
        }

        /// <summary>
        /// Works like the routine above for a different set of seven group identifiers and returns
        /// false for all other groups or on any exception. The difference is that the system2
        /// position is held in a local, so one group can override it together with the VRM and
        /// second PCIe x16 positions.
        /// </summary>
        bool ChangePosition4IntelTemperatureInputCount4MGIDAXXXXXXX(MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool result = false;
            MotherboardGroupIdentification newDescriptionMotherboardGroupIdentification;
            MotherboardLayoutComponentPositions pchMotherboardLayoutPosition = MotherboardLayoutComponentPositions.PCH;
            MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition = MotherboardLayoutComponentPositions.FrontOfCPU;
            MotherboardLayoutComponentPositions ec1MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin2;
            MotherboardLayoutComponentPositions pcieX16_2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.PCIEX16_2;
            MotherboardLayoutComponentPositions ec2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;
            // These defaults are used as they stand by the first two case lists. Only the
            // single-group case below replaces the VRM, second PCIe x16 and system2 positions.
            MotherboardLayoutComponentPositions system2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2;
            try
            {
                // Parsing is inside the try block, so an invalid group number returns false and
                // does not propagate.
                newDescriptionMotherboardGroupIdentification = MotherboardGroupParser.To(newDescription.GroupNumber);

                switch (newDescriptionMotherboardGroupIdentification)
                {
                    // These four groups place EC1 and EC2 on the right side of DDR1 and DDR2 and
                    // keep every other default.
                    case MotherboardGroupIdentification.MGIDA009090B:
                    case MotherboardGroupIdentification.MGIDA00A090B:
                    case MotherboardGroupIdentification.MGIDA00B090B:
                    case MotherboardGroupIdentification.MGIDA10A090B:
                        ec1MotherboardLayoutPosition = MotherboardLayoutComponentPositions.RightSideOfDDR1;
                        ec2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.RightSideOfDDR2;

                        ChangePosition4TemperatureInputCount9(true, pchMotherboardLayoutPosition, vrmMotherboardLayoutPosition, ec1MotherboardLayoutPosition,
                            pcieX16_2MotherboardLayoutPosition, ec2MotherboardLayoutPosition, system2MotherboardLayoutPosition);
                        result = true;
                        break;
                    // These two groups place EC1 left of the PCH and EC2 left of the 24-pin
                    // connector. The EC2 value repeats the method's default.
                    case MotherboardGroupIdentification.MGIDA008090B:
                    case MotherboardGroupIdentification.MGIDA108090B:
                        ec1MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideOfPCH;
                        ec2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;

                        ChangePosition4TemperatureInputCount9(true, pchMotherboardLayoutPosition, vrmMotherboardLayoutPosition, ec1MotherboardLayoutPosition,
                            pcieX16_2MotherboardLayoutPosition, ec2MotherboardLayoutPosition, system2MotherboardLayoutPosition);
                        result = true;
                        break;
                    // This one group moves the VRM sensor to the right side of the CPU, passes None
                    // for the second PCIe x16 position, and moves the system2 sensor to the lower
                    // left of the CPU. Its EC1 and EC2 assignments repeat the method's defaults, so
                    // only the VRM, second PCIe x16 and system2 positions differ from them.
                    case MotherboardGroupIdentification.MGIDA00A080B:
                        vrmMotherboardLayoutPosition = MotherboardLayoutComponentPositions.RightSideOfCPU;
                        ec1MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin2;
                        pcieX16_2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.None;
                        ec2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;
                        system2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideBottomOfCPU;

                        ChangePosition4TemperatureInputCount9(true, pchMotherboardLayoutPosition, vrmMotherboardLayoutPosition, ec1MotherboardLayoutPosition,
                            pcieX16_2MotherboardLayoutPosition, ec2MotherboardLayoutPosition, system2MotherboardLayoutPosition);
                        result = true;
                        break;
                };
            }
            catch (Exception)
            {
                result = false;
            }

            return (result);
        }

        /// <summary>
        /// Shows five fixed inputs and an optional sixth. The indexes are system1 = 0, PCH = 1, CPU
        /// = 2, first PCIe x16 = 3 and VRM = 4. System2 takes 5 only when its position is not None.
        /// Passing None reduces the panel to five visible inputs and hides system2. The EC, second
        /// PCIe x16, VGA and miscellaneous buttons are always hidden.
        /// </summary>
        void ChangePosition4IntelTemperatureInputCount6(MotherboardFormFactors newMotherboardFormFactor, MotherboardLayoutComponentPositions system2MotherboardLayoutPosition)
        {
            // This counter feeds both the title lookup and TemperatureInputIndex, so the order of
            // the blocks below fixes which sensor index each button reads.
            int temperatureIndex = 0;
            string temperatureTitle = string.Empty;
            MotherboardFormFactors motherboardFormFactor = newMotherboardFormFactor;
            // One Point is reused for every coordinate lookup in the placement step.
            Point point = new Point();

            #region Show All Temperatures
            // The title is fetched before the post-increment, so the title and
            // TemperatureInputIndex refer to the same index. For example, system1 gets title 0 and
            // index 0, and the counter then becomes 1.
            RetrieveTemperatureTitle(temperatureIndex, out temperatureTitle);
            this.system1ToggleButton.TemperatureTitle = temperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = temperatureIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;
            this.system1ToggleButton.Visibility = Visibility.Visible;
            // ComponentPosition is read back in the placement step below, so it must be set here
            // before coordinates are looked up.
            this.system1ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;

            RetrieveTemperatureTitle(temperatureIndex, out temperatureTitle);
            this.pchToggleButton.TemperatureTitle = temperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = temperatureIndex++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;
            this.pchToggleButton.Visibility = Visibility.Visible;
            this.pchToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCH;

            RetrieveTemperatureTitle(temperatureIndex, out temperatureTitle);
            this.cpuToggleButton.TemperatureTitle = temperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = temperatureIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;
            this.cpuToggleButton.Visibility = Visibility.Visible;
            this.cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;

            RetrieveTemperatureTitle(temperatureIndex, out temperatureTitle);
            // In this layout the first PCIe x16 button takes index 3, which pushes VRM to index 4.
            // The four-input routines skip this button, so VRM gets index 3 there.
            this.pcieX16ToggleButton.TemperatureTitle = temperatureTitle;
            this.pcieX16ToggleButton.TemperatureInputIndex = temperatureIndex++;
            this.pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = true;
            this.pcieX16ToggleButton.Visibility = Visibility.Visible;
            this.pcieX16ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCIEX16;

            RetrieveTemperatureTitle(temperatureIndex, out temperatureTitle);
            this.vrmToggleButton.TemperatureTitle = temperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = temperatureIndex++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;
            this.vrmToggleButton.Visibility = Visibility.Visible;
            this.vrmToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfCPU;

            // None is the signal that the board has no second system sensor. In that case no index
            // is used for system2 and the counter stops at 5.
            if (system2MotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                RetrieveTemperatureTitle(temperatureIndex, out temperatureTitle);
                this.system2ToggleButton.TemperatureTitle = temperatureTitle;
                this.system2ToggleButton.TemperatureInputIndex = temperatureIndex++;
                this.system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_2;
                this.system2ToggleButton.ECControlStatus = false;
                this.system2ToggleButton.IsEnabled = true;
                this.system2ToggleButton.Visibility = Visibility.Visible;
                this.system2ToggleButton.ComponentPosition = system2MotherboardLayoutPosition;
            }
            else
            {
                // System2 is hidden here without first clearing its EC control or disabling it,
                // unlike the three buttons handled below.
                HideUnusedTemperatureToggleButton(this.system2ToggleButton);
            }

            // EC control is cleared and the buttons are disabled before they are hidden, so they
            // stay inactive even if something makes them visible again later.
            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;

            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;

            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;
            HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec2ToggleButton);

            // The VGA and miscellaneous buttons are hidden in every layout in this file.
            HideButton4VGA();
            HideButton4Misc();
            #endregion Show All Temperatures

            // Each lookup combines the form factor with the button's stored ComponentPosition, so
            // the same component can land at different coordinates on different board sizes.
            point = TemperatureCoordinateAssistant.To(motherboardFormFactor, this.system1ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.system1ToggleButton, point.X);
            Canvas.SetTop(this.system1ToggleButton, point.Y);

            point = TemperatureCoordinateAssistant.To(motherboardFormFactor, this.pchToggleButton.ComponentPosition);
            Canvas.SetLeft(this.pchToggleButton, point.X);
            Canvas.SetTop(this.pchToggleButton, point.Y);

            point = TemperatureCoordinateAssistant.To(motherboardFormFactor, this.cpuToggleButton.ComponentPosition);
            Canvas.SetLeft(this.cpuToggleButton, point.X);
            Canvas.SetTop(this.cpuToggleButton, point.Y);

            point = TemperatureCoordinateAssistant.To(motherboardFormFactor, this.pcieX16ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.pcieX16ToggleButton, point.X);
            Canvas.SetTop(this.pcieX16ToggleButton, point.Y);

            point = TemperatureCoordinateAssistant.To(motherboardFormFactor, this.vrmToggleButton.ComponentPosition);
            Canvas.SetLeft(this.vrmToggleButton, point.X);
            Canvas.SetTop(this.vrmToggleButton, point.Y);

            // This tests the button's stored ComponentPosition, not the parameter. When the branch
            // above assigned a position, the two agree and the button is placed like the others.
            if (this.system2ToggleButton.ComponentPosition != MotherboardLayoutComponentPositions.None)
            {
                point = TemperatureCoordinateAssistant.To(motherboardFormFactor, this.system2ToggleButton.ComponentPosition);
                Canvas.SetLeft(this.system2ToggleButton, point.X);
                Canvas.SetTop(this.system2ToggleButton, point.Y);
            }
        }

        /// <summary>
        /// Four-input layout for boards placed by form factor. The indexes are system1 = 0, PCH =
        /// 1, CPU = 2 and VRM = 3. The first PCIe x16 button is disabled and hidden along with the
        /// EC, second PCIe x16 and system2 buttons. Coordinates come from the form factor and each
        /// button's ComponentPosition, as in the six-input routine.
        /// </summary>
        void ChangePosition4IntelTemperatureInputCount4(MotherboardFormFactors newMotherboardFormFactor)
        {
            int temperatureIndex = 0;
            string temperatureTitle = string.Empty;
            MotherboardFormFactors motherboardFormFactor = newMotherboardFormFactor;
            Point point = new Point();

            #region Show All Temperatures
            RetrieveTemperatureTitle(temperatureIndex, out temperatureTitle);
            this.system1ToggleButton.TemperatureTitle = temperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = temperatureIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;
            this.system1ToggleButton.Visibility = Visibility.Visible;
            this.system1ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;

            RetrieveTemperatureTitle(temperatureIndex, out temperatureTitle);
            this.pchToggleButton.TemperatureTitle = temperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = temperatureIndex++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;
            this.pchToggleButton.Visibility = Visibility.Visible;
            this.pchToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCH;

            RetrieveTemperatureTitle(temperatureIndex, out temperatureTitle);
            this.cpuToggleButton.TemperatureTitle = temperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = temperatureIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;
            this.cpuToggleButton.Visibility = Visibility.Visible;
            this.cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;

            RetrieveTemperatureTitle(temperatureIndex, out temperatureTitle);
            // Because the PCIe x16 block is absent, VRM receives index 3 here instead of 4 as in
            // the six-input layout.
            this.vrmToggleButton.TemperatureTitle = temperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = temperatureIndex++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;
            this.vrmToggleButton.Visibility = Visibility.Visible;
            this.vrmToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfCPU;

            // All five unused buttons get the same treatment: EC control off, disabled, then
            // hidden.
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = false;

            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;

            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;

            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;

            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = false;
            HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            HideUnusedTemperatureToggleButton(this.system2ToggleButton);

            HideButton4VGA();
            HideButton4Misc();
            #endregion Show All Temperatures

            // The PCH button's DockPosition is set to Dock.Left only in the four-input layouts.
            // The six-input routine leaves it unchanged.
            this.pchToggleButton.DockPosition = Dock.Left;

            // Only the four buttons used in this layout are positioned. The hidden buttons keep
            // whatever canvas coordinates they had before.
            point = TemperatureCoordinateAssistant.To(motherboardFormFactor, this.system1ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.system1ToggleButton, point.X);
            Canvas.SetTop(this.system1ToggleButton, point.Y);

            point = TemperatureCoordinateAssistant.To(motherboardFormFactor, this.pchToggleButton.ComponentPosition);
            Canvas.SetLeft(this.pchToggleButton, point.X);
            Canvas.SetTop(this.pchToggleButton, point.Y);

            point = TemperatureCoordinateAssistant.To(motherboardFormFactor, this.cpuToggleButton.ComponentPosition);
            Canvas.SetLeft(this.cpuToggleButton, point.X);
            Canvas.SetTop(this.cpuToggleButton, point.Y);

            point = TemperatureCoordinateAssistant.To(motherboardFormFactor, this.vrmToggleButton.ComponentPosition);
            Canvas.SetLeft(this.vrmToggleButton, point.X);
            Canvas.SetTop(this.vrmToggleButton, point.Y);
        }

        /// <summary>
        /// Four-input layout for mini-ITX boards, using the same inputs and indexes as the routine
        /// above: system1 = 0, PCH = 1, CPU = 2 and VRM = 3. It takes no form factor and sets no
        /// ComponentPosition. Instead it places the buttons at fixed canvas coordinates, so a
        /// change to the mini-ITX board picture means editing the numbers at the end of this
        /// method.
        /// </summary>
        void ChangePosition4IntelTemperatureInputCount4MiniITX()
        {
            int temperatureIndex = 0;
            string temperatureTitle = string.Empty;

            #region Show All Temperatures
            // As in the other routines, each title is read before the counter advances, so the
            // title and the input index match.
            RetrieveTemperatureTitle(temperatureIndex, out temperatureTitle);
            this.system1ToggleButton.TemperatureTitle = temperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = temperatureIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(temperatureIndex, out temperatureTitle);
            this.pchToggleButton.TemperatureTitle = temperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = temperatureIndex++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(temperatureIndex, out temperatureTitle);
            this.cpuToggleButton.TemperatureTitle = temperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = temperatureIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(temperatureIndex, out temperatureTitle);
            this.vrmToggleButton.TemperatureTitle = temperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = temperatureIndex++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;

            // Visibility is set only when it is not already Visible. The end result is the same as
            // assigning it directly.
            if (this.system1ToggleButton.Visibility != Visibility.Visible)
            {
                this.system1ToggleButton.Visibility = Visibility.Visible;
            }

            if (this.pchToggleButton.Visibility != Visibility.Visible)
            {
                this.pchToggleButton.Visibility = Visibility.Visible;
            }

            if (this.cpuToggleButton.Visibility != Visibility.Visible)
            {
                this.cpuToggleButton.Visibility = Visibility.Visible;
            }

            if (this.vrmToggleButton.Visibility != Visibility.Visible)
            {
                this.vrmToggleButton.Visibility = Visibility.Visible;
            }

            // These buttons are disabled with EC control cleared before hiding, matching the
            // four-input routine.
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = false;

            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;

            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;

            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;

            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = false;
            HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            HideUnusedTemperatureToggleButton(this.system2ToggleButton);

            // VGA and miscellaneous buttons are hidden here too, so the mini-ITX panel shows only
            // the four temperature inputs.
            HideButton4VGA();
            HideButton4Misc();
            #endregion Show All Temperatures

            // These coordinates bypass TemperatureCoordinateAssistant. System1 goes to (30, 430),
            // PCH to (286, 380), CPU to (200, 200) and VRM to (80, 200). CPU and VRM share a top
            // of 200, with VRM 120 units to the left of the CPU.
            this.pchToggleButton.DockPosition = Dock.Left;
            Canvas.SetLeft(this.system1ToggleButton, 30);
            Canvas.SetTop(this.system1ToggleButton, 430);
            Canvas.SetLeft(this.pchToggleButton, 286);
            Canvas.SetTop(this.pchToggleButton, 380);
            Canvas.SetLeft(this.cpuToggleButton, 200);
            Canvas.SetTop(this.cpuToggleButton, 200);
            Canvas.SetLeft(this.vrmToggleButton, 80);
            Canvas.SetTop(this.vrmToggleButton, 200);
        }
    }
}
