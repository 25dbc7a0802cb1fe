/*
 * Sets up the temperature toggle buttons on the motherboard diagram for AMD boards with five
 * temperature inputs, one method per board layout. Each method walks a counter from 0 to 4,
 * fetching a title through RetrieveTemperatureTitle and handing that same index and a
 * TemperatureInputPositions source to one button at a time, so the order of the blocks fixes which
 * input each button shows. It then makes the assigned buttons visible and disables and hides the
 * leftover buttons, together with the VGA and misc groups. Finally it places the buttons with
 * Canvas coordinates and dock sides. The three variants that take parameters also hide or move the
 * VRM, VSOC and PCH buttons according to MotherboardLayoutComponentPositions values.
 */
using System.Windows;
using System.Windows.Controls;
using MB.CPNT.EZTune.Utilities.Fan;
using MB.CPNT.EZTune.Utilities.Temperature;

namespace MB.CPNT.EZTune.Fan
{
    public partial class FanPositionTemperatureInPanel : UserControl
    {
        /// <summary>
        /// Plain five-input layout: inputs 0 to 4 go to system1, PCH, CPU, VRM and system2 in that
        /// order, and all five are shown. The system2 button carries the VSOC source, so the
        /// button's field name does not tell which reading it displays; TemperatureInputPosition
        /// does.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount5()
        {
            // Running input index shared by every block below; each block reads it and then
            // advances it by one, so it ends at 5 after the last block.
            int temperatureInputIndex = 0;
            // Filled by each RetrieveTemperatureTitle call through its out parameter; the empty
            // start value is overwritten before any use.
            string temperatureTitle = string.Empty;

            // The title is fetched for the current index before the assignment below advances the
            // counter, so a button's title and index refer to the same input; moving the index
            // assignment above this call would give each button the title of the next input.
            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.system1ToggleButton.TemperatureTitle = temperatureTitle;
            // Post-increment: the button receives the current value and the counter moves on, so
            // system1 gets 0 and the next block starts at 1.
            this.system1ToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            // The source the button reads is set separately from its index and does not follow
            // from its field name.
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            // Each assigned button is marked as not under EC control and enabled, so a disabled
            // state set by another layout method does not carry into this one.
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.pchToggleButton.TemperatureTitle = temperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.cpuToggleButton.TemperatureTitle = temperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.vrmToggleButton.TemperatureTitle = temperatureTitle;
            // VRM takes index 3 here; PCH got 1 and CPU 2 in the blocks above.
            this.vrmToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.system2ToggleButton.TemperatureTitle = temperatureTitle;
            this.system2ToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            // The system2 button gets index 4 and the VSOC source in this layout.
            this.system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.VSOC;
            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = true;

            // All five assigned buttons are made visible, because other layout methods in this
            // class hide some of them (the ATX and 6XXX variants hide system2, for example); each
            // check writes Visibility only when it is not already Visible.
            if (this.system1ToggleButton.Visibility != Visibility.Visible)
                this.system1ToggleButton.Visibility = Visibility.Visible;

            if (this.pchToggleButton.Visibility != Visibility.Visible)
                this.pchToggleButton.Visibility = Visibility.Visible;

            if (this.cpuToggleButton.Visibility != Visibility.Visible)
                this.cpuToggleButton.Visibility = Visibility.Visible;

            if (this.vrmToggleButton.Visibility != Visibility.Visible)
                this.vrmToggleButton.Visibility = Visibility.Visible;

            if (this.system2ToggleButton.Visibility != Visibility.Visible)
                this.system2ToggleButton.Visibility = Visibility.Visible;

            // Buttons that get no input in this layout are cleared of EC control and disabled
            // before being hidden, so none of them stays enabled or under EC control from an
            // earlier call.
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = false;

            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;

            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;

            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;

            // Hides the four leftover buttons, then the VGA and misc button groups through their
            // own helpers; this method sets no title or index on any of them.
            this.HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            this.HideButton4VGA();
            this.HideButton4Misc();

            // Only the PCH and CPU buttons get an explicit dock side here, both Left; this method
            // does not set DockPosition on the other buttons.
            this.pchToggleButton.DockPosition = Dock.Left;
            this.cpuToggleButton.DockPosition = Dock.Left;

            // Fixed diagram coordinates as (left, top): system1 (20, 450), PCH (340, 400), CPU
            // (210, 200), VRM (80, 150) and system2 (288, 200). Canvas.SetLeft and SetTop affect
            // placement only while the button's parent is a Canvas.
            Canvas.SetLeft(this.system1ToggleButton, 20);
            Canvas.SetTop(this.system1ToggleButton, 450);

            Canvas.SetLeft(this.pchToggleButton, 340);
            Canvas.SetTop(this.pchToggleButton, 400);

            Canvas.SetLeft(this.cpuToggleButton, 210);
            Canvas.SetTop(this.cpuToggleButton, 200);

            Canvas.SetLeft(this.vrmToggleButton, 80);
            Canvas.SetTop(this.vrmToggleButton, 150);

            Canvas.SetLeft(this.system2ToggleButton, 288);
            Canvas.SetTop(this.system2ToggleButton, 200);
        }

