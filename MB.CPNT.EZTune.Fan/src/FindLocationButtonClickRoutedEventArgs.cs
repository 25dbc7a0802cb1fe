/*
 * Routed event data carrying a fan control index and a requested user operation mode. The
 * constructor hands the routed event to the base class and stores both values in settable
 * properties.
 */
using System.Windows;

namespace MB.CPNT.EZTune.Fan
{
    public class FindLocationButtonClickRoutedEventArgs : RoutedEventArgs
    {
        public FindLocationButtonClickRoutedEventArgs(RoutedEvent routedEvent, int newFanControlIndex, FanUserOperationModes newNewUserOperationMode) : base(routedEvent)
        {
            Index = newFanControlIndex;
            NewUserOperationMode = newNewUserOperationMode;
        }

        public int Index
        {
            get;
            set;
        }

        public FanUserOperationModes NewUserOperationMode
        {
            get;
            set;
        }
    }
}
