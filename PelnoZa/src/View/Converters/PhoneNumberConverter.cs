using System;
using PelnoZa.Util;

namespace PelnoZa.View.Converters {
    /// <summary>
    /// Shows a stored phone number with dashes, for example "01012345678" becomes "010-1234-5678".
    /// </summary>
    public class PhoneNumberConverter : System.Windows.Data.IValueConverter {

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture) {

            // A value the dash patterns don't fit is shown as it stands.
            return ExcelUtil.FormatPhoneNo(value) ?? value;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture) {
            // Numbers are stored without dashes.
            return (value as string)?.Replace("-", "");
        }
    }
}