        /// <summary>
        /// Mini-ITX form of the five-input layout: the same index order, sources and visibility as
        /// the method above, with different dock sides and coordinates.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount5MiniITX()
        {
            int temperatureInputIndex = 0;
            string temperatureTitle = string.Empty;

            // Index 0 again goes to system1; the blocks below give PCH 1, CPU 2, VRM 3 and system2
            // (VSOC) 4, each title fetched before the counter advances.
            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.system1ToggleButton.TemperatureTitle = temperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.pchToggleButton.TemperatureTitle = temperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.cpuToggleButton.TemperatureTitle = temperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.vrmToggleButton.TemperatureTitle = temperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.system2ToggleButton.TemperatureTitle = temperatureTitle;
            this.system2ToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.VSOC;
            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = true;

            // The five assigned buttons are forced visible here as well, since other layouts may
            // have hidden them.
            if (this.system1ToggleButton.Visibility != Visibility.Visible)
                this.system1ToggleButton.Visibility = Visibility.Visible;

            if (this.pchToggleButton.Visibility != Visibility.Visible)
                this.pchToggleButton.Visibility = Visibility.Visible;

            if (this.cpuToggleButton.Visibility != Visibility.Visible)
                this.cpuToggleButton.Visibility = Visibility.Visible;

            if (this.vrmToggleButton.Visibility != Visibility.Visible)
                this.vrmToggleButton.Visibility = Visibility.Visible;

            if (this.system2ToggleButton.Visibility != Visibility.Visible)
                this.system2ToggleButton.Visibility = Visibility.Visible;

            // The four unused buttons are disabled and cleared of EC control before hiding, as in
            // the standard layout.
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = false;

            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;

            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;

            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;

            this.HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            this.HideButton4VGA();
            this.HideButton4Misc();

            // Here the PCH and system2 buttons dock Left, where the standard layout docks PCH and
            // CPU; the CPU dock side is not set by this method.
            this.pchToggleButton.DockPosition = Dock.Left;
            this.system2ToggleButton.DockPosition = Dock.Left;

            // Coordinates for this layout: system1 (30, 430), PCH (286, 380), CPU (200, 200), VRM
            // (80, 200) and system2 (80, 100).
            Canvas.SetLeft(this.system1ToggleButton, 30);
            Canvas.SetTop(this.system1ToggleButton, 430);

            Canvas.SetLeft(this.pchToggleButton, 286);
            Canvas.SetTop(this.pchToggleButton, 380);

            Canvas.SetLeft(this.cpuToggleButton, 200);
            Canvas.SetTop(this.cpuToggleButton, 200);

            Canvas.SetLeft(this.vrmToggleButton, 80);
            Canvas.SetTop(this.vrmToggleButton, 200);

            Canvas.SetLeft(this.system2ToggleButton, 80);
            Canvas.SetTop(this.system2ToggleButton, 100);
        }

