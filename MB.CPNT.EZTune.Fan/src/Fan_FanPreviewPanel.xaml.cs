/*
 * Shows a fan's temperature-to-duty curve next to a status block with the current temperature and
 * fan duty. Setting Configuration runs OnConfigurationChanged, which picks the line chart or the
 * stair-step chart by the fan mode, converts the data points into workload–temperature pairs and
 * loads them into that chart. Setting TemperatureInValue runs OnTemperatureInValueChanged, which
 * writes the temperature text in the unit taken from the line chart, moves the chart's temperature
 * marker and, for the line chart, reads the duty back. Both paths nudge a value up by one and back
 * down so the change callbacks run again and the text and marker match the current data. The other
 * properties feed titles, visibility and the fan-speed list through the XAML bindings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.Globalization.Temperature;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using System.Collections.Generic;
using System.Diagnostics;
using Norrano.OxyPlotGCC.Fan;
using System.Globalization;
using Norrano.EnvironmentControl.EasyTune.HardwareMonitor;
using Norrano.OxyPlotGCC.Panel;
using MB.CPNT.Util;

namespace MB.CPNT.EZTune.Fan
{ /// <summary>
    /// Interaction logic for FanPreviewPanel.xaml
    /// </summary>
    public partial class FanPreviewPanel : UserControl
    {
        #region Dependency property

        /// <summary>
        /// <para>The following variable specifies the index of the target fan control.</para>
        /// <para>Use the HardwareInfo class to determine a valid index to add to this
        /// dependency property. A value of -1 means this control
        /// currently holds no fan control.</para>
        /// </summary>
        public static readonly DependencyProperty FanControlIndexProperty =
            DependencyProperty.Register("FanControlIndex", typeof(int),
            typeof(FanPreviewPanel),
            new PropertyMetadata(0));

        /// <summary>
        /// The following variable specifies the index of the temperature input .
        /// </summary>
        public static readonly DependencyProperty TemperatureInIndexProperty =
            DependencyProperty.Register("TemperatureInIndex", typeof(int),
            typeof(FanPreviewPanel),
            new PropertyMetadata(2));

        /// <summary>
        /// The following variable specifies the value of the temperature input .
        /// </summary>
        public static readonly DependencyProperty TemperatureInValueProperty =
            DependencyProperty.Register("TemperatureInValue", typeof(float),
            typeof(FanPreviewPanel),
            new PropertyMetadata(0f, OnTemperatureInValueChanged));

        /// <summary>
        /// Gets or sets the value for the selected temperature input
        /// </summary>
        public static readonly DependencyProperty TemperatureUnitProperty
            = DependencyProperty.Register("TemperatureUnit",
                typeof(TemperatureUnits),
                typeof(FanPreviewPanel),
                new PropertyMetadata(TemperatureUnits.Celsius));

        /// <summary>
        /// The following variable specifies the value of the temperature input .
        /// </summary>
        public static readonly DependencyProperty FanSpeedValueProperty =
            DependencyProperty.Register("FanSpeedValue", typeof(float),
            typeof(FanPreviewPanel),
            new PropertyMetadata(0f));

        /// <summary>
        /// <para>The following variable specifies the configuration that is necessary
        /// to generate a temperature to fan curve.</para>
        /// <para>Implement a IFanControl.GetOperationModes() method in your hardware
        /// logic layer and pass the results into the ChartControlOperationModes property</para>
        /// </summary>
        public static readonly DependencyProperty ConfigurationProperty =
            DependencyProperty.Register("Configuration", typeof(SmartFanDataPointSet),
            typeof(FanPreviewPanel),
            new PropertyMetadata(new SmartFanDataPointSet(), OnConfigurationChanged));

        /// <summary>
        /// <para>The following variable specifies text shown in the status panel.</para>
        /// </summary>
        public static readonly DependencyProperty HeaderProperty
            = DependencyProperty.Register("Header", typeof(string),
            typeof(FanPreviewPanel),
            new PropertyMetadata("STATUS"));

        /// <summary>
        /// <para>The following variable specifies temperature title show in the status panel.</para>
        /// </summary>
        public static readonly DependencyProperty TemperatureTitleProperty
            = DependencyProperty.Register("TemperatureTitle", typeof(string),
            typeof(FanPreviewPanel),
            new PropertyMetadata("CPU Temperature"));

        /// <summary>
        /// <para>The following variable specifies text workload title show in the status panel.</para>
        /// </summary>
        public static readonly DependencyProperty FanDutyCycleTitleProperty =
            DependencyProperty.Register("FanDutyCycleTitle", typeof(string),
            typeof(FanPreviewPanel),
            new PropertyMetadata("Fan Duty Cycle"));

        /// <summary>
        /// <para>The following variable specifies text temperature axis title .</para>
        /// </summary>
        public static readonly DependencyProperty TemperatureAxisTitleProperty =
            DependencyProperty.Register("TemperatureAxisTitle", typeof(string),
            typeof(FanPreviewPanel),
            new PropertyMetadata("Temperature"));

        /// <summary>
        /// <para>The following variable specifies text workload axis title .</para>
        /// </summary>
        public static readonly DependencyProperty WorkloadAxisTitleProperty =
            DependencyProperty.Register("WorkloadAxisTitle", typeof(string),
            typeof(FanPreviewPanel),
            new PropertyMetadata("Workload"));


        /// <summary>
        /// <para>The following variable specifies noise level title show in the status panel.</para>
        /// </summary>
        public static readonly DependencyProperty NoiseLevelTitleProperty
            = DependencyProperty.Register("NoiseLevelTitle", typeof(string),
            typeof(FanPreviewPanel),
            new PropertyMetadata("Noise Level"));

        /// <summary>
        /// <para>The following variable specifies noise level value show in the status panel.</para>
        /// </summary>
        public static readonly DependencyProperty NoiseLevelValueProperty
            = DependencyProperty.Register("NoiseLevelValue", typeof(float),
            typeof(FanPreviewPanel),
            new PropertyMetadata(0f));

        /// <summary>
        /// <para>The following variable specifies noise level value show in the status panel.</para>
        /// </summary>
        public static readonly DependencyProperty NoiseLevelVisibilityProperty
            = DependencyProperty.Register("NoiseLevelVisibility", typeof(Visibility),
            typeof(FanPreviewPanel),
            new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// <para>Hoding on show motherboard fan information .</para>
        /// </summary>
        public static readonly DependencyProperty FanSpeedValueTableProperty
            = DependencyProperty.Register("FanSpeedValueTable",
            typeof(HardwareMonitoredDataCollection),
            typeof(FanPreviewPanel),
            new PropertyMetadata(new HardwareMonitoredDataCollection()));

        /// <summary>
        /// <para>The following variable specifies fan speed value 's visibility .</para>
        /// </summary>
        public static readonly DependencyProperty FanSpeedValueTableVisibilityProperty
            = DependencyProperty.Register("FanSpeedValueTableVisibility", typeof(Visibility),
            typeof(FanPreviewPanel),
            new PropertyMetadata(Visibility.Visible));


        #endregion

        #region Properties

        /// <summary>
        /// <para>The following variable specifies the index of the target fan control.</para>
        /// <para>Use the HardwareInfo class to determine a valid index to add to this
        /// dependency property. A value of -1 means this control
        /// currently holds no fan control.</para>
        /// </summary>
        public int FanControlIndex
        {
            get
            {
                return (int)GetValue(FanControlIndexProperty);
            }
            // Only code inside this class can assign it through this wrapper; the registered
            // default is 0.
            private set
            {
                SetValue(FanControlIndexProperty, value);
            }
        }

        /// <summary>
        /// The following variable specifies the index of the temperature input .
        /// </summary>
        public int TemperatureInIndex
        {
            get
            {
                return (int)GetValue(TemperatureInIndexProperty);
            }
            // The registered default is 2, and like FanControlIndex it can only be assigned from
            // inside this class through this wrapper.
            private set
            {
                SetValue(TemperatureInIndexProperty, value);
            }
        }

        /// <summary>
        /// The following variable specifies the value of the temperature input .
        /// </summary>
        public float TemperatureInValue
        {
            get
            {
                return (float)GetValue(TemperatureInValueProperty);
            }
            // Assigning a value that differs from the current one runs
            // OnTemperatureInValueChanged, which rewrites the temperature and duty text boxes and
            // moves the marker on the visible chart; assigning the same value does nothing.
            set
            {
                SetValue(TemperatureInValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the value for the selected temperature input
        /// </summary>
        public TemperatureUnits TemperatureUnit
        {
            get
            {
                return (TemperatureUnits)GetValue(TemperatureUnitProperty);
            }
            // Only stores the unit; ShowTemperatureValue takes the displayed unit and the
            // conversion from UcFanLinePlotModel.TemperatureUnit, not from this property.
            set
            {
                SetValue(TemperatureUnitProperty, value);
            }
        }

        /// <summary>
        /// The following variable specifies the value of the temperature input .
        /// </summary>
        public float FanSpeedValue
        {
            get
            {
                return (float)GetValue(FanSpeedValueProperty);
            }
            // Has no change callback; the duty text box is filled from the line chart in
            // ShowFanPwmValue, not from this value.
            set
            {
                SetValue(FanSpeedValueProperty, value);
            }
        }

        /// <summary>
        /// <para>The following variable specifies the configuration that is necessary
        /// to generate a temperature to fan curve.</para>
        /// <para>Implement a IFanControl.GetOperationModes() method in your hardware
        /// logic layer and pass the results into the ChartControlOperationModes property</para>
        /// </summary>
        public SmartFanDataPointSet Configuration
        {
            // When nothing has been assigned this returns the one SmartFanDataPointSet created at
            // registration, which is the default for every panel.
            get
            {
                return (SmartFanDataPointSet)GetValue(ConfigurationProperty);
            }
            // WPF runs OnConfigurationChanged only when the new reference differs from the old
            // one, so changing the points inside the same instance and assigning it again does not
            // redraw the chart.
            set
            {
                SetValue(ConfigurationProperty, value);
            }
        }

        /// <summary>
        /// <para>The following variable specifies text shown in the status panel.</para>
        /// </summary>
        public string Header
        {
            get
            {
                return (string)GetValue(HeaderProperty);
            }
            // Bound to StatusHeaderTextBlock; the default text is "STATUS".
            set
            {
                SetValue(HeaderProperty, value);
            }
        }

        /// <summary>
        /// <para>The following variable specifies temperature title show in the status panel.</para>
        /// </summary>
        public string TemperatureTitle
        {
            get
            {
                return (string)GetValue(TemperatureTitleProperty);
            }
            set
            {
                SetValue(TemperatureTitleProperty, value);
            }
        }

        /// <summary>
        /// <para>The following variable specifies text workload title show in the status panel.</para>
        /// </summary>
        public string FanDutyCycleTitle
        {
            get
            {
                return (string)GetValue(FanDutyCycleTitleProperty);
            }
            set
            {
                SetValue(FanDutyCycleTitleProperty, value);
            }
        }

        /// <summary>
        /// <para>The following variable specifies text temperature axis title .</para>
        /// </summary>

        public string TemperatureAxisTitle
        {
            get
            {
                return (string)GetValue(TemperatureAxisTitleProperty);
            }
            set
            {
                SetValue(TemperatureAxisTitleProperty, value);
            }
        }

        /// <summary>
        /// <para>The following variable specifies text workload axis title .</para>
        /// </summary>

        public string WorkloadAxisTitle
        {
            get
            {
                return (string)GetValue(WorkloadAxisTitleProperty);
            }
            set
            {
                SetValue(WorkloadAxisTitleProperty, value);
            }
        }

        /// <summary>
        /// <para>The following variable specifies noise level title show in the status panel.</para>
        /// </summary>
        public string NoiseLevelTitle
        {
            get
            {
                return (string)GetValue(NoiseLevelTitleProperty);
            }
            set
            {
                SetValue(NoiseLevelTitleProperty, value);
            }
        }

        /// <summary>
        /// <para>The following variable specifies noise level value show in the status panel.</para>
        /// </summary>
        public float NoiseLevelValue
        {
            get
            {
                return (float)GetValue(NoiseLevelValueProperty);
            }
            // Shown through a binding with StringFormat F0, so 42.7 appears as "43".
            set
            {
                SetValue(NoiseLevelValueProperty, value);
            }
        }

        /// <summary>
        /// <para>The following variable specifies noise level value show in the status panel.</para>
        /// </summary>
        public Visibility NoiseLevelVisibility
        {
            get
            {
                return (Visibility)GetValue(NoiseLevelVisibilityProperty);
            }
            // The default is Collapsed, so the whole noise row stays hidden until this is set to
            // Visible.
            set
            {
                SetValue(NoiseLevelVisibilityProperty, value);
            }
        }

        /// <summary>
        /// <para>Hoding on show motherboard fan information .</para>
        /// </summary>

        public HardwareMonitoredDataCollection FanSpeedValueTable
        {
            // When nothing has been assigned this returns the one collection created at
            // registration, which is the default for every panel.
            get
            {
                return (HardwareMonitoredDataCollection)GetValue(FanSpeedValueTableProperty);
            }
            set
            {
                SetValue(FanSpeedValueTableProperty, value);
            }
        }

        /// <summary>
        /// <para>The following variable specifies fan speed value 's visibility .</para>
        /// </summary>
        public Visibility FanSpeedValueTableVisibility
        {
            get
            {
                return (Visibility)GetValue(FanSpeedValueTableVisibilityProperty);
            }
            // The default is Visible, so the fan-speed list shows unless hidden.
            set
            {
                SetValue(FanSpeedValueTableVisibilityProperty, value);
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of a FanPreviewPanel
        /// </summary>
        public FanPreviewPanel()
        {
            // Builds the XAML tree and assigns the named fields, such as both charts and the text
            // boxes, that every handler below writes to.
            InitializeComponent();
            // Both Loaded and Unloaded handlers have empty bodies.
            Loaded += this.FanPreviewPanel_Loaded;
            Unloaded += this.FanPreviewPanel_Unloaded;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Invoke the special plot model's invalidte method 
        /// to let chart refresh it self.
        /// </summary>
        /// <param name="updateData"></param>
        public void InvalidatePlot(bool updateData = true)
        {
            // Raising the temperature by one and then restoring it makes the value change twice,
            // so OnTemperatureInValueChanged runs twice and the last run redraws at the original
            // temperature; for example 45 becomes 46 and then 45 again.
            TemperatureInValue += 1; 
            TemperatureInValue -= 1;
        }
        #endregion

        #region Private Methods

        #region Methods

        #region Private Method

        /// <summary>
        /// For Response Temperature Char Changed;
        /// </summary>
        /// <param name="temperatureValue"></param>
        private void ShowHardwareMonitor(double temperatureValue)
        {
            // Writes the temperature text first, then moves the chart marker and updates the duty
            // text, the same two steps HandleOnTemperatureInValueChanged takes.
            ShowTemperatureValue(temperatureValue);
            ShowFanPwmValue(temperatureValue);
        }

        /// <summary>
        /// Only response Temperature Changed;
        /// </summary>
        /// <param name="temperatureValue"></param>
        private void ShowFanPwmValue(double temperatureValue)
        {
            // Stays 0 in Workload mode because only the line chart's value is read back, so the
            // duty box shows "0" while the stair-step chart is visible.
            double fanSpeedValue = 0;

            // Reads Configuration on every call; if it is null this throws, and
            // OnTemperatureInValueChanged logs the exception after the temperature text has
            // already been written, so the duty text keeps its old value.
            switch (Configuration.Mode)
            {
                case FanConfigMode.Workload:
                    UcFanStairStepPlotModel.TemperatureValue = temperatureValue;
                    break;
                case FanConfigMode.DutyCycle:
                case FanConfigMode.PrecisePWM:
                // Any mode other than Workload goes to the line chart, matching the choice in
                // SwitchChart and HandleOnConfigurationChanged.
                default:
                    UcFanLinePlotModel.TemperatureValue = temperatureValue;
                    // Read only after the temperature has been set on the same chart, so the value
                    // taken belongs to the temperature just passed in.
                    fanSpeedValue =  UcFanLinePlotModel.WorkloadValue;
                    break;
            }
            // F0 rounds to a whole number, so a workload of 37.6 shows as "38".
            DutyValueTextBox.Text = string.Format("{0:F0}", fanSpeedValue);
        }

        /// <summary>
        /// Sometime hardware monitor 's the temperature value 
        /// does not fill the range the plot model can support. 
        /// So we should convert it to that range.
        /// </summary>
        /// <param name="temperatureValue"></param>
        private void ShowTemperatureValue(double temperatureValue)
        {
            // Celsius is used when the line chart is not available.
            TemperatureUnits temperatureUnit = TemperatureUnits.Celsius;
            // Used only for the case-insensitive comparison of unit strings below.
            CultureInfo currentCultureInfo = new CultureInfo("en-US");
            double convertTemperatureValue = 0;
            string convertTemperatureValueUnit = string.Empty;
            string temperatureStringFormat = string.Empty;

            // The unit always comes from the line chart, even while the stair-step chart is the
            // visible one.
            if (UcFanLinePlotModel != null)
            {
                temperatureUnit = UcFanLinePlotModel.TemperatureUnit;
            }

            switch (temperatureUnit)
            {
                case TemperatureUnits.Fahrenheit:
                    // The incoming value is taken as Celsius and only converted when the chart
                    // asks for Fahrenheit.
                    convertTemperatureValue = TemperatureUnitConverter.CelsiusToFahrenheit(temperatureValue);
                    convertTemperatureValueUnit = TemperatureUnitConverter.FahrenheitUnit;
                    // Fahrenheit is shown with two decimals, while Celsius is shown in whole
                    // degrees.
                    temperatureStringFormat = "{0:F2}";
                    break;
                case TemperatureUnits.Celsius:
                default:
                    convertTemperatureValue = temperatureValue;
                    convertTemperatureValueUnit = TemperatureUnitConverter.CelsiusUnit;
                    // For example 45.6 °C shows as "46".
                    temperatureStringFormat = "{0:F0}";
                    break;
            }

            TemperatureValueTextBox.Text = string.Format(temperatureStringFormat, convertTemperatureValue);

            // The unit label is only assigned when it differs, ignoring case, from the text
            // already shown, so repeated readings in the same unit leave it alone.
            if (string.Compare(TemperatureUnitTextBlock.Text, convertTemperatureValueUnit, true, currentCultureInfo) != 0)
            {
                TemperatureUnitTextBlock.Text = convertTemperatureValueUnit;
            }
        }

        #endregion

        #region Handle-Event

        /// <summary>
        /// For Response Temperature Char Changed;
        /// </summary>
        /// <param name="temperatureValue"></param>
        private void HandleOnTemperatureInValueChanged(float newTemperatureInValue)
        {
            double temperatureValue = 0;

            // The float is widened to double, the type the display methods and charts take.
            temperatureValue = newTemperatureInValue;

            // The temperature text is written before the chart and duty text are updated.
            ShowTemperatureValue(temperatureValue);
            ShowFanPwmValue(temperatureValue);
        }

        private void HandleOnConfigurationChanged(SmartFanDataPointSet newConfiguration)
        {
            SmartFanDataPointSet dataPointSet = null;
            List<WorkloadTemperaturePair> workloadTemperaturePairs = null;
            FanConfigMode fanMode = FanConfigMode.DutyCycle;

            dataPointSet = newConfiguration;

            // A null configuration returns here, leaving both charts, their visibility and the
            // text boxes as they were.
            if (dataPointSet == null)
            {
                return;
            }

            fanMode = dataPointSet.Mode;

            // Visibility is switched before the points are loaded; the chart for the other mode
            // keeps its old points but is collapsed.
            SwitchChart(fanMode);

            // A fresh list is built on each call and filled by the converter through the ref
            // argument.
            workloadTemperaturePairs = new List<WorkloadTemperaturePair>();
            WorkloadTemperaturePairConverter.To(fanMode, newConfiguration, true, ref workloadTemperaturePairs);
            switch (fanMode)
            {
                case FanConfigMode.Workload:
                    UcFanStairStepPlotModel.Setup(workloadTemperaturePairs, 1, true);
                    // Moving the marker up by one and back makes the stair-step chart place its
                    // marker again on the newly loaded steps.
                    UcFanStairStepPlotModel.TemperatureValue += 1;
                    UcFanStairStepPlotModel.TemperatureValue -= 1;
                    break;
                case FanConfigMode.DutyCycle:
                case FanConfigMode.PrecisePWM:
                default:
                    UcFanLinePlotModel.Setup(workloadTemperaturePairs, 1, true);
                    // Moving the marker up by one and back makes the line chart place its marker
                    // again on the newly loaded curve.
                    UcFanLinePlotModel.TemperatureValue += 1;
                    UcFanLinePlotModel.TemperatureValue -= 1;
                    break;
            }

            // Then the panel's own temperature is nudged, so OnTemperatureInValueChanged reruns
            // and the duty text is read from the new curve.
            TemperatureInValue += 1;
            TemperatureInValue -= 1;
        }

        /// <summary>
        /// Switch Chart;
        /// </summary>
        private void SwitchChart(FanConfigMode targetMode)
        {
            // Leaves exactly one chart visible; each assignment is guarded so an unchanged
            // Visibility is not set again.
            switch (targetMode)
            {
                case FanConfigMode.Workload:
                    if (UcFanStairStepPlotModel.Visibility != Visibility.Visible)
                    {
                        UcFanStairStepPlotModel.Visibility = Visibility.Visible;
                    }

                    if (UcFanLinePlotModel.Visibility != Visibility.Collapsed)
                    {
                        UcFanLinePlotModel.Visibility = Visibility.Collapsed;
                    }

                    break;
                case FanConfigMode.DutyCycle:
                case FanConfigMode.PrecisePWM:
                // Any mode other than Workload shows the line chart and hides the stair-step
                // chart.
                default:
                    if (UcFanLinePlotModel.Visibility != Visibility.Visible)
                    {
                        UcFanLinePlotModel.Visibility = Visibility.Visible;
                    }

                    if (UcFanStairStepPlotModel.Visibility != Visibility.Collapsed)
                    {
                        UcFanStairStepPlotModel.Visibility = Visibility.Collapsed;
                    }

                    break;
            }
        }
        #endregion

        #region Event-Method
        /// <summary>
        /// When control is loaded, it will be initialized
        /// </summary>
        private void FanPreviewPanel_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// When control is unloaded, it will be release
        /// </summary>
        private void FanPreviewPanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #endregion

        #endregion

        #region #PropertyChanged

        #region TemperatureInValue
        /// <summary>
        /// the value of TemperatureInValue is changed.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private static void OnTemperatureInValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanPreviewPanel panel = null;
            float newTemperatureInValue = 0;

            panel = obj as FanPreviewPanel;

            // The callback is only registered on this class, so this returns only if WPF passes
            // some other object.
            if (panel == null)
            {
                return;
            }
            // Any exception from the display update is caught and written to the trace log, so it
            // never reaches the code that set TemperatureInValue and may leave the text boxes
            // partly updated.
            try
            {
                newTemperatureInValue = (float)args.NewValue;

                panel.HandleOnTemperatureInValueChanged(newTemperatureInValue);
            }
            catch (Exception ex)
            {
                Trace.TraceError("FanPreviewPanel temperature update failed: {0}", ex);
            }
        }
        #endregion 

        #region Configuration

        /// <summary>
        /// the value of Configuration is changed.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private static void OnConfigurationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanPreviewPanel panel = null;
            SmartFanDataPointSet configuration = null;

            panel = obj as FanPreviewPanel;

            if (panel == null)
            {
                return;
            }
            // Any exception from loading the chart is caught and written to the trace log, so it
            // never reaches the setter of Configuration and the panel may be left with the new
            // visibility but old points.
            try
            {
                configuration = (SmartFanDataPointSet)args.NewValue;

                panel.HandleOnConfigurationChanged(configuration);

            }
            catch (Exception ex)
            {
                Trace.TraceError("FanPreviewPanel chart setup failed: {0}", ex);
            }
        }

        #endregion

        #endregion
    }
}
