/*
 * Shows the board's temperature-sensor toggle buttons and keeps them in step with the panel's
 * state. Dependency-property callbacks react to changes of fan header, selected input, input
 * count, form factor and board number: they decide which buttons are enabled and shown, then
 * rebuild TemperatureInputItems, the index-to-title list a fan curve can choose from. Buttons the
 * panel collapses are recorded by input index in m_temperatureVisibleTable so they can be restored
 * later, while Visibility.Hidden marks an unused input that no show path touches. Visibility must
 * be settled before the list is rebuilt, because the rebuild reads each button's Visibility. A
 * DispatcherTimer tick reads live sensor data and writes temperatures into the visible buttons,
 * caching sensor titles in m_temperatureTitleTable.
 */
using Norrano.Diagnostics;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.Engine.EnvironmentControl.HardwareMonitor;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// Interaction logic for FanPositionTemperatureInPanel.xaml
    /// </summary>
    public partial class FanPositionTemperatureInPanel : UserControl
    {
        #region Intel

        /// <summary>
        /// Maps the input index of the clicked TemperatureToggleButton to the index to select. It
        /// returns -1 when the sender is not such a button or the group reports no inputs. VGA,
        /// second VGA and memory inputs pass through unchanged, and every other index is clamped to
        /// the last onboard input. For example, with TemperatureInputCount 6 an index of 7 becomes
        /// 5, while 3 stays 3.
        /// </summary>
        private void RetrieveIndex4TemperatureInputToggleButton(object sender,
                                                                out int pSelectedIndex4TemperatureInput)
        {
            TemperatureToggleButton temperatureToggleButton = null;
            int temperatureInputIndex = 0;
            int tempSelectedIdx = 0;
            Norrano.EnvironmentControl.Common.ProductDeviceTypes tempProdType = 0;


            pSelectedIndex4TemperatureInput = -1;


            temperatureToggleButton = sender as TemperatureToggleButton;

            if (temperatureToggleButton == null)
            {
                return;
            }

            // With no onboard inputs there is no last index to clamp to, so the -1 result stands.
            if (GroupIdentificationDescription.TemperatureInputCount == 0)
            {
                return;
            }


            temperatureInputIndex = temperatureToggleButton.TemperatureInputIndex;


            // The converter classifies the raw index as a device type, which decides whether the
            // index passes through as an external input or is clamped as an onboard one.
            tempProdType =
                    Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartFanMultiCurveConfigConverter.ToProductDeviceType(temperatureInputIndex);

            switch (tempProdType)
            {
                // VGA's
                case Norrano.EnvironmentControl.Common.ProductDeviceTypes.Vga:
                case Norrano.EnvironmentControl.Common.ProductDeviceTypes.SecondVga:

                // Ddr
                case Norrano.EnvironmentControl.Common.ProductDeviceTypes.Memory:

                    tempSelectedIdx = temperatureInputIndex;
                    break;

                default:

                    if (temperatureInputIndex >=
                        GroupIdentificationDescription.TemperatureInputCount)
                    {
                        tempSelectedIdx = GroupIdentificationDescription.TemperatureInputCount - 1;
                    }
                    else
                    {
                        tempSelectedIdx = temperatureInputIndex;
                    }

                    break;
            }


            pSelectedIndex4TemperatureInput = tempSelectedIdx;
        }

        /// <summary>
        /// Index-to-index form of the mapping above, with different cases. CPU-type indexes are
        /// clamped to the last input, VGA and memory pass through, and any other type falls back to
        /// the last input; this includes second VGA, which the button overload passes through. With
        /// TemperatureInputCount 9, a CPU-type index at or past 9 gives 8, and an unsupported type
        /// gives 8 whatever the source index.
        /// </summary>
        private void RetrieveIndex4TemperatureInputToggleButton(int sourceIndex,
                                                                out int destinationIndex)
        {
            Norrano.EnvironmentControl.Common.ProductDeviceTypes tempProdType = 0;


            destinationIndex = -1;


            if (GroupIdentificationDescription.TemperatureInputCount == 0)
            {
                return;
            }


            tempProdType =
                    Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartFanMultiCurveConfigConverter.ToProductDeviceType(sourceIndex);


            switch (tempProdType)
            {
                // Cpu or System's
                case Norrano.EnvironmentControl.Common.ProductDeviceTypes.Cpu:
                    {
                        if (sourceIndex >=
                            GroupIdentificationDescription.TemperatureInputCount)
                        {
                            destinationIndex = GroupIdentificationDescription.TemperatureInputCount - 1;
                        }
                        else
                        {
                            destinationIndex = sourceIndex;
                        }

                    } break;

                // VGA's or Ddr
                case Norrano.EnvironmentControl.Common.ProductDeviceTypes.Vga:
                case Norrano.EnvironmentControl.Common.ProductDeviceTypes.Memory:
                    {
                        destinationIndex = sourceIndex;
                    } break;

                // Unsupported TemperatureInput

                default:
                    destinationIndex = GroupIdentificationDescription.TemperatureInputCount - 1;
                    break;
            }
        }

        /// <summary>
        /// Dispatches to the board-specific enabling logic by processor vendor; a vendor other than
        /// Intel or AMD leaves every button as it is.
        /// </summary>
        private void EnableTemperatureInputToggleButton(int fanControlIndex)
        {
            switch (MB.CPNT.EZTune.Utilities.Processor.ProcessorBasicInfo.Instance.Vendor)
            {
                case Norrano.Processor.ProcessorVendors.Intel:

                    this.EnableTemperatureInputToggleButton4IntelPlatform(fanControlIndex);

                    break;

                case Norrano.Processor.ProcessorVendors.Amd:

                    EnableTemperatureInputToggleButton4AmdPlatform(fanControlIndex);

                    break;
            }
        }

        /// <summary>
        /// Enable logic for the generic 9-input layout, used for 9-input AMD boards, one 8-input
        /// Intel board number and unmatched 9-input Intel boards. The six it8686 buttons get the
        /// first flag. The five it8792 buttons, including VGA and Misc, are enabled and shown or
        /// disabled and collapsed through the helper.
        /// </summary>
        private void EnableTemperatureInputToggleButton9(int fanControlIndex)
        {
            // it8686 = EC1, it8792 = EC2
            bool bEnableIcIt8686 = false;
            bool bEnableIcIt8792 = false;


            ParseIsEnabled(fanControlIndex,
                           out bEnableIcIt8686,
                           out bEnableIcIt8792);

            // ParseIsEnabled always returns true for the it8686 flag, so these six buttons are
            // enabled for every header.
            this.system1ToggleButton.IsEnabled = bEnableIcIt8686;
            this.pchToggleButton.IsEnabled = bEnableIcIt8686;
            this.cpuToggleButton.IsEnabled = bEnableIcIt8686;
            this.pcieX16ToggleButton.IsEnabled = bEnableIcIt8686;
            this.vrmToggleButton.IsEnabled = bEnableIcIt8686;
            this.ec1ToggleButton.IsEnabled = bEnableIcIt8686;

            EnableTemperatureInputToggleButton4It8792(this.pcie2ndX16ToggleButton,
                                                      bEnableIcIt8792);
            EnableTemperatureInputToggleButton4It8792(this.ec2ToggleButton,
                                                      bEnableIcIt8792);
            EnableTemperatureInputToggleButton4It8792(this.system2ToggleButton,
                                                      bEnableIcIt8792);
            EnableTemperatureInputToggleButton4It8792(this.vgaToggleButton,
                                                      bEnableIcIt8792);
            EnableTemperatureInputToggleButton4It8792(this.miscToggleButton,
                                                      bEnableIcIt8792);
        }

        /// <summary>
        /// Splits fan headers into two groups by index. Headers 0 to 4 use only the it8686 inputs,
        /// and header 5 and above use both chips. For example, fanControlIndex 4 gives (true,
        /// false) and 5 gives (true, true); the it8686 flag is true in both branches.
        /// </summary>
        private void ParseIsEnabled(int fanControlIndex,
                                    out bool pbEnableIt8686,
                                    out bool pbEnableIt8792)
        {
            // it8686 = EC1, it8792 = EC2


            // IC-number = 2 (5-phase)
            if (fanControlIndex < 5)
            {
                pbEnableIt8686 = true;
                pbEnableIt8792 = false;
            }

            // IC-number = 3 (7-phase)
            else
            {
                pbEnableIt8686 = true;
                pbEnableIt8792 = true;
            }
        }

        /// <summary>
        /// Applies the it8792 flag to one button and keeps its visibility in step: disabling
        /// collapses a visible button, and enabling brings a collapsed one back. A Hidden button,
        /// which marks an unused input, is never changed here, so enabling cannot reveal it.
        /// </summary>
        private void EnableTemperatureInputToggleButton4It8792(TemperatureToggleButton targetToggleButton,
                                                               bool bEnableIt8792)
        {
            targetToggleButton.IsEnabled = bEnableIt8792;

            if (!bEnableIt8792)
            {
                // Hide all visible TemperatureToggleButton
                if (targetToggleButton.Visibility == System.Windows.Visibility.Visible)
                {
                    targetToggleButton.Visibility = System.Windows.Visibility.Collapsed;
                }

                return;
            }

            // Bring the temporarily hided TemperatureToggleButton into visible state
            if (targetToggleButton.Visibility == System.Windows.Visibility.Collapsed)
            {
                targetToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Picks the Intel enable routine from the input count and the board number in
        /// HealthNumber. Only counts 8 and 9 are handled. With 8 inputs an unmatched board number
        /// changes nothing, while with 9 inputs it falls back to the generic 9-input routine.
        /// </summary>
        private void EnableTemperatureInputToggleButton4IntelPlatform(int fanControlIndex)
        {
            MotherboardGroupIdentification tmpMsid = MotherboardGroupIdentification.MGID_0000_0000;
            int tmpTemperatureInputCount = this.TemperatureInputCount;

            // IC-number.
            switch (tmpTemperatureInputCount)
            {
                case 8:
                    // HealthNumber is compared as a 64-bit value against the board numbers listed
                    // in the cases below.
                    tmpMsid = (MotherboardGroupIdentification)this.HealthNumber;

                    switch ((UInt64)tmpMsid)
                    {
                        case 0x20050809:
                        case 0x2005080B:
                            EnableTemperatureInputToggleButton84IntelMGID2005080B(fanControlIndex);
                            break;

                        case 0xA00A080B:
                            EnableTemperatureInputToggleButton9(fanControlIndex);
                            break;
                    }

                    break;

                case 9:
                    tmpMsid = (MotherboardGroupIdentification)this.HealthNumber;

                    switch ((UInt64)tmpMsid)
                    {
                        case 0x1006090B:
                            EnableTemperatureInputToggleButton94IntelMGID1006090B(fanControlIndex);
                            break;

                        case 0x4006090B:
                        case 0x4106090B:
                        case 0x6406090B:
                            EnableTemperatureInputToggleButton94IntelMGID4006090B(fanControlIndex);
                            break;

                        default:
                            EnableTemperatureInputToggleButton9(fanControlIndex);
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Same pattern as the generic routine, but the it8792 group starts at header 3 instead of
        /// 5. Only the second PCIe x16, EC2 and System2 buttons are driven, so VGA and Misc keep
        /// whatever state they had. For example, fanControlIndex 2 enables only the it8686 buttons
        /// and collapses those three, while 3 enables and shows them.
        /// </summary>
        private void EnableTemperatureInputToggleButton94IntelMGID1006090B(int fanControlIndex)
        {
            // it8686 = EC1, it8792 = EC2
            bool bEnable4It8686 = false;
            bool bEnable4It8792 = false;

            // IC-number = 2 (5-phase)
            if (fanControlIndex < 3)
            {
                bEnable4It8686 = true;
                bEnable4It8792 = false;
            }

            // IC-number = 3 (7-phase)
            else
            {
                bEnable4It8686 = true;
                bEnable4It8792 = true;
            }


            this.system1ToggleButton.IsEnabled = bEnable4It8686;
            this.pchToggleButton.IsEnabled = bEnable4It8686;
            this.cpuToggleButton.IsEnabled = bEnable4It8686;
            this.pcieX16ToggleButton.IsEnabled = bEnable4It8686;
            this.vrmToggleButton.IsEnabled = bEnable4It8686;
            this.ec1ToggleButton.IsEnabled = bEnable4It8686;

            EnableTemperatureInputToggleButton4It8792(this.pcie2ndX16ToggleButton,
                                                      bEnable4It8792);
            EnableTemperatureInputToggleButton4It8792(this.ec2ToggleButton,
                                                      bEnable4It8792);
            EnableTemperatureInputToggleButton4It8792(this.system2ToggleButton,
                                                      bEnable4It8792);
        }

        /// <summary>
        /// Like the generic 9-input routine, with VGA and Misc in the it8792 group, but the
        /// threshold is header 3. Headers 0 to 2 disable and collapse the five it8792 buttons, and
        /// 3 or above enable and show them.
        /// </summary>
        private void EnableTemperatureInputToggleButton94IntelMGID4006090B(int fanControlIndex)
        {
            // it8686 = EC1, it8792 = EC2
            bool bEnable4It8686 = false;
            bool bEnable4It8792 = false;

            // IC-number = 2 (5-phase)
            if (fanControlIndex < 3)
            {
                bEnable4It8686 = true;
                bEnable4It8792 = false;
            }

            // IC-number = 3 (7-phase)
            else
            {
                bEnable4It8686 = true;
                bEnable4It8792 = true;
            }


            this.system1ToggleButton.IsEnabled = bEnable4It8686;
            this.pchToggleButton.IsEnabled = bEnable4It8686;
            this.cpuToggleButton.IsEnabled = bEnable4It8686;
            this.pcieX16ToggleButton.IsEnabled = bEnable4It8686;
            this.vrmToggleButton.IsEnabled = bEnable4It8686;
            this.ec1ToggleButton.IsEnabled = bEnable4It8686;

            EnableTemperatureInputToggleButton4It8792(this.pcie2ndX16ToggleButton,
                                                      bEnable4It8792);
            EnableTemperatureInputToggleButton4It8792(this.ec2ToggleButton,
                                                      bEnable4It8792);
            EnableTemperatureInputToggleButton4It8792(this.system2ToggleButton,
                                                      bEnable4It8792);
            EnableTemperatureInputToggleButton4It8792(this.vgaToggleButton,
                                                      bEnable4It8792);
            EnableTemperatureInputToggleButton4It8792(this.miscToggleButton,
                                                      bEnable4It8792);
        }

        /// <summary>
        /// On these 8-input boards only fan header 4 reaches the it8792 inputs; every other header,
        /// above or below 4, keeps them disabled and collapsed. Only three it8792 buttons are
        /// driven here, and VGA and Misc are left untouched.
        /// </summary>
        private void EnableTemperatureInputToggleButton84IntelMGID2005080B(int fanControlIndex)
        {
            // it8686 = EC1, it8792 = EC2
            bool bEnable4It8686 = false;
            bool bEnable4It8792 = false;


            if (fanControlIndex == 4)
            {
                // IC-number = 3 (7-phase)
                bEnable4It8686 = true;
                bEnable4It8792 = true;
            }

            else
            {
                // IC-number = 2 (5-phase)
                bEnable4It8686 = true;
                bEnable4It8792 = false;
            }


            this.system1ToggleButton.IsEnabled = bEnable4It8686;
            this.pchToggleButton.IsEnabled = bEnable4It8686;
            this.cpuToggleButton.IsEnabled = bEnable4It8686;
            this.pcieX16ToggleButton.IsEnabled = bEnable4It8686;
            this.vrmToggleButton.IsEnabled = bEnable4It8686;
            this.ec1ToggleButton.IsEnabled = bEnable4It8686;

            EnableTemperatureInputToggleButton4It8792(this.pcie2ndX16ToggleButton,
                                                      bEnable4It8792);
            EnableTemperatureInputToggleButton4It8792(this.ec2ToggleButton,
                                                      bEnable4It8792);
            EnableTemperatureInputToggleButton4It8792(this.system2ToggleButton,
                                                      bEnable4It8792);
        }

        #endregion

        #region Amd

        /// <summary>
        /// AMD boards get the generic 9-input routine only when the panel reports exactly 9 inputs;
        /// any other count changes nothing.
        /// </summary>
        private void EnableTemperatureInputToggleButton4AmdPlatform(int fanControlIndex)
        {
            if (this.TemperatureInputCount == 9)
            {
                EnableTemperatureInputToggleButton9(fanControlIndex);
            }
        }

        #endregion

        /// <summary>
        /// Writes live temperatures into the buttons. Each Visible TemperatureToggleButton on the
        /// canvas has its input index mapped to a sensor index and the sensor title resolved. The
        /// temperature entry with that title is then looked up in the collection and its value
        /// copied to the button. Non-button children and collapsed or hidden buttons are skipped.
        /// </summary>
        private void ShowHardwareMonitor(Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection newHardwareMonitoredDatas)
        {
            TemperatureToggleButton temperatureToggleButton = null;
            int tmpTemperatureInputIndex = 0;
            string tmpSnesorTitle = string.Empty;
            int targetHardwareMonitoredDataIndex = 0;


            // An empty collection leaves every button's last value in place.
            if (newHardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            if (this.MotherboardCanvas.Children.Count == 0)
            {
                return;
            }


            // Refresh Uis by Index.

            for (int idx = 0; idx < this.MotherboardCanvas.Children.Count; idx++)
            {
                temperatureToggleButton = null;
                temperatureToggleButton = this.MotherboardCanvas.Children[idx] as TemperatureToggleButton;

                if ((temperatureToggleButton != null) &&
                    (temperatureToggleButton.Visibility == Visibility.Visible))
                {
                    // Find sensor title.
                    tmpTemperatureInputIndex = temperatureToggleButton.TemperatureInputIndex;

                    // Only boards with fewer than 9 inputs remap; with 9 or more the button index
                    // is used as it stands. For example, TemperatureInputCount 4 maps button index
                    // 4 to 3, while a count of 6 leaves index 4 alone.
                    if (TemperatureInputCount < 9)
                    {
                        // Input-9 to Input-6 for Ddr sensor.
                        if (tmpTemperatureInputIndex == 8)
                        {
                            tmpTemperatureInputIndex = 5;
                        }

                        // Input-5 to Input-4 for Misc sensor.
                        else if ((this.TemperatureInputCount == 4) &&
                                 (tmpTemperatureInputIndex == 4))
                        {
                            tmpTemperatureInputIndex = 3;
                        }
                    }


                    this.RetrieveTemperatureTitle(tmpTemperatureInputIndex, out tmpSnesorTitle);


                    // Display temperature input data (Celsius).
                    targetHardwareMonitoredDataIndex = Norrano.EnvironmentControl.Common.FindData.IndexOf(SensorTypes.Temperature, tmpSnesorTitle, ref newHardwareMonitoredDatas);

                    // IndexOf returns -1 when no temperature entry has this title, so the button
                    // keeps its previous reading.
                    if (targetHardwareMonitoredDataIndex != -1)
                    {
                        temperatureToggleButton.TemperatureValue =
                                newHardwareMonitoredDatas[targetHardwareMonitoredDataIndex].Value;
                    }
                }
            }
        }


        /// <summary>
        /// Shows or hides all eleven buttons together when the panel's enabled state is applied.
        /// Enabling restores only the buttons this panel recorded as collapsed. Disabling collapses
        /// every visible unchecked button, so the checked input stays on screen.
        /// </summary>
        private void ShowTemperatureToggleButtonBySelfProperty(bool bEnableUserControl)
        {
            if (bEnableUserControl)
            {
                ShowTemperatureToggleButton(this.system1ToggleButton);
                ShowTemperatureToggleButton(this.pchToggleButton);
                ShowTemperatureToggleButton(this.cpuToggleButton);
                ShowTemperatureToggleButton(this.pcieX16ToggleButton);
                ShowTemperatureToggleButton(this.vrmToggleButton);
                ShowTemperatureToggleButton(this.ec1ToggleButton);
                ShowTemperatureToggleButton(this.pcie2ndX16ToggleButton);
                ShowTemperatureToggleButton(this.ec2ToggleButton);
                ShowTemperatureToggleButton(this.system2ToggleButton);
                ShowTemperatureToggleButton(this.vgaToggleButton);
                ShowTemperatureToggleButton(this.miscToggleButton);
            }
            else
            {
                HideTemperatureToggleButton(this.system1ToggleButton);
                HideTemperatureToggleButton(this.pchToggleButton);

                // Must keep CPU visible.
                if (this.cpuToggleButton.IsChecked &&
                    (this.cpuToggleButton.Visibility != System.Windows.Visibility.Visible))
                {
                    // A checked CPU button that is not visible is forced back to Visible instead
                    // of being hidden, so a checked CPU input ends up shown on a disabled panel;
                    // in every other case the normal hide rule applies.
                    this.cpuToggleButton.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    HideTemperatureToggleButton(this.cpuToggleButton);
                }

                HideTemperatureToggleButton(this.pcieX16ToggleButton);
                HideTemperatureToggleButton(this.vrmToggleButton);
                HideTemperatureToggleButton(this.ec1ToggleButton);
                HideTemperatureToggleButton(this.pcie2ndX16ToggleButton);
                HideTemperatureToggleButton(this.ec2ToggleButton);
                HideTemperatureToggleButton(this.system2ToggleButton);
                HideTemperatureToggleButton(this.vgaToggleButton);
                HideTemperatureToggleButton(this.miscToggleButton);
            }
        }

        /// <summary>
        /// Restores a button only if HideTemperatureToggleButton recorded its input index, and
        /// consumes that entry so each hide is undone once. Hidden buttons are skipped as unused.
        /// Buttons collapsed elsewhere, such as by the it8792 helper, are not restored here because
        /// their index was never recorded.
        /// </summary>
        private void ShowTemperatureToggleButton(TemperatureToggleButton targetToggleButton)
        {
            int tmpSelectedControlIndex = 0;


            // Filter out unused TemperatureToggleButton.
            if (CheckUnusedTemperatureToggleButton(targetToggleButton))
            {
                return;
            }


            // Without any recorded hide there is nothing to restore.
            if ((this.m_temperatureVisibleTable == null) ||
                (this.m_temperatureVisibleTable.Count == 0))
            {
                return;
            }


            tmpSelectedControlIndex =
                    this.m_temperatureVisibleTable.IndexOf(targetToggleButton.TemperatureInputIndex);


            if (tmpSelectedControlIndex == -1)
            {
                return;
            }


            // The first matching entry is removed before the button is shown, so a second call for
            // the same button finds nothing and returns.
            this.m_temperatureVisibleTable.RemoveAt(tmpSelectedControlIndex);

            
            if (targetToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                targetToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Collapses a visible button unless it is checked, and records its input index for
        /// ShowTemperatureToggleButton. Only Visible buttons are recorded, so calling this again on
        /// an already collapsed button adds no duplicate entry. The list is created here on first
        /// use, and until then the show path returns early.
        /// </summary>
        private void HideTemperatureToggleButton(TemperatureToggleButton targetToggleButton)
        {
            if (this.m_temperatureVisibleTable == null)
            {
                this.m_temperatureVisibleTable = new List<int>();
            }


            if ((targetToggleButton.Visibility == System.Windows.Visibility.Visible) &&
                (!targetToggleButton.IsChecked))
            {
                if (targetToggleButton.Visibility != System.Windows.Visibility.Collapsed)
                {
                    targetToggleButton.Visibility = System.Windows.Visibility.Collapsed;
                }


                this.m_temperatureVisibleTable.Add(targetToggleButton.TemperatureInputIndex);
            }
        }

        /// <summary>
        /// Visibility.Hidden is the marker for an unused input; Collapsed is used for buttons that
        /// are only temporarily out of view.
        /// </summary>
        private bool CheckUnusedTemperatureToggleButton(TemperatureToggleButton targetToggleButton)
        {
            return (targetToggleButton.Visibility == System.Windows.Visibility.Hidden);
        }

        /// <summary>
        /// Marks a button as unused by setting Hidden. Such a button is then skipped by the show
        /// path, left alone by the it8792 helper and kept out of the title list.
        /// </summary>
        private void HideUnusedTemperatureToggleButton(TemperatureToggleButton targetToggleButton)
        {
            if (targetToggleButton.Visibility != System.Windows.Visibility.Hidden)
            {
                targetToggleButton.Visibility = System.Windows.Visibility.Hidden;
            }
        }


        /// <summary>
        /// Reacts to a new fan header. Button enabling is recomputed for the header, and when an
        /// input is already selected the panel's current IsEnabled state is reapplied to show or
        /// hide buttons.
        /// </summary>
        private void HandleOnFanControlIndexChanged(int newFanControlIndex)
        {
            bool tmpEnableUserControl = false;

            // A negative header index means no header is set, so nothing is recomputed.
            if (newFanControlIndex < 0)
            {
                return;
            }

            tmpEnableUserControl = this.IsEnabled;


            EnableTemperatureInputToggleButton(newFanControlIndex);


            // Visibility is reapplied only once an input is selected; before that only the
            // buttons' enabled states change.
            if (this.SelectedIndex >= 0)
            {
                ShowTemperatureToggleButtonBySelfProperty(tmpEnableUserControl);
            }
        }

        /// <summary>
        /// Fills in the currently selected input, so a header change rebuilds the list with the
        /// pair now in effect.
        /// </summary>
        private void HandleOnRefreshTemperatureInputTitleTableByFanControlIndex(int newFanControlIndex)
        {
            this.HandleOnRefreshTemperatureInputTitleTable(newFanControlIndex, this.SelectedIndex);
        }

        /// <summary>
        /// Fills in the current fan header, so a selection change rebuilds the list with the pair
        /// now in effect.
        /// </summary>
        private void HandleOnRefreshTemperatureInputTitleTableByIndex(int newTemperatureInputIndex)
        {
            this.HandleOnRefreshTemperatureInputTitleTable(this.FanControlIndex, newTemperatureInputIndex);
        }

        /// <summary>
        /// Rebuilds TemperatureInputItems for the given header and selected input by passing every
        /// button through Add2TemperatureInputTitleTable. A negative header or input index skips
        /// the rebuild. The general flag governs nine buttons, while VGA and Misc get their own
        /// flags, so those two can stay out of the list even when visibility is otherwise ignored.
        /// </summary>
        private void HandleOnRefreshTemperatureInputTitleTable(int newFanControlIndex, int newTemperatureInputIndex)
        {
            bool tmpIgnoreVisibility = false;
            bool tmpIgnoreVgaVisibility = false;
            bool tmpIgnoreMiscVisibility = false;


            if ((newFanControlIndex < 0) ||
                (newTemperatureInputIndex < 0))
            {
                return;
            }

            this.Parse4IgnoreVisibility(newFanControlIndex,
                                        newTemperatureInputIndex,
                                        this.TemperatureInputCount,
                                        out tmpIgnoreVisibility,
                                        out tmpIgnoreVgaVisibility,
                                        out tmpIgnoreMiscVisibility);


            // Add2TemperatureInputTitleTable.
            Add2TemperatureInputTitleTable(system1ToggleButton, tmpIgnoreVisibility);
            Add2TemperatureInputTitleTable(pchToggleButton, tmpIgnoreVisibility);
            Add2TemperatureInputTitleTable(cpuToggleButton, tmpIgnoreVisibility);
            Add2TemperatureInputTitleTable(pcieX16ToggleButton, tmpIgnoreVisibility);
            Add2TemperatureInputTitleTable(vrmToggleButton, tmpIgnoreVisibility);
            Add2TemperatureInputTitleTable(ec1ToggleButton, tmpIgnoreVisibility);
            Add2TemperatureInputTitleTable(pcie2ndX16ToggleButton, tmpIgnoreVisibility);
            Add2TemperatureInputTitleTable(ec2ToggleButton, tmpIgnoreVisibility);
            Add2TemperatureInputTitleTable(system2ToggleButton, tmpIgnoreVisibility);
            Add2TemperatureInputTitleTable(vgaToggleButton, tmpIgnoreVgaVisibility);
            Add2TemperatureInputTitleTable(miscToggleButton, tmpIgnoreMiscVisibility);
        }

        /// <summary>
        /// Decides when buttons may enter the list whatever their visibility. Header 0 ignores
        /// visibility for all buttons, and for VGA and Misc too unless CheckHideButton4VGA or
        /// CheckHideButton4Misc returns true. For other headers, visibility is ignored only when
        /// every button but CPU is out of view. VGA and Misc then qualify only if ParseIsEnabled
        /// enables the it8792 group, as for header 5 but not header 4. In every other case,
        /// including invalid indexes or a zero input count, all three flags stay false.
        /// </summary>
        private void Parse4IgnoreVisibility(int fanControlIndex,
                                            int temperatureInputIndex,
                                            int temperatureInputCount,
                                            out bool pbIgnoreVisibility,
                                            out bool pbIgnoreVgaVisibility,
                                            out bool pbIgnoreMiscVisibility)
        {
            bool tmpEnableIt8686 = false;
            bool tmpEnableIt8792 = false;


            pbIgnoreVisibility = false;
            pbIgnoreVgaVisibility = false;
            pbIgnoreMiscVisibility = false;


            if ((fanControlIndex < 0) ||
                (temperatureInputIndex < 0))
            {
                return;
            }


            if (temperatureInputCount == 0)
            {
                return;
            }


            // it8686 = EC1, it8792 = EC2

            // CPU_FAN
            if (fanControlIndex == 0)
            {
                // Header 0 lets every onboard button into the list and treats both chips as
                // enabled.
                pbIgnoreVisibility = true;
                tmpEnableIt8686 = true;
                tmpEnableIt8792 = true;
            }

            // 8792 TIs are ignored still invisible.
            else if (this.CheckOnlyCpuToggleButtonVisible())
            {
                // Ignore visibility for 8686 require Target.
                pbIgnoreVisibility = true;

                ParseIsEnabled(fanControlIndex,
                               out tmpEnableIt8686,
                               out tmpEnableIt8792);
            }

            else
            {
                pbIgnoreVisibility = false;
                pbIgnoreVgaVisibility = false;
                pbIgnoreMiscVisibility = false;
            }


            // VGA and Misc are considered only when the it8792 group is enabled and the matching
            // hide check does not ask to hide them.
            if (pbIgnoreVisibility)
            {
                if (tmpEnableIt8792)
                {
                    if (!CheckHideButton4VGA())
                    {
                        pbIgnoreVgaVisibility = true;
                    }
                    if (!CheckHideButton4Misc())
                    {
                        pbIgnoreMiscVisibility = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when none of the ten non-CPU buttons is Visible; Collapsed and Hidden both
        /// count as not visible, and the CPU button itself is not examined. This is the case, for
        /// example, after a disabled panel has collapsed every unchecked button.
        /// </summary>
        private bool CheckOnlyCpuToggleButtonVisible()
        {
            bool tmpOnlyCpuToggleButtonVisible = false;

            if (this.system1ToggleButton.Visibility == System.Windows.Visibility.Visible)
            {
                return tmpOnlyCpuToggleButtonVisible;
            }
            if (this.pchToggleButton.Visibility == System.Windows.Visibility.Visible)
            {
                return tmpOnlyCpuToggleButtonVisible;
            }
            if (this.pcieX16ToggleButton.Visibility == System.Windows.Visibility.Visible)
            {
                return tmpOnlyCpuToggleButtonVisible;
            }
            if (this.vrmToggleButton.Visibility == System.Windows.Visibility.Visible)
            {
                return tmpOnlyCpuToggleButtonVisible;
            }
            if (this.ec1ToggleButton.Visibility == System.Windows.Visibility.Visible)
            {
                return tmpOnlyCpuToggleButtonVisible;
            }
            if (this.pcie2ndX16ToggleButton.Visibility == System.Windows.Visibility.Visible)
            {
                return tmpOnlyCpuToggleButtonVisible;
            }
            if (this.ec2ToggleButton.Visibility == System.Windows.Visibility.Visible)
            {
                return tmpOnlyCpuToggleButtonVisible;
            }
            if (this.system2ToggleButton.Visibility == System.Windows.Visibility.Visible)
            {
                return tmpOnlyCpuToggleButtonVisible;
            }
            if (this.vgaToggleButton.Visibility == System.Windows.Visibility.Visible)
            {
                return tmpOnlyCpuToggleButtonVisible;
            }
            if (this.miscToggleButton.Visibility == System.Windows.Visibility.Visible)
            {
                return tmpOnlyCpuToggleButtonVisible;
            }


            tmpOnlyCpuToggleButtonVisible = true;
            return tmpOnlyCpuToggleButtonVisible;
        }

        #region Event Handler

        /// <summary>
        /// Reapplies visibility for the new enabled state, then rebuilds the title list. The order
        /// matters because the rebuild reads each button's Visibility, both directly and through
        /// CheckOnlyCpuToggleButtonVisible. Nothing happens until both a fan header and a selected
        /// input are set.
        /// </summary>
        private void FanPositionTemperatureInPanel_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool tmpEnableUserControl = false;

            tmpEnableUserControl = (bool)e.NewValue;

            if ((this.FanControlIndex >= 0) &&
                (this.SelectedIndex >= 0))
            {
                ShowTemperatureToggleButtonBySelfProperty(tmpEnableUserControl);


                // Reload TemperatureInput fields into FanPositionTemperatureInPanel.
                this.HandleOnRefreshTemperatureInputTitleTable(this.FanControlIndex, this.SelectedIndex);
            }
        }

        #endregion

        /// <summary>
        /// Keeps at most one entry per input index in TemperatureInputItems in step with a button.
        /// The button's index and title are added when it is Visible or bIgnalVisibility is set,
        /// unless an entry with that index exists or the button is Hidden. Otherwise any existing
        /// entry with that index is removed. For example, a collapsed button is added under an
        /// ignore flag, but a Hidden button is never added and is removed when the flag is false.
        /// </summary>
        private void Add2TemperatureInputTitleTable(TemperatureToggleButton sourceToggleButton,
                                                    bool bIgnalVisibility)
        {
            int tempInIdx = 0;
            string tempTitle = null;
            bool tmpItemExist = false;


            if (sourceToggleButton == null)
            {
                return;
            }

            tempInIdx = sourceToggleButton.TemperatureInputIndex;


            // A negative input index is never listed.
            if (tempInIdx < 0)
            {
                return;
            }

            // Is target exist in UI?
            tmpItemExist =
                    this.TemperatureInputItems.Any((kv) => { return (kv.Key == tempInIdx); });


            // The list shows the button's own TemperatureTitle, not the sensor title used to look
            // up readings.
            tempTitle = sourceToggleButton.TemperatureTitle;


            if (bIgnalVisibility ||
                (sourceToggleButton.Visibility == System.Windows.Visibility.Visible))
            {
                if ((!tmpItemExist) &&
                    (sourceToggleButton.Visibility != System.Windows.Visibility.Hidden))
                {
                    this.TemperatureInputItems.Add(new KeyValuePair<int, string>(tempInIdx, tempTitle));
                }
            }
            else
            {
                if (tmpItemExist)
                {
                    var tmpKeyValue =
                        this.TemperatureInputItems.FirstOrDefault((kv) => { return (kv.Key == tempInIdx); });


                    this.TemperatureInputItems.Remove(tmpKeyValue);
                }
            }
        }

        /// <summary>
        /// Resolves and caches the sensor title used to look up readings. Later calls return a
        /// cached title, or classify the index first: CPU-type indexes ask ControlFanManagement,
        /// VGA maps to "VGA" and memory to "DDR", and each result is then cached. Any other type is
        /// not cached and yields "CPU", which is also the result when ControlFanManagement.Instance
        /// is null.
        /// </summary>
        private void RetrieveTemperatureTitle(int temperatureInputIndex,
                                              out string pTitle)
        {
            string tmpTitle = "CPU";
            Norrano.EnvironmentControl.Common.ProductDeviceTypes tmpProdType = 0;
            Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.ControlFanManagement tmpControlFanManagement = null;


            pTitle = "CPU";


            tmpControlFanManagement =
                    Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.ControlFanManagement.Instance;

            if (tmpControlFanManagement == null)
            {
                return;
            }


            if (m_temperatureTitleTable == null)
            {
                // The very first lookup creates the cache and stores ControlFanManagement's title
                // without checking the device type.
                m_temperatureTitleTable = new Dictionary<int, string>();

                tmpControlFanManagement.GetSensorTitle(SensorTypes.Temperature, temperatureInputIndex, out tmpTitle);
                m_temperatureTitleTable.Add(temperatureInputIndex, tmpTitle);

                pTitle = tmpTitle;

                return;
            }

            
            // Query title from table.
            if (m_temperatureTitleTable.TryGetValue(temperatureInputIndex, out pTitle))
            {
                return;
            }


            tmpProdType =
                Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartFanMultiCurveConfigConverter.ToProductDeviceType(temperatureInputIndex);

            switch (tmpProdType)
            {
                case Norrano.EnvironmentControl.Common.ProductDeviceTypes.Cpu:

                    tmpControlFanManagement.GetSensorTitle(SensorTypes.Temperature, temperatureInputIndex, out tmpTitle);
                    m_temperatureTitleTable.Add(temperatureInputIndex, tmpTitle);
                    break;


                case Norrano.EnvironmentControl.Common.ProductDeviceTypes.Vga:

                    tmpTitle = "VGA";
                    m_temperatureTitleTable.Add(temperatureInputIndex, tmpTitle);
                    break;


                case Norrano.EnvironmentControl.Common.ProductDeviceTypes.Memory:

                    tmpTitle = "DDR";
                    m_temperatureTitleTable.Add(temperatureInputIndex, tmpTitle);
                    break;
            }


            pTitle = tmpTitle;
        }

        /// <summary>
        /// Reports whether the hardware monitor timer exists and is running; it is false when the
        /// timer has not been created.
        /// </summary>
        private bool CheckRunning4HardwareMonitorTimer()
        {
            if (this.m_hardwareMonitorDispatcherTimer == null)
            {
                return false;
            }

            return this.m_hardwareMonitorDispatcherTimer.IsEnabled;
        }

        /// <summary>
        /// Refreshes the readings once per tick. The timer is stopped first so no further tick
        /// fires while the read runs. It is started again only after readings were shown, so an
        /// empty result or an exception, which is logged, leaves it stopped.
        /// </summary>
        private void HardwareMonitorDispatcherTimer_Tick(Object sender,
                                                         EventArgs e)
        {
            System.Windows.Threading.DispatcherTimer tmpDispatcherTimer = null;
            Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection tmpHardwareMonitoredDatas = null;


            tmpDispatcherTimer = sender as System.Windows.Threading.DispatcherTimer;

            if (tmpDispatcherTimer == null)
            {
                return;
            }

            tmpDispatcherTimer.Stop();


            try
            {
                if (this.m_hardwareMonitorControlManager == null)
                {
                    // Created on the first tick and reused by later ticks; it is initialized for
                    // the independent hardware monitor service only if it reports another source.
                    this.m_hardwareMonitorControlManager = new HardwareMonitorControlModule();

                    if (this.m_hardwareMonitorControlManager.SourceType !=
                            Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitorSourceTypes.IndependentHardwareMonitorService)
                    {
                        this.m_hardwareMonitorControlManager.Initialize(Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitorSourceTypes.IndependentHardwareMonitorService);
                    }
                }


                // A fresh collection is filled on every tick, so readings from an earlier tick are
                // never shown again.
                tmpHardwareMonitoredDatas =
                        new Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection();

                this.m_hardwareMonitorControlManager.GetCurrentMonitoredData(ref tmpHardwareMonitoredDatas, false, false);

                if (tmpHardwareMonitoredDatas.Count == 0)
                {
                    return;
                }

                this.ShowHardwareMonitor(tmpHardwareMonitoredDatas);

                tmpDispatcherTimer.Start();
            }
            catch (Exception exc)
            {
                DebugConsole.WriteLine(exc, EventLogEntryType.Error);
            }
        }

    
        /// <summary>
        /// Reports whether ExternalTemperatureInputInfo found a graphics card temperature source.
        /// </summary>
        private bool CheckGpuCardExist()
        {
            return Fan.ExternalTemperatureInputInfo.Instance.VgaExist;
        }

        /// <summary>
        /// Reports whether ExternalTemperatureInputInfo found a memory thermal sensor.
        /// </summary>
        private bool CheckDdrThermalSensorExist()
        {
            return Fan.ExternalTemperatureInputInfo.Instance.MemoryExist;
        }


        /// <summary>
        /// Converts a device type and index into a temperature input selection through the
        /// converter and returns it unchanged.
        /// </summary>
        private int ToVgaTemperatureInputIndex(Norrano.EnvironmentControl.Common.ProductDeviceTypes targetProductDeviceType, int targetTemperatureInputIndex)
        {
            int tmpTemperatureInputIndexOfVga = 0;

            tmpTemperatureInputIndexOfVga =
                            Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartFanMultiCurveConfigConverter.ToTemperatureInputSelection(targetProductDeviceType, targetTemperatureInputIndex);

            return tmpTemperatureInputIndexOfVga;
        }


        /// <summary>
        /// Derives the form factor from the board's LED number. ATX and EATX map to ATX, MATX to
        /// MicroATX and ITX to MiniITX, each returning true. A zero LED number or any other LED
        /// form factor returns false with ATX left in the output.
        /// </summary>
        private bool RetrieveFormFactorByLedID(out Norrano.EnvironmentControl.Common.Mainboard.MotherboardFormFactors pCurrentFormFactor)
        {
            bool bResult = false;
            UInt64 tmpLedID = 0;
            Norrano.SystemInformation.Mainboard.MotherboardLedInfo tmpLedInfo;


            pCurrentFormFactor = Norrano.EnvironmentControl.Common.Mainboard.MotherboardFormFactors.ATX;


            // Retrieve FormFactor.
            Norrano.SystemInformation.Mainboard.MotherboardGroupNumber.Instance.GetLedNumber(out tmpLedID);
            if (tmpLedID == 0)
            {
                return bResult;
            }


            bResult = true;


            tmpLedInfo = new Norrano.SystemInformation.Mainboard.MotherboardLedInfo(tmpLedID);

            switch (tmpLedInfo.FormFactor)
            {
                case Norrano.SystemInformation.Mainboard.MotherboardLedFormFactors.ATX:
                case Norrano.SystemInformation.Mainboard.MotherboardLedFormFactors.EATX:

                    pCurrentFormFactor = Norrano.EnvironmentControl.Common.Mainboard.MotherboardFormFactors.ATX;
                    break;

                case Norrano.SystemInformation.Mainboard.MotherboardLedFormFactors.MATX:

                    pCurrentFormFactor = Norrano.EnvironmentControl.Common.Mainboard.MotherboardFormFactors.MicroATX;
                    break;

                case Norrano.SystemInformation.Mainboard.MotherboardLedFormFactors.ITX:

                    pCurrentFormFactor = Norrano.EnvironmentControl.Common.Mainboard.MotherboardFormFactors.MiniITX;
                    break;

                default:

                    bResult = false;
                    break;
            }

            return bResult;
        }

        #region Dependency Property

        /// <summary>
        /// Handles a new fan header. Button enabling and visibility are updated first, then the
        /// title list is rebuilt, because the rebuild reads the visibility those steps set.
        /// Exceptions, including a failed cast of the new value, are logged and not rethrown.
        /// </summary>
        private static void OnFanControlIndexChanged(DependencyObject obj,
                                                     DependencyPropertyChangedEventArgs args)
        {
            FanPositionTemperatureInPanel sender = null;
            int tmpNewTargetControlIndex = 0;

            sender = obj as FanPositionTemperatureInPanel;
            if (sender == null)
            {
                return;
            }

            try
            {
                tmpNewTargetControlIndex = (int)args.NewValue;

                sender.HandleOnFanControlIndexChanged(tmpNewTargetControlIndex);

                sender.HandleOnRefreshTemperatureInputTitleTableByFanControlIndex(tmpNewTargetControlIndex);
            }
            catch (Exception exc)
            {
                DebugConsole.WriteLine(exc.ToString());
            }
        }

        /// <summary>
        /// Passes the new board number to ChangeImage4HealthNumber; the same HealthNumber value
        /// also selects the Intel enable routine.
        /// </summary>
        private static void OnHealthNumberChanged(DependencyObject obj,
                                                  DependencyPropertyChangedEventArgs args)
        {
            FanPositionTemperatureInPanel sender = null;
            UInt64 tmpHealthNumber = 0;

            sender = obj as FanPositionTemperatureInPanel;
            if (sender == null)
            {
                return;
            }

            try
            {
                tmpHealthNumber = (UInt64)args.NewValue;

                sender.ChangeImage4HealthNumber(tmpHealthNumber);
            }
            catch (Exception exc)
            {
                DebugConsole.WriteLine(exc.ToString());
            }
        }

        /// <summary>
        /// After the picture is switched for the new form factor, the panel stays enabled only when
        /// the group has inputs and ChangePosition4TemperatureInputCount succeeds for that form
        /// factor. IsEnabled is set to true before repositioning and back to false if repositioning
        /// fails, so a failed repositioning always ends with the panel disabled.
        /// </summary>
        private static void OnFormFactorChanged(DependencyObject obj,
                                                DependencyPropertyChangedEventArgs args)
        {
            FanPositionTemperatureInPanel sender = null;
            Norrano.EnvironmentControl.Common.Mainboard.MotherboardFormFactors tmpFormFactor = Norrano.EnvironmentControl.Common.Mainboard.MotherboardFormFactors.ATX;

            sender = obj as FanPositionTemperatureInPanel;
            if (sender == null)
            {
                return;
            }

            try
            {
                tmpFormFactor = (Norrano.EnvironmentControl.Common.Mainboard.MotherboardFormFactors)args.NewValue;

                sender.ChangeImage4FormFactor(tmpFormFactor);

                // Image is Initialize.
                if (sender.GroupIdentificationDescription.TemperatureInputCount > 0)
                {
                    if (!sender.IsEnabled)
                    {
                        sender.IsEnabled = true;
                    }

                    if (!sender.ChangePosition4TemperatureInputCount(tmpFormFactor, sender.GroupIdentificationDescription))
                    {
                        sender.IsEnabled = false;
                    }
                }

                // Image is not Initialize.
                else
                {
                    sender.IsEnabled = false;
                }
            }
            catch (Exception exc)
            {
                DebugConsole.WriteLine(exc.ToString());
            }
        }

        /// <summary>
        /// Applies a newly selected input through HandleOnSelectedIndex, then rebuilds the title
        /// list with that input and the current fan header.
        /// </summary>
        private static void OnSelectedIndexChanged(DependencyObject obj,
                                                   DependencyPropertyChangedEventArgs args)
        {
            FanPositionTemperatureInPanel sender = null;
            int tmpNewSelectedIndex = 0;

            sender = obj as FanPositionTemperatureInPanel;
            if (sender == null)
            {
                return;
            }

            try
            {
                tmpNewSelectedIndex = (int)args.NewValue;

                sender.HandleOnSelectedIndex(tmpNewSelectedIndex);

                sender.HandleOnRefreshTemperatureInputTitleTableByIndex(tmpNewSelectedIndex);
            }
            catch (Exception exc)
            {
                DebugConsole.WriteLine(exc.ToString());
            }
        }

        /// <summary>
        /// IsEnabled mirrors whether ChangePosition4TemperatureInputCount succeeds for the new
        /// input count; a failed cast is logged and leaves IsEnabled unchanged.
        /// </summary>
        private static void OnTemperatureInputCountChanged(DependencyObject obj,
                                                           DependencyPropertyChangedEventArgs args)
        {
            FanPositionTemperatureInPanel sender = null;
            int tmpNewTemperatureInputCount = 0;

            sender = obj as FanPositionTemperatureInPanel;
            if (sender == null)
            {
                return;
            }

            try
            {
                tmpNewTemperatureInputCount = (int)args.NewValue;

                if (sender.ChangePosition4TemperatureInputCount(tmpNewTemperatureInputCount))
                {
                    sender.IsEnabled = true;
                }
                else
                {
                    sender.IsEnabled = false;
                }
            }
            catch (Exception exc)
            {
                DebugConsole.WriteLine(exc.ToString());
            }
        }

        #endregion
    }
}