        /// <summary>
        /// Layout whose PCH and VRM positions come from the caller. Inputs go to system1 0, CPU 1,
        /// the pcieX16 button 2 with the PCIEX16_1 source, VRM 3 and PCH 4, and system2 is unused.
        /// Passing NotExist for either position hides that button, and the VRM position also
        /// chooses its coordinates.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount5ATX4MGID4XXX05XX(
            MotherboardLayoutComponentPositions pchMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition)
        {
            // The counter advances in every block, even for buttons hidden later, so a missing VRM
            // still uses index 3 and PCH keeps index 4 whether or not the VRM exists.
            int temperatureInputIndex = 0;
            string temperatureTitle = string.Empty;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.system1ToggleButton.TemperatureTitle = temperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.cpuToggleButton.TemperatureTitle = temperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.pcieX16ToggleButton.TemperatureTitle = temperatureTitle;
            this.pcieX16ToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            // The slot button takes the PCIEX16_1 source and index 2 from the counter.
            this.pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.vrmToggleButton.TemperatureTitle = temperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.pchToggleButton.TemperatureTitle = temperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;

            // System1, CPU and PCIe x16 are always shown in this layout; VRM and PCH depend on the
            // parameters.
            if (this.system1ToggleButton.Visibility != Visibility.Visible)
                this.system1ToggleButton.Visibility = Visibility.Visible;

            if (this.cpuToggleButton.Visibility != Visibility.Visible)
                this.cpuToggleButton.Visibility = Visibility.Visible;

            if (this.pcieX16ToggleButton.Visibility != Visibility.Visible)
                this.pcieX16ToggleButton.Visibility = Visibility.Visible;

            // Every value other than NotExist shows the VRM button; NotExist hides it, though the
            // button was already enabled with index 3 above.
            if (vrmMotherboardLayoutPosition != MotherboardLayoutComponentPositions.NotExist)
            {
                if (this.vrmToggleButton.Visibility != Visibility.Visible)
                    this.vrmToggleButton.Visibility = Visibility.Visible;
            }
            else
                this.HideUnusedTemperatureToggleButton(this.vrmToggleButton);

            // The PCH button follows the same rule: NotExist hides it, every other value shows it.
            if (pchMotherboardLayoutPosition != MotherboardLayoutComponentPositions.NotExist)
            {
                if (this.pchToggleButton.Visibility != Visibility.Visible)
                    this.pchToggleButton.Visibility = Visibility.Visible;
            }
            else
                this.HideUnusedTemperatureToggleButton(this.pchToggleButton);

            // system2 has no input in this layout, so it joins ec1, pcie2ndX16 and ec2 in the
            // group that is disabled and hidden.
            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = false;

            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;

            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;

            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;

            this.HideUnusedTemperatureToggleButton(this.system2ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            this.HideButton4VGA();
            this.HideButton4Misc();

            // Fixed positions: system1 (30, 490), CPU (220, 150) and PCIe x16 (120, 328).
            Canvas.SetLeft(this.system1ToggleButton, 30);
            Canvas.SetTop(this.system1ToggleButton, 490);

            Canvas.SetLeft(this.cpuToggleButton, 220);
            Canvas.SetTop(this.cpuToggleButton, 150);

            Canvas.SetLeft(this.pcieX16ToggleButton, 120);
            Canvas.SetTop(this.pcieX16ToggleButton, 328);

            // The VRM button is placed even when it was hidden above. FrontOfCPU puts it at (220,
            // 20); RightSideOfCPU and every other value, NotExist included, fall to the default
            // branch at (30, 150).
            switch (vrmMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(this.vrmToggleButton, 220);
                    Canvas.SetTop(this.vrmToggleButton, 20);
                    
                    break;

                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                default:
                    Canvas.SetLeft(this.vrmToggleButton, 30);
                    Canvas.SetTop(this.vrmToggleButton, 150);
                    
                    break;
            }

            // PCH goes to (330, 400) whatever pchMotherboardLayoutPosition is; that parameter only
            // decides visibility.
            Canvas.SetLeft(this.pchToggleButton, 330);
            Canvas.SetTop(this.pchToggleButton, 400);
        }

        /// <summary>
        /// Micro-ATX layout with three positions supplied by the caller. Inputs go to system1 0,
        /// pcieX16 1, CPU 2, VRM 3 and PCH 4, and the pcieX16 button carries the VSOC source, so
        /// vrmSocMotherboardLayoutPosition controls that button's visibility and placement. The VRM
        /// position does the same for the VRM button, while the PCH position only decides whether
        /// PCH is shown.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount5MicroATX4MGID6XXX05XX(
            MotherboardLayoutComponentPositions pchMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions vrmSocMotherboardLayoutPosition)
        {
            int temperatureInputIndex = 0;
            string temperatureTitle = string.Empty;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.system1ToggleButton.TemperatureTitle = temperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;

            // The pcieX16 button takes index 1 and the VSOC reading; no PCIe slot source is
            // assigned in this layout.
            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.pcieX16ToggleButton.TemperatureTitle = temperatureTitle;
            this.pcieX16ToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.VSOC;
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.cpuToggleButton.TemperatureTitle = temperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.vrmToggleButton.TemperatureTitle = temperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.pchToggleButton.TemperatureTitle = temperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;

            if (this.system1ToggleButton.Visibility != Visibility.Visible)
                this.system1ToggleButton.Visibility = Visibility.Visible;

            if (this.cpuToggleButton.Visibility != Visibility.Visible)
                this.cpuToggleButton.Visibility = Visibility.Visible;

            // The VSOC reading sits on the pcieX16 button, so its visibility follows
            // vrmSocMotherboardLayoutPosition: NotExist hides it and every other value shows it.
            // Index 1 stays assigned either way, so CPU keeps index 2.
            if (vrmSocMotherboardLayoutPosition != MotherboardLayoutComponentPositions.NotExist)
            {
                if (this.pcieX16ToggleButton.Visibility != Visibility.Visible)
                    this.pcieX16ToggleButton.Visibility = Visibility.Visible;
            }
            else
                this.HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);

