using System;
using System.Globalization;
using System.Windows.Data;

namespace Eir.GUI
{
    /// <summary>  
    /// Multi-value converter which performs an and operation with multiple boolean operations.  
    /// </summary>  
    public class BooleanAndOperationConverter : IMultiValueConverter
    {
        // Methods

        /// <summary>    
        /// Converts an array of values into a single value of boolean type    
        /// </summary>    
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a bool, such as DependencyProperty.UnsetValue while the bindings
            // initialise, counts as false.
            foreach (object oValue in values)
            {
                if (!(oValue is bool) || !(bool)oValue)
                {
                    return false;
                }
            }
            // An empty array gives true.
            return true;
        }

        /// <summary>    
        /// Not supported    
        /// </summary>    
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
