using System;

namespace PelnoZa.View.Converters {
    /// <summary>
    /// Lets a check box edit a "Y"/"N" flag: "Y" is checked, anything else unchecked, and a click
    /// writes "Y" or "N" back before the box's command runs.
    /// </summary>
    public class YnToBoolConverter : System.Windows.Data.IValueConverter {

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture) {
            return "Y".Equals(value);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture) {
            return true.Equals(value) ? "Y" : "N";
        }
    }
}
