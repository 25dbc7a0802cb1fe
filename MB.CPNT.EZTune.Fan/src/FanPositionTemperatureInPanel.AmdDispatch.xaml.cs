/*
 * Places the temperature-sensor toggle buttons for AMD boards on a canvas laid over the board
 * picture. A dispatcher parses the description's group number and sends listed groups to per-group
 * helpers; every other group goes to a generic path that branches on the temperature input count
 * and the form factor. Each layout helper works through the buttons in a fixed order. For each one
 * it fetches a title for a running sensor index, then sets that index, an input position, EC
 * control status, enabled state and visibility, and finally Canvas coordinates. The toggle buttons
 * are state shared by all helpers and keep whatever the last helper set, so a property one helper
 * leaves alone (such as DockPosition) carries over from the previous layout.
 */
using System.Windows;
using System.Windows.Controls;
using MB.CPNT.EZTune.Utilities.Temperature;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;

namespace MB.CPNT.EZTune.Fan
{
    public partial class FanPositionTemperatureInPanel : UserControl
    {
        /// <summary>
        /// Picks a layout for the parsed group and returns the chosen helper's result, which the
        /// generic path sets to true only when it applied a layout. Each group label belongs to
        /// exactly one list, because C# rejects duplicate case labels, so a group number can't be
        /// routed two ways.
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount(
            MotherboardFormFactors newFormFactor,
            MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool isChanged = false;
            // The switch below casts the parsed group to long. That lets labels such as 0x80030407
            // and 0xA0030507, which are above int.MaxValue, compile and match as long constants.
            var group = AmdMotherboardGroupParser.To(newDescription.GroupNumber);

            // the cases below are the motherboard group numbers
            switch ((long)group)
            {
                // These three groups share one helper that takes only the description, so their
                // layout does not depend on form factor.
                case 0x2008090D:
                case 0x2108090D:
                case 0x2208090D:
                    isChanged = ChangePosition4AmdTemperatureInputCount4MGID2XXXXXXX(newDescription);
                    break;

                // A single group has its own helper here; adding a group with the same layout
                // means adding a label in this block.
                case 0x3108090B:
                    isChanged = ChangePosition4AmdTemperatureInputCount4MGID3XXXXXXX(newDescription);
                    break;

                // Groups in this list share one helper that, like the two above, ignores the form
                // factor.
                case 0x40030407:
                case 0x40050607:
                case 0x4008090A:
                case 0x4008090B:
                case 0x4108090B:
                case 0x4208090B:
                case 0x4308090B:
                case 0x80030407:
                case 0x80060607:
                case 0x8008090A:
                case 0x800A090A:
                case 0x8108090A:
                    isChanged = ChangePosition4AmdTemperatureInputCount4MGID4XXXXXXX(newDescription);
                    break;

                case 0x5008090B:
                case 0x5108090B:
                case 0x5208090B:
                case 0x5308090A:
                    isChanged = ChangePosition4AmdTemperatureInputCount4MGID5XXXXXXX(newDescription);
                    break;

                // From this block on, the helpers also receive the form factor, so the same group
                // can place buttons differently on, for example, a MiniITX board.
                case 0x60050607:
                case 0x60060507:
                case 0x60060607:
                case 0x6008090B:
                case 0x61020507:
                case 0x61030507:
                case 0x61040507:
                case 0x61050607:
                case 0x6108090B:
                case 0x62020507:
                case 0x62030507:
                case 0x62040507:
                case 0x70020507:
                case 0x70030507:
                case 0x70050607:
                case 0x71020507:
                case 0x71030507:
                case 0x71050607:
                case 0x72020507:
                case 0x72030507:
                    isChanged = ChangePosition4AmdTemperatureInputCount4MGID6XXXXXXX(newFormFactor, newDescription);
                    break;

                case 0x90030606:
                case 0x90040606:
                case 0x90050506:
                case 0x90050606:
                case 0x90060606:
                case 0x90080909:
                case 0x90090909:
                case 0x900A0909:
                case 0x91030506:
                case 0x91040606:
                case 0x910A0909:
                case 0x92040606:
                case 0x9A0A0908:
                case 0xA0030507:
                case 0xA0030607:
                case 0xA0040507:
                case 0xA0040607:
                case 0xA0050507:
                case 0xA0050607:
                case 0xA0060507:
                case 0xA0060607:
                case 0xA008090A:
                case 0xA00A090A:
                case 0xA1040507:
                case 0xA108090A:
                case 0xA10A090A:
                    isChanged = ChangePosition4AmdTemperatureInputCount4MGID9XXXXXXX(newFormFactor, newDescription);
                    break;

                // This group is handled by its own helper rather than with the long list above, so
                // boards in this group get a different layout from those groups.
                case 0x90030506:
                    isChanged = ChangePosition4AmdTemperatureInputCount4MGID9XXX05XX(newFormFactor, newDescription);
                    break;

                // Any group without a label still gets a layout here, as long as its temperature
                // input count is one the generic path knows.
                default:
                    isChanged = ChangePosition4AmdTemperatureInputCount4Generic(newFormFactor, newDescription);
                    break;
            }

            return isChanged;
        }

