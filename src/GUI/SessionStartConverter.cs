/*
 * Maps each SessionStartEnum value to a localized label for display. Non-enum input gives
 * UnsetValue, and ConvertBack throws, so conversion runs in one direction only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using EirLibrary.Localization;
using EirLibrary.Model;

namespace Eir.GUI
{
    public class SessionStartConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is MainModel.SessionStartEnum)) {
                return System.Windows.DependencyProperty.UnsetValue;
            }
            // Each named value returns its own message key. BootAndNow uses the key with the words
            // in the order "NowAndBoot".
            switch ((MainModel.SessionStartEnum)value) {
                case MainModel.SessionStartEnum.Now: {
                        return Message.Get("sessionStartNow");
                    }
                case MainModel.SessionStartEnum.Boot: {
                        return Message.Get("sessionStartBoot");
                    }
                case MainModel.SessionStartEnum.BootAndNow: {
                        return Message.Get("sessionStartNowAndBoot");
                    }
            }
            // A value outside the three cases, such as an undefined integer cast to the enum,
            // throws ApplicationException instead of returning a label.
            throw new ApplicationException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
