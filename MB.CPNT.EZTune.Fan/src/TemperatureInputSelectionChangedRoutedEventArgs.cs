/*
 * Carries the old and new temperature input positions with a routed event, the kind of event that
 * FanPositionTemperatureInPanel registers as LocationChanged with a
 * TemperatureInputSelectionChangedRoutedEventHandler.
 */
using System.Windows;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// Passes transformation information of the temperature input selection UI
    /// </summary>
    public class TemperatureInputSelectionChangedRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Creates a new instance of a TemperatureInputSelectionChangedRoutedEventArgs
        /// </summary>
        public TemperatureInputSelectionChangedRoutedEventArgs(RoutedEvent routedEvent, int OriginalTemperatureInPosition, int NewTemperatureInPosition)
            : base(routedEvent)
        {
            // Both positions are stored as given, so a handler can compare them, for example 2 and
            // 5, to see which input was left and which was chosen; equal values are not rejected.
            OriginalPosition = OriginalTemperatureInPosition;
            NewPosition = NewTemperatureInPosition;
        }

        /// <summary>
        /// Gets or sets the original temperature input position
        /// </summary>
        public int OriginalPosition { get; set; }

        /// <summary>
        /// Gets or sets the new temperature input position
        /// </summary>
        public int NewPosition { get; set; }
    }
}