        /// <summary>
        /// Chooses a layout from the temperature input count alone, with the form factor deciding
        /// variants within a count. Returns true when a layout ran and false for an unknown count
        /// or any exception. Buttons already changed before an exception keep their new values,
        /// because nothing here rolls them back.
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount4Generic(
            MotherboardFormFactors newFormFactor,
            MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool isChanged = false;
            // These five positions are used only by the nine-input case, which passes them on
            // together with a sixth position given inline.
            const MotherboardLayoutComponentPositions pchMotherboardLayoutPosition =
                MotherboardLayoutComponentPositions.PCH;

            const MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition =
                MotherboardLayoutComponentPositions.RightSideOfCPU;

            const MotherboardLayoutComponentPositions ec1MotherboardLayoutPosition =
                MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;

            const MotherboardLayoutComponentPositions pcie2ndX16MotherboardLayoutPosition =
                MotherboardLayoutComponentPositions.PCIEX16_2;

            const MotherboardLayoutComponentPositions ec2MotherboardLayoutPosition =
                MotherboardLayoutComponentPositions.BackOfLastPCIeSlot;

            try
            {
                switch (newDescription.TemperatureInputCount)
                {
                    // Nine inputs: passes true as the first argument plus the positions declared
                    // above, in this order; swapping two of them would move the matching buttons.
                    case 9:
                        this.ChangePosition4TemperatureInputCount9(
                            true,
                            pchMotherboardLayoutPosition,
                            vrmMotherboardLayoutPosition,
                            ec1MotherboardLayoutPosition,
                            pcie2ndX16MotherboardLayoutPosition,
                            ec2MotherboardLayoutPosition,
                            MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2);
                        isChanged = true;
                        break;

                    // Six inputs use the layout below, which turns the form factor into
                    // coordinates.
                    case 6:
                        this.ChangePosition4AmdTemperatureInputCount6(newFormFactor);
                        isChanged = true;
                        break;

                    case 5:
                        // Only MiniITX picks the MiniITX variant; ATX and every other form factor
                        // use the plain five-input layout.
                        if (newFormFactor == MotherboardFormFactors.MiniITX)
                        {
                            this.ChangePosition4AmdTemperatureInputCount5MiniITX();
                        }
                        else
                        {
                            this.ChangePosition4AmdTemperatureInputCount5();
                        }
                        isChanged = true;
                        break;

                    // Three inputs go to a helper whose name says ATX, but it is still given the
                    // actual form factor.
                    case 3:
                        this.ChangePosition4TemperatureInputCount3ATX(newFormFactor);
                        isChanged = true;
                        break;

                    // Any other count, for example 4 or 7, leaves every button as it was and
                    // reports no change.
                    default:
                        isChanged = false;
                        break;
                }
            }
            catch
            {
                isChanged = false;
            }

            return isChanged;
        }

