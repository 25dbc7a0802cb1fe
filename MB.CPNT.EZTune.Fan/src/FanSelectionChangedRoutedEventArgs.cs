/*
 * Carries a fan operate mode with a routed event: the constructor hands the routed event to
 * RoutedEventArgs and stores the mode in NewSelection, which handlers can read or replace.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

using System.Windows;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// Passes transformation information of the fan selection UI
    /// </summary>
    public class FanSelectionChangedRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Creates a new instance of a FanSelectionChangedRoutedEventArgs
        /// </summary>
        public FanSelectionChangedRoutedEventArgs(RoutedEvent routedEvent, FanOperateModes newDiskDriveSelection)
            : base(routedEvent)
        {
            // The mode is stored as given, with no comparison against any earlier selection.
            NewSelection = newDiskDriveSelection;
        }

        /// <summary>
        /// Gets or sets the new fan operate mode selection
        /// </summary>
        public FanOperateModes NewSelection { get; set; }
    }
}
