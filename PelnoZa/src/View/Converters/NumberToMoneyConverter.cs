/*
 * Formats a number with thousands separators and appends a suffix taken from the converter
 * parameter; it also parses such text back into an int.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelnoZa.View.Converters {
    public class NumberToMoneyConverter : System.Windows.Data.IValueConverter {

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture) {

            string money = "0";

            // A null value gives "0" with no suffix appended.
            if (value == null) {
                return money;
            }

            // Grouping follows the current culture, not the culture argument. For example, 1234567
            // becomes "1,234,567", and fractions round, so 1234.6 becomes "1,235". A null
            // parameter appends nothing.
            return string.Format("{0:#,##0}", value) + parameter;

        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture) {

            try {
                // Commas are stripped before parsing. Null, non-numeric or out-of-range text falls
                // into the catch and yields 0.
                return int.Parse((value as string).Replace(",", ""));
            } catch {
                return 0;
            }
        }
    }
}
