/*
 * Places temperature-sensor toggle buttons on the board picture and checks the one that matches a
 * chosen sensor index. The AMD layout methods branch on the group's TemperatureInputCount, and
 * sometimes on the form factor, then pass fixed board positions to shared layout helpers. Those
 * helpers write each button's title, TemperatureInputIndex, position and visibility. The
 * dispatchers return a bool, which is false for counts they do not list or when an exception is
 * caught. Selection starts at HandleOnSelectedIndex, which picks the Intel or AMD path and maps
 * the requested index through RetrieveIndex4TemperatureInputToggleButton. It then calls a selector
 * sized to the input count; the selector finds the first button carrying that index, and the
 * object overload checks that button and unchecks all the others.
 */
using Norrano;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using MB.CPNT.EZTune.EnvironmentControlService;
using MB.CPNT.EZTune.Properties;
using MB.CPNT.EZTune.Utilities;
using MB.CPNT.EZTune.Utilities.Temperature;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using GEnvironmentControlResource = Norrano.EnvironmentControl.Resource;
using GProcessor = Norrano.Processor;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    ///     FanPositionTemperatureInPanel.xaml 的互動邏輯
    /// </summary>
    public partial class FanPositionTemperatureInPanel : UserControl
    {
        #region AMD Change Position Methods

        /// <summary>
        /// Lays out four inputs. system1, cpu, vrm and, when a PCH position is given, pch receive
        /// consecutive sensor indices 0, 1, 2 and 3 in that order. Each title is looked up with the
        /// same index the button receives. The five remaining board buttons are disabled and
        /// hidden, and VGA and misc are hidden through their own helpers. Passing None leaves only
        /// indices 0 to 2 in use and hides the PCH button.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount4MiniITX(MotherboardLayoutComponentPositions pchMotherboardLayoutPosition)
        {
            // Running sensor counter shared by the blocks below. The post-increment on each
            // TemperatureInputIndex line means the title lookup and the index use the same value
            // before it advances. Example: system1 gets 0, cpu 1, vrm 2, pch 3.
            int temperatureInputIndex = 0;
            string newTitle = string.Empty;

            // The title is fetched before the index is bumped on the next lines, so with
            // temperatureInputIndex 0 the title and TemperatureInputIndex both describe input 0.
            RetrieveTemperatureTitle(temperatureInputIndex, out newTitle);
            this.system1ToggleButton.TemperatureTitle = newTitle;
            this.system1ToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;
            // This layout enum is separate from the pixel placement, which is set with
            // Canvas.SetLeft and Canvas.SetTop at the end of the method.
            this.system1ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;
            this.system1ToggleButton.Visibility = Visibility.Visible;

            // temperatureInputIndex is 1 at this point, so the CPU button gets title and index 1.
            RetrieveTemperatureTitle(temperatureInputIndex, out newTitle);
            this.cpuToggleButton.TemperatureTitle = newTitle;
            this.cpuToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;
            this.cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;
            this.cpuToggleButton.Visibility = Visibility.Visible;

            // temperatureInputIndex is 2 at this point, so the VRM button gets title and index 2.
            // With a PCH, it reaches 3 next.
            RetrieveTemperatureTitle(temperatureInputIndex, out newTitle);
            this.vrmToggleButton.TemperatureTitle = newTitle;
            this.vrmToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;
            this.vrmToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfCPU;
            this.vrmToggleButton.Visibility = Visibility.Visible;

            // The PCH button is optional. Only a real position gives it the next index (3), the
            // title for that index and Dock.Left. With None it is hidden, and its
            // TemperatureInputIndex is not assigned here.
            if (pchMotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                RetrieveTemperatureTitle(temperatureInputIndex, out newTitle);
                this.pchToggleButton.TemperatureTitle = newTitle;
                this.pchToggleButton.TemperatureInputIndex = temperatureInputIndex++;
                this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
                this.pchToggleButton.ECControlStatus = false;
                this.pchToggleButton.IsEnabled = true;
                this.pchToggleButton.ComponentPosition = pchMotherboardLayoutPosition;
                this.pchToggleButton.Visibility = Visibility.Visible;
                this.pchToggleButton.DockPosition = Dock.Left;
            }
            else
            {
                this.HideUnusedTemperatureToggleButton(this.pchToggleButton);
            }

            // The five board buttons this layout has no input for have EC control cleared and are
            // disabled. They are then passed to HideUnusedTemperatureToggleButton below, so none
            // of them stays clickable after a larger layout was shown.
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

            this.HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.system2ToggleButton);
            // VGA and misc buttons are hidden through dedicated helpers rather than
            // HideUnusedTemperatureToggleButton.
            this.HideButton4VGA();
            this.HideButton4Misc();

            // Fixed canvas coordinates as (left, top): system1 (30, 430), pch (286, 380), cpu
            // (200, 200), vrm (80, 200). The PCH coordinates are written even when that button was
            // hidden above.
            Canvas.SetLeft(this.system1ToggleButton, 30.0d);
            Canvas.SetTop(this.system1ToggleButton, 430.0d);
            Canvas.SetLeft(this.pchToggleButton, 286.0d);
            Canvas.SetTop(this.pchToggleButton, 380.0d);
            Canvas.SetLeft(this.cpuToggleButton, 200.0d);
            Canvas.SetTop(this.cpuToggleButton, 200.0d);
            Canvas.SetLeft(this.vrmToggleButton, 80.0d);
            Canvas.SetTop(this.vrmToggleButton, 200.0d);
        }

        /// <summary>
        /// Handles only nine-input boards in this group. It forwards one fixed set of positions to
        /// the shared nine-input layout and returns true. Any other count returns false and leaves
        /// the buttons untouched. An exception thrown part-way through the layout is swallowed and
        /// also yields false, so the buttons may be left partly updated.
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount4MGID2XXXXXXX(MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool result = false;

            // Positions are prepared as locals and passed by name; only the PCH2 position is
            // written inline in the call.
            MotherboardLayoutComponentPositions pchPosition = MotherboardLayoutComponentPositions.PCH;
            MotherboardLayoutComponentPositions vrmPosition = MotherboardLayoutComponentPositions.FrontOfCPU;
            MotherboardLayoutComponentPositions ec1Position = MotherboardLayoutComponentPositions.BackOfLastPCIeSlot;
            MotherboardLayoutComponentPositions pcie2ndX16Position = MotherboardLayoutComponentPositions.PCIEX16_2;
            MotherboardLayoutComponentPositions ec2Position = MotherboardLayoutComponentPositions.RightSideOfATXPowerConnector24pin;

            try
            {
                // Exact match only. A board reporting 6 or 10 inputs falls to the else branch and
                // gets no layout from this method.
                if (newDescription.TemperatureInputCount == 9)
                {
                    this.ChangePosition4TemperatureInputCount9(
                        true,
                        pchPosition,
                        vrmPosition,
                        ec1Position,
                        pcie2ndX16Position,
                        ec2Position,
                        MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);

                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch
            {
                // Any exception from the layout call ends here as a plain false, with no logging
                // in this method.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Same nine-input-only pattern as the group 2 method. The only differences are that the
        /// VRM button sits at the right side of the CPU and the EC1 button sits at the front
        /// of the CPU.
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount4MGID3XXXXXXX(MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool result = false;

            MotherboardLayoutComponentPositions pchPosition = MotherboardLayoutComponentPositions.PCH;
            MotherboardLayoutComponentPositions vrmPosition = MotherboardLayoutComponentPositions.RightSideOfCPU;
            MotherboardLayoutComponentPositions ec1Position = MotherboardLayoutComponentPositions.FrontOfCPU;
            MotherboardLayoutComponentPositions pcie2ndX16Position = MotherboardLayoutComponentPositions.PCIEX16_2;
            MotherboardLayoutComponentPositions ec2Position = MotherboardLayoutComponentPositions.RightSideOfATXPowerConnector24pin;

            try
            {
                // Counts other than 9 return false without touching any button.
                if (newDescription.TemperatureInputCount == 9)
                {
                    this.ChangePosition4TemperatureInputCount9(
                        true,
                        pchPosition,
                        vrmPosition,
                        ec1Position,
                        pcie2ndX16Position,
                        ec2Position,
                        MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);

                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch
            {
                // Swallows any failure of the layout call and reports false.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Dispatches group 4 boards by input count. 9, 6 and 5 go to the nine-, six- and
        /// five-input helpers, and 4 goes to the four-input Mini-ITX layout. Every call passes PCH
        /// as None, and the helpers that take a CPU position get RightSideOfCPU. Counts 9, 6, 5 and
        /// 4 return true; any other count, or a caught exception, returns false.
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount4MGID4XXXXXXX(MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool result = false;
            int tempInputCount = 0;

            try
            {
                // The count is read inside the try, so a failing read is also reported as false.
                tempInputCount = newDescription.TemperatureInputCount;

                switch (tempInputCount)
                {
                    // ATX
                    // Type 4_4XX 09_X
                    // Type 4_5XX 11_X
                    // Type 4_6XX 12_X~15_X
                    // Type 4_7XX 18_X
                    // Type 4_8XX 19_X
                    // Type 4_9XX 20_X
                    // Type 4_AXX 15_X
                    case 9:
                        // Nine-input layout with system2 shown and no PCH button position. The
                        // EC1 button goes to the left of the 24-pin power connector and EC2
                        // goes behind the last PCIe slot.
                        this.ChangePosition4AmdTemperatureInputCount9ATX4MGID4XXX09XX(
                            true,
                            MotherboardLayoutComponentPositions.None,
                            MotherboardLayoutComponentPositions.RightSideOfCPU,
                            MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin,
                            MotherboardLayoutComponentPositions.BackOfLastPCIeSlot);

                        result = true;

                        break;


                    // MicroATX
                    // Type 4_5XX 08_X
                    // Type 4_6XX 09_X
                    // Type 4_7XX 11_X
                    // Type 4_8XX 10_X
                    // Type 4_9XX 13_X
                    case 6:
                        // The six-input helper gets no PCH position and places the CPU button at
                        // its right side.
                        this.ChangePosition4AmdTemperatureInputCount6ATX4MGID4XXX06XX(
                            MotherboardLayoutComponentPositions.None,
                            MotherboardLayoutComponentPositions.RightSideOfCPU);

                        result = true;

                        break;


                    // Mini-ITX
                    // New Type 4_7XX 04_X
                    // New Type 4_8XX 04_X
                    // New Type 4_9XX 04_X
                    case 5:
                        // The five-input helper uses the same PCH and CPU positions as the
                        // six-input case.
                        this.ChangePosition4AmdTemperatureInputCount5ATX4MGID4XXX05XX(
                            MotherboardLayoutComponentPositions.None,
                            MotherboardLayoutComponentPositions.RightSideOfCPU);

                        result = true;

                        break;

                    // Mini-ITX
                    // Type 4_4XX 03_X
                    // Type 4_5XX 03_X
                    // Type 4_6XX 03_X
                    case 4:
                        // With PCH as None, the four-input layout numbers only system1 0, cpu 1
                        // and vrm 2 and hides the PCH button.
                        this.ChangePosition4AmdTemperatureInputCount4MiniITX(
                            pchMotherboardLayoutPosition: MotherboardLayoutComponentPositions.None);

                        result = true;

                        break;

                    default:
                        // Unlisted counts, such as 7 or 8, leave the buttons as they were and
                        // report false.
                        result = false;

                        break;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Nine-input-only, like the group 2 method, but with the PCH position set to None. All
        /// other positions match group 2.
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount4MGID5XXXXXXX(MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool result = false;

            try
            {
                if (newDescription.TemperatureInputCount == 9)
                {
                    this.ChangePosition4TemperatureInputCount9(
                        true,
                        MotherboardLayoutComponentPositions.None,
                        MotherboardLayoutComponentPositions.FrontOfCPU,
                        MotherboardLayoutComponentPositions.BackOfLastPCIeSlot,
                        MotherboardLayoutComponentPositions.PCIEX16_2,
                        MotherboardLayoutComponentPositions.RightSideOfATXPowerConnector24pin,
                        MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);

                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Group 6 dispatcher. It follows the group 4 pattern but passes a real PCH position to
        /// every helper, so the PCH button takes part in each layout. The five-input case also
        /// looks at the form factor. It returns false for counts other than 9, 6, 5 and 4 or when
        /// an exception is caught.
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount4MGID6XXXXXXX(
            MotherboardFormFactors newFormFactor,
            MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool result = false;
            int tempInputCount = 0;

            try
            {
                tempInputCount = newDescription.TemperatureInputCount;

                switch (tempInputCount)
                {
                    // ATX
                    // Type 6_0XX 29_X
                    // Type 6_1XX 29_X
                    // Type 6_2XX 25_X
                    // Type 6_3XX 25_X
                    // Type 6_A/6_BXX 27_X
                    case 9:
                        // Same nine-input helper and positions as group 4, except the PCH button
                        // is placed at PCH instead of None.
                        this.ChangePosition4AmdTemperatureInputCount9ATX4MGID4XXX09XX(
                            true,
                            MotherboardLayoutComponentPositions.PCH,
                            MotherboardLayoutComponentPositions.RightSideOfCPU,
                            MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin,
                            MotherboardLayoutComponentPositions.BackOfLastPCIeSlot);

                        result = true;

                        break;


                    // MicroATX
                    // Type 6_3XX 12_X
                    // Type 6_A/6_BXX 12_X
                    case 6:
                        // Six-input layout with the PCH button placed at PCH and the CPU button at
                        // the right side of the CPU.
                        this.ChangePosition4AmdTemperatureInputCount6ATX4MGID4XXX06XX(
                            MotherboardLayoutComponentPositions.PCH,
                            MotherboardLayoutComponentPositions.RightSideOfCPU);

                        result = true;

                        break;


                    // Mini-ITX
                    // New Type 6_2XX 04_X
                    case 5:
                        // Only MiniITX uses the Mini-ITX five-input helper. MicroATX, and any
                        // other form factor, fall to the MicroATX helper. All three branches pass
                        // the same three positions.
                        if (newFormFactor == MotherboardFormFactors.MicroATX)
                        {
                            this.ChangePosition4AmdTemperatureInputCount5MicroATX4MGID6XXX05XX(
                                MotherboardLayoutComponentPositions.PCH,
                                MotherboardLayoutComponentPositions.FrontOfCPU,
                                MotherboardLayoutComponentPositions.RightSideOfCPU);
                        }
                        else if (newFormFactor == MotherboardFormFactors.MiniITX)
                        {
                            this.ChangePosition4AmdTemperatureInputCount5MiniITX4MGID6XXX05XX(
                                MotherboardLayoutComponentPositions.PCH,
                                MotherboardLayoutComponentPositions.FrontOfCPU,
                                MotherboardLayoutComponentPositions.RightSideOfCPU);
                        }
                        else
                        {
                            // Fallback for form factors that are neither MicroATX nor MiniITX,
                            // such as ATX. It uses the MicroATX five-input layout.
                            this.ChangePosition4AmdTemperatureInputCount5MicroATX4MGID6XXX05XX(
                                MotherboardLayoutComponentPositions.PCH,
                                MotherboardLayoutComponentPositions.FrontOfCPU,
                                MotherboardLayoutComponentPositions.RightSideOfCPU);
                        }

                        result = true;

                        break;


                    // Mini-ITX
                    // Type 6_2XX 03_X
                    // Type 6_3XX 03_X
                    // Type 6_A/6_BXX 03_X
                    case 4:
                        // The PCH position is real, so the four-input layout numbers system1 0,
                        // cpu 1, vrm 2 and pch 3.
                        this.ChangePosition4AmdTemperatureInputCount4MiniITX(
                            pchMotherboardLayoutPosition: MotherboardLayoutComponentPositions.PCH);

                        result = true;

                        break;


                    default:
                        result = false;

                        break;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Group 9 dispatcher. Positions are set once as locals; the nine-input case uses the two
        /// power-connector positions, and the six- and five-input cases share the six-input helper.
        /// It returns false for counts other than 9, 6 and 5 or when an exception is caught.
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount4MGID9XXXXXXX(
            MotherboardFormFactors newFormFactor,
            MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool result = false;
            int tempInputCount = 0;

            // Defaults shared by the cases below. Case 5 overwrites the system2 position before
            // using them.
            MotherboardLayoutComponentPositions pchMotherboardLayoutPosition = MotherboardLayoutComponentPositions.PCH;
            MotherboardLayoutComponentPositions pcieX16MotherboardLayoutPosition = MotherboardLayoutComponentPositions.PCIEX16;
            MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition = MotherboardLayoutComponentPositions.RightSideOfCPU;
            MotherboardLayoutComponentPositions system2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.FrontOfCPU;
            MotherboardLayoutComponentPositions ec2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin2;
            MotherboardLayoutComponentPositions ec1MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;

            try
            {
                tempInputCount = newDescription.TemperatureInputCount;

                switch (tempInputCount)
                {
                    // ATX
                    // Type 9_5XX 15_X
                    // Type 9_BXX 15_X
                    case 9:
                        // Only the nine-input helper receives the EC1 and EC2 positions. Both are
                        // placed relative to the 24-pin connector.
                        this.ChangePosition4AmdTemperatureInputCount9ATX4MGID9XXX09XX(
                            true,
                            pchMotherboardLayoutPosition,
                            vrmMotherboardLayoutPosition,
                            ec1MotherboardLayoutPosition,
                            ec2MotherboardLayoutPosition);

                        result = true;

                        break;


                    // MicroATX
                    // Type 9_5XX 08_X
                    // Type 9_BXX 08_X
                    // Type 9_9XX 10_X
                    case 6:
                        // The six-input helper also receives the form factor, so it can vary
                        // placement by board size.
                        this.ChangePosition4AmdTemperatureInputCount6ATX4MGID9XXX06XX(
                            newFormFactor,
                            pchMotherboardLayoutPosition,
                            pcieX16MotherboardLayoutPosition,
                            vrmMotherboardLayoutPosition,
                            system2MotherboardLayoutPosition);

                        break;


                    // Mini-ITX
                    // Type 9_5XX 05_X
                    // Type 9_7XX 05_X
                    // Type 9_AXX 07_X
                    // Type 9_BXX 05_X
                    case 5:
                        // Five-input boards reuse the six-input helper; clearing system2 to None
                        // is the only difference from case 6. Example: count 5 passes pch PCH,
                        // pcieX16 PCIEX16, vrm RightSideOfCPU and system2 None.
                        system2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.None;

                        this.ChangePosition4AmdTemperatureInputCount6ATX4MGID9XXX06XX(
                            newFormFactor,
                            pchMotherboardLayoutPosition,
                            pcieX16MotherboardLayoutPosition,
                            vrmMotherboardLayoutPosition,
                            system2MotherboardLayoutPosition);

                        result = true;

                        break;


                    default:
                        result = false;

                        break;

                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// A narrower variant of the group 9 dispatcher covering 9, 6 and 5. Its five-input case
        /// differs from the group 9 one: it keeps system2 at FrontOfCPU and instead clears the
        /// first x16 position. It returns false for other counts or when an exception is caught.
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount4MGID9XXX05XX(
            MotherboardFormFactors newFormFactor,
            MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool result = false;
            int tempInputCount = 0;

            MotherboardLayoutComponentPositions pchMotherboardLayoutPosition = MotherboardLayoutComponentPositions.PCH;
            MotherboardLayoutComponentPositions pcieX16MotherboardLayoutPosition = MotherboardLayoutComponentPositions.PCIEX16;
            MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition = MotherboardLayoutComponentPositions.RightSideOfCPU;
            MotherboardLayoutComponentPositions system2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.FrontOfCPU;
            MotherboardLayoutComponentPositions ec2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin2;
            MotherboardLayoutComponentPositions ec1MotherboardLayoutPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;

            try
            {
                tempInputCount = newDescription.TemperatureInputCount;

                switch (tempInputCount)
                {
                    // ATX
                    // Type 9_5XX 15_X
                    case 9:
                        // Same nine-input call and positions as the group 9 dispatcher.
                        this.ChangePosition4AmdTemperatureInputCount9ATX4MGID9XXX09XX(
                            true,
                            pchMotherboardLayoutPosition,
                            vrmMotherboardLayoutPosition,
                            ec1MotherboardLayoutPosition,
                            ec2MotherboardLayoutPosition);

                        result = true;

                        break;


                    // MicroATX
                    // Type 9_5XX 08_X
                    case 6:
                        this.ChangePosition4AmdTemperatureInputCount6ATX4MGID9XXX06XX(
                            newFormFactor,
                            pchMotherboardLayoutPosition,
                            pcieX16MotherboardLayoutPosition,
                            vrmMotherboardLayoutPosition,
                            system2MotherboardLayoutPosition);

                        break;


                    // Mini-ITX
                    // Type 9_5XX 05_X
                    case 5:
                        // The VRM and system2 lines reassign the values the locals already hold.
                        // The net change from case 6 is that pcieX16 becomes None, so the first
                        // x16 button gets no board position.
                        vrmMotherboardLayoutPosition = MotherboardLayoutComponentPositions.RightSideOfCPU;
                        pcieX16MotherboardLayoutPosition = MotherboardLayoutComponentPositions.None;
                        system2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.FrontOfCPU;

                        this.ChangePosition4AmdTemperatureInputCount6ATX4MGID9XXX06XX(
                            newFormFactor,
                            pchMotherboardLayoutPosition,
                            pcieX16MotherboardLayoutPosition,
                            vrmMotherboardLayoutPosition,
                            system2MotherboardLayoutPosition);

                        result = true;

                        break;


                    default:
                        result = false;

                        break;

                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        #endregion

        #region Fan Position Temperature Button Selection Methods

        /// <summary>
        /// Radio-style check. Each of the eleven buttons, VGA and misc included, ends checked only
        /// if it is the sender object. A TemperatureToggleButton that is not one of them therefore
        /// leaves all eleven unchecked.
        /// </summary>
        private void SelectTemperatureInputToggleButton(object sender)
        {
            // A null sender or any other type fails the is test and leaves every check state as it
            // was.
            if (!(sender is TemperatureToggleButton))
            {
                return;
            }

            this.system1ToggleButton.IsChecked = this.system1ToggleButton.Equals(sender);
            this.pchToggleButton.IsChecked = this.pchToggleButton.Equals(sender);
            this.cpuToggleButton.IsChecked = this.cpuToggleButton.Equals(sender);
            this.pcieX16ToggleButton.IsChecked = this.pcieX16ToggleButton.Equals(sender);
            this.vrmToggleButton.IsChecked = this.vrmToggleButton.Equals(sender);
            this.ec1ToggleButton.IsChecked = this.ec1ToggleButton.Equals(sender);
            this.pcie2ndX16ToggleButton.IsChecked = this.pcie2ndX16ToggleButton.Equals(sender);
            this.ec2ToggleButton.IsChecked = this.ec2ToggleButton.Equals(sender);
            this.system2ToggleButton.IsChecked = this.system2ToggleButton.Equals(sender);
            this.vgaToggleButton.IsChecked = this.vgaToggleButton.Equals(sender);
            this.miscToggleButton.IsChecked = this.miscToggleButton.Equals(sender);
        }

        /// <summary>
        /// Accepts indices from 0 up to and including
        /// GroupIdentificationDescription.TemperatureInputCount. It scans the nine board buttons in
        /// a fixed order and checks the first whose TemperatureInputIndex equals the request. VGA
        /// and misc are not considered. It returns true only when a button matched.
        /// </summary>
        private bool SelectTemperatureInputToggleButton(int selectedIndex)
        {
            bool result = false;

            if (selectedIndex < 0)
            {
                return result;
            }
            // The test uses > rather than >=, so an index equal to the count passes. Example: with
            // a count of 4, index 4 is accepted and succeeds only if some button holds 4.
            if (selectedIndex > this.GroupIdentificationDescription.TemperatureInputCount)
            {
                return result;
            }

            try
            {
                // Set to true up front so each early return below reports success. It is reset to
                // false when the scan finds nothing.
                result = true;

                // The order of these checks decides the winner if two buttons hold the same
                // TemperatureInputIndex.
                if (this.system1ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.system1ToggleButton);

                    return result;
                }
                if (this.pchToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.pchToggleButton);

                    return result;
                }
                if (this.cpuToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.cpuToggleButton);

                    return result;
                }
                if (this.pcieX16ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.pcieX16ToggleButton);

                    return result;
                }
                if (this.vrmToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.vrmToggleButton);

                    return result;
                }
                if (this.ec1ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.ec1ToggleButton);

                    return result;
                }
                if (this.pcie2ndX16ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.pcie2ndX16ToggleButton);

                    return result;
                }
                if (this.ec2ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.ec2ToggleButton);

                    return result;
                }
                if (this.system2ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.system2ToggleButton);

                    return result;
                }

                // No button carries the requested index, so nothing was checked and the call
                // fails.
                result = false;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Selector used for nine-input boards. Only negative indices are rejected up front. All
        /// eleven buttons are scanned in the same order as the nine-button version, with VGA and
        /// misc last.
        /// </summary>
        private bool SelectTemperatureInputToggleButton10(int selectedIndex)
        {
            bool result = false;

            // There is no upper bound here. An index beyond the assigned inputs returns false
            // unless some button happens to carry that value.
            if (selectedIndex < 0)
            {
                return result;
            }

            try
            {
                result = true;

                if (this.system1ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.system1ToggleButton);

                    return result;
                }
                if (this.pchToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.pchToggleButton);

                    return result;
                }
                if (this.cpuToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.cpuToggleButton);

                    return result;
                }
                if (this.pcieX16ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.pcieX16ToggleButton);

                    return result;
                }
                if (this.vrmToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.vrmToggleButton);

                    return result;
                }
                if (this.ec1ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.ec1ToggleButton);

                    return result;
                }
                if (this.pcie2ndX16ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.pcie2ndX16ToggleButton);

                    return result;
                }
                if (this.ec2ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.ec2ToggleButton);

                    return result;
                }
                if (this.system2ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.system2ToggleButton);

                    return result;
                }
                // VGA and misc are checked only after all nine board buttons, so a board button
                // with the same index takes precedence.
                if (this.vgaToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.vgaToggleButton);

                    return result;
                }
                if (this.miscToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.miscToggleButton);

                    return result;
                }

                result = false;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Six-button selector, also used by the default branches. It rejects indices at or above
        /// GroupIdentificationDescription.TemperatureInputCount but has no lower bound. Example:
        /// with a count of 6, index 5 is scanned and 6 is rejected at once. It scans system1, pch,
        /// cpu, pcieX16, vrm and system2.
        /// </summary>
        private bool SelectTemperatureInputToggleButton6(int selectedIndex)
        {
            bool result = false;

            // A negative index passes this test and then succeeds only if a scanned button holds
            // that same value.
            if (selectedIndex >= GroupIdentificationDescription.TemperatureInputCount)
            {
                return result;
            }

            try
            {
                result = true;

                if (this.system1ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.system1ToggleButton);

                    return result;
                }
                if (this.pchToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.pchToggleButton);

                    return result;
                }
                if (this.cpuToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.cpuToggleButton);

                    return result;
                }
                if (this.pcieX16ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.pcieX16ToggleButton);

                    return result;
                }
                if (this.vrmToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.vrmToggleButton);

                    return result;
                }
                if (this.system2ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.system2ToggleButton);

                    return result;
                }

                result = false;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Four-button selector over system1, pch, cpu and vrm, with the same upper bound as the
        /// six-button one. Example with the four-input layout and a PCH: index 2 skips system1 (0),
        /// pch (3) and cpu (1) and checks vrm.
        /// </summary>
        private bool SelectTemperatureInputToggleButton4(int selectedIndex)
        {
            bool result = false;

            if (selectedIndex >= GroupIdentificationDescription.TemperatureInputCount)
            {
                return result;
            }

            try
            {
                result = true;

                if (this.system1ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.system1ToggleButton);

                    return result;
                }
                if (this.pchToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.pchToggleButton);

                    return result;
                }
                if (this.cpuToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.cpuToggleButton);

                    return result;
                }
                if (this.vrmToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.vrmToggleButton);

                    return result;
                }

                result = false;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Five-button selector. It scans the four-button set plus system2, which is checked last;
        /// pcieX16 is not scanned.
        /// </summary>
        private bool SelectTemperatureInputToggleButton5(int selectedIndex)
        {
            bool result = false;

            if (selectedIndex >= GroupIdentificationDescription.TemperatureInputCount)
            {
                return result;
            }

            try
            {
                result = true;

                if (this.system1ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.system1ToggleButton);

                    return result;
                }
                if (this.pchToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.pchToggleButton);

                    return result;
                }
                if (this.cpuToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.cpuToggleButton);

                    return result;
                }
                if (this.vrmToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.vrmToggleButton);

                    return result;
                }
                if (this.system2ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    this.SelectTemperatureInputToggleButton(this.system2ToggleButton);

                    return result;
                }

                result = false;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Entry point for a new selected index. The processor vendor chooses the Intel or AMD
        /// handler. Any other vendor matches neither case, so the result stays false and no button
        /// changes.
        /// </summary>
        private bool HandleOnSelectedIndex(int newSelectedIndex)
        {
            bool result = false;
            bool isEnabled = false;

            switch (Utilities.Processor.ProcessorBasicInfo.Instance.Vendor)
            {
                case Norrano.Processor.ProcessorVendors.Intel:
                    result = HandleOnIntelSelectedIndex(newSelectedIndex);
                    break;

                case Norrano.Processor.ProcessorVendors.AMD:
                    result = HandleOnAmdSelectedIndex(newSelectedIndex);
                    break;
            }

            // The button display is refreshed only after a successful selection and when
            // FanControlIndex is zero or more. It passes this control's current IsEnabled to the
            // refresh.
            if (result)
            {
                if (this.FanControlIndex >= 0)
                {
                    isEnabled = this.IsEnabled;

                    this.ShowTemperatureToggleButtonBySelfProperty(isEnabled);
                }
            }

            return result;
        }

        /// <summary>
        /// Maps the request through RetrieveIndex4TemperatureInputToggleButton. If the mapped index
        /// is the same, a selector sized by this.TemperatureInputCount checks the button. If it
        /// differs, the mapped value is written to SelectedIndex and this call returns false.
        /// </summary>
        private bool HandleOnIntelSelectedIndex(int newSelectedIndex)
        {
            bool result = false;
            int tempInputIndex = 0;

            try
            {
                RetrieveIndex4TemperatureInputToggleButton(newSelectedIndex, out tempInputIndex);

                // -1 means no button index corresponds to the request. Nothing is selected and the
                // call reports false.
                if (tempInputIndex == -1)
                {
                    return result;
                }

                if (newSelectedIndex == tempInputIndex)
                {
                    // The branch is chosen by this.TemperatureInputCount, while the four- and
                    // six-button selectors check their bound against
                    // GroupIdentificationDescription.TemperatureInputCount.
                    switch (this.TemperatureInputCount)
                    {
                        // Nine inputs use the eleven-button selector, so VGA and misc can be
                        // chosen.
                        case 9:
                            result = this.SelectTemperatureInputToggleButton10(newSelectedIndex);
                            break;

                        #region NotSupportedSituation

                        // Count 3 uses the same six-button selector as the default branch.
                        case 3:
                            result = this.SelectTemperatureInputToggleButton6(newSelectedIndex);
                            break;

                        #endregion

                        case 4:
                            result = this.SelectTemperatureInputToggleButton4(newSelectedIndex);
                            break;

                        // There is no five-input case on this path, so a count of 5 also uses the
                        // six-button selector, which scans pcieX16 but not system2 only after vrm.
                        default:
                            result = this.SelectTemperatureInputToggleButton6(newSelectedIndex);
                            break;
                    }
                }
                else
                {
                    // A different mapped index is handed to SelectedIndex instead of being
                    // selected here. This call stays false, so HandleOnSelectedIndex skips its
                    // display refresh for the original request.
                    SelectedIndex = tempInputIndex;
                }
            }
            catch
            {
                // Exceptions from the mapping or from a selector are swallowed and reported as
                // false.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Same flow as the Intel handler, but with a dedicated five-input branch and no separate
        /// count-3 case. A count of 3 falls to the six-button default.
        /// </summary>
        private bool HandleOnAmdSelectedIndex(int newSelectedIndex)
        {
            bool result = false;
            int tempInputIndex = 0;

            try
            {
                RetrieveIndex4TemperatureInputToggleButton(newSelectedIndex, out tempInputIndex);

                if (tempInputIndex == -1)
                {
                    return result;
                }

                if (newSelectedIndex == tempInputIndex)
                {
                    switch (this.TemperatureInputCount)
                    {
                        case 9:
                            result = this.SelectTemperatureInputToggleButton10(newSelectedIndex);
                            break;

                        case 4:
                            result = this.SelectTemperatureInputToggleButton4(newSelectedIndex);
                            break;

                        // Five-input AMD layouts use the selector that includes system2 and leaves
                        // out pcieX16, unlike the Intel path.
                        case 5:
                            result = this.SelectTemperatureInputToggleButton5(newSelectedIndex);
                            break;

                        default:
                            result = this.SelectTemperatureInputToggleButton6(newSelectedIndex);
                            break;
                    }
                }
                else
                {
                    // As on Intel, the corrected index goes to SelectedIndex and this call reports
                    // false.
                    SelectedIndex = tempInputIndex;
                }
            }
            catch (Exception)
            {
                // Any exception, including one from RetrieveIndex4TemperatureInputToggleButton, is
                // turned into false.
                result = false;
            }

            return result;
        }
    }
}