            // VRM and PCH follow the same NotExist rule, each with its own parameter.
            if (vrmMotherboardLayoutPosition != MotherboardLayoutComponentPositions.NotExist)
            {
                if (this.vrmToggleButton.Visibility != Visibility.Visible)
                    this.vrmToggleButton.Visibility = Visibility.Visible;
            }
            else
                this.HideUnusedTemperatureToggleButton(this.vrmToggleButton);

            if (pchMotherboardLayoutPosition != MotherboardLayoutComponentPositions.NotExist)
            {
                if (this.pchToggleButton.Visibility != Visibility.Visible)
                    this.pchToggleButton.Visibility = Visibility.Visible;
            }
            else
                this.HideUnusedTemperatureToggleButton(this.pchToggleButton);

            // system2 gets no input here because VSOC is on the pcieX16 button; it is disabled and
            // hidden with ec1, pcie2ndX16 and ec2.
            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = false;

            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;

            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;

            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;

            this.HideUnusedTemperatureToggleButton(this.system2ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            this.HideButton4VGA();
            this.HideButton4Misc();

            // Fixed positions: system1 (20, 450) and CPU (200, 200); PCH is placed at the end.
            Canvas.SetLeft(this.system1ToggleButton, 20);
            Canvas.SetTop(this.system1ToggleButton, 450);

            Canvas.SetLeft(this.cpuToggleButton, 200);
            Canvas.SetTop(this.cpuToggleButton, 200);

            // FrontOfCPU puts the VSOC button at (80, 150) and leaves its DockPosition as it was;
            // RightSideOfCPU and every other value, NotExist included, place it at (292, 200)
            // docked Right.
            switch (vrmSocMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(this.pcieX16ToggleButton, 80);
                    Canvas.SetTop(this.pcieX16ToggleButton, 150);
                    
                    break;

                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                default:
                    Canvas.SetLeft(this.pcieX16ToggleButton, 292);
                    Canvas.SetTop(this.pcieX16ToggleButton, 200);

                    this.pcieX16ToggleButton.DockPosition = Dock.Right;

                    break;
            }

            // The VRM button uses the same two placements as the VSOC button: (80, 150) for
            // FrontOfCPU, otherwise (292, 200) docked Right.
            switch (vrmMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(this.vrmToggleButton, 80);
                    Canvas.SetTop(this.vrmToggleButton, 150);
                    
                    break;

                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                default:
                    Canvas.SetLeft(this.vrmToggleButton, 292);
                    Canvas.SetTop(this.vrmToggleButton, 200);

                    this.vrmToggleButton.DockPosition = Dock.Right;

                    break;
            }

            // PCH is placed at (340, 400) whether or not it is shown.
            Canvas.SetLeft(this.pchToggleButton, 340);
            Canvas.SetTop(this.pchToggleButton, 400);
        }

