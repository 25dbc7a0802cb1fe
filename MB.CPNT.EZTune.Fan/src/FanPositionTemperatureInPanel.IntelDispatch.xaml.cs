/*
 * Sets up the temperature sensor toggle buttons on the board picture's canvas: which sensor input
 * index and title each button shows, whether it is enabled, shown or hidden, and where it sits.
 * The Intel entry point parses the board description's group number and sends listed group values
 * to per-group layout selectors. Any other value goes to a generic selector that picks a layout
 * from the description's temperature input count. The three-input layouts number the system, PCH
 * and CPU inputs in a fixed order, while the graphics card and memory buttons get their index from
 * a device-type lookup and are shown only when that hardware is detected. All layout methods write
 * to the same shared button fields, so the last one called decides what is on screen, and the
 * selectors report false instead of throwing when no layout applies.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.Components;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.AMD;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using MB.CPNT.EZTune.Message;
using MB.CPNT.EZTune.Utilities.Temperature;

namespace MB.CPNT.EZTune.Fan
{
    public partial class FanPositionTemperatureInPanel
    {
        /// <summary>
        /// Three-sensor layout with fixed canvas coordinates. It does not touch ComponentPosition,
        /// so each button keeps whatever position value an earlier layout left on it.
        /// </summary>
        private void ChangePosition4TemperatureInputCount3MicroATX()
        {
            // Running input index: each of the three blocks below reads a title for the current
            // value and then post-increments it, so system1, PCH and CPU get inputs 0, 1 and 2 in
            // that order.
            var nTemperatureInputIndex = 0;
            var strTemperatureTitle = string.Empty;

            // The title must be fetched before the increment on the next assignment, so the title
            // and the stored index refer to the same input. Swapping the order would pair the
            // title of input 0 with index 1.
            RetrieveTemperatureTitle(nTemperatureInputIndex, out strTemperatureTitle);
            {
                this.system1ToggleButton.TemperatureTitle = strTemperatureTitle;

                // Post-increment stores 0 here and leaves 1 for the PCH block. Reordering the
                // blocks changes which sensor each button reads.
                this.system1ToggleButton.TemperatureInputIndex = nTemperatureInputIndex++;
                this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;

                // The three board sensors run with ECControlStatus false, whereas the graphics
                // card and memory buttons set it to true when they are used.
                this.system1ToggleButton.ECControlStatus = false;
                this.system1ToggleButton.IsEnabled = true;
            }

            RetrieveTemperatureTitle(nTemperatureInputIndex, out strTemperatureTitle);
            {
                this.pchToggleButton.TemperatureTitle = strTemperatureTitle;

                this.pchToggleButton.TemperatureInputIndex = nTemperatureInputIndex++;
                this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;

                this.pchToggleButton.ECControlStatus = false;
                this.pchToggleButton.IsEnabled = true;
            }

            RetrieveTemperatureTitle(nTemperatureInputIndex, out strTemperatureTitle);
            {
                this.cpuToggleButton.TemperatureTitle = strTemperatureTitle;

                this.cpuToggleButton.TemperatureInputIndex = nTemperatureInputIndex++;
                this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;

                this.cpuToggleButton.ECControlStatus = false;
                this.cpuToggleButton.IsEnabled = true;
            }

            // Visibility is assigned only when it differs, so a button that is already visible is
            // not set again.
            if (this.system1ToggleButton.Visibility != Visibility.Visible) this.system1ToggleButton.Visibility = Visibility.Visible;
            if (this.pchToggleButton.Visibility != Visibility.Visible) this.pchToggleButton.Visibility = Visibility.Visible;
            if (this.cpuToggleButton.Visibility != Visibility.Visible) this.cpuToggleButton.Visibility = Visibility.Visible;

            // All eight remaining buttons are disabled first, and then each one is hidden, either
            // by the shared helper or by the VGA and misc hide methods below.
            this.vrmToggleButton.IsEnabled = false;
            this.pcieX16ToggleButton.IsEnabled = false;
            this.ec1ToggleButton.IsEnabled = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;
            this.ec2ToggleButton.IsEnabled = false;
            this.system2ToggleButton.IsEnabled = false;
            this.vgaToggleButton.IsEnabled = false;
            this.miscToggleButton.IsEnabled = false;

            // These six buttons go through HideUnusedTemperatureToggleButton, while the VGA and
            // misc buttons use their own hide methods, which also clear ECControlStatus.
            HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.vrmToggleButton);
            HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            HideUnusedTemperatureToggleButton(this.system2ToggleButton);

            // In this layout the graphics card and memory buttons are always hidden, whether or
            // not the hardware is present.
            HideButton4VGA();

            HideButton4Misc();

            // Hard-coded canvas pixels for this layout: system1 at (20, 450), PCH at (340, 400),
            // CPU at (200, 200). They do not depend on the form factor.
            Canvas.SetLeft(this.system1ToggleButton, 20);
            Canvas.SetTop(this.system1ToggleButton, 450);

            Canvas.SetLeft(this.pchToggleButton, 340);
            Canvas.SetTop(this.pchToggleButton, 400);

            Canvas.SetLeft(this.cpuToggleButton, 200);
            Canvas.SetTop(this.cpuToggleButton, 200);
        }

        /// <summary>
        /// Same three sensors and index order as the fixed layout, but each button records a layout
        /// position and its canvas point is looked up from the form factor and that position.
        /// </summary>
        private void ChangePosition4TemperatureInputCount3ATX(Norrano.EnvironmentControl.Common.Mainboard.MotherboardFormFactors newMotherboardFormFactor)
        {
            var nTemperatureInputIndex = 0;
            var strTemperatureTitle = string.Empty;
            Norrano.EnvironmentControl.Common.Mainboard.MotherboardFormFactors formFactor = newMotherboardFormFactor;
            // Starts at (0, 0) and is overwritten by each coordinate lookup below before it is
            // used.
            Point location = new Point();

            RetrieveTemperatureTitle(nTemperatureInputIndex, out strTemperatureTitle);
            {
                this.system1ToggleButton.TemperatureTitle = strTemperatureTitle;

                this.system1ToggleButton.TemperatureInputIndex = nTemperatureInputIndex++;
                this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;

                this.system1ToggleButton.ECControlStatus = false;
                this.system1ToggleButton.IsEnabled = true;
                // Unlike the fixed layout, visibility is set here without first checking the
                // current value.
                this.system1ToggleButton.Visibility = Visibility.Visible;
                // ComponentPosition must be set before the coordinate lookup at the end, because
                // that lookup reads the value back from the button.
                this.system1ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;
            }

            RetrieveTemperatureTitle(nTemperatureInputIndex, out strTemperatureTitle);
            {
                this.pchToggleButton.TemperatureTitle = strTemperatureTitle;

                this.pchToggleButton.TemperatureInputIndex = nTemperatureInputIndex++;
                this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;

                this.pchToggleButton.ECControlStatus = false;
                this.pchToggleButton.IsEnabled = true;
                this.pchToggleButton.Visibility = Visibility.Visible;
                this.pchToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCH;
            }

            RetrieveTemperatureTitle(nTemperatureInputIndex, out strTemperatureTitle);
            {
                this.cpuToggleButton.TemperatureTitle = strTemperatureTitle;

                this.cpuToggleButton.TemperatureInputIndex = nTemperatureInputIndex++;
                this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;

                this.cpuToggleButton.ECControlStatus = false;
                this.cpuToggleButton.IsEnabled = true;
                this.cpuToggleButton.Visibility = Visibility.Visible;
                this.cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;
            }

            // The other eight buttons are disabled and hidden exactly as in the fixed three-sensor
            // layout.
            this.vrmToggleButton.IsEnabled = false;
            this.pcieX16ToggleButton.IsEnabled = false;
            this.ec1ToggleButton.IsEnabled = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;
            this.ec2ToggleButton.IsEnabled = false;
            this.system2ToggleButton.IsEnabled = false;
            this.vgaToggleButton.IsEnabled = false;
            this.miscToggleButton.IsEnabled = false;

            HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.vrmToggleButton);
            HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            HideUnusedTemperatureToggleButton(this.system2ToggleButton);

            HideButton4VGA();

            HideButton4Misc();

            // Each point comes from the pair (form factor, button's ComponentPosition), so a
            // different form factor moves all three buttons without touching this method.
            location = TemperatureCoordinateAssistant.To(formFactor, this.system1ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.system1ToggleButton, location.X);
            Canvas.SetTop(this.system1ToggleButton, location.Y);

            location = TemperatureCoordinateAssistant.To(formFactor, this.pchToggleButton.ComponentPosition);
            Canvas.SetLeft(this.pchToggleButton, location.X);
            Canvas.SetTop(this.pchToggleButton, location.Y);

            location = TemperatureCoordinateAssistant.To(formFactor, this.cpuToggleButton.ComponentPosition);
            Canvas.SetLeft(this.cpuToggleButton, location.X);
            Canvas.SetTop(this.cpuToggleButton, location.Y);
        }

        /// <summary>
        /// Sets up the graphics card button at caller-supplied canvas coordinates. When
        /// bEnableIt8686 is true, the button is configured but disabled.
        /// </summary>
        private void ChangePosition4VGA(bool bEnableIt8686, double canvasLeft, double canvasTop)
        {
            var nTemperatureInputIndex = 0;
            var strTemperatureTitle = string.Empty;

            // The index is not part of the 0, 1, 2 run. It is derived from the VGA device type and
            // slot 0, so this button works the same whichever board layout called it.
            nTemperatureInputIndex = ToVgaTemperatureInputIndex(ProductDeviceTypes.VGA, 0);
            RetrieveTemperatureTitle(nTemperatureInputIndex, out strTemperatureTitle);
            {
                this.vgaToggleButton.TemperatureTitle = strTemperatureTitle;

                this.vgaToggleButton.TemperatureInputIndex = nTemperatureInputIndex;
                this.vgaToggleButton.TemperatureInputPosition = TemperatureInputPositions.GraphicsCard;

                // EC control is turned on here, and HideButton4VGA turns it off again.
                this.vgaToggleButton.ECControlStatus = true;
                // Enabled is the inverse of the flag: true gives a disabled button, false gives an
                // enabled one.
                this.vgaToggleButton.IsEnabled = (bEnableIt8686 == true) ? false : true;
                // This position value is stored on the button only. The placement below uses the
                // coordinates passed in.
                this.vgaToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCIEX16Slot;
            }

            // Shown only when a graphics card is detected. Otherwise the shared helper hides it,
            // but the title, index, EC status and enabled state set above stay in place.
            if (CheckGpuCardExist() == true)
            {
                this.vgaToggleButton.Visibility = Visibility.Visible;
            }
            else
            {
                HideUnusedTemperatureToggleButton(this.vgaToggleButton);
            }

            // Coordinates are applied even when the button was hidden, so it is already placed if
            // it is shown later.
            Canvas.SetLeft(this.vgaToggleButton, canvasLeft);
            Canvas.SetTop(this.vgaToggleButton, canvasTop);
        }

        /// <summary>
        /// Turns the graphics card button fully off: EC control cleared, disabled and hidden. It is
        /// used by the three-sensor layouts, which never show this button.
        /// </summary>
        private void HideButton4VGA()
        {
            this.vgaToggleButton.ECControlStatus = false;
            this.vgaToggleButton.IsEnabled = false;

            // WPF Hidden keeps the element in layout but does not draw it. Visibility is assigned
            // only when it differs, so an already hidden button is left alone.
            if (this.vgaToggleButton.Visibility != Visibility.Hidden) this.vgaToggleButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// True only when Visibility is exactly Hidden. A Collapsed button returns false.
        /// </summary>
        private bool CheckHideButton4VGA()
        {
            return (this.vgaToggleButton.Visibility == Visibility.Hidden);
        }

        /// <summary>
        /// Same pattern as the graphics card setup, applied to the memory sensor button:
        /// caller-supplied coordinates, and a true bEnableIt8686 leaves it disabled.
        /// </summary>
        private void ChangePosition4Misc(bool bEnableIt8686, double canvasLeft, double canvasTop)
        {
            var nTemperatureInputIndex = 0;
            var strTemperatureTitle = string.Empty;

            // The index comes from the MemorySPD device type at slot 0 through the same lookup the
            // VGA button uses, not from the running board-sensor index.
            nTemperatureInputIndex = ToVgaTemperatureInputIndex(ProductDeviceTypes.MemorySPD, 0);
            RetrieveTemperatureTitle(nTemperatureInputIndex, out strTemperatureTitle);
            {
                this.miscToggleButton.TemperatureTitle = strTemperatureTitle;

                this.miscToggleButton.TemperatureInputIndex = nTemperatureInputIndex;
                this.miscToggleButton.TemperatureInputPosition = TemperatureInputPositions.Memory;

                this.miscToggleButton.ECControlStatus = true;
                // A true bEnableIt8686 gives a disabled button, and false gives an enabled one.
                this.miscToggleButton.IsEnabled = (bEnableIt8686 == true) ? false : true;
                this.miscToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin3;
            }

            // Shown only when a memory thermal sensor is detected. Otherwise it is hidden, while
            // its other settings stay as set above.
            if (CheckDdrThermalSensorExist() == true)
            {
                this.miscToggleButton.Visibility = Visibility.Visible;
            }
            else
            {
                HideUnusedTemperatureToggleButton(this.miscToggleButton);
            }

            // Placed even when hidden, so showing it later needs no new coordinates.
            Canvas.SetLeft(this.miscToggleButton, canvasLeft);
            Canvas.SetTop(this.miscToggleButton, canvasTop);
        }

        /// <summary>
        /// Counterpart of HideButton4VGA for the memory button: EC control off, disabled, and
        /// hidden if not already hidden.
        /// </summary>
        private void HideButton4Misc()
        {
            this.miscToggleButton.ECControlStatus = false;
            this.miscToggleButton.IsEnabled = false;

            if (this.miscToggleButton.Visibility != Visibility.Hidden) this.miscToggleButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// True only for Visibility.Hidden. A Collapsed button returns false.
        /// </summary>
        private bool CheckHideButton4Misc()
        {
            return (this.miscToggleButton.Visibility == Visibility.Hidden);
        }

        /// <summary>
        /// Entry point for Intel boards. It parses the group number out of the description, matches
        /// it against exact values, and returns whatever the chosen layout selector returns.
        /// </summary>
        private bool ChangePosition4IntelTemperatureInputCount(Norrano.EnvironmentControl.Common.Mainboard.MotherboardFormFactors newFormFactor, Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool bIsProcessed = false;
            // The initial value is replaced by the parse result before the switch reads it.
            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification mbGroupNumber = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGID_0000_0000;

            mbGroupNumber = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupParser.To(newDescription.GroupNumber);
            switch (mbGroupNumber)
            {
                // Values are matched exactly and there are no ranges. A group value that is not
                // listed in any case goes to the generic selector, even if it looks like a listed
                // one.
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x20050809:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x2005080B:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x2008090B:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x2108090B:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x2208090B:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x2308090B:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x2408090B:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x5008090A:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x5108090A:
                    bIsProcessed = ChangePosition4IntelTemperatureInputCount4MGID2XXXXXXX(newDescription);
                    break;
                // Each value in this list has a matching case in the group-7 selector, so this
                // route does not fall through to that selector's default.
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x7106090B:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x7108090B:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x710A090A:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x710A090B:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x7208090B:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x730A090B:
                    bIsProcessed = ChangePosition4IntelTemperatureInputCount4MGID7XXXXXXX(newDescription);
                    break;
                // Each value in this list has a matching case in the group-8 selector, so this
                // route does not fall through to its default.
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x8008090A:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x8008090B:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x800A0909:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x800A090A:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x8108090A:
                case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x810A090A:
                    bIsProcessed = ChangePosition4IntelTemperatureInputCount4MGID8XXXXXXX(newDescription);
                    break;
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGID9008090A:
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGID9008090B:
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGID900A0909:
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGID900A090A:
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGID9108090A:
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGID910A090A:
                    bIsProcessed = ChangePosition4IntelTemperatureInputCount4MGID9XXXXXXX(newDescription);
                    break;
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGIDA008090B:
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGIDA009090B:
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGIDA00A080B:
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGIDA00A090B:
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGIDA00B090B:
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGIDA108090B:
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGIDA10A090B:
                    bIsProcessed = ChangePosition4IntelTemperatureInputCount4MGIDAXXXXXXX(newDescription);
                    break;
                // Only this route passes the form factor on. The per-group selectors take just the
                // description and call the nine-input layout.
                default:
                    bIsProcessed = ChangePosition4IntelTemperatureInputCount4Generic(newFormFactor, newDescription);
                    break;
            }

            return bIsProcessed;
        }

        /// <summary>
        /// Chooses a layout from the description's temperature input count. 9 and 8 use the
        /// nine-input layout, 6 and 5 the six-input layout, 4 the four-input layout and 3 the ATX
        /// three-input layout. Any other count, such as 7 or 0, returns false.
        /// </summary>
        private bool ChangePosition4IntelTemperatureInputCount4Generic(Norrano.EnvironmentControl.Common.Mainboard.MotherboardFormFactors newFormFactor, Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool bIsProcessed = false;
            int nTemperatureInputCount = 0;
            MotherboardLayoutComponentPositions pchPPosition = MotherboardLayoutComponentPositions.PCH;
            // These defaults are the positions passed to the nine-input layout in the 9 and 8
            // cases. Only the 8 and 5 cases change one of them before the call.
            MotherboardLayoutComponentPositions vrmPosition = MotherboardLayoutComponentPositions.RightSideOfCPU;
            MotherboardLayoutComponentPositions ec1Position = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;
            MotherboardLayoutComponentPositions pcie2ndX16Position = MotherboardLayoutComponentPositions.PCIEX16_2;
            MotherboardLayoutComponentPositions ec2Position = MotherboardLayoutComponentPositions.BackOfLastPCIeSlot;
            // Used only by the 6 and 5 cases. The nine-input calls pass the same position as a
            // literal instead.
            MotherboardLayoutComponentPositions systemSubPosition = MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2;

            try
            {
                nTemperatureInputCount = newDescription.TemperatureInputCount;
                switch (nTemperatureInputCount)
                {
                    case 9:
                        // Nine inputs: the EC2 position stays at its default,
                        // BackOfLastPCIeSlot.
                        ChangePosition4TemperatureInputCount9(true, pchPPosition, vrmPosition, ec1Position, pcie2ndX16Position, ec2Position, MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);
                        bIsProcessed = true;
                        break;
                    case 8:
                        // Eight inputs reuse the nine-input layout with the EC2 position set to
                        // None. For example, a count of 8 gives the same call as 9 except that
                        // argument.
                        ec2Position = MotherboardLayoutComponentPositions.None;
                        ChangePosition4TemperatureInputCount9(true, pchPPosition, vrmPosition, ec1Position, pcie2ndX16Position, ec2Position, MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);
                        bIsProcessed = true;
                        break;
                    // Six inputs: the sub-position stays at BottomLeftCornerOfPCH2 and the form
                    // factor is passed through.
                    case 6:
                        ChangePosition4IntelTemperatureInputCount6(newFormFactor, systemSubPosition);
                        bIsProcessed = true;
                        break;
                    case 5:
                        // Five inputs reuse the six-input layout with the sub-position set to
                        // None, just as 8 reuses 9.
                        systemSubPosition = MotherboardLayoutComponentPositions.None;
                        ChangePosition4IntelTemperatureInputCount6(newFormFactor, systemSubPosition);
                        bIsProcessed = true;
                        break;
                    // Four inputs: only the form factor is passed, and the four-input layout
                    // chooses its own positions.
                    case 4:
                        ChangePosition4IntelTemperatureInputCount4(newFormFactor);
                        bIsProcessed = true;
                        break;
                    // Three inputs use the form-factor-driven ATX layout in this file, not the
                    // fixed MicroATX coordinates.
                    case 3:
                        ChangePosition4TemperatureInputCount3ATX(newFormFactor);
                        bIsProcessed = true;
                        break;
                    // Counts without a layout report false, and no buttons are changed by this
                    // method.
                    default:
                        bIsProcessed = false;
                        break;
                }
            }
            catch
            {
                // Any exception from a layout call is swallowed and reported as false. Buttons set
                // before the failure keep their new values.
                bIsProcessed = false;
            }

            return bIsProcessed;
        }

        /// <summary>
        /// Layout selector for the first Intel group list. Only counts 9 and 8 are handled, both
        /// through the nine-input layout, with the VRM at FrontOfCPU and the EC1 sensor at
        /// RightSideOfCPU.
        /// </summary>
        private bool ChangePosition4IntelTemperatureInputCount4MGID2XXXXXXX(Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool bIsProcessed = false;
            int nTemperatureInputCount = 0;
            MotherboardLayoutComponentPositions pchPPosition = MotherboardLayoutComponentPositions.PCH;
            MotherboardLayoutComponentPositions vrmPosition = MotherboardLayoutComponentPositions.FrontOfCPU;
            MotherboardLayoutComponentPositions ec1Position = MotherboardLayoutComponentPositions.RightSideOfCPU;
            MotherboardLayoutComponentPositions pcie2ndX16Position = MotherboardLayoutComponentPositions.PCIEX16_2;
            MotherboardLayoutComponentPositions ec2Position = MotherboardLayoutComponentPositions.BackOfLastPCIeSlot;

            try
            {
                nTemperatureInputCount = newDescription.TemperatureInputCount;
                // Here the count decides, not the group value: every group routed to this method
                // shares the same positions.
                switch (nTemperatureInputCount)
                {
                    case 9:
                        ChangePosition4TemperatureInputCount9(true, pchPPosition, vrmPosition, ec1Position, pcie2ndX16Position, ec2Position, MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);
                        bIsProcessed = true;
                        break;
                    case 8:
                        // As in the generic selector, eight inputs drop the EC2 position to
                        // None and keep the rest.
                        ec2Position = MotherboardLayoutComponentPositions.None;
                        ChangePosition4TemperatureInputCount9(true, pchPPosition, vrmPosition, ec1Position, pcie2ndX16Position, ec2Position, MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);
                        bIsProcessed = true;
                        break;
                    // Counts other than 9 and 8, including 6, 5, 4 and 3, return false here. There
                    // is no form-factor fallback for these groups.
                    default:
                        bIsProcessed = false;
                        break;
                }
            }
            catch
            {
                bIsProcessed = false;
            }

            return bIsProcessed;
        }

        /// <summary>
        /// Layout selector for the second Intel group list. Unlike the first, it ignores the input
        /// count and picks positions by exact group value, always calling the nine-input layout.
        /// </summary>
        private bool ChangePosition4IntelTemperatureInputCount4MGID7XXXXXXX(Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool bIsProcessed = false;
            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification mbGroupNumber = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGID_0000_0000;
            MotherboardLayoutComponentPositions pchPPosition = MotherboardLayoutComponentPositions.PCH;
            MotherboardLayoutComponentPositions vrmPosition = MotherboardLayoutComponentPositions.FrontOfCPU;
            // Defaults used as they stand by the first case. Each later case overwrites both
            // ec1Position and ec2Position before its call.
            MotherboardLayoutComponentPositions ec1Position = MotherboardLayoutComponentPositions.RightSideOfDDR1;
            MotherboardLayoutComponentPositions pcie2ndX16Position = MotherboardLayoutComponentPositions.PCIEX16_2;
            MotherboardLayoutComponentPositions ec2Position = MotherboardLayoutComponentPositions.RightSideOfDDR2;

            try
            {
                // The group number is parsed again here from the same description, because only
                // the description is passed in.
                mbGroupNumber = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupParser.To(newDescription.GroupNumber);
                switch (mbGroupNumber)
                {
                    // These three groups use the defaults: EC1 sensor at RightSideOfDDR1 and
                    // EC2 at RightSideOfDDR2.
                    case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x710A090A:
                    case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x710A090B:
                    case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x730A090B:
                        ChangePosition4TemperatureInputCount9(true, pchPPosition, vrmPosition, ec1Position, pcie2ndX16Position, ec2Position, MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);
                        bIsProcessed = true;
                        break;
                    // EC1 sensor beside the last PCIe slot, with the EC2 sensor left of the
                    // 24-pin power connector.
                    case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x7108090B:
                        ec1Position = MotherboardLayoutComponentPositions.BackOfLastPCIeSlot;
                        ec2Position = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;
                        ChangePosition4TemperatureInputCount9(true, pchPPosition, vrmPosition, ec1Position, pcie2ndX16Position, ec2Position, MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);
                        bIsProcessed = true;
                        break;
                    // Both sensors are placed by the front panel header, using its two position
                    // variants.
                    case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x7208090B:
                        ec1Position = MotherboardLayoutComponentPositions.RightSideOfF_PANEL1;
                        ec2Position = MotherboardLayoutComponentPositions.RightSideOfF_PANEL2;
                        ChangePosition4TemperatureInputCount9(true, pchPPosition, vrmPosition, ec1Position, pcie2ndX16Position, ec2Position, MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);
                        bIsProcessed = true;
                        break;
                    // EC1 sensor left of the PCH, with the EC2 sensor beside the last PCIe
                    // slot.
                    case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x7106090B:
                        ec1Position = MotherboardLayoutComponentPositions.LeftSideOfPCH;
                        ec2Position = MotherboardLayoutComponentPositions.BackOfLastPCIeSlot;
                        ChangePosition4TemperatureInputCount9(true, pchPPosition, vrmPosition, ec1Position, pcie2ndX16Position, ec2Position, MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);
                        bIsProcessed = true;
                        break;
                    // Reached only for a group value not listed above. The Intel dispatcher sends
                    // no such value here.
                    default:
                        bIsProcessed = false;
                        break;
                }
            }
            catch(Exception)
            {
                bIsProcessed = false;
            }

            return bIsProcessed;
        }

        /// <summary>
        /// Layout selector for the third Intel group list. Like the second, it picks positions by
        /// exact group value and always calls the nine-input layout, without reading the input
        /// count.
        /// </summary>
        private bool ChangePosition4IntelTemperatureInputCount4MGID8XXXXXXX(Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool bIsProcessed = false;
            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification mbGroupNumber = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification.MGID_0000_0000;
            MotherboardLayoutComponentPositions pchPPosition = MotherboardLayoutComponentPositions.PCH;
            MotherboardLayoutComponentPositions vrmPosition = MotherboardLayoutComponentPositions.FrontOfCPU;
            MotherboardLayoutComponentPositions ec1Position = MotherboardLayoutComponentPositions.RightSideOfDDR1;
            MotherboardLayoutComponentPositions pcie2ndX16Position = MotherboardLayoutComponentPositions.PCIEX16_2;
            // Both this and ec1Position default to RightSideOfDDR1, and the first case passes them
            // unchanged.
            MotherboardLayoutComponentPositions ec2Position = MotherboardLayoutComponentPositions.RightSideOfDDR1;

            try
            {
                mbGroupNumber = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupParser.To(newDescription.GroupNumber);
                switch (mbGroupNumber)
                {
                    // These two groups take the defaults, so ec1Position and ec2Position are both
                    // RightSideOfDDR1 in this call.
                    case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x800A0909:
                    case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x800A090A:
                        ChangePosition4TemperatureInputCount9(true, pchPPosition, vrmPosition, ec1Position, pcie2ndX16Position, ec2Position, MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);
                        bIsProcessed = true;
                        break;
                    // EC1 sensor left of the 24-pin power connector, with the EC2 sensor left
                    // of the PCH.
                    case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x810A090A:
                        ec1Position = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;
                        ec2Position = MotherboardLayoutComponentPositions.LeftSideOfPCH;
                        ChangePosition4TemperatureInputCount9(true, pchPPosition, vrmPosition, ec1Position, pcie2ndX16Position, ec2Position, MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);
                        bIsProcessed = true;
                        break;
                    // The reverse of the previous case: EC1 sensor left of the PCH, EC2
                    // sensor left of the 24-pin power connector.
                    case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x8008090A:
                    case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x8008090B:
                    case (Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification)0x8108090A:
                        ec1Position = MotherboardLayoutComponentPositions.LeftSideOfPCH;
                        ec2Position = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;
                        ChangePosition4TemperatureInputCount9(true, pchPPosition, vrmPosition, ec1Position, pcie2ndX16Position, ec2Position, MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);
                        bIsProcessed = true;
                        break;
                    // Reached only for an unlisted group value. The Intel dispatcher routes none
                    // here, so through that path this selector always returns true unless the
                    // layout call throws.
                    default:
                        bIsProcessed = false;
                        break;
                }
            }
            catch (Exception)
            {
                // An exception from the nine-input layout is swallowed, and the method returns
                // false.
                bIsProcessed = false;
            }

            return bIsProcessed;
        }
    }
}
