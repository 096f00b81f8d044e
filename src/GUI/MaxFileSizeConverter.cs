/*
 * Formats MaxFileSizeEnum values as localized size labels, reading the enum's integer value as
 * megabytes. ConvertBack throws, so the converter works one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using EirLibrary.Localization;
using EirLibrary.Model;

namespace Eir.GUI
{
    public class MaxFileSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is MainModel.MaxFileSizeEnum)) {
                // Null or any non-enum input yields UnsetValue, so the binding falls back to its
                // fallback value.
                return System.Windows.DependencyProperty.UnsetValue;
            }
            var maxSize = (int)(MainModel.MaxFileSizeEnum)value;
            // Values below 1024 are shown in megabytes. Larger values use integer division by
            // 1024, so 2048 becomes "2" plus the gigabyte unit.
            if (maxSize < 1024) {
                return $"{maxSize} {Message.Get("megabyteUnit")}";
            }
            return $"{maxSize/1024} {Message.Get("gigabyteUnit")}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
