using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.EasyTune.HardwareMonitor;
using Norrano.Globalization.Temperature;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using MB.CPNT.Util;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// Represents a user control that allows users to select which temperature to
    /// base the DutyPercentage calculations on
    /// </summary>
    public partial class FanPositionTemperatureInPanel : UserControl
    {
        #region RoutedEvent


        /// <summary>
        /// Location Changed routed event object
        /// </summary>
        public static readonly RoutedEvent LocationChangedEvent
            = EventManager.RegisterRoutedEvent(
                "LocationChanged", RoutingStrategy.Bubble, typeof(TemperatureInputSelectionChangedRoutedEventHandler), typeof(FanPositionTemperatureInPanel));


        #endregion

        #region DependencyProperty
        /// <summary>
        /// Gets or sets the index of the fan that corresponds to the temperature input source
        /// if it is autodetected.
        /// </summary>
        public static readonly DependencyProperty FanControlIndexProperty
          = DependencyProperty.Register("FanControlIndex", typeof(int),
              typeof(FanPositionTemperatureInPanel),
            new UIPropertyMetadata(-1, OnFanControlIndexChanged));

        /// <summary>
        /// Gets or sets a string that describes the type of temperature to display graphically
        /// </summary>
        public static readonly DependencyProperty TitleProperty
          = DependencyProperty.Register("Title",
              typeof(string),
              typeof(FanPositionTemperatureInPanel),
              new UIPropertyMetadata("Temperature"));

        /// <summary>
        /// Gets or sets a value that indicates if the current temperature is healthy
        /// 1 == caution
        /// 2 == warning
        /// 3 == critical
        /// </summary>
        public static readonly DependencyProperty HealthNumberProperty
          = DependencyProperty.Register("HealthNumber", typeof(ulong),
              typeof(FanPositionTemperatureInPanel),
              new UIPropertyMetadata(0ul, OnHealthNumberChanged));


        /// <summary>
        /// Determines the layout of the temperature sensor positioning
        /// </summary>
        public static readonly DependencyProperty FormFactorProperty
           = DependencyProperty.Register("FormFactor", typeof(Norrano.EnvironmentControl.Common.Mainboard.MotherboardFormFactors),
               typeof(FanPositionTemperatureInPanel),
               new UIPropertyMetadata(default(Norrano.EnvironmentControl.Common.Mainboard.MotherboardFormFactors), OnFormFactorChanged));

        /// <summary>
        /// Gets or sets a value that indicates what index is currently selected
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty
          = DependencyProperty.Register("SelectedIndex",
              typeof(int),
              typeof(FanPositionTemperatureInPanel),
              new UIPropertyMetadata(-1, OnSelectedIndexChanged));

        /// <summary>
        /// Gets or sets a value that indicates how much temperature input is available
        /// </summary>
        public static readonly DependencyProperty TemperatureInputCountProperty
          = DependencyProperty.Register("TemperatureInputCount",
              typeof(int),
              typeof(FanPositionTemperatureInPanel),
              new UIPropertyMetadata(9, OnTemperatureInputCountChanged));

        /// <summary>
        /// Gets or sets the Temperatur Unit for the selected temperature input
        /// </summary>
        public static readonly DependencyProperty TemperatureUnitProperty
          = DependencyProperty.Register("TemperatureUnit",
              typeof(TemperatureUnits),
              typeof(FanPositionTemperatureInPanel),
              new UIPropertyMetadata(TemperatureUnits.Celsius));

        /// <summary>
        /// Gets or sets the visibility of the combo box for when a developer
        /// does NOT want to show it.
        /// </summary>
        public static readonly DependencyProperty ComboBoxVisibilityProperty
            = DependencyProperty.Register("ComboBoxVisibility",
                typeof(Visibility),
                typeof(FanPositionTemperatureInPanel),
                new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Gets or sets the list of valid temperature inputs
        /// </summary>
        public static readonly DependencyProperty TemperatureInputItemsProperty
            = DependencyProperty.Register("TemperatureInputItems",
            typeof(ObservableCollection<KeyValuePair<int, string>>),
            typeof(FanPositionTemperatureInPanel),
            new PropertyMetadata(null));

        #endregion
    }
}
