/*
 * Splits a packed tag number into a "number-sequence" string and packs such a string back into an
 * int, with the low three decimal digits holding the sequence.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelnoZa.View.Converters {
    class TagNumberConverter : System.Windows.Data.IValueConverter {

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture) {

            // The value must be a boxed int; anything else, including null, throws on this cast.
            int tagNumber = (int)value;
            int tagNo = tagNumber / 1000;
            int tagSeq = tagNumber % 1000;

            // 12345 gives "12-345". The sequence is not zero-padded, so 12005 gives "12-5".
            return string.Format("{0}-{1}", tagNo, tagSeq);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture) {

            try {
                // Reverses the packing: "12-5" gives 12 * 1000 + 5 = 12005. Text without a dash,
                // or with non-numeric parts, raises an exception to the caller.
                string[] no = (value as string).Split('-');
                return int.Parse(no[0]) * 1000 + int.Parse(no[1]);
            } catch (Exception e) {
                throw e;
            }
        }
    }
}
