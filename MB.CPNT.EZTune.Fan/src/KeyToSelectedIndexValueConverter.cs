/*
 * Maps a key to the position of its entry in a key/label list, so a selector's selected index can
 * be bound to a key. The input must be an int key followed by an ObservableCollection of
 * int/string pairs. Any other input, or a key that is not in the list, yields -1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;

namespace MB.CPNT.EZTune.Fan
{
    public class KeyToSelectedIndexValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int selectedIndex = -1;

            if (2 != values.Length || !(values[1] is ObservableCollection<KeyValuePair<int, string>>) || !(values[0] is int))
            {
                return selectedIndex;
            }

            int key = (int)values[0];
            ObservableCollection<KeyValuePair<int, string>> itemsSource = (ObservableCollection<KeyValuePair<int, string>>)values[1];

            // Example: items [(0,"Off"),(3,"Full")] with key 3 return 1; the first match wins.
            for (int i = 0; i < itemsSource.Count; ++i)
            {
                if (itemsSource[i].Key == key)
                {
                    return i;
                }
            }

            return selectedIndex;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