        /// <summary>
        /// Six-input layout for any form factor. It binds six buttons to sensor indices 0 to 5,
        /// disables and hides the EC and second-PCIe buttons along with the VGA and misc buttons,
        /// and then places the six buttons using coordinates translated for the given form factor.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount6(MotherboardFormFactors newMotherboardFormFactor)
        {
            // The index starts at 0 and is post-incremented after each button takes it. That gives
            // system1 0, PCH 1, CPU 2, PCIe X16 3, VRM 4 and system2 5.
            var temperatureSensorIndexInit = 0;
            var temperatureTitle = string.Empty;
            MotherboardFormFactors newFormFactor = newMotherboardFormFactor;

            // going to retrieve the temperature title here
            this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
            // The title is fetched before the index is assigned and incremented, so each button's
            // title and index refer to the same sensor.
            system1ToggleButton.TemperatureTitle = temperatureTitle;

            // going to handle the "System 1" switch here
            system1ToggleButton.TemperatureInputIndex = temperatureSensorIndexInit++;
            system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            system1ToggleButton.ECControlStatus = false;
            system1ToggleButton.IsEnabled = true;
            system1ToggleButton.Visibility = Visibility.Visible;
            // ComponentPosition is stored on the button and read again in the placement step at
            // the end; changing it here moves the button.
            system1ToggleButton.ComponentPosition =
                MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;

            // going to retrieve the temperature Title here
            this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
            pchToggleButton.TemperatureTitle = temperatureTitle;

            // going to handle the PCH switch here
            pchToggleButton.TemperatureInputIndex = temperatureSensorIndexInit++;
            pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            pchToggleButton.ECControlStatus = false;
            pchToggleButton.IsEnabled = true;
            pchToggleButton.Visibility = Visibility.Visible;
            pchToggleButton.ComponentPosition =
                MotherboardLayoutComponentPositions.PCH;

            // going to retrieve the temperature Title here
            this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
            cpuToggleButton.TemperatureTitle = temperatureTitle;

            // going to handle the Processor switch here
            cpuToggleButton.TemperatureInputIndex = temperatureSensorIndexInit++;
            cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            cpuToggleButton.ECControlStatus = false;
            cpuToggleButton.IsEnabled = true;
            cpuToggleButton.Visibility = Visibility.Visible;
            cpuToggleButton.ComponentPosition =
                MotherboardLayoutComponentPositions.CPU;

            // going to retrieve the temperature Title here
            this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
            pcieX16ToggleButton.TemperatureTitle = temperatureTitle;

            // going to handle the PCIe X16 switch here
            pcieX16ToggleButton.TemperatureInputIndex = temperatureSensorIndexInit++;
            pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            pcieX16ToggleButton.ECControlStatus = false;
            pcieX16ToggleButton.IsEnabled = true;
            pcieX16ToggleButton.Visibility = Visibility.Visible;
            pcieX16ToggleButton.ComponentPosition =
                MotherboardLayoutComponentPositions.PCIEX16;

            // going to retrieve the temperature Title here
            this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
            vrmToggleButton.TemperatureTitle = temperatureTitle;

            // going to handle the VRM switch here
            vrmToggleButton.TemperatureInputIndex = temperatureSensorIndexInit++;
            vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            vrmToggleButton.ECControlStatus = false;
            vrmToggleButton.IsEnabled = true;
            vrmToggleButton.Visibility = Visibility.Visible;
            vrmToggleButton.ComponentPosition =
                MotherboardLayoutComponentPositions.RightSideOfCPU;

            // going to retrieve the temperature Title here
            this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
            system2ToggleButton.TemperatureTitle = temperatureTitle;

            // going to handle the System 2 switch here
            system2ToggleButton.TemperatureInputIndex = temperatureSensorIndexInit;
            // The last button takes the index without incrementing because nothing follows; it
            // keeps index 5 but carries the VSOC input position rather than System_2.
            system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.VSOC;
            system2ToggleButton.ECControlStatus = false;
            system2ToggleButton.IsEnabled = true;
            system2ToggleButton.Visibility = Visibility.Visible;
            system2ToggleButton.ComponentPosition =
                MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH;

            // Six inputs are already bound, so these three buttons are switched off and then
            // hidden below.
            ec1ToggleButton.ECControlStatus = false;
            ec1ToggleButton.IsEnabled = false;

            pcie2ndX16ToggleButton.ECControlStatus = false;
            pcie2ndX16ToggleButton.IsEnabled = false;

            ec2ToggleButton.ECControlStatus = false;
            ec2ToggleButton.IsEnabled = false;

            // hide those temperature toggle
            this.HideUnusedTemperatureToggleButton(ec1ToggleButton);
            this.HideUnusedTemperatureToggleButton(pcie2ndX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(ec2ToggleButton);
            this.HideButton4VGA();
            this.HideButton4Misc();

            // Only system2's dock side is set here, so the other buttons keep whatever
            // DockPosition an earlier layout left.
            system2ToggleButton.DockPosition = Dock.Left;

            // One point is reused for each button; each translation result is applied at once
            // before the next call overwrites it.
            Point translatedPoint;

            // going to swap the position for the system1
            translatedPoint = TemperatureCoordinateAssistant.To(
                newFormFactor, system1ToggleButton.ComponentPosition);
            // Left and top come from translating the form factor and the button's
            // ComponentPosition, so the placement depends on those two values set above.
            Canvas.SetLeft(system1ToggleButton, translatedPoint.X);
            Canvas.SetTop(system1ToggleButton, translatedPoint.Y);

            // going to swap the position for the PCH1
            translatedPoint = TemperatureCoordinateAssistant.To(
                newFormFactor, pchToggleButton.ComponentPosition);
            Canvas.SetLeft(pchToggleButton, translatedPoint.X);
            Canvas.SetTop(pchToggleButton, translatedPoint.Y);

            // going to swap the position for the CPU
            translatedPoint = TemperatureCoordinateAssistant.To(
                newFormFactor, cpuToggleButton.ComponentPosition);
            Canvas.SetLeft(cpuToggleButton, translatedPoint.X);
            Canvas.SetTop(cpuToggleButton, translatedPoint.Y);

            // going to swap the position for the PCIeX16
            translatedPoint = TemperatureCoordinateAssistant.To(
                newFormFactor, pcieX16ToggleButton.ComponentPosition);
            Canvas.SetLeft(pcieX16ToggleButton, translatedPoint.X);
            Canvas.SetTop(pcieX16ToggleButton, translatedPoint.Y);

            // going to swap the position for the VRM
            translatedPoint = TemperatureCoordinateAssistant.To(
                newFormFactor, vrmToggleButton.ComponentPosition);
            Canvas.SetLeft(vrmToggleButton, translatedPoint.X);
            Canvas.SetTop(vrmToggleButton, translatedPoint.Y);

            // going to swap the position for the system 2
            translatedPoint = TemperatureCoordinateAssistant.To(
                newFormFactor, system2ToggleButton.ComponentPosition);
            Canvas.SetLeft(system2ToggleButton, translatedPoint.X);
            Canvas.SetTop(system2ToggleButton, translatedPoint.Y);
        }

        /// <summary>
        /// Nine-input layout for one AMD group family with a fixed ATX picture. The flag splits the
        /// buttons into two sets: system1, EC1, CPU, PCIe X16, VRM and PCH are enabled when it is
        /// true, while PCIe 2nd X16, EC2 and system2 are EC-controlled and enabled only when it is
        /// false. The four positions choose where the PCH, VRM, EC1 and EC2 buttons go, and an
        /// Unknown PCH or EC2 position hides that button.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount9ATX4MGID4XXX09XX(
            bool bEnableIt8686,
            MotherboardLayoutComponentPositions pchMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions ec1MotherboardLayoutPosition,
            MotherboardLayoutComponentPositions ec2MotherboardLayoutPosition)
        {
            // The index starts at 0 and runs system1 0, EC1 1, CPU 2, PCIe X16 3, VRM 4, PCH 5 and
            // PCIe 2nd X16 6. EC2 then takes 7 and system2 8, or system2 takes 7 when EC2 is
            // skipped.
            var temperatureSensorIndexInit = 0;
            string temperatureTitle = string.Empty;
            // ATX is used only to translate the misc button's point; every other button here gets
            // fixed canvas coordinates.
            MotherboardFormFactors newFormFactor = MotherboardFormFactors.ATX;

            // going to retrieve the temperature title here
            this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
            system1ToggleButton.TemperatureTitle = temperatureTitle;

            // going to handle the "System 1" switch here
            system1ToggleButton.TemperatureInputIndex = temperatureSensorIndexInit++;
            system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            system1ToggleButton.ECControlStatus = false;
            // True for the first six buttons and negated for the last three, so only one set is
            // enabled at a time.
            system1ToggleButton.IsEnabled = bEnableIt8686;

            // going to retrieve the temperature Title here
            this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
            ec1ToggleButton.TemperatureTitle = temperatureTitle;

            // going to handle the EC1 switch here
            ec1ToggleButton.TemperatureInputIndex = temperatureSensorIndexInit++;
            ec1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.EC_1;
            ec1ToggleButton.ECControlStatus = false;
            ec1ToggleButton.IsEnabled = bEnableIt8686;

            // going to retrieve the temperature Title here
            this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
            cpuToggleButton.TemperatureTitle = temperatureTitle;

            // going to handle the CPU switch here
            cpuToggleButton.TemperatureInputIndex = temperatureSensorIndexInit++;
            cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            cpuToggleButton.ECControlStatus = false;
            cpuToggleButton.IsEnabled = bEnableIt8686;

            // going to retrieve the temperature Title here
            this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
            pcieX16ToggleButton.TemperatureTitle = temperatureTitle;

            // going to handle the PCIe X16 switch here
            pcieX16ToggleButton.TemperatureInputIndex = temperatureSensorIndexInit++;
            pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            pcieX16ToggleButton.ECControlStatus = false;
            pcieX16ToggleButton.IsEnabled = bEnableIt8686;

            // going to retrieve the temperature Title here
            this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
            vrmToggleButton.TemperatureTitle = temperatureTitle;

            // going to handle the VRM switch here
            vrmToggleButton.TemperatureInputIndex = temperatureSensorIndexInit++;
            vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            vrmToggleButton.ECControlStatus = false;
            vrmToggleButton.IsEnabled = bEnableIt8686;

            // going to retrieve the temperature Title here
            this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
            // The PCH takes index 5 even when its position is Unknown and it is hidden further
            // down, so the indices after it do not shift.
            pchToggleButton.TemperatureTitle = temperatureTitle;

            // going to handle the PCH switch here
            pchToggleButton.TemperatureInputIndex = temperatureSensorIndexInit++;
            pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            pchToggleButton.ECControlStatus = false;
            pchToggleButton.IsEnabled = bEnableIt8686;

            // going to retrieve the temperature Title here
            this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
            pcie2ndX16ToggleButton.TemperatureTitle = temperatureTitle;

            // going to handle the PCIe 2nd X16 switch here
            pcie2ndX16ToggleButton.TemperatureInputIndex = temperatureSensorIndexInit++;
            pcie2ndX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_2;
            // This and the two buttons after it are marked as EC-controlled, unlike the first six.
            pcie2ndX16ToggleButton.ECControlStatus = true;
            pcie2ndX16ToggleButton.IsEnabled = !bEnableIt8686;

            // With an Unknown EC2 position, EC2 gets no new title or index and the counter is not
            // advanced, so system2 takes the index EC2 would have used.
            if (ec2MotherboardLayoutPosition != MotherboardLayoutComponentPositions.Unknown)
            {
                // going to retrieve the temperature Title here
                this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
                ec2ToggleButton.TemperatureTitle = temperatureTitle;

                // going to handle the EC2 switch here
                ec2ToggleButton.TemperatureInputIndex = temperatureSensorIndexInit++;
                ec2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.EC_2;
                ec2ToggleButton.ECControlStatus = true;
                ec2ToggleButton.IsEnabled = !bEnableIt8686;
            }

            // going to retrieve the temperature Title here
            this.RetrieveTemperatureTitle(temperatureSensorIndexInit, out temperatureTitle);
            system2ToggleButton.TemperatureTitle = temperatureTitle;

            // going to handle the System 2 switch here
            system2ToggleButton.TemperatureInputIndex = temperatureSensorIndexInit++;
            // System2 ends up with index 8 when EC2 is present and 7 when it is not, as traced
            // from the counter start.
            system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_2;
            system2ToggleButton.ECControlStatus = true;
            system2ToggleButton.IsEnabled = !bEnableIt8686;

            // going to handle the VGA button position here
            ChangePosition4VGA(bEnableIt8686, 120, 272);

            // going to handle the Other MISC button position here
            Point translatedPoint2ndEc = TemperatureCoordinateAssistant.To(
                newFormFactor, MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin3);
            // The misc button's point comes from translating a fixed component position for ATX,
            // while VGA above gets literal coordinates; both receive the same flag as the buttons.
            ChangePosition4Misc(bEnableIt8686, translatedPoint2ndEc.X, translatedPoint2ndEc.Y);

            // going to show those temperature toggle
            if (system1ToggleButton.Visibility != Visibility.Visible)
            {
                // Each visibility check sets Visible only when the button isn't already visible;
                // the effect matches an unconditional assignment.
                system1ToggleButton.Visibility = Visibility.Visible;
            }

            // The PCH button is shown for any known position, including ones the placement switch
            // below treats as default.
            if (pchMotherboardLayoutPosition != MotherboardLayoutComponentPositions.Unknown)
            {
                if (pchToggleButton.Visibility != Visibility.Visible)
                {
                    pchToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.HideUnusedTemperatureToggleButton(pchToggleButton);
            }

            if (cpuToggleButton.Visibility != Visibility.Visible)
            {
                cpuToggleButton.Visibility = Visibility.Visible;
            }

            if (pcieX16ToggleButton.Visibility != Visibility.Visible)
            {
                pcieX16ToggleButton.Visibility = Visibility.Visible;
            }

            if (vrmToggleButton.Visibility != Visibility.Visible)
            {
                vrmToggleButton.Visibility = Visibility.Visible;
            }

            // EC1 is always shown here, whatever its layout position.
            if (ec1ToggleButton.Visibility != Visibility.Visible)
            {
                ec1ToggleButton.Visibility = Visibility.Visible;
            }

            if (pcie2ndX16ToggleButton.Visibility != Visibility.Visible)
            {
                pcie2ndX16ToggleButton.Visibility = Visibility.Visible;
            }

            // This uses the same Unknown test as the index step, so EC2 is shown exactly when it
            // received an index.
            if (ec2MotherboardLayoutPosition != MotherboardLayoutComponentPositions.Unknown)
            {
                if (ec2ToggleButton.Visibility != Visibility.Visible)
                {
                    ec2ToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.HideUnusedTemperatureToggleButton(ec2ToggleButton);
            }

            if (system2ToggleButton.Visibility != Visibility.Visible)
            {
                system2ToggleButton.Visibility = Visibility.Visible;
            }

            // From here on, coordinates are literal canvas values for the ATX picture, and they do
            // not go through the coordinate translation.
            Canvas.SetLeft(system1ToggleButton, 30);
            Canvas.SetTop(system1ToggleButton, 490);

            // Only the left side of the 24-pin power connector moves the PCH button to (380, 240);
            // PCH and every other value, including Unknown, place it at (330, 400).
            switch (pchMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin:
                    Canvas.SetLeft(pchToggleButton, 380);
                    Canvas.SetTop(pchToggleButton, 240);
                    break;

                case MotherboardLayoutComponentPositions.PCH:
                default:
                    Canvas.SetLeft(pchToggleButton, 330);
                    Canvas.SetTop(pchToggleButton, 400);
                    break;
            }

            Canvas.SetLeft(cpuToggleButton, 220);
            Canvas.SetTop(cpuToggleButton, 150);

            Canvas.SetLeft(pcieX16ToggleButton, 120);
            Canvas.SetTop(pcieX16ToggleButton, 328);

            // FrontOfCPU puts the VRM button at (220, 20); RightSideOfCPU and any other value put
            // it at (30, 150).
            switch (vrmMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(vrmToggleButton, 220);
                    Canvas.SetTop(vrmToggleButton, 20);
                    break;

                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                default:
                    Canvas.SetLeft(vrmToggleButton, 30);
                    Canvas.SetTop(vrmToggleButton, 150);
                    break;
            }

            // Five placements are possible for EC1; any value not listed, such as Unknown, falls
            // to the (380, 41) default with the right-side cases.
            switch (ec1MotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin:
                    Canvas.SetLeft(ec1ToggleButton, 380);
                    Canvas.SetTop(ec1ToggleButton, 240);
                    break;

                case MotherboardLayoutComponentPositions.BackOfLastPCIeSlot:
                    Canvas.SetLeft(ec1ToggleButton, 261);
                    Canvas.SetTop(ec1ToggleButton, 521);
                    break;

                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(ec1ToggleButton, 220);
                    Canvas.SetTop(ec1ToggleButton, 20);
                    // Only this case sets a dock side for EC1; the other cases keep the
                    // DockPosition a previous layout left.
                    ec1ToggleButton.DockPosition = Dock.Left;
                    break;

                case MotherboardLayoutComponentPositions.PCH:
                    Canvas.SetLeft(ec1ToggleButton, 330);
                    Canvas.SetTop(ec1ToggleButton, 400);
                    break;

                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                case MotherboardLayoutComponentPositions.RightSideOfATXPowerConnector24pin:
                default:
                    Canvas.SetLeft(ec1ToggleButton, 380);
                    Canvas.SetTop(ec1ToggleButton, 41);
                    break;
            }

            // The second PCIe X16 button always sits at (120, 400), below the first one at (120,
            // 328).
            Canvas.SetLeft(pcie2ndX16ToggleButton, 120);
            Canvas.SetTop(pcie2ndX16ToggleButton, 400);

            // The default case also covers Unknown, which places the hidden EC2 button at (261,
            // 521) without showing it.
            switch (ec2MotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin:
                    Canvas.SetLeft(ec2ToggleButton, 380);
                    Canvas.SetTop(ec2ToggleButton, 240);
                    break;

                case MotherboardLayoutComponentPositions.RightSideOfATXPowerConnector24pin:
                    Canvas.SetLeft(ec2ToggleButton, 380);
                    Canvas.SetTop(ec2ToggleButton, 41);
                    break;

                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(ec2ToggleButton, 220);
                    Canvas.SetTop(ec2ToggleButton, 20);
                    // As with EC1, only the FrontOfCPU case sets EC2's dock side to the left.
                    ec2ToggleButton.DockPosition = Dock.Left;
                    break;

                case MotherboardLayoutComponentPositions.BackOfLastPCIeSlot:
                default:
                    Canvas.SetLeft(ec2ToggleButton, 261);
                    Canvas.SetTop(ec2ToggleButton, 521);
                    break;
            }

            // System2 sits at (380, 490), level with system1 at (30, 490) on the other side of the
            // picture.
            Canvas.SetLeft(system2ToggleButton, 380);
            Canvas.SetTop(system2ToggleButton, 490);
        }
    }
}