        /// <summary>
        /// Mini-ITX counterpart of the micro-ATX method above, with the same index order, sources
        /// and visibility rules. system1 sits at (30, 430), and the FrontOfCPU positions for the
        /// VSOC and VRM buttons are at (80, 200).
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount5MiniITX4MGID6XXX05XX(
            MotherboardLayoutComponentPositions pchMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions vrmSocMotherboardLayoutPosition)
        {
            int temperatureInputIndex = 0;
            string temperatureTitle = string.Empty;

            // Index 0 goes to system1, then VSOC on the pcieX16 button at 1, CPU 2, VRM 3 and PCH
            // 4.
            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.system1ToggleButton.TemperatureTitle = temperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.pcieX16ToggleButton.TemperatureTitle = temperatureTitle;
            this.pcieX16ToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.VSOC;
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.cpuToggleButton.TemperatureTitle = temperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.vrmToggleButton.TemperatureTitle = temperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;

            this.RetrieveTemperatureTitle(temperatureInputIndex, out temperatureTitle);
            this.pchToggleButton.TemperatureTitle = temperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = temperatureInputIndex++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;

            if (this.system1ToggleButton.Visibility != Visibility.Visible)
                this.system1ToggleButton.Visibility = Visibility.Visible;

            if (this.cpuToggleButton.Visibility != Visibility.Visible)
                this.cpuToggleButton.Visibility = Visibility.Visible;

            // The VSOC (pcieX16), VRM and PCH buttons follow their parameters: NotExist hides the
            // button and any other value shows it, and the assigned indices stay the same either
            // way.
            if (vrmSocMotherboardLayoutPosition != MotherboardLayoutComponentPositions.NotExist)
            {
                if (this.pcieX16ToggleButton.Visibility != Visibility.Visible)
                    this.pcieX16ToggleButton.Visibility = Visibility.Visible;
            }
            else
                this.HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);

            if (vrmMotherboardLayoutPosition != MotherboardLayoutComponentPositions.NotExist)
            {
                if (this.vrmToggleButton.Visibility != Visibility.Visible)
                    this.vrmToggleButton.Visibility = Visibility.Visible;
            }
            else
                this.HideUnusedTemperatureToggleButton(this.vrmToggleButton);

            if (pchMotherboardLayoutPosition != MotherboardLayoutComponentPositions.NotExist)
            {
                if (this.pchToggleButton.Visibility != Visibility.Visible)
                    this.pchToggleButton.Visibility = Visibility.Visible;
            }
            else
                this.HideUnusedTemperatureToggleButton(this.pchToggleButton);

            // As in the micro-ATX layout, system2 is unused and is disabled and hidden with ec1,
            // pcie2ndX16 and ec2.
            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = false;

            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;

            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;

            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;

            this.HideUnusedTemperatureToggleButton(this.system2ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            this.HideButton4VGA();
            this.HideButton4Misc();

            // Fixed positions: system1 (30, 430) and CPU (200, 200).
            Canvas.SetLeft(this.system1ToggleButton, 30);
            Canvas.SetTop(this.system1ToggleButton, 430);

            Canvas.SetLeft(this.cpuToggleButton, 200);
            Canvas.SetTop(this.cpuToggleButton, 200);

            // FrontOfCPU gives the VSOC button (80, 200) with its dock side unchanged;
            // RightSideOfCPU and all other values give (292, 200) docked Right.
            switch (vrmSocMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(this.pcieX16ToggleButton, 80);
                    Canvas.SetTop(this.pcieX16ToggleButton, 200);
                   
                    break;

                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                default:
                    Canvas.SetLeft(this.pcieX16ToggleButton, 292);
                    Canvas.SetTop(this.pcieX16ToggleButton, 200);

                    this.pcieX16ToggleButton.DockPosition = Dock.Right;

                    break;
            }

            // VRM uses the same rule and coordinates as the VSOC button above.
            switch (vrmMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(this.vrmToggleButton, 80);
                    Canvas.SetTop(this.vrmToggleButton, 200);
                    
                    break;

                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                default:
                    Canvas.SetLeft(this.vrmToggleButton, 292);
                    Canvas.SetTop(this.vrmToggleButton, 200);

                    this.vrmToggleButton.DockPosition = Dock.Right;

                    break;
            }

            // PCH sits at (340, 400), as in the micro-ATX layout.
            Canvas.SetLeft(this.pchToggleButton, 340);
            Canvas.SetTop(this.pchToggleButton, 400);
        }
    }
}
