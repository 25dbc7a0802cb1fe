/*
 * Lays out one toggle button per board temperature sensor on a picture of the motherboard and
 * reports which sensor the user picks. The constructor hides the optional buttons and creates a
 * vendor-specific group description. `ChangeImage4HealthNumber` decodes the health number into a
 * form factor and that description, then sets `TemperatureInputCount`.
 * `ChangePosition4TemperatureInputCount` sends layout to an Intel or AMD routine, which uses
 * `ChangePosition4TemperatureInputCount9` or the Mini-ITX routine to set each button's index,
 * title, enabled state and canvas position. A click updates `Title` and `SelectedIndex` and raises
 * `LocationChanged`, and `Start`/`Stop` drive a 3-second `DispatcherTimer` for readings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using MB.CPNT.EZTune.Utilities.Processor;

using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Device.Thermometer;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.PlatformConfiguration;
using Norrano.Globalization.Temperature;
using Norrano.Processor;
using Norrano.Engine.EnvironmentControl.HardwareMonitor;
using MB.CPNT.EZTune.Fan;
using Norrano.Globalization.EnvironmentControl;

using LocalSourceResources4View = MB.CPNT.EZTune.Properties.Resources;
using Norrano.Globalization.ResourceTranslator;
using Norrano.Globalization.ResourceTranslator.WPF4DotNet;
using MB.CPNT.EZTune.Utilities.Temperature;
using static MB.CPNT.EZTune.Utilities.Definition;
using Norrano.EnvironmentControl.Common.Mainboard.NewGenerationController;
using MB.CPNT.EZTune.Setting;
using Norrano.Engine.EnvironmentControl.TipLog;
using System.Windows.Interop;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// Interaction logic for FanPositionTemperatureInPanel.xaml
    /// </summary>
    public partial class FanPositionTemperatureInPanel : UserControl
    {
        /// <summary>
        /// Hidden keeps a button's layout slot but draws nothing; Collapsed, below, gives up the
        /// slot as well.
        /// </summary>
        private const Visibility VISIBILITY_UNUSED_CONTROL = Visibility.Hidden;
        private const Visibility VISIBILITY_USED_DISABLE_CONTROL = Visibility.Collapsed;

        #region 變數
        /// <summary>
        /// Set to null in the constructor; nothing in this class assigns it afterwards.
        /// </summary>
        private HardwareMonitorControlModule m_hardwareMonitorControlManager;
        /// <summary>
        /// Created lazily by `Start` and kept after `Stop`, so one timer and one Tick subscription
        /// serve every start/stop cycle.
        /// </summary>
        private DispatcherTimer m_hardwareMonitorDispatcherTimer;
        /// <summary>
        /// Keyed by an int; the constructor leaves it null.
        /// </summary>
        private Dictionary<int, string> m_temperatureTitleTable;
        /// <summary>
        /// Holds ints; the constructor leaves it null.
        /// </summary>
        private List<int> m_temperatureVisibleTable;
        #endregion

        public FanPositionTemperatureInPanel()
        {
            InitializeComponent();

            m_hardwareMonitorControlManager = null;
            m_hardwareMonitorDispatcherTimer = null;
            m_temperatureTitleTable = null;
            m_temperatureVisibleTable = null;
            // A new collection per instance, because a reference-type dependency property default
            // would otherwise be one object shared by every panel.
            TemperatureInputItems = new ObservableCollection<KeyValuePair<int, string>>();

            // The designer gets the bare XAML: nothing below runs, so no processor vendor is
            // queried and no buttons are hidden.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Each optional sensor button starts hidden until a layout routine decides which ones
            // the board has; the CPU button is not in this list and keeps its XAML visibility.
            HideUnusedTemperatureToggleButton(system1ToggleButton);
            HideUnusedTemperatureToggleButton(pchToggleButton);
            HideUnusedTemperatureToggleButton(pcieX16ToggleButton);
            HideUnusedTemperatureToggleButton(vrmToggleButton);
            HideUnusedTemperatureToggleButton(ec1ToggleButton);
            HideUnusedTemperatureToggleButton(pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(ec2ToggleButton);
            HideUnusedTemperatureToggleButton(system2ToggleButton);
            HideButton4VGA();
            HideButton4Misc();

            // Only Intel and AMD get a description object; for any other vendor
            // `GroupIdentificationDescription` stays null.
            switch (MB.CPNT.EZTune.Utilities.Processor.ProcessorBasicInfo.Instance.Vendor)
            {
                case ProcessorVendors.Intel:
                    GroupIdentificationDescription = new MotherboardGroupIdentificationDescription();
                    break;
                case ProcessorVendors.Amd:
                    GroupIdentificationDescription = new AmdMotherboardGroupIdentificationDescription();
                    break;
            }

            this.IsEnabledChanged += this.FanPositionTemperatureInPanel_IsEnabledChanged;
        }

        #region 事件、處理函式
        /// <summary>
        /// Routed event raised through `OnLocationChanged` after a click checks a sensor button,
        /// carrying the previous and new `SelectedIndex`.
        /// </summary>
        public event TemperatureInputSelectionChangedRoutedEventHandler LocationChanged
        {
            add { AddHandler(LocationChangedEvent, value); }
            remove { RemoveHandler(LocationChangedEvent, value); }
        }
        #endregion

        #region property
        /// <summary>
        /// Set on the first Loaded event, so the deferred layout is queued once even if the control
        /// is loaded again.
        /// </summary>
        public bool HasLoaded { get; protected set; }

        /// <summary>
        /// Dependency-property wrapper; this class only stores the value.
        /// </summary>
        public int FanControlIndex
        {
            get { return (int)GetValue(FanControlIndexProperty); }
            set { SetValue(FanControlIndexProperty, value); }
        }
        /// <summary>
        /// Receives the `TemperatureTitle` of the button the user checks.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Created per vendor in the constructor; `ChangeImage4HealthNumber` copies decoded board
        /// data into it, and the int overload of `ChangePosition4TemperatureInputCount` reuses it
        /// when the counts match.
        /// </summary>
        public MotherboardGroupIdentificationBasicDescription GroupIdentificationDescription { get; private set; }

        /// <summary>
        /// Encoded board identity; `Start` refuses to run while it is 65535 or less, so 0 or any
        /// 16-bit value yields false.
        /// </summary>
        public ulong HealthNumber
        {
            get { return (ulong)GetValue(HealthNumberProperty); }
            set { SetValue(HealthNumberProperty, value); }
        }

        /// <summary>
        /// Written only inside this class, from the LED-ID or board-ID result in
        /// `ChangeImage4HealthNumber`.
        /// </summary>
        public MotherboardFormFactors FormFactor
        {
            get { return
                    (MotherboardFormFactors)GetValue(FormFactorProperty); }
            private set { SetValue(FormFactorProperty, value); }
        }

        /// <summary>
        /// Index of the checked sensor as resolved by `RetrieveIndex4TemperatureInputToggleButton`;
        /// updated only by a click that leaves the button checked.
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }
        /// <summary>
        /// Written by `ChangeImage4HealthNumber`, which sometimes passes it through 0 first so a
        /// repeated count still counts as a change.
        /// </summary>
        public int TemperatureInputCount
        {
            get { return(int)GetValue(TemperatureInputCountProperty); }
            set { SetValue(TemperatureInputCountProperty, value); }
        }
        public Norrano.Globalization.Temperature.TemperatureUnits TemperatureUnit
        {
            get { return (Norrano.Globalization.Temperature.TemperatureUnits)GetValue(TemperatureUnitProperty); }
            set { SetValue(TemperatureUnitProperty, value); }
        }
        public Visibility ComboBoxVisibility
        {
            get { return (Visibility)GetValue(ComboBoxVisibilityProperty); }
            set { SetValue(ComboBoxVisibilityProperty, value); }
        }
        /// <summary>
        /// The constructor replaces the default with a fresh empty collection.
        /// </summary>
        public ObservableCollection<KeyValuePair<int, string>> TemperatureInputItems
        {
            get { return (ObservableCollection<KeyValuePair<int, string>>)GetValue(TemperatureInputItemsProperty); }
            set { SetValue(TemperatureInputItemsProperty, value); }
        }

        #endregion

        #region 相關函式
        /// <summary>
        /// 啟動監控機制(偵測溫度變化)。
        /// </summary>
        /// <returns>true：已啟動、false：未啟動。</returns>
        public bool Start()
        {
            // Result is true when the timer is running on exit, whether it was started now or
            // already running.
            var returnedResult = false;

            // HealthNumber must exceed 65535, e.g. 65535 returns false without creating a timer
            // while 65536 proceeds.
            if (HealthNumber <= 65535UL)
            {
                return returnedResult;
            }
            // Already running: report success without touching the timer.
            if ((m_hardwareMonitorDispatcherTimer != null) && (m_hardwareMonitorDispatcherTimer.IsEnabled))
            {
                returnedResult = true;
                return returnedResult;
            }

            // Interval and Tick handler are attached only when the timer is first created, so
            // calling Start after Stop does not add a second handler.
            if (m_hardwareMonitorDispatcherTimer == null)
            {
                m_hardwareMonitorDispatcherTimer = new DispatcherTimer();
                m_hardwareMonitorDispatcherTimer.Interval = TimeSpan.FromSeconds(3.0);
                m_hardwareMonitorDispatcherTimer.Tick += this.HardwareMonitorDispatcherTimer_Tick;
            }
            if (m_hardwareMonitorDispatcherTimer.IsEnabled == false)
            {
                m_hardwareMonitorDispatcherTimer.Start();
            }

            returnedResult = true;
            return returnedResult;
        }
        /// <summary>
        /// 停止監控機制(偵測溫度變化)。
        /// </summary>
        public void Stop()
        {
            // Nothing to stop if Start never created the timer or it is already stopped; the timer
            // object is kept for the next Start.
            if (m_hardwareMonitorDispatcherTimer == null)
            {
                return;
            }
            
            if (m_hardwareMonitorDispatcherTimer.IsEnabled == false)
            {
                return;
            }
            m_hardwareMonitorDispatcherTimer.Stop();
        }
        /// <summary>
        /// 檢查監控機制(偵測溫度變化)是否處於啟用狀態。
        /// </summary>
        /// <returns>true：啟用中、false：未啟用。</returns>
        public bool IsRunning()
        {
            return CheckRunning4HardwareMonitorTimer();
        }

        /// <summary>
        /// Pushes the caller's data straight to `ShowHardwareMonitor`, independent of whether the
        /// timer is running.
        /// </summary>
        public void Refresh(HardwareMonitoredDataCollection newHardwareMonitoredDatas)
        {
            ShowHardwareMonitor(newHardwareMonitoredDatas);
        }

        internal void OnLocationChanged(int originalValue, int newValue)
        {
            // Both indexes go into the routed args, built with `LocationChangedEvent`, so handlers
            // can tell the old selection from the new one.
            var tempRoutedEventArgs = new TemperatureInputSelectionChangedRoutedEventArgs(LocationChangedEvent, originalValue, newValue);
            RaiseEvent(tempRoutedEventArgs);
        }
        #endregion

        #region Handler
        /// <summary>
        /// Only the first load queues the layout. `BeginInvoke` at Normal priority runs it after
        /// the current dispatcher work, and the lambda reads `TemperatureInputCount` at that later
        /// moment, not when Loaded fires.
        /// </summary>
        private void FanPositionTemperatureInPanel_Loaded(object sender, RoutedEventArgs e)
        {
            if (HasLoaded == false)
            {
                HasLoaded = true;

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    ChangePosition4TemperatureInputCount(TemperatureInputCount);
                }));
            }
        }

        /// <summary>
        /// Unloading takes no action; a started timer keeps running until `Stop` is called.
        /// </summary>
        private void FanPositionTemperatureInPanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles a click on any sensor button: senders that are not `TemperatureToggleButton` are
        /// ignored, and the selection state is updated before the index is resolved.
        /// </summary>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            TemperatureToggleButton tempSourceButton = null;
            int tempPreviousSelectedIndex = 0;
            int tempCurrentSelectedIndex = 0;
            bool tempIsChecked = false;

            tempSourceButton = sender as TemperatureToggleButton;
            if (tempSourceButton == null)
            {
                return;
            }
            // IsChecked and the previous SelectedIndex are captured before
            // `SelectTemperatureInputToggleButton` runs, so the checks below use the values as
            // they stood right after the click.
            tempIsChecked = tempSourceButton.IsChecked;

            tempPreviousSelectedIndex = SelectedIndex;


            SelectTemperatureInputToggleButton(sender);


            RetrieveIndex4TemperatureInputToggleButton(sender, out tempCurrentSelectedIndex);
            // -1 means the button could not be mapped to an index; Title, SelectedIndex and the
            // event are left alone.
            if (tempCurrentSelectedIndex == -1)
            {
                return;
            }

            // A click that leaves the button unchecked still ran the selection call above but
            // changes no property and raises no event.
            if (tempIsChecked == false)
            {
                return;
            }
            Title = tempSourceButton.TemperatureTitle;
            SelectedIndex = tempCurrentSelectedIndex;
            // No equality check: clicking the already-selected button again raises the event with
            // the same old and new index.
            OnLocationChanged(tempPreviousSelectedIndex, tempCurrentSelectedIndex);
        }

        /// <summary>
        /// Decodes a health number per vendor into a group description and form factor, stores the
        /// form factor and copies the description into `GroupIdentificationDescription` before
        /// updating the sensor count. Any vendor other than Intel or AMD leaves everything
        /// unchanged.
        /// </summary>
        private void ChangeImage4HealthNumber(ulong newHealthNumber)
        {
            MotherboardFormFactors tempNewFormFactorByLedId = MotherboardFormFactors.ATX;
            MotherboardFormFactors tempNewFormFactorByBoardId = MotherboardFormFactors.ATX;
            MotherboardFormFactors tempNewFormFactor = MotherboardFormFactors.ATX;
            MotherboardGroupIdentificationDescription tempGShareIdentificationDescription = null;
            AmdMotherboardGroupIdentificationDescription tempRStyleIdentificationDescription = null;

            MotherboardGroupIdentificationBasicDescription tempLogicalGroupIdentificationDescription = null;
            MotherboardGroupIdentificationBasicDescription tempOriginalGroupIdentificationDescription = null;

            switch (MB.CPNT.EZTune.Utilities.Processor.ProcessorBasicInfo.Instance.Vendor)
            {
                #region INTEL
                case ProcessorVendors.Intel:
                    // The checked conversion is tried first; a null result or a GroupNumber of 0
                    // triggers the unchecked conversion of the same number.
                    MotherboardFormFactorConverter.To(newHealthNumber, out tempGShareIdentificationDescription, out tempNewFormFactorByBoardId);
                    if ((tempGShareIdentificationDescription == null) || (tempGShareIdentificationDescription.GroupNumber == 0UL))
                    {
                        MotherboardFormFactorConverter.ToWithoutCheck(newHealthNumber, out tempGShareIdentificationDescription, out tempNewFormFactorByBoardId);
                    }
                    // A form factor read from the LED ID takes precedence; the board-ID value is
                    // used only when `RetrieveFormFactorByLedID` returns false.
                    tempNewFormFactor = RetrieveFormFactorByLedID(out tempNewFormFactorByLedId) ? tempNewFormFactorByLedId : tempNewFormFactorByBoardId;
                    FormFactor = tempNewFormFactor;

                    tempLogicalGroupIdentificationDescription = GroupIdentificationDescription;
                    // The ref goes to a local copy of the property's reference, so if Copy
                    // assigned a new object only the local would change; the count below is read
                    // from that local.
                    MotherboardGroupParser.Copy(tempGShareIdentificationDescription, ref tempLogicalGroupIdentificationDescription);
                    // Setting a dependency property to its current value raises no change
                    // notification, so an unchanged count such as 9 is written as 0 and then 9,
                    // producing two changes.
                    if (TemperatureInputCount == tempLogicalGroupIdentificationDescription.TemperatureInputCount)
                    {
                        TemperatureInputCount = 0;
                    }
                    TemperatureInputCount = tempLogicalGroupIdentificationDescription.TemperatureInputCount;
                    break;
                #endregion
                #region AMD
                case ProcessorVendors.Amd:
                    // Same sequence as the Intel branch, using the AMD description type and
                    // parser.
                    MotherboardFormFactorConverter.To(newHealthNumber, out tempRStyleIdentificationDescription, out tempNewFormFactorByBoardId);
                    if ((tempRStyleIdentificationDescription == null) || (tempRStyleIdentificationDescription.GroupNumber == 0UL))
                    {
                        MotherboardFormFactorConverter.ToWithoutCheck(newHealthNumber, out tempRStyleIdentificationDescription, out tempNewFormFactorByBoardId);
                    }
                    tempNewFormFactor = RetrieveFormFactorByLedID(out tempNewFormFactorByLedId) ? tempNewFormFactorByLedId : tempNewFormFactorByBoardId;
                    FormFactor = tempNewFormFactor;

                    tempOriginalGroupIdentificationDescription = GroupIdentificationDescription;
                    AmdMotherboardGroupParser.Copy(tempRStyleIdentificationDescription, ref tempOriginalGroupIdentificationDescription);
                    // Same 0-then-value step as the Intel branch, so equal counts still notify.
                    if (TemperatureInputCount == tempOriginalGroupIdentificationDescription.TemperatureInputCount)
                    {
                        TemperatureInputCount = 0;
                    }
                    TemperatureInputCount = tempOriginalGroupIdentificationDescription.TemperatureInputCount;
                    break;
                #endregion
            }
        }
        /// <summary>
        /// Picks the board background brush by form factor. Any form factor other than the three
        /// listed looks up an empty key. A missing resource yields null and clears the background,
        /// while a found resource that is not an `ImageBrush` makes the cast throw.
        /// </summary>
        private void ChangeImage4FormFactor(MotherboardFormFactors newFormFactor)
        {
            var tempResourceName = string.Empty;

            switch (newFormFactor)
            {
                case MotherboardFormFactors.ATX:
                    tempResourceName = "MotherboardFormFactorATXImageBrush";
                    break;
                case MotherboardFormFactors.MicroATX:
                    tempResourceName = "MotherboardFormFactorMicroATXImageBrush";
                    break;
                case MotherboardFormFactors.MiniITX:
                    tempResourceName = "MotherboardFormFactorMiniITXImageBrush";
                    break;
			}

            CaseImage.Background = ((ImageBrush)TryFindResource(tempResourceName));
        }
        /// <summary>
        /// Returns false without touching the layout for a null description, a GroupNumber of 0 or
        /// a sensor count of 0, and also for vendors other than Intel and AMD.
        /// </summary>
        private bool ChangePosition4TemperatureInputCount(MotherboardFormFactors newFormFactor, MotherboardGroupIdentificationBasicDescription newDescription)
        {
            var tempResult = false;
            if (newDescription == null)
            {
                return tempResult;
            }
            if (newDescription.GroupNumber == 0UL)
            {
                return tempResult;
            }
            if (newDescription.TemperatureInputCount == 0)
            {
                return tempResult;
            }

            switch (MB.CPNT.EZTune.Utilities.Processor.ProcessorBasicInfo.Instance.Vendor)
            {
                case ProcessorVendors.Intel:
                    tempResult = ChangePosition4IntelTemperatureInputCount(newFormFactor, newDescription);
                    break;
                case ProcessorVendors.Amd:
                    tempResult = ChangePosition4AmdTemperatureInputCount(newFormFactor, newDescription);
                    break;
            }

            return tempResult;
        }

        /// <summary>
        /// The requested count must equal the count decoded from HealthNumber, e.g. asking for 0
        /// while HealthNumber decodes to 9 returns false with no layout change.
        /// </summary>
        private bool ChangePosition4TemperatureInputCount(int temperatureInputCount)
        {
            var tempResult = false;
            MotherboardGroupIdentificationBasicDescription tempFormFactorDescription = null;
            MotherboardGroupIdentificationBasicDescription tempNewFormFactorDescription = null;

            MotherboardGroupBasicParser.ToDescription(HealthNumber, out tempFormFactorDescription);
            if (tempFormFactorDescription.TemperatureInputCount != temperatureInputCount)
            {
                return tempResult;
            }

            // When the counts match, the vendor description filled by `ChangeImage4HealthNumber`
            // is reused; otherwise a basic description with HealthNumber as GroupNumber and the
            // requested count is built, and the layout uses the stored `FormFactor`.
            if (temperatureInputCount == GroupIdentificationDescription.TemperatureInputCount)
            {
                tempNewFormFactorDescription = GroupIdentificationDescription;
            }
            else
            {
                tempNewFormFactorDescription = new MotherboardGroupIdentificationBasicDescription();
                tempNewFormFactorDescription.GroupNumber = HealthNumber;
                tempNewFormFactorDescription.TemperatureInputCount = temperatureInputCount;
            }

            switch (MB.CPNT.EZTune.Utilities.Processor.ProcessorBasicInfo.Instance.Vendor)
            {
                case ProcessorVendors.Intel:
                    tempResult = ChangePosition4IntelTemperatureInputCount(FormFactor, tempNewFormFactorDescription);
                    break;
                case ProcessorVendors.Amd:
                    tempResult = ChangePosition4AmdTemperatureInputCount(FormFactor, tempNewFormFactorDescription);
                    break;
            }

            return tempResult;
        }

        /// <summary>
        /// Lays out up to nine sensor buttons and gives them consecutive indexes. A layout position
        /// of 0 marks a component as absent. The first six buttons take their enabled state from
        /// `bEnableIt8686`, and the optional last three take the opposite with ECControlStatus
        /// true.
        /// </summary>
        private void ChangePosition4TemperatureInputCount9(
            bool bEnableIt8686,
            MotherboardLayoutComponentPositions pchMotherboardLayoutPosition, 
            MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions ec1MotherboardLayoutPosition,
            MotherboardLayoutComponentPositions pcie2ndX16MotherboardLayoutPosition,
            MotherboardLayoutComponentPositions ec2MotherboardLayoutPosition,
            MotherboardLayoutComponentPositions system2MotherboardLayoutPosition = MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2)
        {
            int tempButtonIndex = 0;
            var tempTitle = string.Empty;
            // Never reassigned, so every coordinate in this method is looked up for the ATX layout
            // whatever `FormFactor` holds.
            MotherboardFormFactors tempInputFormFactor = MotherboardFormFactors.ATX;
            Point tempPoint = new Point();

            #region System_1
            RetrieveTemperatureTitle(tempButtonIndex, out tempTitle);
            system1ToggleButton.TemperatureTitle = tempTitle;
            // Post-increment hands out indexes in button order: System_1 gets 0, PCH 1, CPU 2 and
            // so on.
            system1ToggleButton.TemperatureInputIndex = tempButtonIndex++;
            system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            system1ToggleButton.ECControlStatus = false;
            system1ToggleButton.IsEnabled = bEnableIt8686;
            system1ToggleButton.Visibility = Visibility.Visible;
            system1ToggleButton.ComponentPosition =  MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;
            #endregion

            #region PCH
            RetrieveTemperatureTitle(tempButtonIndex, out tempTitle);
            pchToggleButton.TemperatureTitle = tempTitle;
            pchToggleButton.TemperatureInputIndex = tempButtonIndex++;
            pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            pchToggleButton.ECControlStatus = false;
            pchToggleButton.IsEnabled = bEnableIt8686;
            pchToggleButton.ComponentPosition = pchMotherboardLayoutPosition;
            // An absent PCH is hidden, but its index was already consumed above, so CPU still gets
            // index 2 and the later buttons keep their numbers.
            if((int)pchMotherboardLayoutPosition != 0)
            {
                if (pchToggleButton.Visibility != Visibility.Visible)
                {
                    pchToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                HideUnusedTemperatureToggleButton(pchToggleButton);
            }
           
            #endregion

            #region CPU
            RetrieveTemperatureTitle(tempButtonIndex, out tempTitle);
            cpuToggleButton.TemperatureTitle = tempTitle;
            cpuToggleButton.TemperatureInputIndex = tempButtonIndex++;
            cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            cpuToggleButton.ECControlStatus = false;
            cpuToggleButton.IsEnabled = bEnableIt8686;
            cpuToggleButton.Visibility = Visibility.Visible;
            cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;

            #endregion

            #region PCIEX16_1
            RetrieveTemperatureTitle(tempButtonIndex, out tempTitle);
            pcieX16ToggleButton.TemperatureTitle = tempTitle;
            pcieX16ToggleButton.TemperatureInputIndex = tempButtonIndex++;
            pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            pcieX16ToggleButton.ECControlStatus = false;
            pcieX16ToggleButton.IsEnabled = bEnableIt8686;
            pcieX16ToggleButton.Visibility = Visibility.Visible;
            pcieX16ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCIEX16;
            #endregion

            #region VRM
            RetrieveTemperatureTitle(tempButtonIndex, out tempTitle);
            vrmToggleButton.TemperatureTitle = tempTitle;
            vrmToggleButton.TemperatureInputIndex = tempButtonIndex++;
            vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            vrmToggleButton.ECControlStatus = false;
            vrmToggleButton.IsEnabled = bEnableIt8686;
            vrmToggleButton.Visibility = Visibility.Visible;
            vrmToggleButton.ComponentPosition = vrmMotherboardLayoutPosition;
            #endregion

            #region EC_1
            RetrieveTemperatureTitle(tempButtonIndex, out tempTitle);
            ec1ToggleButton.TemperatureTitle = tempTitle;
            ec1ToggleButton.TemperatureInputIndex = tempButtonIndex++;
            ec1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.EC_1;
            ec1ToggleButton.ECControlStatus = false;
            ec1ToggleButton.IsEnabled = bEnableIt8686;
            ec1ToggleButton.Visibility = Visibility.Visible;
            ec1ToggleButton.ComponentPosition = ec1MotherboardLayoutPosition;
            #endregion

            #region PCIEX16_2
            // Optional buttons take an index only when present. With all three present they get 6,
            // 7 and 8; with no second PCIe x16 slot, EC_2 gets 6 and System_2 gets 7.
            if ((int)pcie2ndX16MotherboardLayoutPosition != 0)
            {
                RetrieveTemperatureTitle(tempButtonIndex, out tempTitle);
                pcie2ndX16ToggleButton.TemperatureTitle = tempTitle;
                pcie2ndX16ToggleButton.TemperatureInputIndex = tempButtonIndex++;
                pcie2ndX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_2;
                pcie2ndX16ToggleButton.ECControlStatus = true;
                // Negated flag: when `bEnableIt8686` is true the EC-controlled buttons are
                // disabled and the first six enabled, and the reverse when it is false.
                pcie2ndX16ToggleButton.IsEnabled = !bEnableIt8686;
                pcie2ndX16ToggleButton.Visibility = Visibility.Visible;
                pcie2ndX16ToggleButton.ComponentPosition = pcie2ndX16MotherboardLayoutPosition;
            }
            else
            {
                HideUnusedTemperatureToggleButton(pcie2ndX16ToggleButton);
            }
            #endregion

            #region EC_2
            if ((int)ec2MotherboardLayoutPosition != 0)
            {
                RetrieveTemperatureTitle(tempButtonIndex, out tempTitle);
                ec2ToggleButton.TemperatureTitle = tempTitle;
                ec2ToggleButton.TemperatureInputIndex = tempButtonIndex++;
                ec2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.EC_2;
                ec2ToggleButton.ECControlStatus = true;
                ec2ToggleButton.IsEnabled = !bEnableIt8686;
                ec2ToggleButton.Visibility = Visibility.Visible;
                ec2ToggleButton.ComponentPosition = ec2MotherboardLayoutPosition;
            }
            else
            {
                HideUnusedTemperatureToggleButton(ec2ToggleButton);
            }
            #endregion

            #region System_2
            // Without an explicit argument, System_2 is placed at `BottomLeftCornerOfPCH2`;
            // passing 0 hides it.
            if ((int)system2MotherboardLayoutPosition != 0)
            {
                RetrieveTemperatureTitle(tempButtonIndex, out tempTitle);
                system2ToggleButton.TemperatureTitle = tempTitle;
                system2ToggleButton.TemperatureInputIndex = tempButtonIndex++;
                system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_2;
                system2ToggleButton.ECControlStatus = true;
                system2ToggleButton.IsEnabled = !bEnableIt8686;
                system2ToggleButton.Visibility = Visibility.Visible;
                system2ToggleButton.ComponentPosition = system2MotherboardLayoutPosition;
            }
            else
            {
                HideUnusedTemperatureToggleButton(system2ToggleButton);
            }
            #endregion

            // VGA and Misc buttons are placed at the ATX PCIe x16 slot and at the left of the
            // 24-pin power connector, with the same enable flag passed through.
            tempPoint = TemperatureCoordinateAssistant.To(tempInputFormFactor, MotherboardLayoutComponentPositions.PCIEX16Slot);
            ChangePosition4VGA(bEnableIt8686, tempPoint.X, tempPoint.Y);
            tempPoint = TemperatureCoordinateAssistant.To(tempInputFormFactor, MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin3);
            ChangePosition4Misc(bEnableIt8686, tempPoint.X, tempPoint.Y);

            #region UpdateUI - Position

            tempPoint = TemperatureCoordinateAssistant.To(tempInputFormFactor, system1ToggleButton.ComponentPosition);
            Canvas.SetLeft(system1ToggleButton, tempPoint.X);
            Canvas.SetTop(system1ToggleButton, tempPoint.Y);

            // Absent components keep their old canvas coordinates; only buttons with a nonzero
            // position are moved.
            if ((int)pchToggleButton.ComponentPosition != 0)
            {
                tempPoint = TemperatureCoordinateAssistant.To(tempInputFormFactor, pchToggleButton.ComponentPosition);
                Canvas.SetLeft(pchToggleButton, tempPoint.X);
                Canvas.SetTop(pchToggleButton, tempPoint.Y);

            }

            //CPU
            tempPoint = TemperatureCoordinateAssistant.To(tempInputFormFactor, cpuToggleButton.ComponentPosition);
            Canvas.SetLeft(cpuToggleButton, tempPoint.X);
            Canvas.SetTop(cpuToggleButton, tempPoint.Y);

            tempPoint = TemperatureCoordinateAssistant.To(tempInputFormFactor, pcieX16ToggleButton.ComponentPosition);
            Canvas.SetLeft(pcieX16ToggleButton, tempPoint.X);
            Canvas.SetTop(pcieX16ToggleButton, tempPoint.Y);

            tempPoint = TemperatureCoordinateAssistant.To(tempInputFormFactor, vrmToggleButton.ComponentPosition);
            Canvas.SetLeft(vrmToggleButton, tempPoint.X);
            Canvas.SetTop(vrmToggleButton, tempPoint.Y);

            tempPoint = TemperatureCoordinateAssistant.To(tempInputFormFactor, ec1ToggleButton.ComponentPosition);
            Canvas.SetLeft(ec1ToggleButton, tempPoint.X);
            Canvas.SetTop(ec1ToggleButton, tempPoint.Y);

            if ((int)pcie2ndX16ToggleButton.ComponentPosition != 0)
            {
                tempPoint = TemperatureCoordinateAssistant.To(tempInputFormFactor, pcie2ndX16ToggleButton.ComponentPosition);
                Canvas.SetLeft(pcie2ndX16ToggleButton, tempPoint.X);
                Canvas.SetTop(pcie2ndX16ToggleButton, tempPoint.Y);
            }
            if ((int)ec2ToggleButton.ComponentPosition != 0)
            {
                tempPoint = TemperatureCoordinateAssistant.To(tempInputFormFactor, ec2ToggleButton.ComponentPosition);
                Canvas.SetLeft(ec2ToggleButton, tempPoint.X);
                Canvas.SetTop(ec2ToggleButton, tempPoint.Y);
            }

            // Placed unconditionally, even when hidden above; in that case ComponentPosition was
            // not reassigned here, so the button keeps whatever position it held before.
            tempPoint = TemperatureCoordinateAssistant.To(tempInputFormFactor, system2ToggleButton.ComponentPosition);
            Canvas.SetLeft(system2ToggleButton, tempPoint.X);
            Canvas.SetTop(system2ToggleButton, tempPoint.Y);

            #endregion
        }

        /// <summary>
        /// Three-sensor Mini-ITX layout: System_1, PCH and CPU get indexes 0, 1 and 2 and are
        /// enabled. Every other button is disabled, and fixed pixel coordinates are used instead of
        /// `TemperatureCoordinateAssistant`.
        /// </summary>
        private void ChangePosition4TemperatureInputCount3MiniITX()
        {
            int tempButtonIndex = 0;
            var tempTitle = string.Empty;

            #region System_1

            RetrieveTemperatureTitle(tempButtonIndex, out tempTitle);
            system1ToggleButton.TemperatureTitle = tempTitle;
            system1ToggleButton.TemperatureInputIndex = tempButtonIndex++;
            system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            system1ToggleButton.ECControlStatus = false;
            system1ToggleButton.IsEnabled = true;

            #endregion

            #region PCH

            RetrieveTemperatureTitle(tempButtonIndex, out tempTitle);
            pchToggleButton.TemperatureTitle = tempTitle;
            pchToggleButton.TemperatureInputIndex = tempButtonIndex++;
            pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            pchToggleButton.ECControlStatus = false;
            pchToggleButton.IsEnabled = true;

            #endregion

            #region CPU

            RetrieveTemperatureTitle(tempButtonIndex, out tempTitle);
            cpuToggleButton.TemperatureTitle = tempTitle;
            cpuToggleButton.TemperatureInputIndex = tempButtonIndex++;
            cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            cpuToggleButton.ECControlStatus = false;
            cpuToggleButton.IsEnabled = true;


            // Visibility is switched on only after all three buttons have their titles and
            // indexes.
            if (system1ToggleButton.Visibility != Visibility.Visible)
            {
                system1ToggleButton.Visibility = Visibility.Visible;
            }

            if (pchToggleButton.Visibility != Visibility.Visible)
            {
                pchToggleButton.Visibility = Visibility.Visible;
            }

            if (cpuToggleButton.Visibility != Visibility.Visible)
            {
                cpuToggleButton.Visibility = Visibility.Visible;
            }


            #endregion

            #region PCIEX16_1
            // All remaining buttons are disabled, so none of them can become the selected sensor
            // on this layout.
            vrmToggleButton.IsEnabled = false;
            pcieX16ToggleButton.IsEnabled = false;
            ec1ToggleButton.IsEnabled = false;
            pcie2ndX16ToggleButton.IsEnabled = false;
            ec2ToggleButton.IsEnabled = false;
            system2ToggleButton.IsEnabled = false;
            vgaToggleButton.IsEnabled = false;
            miscToggleButton.IsEnabled = false;

            // The PCIe, EC, System_2, VGA and Misc buttons are also hidden; VRM is only disabled
            // here.
            HideUnusedTemperatureToggleButton(pcieX16ToggleButton);
            HideUnusedTemperatureToggleButton(ec1ToggleButton);
            HideUnusedTemperatureToggleButton(pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(ec2ToggleButton);
            HideUnusedTemperatureToggleButton(system2ToggleButton);
            HideButton4VGA();
            HideButton4Misc();
            #endregion

            #region UpdateUI - Position

            // Hard-coded canvas coordinates for the Mini-ITX image, e.g. System_1 at (30, 430) and
            // CPU at (200, 200); ComponentPosition is not updated on this path.
            Canvas.SetLeft(system1ToggleButton, 30);
            Canvas.SetTop(system1ToggleButton, 430);

            Canvas.SetLeft(pchToggleButton, 286);
            Canvas.SetTop(pchToggleButton, 380);

            Canvas.SetLeft(cpuToggleButton, 200);
            Canvas.SetTop(cpuToggleButton, 200);

            #endregion
        }

        #endregion
    }
}
